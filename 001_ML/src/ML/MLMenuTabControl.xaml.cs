/*
 * Wraps a WPF TabControl so that callers add, find, enable and remove tabs by header text, and
 * re-raises its selection and mouse events as its own events. Each tab is kept twice, in the Tabs
 * collection and in the inner control's Items, so every add and remove must touch both lists.
 * Changes to Tabs move SelectedTabIndex to the affected position. The TabPosition property picks
 * the tab item style given to tabs added after it changes, and ChangeVisual switches the theme and
 * the foreground brush together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ML
{
    /// <summary>
    /// Interaction logic for MLMenuTabControl.xaml
    /// </summary>
    public partial class MLMenuTabControl : UserControl, INotifyPropertyChanged, IMLTabControl, IMLVisual
    {
        /// <summary>
        /// Defaults to white, which matches the dark theme that ChangeVisual pairs with a white
        /// foreground.
        /// </summary>
        private static readonly DependencyProperty TabItemForegroungColorProperty = DependencyProperty.Register(
            "TabItemForegroungColor",
            typeof(Brush),
            typeof(MLMenuTabControl),
            new PropertyMetadata
            {
                DefaultValue = Brushes.White
            }
        );

        public Brush TabItemForegroungColor
        {
            get => (Brush)GetValue(TabItemForegroungColorProperty);
            set => SetValue(TabItemForegroungColorProperty, value);
        }

        private static readonly DependencyProperty TabsProperty = DependencyProperty.Register(
            "Tabs",
            typeof(ObservableCollection<TabItem>),
            typeof(MLMenuTabControl)
        );

        private static readonly DependencyProperty SelectedTabIndexProperty = DependencyProperty.Register(
            "SelectedTabIndex",
            typeof(int),
            typeof(MLMenuTabControl)
        );

        /// <summary>
        /// The change callback only swaps the cached style, so tabs added before a position change
        /// keep their old style.
        /// </summary>
        private static readonly DependencyProperty TabPositionProperty = DependencyProperty.Register(
            "TabPosition",
            typeof(Dock),
            typeof(MLMenuTabControl),
            new PropertyMetadata
            {
                DefaultValue = Dock.Left,
                PropertyChangedCallback = OnDependencyChangeWrapper
            }
        );

        public ItemCollection Items => tabControl.Items;

        public ObservableCollection<TabItem> Tabs
        {
            get => (ObservableCollection<TabItem>)GetValue(TabsProperty);
            set => SetValue(TabsProperty, value);
        }

        public int SelectedTabIndex
        {
            get => (int)GetValue(SelectedTabIndexProperty);
            set => SetValue(SelectedTabIndexProperty, value);
        }

        public Dock TabPosition
        {
            get => (Dock)GetValue(TabPositionProperty);
            set => SetValue(TabPositionProperty, value);
        }

        private Style _tabItemStyle;

        public MLMenuTabControl()
        {
            InitializeComponent();
            // Setting the DataContext to the control itself lets bindings with no explicit source
            // resolve against its own dependency properties.
            DataContext = this;
            MLThemes.MLThemeManager.SetTheme(tabControl, Common.CurrentTheme);

            // The collection is created and subscribed here, so the Add and Remove handler runs
            // for every tab from the first one on.
            Tabs = new ObservableCollection<TabItem>();
            Tabs.CollectionChanged += Tabs_CollectionChanged;

            // Starts with the left style to match the default TabPosition of Dock.Left, because
            // the change callback does not run for a default value.
            _tabItemStyle = Resources["LeftMenuTabItemStyle"] as Style;
        }


        private static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MLMenuTabControl).OnDependencyChanged(e);
        }

        /// <summary>
        /// Values outside the four Dock cases leave the current style unchanged.
        /// </summary>
        private void OnDependencyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch ((Dock)e.NewValue)
            {
                case Dock.Left:
                    _tabItemStyle = Resources["LeftMenuTabItemStyle"] as Style;
                    break;

                case Dock.Top:
                    _tabItemStyle = Resources["TopMenuTabItemStyle"] as Style;
                    break;

                case Dock.Right:
                    _tabItemStyle = Resources["RightMenuTabItemStyle"] as Style;
                    break;

                case Dock.Bottom:
                    _tabItemStyle = Resources["BottomMenuTabItemStyle"] as Style;
                    break;
            }
        }

        /// <summary>
        /// The starting index of an insert or removal becomes the selection. Adding a third tab at
        /// index 2 selects index 2. Removing the tab at index 1 selects index 1, which now holds
        /// the tab that came after it. Other actions such as Reset leave the selection alone.
        /// </summary>
        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    SelectedTabIndex = e.NewStartingIndex;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    SelectedTabIndex = e.OldStartingIndex;
                    break;
            }
        }

        public void AddItem(string itemHeader, object itemContent, bool allowScrollVertical = true, bool allowScrollHorizontal = true)
        {
            UIElement contentBody = null;
            // Either flag alone is enough for a ScrollViewer. With vertical true and horizontal
            // false, the vertical bar is Auto and the horizontal bar is Disabled. Only when both
            // are false is the content put straight into a margin-free Grid, which needs
            // itemContent to be a UIElement.
            if (allowScrollVertical | allowScrollHorizontal)
            {
                contentBody = new ScrollViewer
                {
                    VerticalScrollBarVisibility = allowScrollVertical ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled,
                    HorizontalScrollBarVisibility = allowScrollHorizontal ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled,
                    Content = itemContent
                };
            }
            else
            {
                contentBody = new Grid();
                (contentBody as Grid).Children.Add(itemContent as UIElement);
                (contentBody as Grid).Margin = new Thickness(0.0);
            }

            TabItem tabItem = new TabItem()
            {
                Header = itemHeader,
                Content = contentBody,
                Style = _tabItemStyle
            };

            // Tabs is updated before the inner Items, so the selection handler sets
            // SelectedTabIndex before the item exists in the inner control.
            Tabs.Add(tabItem);
            tabControl.Items.Add(tabItem);
        }

        public void ClearItems()
        {
            Tabs.Clear();
            tabControl.Items.Clear();
        }

        /// <summary>
        /// Removes the first tab whose header matches. A header that matches nothing looks up null
        /// in both collections.
        /// </summary>
        public void RemoveItem(string itemHeader)
        {
            tabControl.Items.Remove(GetTabItem(itemHeader));
            Tabs.Remove(GetTabItem(itemHeader));
        }

        public void RemoveAt(int index)
        {
            // Out-of-range indexes are ignored rather than thrown. The item is taken out of the
            // inner control before leaving Tabs, while the index still points to it.
            if (index >= 0 && index < Tabs.Count)
            {
                tabControl.Items.Remove(Tabs[index]);
                Tabs.RemoveAt(index);
            }
        }

        /// <summary>
        /// Expects a header that exists, since the looked-up tab is used without a null check.
        /// </summary>
        public void EnableTab(string itemHeader)
        {
            GetTabItem(itemHeader).IsEnabled = true;
        }

        public void DisableTab(string itemHeader)
        {
            GetTabItem(itemHeader).IsEnabled = false;
        }

        public void SelectTabItem(string itemHeader)
        {
            // An unknown header gives a null tab, which IndexOf turns into -1.
            SelectedTabIndex = Tabs.IndexOf(GetTabItem(itemHeader));
        }

        public TabItem GetTabItem(int index)
        {
            return Tabs[index];
        }

        public TabItem GetTabItem(string itemHeader)
        {
            // Compares with the Header object's own Equals, so a string header matches by value.
            // With duplicate headers the first match wins, and null is returned when nothing
            // matches.
            return Tabs.Where(t => t.Header.Equals(itemHeader)).FirstOrDefault();
        }

        /// <summary>
        /// Undoes the wrapping done by AddItem: it returns the ScrollViewer's content, or else the
        /// Grid's first child.
        /// </summary>
        public object GetTabItemContent(string itemHeader)
        {
            if(GetTabItem(itemHeader).Content is ScrollViewer)
            {
                return (GetTabItem(itemHeader).Content as ScrollViewer).Content;
            }
            else
            {
                return (GetTabItem(itemHeader).Content as Grid).Children[0];
            }
          
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public void ChangeVisual(MLThemes.Themes visualStyle)
        {
            switch (visualStyle)
            {
                case MLThemes.Themes.ExpressionDark:
                    TabItemForegroungColor = Brushes.White;
                    break;

                case MLThemes.Themes.ExpressionLight:
                    TabItemForegroungColor = Brushes.Black;
                    break;
            }
            MLThemes.MLThemeManager.SetTheme(tabControl, visualStyle);
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemes.MLThemeManager.SetTheme(obj, resourcePath);
        }

        public delegate void TabControlSelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

        public event TabControlSelectionChangedEventHandler onTabControlSelectionChanged;

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            onTabControlSelectionChanged?.Invoke(sender, e);
        }

        public event TabControlSelectionChangedEventHandler OnInformationClicked;

        /// <summary>
        /// The templated parent of the clicked border is the tab item. Its header is used to look
        /// the tab up in Tabs, and that tab is raised as the sender with null event args.
        /// </summary>
        private void infoBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string itemHeader = (string)((sender as Border).TemplatedParent as TabItem).Header;
            OnInformationClicked?.Invoke(GetTabItem(itemHeader), null);
        }

        public delegate void TabItemSelectionChangedEventHandle(object sender, MouseButtonEventArgs e);

        public event TabItemSelectionChangedEventHandle OnTabitemSelectionChanged;

        /// <summary>
        /// Passes the original sender and mouse args on unchanged, as a preview event raised before
        /// the inner control handles the press.
        /// </summary>
        private void contentPresenter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            OnTabitemSelectionChanged?.Invoke(sender, e);
        }

        public void TabItemVisibility(bool visible, string itemHeader)
        {
        }
    }
}
