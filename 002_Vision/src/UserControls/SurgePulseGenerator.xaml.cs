/*
 * Keeps a surge-pulse waveform model, which also serves as the DataContext, in step with the
 * frequency input UC_Fin. The DAC line rate and OSR setters and the frequency handlers each update
 * the model and then raise OnWaveformChanged, passing the same model instance and UC_Fin's current
 * unit. UC_Fin receives its starting value once, when the control first loads.
 */
using System;
using MethodDecorator.Fody.Interfaces;
using ML_AWG_Manager;
using System.Windows;
using System.Windows.Input;
using Vision.UserControls.WaveFormGenerator;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for SurgePulseGenerator.xaml
    /// </summary>
    public partial class SurgePulseGenerator
    {
        #region Vars
        private SurgePulse SurgePulse;
        #endregion
        #region Handlers
        public event PropertyChangedEventHandler OnWaveformChanged;
        public delegate void PropertyChangedEventHandler(Waveform surgePulse, FrequencyUnit unit);
        #endregion

        #region Functions
        [AddToLog]
        public SurgePulseGenerator()
        {
            // The model is built before InitializeComponent, so the handlers that read it never
            // find it null.
            SurgePulse = new SurgePulse();
            InitializeComponent();
            Loaded += UserControl_Initialized;
            this.DataContext = SurgePulse;
        }

        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            SurgePulse.DAClineRateIn = val;

            // UC_Fin's limits are recalculated after the rate is stored, and only then are
            // subscribers notified.
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SurgePulse, UC_Fin.Unit);
        }

        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            SurgePulse.OSR = val;

            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SurgePulse, UC_Fin.Unit);
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                // Both the setter and the subscriber calls run inside the try, so any exception
                // they throw is logged instead of propagating out of the event.
                SurgePulse.FrequencyIn = value;

                OnWaveformChanged?.Invoke(SurgePulse, UC_Fin.Unit);
            }
            catch (Exception error)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, error);
            }
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            // Hands out the live model instance rather than a copy.
            return SurgePulse;
        }
        #endregion
        #region Events

        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                SurgePulse.FrequencyIn = UC_Fin.Values;

                OnWaveformChanged?.Invoke(SurgePulse, UC_Fin.Unit);
            }
            catch (Exception error)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, error);
            }
        }

        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A phase edit reuses the frequency path, re-reading UC_Fin and notifying again;
            // sender and args are ignored.
            ntb_fin_ValueChanged(null, default);
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            UC_Fin.Values = 0.002805203;
            // Unsubscribing stops a later Loaded, raised when the control is re-added to the tree,
            // from resetting the value.
            Loaded -= UserControl_Initialized;
            e.Handled = true;
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A non-StackPanel sender yields null and skips the loop. Otherwise the loop walks up
            // parents to the first focusable element and focuses it within UC_Fin's focus scope.
            FrameworkElement parentSelected = sender as System.Windows.Controls.StackPanel;
            while (parentSelected != null && !parentSelected.Focusable)
            {
                parentSelected = (FrameworkElement)parentSelected.Parent;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), parentSelected);
        }
        #endregion
    }
}
