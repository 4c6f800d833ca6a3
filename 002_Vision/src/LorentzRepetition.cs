/*
 * Defines the Lorentz waveform as a Waveform subclass that adds one setting, a full-width
 * percentage, which the property grid shows read-only. The constructor sets the Type label, and
 * Clone copies every setting into a new instance field by field.
 */
using System;
using System.ComponentModel;

namespace Vision
{
    public class LorentzRepetition : Waveform
    {
        /// <summary>
        /// Starts at 10. ReadOnly only blocks editing in the property grid, so Clone can still
        /// assign the value.
        /// </summary>
        [Category("Settings"), DisplayName("Full Width %"), ReadOnly(true)]
        public double fullWidthPercentage { get; set; } = 10;

        /// <summary>
        /// Constructor to initilise type
        /// </summary>
        [AddToLog]
        public LorentzRepetition() : base()
        {
            Type = "Lorentz";
        }

        /// <summary>
        /// Clone method for copying Lorentz
        /// </summary>
        /// <returns>Returns cloned object for Lorentz</returns>
        [AddToLog]
        public override Waveform Clone()
        {
        
            // The initializer runs after the constructor, so the source's Type replaces the
            // default label. The width percentage is copied together with the base settings.
            return new LorentzRepetition()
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
                fullWidthPercentage = this.fullWidthPercentage,
                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }
    }
}
