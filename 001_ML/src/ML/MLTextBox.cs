using System.Windows.Controls;

namespace ML
{
    public class MLTextBox : TextBox
    {
        /// <summary>
        /// The widest the box grows: it stretches over its space up to this (double.MaxValue: all
        /// of it).
        /// </summary>
        public double TextBoxWidth
        {
            get { return MaxWidth; }
            set { MaxWidth = value; }
        }
    }
}
