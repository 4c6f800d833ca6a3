/*
 * Defines the exponential-rise waveform as a Waveform subclass whose only added setting is a time
 * constant, which the property grid shows read-only. The constructor sets the Type label, and
 * Clone copies every setting into a new instance field by field.
 */
using System;
using System.ComponentModel;

namespace Vision
{
    public class ExponentialRise : Waveform
    {
        /// <summary>
        /// Defaults to -16. ReadOnly only blocks editing in the property grid, so code can still
        /// assign the value, as Clone does.
        /// </summary>
        [Category("Settings"), DisplayName("Time Constant"), ReadOnly(true)]
        public double timeConstant { get; set; } = -16;

        /// <summary>
        /// Constructor to initilise type
        /// </summary>
        [AddToLog]
        public ExponentialRise() : base()
        {
            Type = "Exponential Rise";
        }

        /// <summary>
        /// Clone method for copying Exponential Rise
        /// </summary>
        /// <returns>Returns cloned object for Exponential Rise</returns>
        [AddToLog]
        public override Waveform Clone()
        {
            // The constructor sets Type first, and then the initializer overwrites it with the
            // source's Type. A relabelled source therefore keeps its label in the copy.
            return new ExponentialRise()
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
                timeConstant = this.timeConstant,
                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }
    }
}
