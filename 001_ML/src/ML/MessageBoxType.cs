namespace ML
{
    /// <summary>
    /// The kinds of MLMsgBox.Show(caption, msg, type): each gives its buttons and icon.
    /// </summary>
    public enum MessageBoxType
    {
        ConfirmationWithYesNo,
        ConfirmationWithYesNoCancel,
        Information,
        Error,
        Warning,
        YesNo,
        Failed
    }
}
