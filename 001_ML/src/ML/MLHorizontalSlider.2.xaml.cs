using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;


namespace ML
{
    /// <summary>
    /// Interaction logic for MLHorizontalSlider.xaml
    /// </summary>
    public partial class MLHorizontalSlider : UserControl,INotifyPropertyChanged
    {
        #region Private Declarations
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #region Private Variables


        /// <summary>
        /// Most size and font properties are held as strings, and the XAML bindings convert them to
        /// the numeric types of Width, Height and FontSize.
        /// </summary>
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.Register("LabelContent", typeof(string), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty LabelWidthProperty =
            DependencyProperty.Register("LabelWidth", typeof(string), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty LabelHeightProperty =
            DependencyProperty.Register("LabelHeight", typeof(string), typeof(MLHorizontalSlider));

        /// <summary>
        /// No default is set; the XAML falls back to SystemColors.ControlTextBrush while this is
        /// null.
        /// </summary>
        public static readonly DependencyProperty LabelForegroundProperty =
            DependencyProperty.Register("LabelForeground", typeof(Brush), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty LabelFontSizeProperty =
            DependencyProperty.Register("LabelFontSize", typeof(string), typeof(MLHorizontalSlider), new PropertyMetadata() {DefaultValue="10" });

        public static readonly DependencyProperty LabelFontWeightProperty =
            DependencyProperty.Register("LabelFontWeight", typeof(FontWeight), typeof(MLHorizontalSlider), new PropertyMetadata() { DefaultValue = FontWeights.Normal });
        public static readonly DependencyProperty SliderIsSnapToTickEnabledProperty =
            DependencyProperty.Register("SliderIsSnapToTickEnabled", typeof(bool), typeof(MLHorizontalSlider), new PropertyMetadata() { DefaultValue = true});
        /// <summary>
        /// Bound TwoWay to Slider.Value, which is a double, so slider moves arrive here as text.
        /// Every change runs OnDependencyChangeWrapper.
        /// </summary>
        public static readonly DependencyProperty SliderValueProperty =
            DependencyProperty.Register("SliderValue", typeof(string), typeof(MLHorizontalSlider), new PropertyMetadata("0", OnDependencyChangeWrapper));
        public static readonly DependencyProperty SliderWidthProperty =
            DependencyProperty.Register("SliderWidth", typeof(string), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty ShowTextValueProperty =
            DependencyProperty.Register("ShowTextValue", typeof(bool), typeof(MLHorizontalSlider));
        

        public static readonly DependencyProperty SliderHeightProperty =
            DependencyProperty.Register("SliderHeight", typeof(string), typeof(MLHorizontalSlider));

        /// <summary>
        /// MinVal, MaxVal and Step feed the slider as numbers. Typed text is checked against them
        /// as whole numbers, and text that does not parse as an integer counts as 0 in that check.
        /// </summary>
        public static readonly DependencyProperty MinValProperty =
            DependencyProperty.Register("MinVal", typeof(string), typeof(MLHorizontalSlider), new PropertyMetadata() {DefaultValue="0"});
        public static readonly DependencyProperty MaxVallProperty =
            DependencyProperty.Register("MaxVal", typeof(string), typeof(MLHorizontalSlider), new PropertyMetadata() {DefaultValue = "10" });

        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step", typeof(string), typeof(MLHorizontalSlider), new PropertyMetadata() {DefaultValue = "1" });


        public static readonly DependencyProperty TextBoxWrappingProperty =
            DependencyProperty.Register("TextBoxWrapping", typeof(TextWrapping), typeof(MLHorizontalSlider), new PropertyMetadata() { DefaultValue = TextWrapping.NoWrap });
        public static readonly DependencyProperty TextBoxContentProperty =
            DependencyProperty.Register("TextBoxContent", typeof(string), typeof(MLHorizontalSlider), new PropertyMetadata() {DefaultValue = "0" });

        public static readonly DependencyProperty TextBoxWidthProperty =
            DependencyProperty.Register("TextBoxWidth", typeof(string), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(string), typeof(MLHorizontalSlider));
        
        public static readonly DependencyProperty TextBoxCaretAlignmentProperty =
            DependencyProperty.Register("TextBoxCaretAlignment", typeof(HorizontalAlignment), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty TextBoxIsReadOnlyProperty =
            DependencyProperty.Register("TextBoxIsReadOnly", typeof(bool), typeof(MLHorizontalSlider), new PropertyMetadata() {DefaultValue = false });

        /// <summary>
        /// Transparent border of thickness 1 by default. Invalid text switches it to red with
        /// thickness 2.
        /// </summary>
        public static readonly DependencyProperty TextBoxBorderBrushProperty =
            DependencyProperty.Register("TextBoxBorderBrush", typeof(Brush), typeof(MLHorizontalSlider), new PropertyMetadata() { DefaultValue = Brushes.Transparent});

        public static readonly DependencyProperty TextBoxBorderThicknessProperty =
            DependencyProperty.Register("TextBoxBorderThickness", typeof(Thickness), typeof(MLHorizontalSlider), new PropertyMetadata() { DefaultValue = new Thickness(1)});

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty UnitLabelForegroundProperty =
            DependencyProperty.Register("UnitLabelForeground", typeof(Brush), typeof(MLHorizontalSlider));

        public static readonly DependencyProperty UnitFontSizeProperty =
            DependencyProperty.Register("UnitFontSize", typeof(string), typeof(MLHorizontalSlider), new PropertyMetadata() { DefaultValue = "10" });

        public static readonly DependencyProperty UnitFontWeightProperty =
            DependencyProperty.Register("UnitFontWeight", typeof(FontWeight), typeof(MLHorizontalSlider), new PropertyMetadata() { DefaultValue = FontWeights.Normal });
       
        #endregion Private Variables
        /// <summary>
        /// isValid holds the result of the last text check and gates OnTextKeyDownEvent. oldValue
        /// holds the last text seen and becomes the old value in OnValueChanged.
        /// </summary>
        bool isValid = true;
        string oldValue = "0";
        #endregion

        #region Public Declarations

        #region Public Properties

        #region Public Properties for Label

        /// <summary>
        /// To handle DependencyProperty registered in underlying items
        /// </summary>
        public string LabelContent
        {
            get
            {
               return (string)this.GetValue(LabelContentProperty);                
            }
            set
            {
                SetValue(LabelContentProperty, value);
            }
        }

      

        /// <summary>
        /// Property Label Width
        /// </summary>
        public string LabelWidth
        {
            get
            {
                return (string)this.GetValue(LabelWidthProperty);
            }
            set
            {
                SetValue(LabelWidthProperty, value);
            }
        }

        
        /// <summary>
        /// Property Label Height
        /// </summary>
        public string LabelHeight
        {
            get
            {
                return (string)this.GetValue(LabelHeightProperty);
            }
            set
            {
                SetValue(LabelHeightProperty, value);
            }
        }

        /// <summary>
        /// Property Label Foreground Color
        /// </summary>
        public Brush LabelForeground
        {
            get
            {
                return (Brush)this.GetValue(LabelForegroundProperty);
            }
            set
            {
                SetValue(LabelForegroundProperty, value);
            }
        }
           
        /// <summary>
        /// Property Label Font Size 
        /// </summary>
        public string LabelFontSize
        {
            get
            {
                return (string)this.GetValue(LabelFontSizeProperty);
            }
            set
            {
                SetValue(LabelFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Property Label Font Weight
        /// </summary>
        public FontWeight LabelFontWeight
        {
            get
            {
                return (FontWeight)this.GetValue(LabelFontWeightProperty);
                
            }
            set
            {
                SetValue(LabelFontWeightProperty, value);
            }
        }
        #endregion Public Properties for Label

        #region Public Properties for Slider

        /// <summary>
        /// Property IsSnasToTickEnabled
        /// </summary>
        public bool SliderIsSnapToTickEnabled
        {
            get
            {
                return (bool)GetValue(SliderIsSnapToTickEnabledProperty);
            }
            set
            {
                SetValue(SliderIsSnapToTickEnabledProperty, value);
            }
        }

        public string SliderValue
        {
            get
            {
                return (string)GetValue(SliderValueProperty);

            }
            set
            {
                SetValue(SliderValueProperty, value);
            }
        }
        /// <summary>
        /// The callback is registered with this owner type only, so d is an MLHorizontalSlider.
        /// </summary>
        static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MLHorizontalSlider).OnDependencyChanged(e); 
        }
        void OnDependencyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The old value comes from oldValue rather than e.OldValue; an empty oldValue counts
            // as 0. When text goes from "3" to "5", subscribers get (3, 5).
            if (e.Property.Name == nameof(SliderValue)) {
                OnValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(string.IsNullOrEmpty(oldValue) ? 0 : Convert.ToDouble(oldValue), Convert.ToDouble(SliderValue)));
            }
        }
        /// <summary>
        /// Property ShowTextValue
        /// </summary>
        public bool ShowTextValue
        {
            get
            {
                return (bool)GetValue(ShowTextValueProperty);
            }
            set
            {
                SetValue(ShowTextValueProperty, value);
            }
        }

        /// <summary>
        /// Property Value As Double
        /// </summary>
        public double ValueAsDouble
        {
            // Text that fails to parse reads as 0. Parsing and formatting both use the current
            // culture.
            get { double j; double.TryParse(SliderValue,out j); return j; }
            // Assigning moves the slider through the binding and raises OnValueChanged.
            set { SliderValue = Convert.ToString(value); }
        }

        /// <summary>
        /// Property Slider Width
        /// </summary>
        public string SliderWidth
        {
            get { return (string)GetValue(SliderWidthProperty); }
            set { SetValue(SliderWidthProperty, value); }
        }

        /// <summary>
        /// Property Slider Height
        /// </summary>
        public string SliderHeight
        {
            get { return (string)GetValue(SliderHeightProperty); }
            set { SetValue(SliderHeightProperty, value); }
        }
        /// <summary>
        /// Property Minimum Value in Paracentage
        /// </summary>
        public string MinVal
        {
            get { return (string)GetValue(MinValProperty); }
            set { SetValue(MinValProperty, value); }
        }

        /// <summary>
        /// Property Maximum Value in Paracentage
        /// </summary>
        public string MaxVal
        {
            get { return (string)GetValue(MaxVallProperty); }
            set { SetValue(MaxVallProperty, value); }
        }

        /// <summary>
        /// Property for Step Size of slider
        /// </summary>
        public string Step
        {
            get { return (string)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }
        #endregion

        #region Public Properties for TextBox

        /// <summary>
        /// Property Textbox Wrapping
        /// </summary>
        public TextWrapping TextBoxWrapping
        {
            get { return (TextWrapping)GetValue(TextBoxWrappingProperty); }
            set { SetValue(TextBoxWrappingProperty, value); }
        }

        /// <summary>
        /// Property Content of Text box
        /// </summary>
        public string TextBoxContent
        {
            get { return (string)GetValue(TextBoxContentProperty); }
            set { SetValue(TextBoxContentProperty, value); }
        }


        /// <summary>
        /// Property Text Box Width
        /// </summary>
        public string TextBoxWidth
        {
            get { return (string)GetValue(TextBoxWidthProperty); }
            set { SetValue(TextBoxWidthProperty, value); }
        }

        /// <summary>
        ///  Property Text Box Height
        /// </summary>
        public string TextBoxHeight
        {
            get { return (string)GetValue(TextBoxHeightProperty); }
            set { SetValue(TextBoxHeightProperty, value); }
        }

  
        /// <summary>
        /// Property Text Box Caret Alignment
        /// </summary>
        public HorizontalAlignment TextBoxCaretAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextBoxCaretAlignmentProperty); }
            set { SetValue(TextBoxCaretAlignmentProperty, value); }
        }

        /// <summary>
        /// Property Textbox IsReadonly
        /// </summary>
        public bool TextBoxIsReadOnly
        {
            get { return (bool)GetValue(TextBoxIsReadOnlyProperty); }
            set { SetValue(TextBoxIsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Property TextBox Border Brush
        /// </summary>
        public Brush TextBoxBorderBrush
        {
            get { return (Brush)GetValue(TextBoxBorderBrushProperty); }
            set { SetValue(TextBoxBorderBrushProperty, value); }
        }

        /// <summary>
        /// Property Textbox Border Thickness
        /// </summary>
        public Thickness TextBoxBorderThickness
        {
            get { return (Thickness)GetValue(TextBoxBorderThicknessProperty); }
            set { SetValue(TextBoxBorderThicknessProperty, value); }
        }
        #endregion

        #region Public Properties for Unit
        /// <summary>
        /// Property for Unit 
        /// </summary>
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        /// <summary>
        /// Property Unit Label Foreground
        /// </summary>
        public Brush UnitLabelForeground
        {
            get { return (Brush)GetValue(UnitLabelForegroundProperty); }
            set { SetValue(UnitLabelForegroundProperty, value); }
        }

        /// <summary>
        /// Property Unit Label Font Size
        /// </summary>
        public string UnitFontSize
        {
            get { return (string)GetValue(UnitFontSizeProperty); }
            set { SetValue(UnitFontSizeProperty, value); }
        }

        /// <summary>
        /// Property Unit Label Font Weight
        /// </summary>
        public FontWeight UnitFontWeight
        {
            get { return (FontWeight)GetValue(UnitFontWeightProperty); }
            set { SetValue(UnitFontWeightProperty, value); }
        }

        #endregion

        #endregion

        #region Public Methods
        /// <summary>
        /// Value is the text box content parsed as an integer, or 0 when it does not parse.
        /// </summary>
        public delegate void TextKeyDownEvent(object sender, KeyEventArgs e, int Value);

        public event TextKeyDownEvent OnTextKeyDownEvent;

        public delegate void SliderPreviewMouseUpEvent(object sender, MouseButtonEventArgs e, int Value);

        public event SliderPreviewMouseUpEvent OnSliderPreviewMouseUp;
        #endregion
        #endregion public Declarations

        #region Constructor
        public MLHorizontalSlider()
        {
            InitializeComponent();
            // Only the inner grid gets this control as DataContext, so a DataContext the host sets
            // on the control itself does not reach these bindings.
            this.grdMLHorizontalSlider.DataContext = this;
        }
        #endregion

        #region Private Methods

        #region Events

        #region MLHorizontalSliderTextbox
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are forwarded only while the last text check passed.
            if (isValid)
            {
                int tempValue = 0;
                int.TryParse(this.TextBoxContent, out tempValue);
                OnTextKeyDownEvent?.Invoke(sender, e, tempValue);
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int TextValue = 0;
            // Each typed chunk must be "-" or parse as an integer, otherwise setting Handled
            // blocks it. The chunk is checked on its own, so "5-" can still be typed and is then
            // rejected by the text check.
            e.Handled = !(e.Text.Equals("-") || int.TryParse(e.Text, out TextValue));
        }

        public event DataObjectPastingEventHandler OnPaste;
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // The pasted string is checked on its own, not combined with the existing text.
            // Anything that is not "-" or an integer is cancelled, and so is non-text data.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));

                int TextValue = 0;
                if (text.Equals("-") || int.TryParse(text, out TextValue))
                    return;
            }
            e.CancelCommand();
        }
        public event System.Windows.Controls.TextChangedEventHandler OnTextChanged;
        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // "-" and "" are the in-between states while a negative number is started or the box
            // is cleared. Both count as invalid and leave the slider where it is.
            if (!TextBoxContent.Equals("-") && !TextBoxContent.Equals(""))                
            {
                int SelectedValue = 0;
                int.TryParse(TextBoxContent, out SelectedValue);
                int minValue = 0;
                int.TryParse(MinVal, out minValue);
                int maxValue = 0;
                int.TryParse(MaxVal, out maxValue);
                
                int stepSize = 0;
                int.TryParse(Step, out stepSize);
                // Range is inclusive, and the step is counted from zero rather than from MinVal.
                // With MinVal 1, MaxVal 10 and Step 2, "4" passes, "3" fails the step and "12"
                // fails the range.
                isValid = SelectedValue >= minValue && SelectedValue <= maxValue && (SelectedValue) % stepSize == 0;
            }
            else
            {
                isValid = false;
            }
            if(!this.isValid)
            {
                TextBoxBorderBrush = Brushes.Red;
                TextBoxBorderThickness = new Thickness(2);
            }
            else
            {
                // Only valid text reaches the slider. Text equal to the current SliderValue
                // changes nothing, so no OnValueChanged is raised.
                SliderValue = TextBoxContent;
            }

            // Raised for every edit, valid or not, after the slider has been updated.
            OnTextChanged?.Invoke(sender,e);
            
            // Must stay after the SliderValue assignment so that OnValueChanged receives the
            // previous text as its old value.
            oldValue = TextBoxContent;
        }
        #endregion MLHorizontalSliderTextbox

        #region MLHorizontalSlider
        private void slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            int SelectedValue = 0;
            int.TryParse(TextBoxContent, out SelectedValue);
            // Passes the text box value, which slider_ValueChanged keeps in step with the slider,
            // parsed as an integer.
            this.OnSliderPreviewMouseUp?.Invoke(sender, e, SelectedValue);
        }

        public event RoutedPropertyChangedEventHandler<double> OnValueChanged;
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Mirrors the slider into the text box, which runs the same text check as typed input.
            TextBoxContent = SliderValue;
        }
        #endregion MLHorizontalSlider

        #endregion Events

        #endregion Private Methods
    }
}
