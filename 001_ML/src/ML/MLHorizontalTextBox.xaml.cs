using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ML.MLThemes;

namespace ML
{
    /// <summary>
    /// Interaction logic for MLHorizontalTextBox.xaml
    /// </summary>
    public partial class MLHorizontalTextBox : UserControl, INotifyPropertyChanged, IMLVisual
    {
        #region Member Variables
        private bool _isPropertyGridEditor;
        /// <summary>
        /// No default value is given, so this is false, and the minus sign is refused by the
        /// Integer and Double checks.
        /// </summary>
        private static DependencyProperty AllowNegativeProperty = DependencyProperty.Register("AllowNegative",
                                                                     typeof(bool), typeof(MLHorizontalTextBox));
        /// <summary>
        /// Text to be displayed on Label.
        /// </summary>
        static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent",
                                                                      typeof(string), typeof(MLHorizontalTextBox));
        /* Used to hold the Alignement of content on a Label */
        static readonly DependencyProperty LabelHorizantalContentAlignementProperty = 
                                                                          DependencyProperty.Register("LabelHorizantalContentAlignement",
                                                                          typeof(string), typeof(MLHorizontalTextBox));
        /* Used to hold the Alignement of the Label */
        static readonly DependencyProperty LabelHorizantalAlignementProperty = 
                                                                          DependencyProperty.Register("LabelHorizantalAlignement",
                                                                          typeof(string), typeof(MLHorizontalTextBox));
        /* Holds the Width of the Label */
        static readonly DependencyProperty LabelWidthProperty = DependencyProperty.Register("LabelWidth",
                                                                      typeof(double), typeof(MLHorizontalTextBox), new PropertyMetadata(100.0));
        /* Holds the number of Decimal Points allowed in the TextBox */
        static readonly DependencyProperty DecimalPointsProperty = DependencyProperty.Register("DecimalPoints",
                                                                      typeof(int), typeof(MLHorizontalTextBox), new PropertyMetadata(2));

        /* Holds the Label's Foreground Color */
        static readonly DependencyProperty LabelForegroundColorProperty = DependencyProperty.Register("LabelForegroundColor",
                                                                      typeof(Brush), typeof(MLHorizontalTextBox), new PropertyMetadata() { DefaultValue = Brushes.White });
        /* Holds the Label's Font size */
        public static readonly DependencyProperty LabelFontSizeProperty = DependencyProperty.Register("LabelFontSize",
                                                                      typeof(double), typeof(MLHorizontalTextBox), new PropertyMetadata(10.0));
        /* Holds the Label's Font Weight */
        static readonly DependencyProperty LabelFontWeightProperty = DependencyProperty.Register("LabelFontWeight",
                                                                      typeof(FontWeight), typeof(MLHorizontalTextBox));

        /* Holds the TextBox's Foreground Color */
        static readonly DependencyProperty TextBoxForegroundProperty = DependencyProperty.Register("TextBoxForeground",
                                                                      typeof(Brush), typeof(MLHorizontalTextBox), new PropertyMetadata() { DefaultValue = Brushes.White });
        /// <summary>
        /// The text that needs to be displayed as Watermark over a TextBox.
        /// </summary>
        static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register("PlaceholderText",
                                                                      typeof(string), typeof(MLHorizontalTextBox));
        /// <summary>
        /// The color of the Placeholder Text.
        /// </summary>
        static readonly DependencyProperty PlaceholderColorProperty = DependencyProperty.Register("PlaceholderColor",
                                                                      typeof(Brush), typeof(MLHorizontalTextBox), new PropertyMetadata() { DefaultValue = Brushes.White });
        /// <summary>
        /// Used to Hold the text in the TextBox.
        /// </summary>
        public static readonly DependencyProperty TextBoxContentProperty = DependencyProperty.Register("TextBoxContent",
        typeof(string), typeof(MLHorizontalTextBox));
        /// <summary>
        /// Used to Hold the Height of the TextBox.
        /// </summary>
        static readonly DependencyProperty TextBoxHeightProperty = DependencyProperty.Register("TextBoxHeight",
                                                                      typeof(double), typeof(MLHorizontalTextBox), new PropertyMetadata(26.0));
        /// <summary>
        /// Used to Hold the Width of the TextBox.
        /// </summary>
        static readonly DependencyProperty TextBoxWidthProperty = DependencyProperty.Register("TextBoxWidth",
                                                                      typeof(double), typeof(MLHorizontalTextBox), new PropertyMetadata(200.0));
        /// <summary>
        /// Used to Hold the Read Only option of the TextBox.
        /// </summary>
        static readonly DependencyProperty TextBoxReadOnlyProperty = DependencyProperty.Register("TextBoxReadOnly",
                                                                      typeof(bool), typeof(MLHorizontalTextBox), new PropertyMetadata() { DefaultValue = true });
        /// <summary>
        /// Used to Hold the Corner radius of the TextBox.
        /// </summary>
        static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius",
                                                                      typeof(double), typeof(MLHorizontalTextBox), new PropertyMetadata(4.0));
        /* Used to Hold the Text wrapping of the TextBox content */
        static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping",
                                                                      typeof(TextWrapping), typeof(MLHorizontalTextBox), new PropertyMetadata(TextWrapping.NoWrap));
        /* Used to Hold the Font weight of the TextBox content */
        static readonly DependencyProperty TextBoxFontWeightProperty = DependencyProperty.Register("TextBoxFontWeight",
                                                                      typeof(FontWeight), typeof(MLHorizontalTextBox), new PropertyMetadata(FontWeights.Normal));
        /* Used to Hold the Accept Return option of the TextBox */
        static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn",
                                                                      typeof(bool), typeof(MLHorizontalTextBox), new PropertyMetadata(false));
        /* Used to Hold the Horizontal orientation of the caret */
        static readonly DependencyProperty CaretAlignmentProperty = DependencyProperty.Register("CaretAlignment",
                                                                      typeof(HorizontalAlignment), typeof(MLHorizontalTextBox));
        /* Used to Hold the Text Horizontal Alignment */
        static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment",
                                                                      typeof(TextAlignment), typeof(MLHorizontalTextBox));
        /* Used to Hold the Border Color */
        static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor",
                                                                      typeof(Brush), typeof(MLHorizontalTextBox), new PropertyMetadata()
                                                                      {
                                                                          DefaultValue = new LinearGradientBrush
                                                                          {
                                                                              StartPoint = new Point(0.5, 0),
                                                                              EndPoint = new Point(0.5, 1),
                                                                              GradientStops = new GradientStopCollection { new GradientStop((Color)(ColorConverter.ConvertFromString("#FF393735")), 0.0), new GradientStop(Colors.Gray, 1.0) }
                                                                          }
                                                                      });
        /* Used to specify error border color */
        static readonly DependencyProperty InvalidBorderColorProperty = DependencyProperty.Register("InvalidBorderColor",
                                                                      typeof(Brush), typeof(MLHorizontalTextBox), new PropertyMetadata() { DefaultValue = Brushes.Red });
        /* The kinds of Validation that can be applied to the content of a TextBox */
        public enum Validation{
            /// <summary>
            /// Each member picks one case in the typing and paste handlers below. Binary, Hex,
            /// Double, Integer, Characters and Byte use fixed patterns. Custom uses the Expression
            /// property. None, and any value not listed, accepts everything.
            /// </summary>
            Binary,
            Characters,
            Custom,
            Double,
            Hex,
            Integer,
            Byte,
            None,
        }
        /* Used to Hold the Validation status of the content of a TextBox */
        static readonly DependencyProperty IsValidProperty = DependencyProperty.Register("IsValid",
                                                                     typeof(bool), typeof(MLHorizontalTextBox), new PropertyMetadata(true, OnDependencyChangeWrapper));
        /* Used to Hold the Label Display or not */
        static readonly DependencyProperty ShowLabelProperty = DependencyProperty.Register("ShowLabel",
                                                                     typeof(bool), typeof(MLHorizontalTextBox), new PropertyMetadata() { DefaultValue = true });
        /* Holds the type of Validation need to be used on a Text Box */
        private static readonly DependencyProperty ValidationTypeProperty = DependencyProperty.Register("ValidationType",
                                                                     typeof(Validation), typeof(MLHorizontalTextBox), new PropertyMetadata(Validation.None));
        /* Holds the max allowed length on Text Box */
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength",
                                                                      typeof(int), typeof(MLHorizontalTextBox), new PropertyMetadata(100));
        /* Regular Expression to check */
        static readonly DependencyProperty ExpressionProperty = DependencyProperty.Register("Expression",
                                                                      typeof(string), typeof(MLHorizontalTextBox), new PropertyMetadata(""));
       
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor binds the inner elements to this control and applies the current theme
        /// to the border.
        /// </summary>
        public MLHorizontalTextBox()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the grid's DataContext. Pointing it at the
            // control lets every inner element bind to these dependency properties, while the
            // control's own DataContext is left free for the consumer.
            grdMLTextbox.DataContext = this;
            // Applies the current theme to the border only once, at construction. After that,
            // ChangeVisual applies later theme changes.
            MLThemeManager.SetTheme(border_HWRev, Common.CurrentTheme);
        }

        #endregion

        #region PropertyChanged Events

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion

        #region Properties
        public bool AllowNegative
        {
            get { return (bool)GetValue(AllowNegativeProperty); }
            set { SetValue(AllowNegativeProperty, value); }
        }

        /// <summary>
        /// The content text which needs to be displayed on the Label.
        /// </summary>
        public string LabelContent
        {
            get
            {
                return (string)GetValue(LabelContentProperty);
            }

            set
            {
                SetValue(LabelContentProperty, value);
            }
        }

        /// <summary>
        /// The horizantal content alignement.
        /// </summary>
        public string LabelHorizantalContentAlignement
        {
            get
            {
                return (string)GetValue(LabelHorizantalContentAlignementProperty);
            }

            set
            {
                SetValue(LabelHorizantalContentAlignementProperty, value);
            }
        }

        /// <summary>
        /// The horizantal alignment of a label.
        /// </summary>
        public string LabelHorizantalAlignement
        {
            get
            {
                return (string)GetValue(LabelHorizantalAlignementProperty);
            }

            set
            {
                SetValue(LabelHorizantalAlignementProperty, value);
            }
        }

        /// <summary>
        /// The width of the Label.
        /// </summary>
        public double LabelWidth
        {
            get
            {
                return (double)GetValue(LabelWidthProperty);
            }

            set
            {
                SetValue(LabelWidthProperty, value);
            }
        }

        /// <summary>
        /// The number of Decimal points allowed by the Double validation.
        /// </summary>
        public int DecimalPoints
        {
            get
            {
                return (int)GetValue(DecimalPointsProperty);
            }

            set
            {
                SetValue(DecimalPointsProperty, value);
            }
        }

        /// <summary>
        /// The Foreground color of a Label.
        /// </summary>
        public Brush LabelForegroundColor
        {
            get
            {
                return (Brush)GetValue(LabelForegroundColorProperty);
            }

            set
            {
                SetValue(LabelForegroundColorProperty, value);
            }
        }

        /// <summary>
        /// The FontSize  of a Label.
        /// </summary>
        public double LabelFontSize
        {
            get
            {
                return (double)GetValue(LabelFontSizeProperty);
            }

            set
            {
                SetValue(LabelFontSizeProperty, value);
            }
        }

        /// <summary>
        /// The FontWeight of a label.
        /// </summary>
        public FontWeight LabelFontWeight
        {
            get
            {
                return (FontWeight)GetValue(LabelFontWeightProperty);
            }

            set
            {
                SetValue(LabelFontWeightProperty, value);
            }
        }

        /// <summary>
        /// The Foreground Color of a TextBox.
        /// </summary>
        public Brush TextBoxForeground
        {
            get
            {
                return (Brush)GetValue(TextBoxForegroundProperty);
            }

            set
            {
                SetValue(TextBoxForegroundProperty, value);
            }
        }

        /// <summary>
        /// The text which needs to be empahsized on the TextBox.
        /// </summary>
        public string PlaceholderText
        {
            get
            {
                return (string)GetValue(PlaceholderTextProperty);
            }

            set
            {
                SetValue(PlaceholderTextProperty, value);
            }
        }

        /// <summary>
        /// The color of the Empahsized text.
        /// </summary>
        public Brush PlaceholderColor
        {
            get
            {
                return (Brush)GetValue(PlaceholderColorProperty);
            }

            set
            {
                SetValue(PlaceholderColorProperty, value);
            }
        }

        /// <summary>
        /// Moves the text to the end.
        /// </summary>
        public void ScrollToEnd()
        {
            this.txt_textBox.ScrollToEnd();
        }

        /// <summary>
        /// The position of the caret within the TextBox.
        /// </summary>
        public int CaretPosition
        {
            get
            {
                return txt_textBox.CaretIndex;
            }

            // Sets the caret index on the inner TextBox directly. It is not a dependency property
            // and cannot be bound.
            set
            {
                txt_textBox.CaretIndex = value;
            }
        }

        /// <summary>
        /// Whether the UserControl is used within a Property Grid.
        /// </summary>
        public bool IsPropertyGridEditor
        {
            get { return _isPropertyGridEditor; }
            set
            {
                _isPropertyGridEditor = value;
                // In a property grid, the control drops its border, hides the caption and uses a
                // transparent background. The text colour follows the dark or light theme at the
                // moment this is set. Setting the property back to false does not restore these
                // values.
                if (value)
                {
                    this.border_HWRev.BorderThickness = new Thickness(0.0d);
                    ShowLabel = false;
                    this.border_HWRev.Background = Brushes.Transparent;
                    // ExpressionDark gives white text, and any other theme gives black.
                    TextBoxForeground = (Common.CurrentTheme == Themes.ExpressionDark) ? Brushes.White : Brushes.Black;
                }
            }
        }

        public string TextBoxContent
        {
            get
            {
                // A null value is returned as an empty string, so callers never receive null.
                if (GetValue(TextBoxContentProperty) != null)
                    return (string)GetValue(TextBoxContentProperty);
                else
                    return "";
            }
            set { SetValue(TextBoxContentProperty, value); }
        }

        /// <summary>
        /// The height of the Text Box.
        /// </summary>
        public double TextBoxHeight
        {
            get
            {
                return (double)GetValue(TextBoxHeightProperty);
            }

            set
            {
                SetValue(TextBoxHeightProperty, value);
            }
        }

        /// <summary>
        ///  The width of the Text Box.
        /// </summary>
        public double TextBoxWidth
        {
            get
            {
                return (double)GetValue(TextBoxWidthProperty);
            }

            set
            {
                SetValue(TextBoxWidthProperty, value);
            }
        }

        /// <summary>
        /// The Read Only property of the Text Box.
        /// </summary>
        public bool TextBoxReadOnly
        {
            get
            {
                return (bool)GetValue(TextBoxReadOnlyProperty);
            }

            set
            {
                SetValue(TextBoxReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// The Corner radius of the Text Box.
        /// </summary>
        public double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }

            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        public TextWrapping TextWrapping
        {
            get
            {
                return (TextWrapping)GetValue(TextWrappingProperty);
            }

            set
            {
                SetValue(TextWrappingProperty, value);
            }
        }

        public FontWeight TextBoxFontWeight
        {
            get
            {
                return (FontWeight)GetValue(TextBoxFontWeightProperty);
            }

            set
            {
                SetValue(TextBoxFontWeightProperty, value);
            }
        }

        /// <summary>
        /// Determines whether return should be accepted as a line breaker or not.
        /// </summary>
        public bool AcceptsReturn
        {
            get
            {
                return (bool)GetValue(AcceptsReturnProperty);
            }

            set
            {
                SetValue(AcceptsReturnProperty, value);
            }
        }

        /// <summary>
        /// For horizantal Aligning the Caret position.
        /// </summary>
        public HorizontalAlignment CaretAlignment
        {
            get
            {
                return (HorizontalAlignment)GetValue(CaretAlignmentProperty);
            }

            set
            {
                SetValue(CaretAlignmentProperty, value);
            }
        }

        /// <summary>
        /// For aligning the position of the content on a TextBox.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get
            {
                return (TextAlignment)GetValue(TextAlignmentProperty);
            }

            set
            {
                SetValue(TextAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Color of the border depending on the Valid/Invalid State of a TextBox.
        /// </summary>
        public Brush BorderColor
        {
            get
            {
                return (Brush)GetValue(BorderColorProperty);
            }

            set
            {
                SetValue(BorderColorProperty, value);
            }
        }

        /// <summary>
        /// Border color of a TextBox when it is invalid.
        /// </summary>
        public Brush InvalidBorderColor
        {
            get
            {
                return (Brush)GetValue(InvalidBorderColorProperty);
            }

            set
            {
                SetValue(InvalidBorderColorProperty, value);
            }
        }

        /// <summary>
        /// Validation State of the TextBox Content.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (bool)GetValue(IsValidProperty);
            }

            set
            {
                SetValue(IsValidProperty, value);
            }
        }

        /// <summary>
        /// Used to set the visability of the Label
        /// </summary>
        public bool ShowLabel
        {
            get
            {
                return (bool)GetValue(ShowLabelProperty);
            }

            set
            {
                SetValue(ShowLabelProperty, value);
            }
        }

        /// <summary>
        /// This is the static callback registered on IsValid. It forwards the change to the
        /// instance method, so the border can be updated without an external binding.
        /// </summary>
        private static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MLHorizontalTextBox).OnDependencyChanged(e);
        }

        private void OnDependencyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (e.Property.Name)
            {
                // IsValid only changes the look of the control. Setting it to false paints the
                // border in InvalidBorderColor, and setting it to true restores BorderColor.
                // Setting BorderBrush directly replaces the XAML binding to BorderColor, so later
                // BorderColor changes are not shown until IsValid changes again.
                case "IsValid":
                    if (!(bool)e.NewValue)
                    {
                        // The thickness is reset in both branches, which undoes the zero thickness
                        // that IsPropertyGridEditor sets.
                        this.border_HWRev.BorderThickness = new Thickness(1.0);
                        this.border_HWRev.BorderBrush = (InvalidBorderColor);
                    }
                    else
                    {
                        this.border_HWRev.BorderBrush = (BorderColor);
                        this.border_HWRev.BorderThickness = new Thickness(1.0);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The text which is selected on a TextBox.
        /// </summary>
        public string SelectedText
        {
            get
            {
                return this.txt_textBox.SelectedText;
            }
        }
        #endregion

        #region  Member Functions
        /// <summary>
        /// Used to Focus on a TextBox.
        /// </summary>
        public new void Focus()
        {
            txt_textBox.Focus();
        }

        /// <summary>
        /// A click anywhere on the control, the caption included, moves keyboard focus to the text
        /// field.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txt_textBox.Focus();

        }
        #endregion

        #region TextBox Events
        public event TextChangedEventHandler OnTextChange;
        /// <summary>
        /// Raises the control's own event for every change in the inner TextBox. Changes made
        /// through TextBoxContent are included. The inner TextBox is the sender, not this control.
        /// </summary>
        private void txt_textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (OnTextChange != null)
                OnTextChange(sender, e);
        }
        #endregion

        #region Change Theme
       
        /// <summary>
        /// Sets the caption colour, text colour and border brush for the given theme, then applies
        /// the theme resources to the border. Themes other than ExpressionDark and ExpressionLight
        /// only get the resource step.
        /// </summary>
        public virtual void ChangeVisual(Themes visualStyle)
        {
            switch (visualStyle)
            {
                case Themes.ExpressionDark:
                    // The same brush is given to both the caption and the text.
                    LabelForegroundColor = TextBoxForeground = Brushes.White;
                    // The dark border uses the same gradient as BorderColor's default, so
                    // switching themes back restores the original look.
                    BorderColor = new LinearGradientBrush
                    {
                        StartPoint = new Point(0.5, 0),
                        EndPoint = new Point(0.5, 1),
                        GradientStops = new GradientStopCollection { new GradientStop((Color)(ColorConverter.ConvertFromString("#FF393735")), 0.0), new GradientStop(Colors.Gray, 1.0) }
                    };
                    break;
                case Themes.ExpressionLight:
                    LabelForegroundColor = TextBoxForeground = Brushes.Black;
                    BorderColor = new LinearGradientBrush
                    {
                        StartPoint = new Point(0.5, 0),
                        EndPoint = new Point(0.5, 1),
                        GradientStops = new GradientStopCollection { new GradientStop(Colors.LightGray, 0.0), new GradientStop(Colors.LightGray, 1.0) }
                    };
                    break;
            }
            MLThemeManager.SetTheme(border_HWRev, visualStyle);
        }
        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }
        #endregion
        
        #region Validations
        public Validation ValidationType
        {
            get { return (Validation)GetValue(ValidationTypeProperty); }
            set { SetValue(ValidationTypeProperty, value); }
        }

        /// <summary>
        /// This is bound to the inner TextBox's MaxLength, which limits typed input to 100
        /// characters by default.
        /// </summary>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public string Expression
        {
            get { return (string)GetValue(ExpressionProperty); }
            set { SetValue(ExpressionProperty, value); }
        }

        /// <summary>
        /// Checks typed input before it reaches the TextBox. The Double, negative Integer and Byte
        /// rules check text, the value the box would hold after the keystroke; the others check
        /// the current text with the new characters added at the end. Setting e.Handled drops the
        /// keystroke, and the text stays as it was.
        /// </summary>
        private void txt_textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Starts as true, so a case that leaves it alone lets the input through.
            var isValid = true;
            var text = txt_textBox.Text.Remove(txt_textBox.SelectionStart, txt_textBox.SelectionLength).Insert(txt_textBox.SelectionStart, e.Text);
            switch (ValidationType)
            {
                case Validation.Binary:
                    // Anchored at both ends, so the whole text must be 0s and 1s. For example,
                    // "101" followed by "2" is refused.
                    isValid = Regex.IsMatch((txt_textBox.Text + e.Text), @"^[0-1]+$");
                    break;
                case Validation.Hex:
                    // The text is refused if it contains any non-hex character anywhere. "1aF"
                    // followed by "g" is refused.
                    isValid = !(Regex.IsMatch((txt_textBox.Text + e.Text), @"[^0-9A-Fa-f]{1,}"));
                    break;
                case Validation.Double:
                    if (AllowNegative)
                    {
                        // With DecimalPoints = 2 the pattern is ^-?([0-9]+[.]?[0-9]{0,2})?$. "-12.34"
                        // passes and "12.345" is refused. A lone "-" passes so a negative number
                        // can be started, but a digit is needed before the point, so a leading "."
                        // is refused.
                        isValid = Regex.IsMatch(text, @"^-?([0-9]+[.]?[0-9]{0," + DecimalPoints.ToString() + "})?$");
                    }
                    else
                    {
                        // The same rule as above without the optional minus sign, so any "-" is
                        // refused.
                        isValid = Regex.IsMatch(text, @"^[0-9]+[.]?[0-9]{0," + DecimalPoints.ToString() + "}$");
                    }
                    break;
                case Validation.Integer:
                    if(AllowNegative)
                    {
                        // The star lets a lone "-" pass as the first keystroke, so a negative
                        // number can be started.
                        isValid = Regex.IsMatch(text, @"^-?[0-9]*$");
                    }
                    else
                    {
                        // Only the end of the text is anchored here. A text passes when it ends in
                        // a digit.
                        isValid = Regex.IsMatch((txt_textBox.Text + e.Text), @"[0-9]+$");
                    }
                    break;
                case Validation.Characters:
                    // The text is refused when it ends in a run of non-letters. Because the typed
                    // text is always appended at the end, a digit or space is refused as soon as
                    // it is typed.
                    isValid = !(Regex.IsMatch((txt_textBox.Text + e.Text), @"[^a-zA-Z]+$"));
                    break;
                case Validation.Custom:
                    // An empty or null Expression leaves isValid true, so Custom then behaves like
                    // None.
                    if(!string.IsNullOrEmpty(Expression))
                    {
                        // The text is refused when it matches Expression. Expression therefore
                        // describes content that is not allowed, not content that is. It is
                        // compiled on every keystroke, so an invalid pattern throws from this
                        // handler.
                        isValid = !(Regex.IsMatch((txt_textBox.Text + e.Text), Expression));
                    }
                    break;
                case Validation.Byte:
                    // The whole text must be a number from 0 to 255, with up to three digits. For
                    // example, "25" followed by "5" passes, "25" followed by "6" is refused, and
                    // "0" followed by "07" gives "007", which passes.
                    isValid = Regex.IsMatch(text, @"^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$");
                    break;
                case Validation.None:
                    isValid = true;
                    break;
                default:
                    isValid = true;
                    break;
            }

            // Marking the event handled stops the TextBox from inserting the text. Nothing here
            // changes IsValid or the border.
            if (!isValid)
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// Pasted text is checked the same way as typed text, on the value the box would hold after
        /// the paste. CancelCommand then aborts the whole paste, never just part of it.
        /// </summary>
        private void txt_textBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as TextBox;
            var text = string.Empty;

            // When there is a selection, the candidate text is built by substituting the pasted
            // text for it. With no selection, the pasted text is inserted at the caret.
            if (!string.IsNullOrEmpty(textBox.SelectedText))
            {
                // Windows line breaks are removed before the check, so a multi-line clipboard
                // value is checked as a single line. The clipboard is read as Unicode text; data
                // without Unicode text is checked as an empty paste.
                text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, (e.SourceDataObject.GetData(DataFormats.UnicodeText) as string ?? string.Empty).Replace( "\r\n", string.Empty));
            }
            else
            {
                text = textBox.Text.Insert(textBox.CaretIndex, (e.SourceDataObject.GetData(DataFormats.UnicodeText) as string ?? string.Empty).Replace("\r\n", string.Empty));
            }
            var isValid = true;
            switch (ValidationType)
            {
                case Validation.Binary:
                    // This is the same rule as for typing. Because the pasted text is added to the
                    // current text, a paste into an empty box is checked on the pasted text alone.
                    isValid = Regex.IsMatch(text, @"^[0-1]+$");
                    break;
                case Validation.Hex:
                    isValid = !Regex.IsMatch(text, @"[^0-9A-Fa-f]{1,}");
                    break;
                case Validation.Double:
                    if(AllowNegative)
                    {
                        isValid = Regex.IsMatch(text, @"^-?[0-9]+[.]?[0-9]{0," + DecimalPoints.ToString() + "}$");
                    }
                    else
                    {
                        isValid = Regex.IsMatch(text, @"^[0-9]+[.]?[0-9]{0," + DecimalPoints.ToString() + "}$");
                    }
                    break;
                case Validation.Integer:
                    if(AllowNegative)
                    {
                        // Unlike the typing rule, at least one digit is required here, so pasting
                        // a lone "-" is refused.
                        isValid = Regex.IsMatch(text, @"^-?[0-9]+$");
                    }
                    else
                    {
                        // Anchored at both ends, so every pasted character must be a digit.
                        isValid = Regex.IsMatch(text, @"^[0-9]+$");
                    }
                    break;
                case Validation.Characters:
                    isValid = !Regex.IsMatch(text, @"[^a-zA-Z]+$");
                    break;
                case Validation.Custom:
                    if (!string.IsNullOrEmpty(Expression))
                    {
                        // As with typing, a match with Expression refuses the paste.
                        isValid = !Regex.IsMatch(text, Expression);
                    }
                    break;
                case Validation.Byte:
                    // The whole result must still be between 0 and 255. Pasting "5" onto "25"
                    // passes, and pasting "56" onto "2" is refused.
                    isValid = Regex.IsMatch(text, @"^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$");
                    break;
                case Validation.None:
                    isValid = true;
                    break;
                default:
                    isValid = true;
                    break;
            }
            if (!isValid)
            {
                e.CancelCommand();
            }
        }
        #endregion
    }
}
