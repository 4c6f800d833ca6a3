/*
 * A WPF control that edits a positive half-sine waveform model and passes each change to its host.
 * Construction binds the model as DataContext. On first load, the frequency is set to 1. The host
 * sets the DAC line rate and OSR through public setters, which refresh UC_Fin. Frequency and phase
 * edits write FrequencyIn. Every path ends by raising OnWaveformChanged with the model and
 * UC_Fin's unit.
 */
using Vision.UserControls.WaveFormGenerator;
using MethodDecorator;
using System;
using System.Windows;
using System.Windows.Controls;
using ML_AWG_Manager;

namespace Vision.UserControls
{
    public partial class HalfSinePositiveGenerator : UserControl
    {
        public delegate void PropertyChangedEventHandler(Waveform halfSinePositive,FrequencyUnit unit);
        /// <summary>
        /// The one model instance; it is changed in place and returned by getwaveform.
        /// </summary>
        private HalfSinePositive HalfSinePositive;
        /// <summary>
        /// Subscribers get the model and UC_Fin's current unit after each change.
        /// </summary>
        public event PropertyChangedEventHandler OnWaveformChanged;
        private double DACRate;
        [AddToLog]
        public HalfSinePositiveGenerator()
		{
            HalfSinePositive = new HalfSinePositive();
			
			InitializeComponent();
			// Defaults wait for Loaded so the named child controls exist; the handler removes
			// itself after one run.
			this.Loaded += UserControl_Initialized;
			this.DataContext = HalfSinePositive;
		}
        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            HalfSinePositive.DAClineRateIn = val;
            // Called after the model changes, so UC_Fin's refresh reflects the new rate.
            this.UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(HalfSinePositive, UC_Fin.Unit);
        }
        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            HalfSinePositive.OSR = val;
            this.UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(HalfSinePositive, UC_Fin.Unit);
        }
        [AddToLog]
        public Waveform getwaveform()
        {
            return HalfSinePositive;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {

            try
            {
                HalfSinePositive.FrequencyIn = value;
                OnWaveformChanged?.Invoke(HalfSinePositive, UC_Fin.Unit);
            }
            catch (Exception e) {
                // The failure is logged and not rethrown, and listeners are not notified.
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }

        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                HalfSinePositive.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(HalfSinePositive,UC_Fin.Unit);
            }
            catch (Exception error)
            {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, error);
            }

        }
        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Phase edits re-run the frequency handler with placeholder arguments, which re-sends
            // the current frequency and raises the event.
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }
        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Only the frequency gets a default here; the phase keeps whatever the markup gives
            // it.
            UC_Fin.Values = 1;
            this.Loaded -= UserControl_Initialized;
            e.Handled = true;
        }
        [AddToLog]
        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A non-StackPanel sender becomes null, and no element is chosen.
            FrameworkElement toFocus = sender as StackPanel;

            // Climbs parents until one can take focus; if none can, null is set as the focused
            // element of UC_Fin's scope.
            while (toFocus != null && !toFocus.Focusable)
            {
                toFocus = toFocus.Parent as FrameworkElement;
            }
            System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(UC_Fin), toFocus);
        }
    }
}
