/*
 * Keeps one ExponentialRise object as the control's data context and in step with the UC_Fin
 * control. The line rate and OSR setters update that object, call UC_Fin.UpdateMinMax, then raise
 * OnWaveformChanged. The value-change handlers copy UC_Fin's value into FrequencyIn and raise the
 * same event. Listeners get the object together with UC_Fin.Unit. A Loaded handler that runs once
 * gives UC_Fin its starting value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vision.UserControls
{
    public partial class ExponentialRiseGenerator : UserControl
    {

        /// <summary>
        /// Binding, getwaveform and every event raised here use this one instance, and none of
        /// these methods replaces it.
        /// </summary>
        ExponentialRise ExponentialRise = new ExponentialRise();

        public ExponentialRiseGenerator()
        {
            InitializeComponent();
            this.Loaded += UserControl_Initialized;
            this.DataContext = ExponentialRise;
        }
        public delegate void PropertyChangedEventHandler(Waveform exponentialRise, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;

        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            ExponentialRise.DAClineRateIn = val;
            // UpdateMinMax runs before the event, so UC_Fin has recomputed its range by the time
            // listeners read UC_Fin.Unit.
            UC_Fin.UpdateMinMax();
            OnWaveformChanged ?.Invoke(ExponentialRise, UC_Fin.Unit); 
        }

        [AddToLog]
        public void SetOSR(ML_AWG_Manager.AWGMGR_OSR val)
        {
            ExponentialRise.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(ExponentialRise, UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return ExponentialRise;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            // Exceptions from the FrequencyIn setter or from any listener are logged and not
            // rethrown, so a rejected value doesn't escape into the binding.
            try
            {
                ExponentialRise.FrequencyIn = value;
                OnWaveformChanged?.Invoke(ExponentialRise, UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                ExponentialRise.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(ExponentialRise, UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The frequency handler never reads its arguments and rereads UC_Fin.Values itself, so
            // a null sender and empty args are enough here.
            ntb_fin_ValueChanged(null,new DependencyPropertyChangedEventArgs());
        }

        #region Events

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            UC_Fin.Values = 2.805203E-03;
            // Unsubscribing means only the first Loaded seeds the value, so a later reload doesn't
            // overwrite what the user entered.
            this.Loaded -= UserControl_Initialized;
            e.Handled = true;
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A sender that isn't a StackPanel gives null, and null is then passed as the focused
            // element.
            FrameworkElement parent = sender as StackPanel;

            // Walks up logical parents to the nearest focusable one; the cast assumes every parent
            // is a FrameworkElement.
            while (parent != null && !parent.Focusable)
            {
                parent = (FrameworkElement)parent.Parent;
            }

            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), parent);
        }

        #endregion Events              
    }
}
