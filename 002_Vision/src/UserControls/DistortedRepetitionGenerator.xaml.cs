/*
 * Keeps one DistortedRepetition waveform that the control edits and raises OnWaveformChanged
 * whenever its DAC line rate, OSR or input frequency changes. The parent sets rate and OSR through
 * the public setters, and UC_Fin edits reach FrequencyIn through the private handlers. Each path
 * writes the shared model first and then notifies listeners with that same instance and UC_Fin's
 * current unit.
 */
using ML_AWG_Manager;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vision.UserControls
{
    /// <summary>
    /// Interaction logic for DistortedRepetitionGenerator.xaml
    /// </summary>
    public partial class DistortedRepetitionGenerator : UserControl
    {
        /// <summary>
        /// This one instance is the DataContext, the return value of getwaveform and the event
        /// argument, so every holder sees the same mutable object.
        /// </summary>
        DistortedRepetition Distorted;
        public delegate void PropertyChangedEventHandler(Waveform distorted, FrequencyUnit unit);
        public event PropertyChangedEventHandler OnWaveformChanged;

        [AddToLog]
        public DistortedRepetitionGenerator()
        {
            Distorted = new DistortedRepetition();
            InitializeComponent();

            Loaded += UserControl_Initialized;

            DataContext = Distorted;

        }

        [AddToLog]
        public void SetDACLineRateIn(double val)
        {
            // The rate is stored before UpdateMinMax and the event, so both work from the new
            // value.
            Distorted.DAClineRateIn = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(Distorted, UC_Fin.Unit);
        }

        [AddToLog]
        public void SetOSR(AWGMGR_OSR val)
        {
            Distorted.OSR = val;
            UC_Fin.UpdateMinMax();
            OnWaveformChanged?.Invoke(Distorted, UC_Fin.Unit);
        }

        [AddToLog]
        public Waveform getwaveform()
        {
            return Distorted;
        }

        [AddToLog]
        private void UC_Fin_OnWaveformChanged(double value)
        {
            try
            {
                Distorted.FrequencyIn = value;
                OnWaveformChanged?.Invoke(Distorted, UC_Fin.Unit);

            }

            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void ntb_fin_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The value comes from UC_Fin, not from the event args, which lets other handlers
                // call this method with default arguments.
                Distorted.FrequencyIn = UC_Fin.Values;
                OnWaveformChanged?.Invoke(Distorted, UC_Fin.Unit);

            }

            catch (Exception ex)
            {
                App.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        [AddToLog]
        private void ntb_phase_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The arguments are never read, so defaults suffice.
            ntb_fin_ValueChanged(default, default);
        }

        [AddToLog]
        private void UserControl_Initialized(object sender, RoutedEventArgs e)
        {
            // Sets the starting input frequency once. The handler then detaches itself so that a
            // later Loaded event, raised when the control re-enters the tree, does not reset the
            // user's value.
            UC_Fin.Values = 0.002805203;
            Loaded -= UserControl_Initialized;
            e.Handled = true;
        }

        [AddToLog]
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up the Parent chain to the nearest focusable StackPanel. If none is found,
            // element ends as null and focus in UC_Fin's scope is set to null.
            var element = sender as FrameworkElement;
            while (element != null)
            {
                if (element is System.Windows.Controls.StackPanel && element.Focusable)
                    break;
                element = (FrameworkElement)element.Parent;
            }
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(UC_Fin), element);
        }
    }
}
