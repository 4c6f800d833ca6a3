/*
 * Icons a message box can show, with None meaning no icon.
 */
namespace ML
{
    public enum MessageBoxImage
    {
        None,
        Error,
        Question,
        Warning,
        Information,
        Exclamation
    }
}
