/*
 * A WPF user control that wraps a radio button (rdb) and an image (imgRdb) and exposes dependency
 * properties for checked state, label text, label font size, image and text visibility, group name
 * and text margin. The constructor makes the control its own DataContext, so bindings that use the
 * DataContext as their source resolve against these properties. It then loads a default image and
 * applies the ExpressionDark theme. ChangeVisual sets brushes for the chosen theme and passes the
 * inner radio button to MLThemeManager. The inner button's Checked handler re-raises
 * RadioButtonChecked to outside subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ML
{
    /// <summary>
    /// Interaction logic for MLRadioButton.xaml
    /// </summary>
    public partial class MLRadioButton : UserControl, IMLVisual
    {
        public static DependencyProperty RadioButtonIsCheckedProperty = DependencyProperty
            .Register("RadioButtonIsChecked", typeof(bool), typeof(MLRadioButton));

        public static DependencyProperty RadioButtonLabelFontSizeProperty = DependencyProperty
            .Register("RadioButtonLabelFontSize", typeof(int), typeof(MLRadioButton), new PropertyMetadata(12));


        public MLRadioButton()
        {
            // This call creates rdb and imgRdb, so it must run before any line below touches them.
            InitializeComponent();
            this.DataContext = this;
            imgRdb.Source = new BitmapImage(new Uri("pack://application:,,,/ML-FrameWork;component/Images/close.png"));
            // The setter builds another BitmapImage from this same pack URI, replacing the source
            // assigned on the line above.
            ImagePath = "pack://application:,,,/ML-FrameWork;component/Images/close.png";
            // The theme is applied last, after InitializeComponent has created rdb, which
            // ChangeVisual styles.
            this.ChangeVisual(ML.MLThemes.Themes.ExpressionDark);
        }

        public event RoutedEventHandler RadioButtonChecked;
        public bool RadioButtonIsChecked
        {
            get { return (bool)GetValue(RadioButtonIsCheckedProperty); }
            set { SetValue(RadioButtonIsCheckedProperty, value); }
        }

        public int RadioButtonLabelFontSize
        {
            get { return (int)GetValue(RadioButtonLabelFontSizeProperty); }
            set { SetValue(RadioButtonLabelFontSizeProperty, value); }
        }

        /// <summary>
        /// This is a plain CLR property backed by imgRdb.Source, so it cannot be a binding target.
        /// The getter returns null when there is no source. The setter throws if the string is null
        /// or is not a valid URI.
        /// </summary>
        public string ImagePath
        {
            get { return this.imgRdb.Source?.ToString(); }
            set { this.imgRdb.Source = new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute)); }
        }

        public static readonly DependencyProperty LabelNameProperty
            = DependencyProperty.Register(nameof(LabelName)
                , typeof(string)
                , typeof(MLRadioButton)
                );

        public string LabelName
        {
            get { return (string)GetValue(LabelNameProperty); }
            set { SetValue(LabelNameProperty, value); }
        }

        public static readonly DependencyProperty ShowImageProperty
            = DependencyProperty.Register(nameof(ShowImage)
                , typeof(bool)
                , typeof(MLRadioButton)
                , new PropertyMetadata(false)
                );

        public bool ShowImage
        {
            get { return (bool)GetValue(ShowImageProperty); }
            set { SetValue(ShowImageProperty, value); }
        }

        public static readonly DependencyProperty ShowTextProperty
            = DependencyProperty.Register(nameof(ShowText)
                , typeof(bool)
                , typeof(MLRadioButton)
                , new PropertyMetadata(false)
                );

        public bool ShowText
        {
            get { return (bool)GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }



        /// <summary>
        /// Only ExpressionDark and ExpressionLight change the brushes. Any other value keeps the
        /// current colors but is still passed to SetTheme for rdb.
        /// </summary>
        public void ChangeVisual(MLThemes.Themes visualStyle)
        {
            switch (visualStyle)
            {
                case ML.MLThemes.Themes.ExpressionDark:
                    this.Foreground = Brushes.White;
                    this.rdb.Background = Brushes.White;
                    break;
                case ML.MLThemes.Themes.ExpressionLight:
                    this.Foreground = Brushes.Black;
                    this.rdb.Background = Brushes.DarkGray;
                    break;
                default:
                    break;
            }
            MLThemes.MLThemeManager.SetTheme(rdb, visualStyle);
        }

        /// <summary>
        /// This overload themes whatever object is passed in, which need not be this control or
        /// rdb.
        /// </summary>
        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            ML.MLThemes.MLThemeManager.SetTheme(obj, resourcePath);
        }

        public static readonly DependencyProperty GroupNameProperty
            = DependencyProperty.Register(nameof(GroupName)
                , typeof(string)
                , typeof(MLRadioButton)
                );

        public string GroupName
        {
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        public static readonly DependencyProperty TextMarginProperty
            = DependencyProperty.Register(nameof(TextMargin)
                , typeof(Thickness)
                , typeof(MLRadioButton)
                , new PropertyMetadata(new Thickness(0, 0, 0, 0))
                );

        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        /// <summary>
        /// The original sender, the inner radio button, is forwarded rather than this control.
        /// </summary>
        private void rdb_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonChecked?.Invoke(sender,e);
        }
    }
}
