using System;
using System.Linq;
using System.Windows;

namespace ML.MLThemes
{
    public static class MLThemeManager
    {
        /// <summary>
        /// The theme last given to an element. It is inherited, so the element's children carry it
        /// too.
        /// </summary>
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme", typeof(Themes), typeof(MLThemeManager),
            new FrameworkPropertyMetadata(Themes.ExpressionDark, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetTheme(DependencyObject obj, Themes theme)
        {
            obj.SetValue(ThemeProperty, theme);
        }

        /// <summary>
        /// Merges the ResourceDictionary at resourcePath into the element's resources and removes
        /// the one a previous call merged. Elements that are not FrameworkElements are left alone.
        /// </summary>
        public static void SetTheme(DependencyObject obj, string resourcePath)
        {
            FrameworkElement targetElement = obj as FrameworkElement;
            if (null == targetElement)
            {
                return;
            }
            ThemeDictionary newDictionary = new ThemeDictionary();
            newDictionary.Source = new Uri(resourcePath, UriKind.RelativeOrAbsolute);
            targetElement.Resources.MergedDictionaries.Insert(0, newDictionary);
            foreach (var dict in targetElement.Resources.MergedDictionaries.OfType<ThemeDictionary>().ToList())
            {
                if (newDictionary != dict)
                {
                    targetElement.Resources.MergedDictionaries.Remove(dict);
                }
            }
        }

        /// <summary>
        /// Marks the dictionaries SetTheme merged, so the next call finds and replaces them.
        /// </summary>
        class ThemeDictionary : ResourceDictionary
        {
        }
    }
}
