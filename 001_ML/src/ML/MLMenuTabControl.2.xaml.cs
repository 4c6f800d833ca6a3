using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using ML.MLThemes;
using System.Collections.Specialized;

namespace ML
{
    /// <summary>
    /// Интерация с элементом управления MLTabControl
    /// </summary>
    public partial class MLMenuTabControl : UserControl, INotifyPropertyChanged, IMLTabControl, IMLVisual
    {
        private Style _tabItemStyle;

        #region Dependency Properties
        /// <summary>
        /// The White default matches the ExpressionDark foreground set in ChangeVisual.
        /// </summary>
        private static readonly DependencyProperty TabItemForegroungColorProperty =
           DependencyProperty.Register("TabItemForegroungColor", typeof(Brush), typeof(MLMenuTabControl),
                                       new PropertyMetadata { DefaultValue = Brushes.White});

        private static readonly DependencyProperty TabsProperty =
            DependencyProperty.Register("Tabs", typeof(ObservableCollection<TabItem>), typeof(MLMenuTabControl));

        private static readonly DependencyProperty SelectedTabIndexProperty =
            DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(MLMenuTabControl));
        
        private static readonly DependencyProperty TabPositionProperty =
            DependencyProperty.Register("TabPosition", typeof(Dock), typeof(MLMenuTabControl),
                                        new PropertyMetadata(Dock.Left, OnDependencyChangeWrapper));
        #endregion

        #region Свойства
        public Brush TabItemForegroungColor
        {
            get { return (Brush)GetValue(TabItemForegroungColorProperty); }
            set { SetValue(TabItemForegroungColorProperty, value); }
        }

        /// <summary>
        /// Внутренняя коллекция Tab
        /// </summary>
        public ItemCollection Items
        {
            get { return tabControl.Items; }
        }

        /// <summary>
        /// Кастомная коллекция Tab'ов
        /// </summary>
        public ObservableCollection<TabItem> Tabs
        {
            get { return (ObservableCollection<TabItem>)GetValue(TabsProperty); }
            set { SetValue(TabsProperty, value); }
        }

        /// <summary>
        /// Индекс текущего Tab'а
        /// </summary>
        public int SelectedTabIndex
        {
            get { return (int)GetValue(SelectedTabIndexProperty); }
            set { SetValue(SelectedTabIndexProperty, value); }
        }

        /// <summary>
        /// Положения вкладок внутри элемента управления
        /// </summary>
        public Dock TabPosition
        {
            get { return (Dock)GetValue(TabPositionProperty); }
            set { SetValue(TabPositionProperty, value); }
        }
        #endregion

        public MLMenuTabControl()
        {
            InitializeComponent();//Initialize the component, always the first thing in a control constructor

            DataContext = this;   //Set the DataContext to itself for the bindings to work           
            MLThemeManager.SetTheme(tabControl, Common.CurrentTheme);
            
            // Each instance gets its own collection here rather than a shared metadata default,
            // and the handler is attached before any tab can be added.
            Tabs = new ObservableCollection<TabItem>();
            Tabs.CollectionChanged += Tabs_CollectionChanged;

            // The Left default never fires the property-changed callback, so the matching style is
            // loaded here by hand.
            _tabItemStyle = Resources["LeftMenuTabItemStyle"] as Style;
        }


        private static void OnDependencyChangeWrapper(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MLMenuTabControl).OnDependencyChanged(e);
        }
        private void OnDependencyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The chosen style is used only by tabs created later in AddItem, and existing tabs
            // keep their style. A missing resource key yields null through 'as'.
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

        #region Обработчики событий
        /// <summary>
        /// Обработчик - Изменение коллекции Tab'ов
        /// (иммитация сдвига SelectionIndex в TabControl'е)
        /// </summary>
        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Adding a tab moves SelectedTabIndex to the new tab's position, so the most
                    // recently added tab becomes the selected index.
                    SelectedTabIndex = e.NewStartingIndex;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // After a removal the index stays at the removed tab's position, so the next
                    // tab slides into it: removing index 1 of 0..3 leaves 1 pointing at the former
                    // index 2. Clear raises Reset, which no case handles, so the index is left
                    // unchanged.
                    SelectedTabIndex = e.OldStartingIndex;
                    break;
            }
        }
        #endregion

        #region Публичные методы
        /// <summary>
        /// Добавить Tab в элемент управления
        /// </summary>
        /// <param name="itemHeader">Заголовок Tab</param>
        /// <param name="itemContent">Содержимое Tab</param>
        public void AddItem(string itemHeader, object itemContent)
        {
            ScrollViewer scViewer = new ScrollViewer();
            scViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            scViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            scViewer.Content = itemContent;

            TabItem tabItem = new TabItem
            {
                Header = itemHeader,
                Content = scViewer,
                Style = _tabItemStyle
            };

            // Tabs is updated first, so CollectionChanged sets SelectedTabIndex before the item is
            // in tabControl.Items.
            Tabs.Add(tabItem);
            tabControl.Items.Add(tabItem);
        }
        /// <summary>
        /// Очистить коллекцию Tabs
        /// </summary>
        public void ClearItems()
        {
            Tabs.Clear();
        }
        /// <summary>
        /// Удалить item из коллекции Tabs, по заголовку
        /// </summary>
        /// <param name="itemHeader">Заголовок Tab</param>
        public void RemoveItem(string itemHeader)
        {
            // An unknown header passes null, which Remove ignores without changing the collection.
            Tabs.Remove(GetTabItem(itemHeader));
        }
        /// <summary>
        /// Удалить вкладку по индексу
        /// </summary>
        /// <param name="index">Индекс вкладки</param>
        public void RemoveAt(int index)
        {
            // An out-of-range index is ignored instead of throwing.
            if (index >= 0 && index < Tabs.Count)
            {
                Tabs.RemoveAt(index);
            }
        }
        /// <summary>
        /// Задать Tab'у, доступность(интерактивность)
        /// </summary>
        /// <param name="itemHeader">Заголовок Tab</param>
        public void EnableTab(string itemHeader) 
        {
            // The header must match an existing tab, otherwise the null result throws.
            GetTabItem(itemHeader).IsEnabled = true;
        }
        /// <summary>
        /// Задать Tab'у, недоступность(неинтерактивность)
        /// </summary>
        /// <param name="itemHeader">Заголовок Tab</param>
        public void DisableTab(string itemHeader)
        {
            // The header must match an existing tab, otherwise the null result throws.
            GetTabItem(itemHeader).IsEnabled = false;
        }
        /// <summary>
        /// Выбрать Tab по заголовку
        /// </summary>
        /// <param name="itemHeader">Заголовок Tab</param>
        public void SelectTabItem(string itemHeader)
        {
            // An unknown header sets the index to -1.
            SelectedTabIndex = Tabs.IndexOf(GetTabItem(itemHeader));
        }
        /// <summary>
        /// Получить Tab по заголовку
        /// </summary>
        /// <param name="itemHeader">Заголовок Tab</param>
        public TabItem GetTabItem(string itemHeader)
        {
            // With duplicate headers only the first match is returned. A tab in Tabs with a null
            // Header throws here.
            return Tabs.Where(t => t.Header.Equals(itemHeader)).FirstOrDefault();
        }
        /// <summary>
        /// Получить содержимое Tab'а по заголовку
        /// </summary>
        /// <param name="itemHeader">Заголовок Tab</param>
        public object GetTabItemContent(string itemHeader)
        {
            // This works only for tabs built by AddItem, whose content is wrapped in a
            // ScrollViewer. Any other tab, or an unknown header, throws.
            return (GetTabItem(itemHeader).Content as ScrollViewer).Content;
        }
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// событие для реализации INotifyPropertyChanged
        /// </summary>
        /// <param name="propName">Имя свойства</param>
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }



        #region Visual
        public void ChangeVisual(Themes visualStyle)
        {
            switch (visualStyle)
            {
                case Themes.ExpressionDark:
                    // Other themes keep the current foreground but still get the theme applied
                    // below.
                    TabItemForegroungColor = Brushes.White;
                    break;
                case Themes.ExpressionLight:
                    TabItemForegroungColor = Brushes.Black;
                    break;
            }

            MLThemeManager.SetTheme(tabControl, visualStyle);
        }
        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }
        #endregion



        public event TabControlSelectionChangedEventHandler onTabControlSelectionChanged;
        public delegate void TabControlSelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selectors inside tab content also
            // reach subscribers here. The sender is the inner TabControl, not this control.
            onTabControlSelectionChanged?.Invoke(sender, e);
        }



    }
}
