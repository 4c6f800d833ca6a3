using System;

namespace ML
{
    /// <summary>
    /// A UIElement that hosts popups over its content.
    /// </summary>
    public interface IMLPopupContainer
    {
        event Action OnDeFocus;
        void AddPopup(IMLPopup popup);
        void RemovePopup(IMLPopup popup);
    }
}
