/*
 * Switches a docking manager between a dark and a light look, and passes theme resources on to any
 * element. Each branch of the first ChangeVisual sets both the visual style and the skin manager
 * theme, so the two always change together.
 */
using ML.MLThemes;
using Syncfusion.SfSkinManager;
using Syncfusion.Windows.Shared;
using System.Windows;
using System.Windows.Controls;

namespace ML
{
    public class MLDockingManager : Syncfusion.Windows.Tools.Controls.DockingManager,IMLVisual
    {
        public MLDockingManager()
        {
            // Points Style at the resource keyed by the base docking manager type, so this
            // subclass uses the base class's default style.
            SetResourceReference(FrameworkElement.StyleProperty, typeof(Syncfusion.Windows.Tools.Controls.DockingManager));
        }
        public void ChangeVisual(MLThemes.Themes visualStyle)
        {
            if (visualStyle == MLThemes.Themes.Dark)
            {
                SkinStorage.SetVisualStyle(this, "Blend");
                SfSkinManager.SetTheme(this, new Theme { ThemeName = "Office2019Black" });
            }
            else
            {
                SkinStorage.SetVisualStyle(this, "Metro");
                SfSkinManager.SetTheme(this, new Theme { ThemeName = "Office2019White" });
            }
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }
    }
}
