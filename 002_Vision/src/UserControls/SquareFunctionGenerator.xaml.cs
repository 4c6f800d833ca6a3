/*
 * Provides a WPF control that owns one SquareFunction waveform, binds it as its DataContext, and
 * reports each change through OnWaveformChanged together with UC_Fin's current unit.
 * SetDACLineRateIn and SetOSR write the waveform, refresh UC_Fin's limits and then notify, in that
 * order. Frequency edits from UC_Fin are copied into FrequencyIn, and failures are logged rather
 * than thrown. On the first load a default frequency value is placed in UC_Fin, and its unit is
 * left unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ML_AWG_Manager;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for SquareFunctionGenerator.xaml
    /// </summary>
    public partial class SquareFunctionGenerator : UserControl
    {
        private SquareFunction SquareFunction;
        /// <summary>
        /// This is read live from UC_Fin, so it always matches the frequency field.
        /// </summary>
        public FrequencyUnit Unit { get { return UC_Fin.Unit; } }

        [AddToLog]
        public SquareFunctionGenerator()
        {
            SquareFunction = new SquareFunction();
            InitializeComponent();
            // The handler removes itself after one run, so later Loaded events keep any frequency
            // the user has entered.
            Loaded += UserControl_Initialized;
            DataContext = SquareFunction;
        }

        public delegate void PropertyChangedEventHandler(Waveform squareFunction, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;
        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            SquareFunction.DAClineRateIn = val;
            // Limits are refreshed only after the waveform is updated, and listeners are notified
            // last.
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SquareFunction, UC_Fin.Unit);
        }

        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            SquareFunction.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SquareFunction, UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return SquareFunction;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                // Exceptions from the setter or from any subscriber are logged here and do not
                // propagate to the UI event.
                SquareFunction.FrequencyIn = value;
                OnWaveformChanged?.Invoke(SquareFunction, UC_Fin.Unit);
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
                // The event args are ignored and the value comes from UC_Fin, which lets the phase
                // handler call this with null and default args.
                SquareFunction.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(SquareFunction, UC_Fin.Unit);
            }
            catch (Exception exe)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, exe);
            }
        }
        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reuses the frequency path so that a phase edit also raises OnWaveformChanged.
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Unlike the sine control, this does not set the unit, so the value uses whatever unit
            // UC_Fin already holds.
            UC_Fin.Values = 2.805203E-3;

            this.Loaded -= UserControl_Initialized;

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

            while (element != null)
            {
                if (element.Focusable)
                { break; }
                element = (FrameworkElement)element.Parent;
            }

            // A null element, from a non-StackPanel sender or a chain with no focusable ancestor,
            // clears focus in UC_Fin's focus scope.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), element);
        }
    }
}
