// Stands in for the Syncfusion WPF tree view (SfTreeView, paid, not served), written from the program's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.TreeView")]

namespace Syncfusion.UI.Xaml.TreeView
{
    /// <summary>
    /// Imitates the tree view with a flat ItemsControl. Each item sits in a bordered ContentControl
    /// whose colours mark the selection, and mouse and key handlers in SfTreeView raise the
    /// selection, editing, context menu and dragging events. Unlike Syncfusion's SfTreeView, items
    /// here have no child nodes and cannot be expanded, the event arguments carry little or
    /// nothing, and a drag only raises ItemDragStarting, with no drop or reordering of the items.
    /// </summary>
    public class TreeViewNode
    {
        public object Content { get; internal set; }
    }

    public class TreeViewItemContextMenuInfo
    {
        public TreeViewNode Node { get; internal set; }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
    }

    public class ItemContextMenuOpeningEventArgs : EventArgs
    {
        public TreeViewItemContextMenuInfo MenuInfo { get; internal set; }

        public ContextMenu ContextMenu { get; internal set; }
    }

    public class TreeViewItemEndEditEventArgs : CancelEventArgs
    {
    }

    public class TreeViewItemDragStartingEventArgs : CancelEventArgs
    {
        public IList<TreeViewNode> DraggingNodes { get; internal set; }
    }

    /// <summary>
    /// A flat list of items shown with ItemTemplate. A click selects an item, a double click edits
    /// it with EditTemplate (Enter or leaving ends the edit, Escape cancels it), a right click opens
    /// ItemContextMenu for it and dragging it raises ItemDragStarting.
    /// </summary>
    public class SfTreeView : ItemsControl
    {
        private static readonly ControlTemplate ItemFrame = CreateItemFrame();

        private object selectedItem;
        private ContentControl editing;
        private object dragItem;
        private Point dragStart;

        public SfTreeView()
        {
            FrameworkElementFactory scroll = new FrameworkElementFactory(typeof(ScrollViewer));
            scroll.SetValue(FocusableProperty, false);
            scroll.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            Template = new ControlTemplate(typeof(SfTreeView)) { VisualTree = scroll };
        }

        /// <summary>
        /// ItemSelectionChangedEventArgs is empty in this stub, so handlers must read SelectedItem,
        /// while Syncfusion's arguments list the added and removed items.
        /// </summary>
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<ItemContextMenuOpeningEventArgs> ItemContextMenuOpening;
        public event EventHandler<TreeViewItemEndEditEventArgs> ItemEndEdit;
        public event EventHandler<TreeViewItemDragStartingEventArgs> ItemDragStarting;

        public bool AllowEditing { get; set; }

        public bool AllowDragging { get; set; }

        public DataTemplate EditTemplate { get; set; }

        public ContextMenu ItemContextMenu { get; set; }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem == value)
                    return;
                selectedItem = value;
                foreach (object item in Items)
                {
                    ContentControl container = ItemContainerGenerator.ContainerFromItem(item) as ContentControl;
                    if (container != null)
                        Mark(container);
                }
                SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs());
            }
        }

        /// <summary>
        /// Lets go of the items.
        /// </summary>
        public void Dispose()
        {
            ClearValue(ItemsSourceProperty);
        }

        private static ControlTemplate CreateItemFrame()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.PaddingProperty, new Thickness(2));
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            ControlTemplate template = new ControlTemplate(typeof(ContentControl)) { VisualTree = border };
            template.Seal();
            return template;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            ContentControl container = new ContentControl { Template = ItemFrame };
            // Leaving the edited item ends the edit.
            container.IsKeyboardFocusWithinChanged += (s, e) =>
            {
                if (!(bool)e.NewValue && s == editing)
                    EndEdit(false);
            };
            return container;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            Mark((ContentControl)element);
        }

        private void Mark(ContentControl container)
        {
            if (container.Content == selectedItem)
            {
                container.Background = SystemColors.HighlightBrush;
                container.Foreground = SystemColors.HighlightTextBrush;
            }
            else
            {
                container.Background = Brushes.Transparent;
                container.ClearValue(ForegroundProperty);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            ContentControl container = ContainerFromElement(e.OriginalSource as DependencyObject) as ContentControl;
            if (container == null)
                return;
            SelectedItem = container.Content;
            if (e.ClickCount == 2 && AllowEditing)
            {
                BeginEdit(container);
            }
            else if (AllowDragging)
            {
                dragItem = container.Content;
                dragStart = e.GetPosition(this);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragItem == null)
                return;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                dragItem = null;
                return;
            }
            Vector moved = e.GetPosition(this) - dragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            TreeViewNode node = new TreeViewNode { Content = dragItem };
            dragItem = null;
            ItemDragStarting?.Invoke(this, new TreeViewItemDragStartingEventArgs { DraggingNodes = new[] { node } });
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            ContentControl container = ContainerFromElement(e.OriginalSource as DependencyObject) as ContentControl;
            if (container == null || ItemContextMenu == null)
                return;
            TreeViewItemContextMenuInfo info = new TreeViewItemContextMenuInfo { Node = new TreeViewNode { Content = container.Content } };
            // The menu items read the item they act on from their DataContext.
            ItemContextMenu.DataContext = info;
            ItemContextMenuOpening?.Invoke(this, new ItemContextMenuOpeningEventArgs { MenuInfo = info, ContextMenu = ItemContextMenu });
            ItemContextMenu.PlacementTarget = container;
            ItemContextMenu.IsOpen = true;
            e.Handled = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (editing != null && (e.Key == Key.Enter || e.Key == Key.Escape))
            {
                EndEdit(e.Key == Key.Escape);
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        private void BeginEdit(ContentControl container)
        {
            if (EditTemplate == null)
                return;
            editing = container;
            container.ContentTemplate = EditTemplate;
            container.UpdateLayout();
            TextBox box = FindTextBox(container);
            if (box != null)
            {
                box.Focus();
                box.SelectAll();
            }
        }

        private void EndEdit(bool cancel)
        {
            ContentControl container = editing;
            editing = null;
            TreeViewItemEndEditEventArgs args = new TreeViewItemEndEditEventArgs { Cancel = cancel };
            ItemEndEdit?.Invoke(this, args);
            // The edit template's text is written to the item only when the edit stands.
            BindingExpression binding = FindTextBox(container)?.GetBindingExpression(TextBox.TextProperty);
            if (args.Cancel)
                binding?.UpdateTarget();
            else
                binding?.UpdateSource();
            container.ContentTemplate = ItemTemplate;
        }

        private static TextBox FindTextBox(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                TextBox box = child as TextBox ?? FindTextBox(child);
                if (box != null)
                    return box;
            }
            return null;
        }
    }
}
