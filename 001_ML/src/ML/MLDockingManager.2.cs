using System.Windows;
using System.Windows.Media;
using Syncfusion.PropertyGrid;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Tools;
using Syncfusion.UI.Xaml.Grid;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Windows.Automation.Peers;
namespace ML
{
    /// <summary>
    /// Themed docking manager whose look is switched between a dark and a light skin through
    /// ChangeVisual.
    /// </summary>
    public class MLDockingManager : DockingManager,IMLVisual
    {
        public MLDockingManager() : base()
        {
            // Keys the style lookup to the base type so this subclass picks up the DockingManager
            // style from resources.
            SetResourceReference(FrameworkElement.StyleProperty, typeof(DockingManager));
        }
        /// <summary>
        /// Visual design change
        /// </summary>
        public void ChangeVisual(ML.MLThemes.Themes visualStyle)
        {
            // Only Dark selects the dark pair; every other value gets the light pair. The
            // SkinStorage style and the SfSkinManager theme are always set together.
            if (visualStyle == MLThemes.Themes.Dark)
            {
                Syncfusion.Windows.Shared.SkinStorage.SetVisualStyle(this, "Blend");
                Syncfusion.SfSkinManager.SfSkinManager.SetTheme(this, new Syncfusion.SfSkinManager.Theme() { ThemeName = "Office2019Black" });
            }
            else
            {
                Syncfusion.Windows.Shared.SkinStorage.SetVisualStyle(this, "Metro");
                Syncfusion.SfSkinManager.SfSkinManager.SetTheme(this, new Syncfusion.SfSkinManager.Theme() { ThemeName = "Office2019White" });
            }
        }

        /// <summary>
        /// Applies the theme at resourcePath to obj, which need not be this manager.
        /// </summary>
        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemes.MLThemeManager.SetTheme(obj, resourcePath);

        }


    }
}
