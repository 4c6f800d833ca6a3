/*
 * Wraps the Syncfusion color picker so it keeps the base picker's style and can be re-themed
 * through its two ChangeVisual methods.
 */
using System.Windows;
using ML.MLThemes;
using Syncfusion.Windows.Shared;

namespace ML {

    public class MLColorPicker : ColorPicker, IMLVisual
    {
        public MLColorPicker()
        {
            this.SetResourceReference(FrameworkElement.StyleProperty, typeof(ColorPicker));
        }
        public void ChangeVisual(Themes visualStyle)
        {
            // Themes.Expression maps to "Blend"; any other value passes its enum name unchanged.
            SkinStorage.SetVisualStyle(this, visualStyle == Themes.Expression ? "Blend" : visualStyle.ToString());
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            MLThemeManager.SetTheme(obj, resourcePath);
        }
    }
}
