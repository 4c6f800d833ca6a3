/*
 * A Waveform subtype that describes a chirp by a start frequency, an end frequency (both in GHz)
 * and a chirp type, all locked in the property grid. The constructor sets its Type string. Clone
 * builds a new ChirpFunction that carries every base setting and every chirp setting across.
 */
using System.ComponentModel;
using ML_AWG_Manager;

namespace Vision
{
    /// <summary>
    /// Chirp whose frequency sweeps from fStart to fEnd, linearly or exponentially.
    /// </summary>
    public class ChirpFunction : Waveform
    {
        [Category("Settings"), DisplayName("Frequency Start (GHz)"), ReadOnly(true)]
        public double fStart { get; set; }

        [Category("Settings"), DisplayName("Frequency End (GHz)"), ReadOnly(true)]
        public double fEnd { get; set; }

        [Category("Settings"), DisplayName("Chirp Type"), ReadOnly(true)]
        public Chirptype chirptype { get; set; }

        [AddToLog]
        public ChirpFunction()
        {
            // Every new chirp starts with this Type; in Clone the object initializer runs after
            // the constructor, so the source's Type overwrites it.
            Type = "Chirp Function";
        }

        [AddToLog]
        public override Waveform Clone()
        {
            // The initializer lists each base Waveform setting and each chirp setting by hand. A
            // setting added to Waveform or to this class must also be added here, or the clone
            // keeps that setting's default value.
            return new ChirpFunction()
            {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                Phase = this.Phase,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,
                fStart = this.fStart,
                fEnd = this.fEnd,
                chirptype = this.chirptype,
                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }
    }
}
