// Stands in for the Syncfusion WPF property grid (paid, not served), written from the program's calls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.PropertyGrid")]

namespace Syncfusion.Windows.PropertyGrid
{
    /// <summary>
    /// An editor for the properties named in its CustomEditor. It already knows the object and
    /// property it edits; the grid shows the element it creates while the property is edited.
    /// </summary>
    public interface ITypeEditor
    {
        FrameworkElement Create();

        /// <summary>
        /// Called when the grid stops showing the element.
        /// </summary>
        void Detach();
    }

    public class CustomEditor
    {
        public ITypeEditor Editor { get; set; }

        public Collection<string> Properties { get; } = new Collection<string>();
    }

    public class CustomEditorCollection : ObservableCollection<CustomEditor>
    {
    }

    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(PropertyDescriptor property, object newValue)
        {
            Property = property;
            NewValue = newValue;
        }

        public PropertyDescriptor Property { get; }

        public object NewValue { get; }
    }

    public class CollectionEditorOpeningEventArgs : CancelEventArgs
    {
    }

    /// <summary>
    /// Shows the public properties of SelectedObject in a Windows Forms property grid, which honours
    /// Category, DisplayName, ReadOnly and Browsable.
    /// </summary>
    public class PropertyGrid : WindowsFormsHost
    {
        public static readonly DependencyProperty CustomEditorCollectionProperty = DependencyProperty.Register("CustomEditorCollection",
            typeof(CustomEditorCollection), typeof(PropertyGrid));

        private readonly System.Windows.Forms.PropertyGrid grid = new System.Windows.Forms.PropertyGrid { PropertySort = System.Windows.Forms.PropertySort.Alphabetical };
        private object selectedObject;

        public PropertyGrid()
        {
            grid.PropertyValueChanged += (s, e) => ValueChanged?.Invoke(this, new ValueChangedEventArgs(e.ChangedItem.PropertyDescriptor, e.ChangedItem.Value));
            Child = grid;
        }

        /// <summary>
        /// Raised after an edit has been written to SelectedObject.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public event EventHandler<CollectionEditorOpeningEventArgs> CollectionEditorOpening;

        public object SelectedObject
        {
            get { return selectedObject; }
            set
            {
                selectedObject = value;
                grid.SelectedObject = value == null ? null : new EditedObject(value, this);
            }
        }

        /// <summary>
        /// Groups the properties by Category.
        /// </summary>
        public bool EnableGrouping
        {
            get { return grid.PropertySort != System.Windows.Forms.PropertySort.Alphabetical; }
            set { grid.PropertySort = value ? System.Windows.Forms.PropertySort.CategorizedAlphabetical : System.Windows.Forms.PropertySort.Alphabetical; }
        }

        /// <summary>
        /// The editors for the properties they name; of several for one property the last one added counts.
        /// </summary>
        public CustomEditorCollection CustomEditorCollection
        {
            get { return (CustomEditorCollection)GetValue(CustomEditorCollectionProperty); }
            set { SetValue(CustomEditorCollectionProperty, value); }
        }

        /// <summary>
        /// Shows again the values of SelectedObject, after they were changed in code.
        /// </summary>
        public void RefreshPropertygrid()
        {
            grid.Refresh();
        }

        /// <summary>
        /// The object the Windows Forms grid is given: the properties of the shown object, each with
        /// the editor this grid chooses for it.
        /// </summary>
        private class EditedObject : CustomTypeDescriptor
        {
            private readonly object target;
            private readonly PropertyGrid owner;

            public EditedObject(object target, PropertyGrid owner) : base(TypeDescriptor.GetProvider(target).GetTypeDescriptor(target))
            {
                this.target = target;
                this.owner = owner;
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return new PropertyDescriptorCollection(base.GetProperties(attributes).Cast<PropertyDescriptor>().Select(p => new EditedProperty(p, owner)).ToArray());
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(null);
            }

            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                return target;
            }
        }

        private class EditedProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;
            private readonly PropertyGrid owner;

            public EditedProperty(PropertyDescriptor inner, PropertyGrid owner) : base(inner)
            {
                this.inner = inner;
                this.owner = owner;
            }

            public override Type ComponentType { get { return inner.ComponentType; } }
            public override bool IsReadOnly { get { return inner.IsReadOnly; } }
            public override Type PropertyType { get { return inner.PropertyType; } }
            public override bool CanResetValue(object component) { return inner.CanResetValue(component); }
            public override object GetValue(object component) { return inner.GetValue(component); }
            public override void ResetValue(object component) { inner.ResetValue(component); }
            public override void SetValue(object component, object value) { inner.SetValue(component, value); }
            public override bool ShouldSerializeValue(object component) { return inner.ShouldSerializeValue(component); }

            public override object GetEditor(Type editorBaseType)
            {
                object editor = inner.GetEditor(editorBaseType);
                if (editorBaseType != typeof(UITypeEditor))
                    return editor;
                CustomEditor custom = owner.CustomEditorCollection?.LastOrDefault(c => c.Properties.Contains(Name));
                if (custom != null || editor is CollectionEditor)
                    return new GridEditor(owner, custom?.Editor, (UITypeEditor)editor);
                return editor;
            }
        }

        /// <summary>
        /// Opens the custom editor in a small window, or lets CollectionEditorOpening cancel the
        /// collection editor.
        /// </summary>
        private class GridEditor : UITypeEditor
        {
            private readonly PropertyGrid owner;
            private readonly ITypeEditor custom;
            private readonly UITypeEditor inner;

            public GridEditor(PropertyGrid owner, ITypeEditor custom, UITypeEditor inner)
            {
                this.owner = owner;
                this.custom = custom;
                this.inner = inner;
            }

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return custom != null ? UITypeEditorEditStyle.Modal : inner.GetEditStyle(context);
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (custom == null)
                {
                    CollectionEditorOpeningEventArgs args = new CollectionEditorOpeningEventArgs();
                    owner.CollectionEditorOpening?.Invoke(owner, args);
                    return args.Cancel ? value : inner.EditValue(context, provider, value);
                }
                Window window = new Window
                {
                    Title = context.PropertyDescriptor.DisplayName,
                    Content = custom.Create(),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize,
                    Owner = Window.GetWindow(owner),
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                window.ShowDialog();
                window.Content = null;
                custom.Detach();
                // The editor has written the value itself; the grid takes it from the object.
                return context.PropertyDescriptor.GetValue(context.Instance);
            }
        }
    }
}
