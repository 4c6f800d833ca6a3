/*
 * Describes a distorted sine waveform with one read-only setting, the distortion as a percentage.
 * Clone builds a new instance and copies the shared waveform fields and that percentage, so both
 * objects describe the same signal.
 */
using System;
using System.ComponentModel;

namespace Vision
{
    public class DistortedRepetition : Waveform
    {
        /// <summary>
        /// This is a percentage, so the default of 20 means twenty percent, not a factor of 0.2.
        /// </summary>
        [Category("Settings")]
        [DisplayName("Distortion Factor %")]
        [ReadOnly(true)]
        public double distortionFactorPercentage { get; set; } = 20;

        [AddToLog()]
        public DistortedRepetition()
        {
            Type = "Distorted Sine";
        }

        [AddToLog()]
        public override Waveform Clone()
        {
            DistortedRepetition wf = new DistortedRepetition();
            wf.WaveFormName = WaveFormName;
            wf.FrequencyIn = FrequencyIn;
            wf.Amplitude = Amplitude;
            wf.Phase = Phase;
            wf.data = data;
            wf.dataLength = dataLength;
            wf.DAClineRateOut = DAClineRateOut;
            wf.frequencyOut = frequencyOut;
            wf.Type = Type;
            // The percentage is copied along with the shared fields, so the clone distorts the
            // same way as the original.
            wf.distortionFactorPercentage = distortionFactorPercentage;
            wf.DAClineRateIn = DAClineRateIn;
            wf.samplingfreqin = samplingfreqin;
            wf.samplingfreqout = samplingfreqout;
            wf.OSR = OSR;
            wf.waveformMode = waveformMode;
            return wf;
        }
    }
}
