using System;
using System.Windows.Input;


namespace Vision.UserControls {
    /// <summary>
    /// DampedRepetitionGenerator
    /// </summary>
    public partial class DampedRepetitionGenerator : System.Windows.Controls.UserControl {
        
        private DampedRepetition Damped;


        public event PropertyChangedEventHandler OnWaveformChanged;


        public delegate void PropertyChangedEventHandler(Waveform damped, FrequencyUnit unit);


        /// <summary>
        /// DampedRepetitionGenerator
        /// </summary>
        [AddToLog()]
        public DampedRepetitionGenerator() {
            Damped = new DampedRepetition();
            this.InitializeComponent();
            
            this.Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Initialized);
            
            this.DataContext = this.Damped;
        }
        
        [AddToLog()]
        public void SetDACLineRateIn(double val) {
            this.Damped.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);
        }

        [AddToLog()]
        public void SetOSR(ML_AWG_Manager.AWGMGR_OSR val) {
            this.Damped.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);
        }

        [AddToLog()]
        public Waveform getwaveform() {
            return this.Damped;
        }
        
        
        [AddToLog()]
        private void UC_Fin_OnWaveformChanged(double value) {
            try {
                Damped.FrequencyIn = value;
                OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);

            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void ntb_fin_ValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e) {
            try {
                // Changes raised before the control is loaded, such as XAML initial values, are
                // dropped.
                if (this.IsLoaded == true) {
                    Damped.FrequencyIn = UC_Fin.Values;
                    OnWaveformChanged?.Invoke(this.Damped, UC_Fin.Unit);
                }
            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void ntb_phase_OnValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e) {
            // A phase edit re-reads the frequency and raises the event; d and e are ignored.
            ntb_fin_ValueChanged(null, new System.Windows.DependencyPropertyChangedEventArgs());
        }

        [AddToLog()]
        private void UserControl_Initialized(object sender, System.Windows.RoutedEventArgs e) {
            // 0.25 in whatever unit UC_Fin has, since no unit is set here.
            UC_Fin.Values = 0.25;
            this.Loaded -= UserControl_Initialized;
            // Pushes the default into Damped and notifies once.
            ntb_fin_ValueChanged(null, new System.Windows.DependencyPropertyChangedEventArgs());
            e.Handled = true;
        }


        [AddToLog()]
        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Windows.FrameworkElement el = sender as System.Windows.Controls.StackPanel;
            while (el != null && !el.Focusable) el = el.Parent as System.Windows.FrameworkElement;
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.UC_Fin), el);
        }
    }
}
