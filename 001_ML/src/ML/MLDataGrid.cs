/*
 * Wraps SfDataGrid so it keeps the base grid's style and can switch skin by a Themes value or a
 * resource path.
 */
using System.Windows;
using ML.MLThemes;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;

namespace ML {

    public class MLDataGrid : SfDataGrid
    {
        public MLDataGrid()
        {
            // Implicit styles are keyed by exact type, so without this reference the derived grid
            // would miss the SfDataGrid style.
            this.SetResourceReference(FrameworkElement.StyleProperty, typeof(SfDataGrid));
        }
        public void ChangeVisual(Themes visualStyle)
        {
            SkinStorage.SetVisualStyle(this, visualStyle == Themes.Expression ? "Blend" : visualStyle.ToString());
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }
    }
}
