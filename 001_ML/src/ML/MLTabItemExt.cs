/*
 * Tab item that takes the TabItemExt style and applies Common.CurrentTheme through SfSkinManager
 * when constructed.
 */
using System.Windows;
using ML.MLThemes;
using Syncfusion.SfSkinManager;
using Syncfusion.Windows.Tools.Controls;

namespace ML {

    public class MLTabItemExt : TabItemExt
    {
        public MLTabItemExt()
        {
            // Keyed by TabItemExt so the implicit tab-item style still reaches this subclass.
            this.SetResourceReference(FrameworkElement.StyleProperty, typeof(TabItemExt));
            ChangeVisual(Common.CurrentTheme);
        }
        public void ChangeVisual(Themes visualStyle)
        {
            // ExpressionLight gives Office2019White; any other value gives Office2019Black.
            SfSkinManager.SetTheme(this, new Theme() { ThemeName = visualStyle == Themes.ExpressionLight ? "Office2019White" : "Office2019Black" });
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
        }
    }
}
