using System;
using System.Linq;
using System.Windows;

namespace IXROREL
{
    /// <summary>
    /// The true flag makes any use of this type a compile error rather than a warning.
    /// </summary>
    [Obsolete("ThemeResourceDictionary is deprecatd, please use ThemeManager instead",true)]
    class ThemeResourceDictionary : ResourceDictionary
    {
        public ThemeResourceDictionary()
        {

        }
    }
    /// <summary>
    /// reusable helper to help defining a theme, changing a theme
    /// during runtime
    /// </summary>
    [Obsolete("MLThemeSelector is deprecatd, please use ThemeManager instead", true)]
    internal sealed class MLThemeSelector : DependencyObject
    {
        /// <summary>
        /// URL of Blend theme
        /// </summary>
        public static Uri BlendStyleURL = new Uri("pack://application:,,,/IXROREL-Framework;component/Themes/Blend.xaml", UriKind.RelativeOrAbsolute);
        /// <summary>
        /// URL of Metro theme
        /// </summary>
        public static Uri MetroStyleURL = new Uri("pack://application:,,,/IXROREL-Framework;component/Themes/Metro.xaml", UriKind.RelativeOrAbsolute);
        #region Attached Property

        /// <summary>
        /// Identifies the CurrentThemeDictionary XAML attached property.
        /// </summary>
        public static readonly DependencyProperty CurrentThemeDictionaryProperty =
            DependencyProperty.RegisterAttached(
                "CurrentThemeDictionary",
                typeof(Uri),
                typeof(MLThemeSelector),
                new UIPropertyMetadata(null, CurrentThemeDictionaryChanged));
        public static Uri GetCurrentThemeDictionary(DependencyObject obj)
        {
            // Null when no theme has been set on the element.
            return (Uri)obj.GetValue(CurrentThemeDictionaryProperty);
        }

        public static void SetCurrentThemeDictionary(DependencyObject obj,Uri value)
        {
            obj.SetValue(CurrentThemeDictionaryProperty, value);
        }
        /// <summary>
        /// initialize style
        /// </summary>
        public static void InitializeStyle(DependencyObject obj)
        {
            // Setting the property raises the change callback, so this applies the Blend theme at
            // once.
            obj.SetValue(CurrentThemeDictionaryProperty, BlendStyleURL);
        }
        private static void CurrentThemeDictionaryChanged(DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Non-FrameworkElement targets are ignored because only they expose Resources.
            if (obj is FrameworkElement)
            {
                ApplyTheme(obj as FrameworkElement,
                    GetCurrentThemeDictionary(obj));
            }
        }
        #endregion

        #region Internal

        /// <summary>
        /// Loads a ResourceDictionary and adds it to the target
        /// element's resource dictionary if it isn't an empty Uri,
        /// otherwise, does nothing.  Also removes any theme
        /// dictionary that was applied before.
        /// </summary>
        private static void ApplyTheme(FrameworkElement targetElement, Uri dictionaryUri)
        {
            if (null == targetElement)
            {
                return;
            }

            // First ensure the target (if any) only contains
            // one ResourceDictionary, the one we are loading.
            ThemeResourceDictionary newDictionary = null;
            // A null Uri applies no new theme but still removes the old theme dictionaries below,
            // which clears the theme.
            if (dictionaryUri != null)
            {
                newDictionary = new ThemeResourceDictionary();
                newDictionary.Source = dictionaryUri;
                // Inserting at index zero places the theme first, so later merged dictionaries
                // override its keys. It is added before the old ones are removed so resources are
                // never briefly missing.
                targetElement.Resources.MergedDictionaries.Insert(0, newDictionary);
            }

            // Remove any old theme dictionaries
            var dictsToRemove = targetElement.Resources.MergedDictionaries.OfType<ThemeResourceDictionary>().Select(dictionary => dictionary).ToList();
            // The list is materialised first because the loop removes from the collection it
            // queried.
            foreach (var dict in dictsToRemove)
            {
                // Don't remove the dictionary we just added
                if (newDictionary != dict)
                {
                    targetElement.Resources.MergedDictionaries.Remove(dict);
                }
            }
        }
        #endregion
    }
}
