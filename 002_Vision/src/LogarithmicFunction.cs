/*
 * Defines the logarithmic waveform as a Waveform subclass that adds no settings. It only sets its
 * Type label and provides a Clone that copies the inherited settings.
 */
using System;

namespace Vision
{
    public class LogarithmicFunction : Waveform
    {
        /// <summary>
        /// Constructor to initilise type
        /// </summary>
        [AddToLog]
        public LogarithmicFunction() : base()
        {
            // The constructor only sets the Type label. Every other value comes from the Waveform
            // base constructor.
            Type = "Logarithmic";
        }

        /// <summary>
        /// Clone method for copying Logarithmic
        /// </summary>
        /// <returns>Returns cloned object for Logarithmic</returns>
        [AddToLog]
        public override Waveform Clone()
        {
       
            // The initializer runs after the constructor, so the source's Type replaces the
            // default label in the copy.
            return new LogarithmicFunction()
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
