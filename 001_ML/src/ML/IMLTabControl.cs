/*
 * Marker interface with no members; implementing it adds no behaviour.
 */
namespace ML
{
    public interface IMLTabControl
    {
    }
}
