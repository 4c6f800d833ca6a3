using System;
using System.Reflection;
using System.Windows;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;

namespace Vision
{
    /// <summary>
    /// Property grid editor for a double property of a device properties object: a number box
    /// within min and max; the edited value, rounded to the given decimals, is written to the
    /// object when the editor closes.
    /// </summary>
    public class DoubleUpDownEditor : ITypeEditor
    {
        private readonly object obj;
        private readonly PropertyInfo property;
        private readonly double min;
        private readonly double max;
        private readonly int decimals;
        private double? value;
        private DoubleTextBox box;

        public event Action<DevicePropertieIn> ValueChanged;

        public DoubleUpDownEditor(double? value, object obj, string propertyName, double min, double max, int decimals)
        {
            this.value = value;
            this.obj = obj;
            this.property = obj.GetType().GetProperty(propertyName);
            this.min = min;
            this.max = max;
            this.decimals = decimals;
        }

        public FrameworkElement Create()
        {
            // The object may have been changed in code since the last edit.
            value = (double?)property.GetValue(obj);
            box = new DoubleTextBox { MinValue = min, MaxValue = max, Value = value, MinWidth = 150 };
            return box;
        }

        public void Detach()
        {
            if (box.Value != null && Math.Round(box.Value.Value, decimals) != value)
            {
                value = Math.Round(box.Value.Value, decimals);
                property.SetValue(obj, value.Value);
                ValueChanged?.Invoke(obj as DevicePropertieIn);
            }
            box = null;
        }
    }
}
