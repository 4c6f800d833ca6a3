/*
 * Edits one serial-data waveform, a SerialData object that is also the DataContext, and raises
 * OnWaveformChanged with it and UC_Fin's unit whenever an input changes. The DAC line rate, the
 * OSR, the UC_Fin frequency, the phase box and key releases in the binary and hex text boxes all
 * write into that shared object and then notify subscribers. Preview handlers keep typed
 * characters to binary or hex digits. The first Loaded event seeds default data and a default
 * frequency.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ML_AWG_Manager;

namespace Vision.UserControls
{
    /// <summary>
    /// SerialDataGenerator.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    public partial class SerialDataGenerator : UserControl
    {
        /// <summary>
        /// The single model instance that every handler mutates and that getwaveform returns.
        /// </summary>
        SerialData SerialData;

        public FrequencyUnit Unit { get => UC_Fin.Unit; }
        public delegate void PropertyChangedEventHandler(Waveform serialDatas, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;
        [AddToLog]
        public SerialDataGenerator()
        {
            // The model is created before InitializeComponent and assigned as DataContext once the
            // XAML tree exists.
            SerialData = new SerialData();
            InitializeComponent();
            this.Loaded += UserControl_Initialized;
            this.DataContext = SerialData;
        }
        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            // The model is updated first so that UC_Fin.UpdateMinMax and the subscribers see the
            // new rate.
            SerialData.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SerialData, UC_Fin.Unit);
        }
        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            SerialData.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(SerialData, UC_Fin.Unit);
        }
        [AddToLog]
        public Waveform getwaveform()
        {
            return SerialData;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                SerialData.FrequencyIn = value;
                // For example, with value 0.002805203 the divisor is 2805203 and maxBits is about
                // 33599.98, so MaxLength becomes 33600. A value of 0 gives Infinity, and
                // Convert.ToInt32 then throws. In that case FrequencyIn is already set but the
                // event is not raised.
                double maxBits = (94254768360 / (value * 1000000000));
                tb_binarydata.MaxLength = Convert.ToInt32(Math.Round(maxBits));
                OnWaveformChanged?.Invoke(SerialData, UC_Fin.Unit);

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
                SerialData.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(SerialData, UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        [AddToLog]
        private void tb_binarydata_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Raising the event on every key release lets subscribers see the model after text
                // edits. Handled stops the KeyUp from bubbling further.
                SerialData.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(SerialData, UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }
        [AddToLog]
        private void tb_binarydatahex_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                SerialData.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(SerialData, UC_Fin.Unit);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
            e.Handled = true;
        }
        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
             // The arguments are ignored by the frequency handler, so null and default event args
             // are passed.
             ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
        }
        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            SerialData.BinaryData = "001101010010";
            UC_Fin.Values = 0.002805203;
            
            
            // Loaded can fire again when the control is re-added to the tree. Unsubscribing keeps
            // the defaults from overwriting user input.
            Loaded -= UserControl_Initialized;
            ntb_fin_ValueChanged(null, new DependencyPropertyChangedEventArgs());
            e.Handled = true;
        }
        [AddToLog]
        private void tb_binarydata_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // e.Text holds only the newly typed text. Anything other than a single 0 or 1 is
            // blocked.
            Regex regex = new Regex("^[01]$");
            if (!regex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        [AddToLog]
        private void tb_binarydatahex_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9A-Fa-f]*$");
            if (!regex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {

            FrameworkElement fe = sender as StackPanel;
            // This climbs from the clicked StackPanel through Parent to the first focusable
            // ancestor. If none is found, fe stays null and null is passed to SetFocusedElement.
            while (fe != null && !fe.Focusable)
            {
                fe = (FrameworkElement)fe.Parent;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), fe);
        }

    }

}
