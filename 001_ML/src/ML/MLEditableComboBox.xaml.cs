/*
 * A user control that wraps a combo box whose editable text box lives inside the combo box
 * template. Items are parsed from a semicolon-separated string into one observable collection. The
 * constructor makes the control its own DataContext, so the XAML binds straight to these
 * properties. The editable text is read from the template's text box but written to three places.
 * Preview text input, paste and drop-down closed events are re-raised to outside subscribers with
 * this control as sender. Releasing the mouse on an item copies its value into the editable text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ML
{
    public partial class MLEditableComboBox : UserControl, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// The same instance is returned on every read of Items, so a bound view keeps one
        /// collection.
        /// </summary>
        private ObservableCollection<string> _items = new ObservableCollection<string>();
        public event PropertyChangedEventHandler PropertyChanged;
        const string LABELCONTENT = "LabelContent";
        const string TEXTBOXCONTENT = "textBoxContent";
        const string EDITABLETEXTBOXCONTENT = "editableTextBoxContent";
        const string LBLTXTRADIUS = "CornerRadius";
        const string LABELWIDTH = "LabelWidth";
        const string COMBOBOXWIDTH = "ComboboxWidth";
        const string COMBOBOXBORDERWIDTH = "ComboboxBorderWidth";
        const string COMBOBOXREADONLY = "ComboboxReadOnly";
        /// <summary>
        /// Registered with empty metadata, so its default value is 0, the int default.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int),
                                                                    typeof(MLEditableComboBox), new UIPropertyMetadata());
        /// <summary>
        /// These fields are private, but each registers a property name, so XAML bindings by that
        /// name still reach them.
        /// </summary>
        private static readonly DependencyProperty LabelContentDependancy = DependencyProperty.Register("LabelContent", typeof(string), typeof(MLEditableComboBox));
        private static readonly DependencyProperty EditableTextBoxContentDependancy = DependencyProperty.Register("EditableTextBoxContent", typeof(string), typeof(MLEditableComboBox));
        public static readonly DependencyProperty TextBoxContentDependancy = DependencyProperty.Register("TextBoxContent", typeof(string), typeof(MLEditableComboBox));
        /// <summary>
        /// Defaults: corner radius 4, label width 60 and combo box width 140.
        /// </summary>
        private static readonly DependencyProperty CornerRadiusDependancy = DependencyProperty.Register("CornerRadius", typeof(Double), typeof(MLEditableComboBox),
                                                                    new PropertyMetadata(4.0));
        private static readonly DependencyProperty LabelWidthDependancy = DependencyProperty.Register("LabelWidth", typeof(Double), typeof(MLEditableComboBox),
                                                                    new PropertyMetadata(60.0));
        private static readonly DependencyProperty ComboboxWidthDependancy = DependencyProperty.Register("ComboboxWidth", typeof(Double), typeof(MLEditableComboBox),
                                                                    new PropertyMetadata(140.0));
        private static readonly DependencyProperty ComboboxReadOnlyDependancy = DependencyProperty.Register("ComboboxReadOnly", typeof(bool), typeof(MLEditableComboBox));
        private string comboBoxValues_ = "172.16.108.240;172.16.110.94;";
        private string _selectedItem = null;

        void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        public event OnPreviewTextInputEventHandler OnPreviewTextInput;
        public delegate void OnPreviewTextInputEventHandler(object sender, TextCompositionEventArgs e);

        public event OnPastingEventHandler OnPaste;
        public delegate void OnPastingEventHandler(object sender, DataObjectPastingEventArgs e);

        public event DropDownClosedEventHandler OnDropDownClosed;
        public delegate void DropDownClosedEventHandler(object sender, EventArgs e);
        #endregion

        #region Properties
        public System.Collections.IEnumerable Items
        {
            get
            {
                // Empty entries are dropped, so a trailing or doubled ';' adds nothing: "a;b;" and
                // "a;;b" both give two items. Values already listed are skipped, so repeated reads
                // add nothing.
                foreach (var item in ComboBoxValues.Split(new[] { ';', }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!_items.Contains(item))
                        _items.Add(item);
                }
                return _items;
            }
        }
        /// <summary>
        /// This is a plain field, not a dependency property, and setting it raises no change
        /// notice. A new value only shows up in the collection the next time Items is read.
        /// </summary>
        public string ComboBoxValues
        {
            get { return comboBoxValues_; }
            set { comboBoxValues_ = value; }
        }
        public string SelectedItem
        {
            get { return _selectedItem; }
            // Setting it also pushes the value into the editable text before notifying. For
            // example, SelectedItem = "x" leaves the template text box, cmb.Text and the
            // dependency property all holding "x".
            set
            {
                _selectedItem = value;
                EditableTextBoxContent = value;
                OnPropertyChanged("SelectedItem");

            }
        }
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }
        public string LabelContent
        {
            get => (string)GetValue(LabelContentDependancy);
            set => SetValue(LabelContentDependancy, value);
        }
        public string EditableTextBoxContent
        {
            get
            {
                // The text box exists only after the combo box template is applied. Until then
                // FindName finds nothing and the getter returns an empty string.
                if (!(cmb.Template.FindName("textbox", cmb) is TextBox textBox))
                    return string.Empty;
                else
                    return textBox.Text;
            }
            set
            {
                // Writes to the template text box when it exists, then to cmb.Text and to the
                // dependency property. Because the getter reads only the text box, a value set
                // before the template is applied reads back as empty.
                TextBox textBox = cmb.Template.FindName("textbox", cmb) as TextBox;

                if (textBox != null)
                {
                    textBox.Text = value;
                }
                cmb.Text = value;

                SetValue(EditableTextBoxContentDependancy, value);                
            }
        }
        public string SelectedText
        {
            get
            {                
                return (cmb.Template.FindName("textbox", cmb) as TextBox).SelectedText;
            }
        }
        public string TextBoxContent
        {
            get => (string)GetValue(TextBoxContentDependancy);
            set => SetValue(TextBoxContentDependancy, value);
        }
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusDependancy);
            set => SetValue(CornerRadiusDependancy, value);
        }
        public double LabelWidth
        {
            get => (double)GetValue(LabelWidthDependancy);
            set => SetValue(LabelWidthDependancy, value);
        }
        public double ComboboxWidth
        {
            get => (double)GetValue(ComboboxWidthDependancy);
            set => SetValue(ComboboxWidthDependancy, value);
        }
        public bool ComboboxReadOnly
        {
            get => (bool)GetValue(ComboboxReadOnlyDependancy);
            set => SetValue(ComboboxReadOnlyDependancy, value);
        }
        #endregion

        #region CTOR
        public MLEditableComboBox()
        {
            InitializeComponent();
            // Makes the control its own binding source, so bindings in its XAML resolve against
            // the properties above.
            DataContext = this;
        }
        #endregion

        #region Events
        /// <summary>
        /// Each handler in this region re-raises an event of the inner combo box with this control
        /// as sender. Subscribers therefore see the wrapper rather than cmb, and when there is no
        /// subscriber the null-conditional call does nothing.
        /// </summary>
        private void cmb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            OnPreviewTextInput?.Invoke(this, e);
        }
        private void cmb_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            OnPaste?.Invoke(this, e);
        }
        private void cmbItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Copies the clicked item's value into the editable text. If no value is selected, the
            // text is cleared to an empty string instead.
            EditableTextBoxContent = cmb.SelectedValue == null ? string.Empty : cmb.SelectedValue.ToString();
        }

        private void cmb_DropDownClosed(object sender, EventArgs e)
        {
            OnDropDownClosed?.Invoke(this, e);
        }
        #endregion
    }
}
