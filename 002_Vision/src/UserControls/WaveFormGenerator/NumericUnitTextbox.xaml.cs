/*
 * Wraps a numeric box (ntb_fin) and a unit combo (cb_unit). Other code reads and writes a scaled
 * frequency, while the box holds that number times a power of ten picked by the combo index: 10^9,
 * 10^6 and 10^3 for indexes 0, 1 and 2, and 1 for any other index. Values, Setmin and Setmax share
 * that mapping, and UpdateMinMax derives the limits from the global waveform settings. A unit
 * change converts the number through the view model and raises OnSelectionChanged. A value change
 * raises OnWaveformChanged with the scaled value once the control is loaded.
 */
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Vision.UserControls.WaveFormGenerator
{
    /// <summary>
    /// Interaction logic for NumericUnitTextbox.xaml
    /// </summary>
 #pragma warning disable IDE1006 // Benennungsstile
    public partial class NumericUnitTextbox : UserControl
    {
        public delegate void ValueChangedEventHandler(double value);
        public delegate void PropertyChangedEventHandler(int unit);
        public event ValueChangedEventHandler OnWaveformChanged;

        public event PropertyChangedEventHandler OnSelectionChanged;
        /// <summary>
        /// Holds Unit and performs the conversion on unit change; it is also the DataContext.
        /// </summary>
        public NumericUnitViewModel numericUnitViewModel;

        /// <summary>
        /// Combo items in index order Hz, KHz, MHz, GHz.
        /// </summary>
        private List<FrequencyUnit> units;

        /// <summary>
        /// Scales the limit the same way as the Values setter, so val is given in the scale of
        /// Values; example: val 2 at index 0 gives a MinValue of 2e9.
        /// </summary>
        [AddToLog]
        public void Setmin(double val)
        {
            // Adapt unit from GHz to Hz
            if (cb_unit.SelectedIndex == 0)
            {
                ntb_fin.MinValue = val * Math.Pow(10, 9);
            }
            else if (cb_unit.SelectedIndex == 1)
            {
                ntb_fin.MinValue = val * Math.Pow(10, 6);
            }
            else if (cb_unit.SelectedIndex == 2)
            {
                ntb_fin.MinValue = val * Math.Pow(10, 3);
            }
            else
            {
                ntb_fin.MinValue = val;
            }
        }

        /// <summary>
        /// Same index mapping as Setmin, applied to the upper limit.
        /// </summary>
        [AddToLog]
        public void Setmax(double val)
        {
            // Adapt unit from GHz to Hz
            if (cb_unit.SelectedIndex == 0)
            {
                ntb_fin.MaxValue = val * Math.Pow(10, 9);
            }
            else if (cb_unit.SelectedIndex == 1)
            {
                ntb_fin.MaxValue = val * Math.Pow(10, 6);
            }
            else if (cb_unit.SelectedIndex == 2)
            {
                ntb_fin.MaxValue = val * Math.Pow(10, 3);
            }
            else
            {
                ntb_fin.MaxValue = val;
            }
        }

        /// <summary>
        /// The getter divides the box value by the index's power of ten and the setter multiplies;
        /// example: at index 1 a box value of 5e6 reads as 5, and setting 5 writes 5e6.
        /// </summary>
        public double Values
        {
            get
            {
                if (cb_unit.SelectedIndex == 0)
                {
                    // The cast throws when the box holds no value.
                    return (double)(ntb_fin.Value) / Math.Pow(10, 9);
                }
                else if (cb_unit.SelectedIndex == 1)
                {
                    return (double)(ntb_fin.Value) / Math.Pow(10, 6);
                }
                else if (cb_unit.SelectedIndex == 2)
                {
                    return (double)(ntb_fin.Value) / Math.Pow(10, 3);
                }
                else
                {
                    return (double)(ntb_fin.Value);
                }
            }
            set
            {
                if (cb_unit.SelectedIndex == 0)
                {
                    ntb_fin.Value = value * Math.Pow(10, 9);
                    // Text is written along with Value, using the same scaled number.
                    ntb_fin.Text = (value * Math.Pow(10, 9)).ToString();
                }
                else if (cb_unit.SelectedIndex == 1)
                {
                    ntb_fin.Value = value * Math.Pow(10, 6);
                    ntb_fin.Text = (value * Math.Pow(10, 6)).ToString();
                }
                else if (cb_unit.SelectedIndex == 2)
                {
                    ntb_fin.Value = value * Math.Pow(10, 3);
                    ntb_fin.Text = (value * Math.Pow(10, 3)).ToString();
                }
                else
                {
                    ntb_fin.Value = value;
                    ntb_fin.Text = value.ToString();
                }
            }
        }

        public FrequencyUnit Unit
        {
            get
            {
                // Unit is stored in the view model, not derived from the combo selection.
                return numericUnitViewModel.Unit;
            }
            set
            {
                numericUnitViewModel.Unit = value;
            }
        }

        [AddToLog]
        public NumericUnitTextbox()
        {
            numericUnitViewModel = new NumericUnitViewModel();
            units = new List<FrequencyUnit>()
            {
                FrequencyUnit.Hz, FrequencyUnit.KHz, FrequencyUnit.MHz, FrequencyUnit.GHz
            };
            InitializeComponent();

            cb_unit.SelectedIndex = 0;
            this.DataContext = numericUnitViewModel;
            cb_unit.ItemsSource = units;
        }



        [AddToLog]
        private void cb_unit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The value is captured before UpdateMinMax runs, so the conversion starts from
                // the number as it was entered in the previous unit.
                // This cast throws if Value is null, and the exception is caught and logged below.
                double value = (double)ntb_fin.Value;

                UpdateMinMax();

                // RemovedItems[0] is the old unit and AddedItems[0] the new one; if either list is
                // empty the indexing throws and the catch logs it.
                numericUnitViewModel.ConvertFrequency(value, (FrequencyUnit)e.RemovedItems[0], (FrequencyUnit)e.AddedItems[0]);
                OnSelectionChanged?.Invoke(cb_unit.SelectedIndex);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            // Marked handled even when conversion failed, so this routed SelectionChanged goes no
            // further.
            e.Handled = true;
        }

        [AddToLog]
        public void UpdateMinMax()
        {
            // The line rate times the OSR as a multiplier, both read from the global manager's
            // waveform settings.
            double DACRate = MainController.GetManager().WaveformSettingsViewModel.DAClineRateIn   * MainController.GetManager().OSRToDoubleObj.Convert(MainController.GetManager().WaveformSettingsViewModel.GetOSR);

            // Example: a DACRate of 67200 gives limits of 2 and 33600 before Setmin and Setmax
            // scale them by the unit index.
            Setmin(DACRate / 33600);
            Setmax(DACRate / 2);
        }

#region #### Events ####
        [AddToLog]
        void ntb_fin_OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Value changes made during construction or before loading are not forwarded.
                if (IsLoaded)
                    OnWaveformChanged?.Invoke(Values);
            }
            catch (Exception ex)
            {
                App.LogError(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            
        }

#endregion
    }
}
