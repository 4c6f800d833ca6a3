/*
 * Defines the haversine waveform as a Waveform subclass that adds no settings. It only sets its
 * Type label and provides a Clone that copies the inherited settings.
 */
using System;

namespace Vision
{
    public class HaversinesFunction : Waveform
    {
        /// <summary>
        /// Constructor to initilise type
        /// </summary>
        [AddToLog]
        public HaversinesFunction() : base()
        {
            // The constructor only sets the Type label. Every other value comes from the Waveform
            // base constructor.
            Type = "Haversine";
        }

        /// <summary>
        /// Clone method for copying Haversine
        /// </summary>
        /// <returns>Returns cloned object for Haversine</returns>
        [AddToLog]
        public override Waveform Clone()
        {
            // The initializer runs after the constructor, so the source's Type replaces the
            // default label in the copy.
            return new HaversinesFunction()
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
                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }
    }
}
