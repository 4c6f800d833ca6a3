/*
 * Hosts a triangle-waveform editor around one TriangleFunction object. The constructor creates it,
 * binds it as DataContext, and it is handed out by getwaveform and with every OnWaveformChanged
 * event. DAC line rate, OSR and frequency edits from UC_Fin are written into that shared object.
 * Listeners are then notified with it and UC_Fin's current unit. SetDACLineRateIn and SetOSR also
 * make UC_Fin recompute its allowed range before the event fires, so listeners see a range that
 * already reflects the new setting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ML_AWG_Manager;
using System.ComponentModel;
using Syncfusion.Windows.Shared;
using System.Runtime.ConstrainedExecution;




namespace Vision.UserControls
{

    /// <summary>
    /// Interaction logic for TriangleFunctionGenerator.xaml
    /// </summary>
    public partial class TriangleFunctionGenerator : UserControl
    {

        public delegate void PropertyChangedEventHandler(Waveform triangle, FrequencyUnit unit);

        public event PropertyChangedEventHandler OnWaveformChanged;

        [AddToLog]
        public TriangleFunctionGenerator()
        {
            this.TriangleFunction = new TriangleFunction();
            InitializeComponent();
            // Unsubscribed again in UserControl_Initialized, so the start value is applied on the
            // first Loaded only.
            this.Loaded += new RoutedEventHandler(UserControl_Initialized);

            DataContext = TriangleFunction;
        }

        TriangleFunction TriangleFunction;

        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            TriangleFunction.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();

            OnWaveformChanged?.Invoke(TriangleFunction, UC_Fin.Unit);
        }

        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            TriangleFunction.OSR = val;
            UC_Fin.UpdateMinMax();

            OnWaveformChanged?.Invoke(TriangleFunction, UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return TriangleFunction;
        }

        #region #### UI Events ####
#pragma warning disable IDE1006 // Benennungsstile
        [AddToLog]
        void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
#pragma warning restore IDE1006 // Benennungsstile
        {
            // Reuses the frequency handler, which ignores both arguments, so a phase change
            // re-reads UC_Fin and raises OnWaveformChanged.
            ntb_fin_ValueChanged(null, default(DependencyPropertyChangedEventArgs));
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            // Errors from the model setter or from any listener are logged and not rethrown.
            try
            {
                TriangleFunction.FrequencyIn = value;

                OnWaveformChanged?.Invoke(TriangleFunction, UC_Fin.Unit);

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
                TriangleFunction.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(TriangleFunction, UC_Fin.Unit);

            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Interpreted in UC_Fin's selected unit; at index 0 the inner box's Value becomes 1e9.
            UC_Fin.Values = 1;
            // A new delegate for the same method compares equal, so this removes the constructor's
            // subscription.
            Loaded -= new RoutedEventHandler(UserControl_Initialized);
            e.Handled = true;
        }
        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Null when the sender is not a StackPanel; the loop is then skipped and null is set
            // as the focused element.
            FrameworkElement fe = sender as StackPanel;

            // Climbs logical parents until a focusable element is found or there is no parent
            // left.
            while ((fe != null) && (!(fe.Focusable)))
            {
                fe = fe.Parent as FrameworkElement;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), fe);
        }

        #endregion
    }
}
