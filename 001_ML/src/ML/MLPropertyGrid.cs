/*
 * Wraps the Syncfusion PropertyGrid, keeping its base style and applying the current theme as soon
 * as it is built, through SfSkinManager rather than SkinStorage.
 */
using System.Windows;
using ML.MLThemes;
using Syncfusion.SfSkinManager;
using Syncfusion.Windows.PropertyGrid;

namespace ML {

    public class MLPropertyGrid : Syncfusion.Windows.PropertyGrid.PropertyGrid
    {
        public MLPropertyGrid()
        {
            this.SetResourceReference(FrameworkElement.StyleProperty, typeof(Syncfusion.Windows.PropertyGrid.PropertyGrid));
            ChangeVisual(Common.CurrentTheme);
        }

        public void ChangeVisual(Themes visualStyle)
        {
            // Only ExpressionLight gives Office2019White; every other Themes value, Expression
            // included, gives Office2019Black.
            SfSkinManager.SetTheme(this, new Theme() { ThemeName = visualStyle == Themes.ExpressionLight ? "Office2019White" : "Office2019Black" });
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }
    }
}
