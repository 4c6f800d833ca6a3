namespace Vision
{
    /// <summary>
    /// The data context of a tap slider; the slider binds nothing from it.
    /// </summary>
    public class Taps
    {
    }
}
