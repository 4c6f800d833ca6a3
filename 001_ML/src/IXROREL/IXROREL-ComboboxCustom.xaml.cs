/*
 * Wraps one WPF combo box, named comboBox, in a user control that also carries a label and a unit
 * label, and exposes their sizes, colours, fonts and visibility as dependency properties. The
 * constructor makes the control its own DataContext, so its markup binds to these properties by
 * name, then applies the application's current theme to the inner combo box. Selection, drop-down
 * and text input events from the inner combo box are re-raised through the control's own events,
 * so callers subscribe here instead of reaching into comboBox. ChangeVisual switches themes later
 * and sets the item text colour to suit a dark or light style.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ML;
using ML.MLThemes;
using MLThemes = ML.MLThemes;

namespace IXROREL
{
    /// <summary>
    /// Interaction logic for MLComboboxCustom.xaml
    /// </summary>
    public partial class MLComboBoxCustom : UserControl, INotifyPropertyChanged, IMLVisual
    {

        #region Private Attributes 

        private int selection_changes_count;
        private int last_selected_index;

        #endregion

        #region Public EventHandlers 

        /// <summary>
        /// Raised from the inner combo box's PreviewTextInput, so subscribers see typed text in the
        /// preview phase, before the combo box's own text handling runs.
        /// </summary>
        public delegate void OnTextInputChangedEventHandler(object sender, TextCompositionEventArgs e);
        public event OnTextInputChangedEventHandler OnTextInputChanged;

        /// <summary>
        /// The argument is the inner combo box's plain EventArgs, passed through unchanged.
        /// </summary>
        public delegate void DropDownOpenedEventHandler(object sender, EventArgs e);
        public event DropDownOpenedEventHandler OnDropDownOpened;

        /// <summary>
        /// Uses the same delegate type as OnDropDownOpened, so one handler method can serve both.
        /// </summary>
        public event DropDownOpenedEventHandler OnDropDownClosed;

        #endregion


        #region Public Properties ComboBox Parameters

        // dp

        private static readonly DependencyProperty ComboBoxHeightProperty = DependencyProperty.Register("ComboBoxHeight", typeof(double), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = 25d });
        /// <summary>
        /// The default is written as 25d because WPF checks a default value against the registered
        /// type when the property is registered, and an int literal would be rejected for a double
        /// property.
        /// </summary>
        public double ComboBoxHeight
        {
            get { return (double)GetValue(ComboBoxHeightProperty); }
            set { SetValue(ComboBoxHeightProperty, value); }
        }


        private static readonly DependencyProperty ComboBoxWidthProperty = DependencyProperty.Register("ComboBoxWidth", typeof(double), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = 100d });
        public double ComboBoxWidth
        {
            get { return (double)GetValue(ComboBoxWidthProperty); }
            set { SetValue(ComboBoxWidthProperty, value); }
        }


        private static readonly DependencyProperty IsComboBoxEditableProperty = DependencyProperty.Register("IsComboBoxEditable", typeof(bool), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = false });
        public bool IsComboBoxEditable
        {
            get { return (bool)GetValue(IsComboBoxEditableProperty); }
            set { SetValue(IsComboBoxEditableProperty, value); }
        }


        private static readonly DependencyProperty IsComboBoxEnabledProperty = DependencyProperty.Register("IsComboBoxEnabled", typeof(bool), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = true });
        public bool IsComboBoxEnabled
        {
            get { return (bool)GetValue(IsComboBoxEnabledProperty); }
            set { SetValue(IsComboBoxEnabledProperty, value); }
        }


        private static readonly DependencyProperty ItemForegroundColorProperty = DependencyProperty.Register("ItemForegroundColor", typeof(Brush), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = Brushes.White });
        /// <summary>
        /// Brush for the item text. ChangeVisual overwrites it with white for ExpressionDark or
        /// black for ExpressionLight, so a value set here lasts only until the next switch to
        /// either of those themes.
        /// </summary>
        public Brush ItemForegroundColor
        {
            get { return (Brush)GetValue(ItemForegroundColorProperty); }
            set { SetValue(ItemForegroundColorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedItem.  This enables animation, styling, binding, etc...

        // SelectedItem Dependency Property
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(MLComboBoxCustom), new UIPropertyMetadata());

        /// <summary>
        /// Registered with empty UIPropertyMetadata, so it defaults to null, meaning no item is
        /// selected.
        /// </summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }


        // SelectedIndex Dependency Property
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(MLComboBoxCustom), new PropertyMetadata(-1));

        /// <summary>
        /// Defaults to -1, the value WPF selectors use for no selection, rather than 0, which would
        /// point at the first item.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }


        // ItemsSource Dependency Property
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(System.Collections.IEnumerable), typeof(MLComboBoxCustom), new PropertyMetadata(null));

        /// <summary>
        /// Typed as the non-generic IEnumerable, so any list, array or collection view can be
        /// assigned; the default is null.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }


        // ComboboxText Dependency Property
        public static readonly DependencyProperty ComboboxTextProperty = DependencyProperty.Register("ComboboxText", typeof(string), typeof(MLComboBoxCustom), new UIPropertyMetadata());

        /// <summary>
        /// Has no default in its metadata, so it reads null until a value is set or bound.
        /// </summary>
        public string ComboboxText
        {
            get { return ((string)GetValue(ComboboxTextProperty)); }
            set { SetValue(ComboboxTextProperty, value); }
        }


        // DisplayMember Dependency Property
        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(MLComboBoxCustom), new UIPropertyMetadata());

        /// <summary>
        /// Stored as a plain string member name; nothing in this class checks it against the items'
        /// type.
        /// </summary>
        public string DisplayMember
        {
            get { return (string)GetValue(DisplayMemberProperty); }
            set
            {
                SetValue(DisplayMemberProperty, value);
            }
        }


        // ValueMember Dependency Property
        public static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember", typeof(string), typeof(MLComboBoxCustom), new UIPropertyMetadata());

        public string ValueMember
        {
            get { return (string)GetValue(ValueMemberProperty); }
            set { SetValue(ValueMemberProperty, value); }
        }


        #endregion

        #region Public Properties Label Aspects


        // label

        // LabelWidth Dependency Property
        private static readonly DependencyProperty LabelWidthProperty = DependencyProperty.Register("LabelWidth", typeof(double), typeof(MLComboBoxCustom), new PropertyMetadata(100d));

        public double LabelWidth
        {
            get { return (double)GetValue(LabelWidthProperty); }
            set { SetValue(LabelWidthProperty, value); }
        }


        // LabelHeight Dependency Property
        private static readonly DependencyProperty LabelHeightProperty = DependencyProperty.Register("LabelHeight", typeof(double), typeof(MLComboBoxCustom), new PropertyMetadata(26d));

        public double LabelHeight
        {
            get { return (double)GetValue(LabelHeightProperty); }
            set { SetValue(LabelHeightProperty, value); }
        }


        // LabelContent Dependency Property
        private static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(string), typeof(MLComboBoxCustom));

        /// <summary>
        /// Registered without metadata, so the label text is null until LabelContent is set or
        /// bound.
        /// </summary>
        public string LabelContent
        {
            get { return (string)GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }


        // LabelForegroundColor Dependency Property
        private static readonly DependencyProperty LabelForegroundColorProperty = DependencyProperty.Register("LabelForegroundColor", typeof(Brush), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = Brushes.White });

        public Brush LabelForegroundColor
        {
            get { return (Brush)GetValue(LabelForegroundColorProperty); }
            set { SetValue(LabelForegroundColorProperty, value); }
        }


        // LabelFontSize Dependency Property
        public static readonly DependencyProperty LabelFontSizeProperty = DependencyProperty.Register("LabelFontSize", typeof(double), typeof(MLComboBoxCustom), new PropertyMetadata(10d));

        public double LabelFontSize
        {
            get { return (double)GetValue(LabelFontSizeProperty); }
            set { SetValue(LabelFontSizeProperty, value); }
        }


        // LabelFontWeight Dependency Property
        private static readonly DependencyProperty LabelFontWeightProperty = DependencyProperty.Register("LabelFontWeight", typeof(System.Windows.FontWeight), typeof(MLComboBoxCustom));

        /// <summary>
        /// Registered without metadata, so its default is the default value of the FontWeight
        /// struct rather than a weight chosen here.
        /// </summary>
        public FontWeight LabelFontWeight
        {
            get { return (System.Windows.FontWeight)GetValue(LabelFontWeightProperty); }
            set { SetValue(LabelFontWeightProperty, value); }
        }


        // ShowLabel Dependency Property
        private static readonly DependencyProperty ShowLabelProperty = DependencyProperty.Register("ShowLabel", typeof(bool), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = true });

        public bool ShowLabel
        {
            get { return (bool)GetValue(ShowLabelProperty); }
            set { SetValue(ShowLabelProperty, value); }
        }


        #endregion

        #region Public Properties Label Unit Aspects

        //label unit

        // LabelUnitContent Dependency Property
        private static readonly DependencyProperty LabelUnitContentProperty = DependencyProperty.Register("LabelUnitContent", typeof(string), typeof(MLComboBoxCustom));

        /// <summary>
        /// Like LabelContent, the unit text has no metadata and defaults to null.
        /// </summary>
        public string LabelUnitContent
        {
            get { return (string)GetValue(LabelUnitContentProperty); }
            set { SetValue(LabelUnitContentProperty, value); }
        }


        // LabelUnitWidth Dependency Property
        private static readonly DependencyProperty LabelUnitWidthProperty = DependencyProperty.Register("LabelUnitWidth", typeof(double), typeof(MLComboBoxCustom), new PropertyMetadata(100d));

        public double LabelUnitWidth
        {
            get { return (double)GetValue(LabelUnitWidthProperty); }
            set { SetValue(LabelUnitWidthProperty, value); }
        }


        // LabelUnitForegroundColor Dependency Property
        private static readonly DependencyProperty LabelUnitForegroundColorProperty = DependencyProperty.Register("LabelUnitForegroundColor", typeof(Brush), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = Brushes.White });

        public Brush LabelUnitForegroundColor
        {
            get { return (Brush)GetValue(LabelUnitForegroundColorProperty); }
            set { SetValue(LabelUnitForegroundColorProperty, value); }
        }


        // LabelUnitFontSize Dependency Property
        public static readonly DependencyProperty LabelUnitFontSizeProperty = DependencyProperty.Register("LabelUnitFontSize", typeof(double), typeof(MLComboBoxCustom), new PropertyMetadata(10d));

        public double LabelUnitFontSize
        {
            get { return (double)GetValue(LabelUnitFontSizeProperty); }
            set { SetValue(LabelUnitFontSizeProperty, value); }
        }


        // LabelUnitFontWeight Dependency Property
        private static readonly DependencyProperty LabelUnitFontWeightProperty = DependencyProperty.Register("LabelUnitFontWeight", typeof(System.Windows.FontWeight), typeof(MLComboBoxCustom));

        public FontWeight LabelUnitFontWeight
        {
            get { return (System.Windows.FontWeight)GetValue(LabelUnitFontWeightProperty); }
            set { SetValue(LabelUnitFontWeightProperty, value); }
        }


        // ShowLabelUnit Dependency Property
        private static readonly DependencyProperty ShowLabelUnitProperty = DependencyProperty.Register("ShowLabelUnit", typeof(bool), typeof(MLComboBoxCustom), new PropertyMetadata() { DefaultValue = true });

        public bool ShowLabelUnit
        {
            get { return (bool)GetValue(ShowLabelUnitProperty); }
            set { SetValue(ShowLabelUnitProperty, value); }
        }



        #endregion



        /// <summary>
        /// The steps must run in this order: the markup has to be built before the control becomes
        /// its own binding source, and before the theme is applied to comboBox.
        /// </summary>
        public MLComboBoxCustom()
        {
            InitializeComponent();
            // Because the control is its own DataContext, a binding written on this control's
            // properties in a parent's markup, such as SelectedItem="{Binding X}", resolves
            // against this control instead of the parent's data. Such bindings need an explicit
            // Source, RelativeSource or ElementName.
            this.DataContext = this;

            // Must follow InitializeComponent, which assigns the named comboBox field.
            // ML.Common.CurrentTheme is read once here, so a later theme change reaches this
            // control only through ChangeVisual.
            MLThemeManager.SetTheme(comboBox, ML.Common.CurrentTheme);
        }



        #region Event Handlers

        /// <summary>
        /// Re-raised with this control as sender; e is the inner combo box's argument object, so
        /// e.AddedItems and e.RemovedItems come straight from it.
        /// </summary>
        public event SelectionChangedEventHandler OnSelectionChange;

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null-conditional call skips raising when nobody has subscribed.
            OnSelectionChange?.Invoke(this, e);
        }

        private void comboBox_DropDownOpened(object sender, EventArgs e)
        {
            OnDropDownOpened?.Invoke(this, e);
        }

        private void comboBox_DropDownClosed(object sender, EventArgs e)
        {
            OnDropDownClosed?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Loaded can fire more than once, for instance each time the control re-enters the visual
        /// tree, so the counter is set back to 2 on every load.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            selection_changes_count = 2;
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The dependency properties in
        /// this class notify their bindings by themselves and do not pass through this method.
        /// </summary>
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion
        #region Themes

        /// <summary>
        /// Chooses an item text colour to suit the requested theme, then applies that theme to the
        /// inner combo box. For example, ExpressionLight sets black item text before the light
        /// style is applied.
        /// </summary>
        public void ChangeVisual(MLThemes.Themes visualStyle)
        {
            switch (visualStyle)
            {
                case MLThemes.Themes.ExpressionDark:
                    ItemForegroundColor = Brushes.White;
                    break;
                case MLThemes.Themes.ExpressionLight:
                    ItemForegroundColor = Brushes.Black;
                    break;
                // Any other theme keeps whatever ItemForegroundColor was last set.
                default:
                    break;
            }
            // Runs after the colour is chosen and targets comboBox only, so the label brushes are
            // left as they were.
            MLThemeManager.SetTheme(this.comboBox, visualStyle);

        }

        /// <summary>
        /// Applies a theme resource path to whatever object is passed in, not only the inner combo
        /// box, and leaves ItemForegroundColor unchanged.
        /// </summary>
        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }

        #endregion

        private void comboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Forwards the original sender, the inner combo box, unlike the selection and
            // drop-down events, which pass this control as sender.
            OnTextInputChanged?.Invoke(sender, e);
        }
    }
}
