/*
 * A WPF user control that edits a trapezoidal waveform through one TrapezoidalFunction object,
 * which is both the binding DataContext and the value handed to listeners. Edits from the
 * input-frequency control, the DAC line rate, the OSR and the rise, fall, hold and delay boxes are
 * written into that object, and then OnWaveformChanged is raised with it and UC_Fin's unit. The
 * four timing boxes share a budget of 100: after an edit, each box's maximum becomes 100 minus the
 * other three values. That capping starts only after the first Loaded event sets isInitialized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for TrapezoidalFunctionGenerator.xaml
    /// </summary>
    public partial class TrapezoidalFunctionGenerator : UserControl
    {
        /// <summary>
        /// The one waveform instance; getwaveform returns this same reference, so callers see later
        /// edits without asking again.
        /// </summary>
        private TrapezoidalFunction TrapezoidalFunction;
        /// <summary>
        /// Stays false until the first Loaded, so the timing handlers skip max-value recalculation
        /// while the control is still being built.
        /// </summary>
        private bool isInitialized;

        [AddToLog]
        public TrapezoidalFunctionGenerator()
        {
            // Created before InitializeComponent so that value-changed handlers fired while the
            // XAML loads can write into it.
            TrapezoidalFunction = new TrapezoidalFunction();
            InitializeComponent();
            // The handler removes itself, so its setup runs only on the first Loaded even if the
            // control is loaded again.
            Loaded += UserControl_Initialized;
            DataContext = TrapezoidalFunction;
        }

        public delegate void PropertyChangedEventHandler(Waveform trapezoidal, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;

        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            // Order matters here: store the rate, refresh UC_Fin's range, then notify listeners.
            TrapezoidalFunction.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(TrapezoidalFunction, UC_Fin.Unit);
        }
        [AddToLog]
        public void SetOSR(ML_AWG_Manager.AWGMGR_OSR val)
        {
            TrapezoidalFunction.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(TrapezoidalFunction, UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return TrapezoidalFunction;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                // If this setter throws, the error is logged and no change event is raised.
                this.TrapezoidalFunction.FrequencyIn = value;
                OnWaveformChanged?.Invoke(TrapezoidalFunction, UC_Fin.Unit);
            }
            catch (Exception ex) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex); }
        }

        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {   
                // The frequency is read back from UC_Fin rather than from the event args, so the
                // other handlers can call this with null and empty args.
                this.TrapezoidalFunction.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(TrapezoidalFunction, UC_Fin.Unit);
            }
            catch (Exception ex) { App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex); }
        }

        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Phase is not stored here; the handler only republishes the current waveform.
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }

        [AddToLog]
        private void ntb_risetime_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (isInitialized)
            {
                // Example: with rise 20, fall 30, hold 10 and delay 15, the maxima become rise 45,
                // fall 55, hold 35 and delay 40. The long cast drops any fraction.
                ntb_risetime.MaxValue = (long)(100 - (ntb_falltime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
                ntb_falltime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
                ntb_holdtime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_falltime.Value + ntb_delaytime.Value));
                ntb_delaytime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_falltime.Value));
            }
            // Listeners are notified even before initialization, when no caps are applied.
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }

        [AddToLog]
        private void ntb_falltime_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (isInitialized)
            {
                // The same four limits are computed in a different order; each depends only on the
                // other three current values.
                ntb_falltime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
                ntb_holdtime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_falltime.Value + ntb_delaytime.Value));
                ntb_delaytime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_falltime.Value));
                ntb_risetime.MaxValue = (long)(100 - (ntb_falltime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
            }
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }

        [AddToLog]
        private void ntb_holdtime_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (isInitialized)
            {
                ntb_holdtime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_falltime.Value + ntb_delaytime.Value));
                ntb_risetime.MaxValue = (long)(100 - (ntb_falltime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
                ntb_falltime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
                ntb_delaytime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_falltime.Value));
            }
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }

        [AddToLog]
        private void ntb_delaytime_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (isInitialized)
            {
                ntb_delaytime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_falltime.Value));
                ntb_risetime.MaxValue = (long)(100 - (ntb_falltime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
                ntb_falltime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_holdtime.Value + ntb_delaytime.Value));
                ntb_holdtime.MaxValue = (long)(100 - (ntb_risetime.Value + ntb_falltime.Value + ntb_delaytime.Value));
            }
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }
        
        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            isInitialized = false;
            // The flag is cleared around this assignment so any timing handlers it triggers skip
            // the caps. The flag is set to true afterward.
            UC_Fin.Values = 0.002805203;
            isInitialized = true;

            Loaded -= UserControl_Initialized;
            // Marks the routed Loaded event as handled.
            e.Handled = true;
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up the Parent chain to the first focusable ancestor. If none is found, parent
            // is null and focus in UC_Fin's focus scope is set to null.
            FrameworkElement parent = sender as StackPanel;
            while (parent != null && !parent.Focusable)
                parent = (FrameworkElement)parent.Parent;
            System.Windows.Input.FocusManager.SetFocusedElement(
                System.Windows.Input.FocusManager.GetFocusScope(UC_Fin),
                parent);
        }

    }
}
