using System;
using System.Windows.Input;


namespace Vision.UserControls {
    /// <summary>
    /// ChirpFunctionGenerator
    /// </summary>
    public partial class ChirpFunctionGenerator : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// The one live waveform; getwaveform hands out this same object, not a copy.
        /// </summary>
        private ChirpFunction Chirp;


        public event PropertyChangedEventHandler OnWaveformChanged;


        public delegate void PropertyChangedEventHandler(Waveform chirp, FrequencyUnit unit);


        /// <summary>
        /// ChirpFunctionGenerator
        /// </summary>
        [AddToLog()]
        public ChirpFunctionGenerator() {
            Chirp = new ChirpFunction();
            this.InitializeComponent();
            
            // Loaded can fire again when the control re-enters the visual tree, so the handler
            // removes itself and the defaults apply once.
            this.Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Initialized);
            
            this.DataContext = this.Chirp;
        }
        
        [AddToLog()]
        public void SetDACLineRateIn(double val) {
            this.Chirp.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            UC_Fstart.UpdateMinMax();
            UC_Fend.UpdateMinMax();
            // Always UC_Fin's unit; all three inputs start in GHz.
            OnWaveformChanged?.Invoke(this.Chirp, UC_Fin.Unit);
        }

        [AddToLog()]
        public void SetOSR(ML_AWG_Manager.AWGMGR_OSR val) {
            this.Chirp.OSR = val;
            UC_Fin.UpdateMinMax();
            UC_Fstart.UpdateMinMax();
            UC_Fend.UpdateMinMax();
            OnWaveformChanged?.Invoke(this.Chirp, UC_Fin.Unit);
        }

        [AddToLog()]
        private void rb_linear_Checked(object sender, System.Windows.RoutedEventArgs e) {
            try {
                // Reads rb_exponential, not the sender, so either button raising this gives the
                // right type.
                if (this.rb_exponential.IsChecked == true) {
                    this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Exponential;
                }
                else {
                    this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Linear;
                }
                OnWaveformChanged?.Invoke(this.Chirp, UC_Fin.Unit);

            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            // Marked handled even when the body threw and logged.
            e.Handled = true;
        }
        
        [AddToLog()]
        public Waveform getwaveform() {
            return this.Chirp;
        }
        
        
        [AddToLog()]
        private void UC_Fin_OnWaveformChanged(double value) {
            try {
                // Only a UC_Fin change refreshes limits here. All three values are re-read so
                // Chirp matches every input.
                UC_Fin.UpdateMinMax();
                Chirp.FrequencyIn = UC_Fin.Values;
                Chirp.fEnd = UC_Fend.Values;
                Chirp.fStart = UC_Fstart.Values;
                if (this.rb_exponential.IsChecked == true) { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Exponential; }
                else { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Linear; }
                OnWaveformChanged?.Invoke(this.Chirp, UC_Fin.Unit);

            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void UC_Fstart_OnWaveformChanged(double value) {
            try {
                Chirp.fEnd = UC_Fend.Values;
                Chirp.fStart = UC_Fstart.Values;
                Chirp.FrequencyIn = UC_Fin.Values;
                if (this.rb_exponential.IsChecked == true) { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Exponential; }
                else { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Linear; }
                OnWaveformChanged?.Invoke(this.Chirp, UC_Fin.Unit);

            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void UC_Fend_OnWaveformChanged(double value) {
            try {
                Chirp.fEnd = UC_Fend.Values;
                Chirp.FrequencyIn = UC_Fin.Values;
                Chirp.fStart = UC_Fstart.Values;
                if (this.rb_exponential.IsChecked == true) { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Exponential; }
                else { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Linear; }
                OnWaveformChanged?.Invoke(this.Chirp, UC_Fin.Unit);

            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void ntb_phase_OnValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e) {
            try {
                // UC_Fend is still null if this fires while InitializeComponent is connecting
                // fields.
                if (UC_Fend != null) {
                    Chirp.fEnd = UC_Fend.Values;
                    Chirp.fStart = UC_Fstart.Values;
                    Chirp.FrequencyIn = UC_Fin.Values;
                    if (this.rb_exponential.IsChecked == true) { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Exponential; }
                    else { this.Chirp.chirptype = ML_AWG_Manager.Chirptype.Linear; }
                    OnWaveformChanged?.Invoke(this.Chirp, UC_Fin.Unit);
                }
            } catch (Exception ex) {
                App.LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog()]
        private void UserControl_Initialized(object sender, System.Windows.RoutedEventArgs e) {
            UC_Fend.Unit = Vision.FrequencyUnit.GHz;
            // Defaults are fEnd 2.805203 GHz and fIn and fStart 0.002805203 GHz (2.805203 MHz), a
            // 1000:1 sweep.
            UC_Fend.Values = 2.805203d;
            UC_Fin.Unit = Vision.FrequencyUnit.GHz;
            UC_Fin.Values = 0.002805203d;
            UC_Fstart.Unit = Vision.FrequencyUnit.GHz;
            UC_Fstart.Values = 0.002805203d;
            // Pushes all the defaults into Chirp and raises one notification; the handler never
            // reads the null d.
            ntb_phase_OnValueChanged(null, new System.Windows.DependencyPropertyChangedEventArgs());
            this.Loaded -= UserControl_Initialized;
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
