using System;
using System.Reflection;
using System.Windows;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;

namespace Vision
{
    /// <summary>
    /// Property grid editor for an int property of a device properties object: a number box within
    /// min and max; the edited value, rounded to a whole number, is written to the object when the
    /// editor closes.
    /// </summary>
    public class IntUpDownEditor : ITypeEditor
    {
        private readonly object obj;
        private readonly PropertyInfo property;
        private readonly double min;
        private readonly double max;
        private int value;
        private DoubleTextBox box;

        public event Action<DevicePropertieIn> ValueChanged;

        public IntUpDownEditor(int value, object obj, string propertyName, double min, double max)
        {
            this.value = value;
            this.obj = obj;
            this.property = obj.GetType().GetProperty(propertyName);
            this.min = min;
            this.max = max;
        }

        public FrameworkElement Create()
        {
            // The object may have been changed in code since the last edit.
            value = (int)property.GetValue(obj);
            box = new DoubleTextBox { MinValue = min, MaxValue = max, Value = value, MinWidth = 150 };
            return box;
        }

        public void Detach()
        {
            if (box.Value != null && (int)Math.Round(box.Value.Value) != value)
            {
                value = (int)Math.Round(box.Value.Value);
                property.SetValue(obj, value);
                ValueChanged?.Invoke(obj as DevicePropertieIn);
            }
            box = null;
        }
    }
}
