/*
 * Defines the shared base for waveform definitions whose settings are shown in a property grid and
 * saved as XML. Category, DisplayName and Display order lay out the grid, Browsable(false) hides a
 * property from it, and XmlIgnore keeps a property out of the saved XML. The constructor seeds
 * defaults and reads the input line rate from the manager's waveform settings. Subclasses supply
 * Clone.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Xml.Serialization;
using Syncfusion.Windows.Shared;
using MethodDecorator;
using ML_AWG_Manager;

namespace Vision
{
    public abstract class Waveform : NotificationObject
    {
        [Category("Waveform"), DisplayName("Name")]
        [Display(Order = 0)]
        public string WaveFormName { get; set; }
        [Category("Waveform"), DisplayName("Type"), ReadOnly(true)]
        [Display(Order = 1)]
        public string Type { get; set; }

        /// <summary>
        /// Hidden from the grid and not serialized; it is virtual so a subclass can compute it, and
        /// the visible rate is samplingfreqout.
        /// </summary>
        [Category("Waveform"), DisplayName("Sample Rate (GS/s)"), ReadOnly(true)]
        [XmlIgnore, Browsable(false)]
        public virtual double samplingfreqin { get; set; } = 0;

        [Category("Settings"), DisplayName("Line rate In (GHz)"), ReadOnly(true)]
        [XmlIgnore, Browsable(false)]
        public double DAClineRateIn { get; set; }

        [Category("Waveform"), DisplayName("Sample Rate (GS/s)"), ReadOnly(true)]
        [XmlIgnore, Display(Order = 2)]
        public virtual double samplingfreqout { get; set; } = 0;

        [Category("Settings"), DisplayName("OSR"), ReadOnly(true)]
        [XmlIgnore, Browsable(false)]
        public virtual AWGMGR_OSR OSR { get; set; }

        [Category("Settings"), DisplayName("Frequency In (GHz)"), ReadOnly(true)]
        [Browsable(false)]
        public double FrequencyIn { get; set; }

        [Category("Settings"), DisplayName("Amplitude"), ReadOnly(true)]
        [Browsable(false)]
        public int Amplitude { get; set; }
        [Category("Settings"), DisplayName("Phase"), ReadOnly(true)]
        [Browsable(false)]
        public double Phase { get; set; } = 0;
        [Category("Settings"), DisplayName("Waveform Mode"), ReadOnly(true)]
        [Browsable(false)]
        public AWGMGR_WVFRMMODE waveformMode { get; set; }

        /// <summary>
        /// Not serialized, so after XML loading the buffer is only what the constructor allocates.
        /// </summary>
        [Category("Settings"), DisplayName("Data"), ReadOnly(true)]
        [XmlIgnore, Browsable(false)]
        public short[] data { get; set; }

        [Category("Waveform"), DisplayName("Data Length"), ReadOnly(true)]
        [XmlIgnore, Display(Order = 3)]
        public uint dataLength { get; set; }  

        [Category("Settings"), DisplayName("Line rate Out (GHz)"), ReadOnly(true)]
        [XmlIgnore, Browsable(false)]
        public double DAClineRateOut { get; set; }

        [Category("Settings"), DisplayName("Frequency Out (GHz)"), ReadOnly(true)]
        [XmlIgnore]
        public virtual double frequencyOut { get; set; }

        [AddToLog]
        public Waveform()
        {
            Amplitude = 127;
            // Requires the manager and its WaveformSettingsViewModel to exist before any waveform
            // is built, including during XML deserialization; a null from either throws here.
            DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
            OSR = AWGMGR_OSR.AWGMGR_OSR_1;
            waveformMode = AWGMGR_WVFRMMODE.AWGMGR_WVFRMMODE_PLAY_ONCE;

            // Fixed 33600-sample buffer, zero-filled; dataLength stays 0 until set separately.
            data = new short[33600];
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each concrete waveform returns its own copy of its settings.
        /// </summary>
        [AddToLog]
        public abstract Waveform Clone();
    }
}
