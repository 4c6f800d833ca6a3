// Stands in for the Syncfusion WPF controls of Syncfusion.SfInput.Wpf (paid, not served), written from the program's calls.
using System;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Controls.Input")]

namespace Syncfusion.Windows.Controls.Input
{
    /// <summary>
    /// Text box whose Value is its text (no mask is set anywhere).
    /// </summary>
    public class SfMaskedEdit : TextBox
    {
        public object Value
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }
    }

    public class SfRangeSlider : Slider
    {
    }
}
