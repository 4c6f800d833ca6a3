/*
 * Wraps a single ExponentialFall waveform as the binding source of this WPF control and reports
 * every change to it through OnWaveformChanged. Line-rate and OSR updates arrive from the owner
 * through the public setters, which also call UC_Fin.UpdateMinMax. Frequency edits come from
 * UC_Fin through the private handlers. Every notification passes the same model object together
 * with UC_Fin's current unit.
 */
using ML_AWG_Manager;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for ExponentialFallGenerator.xaml
    /// </summary>
    public partial class ExponentialFallGenerator : UserControl
    {
        /// <summary>
        /// This instance is created once with the control. It is shared by the bindings,
        /// getwaveform and subscribers, and it is never replaced.
        /// </summary>
        ExponentialFall ExponentialFall = new ExponentialFall();
        public delegate void PropertyChangedEventHandler(Waveform exponentialFall, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;
        public ExponentialFallGenerator()
        {
            InitializeComponent();
            Loaded += UserControl_Initialized;
            // DataContext is assigned after InitializeComponent, so XAML bindings resolve against
            // this model.
            DataContext = ExponentialFall;
        }


        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            ExponentialFall.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(ExponentialFall, UC_Fin.Unit);
        }

        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            // The model is updated before UpdateMinMax and the event, so both see the new OSR.
            ExponentialFall.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(ExponentialFall, UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return ExponentialFall;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                ExponentialFall.FrequencyIn = value;
                OnWaveformChanged?.Invoke(ExponentialFall, UC_Fin.Unit);

            }

            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Pulls the current value straight from UC_Fin, so callers may pass default event
                // arguments.
                ExponentialFall.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(ExponentialFall, UC_Fin.Unit);

            }

            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Phase edits reuse the frequency path, which re-reads UC_Fin and fires the event.
            ntb_fin_ValueChanged(default, default);
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Starting input frequency, applied only on the first Loaded event because the handler
            // unsubscribes itself right after.
            UC_Fin.Values = 0.0028052014392857144;
            Loaded -= UserControl_Initialized;
            e.Handled = true;
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Searches from the sender up through its parents for a focusable StackPanel. A null
            // result clears the focused element in UC_Fin's focus scope.
            var element = sender as FrameworkElement;
            while (element != null)
            {
                if (element is System.Windows.Controls.StackPanel && element.Focusable)
                    break;
                element = (FrameworkElement)element.Parent;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), element);
        }
    }
}
