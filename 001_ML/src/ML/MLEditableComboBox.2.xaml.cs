using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ML
{
    /// <summary>
    /// Interaction logic for MLEditableComboBox.xaml
    /// </summary>
    public partial class MLEditableComboBox : UserControl,INotifyPropertyChanged
    {
        #region Private Declarations
        private const string LABELCONTENT = "LabelContent";
        private const string TEXTBOXCONTENT = "textBoxContent";
        private const string EDITABLETEXTBOXCONTENT = "editableTextBoxContent";
        private const string LBLTXTRADIUS = "CornerRadius";
        private const string LABELWIDTH = "LabelWidth";
        private const string COMBOBOXWIDTH = "ComboboxWidth";
        private const string COMBOBOXBORDERWIDTH = "ComboboxBorderWidth";
        private const string COMBOBOXREADONLY = "ComboboxReadOnly";
        public event PropertyChangedEventHandler PropertyChanged ;

        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        private string _selectedItem;
        ObservableCollection<string> _items = new ObservableCollection<string>();
        public static readonly DependencyProperty SelectedIndexProperty
            = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(MLEditableComboBox), new UIPropertyMetadata());
        
        #region Dependancy Properties
        private static readonly DependencyProperty LabelContentDependancy
            = DependencyProperty.Register(LABELCONTENT, typeof(string), typeof(MLEditableComboBox));
        private static readonly DependencyProperty EditableTextBoxContentDependancy
            = DependencyProperty.Register("EditableTextBoxContent", typeof(string), typeof(MLEditableComboBox));
        private static readonly DependencyProperty TextBoxContentDependancy
            = DependencyProperty.Register("TextBoxContent", typeof(string), typeof(MLEditableComboBox));
        private static readonly DependencyProperty CornerRadiusDependancy = DependencyProperty.Register(LBLTXTRADIUS, typeof(double), typeof(MLEditableComboBox), new PropertyMetadata(4.0));
        private static readonly DependencyProperty LabelWidthDependancy = DependencyProperty.Register(LABELWIDTH, typeof(double), typeof(MLEditableComboBox), new PropertyMetadata(60.0));
        private static readonly DependencyProperty ComboboxWidthDependancy = DependencyProperty.Register(COMBOBOXWIDTH, typeof(double), typeof(MLEditableComboBox), new PropertyMetadata(140.0));
        private static readonly DependencyProperty ComboboxReadOnlyDependancy = DependencyProperty.Register(COMBOBOXREADONLY, typeof(bool), typeof(MLEditableComboBox));
        #endregion Dependancy Properties
        #endregion Private Declarations

        #region public Declarations


        #region standard Events


        #endregion standard Events

        #region Public properties
        public System.Collections.IEnumerable Items
        {
            get
            {
                // Merges ComboBoxValues into the list on every read. Empty entries are dropped, so
                // a trailing semicolon adds nothing, and duplicates are skipped. Entries are never
                // removed, so "a;b;" followed by "b;c" gives a, b, c.
                foreach (string comboValue in ComboBoxValues.Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!_items.Contains(comboValue))
                        _items.Add(comboValue);

                }
                return _items;
            }
        }

        private string comboBoxValues_ = "172.16.108.240;172.16.110.94;";

        /// <summary>
        /// Semicolon-separated item list. Setting it raises no change notification, so new entries
        /// show up only on the next read of Items.
        /// </summary>
        public string ComboBoxValues 
        {
            get { return comboBoxValues_; }
            set { comboBoxValues_ = value; }
        }

         public string SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Also writes the value into the template text box, because that text box is not
                // bound to the selection.
                _selectedItem = value;
                EditableTextBoxContent = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }
        /// <summary>
        /// Property Label Content
        /// </summary>
        public string LabelContent
        {
            get { return (string)GetValue(LabelContentDependancy); }
            set { SetValue(LabelContentDependancy, value); }
        }

        /// <summary>
        /// Property EditableTextBox Content
        /// </summary>
        public string EditableTextBoxContent
        {
            get
            {
                // FindName returns null until the template has been applied, so the getter gives
                // an empty string rather than the stored property value.
                var uiTemplateObject = cmb.Template.FindName("textbox", cmb) as TextBox;
                if (uiTemplateObject == null)
                {
                    return string.Empty;
                }
                else
                {
                    return uiTemplateObject.Text;
                }
            }
            set
            {
                // Writes to the template text box when it exists, to cmb.Text and to the
                // dependency property. Before the template is applied, only the last two receive
                // the value.
                var uiTemplateObject = cmb.Template.FindName("textbox", cmb) as TextBox;
                if (uiTemplateObject != null)
                {
                    uiTemplateObject.Text = value;
                }
                cmb.Text = value;
                SetValue(EditableTextBoxContentDependancy, value);
            }
        }

        public string SelectedText
        {
            get
            {
                var uiTemplateObject = cmb.Template.FindName("textbox", cmb) as TextBox;
                return uiTemplateObject.SelectedText;
            }
        }

        /// <summary>
        /// Property TextBox Content
        /// </summary>
        public string TextBoxContent
        {
            get { return (string)GetValue(TextBoxContentDependancy); }
            set { SetValue(TextBoxContentDependancy, value); }
        }


        /// <summary>
        /// Property Corner Radius
        /// </summary>
        public double CornerRadius
        {
            get { return (double)GetValue(CornerRadiusDependancy); }
            set { SetValue(CornerRadiusDependancy, value); }
        }
        /// <summary>
        /// Property Label Width
        /// </summary>
        public double LabelWidth
        {
            get { return (double)GetValue(LabelWidthDependancy); }
            set { SetValue(LabelWidthDependancy, value); }
        }

        /// <summary>
        /// Property Combobox Width
        /// </summary>
        public double ComboboxWidth
        {
            get { return (double)GetValue(ComboboxWidthDependancy); }
            set { SetValue(ComboboxWidthDependancy, value); }
        }
        /// <summary>
        /// Property Combobox Readonly/Write
        /// </summary>
        public bool ComboboxReadOnly
        {
            get { return (bool)GetValue(ComboboxReadOnlyDependancy); }
            set { SetValue(ComboboxReadOnlyDependancy, value); }
        }
        #endregion


        #endregion

        #region Constructor
        public MLEditableComboBox()
        {
            InitializeComponent();
            // Every binding in the XAML resolves against this control. A DataContext assigned
            // later by the host replaces it and leaves those bindings without their source.
            DataContext = this;
        }
        #endregion

        #region Public Delagates
        public delegate void OnPreviewTextInputEventHandler(object sender, TextCompositionEventArgs e);
        #endregion Public Delegates

        #region Public Events
        public event OnPreviewTextInputEventHandler OnPreviewTextInput;

        private void cmb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Passes the same event args object, so a subscriber that sets e.Handled blocks the
            // typed text from reaching the combo box.
            OnPreviewTextInput?.Invoke(this, e);
        }

        public delegate void OnPastingEventHandler(object sender, DataObjectPastingEventArgs e);
        public event OnPastingEventHandler OnPaste;

        private void cmb_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Same args object again, so a subscriber can call e.CancelCommand to reject the
            // paste.
            OnPaste?.Invoke(this, e);
        }
        #endregion Public Events
        #region Private Methpds

        /// <summary>
        /// Copies the clicked item into the editable text box; a null SelectedValue clears the
        /// text.
        /// </summary>
        private void cmbItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            EditableTextBoxContent = cmb.SelectedValue == null ? string.Empty : cmb.SelectedValue.ToString();
        }
        #endregion Private Methods
    }
}
