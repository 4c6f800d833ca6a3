/*
 * Wraps SfTreeView with the base tree view's style; it applies no theme in its constructor, so its
 * skin changes only through ChangeVisual.
 */
using System.Windows;
using ML.MLThemes;
using Syncfusion.UI.Xaml.TreeView;
using Syncfusion.Windows.Shared;

namespace ML {

    public class MLTreeview : SfTreeView
    {
        public MLTreeview()
        {
            this.SetResourceReference(FrameworkElement.StyleProperty, typeof(SfTreeView));
        }
        public void ChangeVisual(Themes visualStyle)
        {
            // Expression becomes "Blend"; other values pass their enum names.
            SkinStorage.SetVisualStyle(this, visualStyle == Themes.Expression ? "Blend" : visualStyle.ToString());
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }
    }
}
