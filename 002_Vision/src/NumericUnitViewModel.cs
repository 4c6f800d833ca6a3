/*
 * Holds a frequency value, its unit, and lower and upper bounds as bindable properties that raise
 * change notifications by name. ConvertFrequency rescales a value between Hz, KHz, MHz and GHz by
 * the ratio of their multipliers and stores the result in Value.
 */
using Syncfusion.Windows.Shared;
using System;

namespace Vision
{
    public class NumericUnitViewModel : NotificationObject
    {
        /// <summary>
        /// Bounds can be replaced through the properties.
        /// </summary>
        private double min = 2805203;
        public double Min
        {
            get { return this.min; }
            set
            {
                this.min = value;
                // The string passed must match the property name exactly, or bound views will not
                // pick up the change.
                this.RaisePropertyChanged("Min");
            }
        }
        private double max = 47127384180;
        public double Max
        {
            get { return this.max; }
            set
            {
                this.max = value;
                this.RaisePropertyChanged("Max");
            }
        }
        private double value = 1;
        public double Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                this.RaisePropertyChanged("Value");
            }
        }

        private FrequencyUnit unit = FrequencyUnit.GHz;
        public FrequencyUnit Unit
        {
            get { return this.unit; }
            set
            {
                this.unit = value;
                this.RaisePropertyChanged("Unit");
            }
        }

        [AddToLog]
        public void ConvertFrequency(double value, FrequencyUnit fromUnit, FrequencyUnit toUnit)
        {
            // The ratio of the two scale factors converts in one step; for example, 2.5 from GHz
            // to MHz gives 1000000000 / 1000000 = 1000, so Value becomes 2500. Unit is left
            // unchanged here.
            double multiplier = this.GetMultiplier(fromUnit) / this.GetMultiplier(toUnit);
            this.Value = value * multiplier;
        }

        [AddToLog]
        private double GetMultiplier(FrequencyUnit unit)
        {
            switch (unit)
            {
                case FrequencyUnit.Hz:
                    return 1;
                case FrequencyUnit.KHz:
                    return 1000;
                case FrequencyUnit.MHz:
                    return 1000000;
                case FrequencyUnit.GHz:
                    return 1000000000;
                default:
                    // Any other value, such as an integer cast to FrequencyUnit outside the four
                    // handled cases, throws instead of returning a scale factor.
                    throw new ArgumentOutOfRangeException("unit", unit, "Invalid frequency unit");
            }
        }
    }
}
