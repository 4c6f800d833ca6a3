// Stands in for the Syncfusion WPF controls of Syncfusion.Tools.Wpf (paid, not served), written from the program's calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>
    /// Lays out docked content with plain WPF controls: DockingManager gives each child a tab and a
    /// group box, both bound to the child's Header, and puts the child in one of them according to
    /// its State. The other classes here add little or nothing to their WPF bases. Unlike
    /// Syncfusion, Float children here stay docked as panels with no floating window, and no child
    /// can be dragged to another place.
    /// </summary>
    public class ButtonAdv : Button
    {
        /// <summary>
        /// The text shown on the button.
        /// </summary>
        public string Label
        {
            get { return Content as string; }
            set { Content = value; }
        }

        public bool IsChecked { get; set; }
    }

    public class ComboBoxAdv : ComboBox
    {
    }

    public class TabControlExt : TabControl
    {
    }

    public class TabItemExt : TabItem
    {
    }

    public class DocumentContainer : TabControl
    {
    }

    public enum DockState
    {
        Dock,
        Document,
        Hidden,
        Float
    }

    /// <summary>
    /// This enum has no members in this stub, unlike the Syncfusion enum of the same name.
    /// </summary>
    public enum SwitchMode
    {
    }

    public enum CloseButtonType
    {
    }

    /// <summary>
    /// Carries no data in this stub, while Syncfusion's version of these arguments reports the old
    /// and new dock states.
    /// </summary>
    public class DockStateEventArgs : System.EventArgs
    {
    }

    public delegate void DockStateChangedEventHandler(FrameworkElement sender, DockStateEventArgs e);

    /// <summary>
    /// Lays out its children by their attached State: Document children as tabs of DocContainer,
    /// Dock and Float children as panels with their Header at the right, Hidden children not at all.
    /// </summary>
    [ContentProperty("Children")]
    public class DockingManager : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached("Header", typeof(object), typeof(DockingManager));

        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager),
            new PropertyMetadata(DockState.Dock, OnStateChanged));

        private static readonly DependencyProperty ManagerProperty = DependencyProperty.RegisterAttached("Manager", typeof(DockingManager), typeof(DockingManager));

        private static readonly DependencyProperty ActiveWindowProperty = DependencyProperty.Register("ActiveWindow", typeof(FrameworkElement), typeof(DockingManager),
            new PropertyMetadata(null, (d, e) => ((DockingManager)d).ActiveWindowChanged?.Invoke(d, e)));

        private readonly UniformGrid panels = new UniformGrid { Columns = 1, Width = 300, Visibility = Visibility.Collapsed };
        private readonly Dictionary<FrameworkElement, TabItem> tabs = new Dictionary<FrameworkElement, TabItem>();
        private readonly Dictionary<FrameworkElement, GroupBox> groups = new Dictionary<FrameworkElement, GroupBox>();
        private bool useDocumentContainer;

        public DockingManager()
        {
            DocContainer = new DocumentContainer();
            DocContainer.SelectionChanged += DocContainer_SelectionChanged;
            Children = new ObservableCollection<FrameworkElement>();
            Children.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (FrameworkElement child in e.NewItems)
                        Add(child);
            };
            DockPanel.SetDock(panels, Dock.Right);
            Content = new DockPanel { Children = { panels, DocContainer } };
        }

        public event DockStateChangedEventHandler DockStateChanged;

        /// <summary>
        /// Raised with the newly active child as NewValue when a tab is chosen or a child is clicked.
        /// </summary>
        public event PropertyChangedCallback ActiveWindowChanged;

        public ObservableCollection<FrameworkElement> Children { get; private set; }

        public DocumentContainer DocContainer { get; private set; }

        /// <summary>
        /// When false, Document children are shown as docked panels.
        /// </summary>
        public bool UseDocumentContainer
        {
            get { return useDocumentContainer; }
            set
            {
                useDocumentContainer = value;
                foreach (FrameworkElement child in Children)
                    Place(child);
            }
        }

        public static void SetHeader(DependencyObject element, object value)
        {
            element.SetValue(HeaderProperty, value);
        }

        public static DockState GetState(DependencyObject element)
        {
            return (DockState)element.GetValue(StateProperty);
        }

        public static void SetState(DependencyObject element, DockState value)
        {
            element.SetValue(StateProperty, value);
        }

        private void Add(FrameworkElement child)
        {
            TabItem tab = new TabItem();
            tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding { Source = child, Path = new PropertyPath(HeaderProperty) });
            tabs[child] = tab;
            GroupBox group = new GroupBox();
            group.SetBinding(HeaderedContentControl.HeaderProperty, new Binding { Source = child, Path = new PropertyPath(HeaderProperty) });
            groups[child] = group;
            child.SetValue(ManagerProperty, this);
            child.PreviewMouseDown += (s, e) => SetValue(ActiveWindowProperty, child);
            Place(child);
        }

        private void Place(FrameworkElement child)
        {
            TabItem tab = tabs[child];
            GroupBox group = groups[child];
            if (tab.Content != null)
            {
                DocContainer.Items.Remove(tab);
                tab.Content = null;
            }
            if (group.Content != null)
            {
                panels.Children.Remove(group);
                group.Content = null;
            }
            DockState state = GetState(child);
            if (state == DockState.Document && useDocumentContainer)
            {
                tab.Content = child;
                DocContainer.Items.Add(tab);
            }
            else if (state != DockState.Hidden)
            {
                group.Content = child;
                panels.Children.Add(group);
            }
            panels.Visibility = panels.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DockingManager manager = (DockingManager)d.GetValue(ManagerProperty);
            if (manager == null)
                return;
            FrameworkElement child = (FrameworkElement)d;
            manager.Place(child);
            // A child that comes back as a document is brought to the front.
            if (manager.DocContainer.Items.Contains(manager.tabs[child]))
                manager.DocContainer.SelectedItem = manager.tabs[child];
            manager.DockStateChanged?.Invoke(child, new DockStateEventArgs());
        }

        private void DocContainer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selectors inside the documents raise SelectionChanged through here as well; the first
            // tab's selection while the container is built activates nothing.
            TabItem tab = DocContainer.SelectedItem as TabItem;
            if (e.OriginalSource == DocContainer && tab != null && tab.Content != null && DocContainer.IsLoaded)
                SetValue(ActiveWindowProperty, tab.Content);
        }
    }
}
