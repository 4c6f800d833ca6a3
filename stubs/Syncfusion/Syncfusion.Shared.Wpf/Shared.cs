// Stands in for the Syncfusion WPF controls of Syncfusion.Shared.Wpf (paid, not served), written from the program's calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Grid")]

namespace Syncfusion.Windows.Shared
{
    /// <summary>
    /// Text box for a number: Value follows the typed text and the text follows Value; Value is kept
    /// within MinValue and MaxValue.
    /// </summary>
    public class DoubleTextBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(DoubleTextBox),
            new FrameworkPropertyMetadata((double?)0, OnValueChanged, CoerceValue));

        private double minValue = double.MinValue;
        private double maxValue = double.MaxValue;
        private bool syncing;

        public DoubleTextBox()
        {
            Text = Convert.ToString(Value);
        }

        /// <summary>
        /// Raised after every change of Value, typed or set in code.
        /// </summary>
        public event PropertyChangedCallback ValueChanged;

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double MinValue
        {
            get { return minValue; }
            set { minValue = value; SetCurrentValue(ValueProperty, Clamp(Value)); }
        }

        public double MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; SetCurrentValue(ValueProperty, Clamp(Value)); }
        }

        private double? Clamp(double? value)
        {
            return value == null ? value : Math.Max(minValue, Math.Min(maxValue, value.Value));
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            return ((DoubleTextBox)d).Clamp((double?)value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleTextBox box = (DoubleTextBox)d;
            if (!box.syncing)
            {
                box.syncing = true;
                box.Text = Convert.ToString(e.NewValue);
                box.syncing = false;
            }
            // A two-way binding gets the new value before ValueChanged handlers run.
            box.GetBindingExpression(ValueProperty)?.UpdateSource();
            box.ValueChanged?.Invoke(d, e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Value is taken from the text before TextChanged handlers run; text that is no number
            // leaves Value as it is.
            double value;
            if (!syncing && double.TryParse(Text, out value))
            {
                syncing = true;
                SetCurrentValue(ValueProperty, value);
                syncing = false;
            }
            base.OnTextChanged(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Typed text that was out of range or no number is replaced by the value kept.
            double value;
            if (!double.TryParse(Text, out value) || value != Value)
            {
                syncing = true;
                Text = Convert.ToString(Value);
                syncing = false;
            }
            base.OnLostKeyboardFocus(e);
        }
    }

    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }
    }

    public static class SkinStorage
    {
        private static readonly DependencyProperty VisualStyleProperty = DependencyProperty.RegisterAttached("VisualStyle", typeof(string), typeof(SkinStorage));

        public static void SetVisualStyle(DependencyObject element, string value)
        {
            element.SetValue(VisualStyleProperty, value);
        }
    }

    public class ColorPicker : Control
    {
    }

    /// <summary>
    /// Shows a running progress bar while IsBusy is true.
    /// </summary>
    public class SfBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(SfBusyIndicator),
            new PropertyMetadata(false, (d, e) => ((SfBusyIndicator)d).sign.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        private readonly ProgressBar sign = new ProgressBar { IsIndeterminate = true, Width = 150, Height = 12, Visibility = Visibility.Collapsed };

        public SfBusyIndicator()
        {
            Content = sign;
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
    }
}

namespace Syncfusion.SfSkinManager
{
    public class Theme
    {
        public string ThemeName { get; set; }
    }

    public static class SfSkinManager
    {
        private static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(SfSkinManager));

        public static void SetTheme(DependencyObject element, Theme theme)
        {
            element.SetValue(ThemeProperty, theme);
        }
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    public class SfDataGrid : DataGrid
    {
    }
}
