/*
 * Hosts a labeled slider paired with a numeric edit box, and exposes its layout, styling and
 * limits as dependency properties that the inner grid binds to through its DataContext. Typed text
 * is screened three times: each typed chunk, each paste, and then the whole text on every change.
 * The last check tests the text against MinVal, MaxVal and Step, then either marks the box with a
 * red border or copies the text into SliderValue. A change to SliderValue raises OnValueChanged
 * with the previous and new numbers, and slider_ValueChanged copies SliderValue back into
 * TextBoxContent. TextBoxStyleReadOnly swaps the edit box for a plain text block, and outside the
 * validity check any text that does not parse is read as 0.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ML
{
    /// <summary>
    /// Interaction logic for MLHorizontalSlider.xaml
    /// </summary>
    public partial class MLHorizontalSlider : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Result of the last full-text check in TextBox_OnTextChanged. It starts true, so key
        /// presses are reported before any text has changed, and while it is false TextBox_KeyDown
        /// raises nothing.
        /// </summary>
        private bool isValid = true;
        /// <summary>
        /// Parsed copies of MaxVal, MinVal and Step, refreshed only in TextBox_OnTextChanged; a
        /// string that fails to parse leaves 0. UserControl_Loaded reads the first two.
        /// </summary>
        private double maxVal_;
        private double minVal_;
        private double step_;
        /// <summary>
        /// TextBoxContent as it stood at the end of the last text change, valid or not.
        /// OnDependencyChanged reads it as the previous value, so it must move on only after
        /// SliderValue has been assigned.
        /// </summary>
        private string oldValue = "0";

        public MLHorizontalSlider()
        {
            InitializeComponent();
            // The DataContext goes on the inner grid rather than on the control, so the grid's
            // bindings resolve against these properties while the control itself keeps the
            // DataContext it inherits from its host.
            grdMLHorizontalSlider.DataContext = this;
        }

        public string LabelContent
        {
            get => (string) GetValue(LabelContentProperty);
            set => SetValue(LabelContentProperty, value);
        }

        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.Register("LabelContent", typeof(string), typeof(MLHorizontalSlider));

        public string LabelWidth
        {
            get => (string)GetValue(LabelWidthProperty);
            set => SetValue(LabelWidthProperty, value);
        }

        public static readonly DependencyProperty LabelWidthProperty =
            DependencyProperty.Register("LabelWidth", typeof(string), typeof(MLHorizontalSlider));

        public string LabelHeight
        {
            get => (string)GetValue(LabelHeightProperty);
            set => SetValue(LabelHeightProperty, value);
        }

        public static readonly DependencyProperty LabelHeightProperty =
            DependencyProperty.Register("LabelHeight", typeof(string), typeof(MLHorizontalSlider));

        public Brush LabelForeground
        {
            get => (Brush) GetValue(LabelForegroundProperty);
            set => SetValue(LabelForegroundProperty, value);
        }

        public static readonly DependencyProperty LabelForegroundProperty =
            DependencyProperty.Register("LabelForeground", typeof(Brush), typeof(MLHorizontalSlider),
                new PropertyMetadata {DefaultValue = Brushes.White});

        public string LabelFontSize
        {
            get => (string)GetValue(LabelFontSizeProperty);
            set => SetValue(LabelFontSizeProperty, value);
        }

        public static readonly DependencyProperty LabelFontSizeProperty =
            DependencyProperty.Register("LabelFontSize", typeof(string), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = "10" });

        public FontWeight LabelFontWeight
        {
            get => (FontWeight) GetValue(LabelFontWeightProperty);
            set => SetValue(LabelFontWeightProperty, value);
        }

        public static readonly DependencyProperty LabelFontWeightProperty =
            DependencyProperty.Register("LabelFontWeight", typeof(FontWeight), typeof(MLHorizontalSlider),
                new PropertyMetadata
                {
                    DefaultValue = FontWeights.Normal,
                });

        public bool SliderIsSnapToTickEnabled
        {
            get => (bool) GetValue(SliderIsSnapToTickEnabledProperty);
            set => SetValue(SliderIsSnapToTickEnabledProperty, value);
        }

        public static readonly DependencyProperty SliderIsSnapToTickEnabledProperty =
            DependencyProperty.Register("SliderIsSnapToTickEnabled", typeof(bool), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = true });

        /// <summary>
        /// Numeric value kept as text, default "0". TextBox_OnTextChanged writes it only when the
        /// text is valid, and each real change runs OnDependencyChanged, which raises
        /// OnValueChanged; assigning an equal string runs no callback.
        /// </summary>
        public string SliderValue
        {
            get => (string) GetValue(SliderValueProperty);
            set => SetValue(SliderValueProperty, value);
        }

        public static readonly DependencyProperty SliderValueProperty =
            DependencyProperty.Register("SliderValue", typeof(string), typeof(MLHorizontalSlider),
                new PropertyMetadata("0",OnDependencyChangeWrapper));

        /// <summary>
        /// Shared change callback for SliderValue and TextBoxStyleReadOnly. It forwards to the
        /// instance, which tells the two apart by property name.
        /// </summary>
        private static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MLHorizontalSlider).OnDependencyChanged(e);
        }

        private void OnDependencyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "SliderValue")
            {
                // previousValue comes from oldValue, not from e.OldValue, so it is the edit box
                // text before the current edit, and a string that fails to parse gives 0. After
                // typing "-" and then "-5", with MinVal allowing -5, oldValue is "-" and the event
                // reports 0 to -5.
                double.TryParse(oldValue, out var previousValue);
                double.TryParse(SliderValue, out var newValue);
                OnValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(previousValue, newValue));
            }
            else if (e.Property.Name == "TextBoxStyleReadOnly")
            {
                // Read-only style hides the edit box and shows the text block with its border; the
                // else branch reverses this and restores a white box with black text. The callback
                // runs only on a change, so the default false does not by itself apply the
                // editable look.
                if ((bool)e.NewValue)
                {
                    textBox.Background = Brushes.Transparent;
                    textBox.Foreground = Brushes.White;
                    textBox.Visibility = Visibility.Hidden;
                    txtblock.Visibility = Visibility.Visible;
                    bordertxtblock.Visibility = Visibility.Visible;

                }
                else
                {
                    textBox.Visibility = Visibility.Visible;
                    txtblock.Visibility = Visibility.Hidden;
                    bordertxtblock.Visibility = Visibility.Hidden;
                    textBox.Background = Brushes.White;
                    textBox.Foreground = Brushes.Black;
                }
            }
        }
        public bool ShowTextValue
        {
            get => (bool) GetValue(ShowTextValueProperty);
            set => SetValue(ShowTextValueProperty, value);
        }

        public static readonly DependencyProperty SliderWidthProperty =
            DependencyProperty.Register("SliderWidth", typeof(string), typeof(MLHorizontalSlider));

        /// <summary>
        /// Numeric view of SliderValue in which text that does not parse reads as 0. The setter
        /// formats with the current culture, matching the culture-dependent parse in the getter,
        /// and goes through SliderValue, so it raises OnValueChanged like any other change.
        /// </summary>
        public double ValueAsDouble
        {
            get
            {
                double.TryParse(SliderValue, out var result);
                return result;
            }
            set => SliderValue = Convert.ToString(value);
        }

        public static readonly DependencyProperty ShowTextValueProperty =
            DependencyProperty.Register("ShowTextValue", typeof(bool), typeof(MLHorizontalSlider));

        public string SliderWidth
        {
            get => (string)GetValue(SliderWidthProperty);
            set => SetValue(SliderWidthProperty, value);
        }

        public string SliderHeight
        {
            get => (string)GetValue(SliderHeightProperty);
            set => SetValue(SliderHeightProperty, value);
        }

        public static readonly DependencyProperty SliderHeightProperty =
            DependencyProperty.Register("SliderHeight", typeof(string), typeof(MLHorizontalSlider));

        /// <summary>
        /// Limits and step are held as strings and parsed by TextBox_OnTextChanged on every change,
        /// so a new limit takes effect at the next edit. The defaults are 0 to 10 in steps of 1.
        /// </summary>
        public string MinVal
        {
            get => (string)GetValue(MinValProperty);
            set => SetValue(MinValProperty, value);
        }

        public static readonly DependencyProperty MinValProperty =
            DependencyProperty.Register("MinVal", typeof(string), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = "0" });

        public string MaxVal
        {
            get => (string)GetValue(MaxValProperty);
            set => SetValue(MaxValProperty, value);
        }
         
        public static readonly DependencyProperty MaxValProperty =
            DependencyProperty.Register("MaxVal", typeof(string), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = "10" });

        /// <summary>
        /// Has no default; UserControl_Loaded fills it from the parsed limits.
        /// </summary>
        public string MidVal
        {
            get => (string)GetValue(MidValProperty);
            set => SetValue(MidValProperty, value);
        }

        public static readonly DependencyProperty MidValProperty =
            DependencyProperty.Register("MidVal", typeof(string), typeof(MLHorizontalSlider));

        public string Step
        {
            get => (string)GetValue(StepProperty);
            set => SetValue(StepProperty, value);
        }

        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step", typeof(string), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = "1" });

        public TextWrapping TextBoxWrapping
        {
            get => (TextWrapping)GetValue(TextBoxWrappingProperty);
            set => SetValue(TextBoxWrappingProperty, value);
        }

        public static readonly DependencyProperty TextBoxWrappingProperty =
            DependencyProperty.Register("TextBoxWrapping", typeof(TextWrapping), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = TextWrapping.NoWrap });

        /// <summary>
        /// Text the handlers treat as the edit box contents, default "0". TextBox_OnTextChanged
        /// validates it, and slider_ValueChanged overwrites it from SliderValue.
        /// </summary>
        public string TextBoxContent
        {
            get => (string) GetValue(TextBoxContentProperty);
            set => SetValue(TextBoxContentProperty, value);
        }

        public static readonly DependencyProperty TextBoxContentProperty =
            DependencyProperty.Register("TextBoxContent", typeof(string), typeof(MLHorizontalSlider),
                new PropertyMetadata {DefaultValue = "0" });

        public string TextBoxWidth
        {
            get => (string)GetValue(TextBoxWidthProperty);
            set => SetValue(TextBoxWidthProperty, value);
        }

        public static readonly DependencyProperty TextBoxWidthProperty =
            DependencyProperty.Register("TextBoxWidth", typeof(string), typeof(MLHorizontalSlider));

        public string TextBoxHeight
        {
            get => (string)GetValue(TextBoxHeightProperty);
            set => SetValue(TextBoxHeightProperty, value);
        }

        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(string), typeof(MLHorizontalSlider));

        public TextAlignment TextBoxCaretAlignment
        {
            get => (TextAlignment) GetValue(TextBoxCaretAlignmentProperty);
            set => SetValue(TextBoxCaretAlignmentProperty, value);
        }

        public static readonly DependencyProperty TextBoxCaretAlignmentProperty =
            DependencyProperty.Register("TextBoxCaretAlignment", typeof(TextAlignment), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = TextAlignment.Center });

        public bool TextBoxIsReadOnly
        {
            get => (bool) GetValue(TextBoxIsReadOnlyProperty);
            set => SetValue(TextBoxIsReadOnlyProperty, value);
        }

        public static readonly DependencyProperty TextBoxIsReadOnlyProperty =
            DependencyProperty.Register("TextBoxIsReadOnly", typeof(bool), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = false });

        public bool TextBoxStyleReadOnly
        {
            get => (bool)GetValue(TextBoxStyleReadOnlyProperty);
            set => SetValue(TextBoxStyleReadOnlyProperty, value);
        }

        public static readonly DependencyProperty TextBoxStyleReadOnlyProperty =
            DependencyProperty.Register("TextBoxStyleReadOnly", typeof(bool), typeof(MLHorizontalSlider),
                new PropertyMetadata(false, OnDependencyChangeWrapper));

        public Brush TextBoxBorderBrush
        {
            get => (Brush) GetValue(TextBoxBorderBrushProperty);
            set => SetValue(TextBoxBorderBrushProperty, value);
        }

        /// <summary>
        /// The defaults Transparent and 1 are what the box falls back to when TextBox_OnTextChanged
        /// clears its invalid marking.
        /// </summary>
        public static readonly DependencyProperty TextBoxBorderBrushProperty =
            DependencyProperty.Register("TextBoxBorderBrush", typeof(Brush), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = Brushes.Transparent });

        public Thickness TextBoxBorderThickness
        {
            get => (Thickness) GetValue(TextBoxBorderThicknessProperty);
            set => SetValue(TextBoxBorderThicknessProperty, value);
        }

        public static readonly DependencyProperty TextBoxBorderThicknessProperty =
            DependencyProperty.Register("TextBoxBorderThickness", typeof(Thickness), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = new Thickness(1) });

        public string Unit
        {
            get => (string) GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(MLHorizontalSlider));

        public Brush UnitLabelForeground
        {
            get => (Brush) GetValue(UnitLabelForegroundProperty);
            set => SetValue(UnitLabelForegroundProperty, value);
        }

        public static readonly DependencyProperty UnitLabelForegroundProperty =
            DependencyProperty.Register("UnitLabelForeground", typeof(Brush), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = Brushes.White });

        public string UnitFontSize
        {
            get => (string) GetValue(UnitFontSizeProperty);
            set => SetValue(UnitFontSizeProperty, value);
        }

        public static readonly DependencyProperty UnitFontSizeProperty =
            DependencyProperty.Register("UnitFontSize", typeof(string), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = "10" });

        public FontWeight UnitFontWeight
        {
            get => (FontWeight) GetValue(UnitFontWeightProperty);
            set => SetValue(UnitFontWeightProperty, value);
        }

        public static readonly DependencyProperty UnitFontWeightProperty =
            DependencyProperty.Register("UnitFontWeight", typeof(FontWeight), typeof(MLHorizontalSlider),
                new PropertyMetadata { DefaultValue = FontWeights.Normal });

        #region TextBoxEvents

        /// <summary>
        /// Raised from TextBox_KeyDown with the parsed content as its third argument.
        /// </summary>
        public event TextKeyDownEvent OnTextKeyDownEvent;

        public delegate void TextKeyDownEvent(object sender, KeyEventArgs e, double Value);

        /// <summary>
        /// Passes the current TextBoxContent as a number only while the last full-text check
        /// passed; the key itself is not inspected. For an empty box or a lone "-", nothing is
        /// raised.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (isValid)
            {
                double.TryParse(TextBoxContent, out var result);
                OnTextKeyDownEvent?.Invoke(sender, e, result);
            }
        }


        /// <summary>
        /// Because single chunks are tested, "1e5" cannot be typed: "e" alone does not parse and is
        /// blocked, while a pasted "1e5" parses and is accepted by TextBox_Pasting.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            double result = 0;
            // Each typed chunk is checked on its own. It passes only if it is "-", the decimal
            // separator or parses as a double. The full text is checked in TextBox_OnTextChanged.
            e.Handled = !e.Text.Equals("-") && !e.Text.Equals(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                        && !double.TryParse(e.Text, out result);
        }

        public event DataObjectPastingEventHandler OnPaste;


        /// <summary>
        /// Checks only the pasted string, not the text it will form. Anything that is not a string,
        /// or a string other than "-" that does not parse, is cancelled. Pasting "5" beside an
        /// existing "5" passes here, and TextBox_OnTextChanged then judges "55", which fails the
        /// default range of 0 to 10.
        /// </summary>
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var input = (string) e.DataObject.GetData(typeof(string));
                double result = 0;
                if (input.Equals("-") || double.TryParse(input, out result))
                    return;
            }

            e.CancelCommand();
        }

        public event TextChangedEventHandler OnTextChanged;

        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text and a lone "-" count as unfinished input: they are marked invalid without
            // parsing, and SliderValue keeps its last value.
            if (TextBoxContent.Equals("-") || TextBoxContent.Equals(string.Empty))
            {
                isValid = false;
            }
            else
            {
                var parsed = double.TryParse(TextBoxContent, out var input);

                // Limits are re-read on each change. A limit that fails to parse becomes 0, so an
                // unparsable MaxVal rejects every positive value.
                double.TryParse(MinVal, out minVal_);
                double.TryParse(MaxVal, out maxVal_);
                double.TryParse(Step, out step_);

                // Text that does not parse, such as "1-" or a lone separator, is invalid. The step
                // rule measures multiples from zero, not from MinVal, within a small tolerance for
                // fractional steps. With Step "2" and MinVal "1", the values 2 and 4 pass and 3
                // fails. A Step of "0" makes the remainder NaN, so every value fails.
                isValid = parsed
                          && input >= minVal_
                          && input <= maxVal_
                          && Math.Abs(Math.IEEERemainder(input, step_)) <= Math.Abs(step_) * 1e-9;
            }

            // Invalid text gets a red border twice the default thickness and leaves SliderValue
            // untouched, so it keeps its last good value.
            if (!isValid)
            {
                TextBoxBorderBrush = Brushes.Red;
                TextBoxBorderThickness = new Thickness(2);
            }
            else
            {
                // ClearValue drops the local values rather than setting new ones, so the
                // registered defaults apply again unless a style supplies one. Any local value the
                // host set on these two properties is removed as well.
                ClearValue(TextBoxBorderBrushProperty);
                ClearValue(TextBoxBorderThicknessProperty);
                // Assigned before OnTextChanged fires and before oldValue moves on, so
                // OnValueChanged sees the text from before this edit as its previous value.
                SliderValue = TextBoxContent;
            }

            OnTextChanged?.Invoke(sender, e);
            oldValue = TextBoxContent;
        }

        #endregion

        #region SliderEvents

        public event SliderPreviewMouseUpEvent OnSliderPreviewMouseUp;

        public delegate void SliderPreviewMouseUpEvent(object sender, MouseButtonEventArgs e, double Value);

        /// <summary>
        /// Reports the edit box content rather than anything read from the slider, with 0 for text
        /// that does not parse.
        /// </summary>
        private void slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            double.TryParse(TextBoxContent, out var result);
            OnSliderPreviewMouseUp?.Invoke(sender, e, result);
        }

        /// <summary>
        /// Raised from OnDependencyChanged whenever SliderValue changes, with both values parsed as
        /// described there.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> OnValueChanged;

        /// <summary>
        /// Ignores the numbers carried by e and copies SliderValue as text into TextBoxContent.
        /// </summary>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TextBoxContent = SliderValue;
        }

        #endregion

        #region event

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name. The dependency properties here notify their
        /// bindings through the property system without it.
        /// </summary>
        private void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // minVal_ and maxVal_ are filled only by TextBox_OnTextChanged, so this uses whatever
            // limits the last text change parsed. If none has run yet, both are 0 and MidVal
            // becomes "0"; with limits 0 and 10 parsed, it becomes "5". ToString formats with the
            // current culture.
            MidVal = ((maxVal_ + minVal_) / 2).ToString();
        }
    }
}
