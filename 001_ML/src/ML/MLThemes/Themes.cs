/*
 * Theme names; ExpressionDark is the default in both Common and MLThemeManager.
 */
namespace ML.MLThemes
{
    public enum Themes
    {
        Expression,
        ExpressionDark,
        ExpressionLight,
        Dark,
        Light
    }
}
