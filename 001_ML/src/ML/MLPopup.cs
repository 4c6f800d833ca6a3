using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ML
{
    public enum PopupAlignment
    {
        /// <summary>Below the sender, left edges aligned.</summary>
        Bottom,
        /// <summary>Below the sender, centred on it.</summary>
        BottomCenter,
        /// <summary>Below the sender, right edges aligned, so it opens to the left.</summary>
        BottomLeft
    }

    /// <summary>
    /// Size of a popup; NaN sizes it to its content.
    /// </summary>
    public class PopupProperties
    {
        public double width = double.NaN;
        public double height = double.NaN;
    }

    /// <summary>
    /// A framed panel shown by MLPopupManager in its container's popup layer, placed by the
    /// element that opened it. It is the logical parent of its content.
    /// </summary>
    public class MLPopup : Border, IMLPopup
    {
        PopupProperties popupProperties = new PopupProperties();
        Point dragStart;

        public MLPopup()
        {
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A pinned popup stays open when the manager closes the others.
        /// </summary>
        public bool IsPinned { get; set; }
        /// <summary>
        /// The popup can be dragged by any part its content leaves to it.
        /// </summary>
        public bool IsMovable { get; set; }
        public bool IsPinnable { get; set; }
        /// <summary>
        /// MLPopupManager.CloseAll(true) closes only popups with this set.
        /// </summary>
        public bool ClosedOnWindowClose { get; set; } = true;
        public PopupAlignment PopupAlignment { get; set; }

        public PopupProperties PopupProperties
        {
            get { return popupProperties; }
            set
            {
                popupProperties = value;
                Width = value.width;
                Height = value.height;
            }
        }

        /// <summary>
        /// An element that sits in a panel is taken out of it.
        /// </summary>
        public UIElement PopupContent
        {
            get { return Child; }
            set
            {
                (LogicalTreeHelper.GetParent(value) as Panel)?.Children.Remove(value);
                Child = value;
            }
        }

        /// <summary>
        /// Shows the popup below the sender, offset by point. With considerBoundings it is kept
        /// inside the layer that holds it.
        /// </summary>
        public void Show(object sender, IMLPopupContainer container, System.Drawing.Point point, bool considerBoundings)
        {
            UIElement layer = VisualTreeHelper.GetParent(this) as UIElement;
            FrameworkElement target = sender as FrameworkElement;
            Visibility = Visibility.Visible;
            Margin = new Thickness();
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Point origin = target.TranslatePoint(new Point(0, target.ActualHeight), layer);
            double left = origin.X + point.X;
            double top = origin.Y + point.Y;
            if (PopupAlignment == PopupAlignment.BottomCenter)
                left += (target.ActualWidth - DesiredSize.Width) / 2;
            else if (PopupAlignment == PopupAlignment.BottomLeft)
                left += target.ActualWidth - DesiredSize.Width;
            if (considerBoundings)
            {
                left = System.Math.Max(0, System.Math.Min(left, layer.RenderSize.Width - DesiredSize.Width));
                top = System.Math.Max(0, System.Math.Min(top, layer.RenderSize.Height - DesiredSize.Height));
            }
            Margin = new Thickness(left, top, 0, 0);
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Presses inside the popup end here, so its container does not take them as a press
        /// elsewhere (which closes popups).
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (IsMovable && e.ChangedButton == MouseButton.Left)
            {
                dragStart = e.GetPosition(this);
                CaptureMouse();
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
            {
                Point p = e.GetPosition(VisualTreeHelper.GetParent(this) as UIElement);
                Margin = new Thickness(p.X - dragStart.X, p.Y - dragStart.Y, 0, 0);
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            ReleaseMouseCapture();
        }
    }
}
