/*
 * Frequency units with fixed numbers 0 to 3, from Hz up to GHz.
 */
namespace Vision
{
    public enum FrequencyUnit
    {
        Hz = 0,
        KHz = 1,
        MHz = 2,
        GHz = 3
    }
}
