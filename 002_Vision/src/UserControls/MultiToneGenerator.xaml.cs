/*
 * A WPF user control that edits one MultiTone waveform, which it also uses as its data context.
 * When the control loads, it sets a default name, phase choice and start and spacing frequencies
 * in the UI, and copies the DAC line rate and OSR from the main controller's waveform settings.
 * The edit handlers for phase, spacing, start frequency and tone count each copy the spacing,
 * start frequency and name into that shared MultiTone. They then call conditions to recompute the
 * input limits and the valid flag, and raise OnMTGChanged with the waveform and the valid and
 * loaded flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Reflection;
using ML_AWG_Manager;
using System.Windows.Media;
using System.Windows.Media.Animation;
using static Vision.MultiTone;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for MultiToneGenerator.xaml
    /// </summary>
    public partial class MultiToneGenerator : UserControl
    {
        // Parameters
        #region parameters
        public delegate void PropertyChangedEventHandler(Waveform MTG, bool valid, bool loaded);
        /// <summary>
        /// Subscribers receive the same MultiTone instance on every raise, so they see later edits
        /// made through this control.
        /// </summary>
        public event PropertyChangedEventHandler OnMTGChanged;
        #endregion

        // Variables 
        #region variables
        private MultiTone multiTone;
        /// <summary>
        /// The list order matters: the load handler selects index 3, which is FIXED.
        /// </summary>
        private List<MULTITONEPHASEDIST> Phasedist;
        /// <summary>
        /// Cached by conditions as the line rate multiplied by the OSR factor, then used to derive
        /// every frequency limit.
        /// </summary>
        private double DACRate ;

        /// <summary>
        /// True when the start frequency is a whole multiple of half the spacing, as checked at the
        /// end of conditions.
        /// </summary>
        private bool valid;
        /// <summary>
        /// Set to true in the load handler and not reset anywhere in this control.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// The C runtime floating-point remainder, used by the spacing check in conditions.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("msvcrt.dll")]
        [AddToLog]
        static extern double fmod(double x, double y);
        #endregion

        [AddToLog]
        public MultiToneGenerator()
        {

            multiTone = new MultiTone();
            Phasedist = new List<MULTITONEPHASEDIST>()
            {
                MULTITONEPHASEDIST.RANDOM,
                MULTITONEPHASEDIST.NEWMAN,
                MULTITONEPHASEDIST.SCHROEDER,
                MULTITONEPHASEDIST.FIXED
            };
            // Must run before the next lines, because cb_phasedist and the other named elements
            // are created here.
            InitializeComponent();
            Loaded += UserControl_Initialized;
            cb_phasedist.ItemsSource = Phasedist;
            DataContext = multiTone;
        }

        /// <summary>
        /// Set the name of the waveform
        /// </summary>
        public string MTGname
        {
            get
            {
                return tb_MTname.Text;
            }
            set
            {
                // Writes both Text and Value of tb_MTname, while the getter reads only Text.
                tb_MTname.Text = value;
                tb_MTname.Value = value;
            }
        }
        #region Methods
        /// <summary>
        /// Shows the tool tip
        /// </summary>
        /// <param name="status"></param>
        [AddToLog]
        public void ShowToolTip(bool status)
        {
           

            // True outlines both frequency inputs in red, and false makes the outline transparent
            // again.
            if (status)
            {
                UC_Fstart.ntb_fin.BorderBrush = Brushes.Red;
                UC_spacing.ntb_fin.BorderBrush = Brushes.Red;
            }

            else
            {
                UC_Fstart.ntb_fin.BorderBrush = Brushes.Transparent;
                UC_spacing.ntb_fin.BorderBrush = Brushes.Transparent;
            }
        }
        /// <summary>
        /// Gets the waveform data
        /// </summary>
        /// <returns></returns>
        [AddToLog]
        public Waveform getwaveform()
        {
            return multiTone;
        }
        #endregion

        #region events
        /// <summary>
        /// Changes the wave type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [AddToLog]
        private void cb_phasedist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Skips the update while the control is not loaded, because the DAC rate and OSR
                // used by conditions are only set in the load handler.
                if (IsLoaded)
                {
                    // Rounding to 9 decimals removes floating-point noise before the spacing is
                    // divided and compared in conditions.
                    multiTone.spacing = Math.Round(UC_spacing.Values,9);
                    multiTone.fStart = UC_Fstart.Values;
                    multiTone.WaveFormName = tb_MTname.Text;
                    conditions(multiTone);
                    OnMTGChanged?.Invoke(multiTone, valid, loaded);                
                }
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Transfers the given spacing value to the waveform
        /// and calls the OnMTGChanged delegate.
        /// </summary>
        /// <param name="value"></param>
        [AddToLog]
        private void UC_spacing_OnWaveformChanged(double value)
        {
            try
            {
                multiTone.spacing = Math.Round(value,9);
                multiTone.fStart = UC_Fstart.Values;
                multiTone.WaveFormName = tb_MTname.Text;
                conditions(multiTone);
                OnMTGChanged?.Invoke(multiTone, valid, loaded);
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Transfers start frequency values from the UC_Fstart custom control of 
        /// the start frequency and calls the OnMTGChanged delegate.
        /// </summary>
        /// <param name="value"></param>
        [AddToLog]
        private void UC_Fstart_OnWaveformChanged(double value)
        {
            try
            {
                multiTone.spacing = Math.Round(UC_spacing.Values,9);
                multiTone.fStart = value;
                multiTone.WaveFormName = tb_MTname.Text;
                conditions(multiTone);
                OnMTGChanged?.Invoke(multiTone, valid, loaded);
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Changes the values of the waveform when the number of frequencies has changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        [AddToLog]
        private void ntb_NOT_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                multiTone.spacing = Math.Round(UC_spacing.Values,9);
                multiTone.fStart = UC_Fstart.Values;
                multiTone.WaveFormName =tb_MTname.Text;
                conditions(multiTone);
                OnMTGChanged?.Invoke(multiTone, valid, loaded);
            }
            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Updates the waveform data when the phase has changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reuses the tone-count handler, which ignores its arguments.
            ntb_NOT_ValueChanged(null, default(DependencyPropertyChangedEventArgs));
        }
        /// <summary>
        /// Makes sure the spacing of the tones stays inside specific values
        /// </summary>
        /// <param name="wave"></param>
        [AddToLog]
        private void conditions(MultiTone wave)
        {
            // Example: a line rate of 10 with an OSR factor of 2 gives a DACRate of 20. That sets
            // the start maximum to 10 (Nyquist) and the start minimum to 20/33600, about 0.000595.
            // The spacing minimum becomes twice that, rounded to 9 decimals, and the spacing
            // maximum becomes 20.
            DACRate = wave.DAClineRateIn * MainController.GetManager().OSRToDoubleObj.Convert(wave.OSR);
            UC_Fstart.Setmax(DACRate/2);
            UC_Fstart.Setmin((DACRate/33600));
            UC_spacing.Setmin(Convert.ToDouble(Decimal.Round(Convert.ToDecimal(DACRate*2/33600),9)));
            UC_spacing.Setmax(DACRate);
            // The maximum tone count is the truncated value of (Nyquist − fStart)/spacing, plus 1,
            // but never less than 2. Example: DACRate 20, fStart 1 and spacing 0.5 give 9/0.5 =
            // 18, so 19 tones. A start above Nyquist gives a negative count, which is raised to 2.
            long max_numTone = ((long)((DACRate / 2 - wave.fStart) / Math.Round(wave.spacing,9))) + 1 <= 2 ? 2 : ((long)((DACRate / 2 - wave.fStart) / Math.Round(wave.spacing,9))) + 1;
            ntb_NOT.MaxValue = max_numTone;
            ntb_NOT.MinValue = 2;
            ntb_NOT.ToolTip = "Max Value  = " + max_numTone.ToString();

            // Both values are scaled by 1e9 before the remainder is taken. Example: start 1 with
            // spacing 0.5 gives 1e9 mod 2.5e8 = 0, so the waveform is valid. Spacing 0.3 gives 1e9
            // mod 1.5e8 = 1e8, so it is invalid.
            if (fmod((UC_Fstart.Values*1000000000), Math.Round(UC_spacing.Values,9) / 2 * 1000000000) != 0)
            {
                valid = false;
                
            }
            else
            {
                valid = true;
                
            }

        }
        #endregion
        /// <summary>
        ///  Set focus whenever Usercontrol is clicked so that validation is checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement parent = (FrameworkElement)sender;
            // Climbs the logical parents from the clicked element until it reaches one that can
            // take focus. This moves focus away from the edited input.
            while (parent != null && !parent.Focusable)
            {
                parent = (FrameworkElement)parent.Parent;
            }

            // parent is null here when no ancestor could take focus.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.ntb_NOT), parent);

        }

        /// <summary>
        /// Initializes the usercontrol object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Sets the defaults: the name comes from multiTone.Type, the phase is FIXED, the start
            // is 1 GHz and the spacing is 0.04 GHz.
            tb_MTname.Text = multiTone.Type;
            cb_phasedist.SelectedIndex = 3;
            UC_Fstart.Unit = FrequencyUnit.GHz; 
            UC_Fstart.Values = 1; 
            UC_spacing.Unit = FrequencyUnit.GHz; 
            UC_spacing.Values = 0.04; 
            valid = true;
            loaded = true;
            // conditions reads these two values to derive DACRate.
            multiTone.DAClineRateIn = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn;
            multiTone.OSR = MainController.GetManager().WaveformSettingsViewModel.GetOSR;

            // Unsubscribe so doesn't redraw unnecessarily (i.e. losing validity) if control is unloaded & reloaded
            Loaded -= UserControl_Initialized;
            // Marks the routed Loaded event as handled.
            e.Handled = true;
        }

    }
}
