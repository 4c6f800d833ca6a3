/*
 * Exposes a slider's value as an integer and re-raises each slider change as an integer event for
 * listeners.
 */
using System.Windows;
using Syncfusion.Windows.Controls.Input;

namespace Vision
{
    /// <summary>
    /// Logique d'interaction pour VerticalSlider.xaml
    /// </summary>
    public partial class VerticalSlider 
    {
        public int Taps
        {
            // The cast truncates toward zero, so a slider value of 3.7 reads as 3.
            get => (int)sl_Tap1.Value;
            set => sl_Tap1.Value = value;
        }

        [AddToLog]
        public VerticalSlider()
        {
            InitializeComponent();
            DataContext = new Taps();
        }

        [AddToLog]
        private void sl_Tap_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Sends the truncated property value rather than e.NewValue; with no subscribers
            // nothing is raised.
            valuechanged?.Invoke(Taps);
        }
        public delegate void Valuechanged(int value);
        public event Valuechanged valuechanged;
    }
}
