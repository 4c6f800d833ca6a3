/*
 * Provides a WPF control that owns one Sine waveform, uses it as its binding context, and raises
 * OnWaveformChanged with that waveform and UC_Fin's current unit whenever the DAC line rate, OSR
 * or input frequency changes. The outside setters update the waveform, refresh UC_Fin's limits and
 * then notify, in that order. Frequency edits in UC_Fin are copied into Sine.FrequencyIn, and any
 * exception is logged instead of rethrown. On the first load the frequency field is given a
 * default of 1 in GHz.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ML_AWG_Manager;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for SineGenerator.xaml
    /// </summary>
    public partial class SineGenerator : UserControl
    {
        private Sine Sine;
        /// <summary>
        /// The unit is not stored here; it is read from UC_Fin each time.
        /// </summary>
        public FrequencyUnit Unit { get { return UC_Fin.Unit; } }

        [AddToLog]
        public SineGenerator()
        {
            Sine = new Sine();
            InitializeComponent();
            // The handler unsubscribes itself, so the defaults are applied only on the first
            // Loaded and never again if the control is reloaded.
            Loaded += UserControl_Initialized;
            DataContext = Sine;
        }

        public delegate void PropertyChangedEventHandler(Waveform sine, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;
        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            Sine.DAClineRateIn = val;
            // The waveform is changed before the limits are refreshed, so subscribers are notified
            // only after both have happened.
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(Sine, UC_Fin.Unit);
        }

        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            Sine.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(Sine, UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return Sine;
        }
        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                // If the setter or a subscriber throws, the error is logged and swallowed, so the
                // change is not reported further.
                Sine.FrequencyIn = value;
                OnWaveformChanged?.Invoke(Sine, UC_Fin.Unit);
            }
            catch (Exception e)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }
        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The value is read from UC_Fin rather than from the event args, so other handlers
                // can call this with null and empty args.
                Sine.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(Sine, UC_Fin.Unit);
            }
            catch (Exception exe)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exe);
            }
        }

        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var v = ntb_phase.Value.Value;

            // A phase change re-sends the current frequency, which gives subscribers a fresh
            // notification.
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // The unit is set before the value, so the default is 1 in GHz.
            UC_Fin.Unit = FrequencyUnit.GHz;
            UC_Fin.Values = 1;

            this.Loaded -= UserControl_Initialized;

            // Marks the Loaded event as handled after the one-time defaults are set.
            e.Handled = true;
        }

        /// <summary>
        /// Walks up from the sender to the nearest focusable ancestor. If there is none, element ends
        /// as null.
        /// </summary>
        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as System.Windows.Controls.StackPanel;

            while(element != null)
            {
                if (element.Focusable)
                { break; }
                element = (FrameworkElement)element.Parent;
            }

            // If the sender is not a StackPanel, or no focusable ancestor exists, null is passed,
            // which clears the focused element in UC_Fin's focus scope.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), element);
        }
    }
}
