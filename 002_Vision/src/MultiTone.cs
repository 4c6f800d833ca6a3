/*
 * Describes a multi-tone waveform through its start frequency, tone spacing, tone count, phase
 * distribution and a configuration object, all shown read-only. Setting the tone count or the
 * phase distribution raises a change notification through the base class's RaisePropertyChanged,
 * while the other settings are plain auto-properties. The sampling-out and frequency-out overrides
 * only change how the property grid displays the base values. Clone copies the settings into a new
 * instance.
 */
using ML_AWG_Manager;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Vision
{
    public class MultiTone : Waveform
    {

        /// <summary>
        /// Lists the four phase-distribution choices for the tones. A new instance starts on FIXED.
        /// </summary>
        public enum MULTITONEPHASEDIST
        {
            RANDOM,
            NEWMAN,
            SCHROEDER,
            FIXED,
        }

        [Category("Settings"), DisplayName("Frequrncy Start (GHz)"), ReadOnly(true)]
        public double fStart { get; set; }
        [Category("Settings"), DisplayName("Spacing (GHz)"), ReadOnly(true)]
        public double spacing { get; set; }
        /// <summary>
        /// Backing field for numberOfTones, starting at two tones.
        /// </summary>
        private int _numberOfTones = 2;
        [Category("Settings"), DisplayName("Number Of Tones"), ReadOnly(true)]
        public int numberOfTones
        {
            get
            {
                return this._numberOfTones;
            }
            set
            {
                // The value is stored before the notification, so listeners read the new count. No
                // range check is applied.
                this._numberOfTones = value;
                this.RaisePropertyChanged("numberOfTones");
            }
        }

        private MULTITONEPHASEDIST phaseDist=MULTITONEPHASEDIST.FIXED;
        [Category("Settings"), DisplayName("Phase Distribution"), ReadOnly(true)]
        public MULTITONEPHASEDIST PhaseDist
        {
            get
            {
                return this.phaseDist;
            }
            set
            {
                this.phaseDist = value;
                this.RaisePropertyChanged("PhaseDist");
            }
        }
        /// <summary>
        /// Browsable(false) hides this property from the grid, and configuration below is hidden
        /// the same way.
        /// </summary>
        [Category("Settings"), DisplayName("Phase"), ReadOnly(true) , Browsable(false) ]
        public double initialPhase { get; set; }
        [Category("Settings"), DisplayName("Waveform Configuration"), ReadOnly(true), Browsable(false)]
        public WaveformConfiguration configuration { get; set; }

        /// <summary>
        /// Passes straight through to the base property and exists only to attach a display order.
        /// </summary>
        [Display(Order = 2)]
        public override double samplingfreqout
        {
            get { return base.samplingfreqout; }
            set
            {
                base.samplingfreqout = value;
            }
        }

        /// <summary>
        /// Hides the base frequency-out value from the property grid without changing how it is
        /// stored.
        /// </summary>
        [Browsable(false)]
        public override double frequencyOut
        {
            get { return base.frequencyOut; }
            set
            {
                base.frequencyOut = value;
            }
        }

        /// <summary>
        /// Constructor to initilise type
        /// </summary>
        [AddToLog]
        public MultiTone() : base()
        {
            Type = "MultiTone";         
        }

        /// <summary>
        /// Clone method for copying MultiTone
        /// </summary>
        /// <returns>Returns cloned object for MultiTone</returns>
        [AddToLog]
        public override Waveform Clone()
        {
            // Tone count and phase distribution go through their public setters, so the new object
            // raises its own notifications while it is built. The clone's initialPhase is filled
            // from the source's Phase, and Phase itself is not in the list.
            return new MultiTone()
            {
                WaveFormName = this.WaveFormName,
                FrequencyIn = this.FrequencyIn,
                Amplitude = this.Amplitude,
                data = this.data,
                dataLength = this.dataLength,
                DAClineRateOut = this.DAClineRateOut,
                frequencyOut = this.frequencyOut,
                Type = this.Type,
                fStart = this.fStart,
                spacing = this.spacing,
                numberOfTones = this.numberOfTones,
                PhaseDist = this.PhaseDist,
                initialPhase = this.Phase,
                configuration = this.configuration,
                DAClineRateIn = this.DAClineRateIn,
                samplingfreqin = this.samplingfreqin,
                samplingfreqout = this.samplingfreqout,
                OSR = this.OSR,
                waveformMode = this.waveformMode
            };
        }
    }
}
