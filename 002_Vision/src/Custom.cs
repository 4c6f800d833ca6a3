/*
 * Holds a waveform built from its own point array. The array, its size and a line rate are kept as
 * read-only settings hidden from property grids. Clone builds a new instance and copies the shared
 * waveform fields and these three values into it.
 */
using System;
using System.ComponentModel;

namespace Vision
{
    public class Custom : Waveform
    {
        [Category("Settings")]
        [DisplayName("Data Points")]
        [ReadOnly(true)]
        [Browsable(false)]
        public double[] dataPoints { get; set; }

        [Category("Settings")]
        [DisplayName("Data Size")]
        [ReadOnly(true)]
        [Browsable(false)]
        public int dataSize { get; set; }

        [Category("Settings")]
        [DisplayName("Line Rate")]
        [ReadOnly(true)]
        [Browsable(false)]
        public double lineRate { get; set; }

        [AddToLog()]
        public Custom()
        {
            Type = "Custom Waveform";
        }

        [AddToLog()]
        public override Waveform Clone()
        {
            Custom wf = new Custom();
            wf.WaveFormName = WaveFormName;
            wf.FrequencyIn = FrequencyIn;
            wf.Amplitude = Amplitude;
            wf.Phase = Phase;
            wf.data = data;
            wf.dataLength = dataLength;
            wf.DAClineRateOut = DAClineRateOut;
            wf.frequencyOut = frequencyOut;
            wf.Type = Type;
            // The array is assigned by reference, so the clone and the original share one
            // dataPoints array, and an element changed through either shows in both.
            wf.dataPoints = dataPoints;
            wf.dataSize = dataSize;
            wf.OSR = OSR;
            wf.lineRate = lineRate;
            wf.DAClineRateIn = DAClineRateIn;
            wf.samplingfreqin = samplingfreqin;
            wf.samplingfreqout = samplingfreqout;
            wf.waveformMode = waveformMode;
            return wf;
        }
    }
}
