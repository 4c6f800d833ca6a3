/*
 * Keeps one SincRepetition waveform object in step with the frequency input UC_Fin and with the
 * line rate and OSR that the host sets. That object is also the control's data context. Each
 * change writes the new value into that same object and then raises OnWaveformChanged with it and
 * UC_Fin's current unit. So listeners always receive the one instance, with its latest values. The
 * line rate and OSR setters also have UC_Fin update its limits before the event fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ML_AWG_Manager;

namespace Vision.UserControls
{
    /// <summary>
    /// SincRepetitionGenerator.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SincRepetitionGenerator : UserControl
    {
        public FrequencyUnit Unit { get => UC_Fin.Unit;  }

        public delegate void PropertyChangedEventHandler(Waveform SincRepetition, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;
        /// <summary>
        /// The single waveform instance shared by data binding, getwaveform and every
        /// OnWaveformChanged call; the code changes its properties and never replaces it.
        /// </summary>
        SincRepetition SincRepetition = new SincRepetition();
        public SincRepetitionGenerator()
        {
            InitializeComponent();
            this.Loaded += UserControl_Initialized;


            this.DataContext = SincRepetition;

        }
        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            SincRepetition.DAClineRateIn = val;
            // UC_Fin recomputes its limits for the new rate before listeners are told of the
            // change.
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SincRepetition, UC_Fin.Unit);
        }
        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            SincRepetition.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SincRepetition, UC_Fin.Unit);
        }
        [AddToLog]
        public Waveform getwaveform()
        {
            return SincRepetition;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            // An exception from setting the frequency or from a listener is logged here and not
            // rethrown.
            try
            {
                SincRepetition.FrequencyIn = value;
                OnWaveformChanged?.Invoke(SincRepetition, UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The frequency is read from UC_Fin itself, not from the event arguments, which is
                // why the phase handler can call this with empty arguments.
                SincRepetition.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(SincRepetition, UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A phase change only re-applies UC_Fin's current frequency and raises
            // OnWaveformChanged; no phase value is stored by this method.
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Runs on the first Loaded only, because the handler removes itself next, so a later
            // reload does not reset the frequency.
            UC_Fin.Values = 0.002805203;
            Loaded -= UserControl_Initialized;
            e.Handled = true;
        }
        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as StackPanel;
            // Climbs from the clicked StackPanel to the first focusable ancestor; if there is
            // none, or the sender is not a StackPanel, fe ends as null.
            while (fe != null && !fe.Focusable)
            {
                fe = (FrameworkElement)fe.Parent;
            }
            // The element found becomes the logical focus within UC_Fin's focus scope.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), fe);
        }
    }
}
