/*
 * Wraps DocumentContainer with the base control's style; ChangeVisual skins it from a Themes
 * value, and the overload applies a resource path to whatever object is passed.
 */
using System.Windows;
using ML.MLThemes;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;

namespace ML {

    public class MLDocumentContainer : DocumentContainer
    {
        public MLDocumentContainer()
        {
            this.SetResourceReference(FrameworkElement.StyleProperty, typeof(DocumentContainer));
        }
        public void ChangeVisual(Themes visualStyle)
        {
            SkinStorage.SetVisualStyle(this, visualStyle == Themes.Expression ? "Blend" : visualStyle.ToString());
        }

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
            // Acts on obj, which need not be this container.
            MLThemeManager.SetTheme(obj, resourcePath);
        }
    }
}
