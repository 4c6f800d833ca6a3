using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ML
{
    /// <summary>
    /// A window that draws its own title bar (title, minimise, maximise and close buttons) and
    /// hosts popups in a layer over its content.
    /// </summary>
    public class MLChromelessWindow : Window, IMLPopupContainer
    {
        public static readonly DependencyProperty ShowMinimiseButtonProperty = DependencyProperty.Register("ShowMinimiseButton", typeof(bool), typeof(MLChromelessWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowMaximiseButtonProperty = DependencyProperty.Register("ShowMaximiseButton", typeof(bool), typeof(MLChromelessWindow), new PropertyMetadata(true));

        public event Action OnDeFocus;

        public MLChromelessWindow()
        {
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri("/ML-Framework;component/Themes/MLChromelessWindow.xaml", UriKind.Relative);
            this.Style = rd["MLChromelessWindowStyle"] as Style;
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => WindowState = WindowState.Minimized));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, (s, e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized));
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => Close()));
            // A press that nothing inside handled (popups handle their own) closes unpinned popups.
            MouseDown += (s, e) => OnDeFocus?.Invoke();
            // A closed window lets go of its content, so that the content can be shown again in
            // another window.
            Closed += (s, e) => Content = null;
        }

        public bool ShowMinimiseButton
        {
            get { return (bool)GetValue(ShowMinimiseButtonProperty); }
            set { SetValue(ShowMinimiseButtonProperty, value); }
        }

        public bool ShowMaximiseButton
        {
            get { return (bool)GetValue(ShowMaximiseButtonProperty); }
            set { SetValue(ShowMaximiseButtonProperty, value); }
        }

        /// <summary>
        /// Moves the popup into this window's popup layer, taking it from the layer it was in.
        /// </summary>
        public void AddPopup(IMLPopup popup)
        {
            UIElement element = popup as UIElement;
            ApplyTemplate();
            Grid layer = GetTemplateChild("PART_PopupLayer") as Grid;
            if (!layer.Children.Contains(element))
            {
                (VisualTreeHelper.GetParent(element) as Panel)?.Children.Remove(element);
                layer.Children.Add(element);
            }
        }

        public void RemovePopup(IMLPopup popup)
        {
            (GetTemplateChild("PART_PopupLayer") as Grid)?.Children.Remove(popup as UIElement);
        }
    }
}
