/*
 * Contract for a popup that a container hosts, shows beside its sender and closes.
 */
namespace ML
{
    public interface IMLPopup
    {
        string Name { get; }
        bool IsPinned { get; }
        void Close();
        void Show(object sender, IMLPopupContainer container, System.Drawing.Point point, bool considerBoundings);
    }
}
