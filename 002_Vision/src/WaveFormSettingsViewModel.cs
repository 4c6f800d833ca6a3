/*
 * Holds waveform settings for binding. OSR and waveform mode are stored as enums, shown to the
 * view as fixed display strings, and read by code through GetOSR and GetWFM. Each string setter
 * maps the text back to an enum, falls back to LOW or FIXEDFREQ, and raises PropertyChanged for
 * the string property only. DAClineRateIn and Selected are plain properties that notify when set.
 */
using ML_AWG_Manager;
using Syncfusion.Windows.Shared;

namespace Vision
{
    public class WaveformSettingsViewModel : NotificationObject
    {
        private AWGMGR_OSR osr;

        public string OSR_WFsettings
        {
            get 
            {
                // Any value other than LOW or HIGH displays as the LOW text, matching the setter's
                // fallback.
                switch (this.osr)
                {
                    case AWGMGR_OSR.LOW: return "LOW (1)";
                    case AWGMGR_OSR.HIGH: return "HIGH (1.5)";
                    default: return "LOW (1)";
                }
            }
            set 
            {
                // Null and unknown text both store LOW, and matching is exact, so "HIGH" without
                // the "(1.5)" suffix becomes LOW.
                if(value != null)
                {
                    switch (value)
                    {
                        case "LOW (1)":
                            this.osr = AWGMGR_OSR.LOW;

                            break;

                        case "HIGH (1.5)":
                            this.osr = AWGMGR_OSR.HIGH;
                            break;

                        default:
                            this.osr = AWGMGR_OSR.LOW;
                            break;
                    }
                }
                else this.osr = AWGMGR_OSR.LOW;

                // Raised on every set, even when nothing changed or the text fell back to LOW.
                this.RaisePropertyChanged("OSR_WFsettings");
            }
        }

        /// <summary>
        /// No notification is raised under this name, so bindings to it don't refresh when
        /// OSR_WFsettings changes.
        /// </summary>
        public AWGMGR_OSR GetOSR { get => this.osr; }

        /// <summary>
        /// Starts at 60 and has no range check, so any double, including zero or a negative, is
        /// stored.
        /// </summary>
        private double dacLineRateIn = 60;

        public double DAClineRateIn
        {
            get { return this.dacLineRateIn; }
            set { this.dacLineRateIn = value; this.RaisePropertyChanged("DAClineRateIn"); }
        }

        private AWGMGR_WVFRMMODE wvfmMode;

        public string WVFRMMODE
        {
            get
            {
                switch (this.wvfmMode)
                {
                    case AWGMGR_WVFRMMODE.FIXEDFREQ: return "FIXED FREQUENCY";
                    case AWGMGR_WVFRMMODE.FIXEDSR: return "FIXED SAMPLE RATE";
                    default: return "FIXED FREQUENCY";
                }
            }
            set
            {
                // Same fallback as OSR: null or text that doesn't match exactly stores FIXEDFREQ.
                if (value != null)
                {
                    switch (value)
                    {
                        case "FIXED FREQUENCY":
                            this.wvfmMode = AWGMGR_WVFRMMODE.FIXEDFREQ;

                            break;

                        case "FIXED SAMPLE RATE":
                            this.wvfmMode = AWGMGR_WVFRMMODE.FIXEDSR;
                            break;

                        default:
                            this.wvfmMode = AWGMGR_WVFRMMODE.FIXEDFREQ;
                            break;
                    }
                }
                else this.wvfmMode = AWGMGR_WVFRMMODE.FIXEDFREQ;

                this.RaisePropertyChanged("WVFRMMODE");
            }
        }

        /// <summary>
        /// This name doesn't notify either; only WVFRMMODE is announced on change.
        /// </summary>
        public AWGMGR_WVFRMMODE GetWFM { get => this.wvfmMode;}

        /// <summary>
        /// Starts as an empty string rather than null, although the setter accepts null.
        /// </summary>
        private string _selected = "";

        public string Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        public WaveformSettingsViewModel()
        {
           

        }
       
    }
}
