/*
 * Shows and edits the transmit settings of one device channel: an on/off toggle, NRZ or PAM4
 * modulation, low or high filter taps, skew, scale, amplitude, PRBS pattern and a waveform loaded
 * from file. Each change is pushed to the device through awaited DeviceManager calls, which take
 * the channel number as ChannelIndex + 1. Most handlers end by raising valuechanged with a
 * snapshot from GetAllValues. That snapshot is built from fields the handlers keep up to date
 * (Lowmode, sigModulation, chEnable) and from the shared TxContentModel entry for this channel.
 * ChannelIndex has to be set through its setter before the handlers run, because the setter also
 * resolves OtherChannel. The pattern and eye/regular mode handlers change OtherChannel in step
 * with this one. Outside code fills the controls through the public Set* methods, and only
 * SetChannelStatus lets the caller suppress the OnChannelStateChanged event.
 */
namespace Vision
{
    using MethodDecorator;
    using ML_AWG_Manager;
    using MLFrameWork;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for TxContent.xaml
    /// </summary>
    public partial class TxContent : UserControl
    {
        #region Properties

        /// <summary>
        /// GetorSet ChannelName
        /// </summary>
        public string ChannelName
        {
            // Returns the cached field, not the label text, so it reads back the last value given
            // here even if the ChannelIndex setter has since overwritten the label.
            get
            {
                return this._channelName;
            }

            set
            {
                // The label is written before the field so the two stay in step; the ChannelIndex
                // setter also writes this label, so whichever of the two setters runs last decides
                // the text shown.
                lbl_chname.Content = value;
                this._channelName = value;
            }
        }

        // Using a DependencyProperty as the backing store for ChannelIndex.  This enables animation, styling, binding, etc...
        private static readonly DependencyProperty ChannelIndexProperty =
            DependencyProperty.Register("ChannelIndex", typeof(int), typeof(TxContent), new PropertyMetadata(0, new PropertyChangedCallback(OndependencyChanged)));

        /// <summary>
        /// Filled in UserControl_Loaded; the position of each entry is the combo box index that
        /// SetChannelPattern selects and that cb_prbs_OnSelectionChanged stores as PatternType.
        /// </summary>
        private List<string> PatternTypes { get; set; }

        /// <summary>
        /// Handler type for OnChannelStateChanged; TriggerEnableChannel passes the 1-based channel
        /// number (ChannelIndex + 1) and the new enable state.
        /// </summary>
        public delegate void PropertyChangedEventHandler(int channelindex, bool ChEnable);

        /// <summary>
        /// Channel State Changed event
        /// </summary>
        public event PropertyChangedEventHandler OnChannelStateChanged;

        /// <summary>
        /// Getor Set Channel Index
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                // Reads the dependency property directly, so a value stored without going through
                // the setter below is still returned here.
                return (int)base.GetValue(TxContent.ChannelIndexProperty);
            }

            set
            {
                // The paired channel is looked up before the index is stored; the pattern and
                // eye/regular mode handlers later use OtherChannel to index TxContentModel,
                // TxContent and Tx for the pair.
                this.OtherChannel = MainController.GetManager().GetOtherChannel(value);
                base.SetValue(TxContent.ChannelIndexProperty, value);

                // Only indexes 0 to 3 get a label, e.g. value 2 shows "Channel 3"; any other value
                // leaves the previous label in place while still storing the index.
                switch (value)
                {
                    case 0:
                        this.lbl_chname.Content = "Channel 1";
                        break;
                    case 1:
                        this.lbl_chname.Content = "Channel 2";
                        break;
                    case 2:
                        this.lbl_chname.Content = "Channel 3";
                        break;
                    case 3:
                        this.lbl_chname.Content = "Channel 4";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Getor Set Other Channel
        /// </summary>
        private int OtherChannel
        {
            // Index of the channel paired with this one, set only by the ChannelIndex setter; it
            // stays 0 until that setter runs.
            get; set;
        }

        /// <summary>
        /// Handler type for valuechanged; the index passed is the 0-based ChannelIndex, unlike the
        /// 1-based number sent to the device.
        /// </summary>
        public delegate void Valuechanged(DeviceManager.TxSettings txSettings, int index);

        /// <summary>
        /// Value Changed event
        /// </summary>
        public event Valuechanged valuechanged;

        #endregion

        #region Instance Variables
        /// <summary>
        /// Filled by DeviceManager.GetConfiguration in SetChannelMode; its lowFilterTaps are read
        /// as four channels of seven taps laid end to end.
        /// </summary>
        private ConfigurationSettings settings;
        /// <summary>
        /// filter button state
        /// </summary>
        private bool filter_btn_click;
        /// <summary>
        /// loaded 
        /// </summary>
        private bool loaded;
        /// <summary>
        /// low mode
        /// </summary>
        private bool Lowmode = true;
        /// <summary>
        /// channel enable
        /// </summary>
        private bool chEnable;
        /// <summary>
        /// advanced mode
        /// </summary>
        private bool isadvanced;

        /// <summary>
        /// minimum Amplitude
        /// </summary>
        private double min;

        /// <summary>
        /// maximum Amplitude
        /// </summary>
        private double max;

        /// <summary>
        /// channel name
        /// </summary>
        private string _channelName;

        /// <summary>
        /// pattern
        /// </summary>
        private int pattern;

        /// <summary>
        /// Low Pass Filter Dialog
        /// </summary>
        private ML.MLPopup filter_settings_pp = new ML.MLPopup();

        /// <summary>
        /// Signal Modulation Dialog
        /// </summary>
        private ML.MLPopup signal_modulation_pp = new ML.MLPopup();

        /// <summary>
        /// Set by a file load or by SetWaveform, passed by reference to Generator.Generate, shown
        /// by the preview window, and read through the TxContent list by the paired channel's mode
        /// handler.
        /// </summary>
        public Waveform Waveform;

        /// <summary>
        /// A new Preview is built from the current Waveform on every preview click.
        /// </summary>
        private Preview Preview;

        /// <summary>
        /// signal Modulation
        /// </summary>
        private string sigModulation;

        /// <summary>
        /// Low Pass Filter Taps
        /// </summary>
        private int[] Lowtap = new int[7];

        /// <summary>
        /// Stays null until a calibration file passes the checks in btn_Loadfilter_OnClick; after
        /// that it holds 60 values in -127..127, and SetOSR sends it to the device only when it is
        /// not null.
        /// </summary>
        private int[] Hightap;

        /// <summary>
        /// Channel Amplitude
        /// </summary>
        private int[] amplitude = new int[4];

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TxContent" /> class.
        /// </summary>
        [AddToLog]
        public TxContent()
        {
            // Creates the named XAML elements; before this runs they are null, which is why
            // SetCalibrated checks mode_switch.
            InitializeComponent();
        }

        #region UserEvents

        /// <summary>
        /// Gets the user control.
        /// </summary>
        /// <param name = "sender">The sender.</param>
        /// <param name = "e">The <see cref = "System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Configures the filter popup once per load; show3 and show7 later replace its size.
            InitializePopup();
            // The list order must match the index mapping in SetChannelPattern, since the combo
            // box index is what gets stored as the pattern type.
            PatternTypes = new List<string>
            {
                "PRBS 7",
                "PRBS 9",
                "PRBS 11",
                "PRBS 15",
                "PRBS 20",
                "PRBS 23",
                "PRBS 29",
                "PRBS 31",
                "PRBS 35",
                "PRBS 39",
                "PRBS 41",
                "PRBS 47"
            };

            // Scale values below 40 are not accepted by the scale box.
            cb_scale.MinValue = 40;

            cb_prbs.ItemsSource = PatternTypes;

            // Starts the skew range with the same formula as SetLinerate at a rate of 60: -5000 /
            // 60 = -83.33 rounds to -83 and 83.33 truncates to 83, so the range is -83..83 until
            // SetLinerate is called.
            tb_skew.MinValue = Math.Round(-5000 / 60.0);
            tb_skew.MaxValue = Math.Truncate(5000 / 60.0);
            loaded = true;
            // Marks the Loaded event handled so it does not bubble further up the tree.
            e.Handled = true;
        }

        /// <summary>
        /// Set the Linerate
        /// </summary>
        /// <param name="rate">baud rate</param>
        [AddToLog]
        public void SetLinerate(double rate)
        {
            // The skew limits scale inversely with the rate, e.g. 53.125 gives -94.12 rounded to
            // -94 and 94.12 truncated to 94. A rate of 0 makes both bounds infinite, since double
            // division by zero does not throw.
            tb_skew.MinValue = Math.Round(-5000 / rate);
            tb_skew.MaxValue = Math.Truncate(5000 / rate);
        }

        /// <summary>
        /// Set the OSR
        /// </summary>
        /// <param name="osr">OverSampling Ratio</param>
        [AddToLog]
        public async void SetOSR(AWGMGR_OSR osr)
        {
            // OSR 1:1 selects low-filter mode; every other OSR value selects high-filter mode.
            if (osr == AWGMGR_OSR.AWGMGR_OSR_1_1)
            {
                // The calibration file button is only offered in high mode, where user taps are
                // loaded from file.
                btn_Loadfilter.Visibility = Visibility.Hidden;
                btn_filter_mode.Source = new BitmapImage(new Uri("pack://application:,,,/Images/LOW-On.png"));
                Lowmode = true;

                // The number of tap sliders follows the current modulation: seven for NRZ, three
                // for PAM4; the matching button also gets the highlight brush.
                if (btn_mode_nrz.IsChecked)
                {
                    show7();
                    btn_mode_nrz.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#18ffffff");
                    btn_mode_pam4.Background = Brushes.Transparent;
                }

                if (btn_mode_pam4.IsChecked)
                {
                    show3();
                    btn_mode_pam4.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#18ffffff");
                    btn_mode_nrz.Background = Brushes.Transparent;
                }

                // The filter panel is enabled again here because the high-mode branch disables it.
                stk_filters.IsEnabled = true;

                // Sends the seven low taps last collected from the sliders; before any slider
                // change this is the all-zero array from the field initialiser.
                await DeviceManager.GetManager().SetLowFilter(ChannelIndex + 1, Lowtap);

                // The advanced toggle becomes usable only after the device has accepted the low
                // taps.
                mode_switch.IsEnabled = true;
            }
            else
            {
                btn_Loadfilter.Visibility = Visibility.Visible;
                btn_filter_mode.Source = new BitmapImage(new Uri("pack://application:,,,/Images/HIGH-On.png"));
                Lowmode = false;
                // In high mode no tap slider is shown, because the taps come from a loaded file
                // instead.
                hideAll();
                stk_filters.IsEnabled = false;

                // If no calibration file has been loaded yet, the device is left with whatever
                // high filter it already has.
                if (Hightap != null)
                {
                    await DeviceManager.GetManager().SetHighFilter_UserDefined(ChannelIndex + 1, Hightap);
                }

                // High mode forces the advanced view off, and SetChannelMode(false) reloads the
                // low taps and filter amplitude from the device configuration.
                mode_switch.IsEnabled = false;
                SetChannelMode(false);
            }

            // Raised after the awaited device call, so the snapshot already reports the new filter
            // type from Lowmode.
            this.valuechanged?.Invoke(GetAllValues(), ChannelIndex);
        }

        /// <summary>
        /// Dependency property value changed
        /// </summary>
        /// <param name="d">The dependency object</param>
        /// <param name="e">The <see cref = "DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private static void OndependencyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static callback routes to the instance; a d that is not a TxContent is ignored.
            try
            {
                (d as TxContent)?.DependencyValueChanged(e);
            }
            catch (Exception ex)
            {
                // Exceptions are logged here so they do not escape the dependency property system.
                App.ExceptionLog("TxContent", "OndependencyChanged", ex);
            }
        }

        /// <summary>
        /// Implementation of OndependencyChanged
        /// </summary>
        /// <param name="e">The <see cref = "DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private void DependencyValueChanged(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                switch (e.Property.Name)
                {
                    case "ChannelIndex":
                        break;
                    case "ChannelName":
                        break;
                }
            }
            catch (Exception ex)
            {
                App.ExceptionLog("TxContent", "DependencyValueChanged", ex);
            }
        }

        #endregion

        #region UI Controls

        /// <summary>
        /// initialize Popup
        /// </summary>
        [AddToLog]
        public void InitializePopup()
        {
            this.filter_settings_pp.IsMovable = true; //Enabling this will allow the popup to be moveable
            this.filter_settings_pp.IsPinnable = false; //Enabling this will show a pin button on the right hand corner and this allows the popup to be in stick mode unless closed
            // The popup starts with NaN width and height; show3 or show7 replace these with fixed
            // sizes once a modulation is applied.
            this.filter_settings_pp.Name = "Config_Wizz_Popup";
            this.filter_settings_pp.PopupAlignment = ML.PopupAlignment.BottomCenter;
            this.filter_settings_pp.PopupProperties = new ML.PopupProperties
            {
                width = double.NaN,
                height = double.NaN
            };
        }

        /// <summary>
        /// HideALl slider
        /// </summary>
        [AddToLog]
        private void hideAll()
        {
            // Used only when switching to high mode, where no low tap slider applies.
            sl_Tap1.Visibility = Visibility.Collapsed;
            sl_Tap2.Visibility = Visibility.Collapsed;
            sl_Tap3.Visibility = Visibility.Collapsed;
            sl_Tap4.Visibility = Visibility.Collapsed;
            sl_Tap5.Visibility = Visibility.Collapsed;
            sl_Tap6.Visibility = Visibility.Collapsed;
            sl_Tap7.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// PAM4 mode
        /// </summary>
        [AddToLog]
        private void show3()
        {
            // PAM4 uses three taps, so the popup is half the width used for seven taps (210
            // against 420).
            sl_Tap1.Visibility = Visibility.Visible;
            sl_Tap2.Visibility = Visibility.Visible;
            sl_Tap3.Visibility = Visibility.Visible;
            sl_Tap4.Visibility = Visibility.Collapsed;
            sl_Tap5.Visibility = Visibility.Collapsed;
            sl_Tap6.Visibility = Visibility.Collapsed;
            sl_Tap7.Visibility = Visibility.Collapsed;

            this.filter_settings_pp.PopupProperties = new ML.PopupProperties
            {
                width = 210,
                height = 200
            };
        }

        /// <summary>
        /// Nrz mode
        /// </summary>
        [AddToLog]
        private void show7()
        {
            // NRZ uses all seven taps and the wider 420 by 200 popup.
            sl_Tap1.Visibility = Visibility.Visible;
            sl_Tap2.Visibility = Visibility.Visible;
            sl_Tap3.Visibility = Visibility.Visible;
            sl_Tap4.Visibility = Visibility.Visible;
            sl_Tap5.Visibility = Visibility.Visible;
            sl_Tap6.Visibility = Visibility.Visible;
            sl_Tap7.Visibility = Visibility.Visible;

            this.filter_settings_pp.PopupProperties = new ML.PopupProperties
            {
                width = 420,
                height = 200
            };
        }

        /// <summary>
        /// Change fitler button click
        /// </summary>
        /// <param name = "sender">The sender.</param>
        /// <param name = "e">The <see cref = "System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private void btn_Changefilter_OnClick(object sender, RoutedEventArgs e)
        {
            (this.Parent as ML.MLPopup).IsPinned = false;
            // The popup manager's container is reset to this control's window on every click; the
            // cast gives null when that window is not an MLChromelessWindow.
            ML.MLPopupManager.getManager().SetContainer(Window.GetWindow(this) as ML.MLChromelessWindow);
            // Shows the filter popup anchored at the clicked button.
            ML.MLPopupManager.getManager().ShowPopup(this.filter_settings_pp, sender, false, false);
            filter_btn_click = true;
            // The snapshot is sent even though opening the popup changes no setting.
            this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
            e.Handled = true;
        }

        /// <summary>
        /// NRZ mode
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void btn_mode_nrz_OnActionTriggered(object sender, RoutedEventArgs e)
        {
            // The two modulation buttons are kept mutually exclusive by setting both flags.
            btn_mode_nrz.IsChecked = true;
            btn_mode_pam4.IsChecked = false;

            // Tap sliders are only re-laid out in low mode; in high mode they stay hidden by
            // hideAll.
            if (Lowmode)
            {
                show7();
            }

            btn_mode_nrz.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#18ffffff");
            btn_mode_pam4.Background = Brushes.Transparent;
            // GetAllValues reads this string, so it must be set before valuechanged is raised
            // below.
            sigModulation = "NRZ";

            // The device is switched before the event is raised, so listeners see the snapshot
            // only after the device call finished.
            await DeviceManager.GetManager().SetEyeMode(ChannelIndex + 1, AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_NRZ);
            this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
        }

        /// <summary>
        /// Pam4 mode
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void btn_mode_pam4_OnActionTriggered(object sender, RoutedEventArgs e)
        {
            // Mirror of the NRZ handler: checks PAM4, shows three taps in low mode and sends the
            // PAM4 mode to the device.
            btn_mode_pam4.IsChecked = true;
            btn_mode_nrz.IsChecked = false;

            if (Lowmode)
            {
                show3();
            }

            btn_mode_pam4.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#18ffffff");
            btn_mode_nrz.Background = Brushes.Transparent;

            sigModulation = "PAM4";

            await DeviceManager.GetManager().SetEyeMode(ChannelIndex + 1, AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_PAM4);
            this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
        }

        /// <summary>
        /// to the check wheather sdk is calibrated
        /// </summary>
        /// <param name="isCalibrated">true/false</param>
        [AddToLog]
        public void SetCalibrated(bool isCalibrated)
        {
            // SetCalibrated can be called before the XAML elements exist, and then it does nothing.
            if (mode_switch == null)
            {
                return;
            }

            // Without calibration the advanced toggle is disabled and the advanced view is forced
            // off.
            if (!isCalibrated)
            {
                mode_switch.IsEnabled = false;
                SetChannelMode(false);
            }
            else
            {
                // With calibration the toggle is only enabled; the current advanced or basic view
                // is kept.
                mode_switch.IsEnabled = true;
            }
        }

        /// <summary>
        /// Channel on off button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private void Toggle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The toggle state is read from the image URI: only "ToggleIconOn.png" contains "On"
            // (the match is case-sensitive, so "ToggleIconOff.png" does not), and the new state is
            // its opposite.
            bool state = (sender as Image).Source.ToString().Contains("On");
            this.SetChannelStatus(!state);

            e.Handled = true;
        }

        #endregion

        #region UpdateUI

        /// <summary>
        /// Set Channel Status
        /// </summary>
        /// <param name = "status">Status</param>
        /// <param name = "trigger">Triggered from Ui or External servers</param>
        [AddToLog]
        public void SetChannelStatus(bool status, bool trigger = true)
        {
            try
            {
                // The icon and chEnable are always changed together, because GetAllValues and
                // TriggerEnableChannel read chEnable.
                if (!status)
                {
                    this.img_on_off.Source = new BitmapImage(new Uri("pack://application:,,,/Images/ToggleIconOff.png"));
                    this.chEnable = false;
                }
                else
                {
                    this.img_on_off.Source = new BitmapImage(new Uri("pack://application:,,,/Images/ToggleIconOn.png"));
                    this.chEnable = true;
                }

                // Callers pass trigger = false to update the icon and state without raising
                // OnChannelStateChanged; valuechanged is raised in both cases.
                if (trigger)
                {
                    this.TriggerEnableChannel();
                }
                // Writes the channel label to the console on each status change.
                Console.WriteLine(this.lbl_chname.Content);
                this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
            }
            catch (Exception ex)
            {
                // Any exception, including from a listener, is logged and does not reach the
                // caller.
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set Channel Scale
        /// </summary>
        /// <param name = "scale">scale value</param>
        /// <param name = "trigger">Triggered from Ui or External servers</param>
        [AddToLog]
        public void SetChannelScale(int scale, bool trigger = true)
        {
            try
            {
                // Only the scale box is set here; the device call for the scale happens in
                // ChangeScale.
                this.cb_scale.Value = scale;
                Console.WriteLine(this.lbl_chname.Content);
                this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set Channel Taps
        /// </summary>
        /// <param name = "Taps">Channel taps</param>
        [AddToLog]
        public void SetChannelTaps(int[] taps)
        {
            try
            {
                // The array needs at least seven entries; a shorter one, e.g. five, sets sliders 1
                // to 5 and then throws an IndexOutOfRangeException, which is logged while those
                // five sliders keep their new values.
                sl_Tap1.Taps = taps[0];
                sl_Tap2.Taps = taps[1];
                sl_Tap3.Taps = taps[2];
                sl_Tap4.Taps = taps[3];
                sl_Tap5.Taps = taps[4];
                sl_Tap6.Taps = taps[5];
                sl_Tap7.Taps = taps[6];
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set the Skew
        /// </summary>
        /// <param name="skew"></param>
        [AddToLog]
        public void SetSkew(double skew)
        {
            try
            {
                // The cast to long truncates toward zero, e.g. 12.9 becomes 12 and -12.9 becomes
                // -12.
                this.tb_skew.Value = (long)skew;
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set Nomralized Amplitude
        /// </summary>
        /// <param name="Namp"></param>
        [AddToLog]
        public void SetNormalizedAmp(double Namp)
        {
            try
            {
                // Same truncation as SetSkew: the filter amplitude box takes only whole values.
                this.hs_filterAmp.Value = (long)Namp;
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set the Amplitude
        /// </summary>
        /// <param name="amp"></param>
        [AddToLog]
        public void SetAmp(int amp)
        {
            try
            {
                // Sets the amplitude slider only; the device is updated by the slider's own change
                // handler when the control is loaded.
                this.hs_amp.Value = amp;
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set the Pattern
        /// </summary>
        /// <param name="type"></param>
        [AddToLog]
        public void SetChannelPattern(AWGMGR_PATTERNTYPE type)
        {
            try
            {
                switch (type)
                {
                    // The enum-to-index mapping must follow the order of the PatternTypes list built in
                    // UserControl_Loaded. Pattern types not listed leave the selection unchanged.
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS7:
                        this.cb_prbs.SelectedIndex = 0;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS9:
                        this.cb_prbs.SelectedIndex = 1;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS11:
                        this.cb_prbs.SelectedIndex = 2;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS15:
                        this.cb_prbs.SelectedIndex = 3;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS20:
                        this.cb_prbs.SelectedIndex = 4;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS23:
                        this.cb_prbs.SelectedIndex = 5;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS29:
                        this.cb_prbs.SelectedIndex = 6;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS31:
                        this.cb_prbs.SelectedIndex = 7;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS35:
                        this.cb_prbs.SelectedIndex = 8;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS39:
                        this.cb_prbs.SelectedIndex = 9;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS41:
                        this.cb_prbs.SelectedIndex = 10;
                        break;
                    case AWGMGR_PATTERNTYPE.AWGMGR_PATTERNTYPE_PRBS47:
                        this.cb_prbs.SelectedIndex = 11;
                        break;
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set the Channel Modulation
        /// </summary>
        /// <param name="mode"></param>
        [AddToLog]
        public void SetChannelMod(AWGMGR_MODE mode, AWGMGR_PATTERNTYPE type, bool trigger = true)
        {
            try
            {
                // Only raises valuechanged; the mode and pattern in the snapshot come from the
                // shared TxContentModel, not from the arguments.
                this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set the Channel Modulation
        /// </summary>
        /// <param name="mode"></param>
        [AddToLog]
        public void SetChannelModulation(AWGMGR_SIGMODULATION mode, bool trigger = true)
        {
            try
            {
                // Any value other than NRZ is treated as PAM4. Unlike the button handlers, this
                // shows the taps even in high mode and sends nothing to the device.
                if (mode == AWGMGR_SIGMODULATION.AWGMGR_SIGMODULATION_NRZ)
                {
                    this.btn_mode_nrz.IsChecked = true;
                    this.btn_mode_pam4.IsChecked = false;
                    show7();

                    btn_mode_nrz.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#18ffffff");
                    btn_mode_pam4.Background = Brushes.Transparent;
                    this.sigModulation = "NRZ";
                }
                else
                {
                    this.btn_mode_pam4.IsChecked = true;
                    this.btn_mode_nrz.IsChecked = false;
                    show3();
                    btn_mode_pam4.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#18ffffff");
                    btn_mode_nrz.Background = Brushes.Transparent;

                    this.sigModulation = "PAM4";
                }

                this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// on channel change change trigger
        /// </summary>
        [AddToLog]
        private void TriggerEnableChannel()
        {
            try
            {
                // The device-facing channel number is 1-based, e.g. ChannelIndex 0 is reported as
                // channel 1.
                this.OnChannelStateChanged?.Invoke(this.ChannelIndex + 1, this.chEnable);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        ///Get all values
        /// </summary>
        /// <returns>Device driver</returns>
        [AddToLog]
        public DeviceManager.TxSettings GetAllValues()
        {
            // A new snapshot is built on every call, so listeners can keep it without it changing
            // later.
            DeviceManager.TxSettings value = new DeviceManager.TxSettings();

            // Mode and pattern come from the shared model entry for this channel and are converted
            // by numeric value, so each DeviceManager enum member must share its number with the
            // matching model value.
            value.mode = (DeviceManager.mode)MainController.GetManager().TxContentModel[this.ChannelIndex].AWGMode;
            value.pattern = (DeviceManager.pattern)MainController.GetManager().TxContentModel[this.ChannelIndex].PatternType;

            // Only the exact string "PAM4" gives PAM4; the initial null and "NRZ" both give NRZ.
            if (this.sigModulation == "PAM4")
            {
                value.modulation = DeviceManager.modulation.PAM4;
            }
            else
            {
                value.modulation = DeviceManager.modulation.NRZ;
            }

            // Lowmode is true from construction, so Low is reported until SetOSR picks another
            // OSR.
            if (this.Lowmode)
            {
                value.filter = DeviceManager.filter.Low;
            }
            else
            {
                value.filter = DeviceManager.filter.High;
            }

            value.skew = Convert.ToInt32(tb_skew.Value);
            value.scale = (int)this.cb_scale.Value;
            // chEnable is false until SetChannelStatus or the toggle sets it.
            value.enabled = this.chEnable;

            return value;
        }

        #endregion

        #region SetWaveform

        /// <summary>
        /// save data
        /// </summary>
        /// <param name="waveform">Custom waveform</param>
        /// <param name="data">data</param>
        /// <param name="index">index</param>
        [AddToLog]
        public void Savedata(ref Custom waveform, string[] data, int index)
        {
            try
            {
                // Values are parsed from position index to the end, e.g. data ["x", "1.5", "2"]
                // with index 1 gives [1.5, 2] and a dataLength of 2; an index at or past the end
                // gives an empty array and a length of 0.
                List<double> data_points = new List<double>();
                for (int i = index; i < data.Length; i++)
                {
                    string val = data[i];
                    data_points.Add(System.Convert.ToDouble(val));
                }

                waveform.dataPoints = data_points.ToArray();
                waveform.dataLength = (uint)waveform.dataPoints.Length;
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Set the Load bytton state
        /// </summary>
        /// <param name="state"></param>
        [AddToLog]
        public void SetLoadBtnStat(bool state)
        {
            // Preview is only possible while the load button is checked, so the two states are set
            // together.
            this.btn_loadwf.IsChecked = state;
            this.btn_preview.IsEnabled = state;
        }

        /// <summary>
        /// Handler type for sendData; the index passed is the 0-based ChannelIndex.
        /// </summary>
        public delegate void SendData(Waveform waveform, int index);
        /// <summary>
        /// Getor to Waveform
        /// </summary>
        public event SendData sendData;

        /// <summary>
        /// Load the Button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void btn_loadwf_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // No file dialog is shown while the device is disconnected.
                if (!DeviceManager.GetManager().GetConnectionStatus())
                {
                    string err = "Device not connected ";
                    ML.MLMsgBox.Show("Data error", err, ML.MessageBoxType.Error);
                    MLFrameWork.Logger.Exception("<" + GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> " + "Connection Failure");
                    return;
                }

                // Stays as constructed unless a .wfm file is read into it; the type chain below
                // reads its Type.
                Serializable components = new Serializable();

                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

                dialog.InitialDirectory = "C:\\";
                dialog.RestoreDirectory = true;
                dialog.Multiselect = false;
                dialog.Title = "Browse WFM/CWFM File";
                dialog.Filter = "Custom Waveform files|*.cwfm|Waveform files|*.wfm";
                dialog.DefaultExt = "wfm";
                // FilterIndex is 1-based, so 2 preselects the "*.wfm" filter.
                dialog.FilterIndex = 2;
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;

                // Set only by the IOException handler, so that the type chain below is skipped
                // after a read failure.
                bool IsExceptionOccurred = false;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        string file_extension = System.IO.Path.GetExtension(dialog.FileName);
                        // The extension match is case-sensitive; an extension other than ".wfm" or
                        // ".cwfm" reads nothing and leaves components as constructed.
                        if (file_extension == ".wfm")
                        {
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(dialog.FileName))
                            {
                                // FromTypes returns one serializer per type passed, so the single
                                // Serializable serializer is at index 0.
                                System.Xml.Serialization.XmlSerializer[] serializer = System.Xml.Serialization.XmlSerializer.FromTypes(new[] { components.GetType() });
                                components = (Serializable)serializer[0].Deserialize(reader);
                                reader.Close();
                            }
                        }
                        else if (file_extension == ".cwfm")
                        {
                            try
                            {
                                Custom cwfm_components = new Custom();
                                WaveformData ImportData = new WaveformData();

                                // The import fills ImportData, whose fields are then copied onto a
                                // Custom waveform.
                                Generator.ImportData(dialog.FileName, ref ImportData);
                                cwfm_components.dataLength = ImportData.dataLength;
                                cwfm_components.OSR = ImportData.OSR;
                                cwfm_components.DAClineRateOut = ImportData.DACLineRateOut;
                                cwfm_components.frequencyOut = ImportData.frequencyOut;
                                cwfm_components.data = new short[ImportData.data.Length];
                                // The samples are copied into a new array, so cwfm_components does
                                // not share the imported buffer.
                                System.Array.Copy(ImportData.data, cwfm_components.data, ImportData.data.Length);
                                // The input sampling frequency is DAClineRateIn times the numeric
                                // OSR factor from OSRToDoubleObj, e.g. 10 with a factor of 2 gives
                                // 20.
                                cwfm_components.samplingfreqin = cwfm_components.DAClineRateIn * MainController.GetManager().OSRToDoubleObj.Convert(cwfm_components.OSR);

                                if (cwfm_components != null)
                                {
                                    // A custom waveform is sent as imported, without
                                    // Generator.Generate, and the return skips the tooltip and
                                    // type chain below.
                                    Waveform sendWfm = cwfm_components;
                                    this.Waveform = sendWfm;
                                    this.sendData?.Invoke(sendWfm, this.ChannelIndex);
                                    return;
                                }
                            }
                            catch (Exception exception)
                            {
                                // Import errors are shown and logged and end the handler without
                                // changing Waveform.
                                ML.MLMsgBox.Show("Error", "It wasn't possible to import the file. " + exception.Message, ML.MessageBoxType.Error);
                                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
                                return;
                            }
                        }
                        // After a .wfm read the preview button tooltip shows the chosen file path.
                        if (dialog.FileName == null)
                        {
                            btn_preview.ToolTip = "";
                        }
                        else
                        {
                            btn_preview.ToolTip = dialog.FileName;
                        }
                    }
                    catch (System.IO.IOException exception)
                    {
                        // The flag lets the code after this handler return instead of building a
                        // waveform.
                        IsExceptionOccurred = true;
                        string mesg = "It wasn't possible to write the data to the disk. " + exception.Message;
                        ML.MLMsgBox.Show("Error", mesg, ML.MessageBoxType.Error);
                        App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
                    }
                }
                else
                {
                    // Cancelling unchecks the load button and disables preview through
                    // SetLoadBtnStat.
                    this.SetLoadBtnStat(false);

                    return;
                }
                if (IsExceptionOccurred)
                {
                    return;
                }
                // Dispatches on the exact Type string from the file; each branch copies the shared
                // fields and the fields its shape needs into the matching waveform class. When no
                // string matches, Waveform keeps its previous value.
                if (components.Type == "Chirp Function")
                {
                    ChirpFunction data = new ChirpFunction();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.chirptype = components.chirptype;
                    data.fStart = components.fStart;
                    data.fEnd = components.fEnd;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Damped Oscillation")
                {
                    DampedRepetition data = new DampedRepetition();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.zeroCrossing = components.zeroCrossing;
                    data.dampFactor = components.dampFactor;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Distorted Sine")
                {
                    DistortedRepetition data = new DistortedRepetition();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.distortionFactorPercentage = components.distortionFactorPercentage;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Exponential Fall")
                {
                    ExponentialFall data = new ExponentialFall();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.timeConstant = components.timeConstant;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Exponential Rise")
                {
                    ExponentialRise data = new ExponentialRise();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.timeConstant = components.timeConstant;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Gaussian")
                {
                    GaussianDistribution data = new GaussianDistribution();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.fullWidthPercentage = components.fullWidthPercentage;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Half Sine")
                {
                    HalfSinePositive data = new HalfSinePositive();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Haversine")
                {
                    HaversinesFunction data = new HaversinesFunction();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Logarithmic")
                {
                    LogarithmicFunction data = new LogarithmicFunction();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Lorentz")
                {
                    LorentzRepetition data = new LorentzRepetition();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.fullWidthPercentage = components.fullWidthPercentage;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "PRBS")
                {
                    PRBS data = new PRBS();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.isGrayCoded = components.isGrayCoded;
                    // Pattern type and modulation are converted by numeric value into the PRBS
                    // enums.
                    data.PatternType = (PRBS.PATTERNTYPE)components.patternType;
                    data.Mode = (PRBS.SIGMODULATION)components.mode;
                    data.additionalInputs = components.additionalInputs;
                    // Unlike the other branches, PRBS takes DAClineRateIn from samplingfreqin and
                    // sets linerate from FrequencyIn.
                    data.DAClineRateIn = components.samplingfreqin;
                    data.linerate = components.FrequencyIn;
                    data.waveformMode = components.waveformMode;
                    data.samplingfreqin = components.samplingfreqin;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "MultiTone")
                {
                    MultiTone data = new MultiTone();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.spacing = components.spacing;
                    data.numberOfTones = components.numberOfTones;
                    data.PhaseDist = components.phaseDist;
                    data.fStart = components.fStart;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Serial Data")
                {
                    SerialData data = new SerialData();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.binaryData = components.binaryData;
                    // size follows the length of the copied binary data; a null binaryData throws
                    // here, and the outer catch logs it.
                    data.size = data.binaryData.Length;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Sinc")
                {
                    SincRepetition data = new SincRepetition();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.zeroCrossing = components.zeroCrossing;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Sine")
                {
                    Sine data = new Sine();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.samplingfreqin = components.samplingfreqin;
                    data.FrequencyIn = components.FrequencyIn;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Square")
                {
                    SquareFunction data = new SquareFunction();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.dutyCyclePercentage = components.dutyCyclePercentage;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Stairs")
                {
                    StairsFunction data = new StairsFunction();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.stepCount = components.stepCount;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Surge Pulse")
                {
                    SurgePulse data = new SurgePulse();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.riseFactor = components.riseFactor;
                    data.fallFactor = components.fallFactor;
                    data.surgeFactorPercentage = components.surgeFactorPercentage;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Trapezoid")
                {
                    TrapezoidalFunction data = new TrapezoidalFunction();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.delayTimePercentage = components.delayTimePercentage;
                    data.holdTimePercentage = components.holdTimePercentage;
                    data.riseTimePercentage = components.riseTimePercentage;
                    data.fallTimePercentage = components.fallTimePercentage;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }
                else if (components.Type == "Triangle")
                {
                    TriangleFunction data = new TriangleFunction();
                    data.Type = components.Type;
                    data.WaveFormName = components.WaveFormName;
                    data.Phase = components.Phase;
                    data.Amplitude = components.Amplitude;
                    data.FrequencyIn = components.FrequencyIn;
                    data.samplingfreqin = components.samplingfreqin;
                    data.DAClineRateIn = components.DAClineRateIn;
                    data.waveformMode = components.waveformMode;
                    data.OSR = components.OSR;

                    this.Waveform = data;
                }

                // Waveform may still be one loaded earlier when no type matched above; in that
                // case that waveform is generated and sent again.
                if (this.Waveform != null)
                {
                    // Generate takes the field by reference, so the object sent below is whatever
                    // Generate leaves in Waveform.
                    Generator.Generate(ref this.Waveform);
                    this.sendData?.Invoke(this.Waveform, this.ChannelIndex);
                }
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }

            // Reached after the type chain or after a caught exception; the early returns for a
            // disconnected device, a cancelled dialog, an IOException and any .cwfm file leave the
            // event unhandled.
            e.Handled = true;
        }

        /// <summary>
        /// Set the Waveform
        /// </summary>
        /// <param name="waveform"></param>
        [AddToLog]
        public void SetWaveform(Waveform waveform)
        {
            // Only stores the waveform; no event is raised and no samples are generated.
            this.Waveform = waveform;
        }
        #endregion

        /// <summary>
        /// Preview button on click
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private void btn_preview_OnClick(object sender, RoutedEventArgs e)
        {
            // Builds a new modal preview window each time, sized 700 by 500 and without minimise
            // or maximise buttons.
            ML.MLChromelessWindow mlwindow = new ML.MLChromelessWindow();
            mlwindow.Title = "Preview";
            mlwindow.ResizeMode = ResizeMode.CanResize;
            mlwindow.Height = 500;
            mlwindow.Width = 700;
            mlwindow.ShowInTaskbar = true;
            mlwindow.ShowMinimiseButton = false;
            mlwindow.ShowMaximiseButton = false;
            // Owner is null when this control's parent is not a Window.
            mlwindow.Owner = this.Parent as Window;
            // The preview gets the current Waveform, which is null when nothing has been loaded or
            // set.
            this.Preview = new Preview(this.Waveform);
            mlwindow.Content = this.Preview;
            mlwindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog blocks this handler until the preview window is closed.
            mlwindow.ShowDialog();
            e.Handled = true;
        }

        /// <summary>
        /// change ampliude with range slider
        /// </summary>
        /// <param name="d">The dob</param>
        /// <param name="e">The <see cref = "DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void MLNumericTextbox_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Value changes raised while the control is still being built are ignored.
            if (!this.IsLoaded)
            {
                return;
            }
            // The amplitude array has four slots, so a ChannelIndex above 3 throws here.
            this.amplitude[this.ChannelIndex] = (int)this.cb_scale.Value;
            // ChangeScale is async void and is not awaited: it runs up to its first await and
            // returns, so the steps below can run before the new amplitude limits are applied.
            this.ChangeScale((int)this.cb_scale.Value);

            // Advanced mode is detected from the toggle icon, as in mode_switch_PreviewMouseDown.
            // In advanced mode the slider amplitude is resent by calling the slider handler with
            // null arguments, which it never reads; otherwise the filter amplitude is sent.
            if (this.mode_switch != null && this.mode_switch.Source.ToString().Contains("On"))
            {
                this.MLHorizontalSlider_OnValueChanged(null, null); //set advanced amplitude
            }
            else
            {
                await DeviceManager.GetManager().SetFilterAmplitude(this.ChannelIndex + 1, (int)this.hs_filterAmp.Value);
            }
            this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
        }

        /// <summary>
        /// Skew value change
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.Controls.TextChangedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void tb_skew_OnTextChange(object sender, TextChangedEventArgs e)
        {
            // Sends the skew without the extra true flag that tb_skew_OnValueChanged passes.
            await DeviceManager.GetManager().SetLaneSkew(this.ChannelIndex + 1, Convert.ToInt32(this.tb_skew.Value));
            this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
            e.Handled = true;
        }

        /// <summary>
        /// Change the Pattern
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "SelectionChangedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void cb_prbs_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // The combo box index becomes the pattern type, and the paired channel is given the
            // same pattern so both stay equal.
            MainController.GetManager().TxContentModel[this.ChannelIndex].PatternType = cb_prbs.SelectedIndex;
            // Each model entry applies its own pattern by channel index right after its
            // PatternType is set.
            MainController.GetManager().TxContentModel[this.ChannelIndex].SetPattern(ChannelIndex);
            MainController.GetManager().TxContentModel[this.OtherChannel].PatternType = MainController.GetManager().TxContentModel[this.ChannelIndex].PatternType;
            MainController.GetManager().TxContentModel[this.OtherChannel].SetPattern(OtherChannel);
            this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex); 
        }

        /// <summary>
        /// Advanced mode button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void btn_ch_mode_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles both channels of the pair together between regular and eye mode; the paired
            // channel passes its own waveform from the TxContent list.
            if (MainController.GetManager().TxContentModel[this.ChannelIndex].AWGMode == AWGMGR_MODE.AWGMGR_MODE_REGULAR)
            {
                MainController.GetManager().TxContentModel[this.ChannelIndex].Changemode(AWGMGR_MODE.AWGMGR_MODE_EYE, Waveform, ChannelIndex);
                MainController.GetManager().TxContentModel[this.OtherChannel].Changemode(AWGMGR_MODE.AWGMGR_MODE_EYE, MainController.GetManager().TxContent[this.OtherChannel].Waveform,OtherChannel);
            }
            else
            {
                MainController.GetManager().TxContentModel[this.ChannelIndex].Changemode(AWGMGR_MODE.AWGMGR_MODE_REGULAR, Waveform, ChannelIndex);
                MainController.GetManager().TxContentModel[this.OtherChannel].Changemode(AWGMGR_MODE.AWGMGR_MODE_REGULAR, MainController.GetManager().TxContent[this.OtherChannel].Waveform, OtherChannel);

                // On return to regular mode the filter panel follows the filter type: usable in
                // low mode, disabled in high mode. The switch to eye mode leaves the panel as it
                // was.
                if (Lowmode)
                {
                    stk_filters.IsEnabled = true;    
                }
                else
                {
                    stk_filters.IsEnabled = false;              
                }
            }

            // The Tx views are updated directly with fresh snapshots from both channels, instead
            // of raising valuechanged.
            MainController.GetManager().Tx[this.ChannelIndex].UpdateValue(GetAllValues());
            MainController.GetManager().Tx[this.OtherChannel].UpdateValue(MainController.GetManager().TxContent[this.OtherChannel].GetAllValues());
        }

        /// <summary>
        /// Load filter button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void btn_Loadfilter_OnClick(object sender, RoutedEventArgs e)
        {
            // Loading filter taps needs a connected device.
            if (!DeviceManager.GetManager().GetConnectionStatus())
            {
                string err = "Device not connected ";
                ML.MLMsgBox.Show("Data error", err, ML.MessageBoxType.Error);
                MLFrameWork.Logger.Exception("<" + GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> " + "Connection Failure");
                return;
            }

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.InitialDirectory = "C:\\";
            dialog.RestoreDirectory = true;
            dialog.Multiselect = false;
            dialog.Title = "Browse text Calibration File";
            dialog.DefaultExt = "txt";
            dialog.Filter = "Text files (*.txt)|*.txt";
            // With only one filter in the list, FilterIndex 2 points past it.
            dialog.FilterIndex = 2;
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    string[] mline = System.IO.File.ReadAllLines(dialog.FileName);

                    // Exactly 60 lines are accepted, so both 59 and 61 are rejected. A blank line
                    // counts as a line and then fails to parse below.
                    if (mline.Length != 60)
                    {
                        ML.MLMsgBox.Show("This file is corrupted and may contain less than 60 FFE tap value", ML.MessageBoxType.Error);
                        return;
                    }
                    // The taps are read into a new array, and Hightap is replaced only after all 60
                    // have passed the range check, so a bad line leaves the loaded taps in force.
                    int[] taps = new int[60];
                    // e.g. "127" and "-127" pass and "128" is rejected; a line that is not an
                    // integer throws FormatException, which the catch below shows.
                    for (int i = 0; i < mline.Length; i++)
                    {
                        if (System.Convert.ToInt32(mline[i]) < -127 || System.Convert.ToInt32(mline[i]) > 127)
                        {
                            ML.MLMsgBox.Show("File contains values out of range, range is -127 to 127", ML.MessageBoxType.Error);
                            return;
                        }
                        taps[i] = System.Convert.ToInt32(mline[i]);
                    }
                    // Stored for SetOSR, which sends it again whenever a non-1:1 OSR is selected.
                    this.Hightap = taps;

                    await DeviceManager.GetManager().SetHighFilter_UserDefined(this.ChannelIndex + 1, this.Hightap);
                }
                catch (Exception ex)
                {
                    ML.MLMsgBox.Show("Exception: " + ex.Message, ML.MessageBoxType.Error);
                    App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }

                // The return skips e.Handled on this path, so the event is only marked handled
                // when the dialog is cancelled.
                return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Toggle advanced button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private void mode_switch_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // Same icon test as Toggle_MouseDown: only "ToggleIconOn.png" contains "On", and the
            // new mode is its opposite.
            bool state = (sender as Image).Source.ToString().Contains("On"); //check for advanced mode
            this.SetChannelMode(!state);

            e.Handled = true;
        }

        /// <summary>
        /// Set Channel mode
        /// </summary>
        /// <param name="status">on or off</param>
        [AddToLog]
        public void SetChannelMode(bool status)
        {
            // The icon is the state that the toggle handlers and MLNumericTextbox_OnValueChanged
            // read back, so it has to match isadvanced.
            if (!status)
            {
                this.mode_switch.Source = new BitmapImage(new Uri("pack://application:,,,/Images/ToggleIconOff.png"));
                this.isadvanced = false;
            }
            else
            {
                this.mode_switch.Source = new BitmapImage(new Uri("pack://application:,,,/Images/ToggleIconOn.png"));
                this.isadvanced = true;
            }

            // The advanced view shows the Adv panel; the basic view shows MltabExt and reloads the
            // stored low filter from the device.
            if (this.isadvanced)
            {
                this.Adv.Visibility = Visibility.Visible;
                this.MltabExt.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Adv.Visibility = Visibility.Collapsed;
                this.MltabExt.Visibility = Visibility.Visible;

                // The configuration is read into the settings field on every switch to the basic
                // view.
                DeviceManager.GetManager().GetConfiguration(ref settings);
                int[][] filtertap = new int[4][];
                // lowFilterTaps holds seven taps per channel laid end to end, so channel i uses
                // entries i * 7 to i * 7 + 6, e.g. ChannelIndex 2 takes entries 14 to 20.
                for (int i = 0; i < 4; i++)
                {
                    filtertap[i] = new int[7];

                    for (int j = 0; j < 7; j++)
                    {
                        filtertap[i][j] = settings.lowFilterTaps[i * 7 + j];
                    }
                }

                // Only this channel's seven taps and filter amplitude are applied to the sliders.
                this.SetChannelTaps(filtertap[this.ChannelIndex]);

                this.SetNormalizedAmp(settings.filterAmplitude[this.ChannelIndex]);
            }
        }

        /// <summary>
        /// Skew value change
        /// </summary>
        /// <param name="d">The dob</param>
        /// <param name="e">The <see cref = "DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void tb_skew_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The skew box's value change sends the rounded skew with the extra true flag, then
            // sends the snapshot.
            await DeviceManager.GetManager().SetLaneSkew(this.ChannelIndex + 1, Convert.ToInt32(this.tb_skew.Value), true);
            this.valuechanged?.Invoke(this.GetAllValues(), ChannelIndex);
        }

        /// <summary>
        /// Range slider change
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref = "System.Windows.RoutedPropertyChangedEventArgs{System.Double}" /> instance containing the event data.</param>
        [AddToLog]
        private async void MLHorizontalSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Ignored before the control is loaded; MLNumericTextbox_OnValueChanged also calls
            // this with null sender and event arguments, which are never read.
            if (!this.IsLoaded)
            {
                return;
            }
            // The slider value is truncated to an int before it goes to the device.
            await DeviceManager.GetManager().SetAmplitude(this.ChannelIndex + 1, (int)this.hs_amp.Value);
        }

        /// <summary>
        /// filter normalized amplitude change
        /// </summary>
        /// <param name="d">The dob</param>
        /// <param name="e">The <see cref = "DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        [AddToLog]
        private async void hs_filterAmp_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The filter amplitude is read through its nested Value and truncated to an int before
            // it is sent.
            await DeviceManager.GetManager().SetFilterAmplitude(this.ChannelIndex + 1, (int)this.hs_filterAmp.Value.Value);
        }

        /// <summary>
        /// Change the Scale
        /// </summary>
        /// <param name="scale"></param>
        [AddToLog]
        public async void ChangeScale(int scale)
        {
            // The scale is sent first, and the configuration wait has to finish before the limits
            // read below can reflect the new scale.
            await DeviceManager.GetManager().SetScale(ChannelIndex + 1, scale);
            await DeviceManager.GetManager().WaitForConfiguration();
            

            // Fills min and max by reference with the amplitude limits; a calibration failure
            // status disables the advanced toggle through SetCalibrated.
            this.SetCalibrated(DeviceManager.GetManager().GetAmplitudeLimits(this.ChannelIndex + 1, ref this.min, ref this.max) != AWGMGR_STATUS.AWGMGR_STATUS_CALIBRATIONFAILURE);

            // The slider gets the exact limits, while the text box gets them cast to long, e.g. a
            // max of 450.7 becomes 450.
            if (this.hs_amp != null)
            {
                this.hs_amp.Minimum = this.min;
                this.hs_amp.Maximum = this.max;
                this.tb_amp.MaxValue = (long)this.max;
                this.tb_amp.MinValue = (long)this.min;
                valuechanged?.Invoke(GetAllValues(), ChannelIndex);
            }
        }

        /// <summary>
        /// Change 1st tap value
        /// </summary>
        /// <param name="value">slider value</param>
        [AddToLog]
        private async void sl_Tap1_valuechanged(int value)
        {
            // A new array is filled from all seven sliders, so whichever slider changed, the
            // device receives the whole set; hidden sliders still contribute their values.
            this.Lowtap = new int[7];
            this.Lowtap[0] = this.sl_Tap1.Taps;
            this.Lowtap[1] = this.sl_Tap2.Taps;
            this.Lowtap[2] = this.sl_Tap3.Taps;
            this.Lowtap[3] = this.sl_Tap4.Taps;
            this.Lowtap[4] = this.sl_Tap5.Taps;
            this.Lowtap[5] = this.sl_Tap6.Taps;
            this.Lowtap[6] = this.sl_Tap7.Taps;

            // The same Lowtap array is sent again by SetOSR when the OSR returns to 1:1.
            await DeviceManager.GetManager().SetLowFilter(this.ChannelIndex + 1, this.Lowtap);
        }
    }
}
