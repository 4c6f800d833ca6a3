// Stands in for the plot control ML.GraphManager.GraphManager, an outside library not to be had here.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ML.GraphManager
{
    public enum AnnotationType
    {
        Lines,
        MarkerLine,
        XY,
        Curve,
        DContinuosData
    }

    /// <summary>
    /// Keeps named graphs, stacked vertically, each with named curves and markers, and draws them.
    /// </summary>
    public class GraphManager : UserControl
    {
        public delegate void MarkerValueHandler(double x, double y);

        /// <summary>
        /// Raised while a marker is dragged, with the vertical marker's x and the horizontal marker's y.
        /// </summary>
        public event MarkerValueHandler getMarkerValue;

        private const string VerticalMarker = "VerticalMarker1";
        private const string HorizontalMarker = "HorizontalMarker1";

        private class Annotation
        {
            public Color Color;
            public bool Visible;
            public double[] X;
            public double[] Y;
        }

        private class Graph
        {
            public string Title;
            public string XTitle;
            public string YTitle;
            public bool Overview = true;
            public Dictionary<string, Annotation> Annotations = new Dictionary<string, Annotation>();
            // Null while the range follows the data; set by zooming.
            public Rect? Range;
            // Data range of the last drawing.
            public Rect Shown;
            public Grid Host = new Grid();
            public Canvas Frame = new Canvas();
            public Canvas Area = new Canvas { Background = Brushes.Transparent, ClipToBounds = true, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
        }

        private readonly Dictionary<string, Graph> graphs = new Dictionary<string, Graph>();
        private readonly Grid grid = new Grid();
        private bool zoomXY;
        private string dragMarker;

        public GraphManager()
        {
            Content = grid;
            // Hit-testable everywhere, so drops on the control reach its parent.
            Background = Brushes.Transparent;
        }

        #region Graphs
        public void ClearGraphList()
        {
            graphs.Clear();
            Layout();
        }

        public void AddGraph(string name, string xTitle, string yTitle)
        {
            Graph g = new Graph { Title = name, XTitle = xTitle, YTitle = yTitle };
            g.Host.Children.Add(g.Frame);
            g.Host.Children.Add(g.Area);
            g.Host.SizeChanged += (s, e) => Draw(g);
            g.Area.MouseWheel += (s, e) => Zoom(g, e);
            g.Area.MouseLeftButtonDown += (s, e) => StartDrag(g, e);
            g.Area.MouseMove += (s, e) => Drag(g, e);
            g.Area.MouseLeftButtonUp += (s, e) => { dragMarker = null; g.Area.ReleaseMouseCapture(); };
            graphs[name] = g;
            Layout();
        }

        // Only the name and the axis titles are used.
        public void AddGraph(string name, string xTitle, string yTitle, object a, double b, bool c, bool d, bool e, double f, bool h)
        {
            AddGraph(name, xTitle, yTitle);
        }

        public void SetGraphTitle(string graphName, string title)
        {
            if (!graphs.TryGetValue(graphName, out Graph g))
                return;
            g.Title = title;
            Draw(g);
        }

        public void ChangeOverviewVisibility(string graphName, bool visible)
        {
            if (!graphs.TryGetValue(graphName, out Graph g))
                return;
            g.Overview = visible;
        }

        public void EnableZoomXY()
        {
            zoomXY = true;
        }

        public void ApplyAutoScale()
        {
            foreach (Graph g in graphs.Values)
            {
                g.Range = null;
                Draw(g);
            }
        }
        #endregion

        #region Annotations
        // The flag and the trailing number are not used.
        public void AddAnnotation(string graphName, string name, AnnotationType type, Color color, bool flag, double[] x, double[] y, int n = 0)
        {
            if (!graphs.TryGetValue(graphName, out Graph g))
                return;
            g.Annotations[name] = new Annotation { Color = color, Visible = true, X = x, Y = y };
            Draw(g);
        }

        public void ClearCurve(string graphName, string name)
        {
            if (!graphs.TryGetValue(graphName, out Graph g))
                return;
            g.Annotations.Remove(name);
            Draw(g);
        }

        // The second flag is not used.
        public void ShowAnnotation(string graphName, string name, bool show, bool flag)
        {
            SetVisible(graphName, name, show);
        }

        public void HideAnnotation(string graphName, string name)
        {
            SetVisible(graphName, name, false);
        }

        // Only the positions x (vertical marker) and y (horizontal marker) are used. Markers start hidden.
        public void AddMarkers(string graphName, double a, double x, double b, double y, double c)
        {
            if (!graphs.TryGetValue(graphName, out Graph g))
                return;
            g.Annotations[VerticalMarker] = new Annotation { Color = Colors.OrangeRed, X = new[] { x }, Y = new double[0] };
            g.Annotations[HorizontalMarker] = new Annotation { Color = Colors.OrangeRed, X = new double[0], Y = new[] { y } };
            Draw(g);
        }

        public void RemoveMarkers(string graphName)
        {
            if (!graphs.TryGetValue(graphName, out Graph g))
                return;
            g.Annotations.Remove(VerticalMarker);
            g.Annotations.Remove(HorizontalMarker);
            Draw(g);
        }

        private void SetVisible(string graphName, string name, bool visible)
        {
            if (!graphs.TryGetValue(graphName, out Graph g) || !g.Annotations.TryGetValue(name, out Annotation a))
                return;
            a.Visible = visible;
            Draw(g);
        }
        #endregion

        #region Drawing
        private void Layout()
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            foreach (Graph g in graphs.Values)
            {
                Grid.SetRow(g.Host, grid.RowDefinitions.Count);
                grid.RowDefinitions.Add(new RowDefinition());
                grid.Children.Add(g.Host);
            }
        }

        private static bool IsMarker(string name)
        {
            return name == VerticalMarker || name == HorizontalMarker;
        }

        /// <summary>
        /// Range of the shown curves, widened where it is flat.
        /// </summary>
        private static Rect DataRange(Graph g)
        {
            double x0 = double.MaxValue, x1 = double.MinValue, y0 = double.MaxValue, y1 = double.MinValue;
            foreach (KeyValuePair<string, Annotation> pair in g.Annotations)
            {
                if (!pair.Value.Visible || IsMarker(pair.Key))
                    continue;
                int count = Math.Min(pair.Value.X.Length, pair.Value.Y.Length);
                for (int i = 0; i < count; i++)
                {
                    x0 = Math.Min(x0, pair.Value.X[i]);
                    x1 = Math.Max(x1, pair.Value.X[i]);
                    y0 = Math.Min(y0, pair.Value.Y[i]);
                    y1 = Math.Max(y1, pair.Value.Y[i]);
                }
            }
            if (x0 > x1)
                return new Rect(0, 0, 1, 1);
            if (x1 == x0)
            {
                x0 -= 0.5;
                x1 += 0.5;
            }
            if (y1 == y0)
            {
                y0 -= 0.5;
                y1 += 0.5;
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        private void Draw(Graph g)
        {
            g.Frame.Children.Clear();
            double width = g.Host.ActualWidth, height = g.Host.ActualHeight;
            Rect plot = new Rect(56, 22, Math.Max(1, width - 66), Math.Max(1, height - 60));
            g.Shown = g.Range ?? DataRange(g);

            g.Area.Margin = new Thickness(plot.Left, plot.Top, 0, 0);
            g.Area.Width = plot.Width;
            g.Area.Height = plot.Height;
            DrawCurves(g.Area, g, g.Shown);

            g.Frame.Children.Add(Box(plot));
            AddText(g.Frame, g.Title, plot.Left, 2, plot.Width, TextAlignment.Center, FontWeights.Bold);
            AddText(g.Frame, g.Shown.Left.ToString("G4"), plot.Left, plot.Bottom + 2, plot.Width, TextAlignment.Left, FontWeights.Normal);
            AddText(g.Frame, g.Shown.Right.ToString("G4"), plot.Left, plot.Bottom + 2, plot.Width, TextAlignment.Right, FontWeights.Normal);
            AddText(g.Frame, g.XTitle, plot.Left, plot.Bottom + 18, plot.Width, TextAlignment.Center, FontWeights.Normal);
            AddText(g.Frame, g.Shown.Bottom.ToString("G4"), 16, plot.Top, 38, TextAlignment.Right, FontWeights.Normal);
            AddText(g.Frame, g.Shown.Top.ToString("G4"), 16, plot.Bottom - 16, 38, TextAlignment.Right, FontWeights.Normal);
            TextBlock yTitle = AddText(g.Frame, g.YTitle, 0, plot.Top, plot.Height, TextAlignment.Center, FontWeights.Normal);
            yTitle.LayoutTransform = new RotateTransform(-90);
        }

        /// <summary>
        /// Draws the shown curves and markers of a graph, scaled from range onto the canvas.
        /// </summary>
        private static void DrawCurves(Canvas canvas, Graph g, Rect range)
        {
            canvas.Children.Clear();
            double width = canvas.Width, height = canvas.Height;
            foreach (KeyValuePair<string, Annotation> pair in g.Annotations)
            {
                Annotation a = pair.Value;
                if (!a.Visible)
                    continue;
                Brush brush = new SolidColorBrush(a.Color);
                if (pair.Key == VerticalMarker)
                {
                    double px = (a.X[0] - range.Left) / range.Width * width;
                    canvas.Children.Add(new Line { X1 = px, X2 = px, Y1 = 0, Y2 = height, Stroke = brush, StrokeThickness = 1.5 });
                    continue;
                }
                if (pair.Key == HorizontalMarker)
                {
                    double py = height - (a.Y[0] - range.Top) / range.Height * height;
                    canvas.Children.Add(new Line { X1 = 0, X2 = width, Y1 = py, Y2 = py, Stroke = brush, StrokeThickness = 1.5 });
                    continue;
                }
                PointCollection points = new PointCollection();
                int count = Math.Min(a.X.Length, a.Y.Length);
                for (int i = 0; i < count; i++)
                    points.Add(new Point((a.X[i] - range.Left) / range.Width * width, height - (a.Y[i] - range.Top) / range.Height * height));
                canvas.Children.Add(new Polyline { Points = points, Stroke = brush, StrokeThickness = 1 });
            }
        }

        private static Rectangle Box(Rect r)
        {
            Rectangle box = new Rectangle { Width = r.Width, Height = r.Height, Stroke = Brushes.Gray, StrokeThickness = 1 };
            Canvas.SetLeft(box, r.Left);
            Canvas.SetTop(box, r.Top);
            return box;
        }

        private static TextBlock AddText(Canvas canvas, string text, double left, double top, double width, TextAlignment alignment, FontWeight weight)
        {
            TextBlock block = new TextBlock { Text = text, Width = width, TextAlignment = alignment, FontWeight = weight, FontSize = 11 };
            Canvas.SetLeft(block, left);
            Canvas.SetTop(block, top);
            canvas.Children.Add(block);
            return block;
        }
        #endregion

        #region Mouse
        /// <summary>
        /// Data point under a position on the plot area.
        /// </summary>
        private static Point ToData(Graph g, Point p)
        {
            return new Point(g.Shown.Left + p.X / g.Area.Width * g.Shown.Width, g.Shown.Top + (g.Area.Height - p.Y) / g.Area.Height * g.Shown.Height);
        }

        private void Zoom(Graph g, MouseWheelEventArgs e)
        {
            if (!zoomXY)
                return;
            double factor = e.Delta > 0 ? 0.8 : 1.25;
            Point c = ToData(g, e.GetPosition(g.Area));
            Rect r = g.Shown;
            g.Range = new Rect(c.X - (c.X - r.Left) * factor, c.Y - (c.Y - r.Top) * factor, r.Width * factor, r.Height * factor);
            Draw(g);
            e.Handled = true;
        }

        private void StartDrag(Graph g, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(g.Area);
            if (g.Annotations.TryGetValue(VerticalMarker, out Annotation v) && v.Visible
                && Math.Abs((v.X[0] - g.Shown.Left) / g.Shown.Width * g.Area.Width - p.X) <= 4)
                dragMarker = VerticalMarker;
            else if (g.Annotations.TryGetValue(HorizontalMarker, out Annotation h) && h.Visible
                && Math.Abs(g.Area.Height - (h.Y[0] - g.Shown.Top) / g.Shown.Height * g.Area.Height - p.Y) <= 4)
                dragMarker = HorizontalMarker;
            else
                return;
            g.Area.CaptureMouse();
            e.Handled = true;
        }

        private void Drag(Graph g, MouseEventArgs e)
        {
            if (dragMarker == null || !g.Area.IsMouseCaptured)
                return;
            Point p = ToData(g, e.GetPosition(g.Area));
            if (dragMarker == VerticalMarker)
                g.Annotations[VerticalMarker].X[0] = p.X;
            else
                g.Annotations[HorizontalMarker].Y[0] = p.Y;
            DrawCurves(g.Area, g, g.Shown);
            getMarkerValue?.Invoke(g.Annotations[VerticalMarker].X[0], g.Annotations[HorizontalMarker].Y[0]);
        }
        #endregion
    }
}
