using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ML.MLThemes;

namespace ML
{
    /// <summary>
    /// Interaction logic for MLRadioButton.xaml
    /// </summary>
    public partial class MLRadioButton : UserControl, IMLVisual
    {
        public MLRadioButton()
        {
            // InitializeComponent must run first: it creates rdb and imgRdb, which ChangeVisual
            // and ImagePath use.
            InitializeComponent();
            // The XAML bindings have no source of their own, so they resolve against this
            // control's own dependency properties.
            DataContext = this;

            // Every instance starts in the dark theme until ChangeVisual is called with another
            // one.
            ChangeVisual(MLThemes.Themes.ExpressionDark);
        }

        public event System.Windows.RoutedEventHandler RadioButtonChecked;

        #region DependancyProperties
        public static DependencyProperty RadioButtonIsCheckedProperty =
            DependencyProperty.Register("RadioButtonIsChecked", typeof(bool), typeof(MLRadioButton));

        public bool RadioButtonIsChecked
        {
            get { return (bool)GetValue(RadioButtonIsCheckedProperty); }
            set { SetValue(RadioButtonIsCheckedProperty, value); }
        }

        public string ImagePath
        {
            // Returns null while no image has been set.
            get { return imgRdb.Source?.ToString(); }
            // Not a dependency property, so it cannot be bound; a relative path such as
            // "Images/a.png" is accepted.
            set { imgRdb.Source = new BitmapImage(new System.Uri(value, System.UriKind.RelativeOrAbsolute)); }
        }

        public static readonly DependencyProperty LabelNameProperty =
    DependencyProperty.Register("LabelName", typeof(string), typeof(MLRadioButton));

        public string LabelName
        {
            get { return (string)GetValue(LabelNameProperty); }
            set { SetValue(LabelNameProperty, value); }
        }

        public static readonly DependencyProperty ShowImageProperty =
    DependencyProperty.Register("ShowImage", typeof(bool), typeof(MLRadioButton), new PropertyMetadata(false));

        public bool ShowImage
        {
            get { return (bool)GetValue(ShowImageProperty); }
            set { SetValue(ShowImageProperty, value); }
        }

        public static readonly DependencyProperty ShowTextProperty =
    DependencyProperty.Register("ShowText", typeof(bool), typeof(MLRadioButton), new PropertyMetadata(false));

        public bool ShowText
        {
            get { return (bool) GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }

        public void ChangeVisual(Themes visualStyle)
        {
            // Only the dark and light themes set colours here; any other value still reaches
            // SetTheme below.
            switch (visualStyle)
            {
                case MLThemes.Themes.ExpressionDark:
                    Foreground = Brushes.White;
                    rdb.Background = Brushes.White;
                    break;
                case MLThemes.Themes.ExpressionLight:
                    Foreground = Brushes.Black;
                    rdb.Background = Brushes.DarkGray;
                    break;
            }

            MLThemeManager.SetTheme(rdb, visualStyle);
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }

        public static readonly DependencyProperty GroupNameProperty =
    DependencyProperty.Register("GroupName", typeof(string), typeof(MLRadioButton));
        public string GroupName
        {
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register(nameof(TextMargin), typeof(Thickness), typeof(MLRadioButton), new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        #endregion DependancyProperties
        /// <summary>
        /// Raised only on checking; unchecking, which happens when another button in the same
        /// GroupName is chosen, raises nothing.
        /// </summary>
        private void rdb_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Passes the inner RadioButton as sender, not this control.
            RadioButtonChecked?.Invoke(sender, e);
        }
    }
}
