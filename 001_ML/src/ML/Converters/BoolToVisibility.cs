/*
 * Maps bool values to Visibility for WPF bindings, such as MLMsgBox's two-way title-bar button
 * bindings, where a Visibility set on the element flows back into the bool property.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ML.Converters
{
    /// <summary>
    /// true gives Visible and false Collapsed; back, only Visible gives true.
    /// </summary>
    public class BoolToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool value, even the string "true", gives Collapsed.
            return (value is bool && (bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden converts back to false, the same as Collapsed.
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
