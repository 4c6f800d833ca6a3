/*
 * Describes a PRBS pattern waveform through its pattern type, PAM4 or NRZ modulation, a
 * Gray-coding flag, a configuration object and advanced settings. Setting the line rate, mode or
 * pattern type stores the value and then raises a change notification, while the other settings
 * are auto-properties. The frequency-out, sampling-out and OSR overrides pass values through to
 * Waveform and only change their grid label, order or visibility. Clone builds a new instance and
 * copies the settings across.
 */
using ML_AWG_Manager;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Vision
{
    public class PRBS : Waveform
    {
        /// <summary>
        /// Lists the pattern choices offered in the grid. A new instance starts on PRBS7.
        /// </summary>
        public enum PATTERNTYPE
        {
            PRBS7,
            PRBS9,
            PRBS11,
            PRBS15,
            PRBS20,
            PRBS23,
            PRBS29,
            PRBS31,
            PRBS35,
            PRBS39,
            PRBS41,
            PRBS47
        }
        /// <summary>
        /// Lists the modulation choices. A new instance starts on PAM4.
        /// </summary>
        public enum SIGMODULATION
        {
            PAM4,
            NRZ
        }
        /// <summary>
        /// Backing field for linerate, starting at 25.4. The property is hidden from the grid, and
        /// the visible baud-rate entry is the frequencyOut override below.
        /// </summary>
        private double _linerate = 25.4;
        [Category("Settings"), DisplayName("Baud rate (GBaud)"), ReadOnly(true), Browsable(false)]
        public double linerate {
            get
            {
                return this._linerate;
            }
            set
            {
                // The field is written before the notification, so listeners read the new rate.
                this._linerate = value;
                this.RaisePropertyChanged("linerate");
            }
        }

        private SIGMODULATION mode=SIGMODULATION.PAM4;
        [Category("Settings"), DisplayName("Mode"), ReadOnly(true)]
        public SIGMODULATION Mode {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
                this.RaisePropertyChanged("Mode");
            }
        }

        private PATTERNTYPE patternType = PATTERNTYPE.PRBS7;
        [Category("Settings"), DisplayName("Pattern Type"), ReadOnly(true)]
        public PATTERNTYPE PatternType
        {
            get
            {
                return this.patternType;
            }
            set
            {
                this.patternType = value;
                this.RaisePropertyChanged("PatternType");
            }
        }


        /// <summary>
        /// Shares the baud-rate label with linerate but reads and writes the base frequency-out
        /// value. That value is stored apart from linerate's own field.
        /// </summary>
        [Category("Settings"), DisplayName("Baud rate (GBaud)"), ReadOnly(true)]
        public override double frequencyOut
        {
            get
            {
                return base.frequencyOut;
            }
            set
            {
                base.frequencyOut = value;
            }
        }

        [Category("Settings"), DisplayName("IsGrayCoded"), ReadOnly(true)]
        public bool isGrayCoded { get; set; }
        [Category("Settings"), DisplayName("Waveform Configuration"), ReadOnly(true), Browsable(false)]
        public WaveformConfiguration configuration { get; set; }

        [Category("Settings"), DisplayName("Advanced Settings"), ReadOnly(true)]
        public PRBSAdvSettings additionalInputs{ get; set; }

        /// <summary>
        /// Passes through to the base property and exists only to attach a display order.
        /// </summary>
        [Display(Order = 2)]
        public override double samplingfreqout {
            get { return base.samplingfreqout; }
            set
            {
                base.samplingfreqout = value;
            }
        }

        /// <summary>
        /// Hides the base OSR from the grid while the value itself stays in Waveform.
        /// </summary>
        [Browsable(false)]
        public override AWGMGR_OSR OSR {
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
        public PRBS() : base()
        {
            Type = "PRBS";
        }

        /// <summary>
        /// Clone method for copying PRBS
        /// </summary>
        /// <returns>Returns cloned object for PRBS</returns>
        [AddToLog]
        public override Waveform Clone()
        {
           
            // mode and patternType are written straight to their private fields, so the clone
            // raises no notification for them. linerate goes through its setter and does raise
            // one. configuration and additionalInputs are assigned as they are, not rebuilt.
            return new PRBS()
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
                linerate = this.linerate,
                mode = this.mode,
                isGrayCoded = this.isGrayCoded,
                additionalInputs = this.additionalInputs,
                patternType = this.patternType,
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
