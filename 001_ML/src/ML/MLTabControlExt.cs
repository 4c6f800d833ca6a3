/*
 * Tab control that takes the TabControlExt style and applies Common.CurrentTheme through
 * SfSkinManager at construction, then again whenever ChangeVisual receives a Themes value.
 */
using System.Windows;
using ML.MLThemes;
using Syncfusion.SfSkinManager;
using Syncfusion.Windows.Tools.Controls;

namespace ML {

    public class MLTabControlExt : TabControlExt, IMLVisual
    {
        public MLTabControlExt()
        {
            this.SetResourceReference(FrameworkElement.StyleProperty, typeof(TabControlExt));
            ChangeVisual(Common.CurrentTheme);
        }
        public void ChangeVisual(Themes visualStyle)
        {
            SfSkinManager.SetTheme(this, new Theme() { ThemeName = visualStyle == Themes.ExpressionLight ? "Office2019White" : "Office2019Black" });
        }

        /// <summary>
        /// Ignores both arguments, so resource-path theming has no effect on this control.
        /// </summary>
        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
        }
    }
}
