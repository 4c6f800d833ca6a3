/*
 * Provides a vertical slider control with a text box for typing its value, holding the value,
 * bounds, step and layout settings as string dependency properties so the XAML can bind to them.
 * Typed or pasted text is first filtered to integers and "-", then checked against MinVal, MaxVal
 * and Step. Only valid text is copied into SliderValue, whose change callback raises
 * OnValueChanged with the old and new values as doubles. Slider movement copies SliderValue back
 * into TextBoxContent. The parsed bounds are cached in fields by the text handler and reused when
 * the control loads to compute MidVal.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ML {
    public partial class MLVerticalSlider : UserControl, INotifyPropertyChanged {
        /// <summary>
        /// Thrown by the text handler when Step parses to zero or is larger than MaxVal minus
        /// MinVal.
        /// </summary>
        public class InvalidRangeException : Exception {
            public InvalidRangeException() { }
        }

        /// <summary>
        /// The bounds are kept as strings; the text handler parses them with int.TryParse, so text
        /// that does not parse counts as 0.
        /// </summary>
        public static readonly DependencyProperty MaxValProperty =
            DependencyProperty.Register("MaxVal", typeof(string), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = "10" });

        public static readonly DependencyProperty MidValProperty =
            DependencyProperty.Register("MidVal", typeof(string), typeof(MLVerticalSlider));

        public static readonly DependencyProperty MinValProperty =
            DependencyProperty.Register("MinVal", typeof(string), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = "0" });

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(MLVerticalSlider));

        public static readonly DependencyProperty SliderWidthProperty =
            DependencyProperty.Register("SliderWidth", typeof(string), typeof(MLVerticalSlider));

        public static readonly DependencyProperty ShowTextValueProperty =
            DependencyProperty.Register("ShowTextValue", typeof(bool), typeof(MLVerticalSlider));

        public static readonly DependencyProperty SliderHeightProperty =
            DependencyProperty.Register("SliderHeight", typeof(string), typeof(MLVerticalSlider));

        public static readonly DependencyProperty SliderIsSnapToTickEnabledProperty =
            DependencyProperty.Register("SliderIsSnapToTickEnabled", typeof(bool), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = true });

        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step", typeof(string), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = "1" });

        /// <summary>
        /// The "0" default matches the starting oldValue, so the first change reports 0 as its old
        /// value.
        /// </summary>
        public static readonly DependencyProperty SliderValueProperty =
            DependencyProperty.Register("SliderValue", typeof(string), typeof(MLVerticalSlider), new PropertyMetadata("0", new PropertyChangedCallback(OnDependencyChangeWrapper)));

        public static readonly DependencyProperty TextBoxContentProperty =
            DependencyProperty.Register("TextBoxContent", typeof(string), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = "0" });

        public static readonly DependencyProperty TextBoxCaretAlignmentProperty =
            DependencyProperty.Register("TextBoxCaretAlignment", typeof(TextAlignment), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = TextAlignment.Left });

        public static readonly DependencyProperty TextBoxBorderBrushProperty =
            DependencyProperty.Register("TextBoxBorderBrush", typeof(Brush), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = Brushes.Transparent });

        public static readonly DependencyProperty TextBoxBorderThicknessProperty =
            DependencyProperty.Register("TextBoxBorderThickness", typeof(Thickness), typeof(MLVerticalSlider), new PropertyMetadata() { DefaultValue = new Thickness(1) });

        public string MaxVal {
            get => (string) GetValue(MaxValProperty); set => SetValue(MaxValProperty, value);
        }
        public string MidVal {
            get => (string) GetValue(MidValProperty); set => SetValue(MidValProperty, value);
        }

        public string MinVal {
            get => (string) GetValue(MinValProperty); set => SetValue(MinValProperty, value);
        }

        public string Title {
            get => (string) GetValue(TitleProperty); set => SetValue(TitleProperty, value);
        }

        public string SliderWidth {
            get => (string) GetValue(SliderWidthProperty); set => SetValue(SliderWidthProperty, value);
        }
        
        public bool ShowTextValue {
            get => (bool) GetValue(ShowTextValueProperty); set => SetValue(ShowTextValueProperty, value);
        }

        public string SliderHeight {
            get => (string) GetValue(SliderHeightProperty); set => SetValue(SliderHeightProperty, value);
        }

        public bool SliderIsSnapToTickEnabled {
            get => (bool) GetValue(SliderIsSnapToTickEnabledProperty); set => SetValue(SliderIsSnapToTickEnabledProperty, value);
        }

        public string Step {
            get => (string) GetValue(StepProperty); set => SetValue(StepProperty, value);
        }

        public string SliderValue {
            get => (string) GetValue(SliderValueProperty);
            set => SetValue(SliderValueProperty, value);
        }

        /// <summary>
        /// Property change callbacks must be static, so this forwards the change to the instance
        /// that raised it.
        /// </summary>
        static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as MLVerticalSlider).OnDependencyChanged(e);

        /// <summary>
        /// Holds the previous SliderValue so OnValueChanged can report it; a null or empty value is
        /// reported as 0.0.
        /// </summary>
        private string oldValue = "0";
        void OnDependencyChanged(DependencyPropertyChangedEventArgs e) {
            if (e.Property.Name == "SliderValue") {
                OnValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(string.IsNullOrEmpty(oldValue) ? 0.0 : Convert.ToDouble(oldValue), Convert.ToDouble(SliderValue)));            
                oldValue = SliderValue;
            }
        }

        /// <summary>
        /// A failed parse leaves v at 0, so non-numeric text reads as 0. The setter goes through
        /// SliderValue, so it also raises OnValueChanged.
        /// </summary>
        public double ValueAsDouble {
            get {
                double.TryParse(SliderValue, out double v);
                return v;
            }
            set {
                SliderValue = Convert.ToString(value);
            }
        }

        public string TextBoxContent {
            get => (string) GetValue(TextBoxContentProperty); set => SetValue(TextBoxContentProperty, value);
        }
        public TextAlignment TextBoxCaretAlignment {
            get => (TextAlignment) GetValue(TextBoxCaretAlignmentProperty); set => SetValue(TextBoxCaretAlignmentProperty, value);
        }
        public Brush TextBoxBorderBrush {
            get => (Brush) GetValue(TextBoxBorderBrushProperty); set => SetValue(TextBoxBorderBrushProperty, value);
        }
        public Thickness TextBoxBorderThickness {
            get => (Thickness) GetValue(TextBoxBorderThicknessProperty); set => SetValue(TextBoxBorderThicknessProperty, value);
        }

        /// <summary>
        /// True from construction until the first text change, and afterwards reflects the most
        /// recent check.
        /// </summary>
        public bool IsValid => isValid_;

        /// <summary>
        /// Cached by the last text change. Until one happens all three are 0.
        /// </summary>
        int maxVal_;
        int minVal_;
        int step_;
        bool isValid_;

        public MLVerticalSlider() {
            InitializeComponent();
            // Bindings inside main_grid use this control's properties, while the control's own
            // DataContext is left to its host.
            main_grid.DataContext = this;
            isValid_ = true;
        }

        private void tap_value_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // Blocks each typed piece of text unless it is "-" or an integer. A "-" is allowed at
            // any position, so "5-" gets through here and then fails validation.
            e.Handled = !e.Text.Equals("-") && !int.TryParse(e.Text, out _);
        }

        private void tap_value_Pasting(object sender, DataObjectPastingEventArgs e) {
            // Non-string clipboard data and strings that are neither "-" nor an integer cancel the
            // paste. For example, "12" pastes and "1.5" does not.
            if (e.DataObject.GetDataPresent(typeof(String))) {
                string clipText = (string) (e.DataObject.GetData(typeof(String)));
                if (clipText.Equals("-") || int.TryParse(clipText, out _)) {
                    return;
                }
            }
            e.CancelCommand();
        }

        /// <summary>
        /// Passes the parsed integer, or 0 when the text did not parse.
        /// </summary>
        public event Action<object, int> OnTextChanged;

        private void tap_value_TextChanged(object sender, TextChangedEventArgs e) {
            bool parsed = int.TryParse(TextBoxContent, out int input);
            // The bounds are parsed again on every change, so later changes to MaxVal, MinVal or
            // Step take effect. Bounds given in the wrong order always throw: with Min 5, Max 3
            // and Step 1, 1 > -2.
            int.TryParse(MaxVal, out maxVal_);
            int.TryParse(MinVal, out minVal_);
            int.TryParse(Step, out step_);
            if (step_ == 0 || step_ > (maxVal_ - minVal_)) {
                // Thrown before isValid_ or the border is updated, so both keep their previous
                // state.
                throw new InvalidRangeException();
            }
            // "-" alone or an empty box is incomplete input. Otherwise the value must parse, lie in
            // range and be a multiple of Step counted from zero: with Min 1, Max 9 and Step 2, 4 is
            // valid and 3 is not.
            if (TextBoxContent.Equals("-") || TextBoxContent.Equals(string.Empty)) {
                isValid_ = false;
            } else {
                isValid_ = parsed && (input >= minVal_) && (input <= maxVal_) && (input % step_ == 0);
            }
            if (!isValid_) {
                // Invalid text sets a local red, 2-unit-thick border. Valid text clears those
                // local values, which brings back the Transparent brush and thickness 1 from the
                // defaults.
                TextBoxBorderBrush = Brushes.Red;
                TextBoxBorderThickness = new Thickness(2);
            } else {
                ClearValue(TextBoxBorderBrushProperty);
                ClearValue(TextBoxBorderThicknessProperty);
                // This is the only path from typed text to SliderValue, so only valid text
                // triggers OnValueChanged.
                SliderValue = TextBoxContent;
            }
            // Raised even for invalid text. input is 0 when the text does not parse.
            OnTextChanged?.Invoke(this, input);
        }

        public event RoutedPropertyChangedEventHandler<double> OnValueChanged;

        private void tap_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // This reads SliderValue rather than e.NewValue, so the text box shows whatever
            // SliderValue holds when the event fires.
            TextBoxContent = SliderValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // Integer division of the cached bounds: Min 1 and Max 9 give "5", and Min 0 and Max 5
            // give "2". If no text change has run yet, both bounds are 0 and MidVal becomes "0".
            MidVal = ((maxVal_ + minVal_) / 2).ToString();
        }
    }
}
