/*
 * Describes a damped oscillation waveform with two read-only settings, a zero-crossing count and a
 * damp factor. Clone builds a new instance and copies the shared waveform fields and both settings
 * into it, so a copy keeps the same signal parameters.
 */
using System;
using System.ComponentModel;

namespace Vision
{
    public class DampedRepetition : Waveform
    {
        /// <summary>
        /// The defaults of 8 crossings and a factor of 2 apply to new instances. A clone copies the
        /// source values instead of using these defaults.
        /// </summary>
        [Category("Settings")]
        [DisplayName("Zero Crossing")]
        [ReadOnly(true)]
        public int zeroCrossing { get; set; } = 8;

        [Category("Settings")]
        [DisplayName("Damp Factor")]
        [ReadOnly(true)]
        public double dampFactor { get; set; } = 2;

        [AddToLog()]
        public DampedRepetition()
        {
            Type = "Damped Oscillation";
        }

        [AddToLog()]
        public override Waveform Clone()
        {
            DampedRepetition wf = new DampedRepetition();
            wf.WaveFormName = WaveFormName;
            wf.FrequencyIn = FrequencyIn;
            wf.Amplitude = Amplitude;
            wf.Phase = Phase;
            wf.data = data;
            wf.dataLength = dataLength;
            wf.DAClineRateOut = DAClineRateOut;
            wf.frequencyOut = frequencyOut;
            wf.Type = Type;
            // Both damping settings are copied with the shared fields, so the clone describes the
            // same decay as the original.
            wf.zeroCrossing = zeroCrossing;
            wf.dampFactor = dampFactor;
            wf.DAClineRateIn = DAClineRateIn;
            wf.samplingfreqin = samplingfreqin;
            wf.samplingfreqout = samplingfreqout;
            wf.OSR = OSR;
            wf.waveformMode = waveformMode;
            return wf;
        }
    }
}
