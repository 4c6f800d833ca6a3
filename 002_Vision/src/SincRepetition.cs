/*
 * Describes a sinc waveform with a zero-crossing count, which defaults to 10 and is shown
 * read-only, and hides the inherited OSR setting from the property grid. The constructor sets the
 * Type label, and Clone copies the settings into a new instance.
 */
using System;
using System.ComponentModel;

namespace Vision
{
    public class SincRepetition : Waveform
    {
        /// <summary>
        /// Zero Crossing Parameter for Sinc
        /// </summary>
        [Category("Settings"), DisplayName("Zero Crossing"), ReadOnly(true)]
        public int zeroCrossing { get; set; } = 10;

        /// <summary>
        /// Passes straight through to the base OSR. The override exists only to add
        /// Browsable(false).
        /// </summary>
        [Browsable(false)]
        public override ML_AWG_Manager.AWGMGR_OSR OSR
        {
            get { return base.OSR; }
            set
            {
                base.OSR = value;
            }
        }

        /// <summary>
        /// Constructor to initilise type
        /// </summary>
        [AddToLog]
        public SincRepetition() : base()
        {
            Type = "Sinc";
        }

        /// <summary>
        /// Clone method for copying Sinc
        /// </summary>
        /// <returns>Returns cloned object for Sinc</returns>
        [AddToLog]
        public override Waveform Clone()
        {
          
            // The initializer's setters run after the constructor has set Type, so the source's
            // Type, OSR and zero-crossing count replace the new object's defaults.
            return new SincRepetition()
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
                zeroCrossing = this.zeroCrossing,
                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }
    }
}
