using System.Windows;
using System.Windows.Controls;

namespace ML
{
    public class MLButton : Button
    {
        public MLButton()
        {
            Click += (s, e) => OnClick?.Invoke(this, e);
        }

        /// <summary>
        /// Raised on each click, with the button as sender.
        /// </summary>
        public new event RoutedEventHandler OnClick;

        public object ButtonContent
        {
            get { return Content; }
            set { Content = value; }
        }

        /// <summary>
        /// Marks the button as selected: its text turns bold.
        /// </summary>
        public bool Selected
        {
            get { return FontWeight == FontWeights.Bold; }
            set { FontWeight = value ? FontWeights.Bold : FontWeights.Normal; }
        }
    }
}
