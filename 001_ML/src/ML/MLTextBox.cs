using System.Windows.Controls;

namespace ML
{
    public class MLTextBox : TextBox
    {
        public double TextBoxWidth
        {
            get { return Width; }
            set { Width = value; }
        }
    }
}
