/*
 * Code-behind for a user control that owns one HaversinesFunction model, makes it the DataContext
 * and returns it through getwaveform. Changes to the DAC line rate, the OSR or the input frequency
 * from UC_Fin are written into the model, and each then raises OnWaveformChanged with the model
 * and UC_Fin's current unit. On first load UC_Fin starts at 1, and a mouse-down moves focus to the
 * nearest focusable ancestor of the clicked panel.
 */
using System.Windows.Controls;
using ML_AWG_Manager;
using System.Windows;
using System.Windows.Input;
using System;
using MethodDecorator.Fody.Interfaces;
using MethodDecorator.Fody;
using System.Reflection;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for HaversinesFunctionGenerator.xaml
    /// </summary>
    public partial class HaversinesFunctionGenerator : UserControl
    {
        /// <summary>
        /// Listeners receive the model itself, typed as Waveform, together with the unit UC_Fin
        /// currently shows.
        /// </summary>
        public delegate void PropertyChangedEventHandler(Waveform haversinesFunction, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;
        
        private HaversinesFunction HaversinesFunction;

        public FrequencyUnit Unit => this.UC_Fin.Unit;

        [AddToLog]
        public HaversinesFunctionGenerator()
        {
            // The model is created before InitializeComponent, so handlers fired while the XAML
            // loads do not find a null field.
            HaversinesFunction = new HaversinesFunction();

            InitializeComponent();

            this.Loaded += UserControl_Initialized;
                       
            this.DataContext = HaversinesFunction;
        }

        /// <summary>
        /// Sets the DAC line rate, updates the frequency limits and notifies listeners.
        /// </summary>
        /// <param name="val">The DAC line rate.</param>
        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            HaversinesFunction.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(HaversinesFunction, this.UC_Fin.Unit);
        }
        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            // Same order as SetDACLineRateIn: store the value, refresh UC_Fin's limits, then
            // notify listeners.
            HaversinesFunction.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(HaversinesFunction, this.UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return this.HaversinesFunction;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                HaversinesFunction.FrequencyIn = value;
                OnWaveformChanged?.Invoke(this.HaversinesFunction, this.UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Reads the value from UC_Fin instead of from e, so callers may pass null and
                // default arguments.
                HaversinesFunction.FrequencyIn = this.UC_Fin.Values;
                OnWaveformChanged?.Invoke(this.HaversinesFunction, this.UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }



        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A phase change goes through the frequency path, which republishes the whole
            // waveform.
            ntb_fin_ValueChanged(null, default(DependencyPropertyChangedEventArgs));
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            this.UC_Fin.Values = 1;
            // Unsubscribing makes the start value apply only on the first Loaded, not each time
            // the control is loaded again.
            this.Loaded -= UserControl_Initialized;
            e.Handled = true;
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement focusable = sender as StackPanel;

            // Climbs Parent links until a focusable element is found; if the sender is not a
            // StackPanel or no ancestor is focusable, focusable ends as null.
            while (focusable != null && !focusable.Focusable)
            {
                focusable = (FrameworkElement)focusable.Parent;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.UC_Fin), focusable);
        }


    }
}
