/*
 * Spiked ball animation clips: Big is 0 and Small is 1.
 */
namespace Paris.AnimationData
{
    public enum SpikedballAnimList
    {
        Big,
        Small
    }
}
