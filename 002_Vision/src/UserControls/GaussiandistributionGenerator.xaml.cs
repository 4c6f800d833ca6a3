/*
 * A WPF control that edits a Gaussian distribution waveform model and reports every change to its
 * host. The constructor binds the model as DataContext, and defaults are applied once the control
 * has loaded. The host pushes the DAC line rate and OSR in through the two setters. Frequency and
 * phase edits arrive through control event handlers. Each path writes to the model and then raises
 * OnWaveformChanged with the model and UC_Fin's current unit.
 */
using MethodDecorator;
using System;
using System.Windows;
using System.Windows.Controls;
using Vision.UserControls.WaveFormGenerator;
using Syncfusion.Windows.Shared;
using ML_AWG_Manager;
namespace Vision.UserControls
{
    public partial class GaussianDistributionGenerator : UserControl
    {
        /// <summary>
        /// The single model instance; setters and handlers change it in place, and getwaveform
        /// returns it.
        /// </summary>
        private GaussianDistribution GaussianDistribution;
        public delegate void PropertyChangedEventHandler(Waveform gaussianDistribution, FrequencyUnit unit);
        /// <summary>
        /// Raised after each accepted change, with the model and the unit currently selected in
        /// UC_Fin.
        /// </summary>
        public event PropertyChangedEventHandler OnWaveformChanged;
        [AddToLog]
        public GaussianDistributionGenerator()
        {
            GaussianDistribution = new GaussianDistribution();

            InitializeComponent();
            // Defaults are set on Loaded rather than here, and the handler removes itself, so a
            // later reload keeps the user's values.
            this.Loaded += UserControl_Initialized;
            this.DataContext = GaussianDistribution;
        }
        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            GaussianDistribution.DAClineRateIn = val;
            // Runs after the model is updated, so the refresh sees the new rate before listeners
            // are notified.
            this.UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(GaussianDistribution, UC_Fin.Unit);
        }
        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            GaussianDistribution.OSR = val;
            this.UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(GaussianDistribution, UC_Fin.Unit);
        }
        [AddToLog]
        public Waveform getwaveform()
        {
            return GaussianDistribution;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                GaussianDistribution.FrequencyIn = value;
                OnWaveformChanged?.Invoke(GaussianDistribution, UC_Fin.Unit);

            }
            catch (Exception e) {
                // The error is logged and swallowed; if the FrequencyIn setter throws, the event
                // is not raised.
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e);

            }
        }
        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                GaussianDistribution.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(GaussianDistribution, UC_Fin.Unit);
            }
            catch (Exception error)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, error);
            }

        }
        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A phase edit reuses the frequency handler with placeholder arguments, so the current
            // UC_Fin value is written again and the event fires.
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }
        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {

            // Setting these values can trigger the value-changed handlers, so listeners may be
            // notified during load.
            ntb_phase.Value = 0;
            UC_Fin.Values = 1;
            this.Loaded -= UserControl_Initialized;
            e.Handled = true;
        }
        [AddToLog]
        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A sender that is not a StackPanel gives null, so nothing gets focus.
            FrameworkElement toFocus = sender as StackPanel;

            // Walks up the logical parents until it reaches a focusable element; if there is none,
            // null is passed below.
            while (toFocus != null && !toFocus.Focusable)
            {
                toFocus = toFocus.Parent as FrameworkElement;
            }
            System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(UC_Fin), toFocus);
        }

    }
}
