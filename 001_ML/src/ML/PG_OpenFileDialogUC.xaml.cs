/*
 * Provides a file picker control: a click handler opens a Windows Forms OpenFileDialog filtered to
 * .bin files, with an all-files option, and stores the chosen path in the bindable FileName
 * property. The constructor widens the txtFilePath element to Double.MaxValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ML
{
    /// <summary>
    /// Interaction logic for PGOpenFileDialogUC.xaml
    /// </summary>
    public partial class PGOpenFileDialogUC : System.Windows.Controls.UserControl
    {
        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for FileName.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName", typeof(string), typeof(PGOpenFileDialogUC));

        public PGOpenFileDialogUC()
        {
            InitializeComponent();
            txtFilePath.TextBoxWidth = Double.MaxValue;
        }

        private void btnOpenDialog_OnClick(object sender, RoutedEventArgs e)
        {
            using OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Bin files (*.bin)|*.bin|All files (*.*)|*.*";
            // FileName changes only on OK, so cancelling keeps the previous path. The using
            // declaration disposes the dialog when the handler returns.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.FileName = dlg.FileName;
            }
        }
    }
}
