using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ML
{
    /// <summary>
    /// Interaction logic for MLTabItemIcon.xaml
    /// </summary>
    public partial class MLTabItemIcon : UserControl , System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to true, so the label shows unless turned off. BooleanToVisibilityConverter
        /// collapses it when false.
        /// </summary>
        public static readonly DependencyProperty IsLabelVisibleProperty = DependencyProperty.Register("IsLabelVisible", typeof(bool), typeof(MLTabItemIcon),new PropertyMetadata() {DefaultValue = true });
        public bool IsLabelVisible
        {
            get { return (bool)GetValue(IsLabelVisibleProperty); }
            set { SetValue(IsLabelVisibleProperty, value); }
        }
        public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register("ImagePath", typeof(string), typeof(MLTabItemIcon));
        public string ImagePath
        {
            get { return (string)GetValue(ImagePathProperty); }
            set { SetValue(ImagePathProperty, value); }
        }
        public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(MLTabItemIcon));
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }
        /// <summary>
        /// Defaults to Brushes.White, so label text is white until a brush is set.
        /// </summary>
        static readonly DependencyProperty LabelForegroundProperty = DependencyProperty.Register("LabelForeground", typeof(Brush), typeof(MLTabItemIcon),new PropertyMetadata() {DefaultValue = Brushes.White });
        public Brush LabelForeground
        {
            get { return (Brush)GetValue(LabelForegroundProperty); }
            set { SetValue(LabelForegroundProperty, value); }
        }

        public MLTabItemIcon()
        {
            InitializeComponent();
            // The XAML bindings resolve against this control's own properties. A DataContext
            // assigned to this control from outside replaces it, and the bindings stop resolving.
            this.DataContext = this;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
    }
}
