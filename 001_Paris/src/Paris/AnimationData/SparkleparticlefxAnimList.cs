/*
 * Sparkle effect sizes in ascending order, from Small (0) to Extralarge (3).
 */
namespace Paris.AnimationData
{
    public enum SparkleparticlefxAnimList
    {
        Small,
        Medium,
        Large,
        Extralarge
    }
}
