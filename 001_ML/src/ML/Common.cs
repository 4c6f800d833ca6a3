using ML.MLThemes;

namespace ML
{
    public static class Common
    {
        /// <summary>
        /// The theme controls take when they are created or a message box is shown.
        /// </summary>
        public static Themes CurrentTheme { get; set; } = Themes.ExpressionDark;
    }
}
