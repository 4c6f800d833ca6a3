/*
 * Edits a PRBS waveform through a WPF panel and tells listeners after each edit. The PRBS object
 * is the data context and also the value passed through OnPatternChanged. get_Data collects the
 * jitter, noise, tap and filter settings from the controls into additionalInputs and assigns them
 * back onto PRBS. Limits for line rate and filter bandwidth come from the DAC rate and OSR in the
 * main controller's waveform settings view model. The tone frequencies come from the line rate and
 * the length of the selected pattern. The constructor resets the controls and runs a first
 * collection pass, and the Loaded handler then sets up the popup and the combo sources and starts
 * a full refresh.
 */
using ML;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for PRBSGenerator.xaml
    /// </summary>
    public partial class PRBSGenerator : UserControl
    {
        #region Helper Methods
        /// <summary>
        /// Every handler updates this waveform object. It is also the DataContext and the argument
        /// of every OnPatternChanged call.
        /// </summary>
        public PRBS PRBS = new PRBS();
        /// <summary>
        /// Working copy of the advanced settings. get_Data fills it from the controls and then
        /// assigns it to PRBS.additionalInputs.
        /// </summary>
        private ML_AWG_Manager.PRBSAdvSettings additionalInputs;
        private MLPopup JitterSettings = new MLPopup();
        private OSRToDouble OSRToDouble = new OSRToDouble();
        /// <summary>
        /// Sequence length of the chosen pattern, 2^n − 1. It stays 0 until a pattern case matches,
        /// and while it is 0 the line-rate minimum formula gives 0.
        /// </summary>
        double patternlength;
        double DACRate;
        public delegate void PropertyChangedEventHandler(Waveform prbs);
        /// <summary>
        /// Handlers raise this with PRBS only after they have updated PRBS, so listeners see the
        /// new settings.
        /// </summary>
        public event PropertyChangedEventHandler OnPatternChanged;

        /// <summary>
        /// The order matters: cb_pattern_SelectionChanged maps index 0, 1 and 2 to PRBS7, PRBS9 and
        /// PRBS11 by position, not by reading the selected item.
        /// </summary>
        private List<PRBS.PATTERNTYPE> Pattern = new List<PRBS.PATTERNTYPE>() { PRBS.PATTERNTYPE.PRBS7, PRBS.PATTERNTYPE.PRBS9, PRBS.PATTERNTYPE.PRBS11 };
        /// <summary>
        /// cb_mode_SelectionChanged casts the selected index straight to SIGMODULATION, so this
        /// order has to agree with the enum's numeric values.
        /// </summary>
        private List<PRBS.SIGMODULATION> Mode = new List<PRBS.SIGMODULATION>() { PRBS.SIGMODULATION.PAM4, PRBS.SIGMODULATION.NRZ };
        /// <summary>
        /// There is only one entry, and get_Data sets the Gaussian filter only for index 0.
        /// </summary>
        private List<string> FType = new List<string>() { "Gaussian" };


        #endregion
        #region Functions
        /// <summary>
        /// The taps array is allocated before anything reads it, because get_Data writes the
        /// fifteen tap boxes into taps[0..14]. UserControl_Initialized is called directly with null
        /// arguments to reset every control, and get_Data then copies the reset values into PRBS.
        /// </summary>
        [AddToLog]
        public PRBSGenerator()
        {
            InitializeComponent();
            additionalInputs.taps = new int[15];
            for (int i = 0; i < 15; i++)
                additionalInputs.taps[i] = 0;
            PRBS.additionalInputs = additionalInputs;
            DataContext = PRBS;
            UserControl_Initialized(null, null);
            get_Data();
        }

        /// <summary>
        /// Runs once the control sits in a window, which InitializePopup needs to find its
        /// container. It refreshes DAC rate and OSR from the view model, fills the combo boxes and
        /// sets the bandwidth to 30. It then calls ntb_rjstddev_OnValueChanged as a full refresh of
        /// settings, pattern length, limits and tone texts.
        /// </summary>
        [AddToLog]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitializePopup();
            PRBS.DAClineRateIn= MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
            PRBS.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
            cb_patern.ItemsSource = Pattern;
            cb_mode.ItemsSource = Mode;
            cb_filterType.ItemsSource = FType;
            ntb_filtreBw.Values = 30;
            ntb_rjstddev_OnValueChanged(null, new System.Windows.DependencyPropertyChangedEventArgs());
            
            e.Handled = true;
        }
        /// <summary>
        /// Hosts the adv_section panel in a movable 520 by 350 popup anchored bottom-left. The
        /// container is the hosting window cast with "as", which gives null when that window is not
        /// an MLChromelessWindow.
        /// </summary>
        [AddToLog]
        public void InitializePopup()
        {
            MLPopupManager.getManager().SetContainer(Window.GetWindow(this) as MLChromelessWindow);
            JitterSettings.IsMovable = true;
            JitterSettings.IsPinnable = false;
            JitterSettings.Name = "Jitter_config";
            JitterSettings.PopupAlignment = PopupAlignment.BottomLeft;
            JitterSettings.PopupProperties = new PopupProperties() { width = 520, height = 350 };
            JitterSettings.PopupContent = adv_section;
        }
        /// <summary>
        /// Does nothing until the main controller has waveform settings, so mode changes made
        /// before then never reach PRBS. DAC rate and OSR are refreshed first so listeners
        /// regenerate with current values. The gray-coding box is shown only for PAM4.
        /// </summary>
        [AddToLog]
        private void cb_mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (MainController.GetManager().waveformSettings != null)
            {
                try
                {
                    PRBS.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
                    PRBS.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
                    PRBS.Mode = (PRBS.SIGMODULATION)cb_mode.SelectedIndex;
                    chb_graycoded.Visibility = PRBS.Mode == PRBS.SIGMODULATION.PAM4 ? Visibility.Visible : Visibility.Collapsed;
                    OnPatternChanged?.Invoke(PRBS);
                }
                catch (Exception exception)
                {
                    App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Hands back PRBS, the object that the handlers edit, instead of building a new waveform.
        /// </summary>
        [AddToLog]
        public Waveform getwaveform()
        {

            return PRBS;
        }
        /// <summary>
        /// Reads and writes the pattern name box directly. UserControl_Initialized fills it from
        /// PRBS.Type.
        /// </summary>
        public string prbsname
        {
            get
            {
                return tb_patternname.Text;
            }
            set
            {
                tb_patternname.Text = value;
            }
        }
        /// <summary>
        /// Backed by ntb_linerate. Its Value is nullable, so reading this throws
        /// InvalidOperationException when the box holds no value.
        /// </summary>
        public double linerate
        {
            get
            {
                return ntb_linerate.Value.Value;
            }
            set
            {
                ntb_linerate.Value = value;
            }
        }
        /// <summary>
        /// Sets the pattern length from the selected position: PRBS7 gives 2^7 − 1 = 127, PRBS9
        /// gives 511 and PRBS11 gives 2047. With no selection no case matches and the previous
        /// length stays. Each tone text is linerate × multiplier × 1000 ÷ length, rounded to six
        /// places. For a line rate of 25.4, multiplier 1 and PRBS7 that is 25400 ÷ 127 = 200.
        /// ntb_rjstddev_OnValueChanged calls this with null arguments, which the body never reads.
        /// </summary>
        [AddToLog]
        private void cb_pattern_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                switch (cb_patern.SelectedIndex)
                {
                    case 0:
                        patternlength = Math.Pow(2, 7) - 1;
                        PRBS.PatternType = PRBS.PATTERNTYPE.PRBS7;
                        break;
                    case 1:
                        patternlength = Math.Pow(2, 9) - 1;
                        PRBS.PatternType = PRBS.PATTERNTYPE.PRBS9;
                        break;
                    case 2:
                        patternlength = Math.Pow(2, 11) - 1;
                        PRBS.PatternType = PRBS.PATTERNTYPE.PRBS11;
                        break;
                }
                // The multipliers come from the last get_Data pass, not from what the boxes show
                // right now.
                tb_freq1.Text = Math.Round(linerate * additionalInputs.SJ1FreqMult * 1000 / patternlength, 6).ToString();
                tb_freq2.Text = Math.Round(linerate * additionalInputs.SJ2FreqMult * 1000 / patternlength, 6).ToString();
                // The minimum line rate scales with DAC rate × OSR × pattern length, so a longer
                // pattern raises the floor, as in updateMax and UserControl_Initialized.
                ntb_linerate.MinValue = PRBS.DAClineRateIn * OSRToDouble.Convert(PRBS.OSR) * patternlength / (33600);
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
        }
        /// <summary>
        /// Limits are recomputed before the new value is stored, and the same value goes into both
        /// PRBS.linerate and PRBS.FrequencyIn. The null checks skip a tone text whose text block
        /// does not exist yet when this runs.
        /// </summary>
        [AddToLog]
        private void ntb_linerate_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                updateMax();
                // This cast throws when the box is empty. The catch below then logs it, and
                // PRBS.linerate keeps its old value.
                PRBS.linerate = (double)ntb_linerate.Value;
                PRBS.FrequencyIn = (double)ntb_linerate.Value;
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
                if (tb_freq1 != null)
                    tb_freq1.Text = Math.Round(linerate * additionalInputs.SJ1FreqMult * 1000 / patternlength, 6).ToString();
                if (tb_freq2 != null)
                    tb_freq2.Text = Math.Round(linerate * additionalInputs.SJ2FreqMult * 1000 / patternlength, 6).ToString();
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
        }
        /// <summary>
        /// Let R be the view model's DAC rate × OSR. The line rate is capped at R ÷ 1.5 above and R
        /// × patternlength ÷ 33600 below, and the filter bandwidth at R ÷ 2. For R = 60 with PRBS7
        /// this gives a maximum of 40, a minimum of 60 × 127 ÷ 33600 ≈ 0.227 and a bandwidth cap of
        /// 30. Without waveform settings every limit stays as it was.
        /// </summary>
        [AddToLog]
        private void updateMax()
        {
            if (MainController.GetManager().waveformSettings != null)
            {
                ntb_linerate.MaxValue = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn * OSRToDouble.Convert(MainController.GetManager().WaveformSettingsViewModel.GetOSR) / 1.5;
                ntb_linerate.MinValue = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn * OSRToDouble.Convert(MainController.GetManager().WaveformSettingsViewModel.GetOSR) * patternlength / (33600);
                ntb_filtreBw.Setmax(MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn * OSRToDouble.Convert(MainController.GetManager().WaveformSettingsViewModel.GetOSR) / 2);
            }
        }
        /// <summary>
        /// IsChecked.Value throws when the box is indeterminate (null). The catch logs this, and
        /// PRBS keeps its previous gray-coding flag.
        /// </summary>
        [AddToLog]
        private void chb_graycoded_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                PRBS.isGrayCoded = chb_graycoded.IsChecked.Value;
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Resets the panel to defaults: Gaussian filter, line rate 25.4, taps and random noise at
        /// 0, jitter and noise options off, and SJ multiplier 1. The limits here use the DAC rate
        /// and OSR already stored on PRBS. When the constructor calls this, patternlength is still
        /// 0, so the line-rate minimum comes out 0.
        /// </summary>
        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            cb_filterType.SelectedIndex = 0;
            
            double linerateMaxValue = PRBS.DAClineRateIn * OSRToDouble.Convert(PRBS.OSR)/1.5;
            double linerateMinValue = PRBS.DAClineRateIn * OSRToDouble.Convert(PRBS.OSR) * patternlength / (33600);
            ntb_filtreBw.Unit = FrequencyUnit.GHz;
            ntb_filtreBw.UpdateMinMax();
            ntb_filtreBw.Setmin(0);
            // The initial bandwidth cap is half of DAC rate × OSR, as in updateMax.
            ntb_filtreBw.Setmax(PRBS.DAClineRateIn * OSRToDouble.Convert(PRBS.OSR)/2);

            ntb_linerate.MaxValue= linerateMaxValue;
            ntb_linerate.MinValue = linerateMinValue;
            // The box's own handler stores 25.4 in PRBS.linerate.
            ntb_linerate.Value = 25.4;
            chb_RNenabled.IsChecked = false;
            chb_Tapsenabled.IsChecked = false;
            ntb_tap1.Value = 0;
            ntb_tap2.Value = 0;
            ntb_tap3.Value = 0;
            ntb_tap4.Value = 0;
            ntb_tap5.Value = 0;
            ntb_tap6.Value = 0;
            ntb_tap7.Value = 0;
            ntb_tap8.Value = 0;
            ntb_tap9.Value = 0;
            ntb_tap10.Value = 0;
            ntb_tap11.Value = 0;
            ntb_tap12.Value = 0;
            ntb_tap13.Value = 0;
            ntb_tap14.Value = 0;
            ntb_tap15.Value = 0;
            ntb_RN.Value = 0;
            chb_Rjenabled.IsChecked = false;
            chb_Sjenabled.IsChecked = false;
            ntb_sjFrqMult.Value = 1D;
            // The shared refresh recomputes pattern length, tone texts and limits from the values
            // just reset.
            ntb_rjstddev_OnValueChanged(null, new System.Windows.DependencyPropertyChangedEventArgs());
            tb_patternname.Text = PRBS.Type;
            // PRBS takes the view model's DAC rate and OSR only when waveform settings exist, and
            // only after the limits above were computed from its earlier values.
            if(MainController.GetManager().waveformSettings != null)
            {
                PRBS.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
                PRBS.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;
                DACRate = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn * OSRToDouble.Convert(MainController.GetManager().WaveformSettingsViewModel.GetOSR);
            }
        }
        /// <summary>
        /// Limits are recomputed and all settings collected again, so the filter choice reaches
        /// PRBS before listeners hear of it.
        /// </summary>
        [AddToLog]
        private void cb_filterType_OnSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                updateMax();
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Same refresh as a filter-type change. The value argument goes unused because get_Data
        /// reads ntb_filtreBw.Values itself.
        /// </summary>
        [AddToLog]
        private void ntb_filtreBw_OnWaveformChanged(double value)
        {
            try
            {
                updateMax();
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception e)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }
        /// <summary>
        /// Collects every setting again, not only the random-jitter flag, so PRBS matches all the
        /// controls at once.
        /// </summary>
        [AddToLog]
        private void chb_Rjenabled_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                get_Data();
                PRBS.additionalInputs = additionalInputs;
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Copies every advanced control into additionalInputs and assigns the result to PRBS.
        /// Handlers call this instead of updating single fields. The whole body is skipped while
        /// chb_Rjenabled is null, so a call made before the named elements exist changes nothing.
        /// </summary>
        [AddToLog]
        private void get_Data()
        {
            if (chb_Rjenabled != null)
            {
                
                additionalInputs.addRJ = chb_Rjenabled.IsChecked.Value;
                additionalInputs.addSJ1 = chb_Sjenabled.IsChecked.Value;
                // The second tone is on only when double tone is chosen and jitter is enabled. The
                // single-tone check below then forces it off again, so single tone wins if both
                // report checked.
                if (rb_DTone.IsChecked == true && chb_Sjenabled.IsChecked.Value == true)
                    additionalInputs.addSJ2 = true;
                else
                    additionalInputs.addSJ2 = false;

                if (rb_STone.IsChecked == true)
                    additionalInputs.addSJ2 = false;
                
                // Casting to int truncates toward zero, so 2.7 becomes 2 and −2.7 becomes −2.
                // RNStdDev below keeps the full double.
                additionalInputs.RJStdDev = (int)ntb_rjstddev.Value.Value ;
                additionalInputs.SJ1FreqMult = (int)ntb_sjFrqMult.Value.Value;
                additionalInputs.SJ2FreqMult = (int)ntb_sjFrqMult2.Value.Value;
                additionalInputs.SJ1pp = (int)ntb_sjpp.Value.Value;
                additionalInputs.SJ2pp = (int)ntb_sjpp2.Value.Value;
                if (chb_RNenabled.IsChecked == true)
                    additionalInputs.addRN = true;
                else
                    additionalInputs.addRN = false;
                additionalInputs.RNStdDev = ntb_RN.Value.Value;

                if (chb_Tapsenabled.IsChecked == true)
                    additionalInputs.useTaps = true;
                else
                    additionalInputs.useTaps = false;
                // The box ntb_tapN lands in taps[N − 1], and the values are copied even when taps
                // are disabled.
                additionalInputs.taps[0] = (int)ntb_tap1.Value.Value;
                additionalInputs.taps[1] = (int)ntb_tap2.Value.Value;
                additionalInputs.taps[2] = (int)ntb_tap3.Value.Value;
                additionalInputs.taps[3] = (int)ntb_tap4.Value.Value;
                additionalInputs.taps[4] = (int)ntb_tap5.Value.Value;
                additionalInputs.taps[5] = (int)ntb_tap6.Value.Value;
                additionalInputs.taps[6] = (int)ntb_tap7.Value.Value;
                additionalInputs.taps[7] = (int)ntb_tap8.Value.Value;
                additionalInputs.taps[8] = (int)ntb_tap9.Value.Value;
                additionalInputs.taps[9] = (int)ntb_tap10.Value.Value;
                additionalInputs.taps[10] = (int)ntb_tap11.Value.Value;
                additionalInputs.taps[11] = (int)ntb_tap12.Value.Value;
                additionalInputs.taps[12] = (int)ntb_tap13.Value.Value;
                additionalInputs.taps[13] = (int)ntb_tap14.Value.Value;
                additionalInputs.taps[14] = (int)ntb_tap15.Value.Value;

                additionalInputs.filterBandwidth = ntb_filtreBw.Values;
                // Any index other than 0 leaves filtertype at its previous value.
                if (cb_filterType.SelectedIndex == 0)
                {
                    additionalInputs.filtertype = ML_AWG_Manager.AWGMGR_FILTERTYPE.GAUSSIAN;
                }
                PRBS.additionalInputs = additionalInputs;
            }
        }

        /// <summary>
        /// Turning sinusoidal jitter on or off collects all settings again, which also re-derives
        /// the second-tone flag.
        /// </summary>
        [AddToLog]
        private void chb_Sjenabled_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }
        /// <summary>
        /// The container is set again on every click, so the popup attaches to whichever window
        /// hosts the control at that moment.
        /// </summary>
        [AddToLog]
        private void btn_jitterSettings_OnClick(object sender, RoutedEventArgs e)
        {
            MLPopupManager.getManager().SetContainer(Window.GetWindow(this) as MLChromelessWindow);
            MLPopupManager.getManager().ShowPopup(JitterSettings, sender,false,true);
            e.Handled = true;
        }

        /// <summary>
        /// Also acts as the general refresh that Loaded and UserControl_Initialized call. get_Data
        /// runs only once IsInitialized is true. The pattern handler then recomputes length, limits
        /// and tone texts, and the texts are afterwards rewritten from PRBS.frequencyOut instead of
        /// the line rate, so the shown values follow frequencyOut.
        /// </summary>
        [AddToLog]
        private void ntb_rjstddev_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (chb_Rjenabled != null)
            {
                try
                {
                    if(this.IsInitialized)
                        get_Data();
                    cb_pattern_SelectionChanged(null, null);
                    tb_freq1.Text = Math.Round(PRBS.frequencyOut * additionalInputs.SJ1FreqMult * 1000 / patternlength, 6).ToString();
                    tb_freq2.Text = Math.Round(PRBS.frequencyOut * additionalInputs.SJ2FreqMult * 1000 / patternlength, 6).ToString();
                    OnPatternChanged?.Invoke(PRBS);
                }
                catch (Exception exception)
                {
                    App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
                }
            }
        }
        /// <summary>
        /// The null check skips everything if this radio button is checked before the SJ2 panel
        /// exists. Hiding SJ2 matches get_Data turning the second tone off.
        /// </summary>
        [AddToLog]
        private void rb_STone_Checked(object sender, RoutedEventArgs e)
        {
            if (SJ2 != null)
            {
                try
                {
                    SJ2.Visibility = Visibility.Collapsed;
                    get_Data();
                    OnPatternChanged?.Invoke(PRBS);
                }
                catch (Exception exception)
                {
                    App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Shows the second-tone panel. get_Data turns the second tone on only if jitter is also
        /// enabled.
        /// </summary>
        [AddToLog]
        private void rb_DTone_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                SJ2.Visibility = Visibility.Visible;
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Switching taps on or off collects all settings, so PRBS.useTaps and the current tap
        /// values arrive together.
        /// </summary>
        [AddToLog]
        private void chb_Tapsenabled_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Collects all settings, so the noise flag and RNStdDev reach PRBS together.
        /// </summary>
        [AddToLog]
        private void chb_RNenabled_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Pushes changes only while taps are enabled. Otherwise the new value waits in its box
        /// until another handler calls get_Data.
        /// </summary>
        [AddToLog]
        private void MLNumericTextbox_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (chb_Tapsenabled.IsChecked == true)
                {
                    get_Data();
                    OnPatternChanged?.Invoke(PRBS);
                }
            }catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
            
        }
        /// <summary>
        /// Unlike the tap handler, this pushes even when random noise is off, and get_Data then
        /// stores addRN as false.
        /// </summary>
        [AddToLog]
        private void nt_RN_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                get_Data();
                OnPatternChanged?.Invoke(PRBS);
            }
            catch (Exception exception)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement control = (FrameworkElement)sender;

            // Focus needs to be set to the actual control that can receive focus, so this code
            // walks up to the nearest parent control that has the Focusable property set to "true".
            while (control != null && !control.Focusable)
                control = (FrameworkElement)control.Parent;

            // The focus scope is taken from ntb_filtreBw, so the focused element changes within
            // the scope that box belongs to. If the walk found no focusable ancestor, control is
            // null here.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(ntb_filtreBw), control);
        }

        #endregion

    }
}
