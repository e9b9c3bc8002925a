/*
 * Enumerates the four treasure banner clips in alphabetical order, with values 0 to 3.
 */
namespace Paris.AnimationData
{
    public enum TreasurebannerAnimList
    {
        TreasureBannerBottom,
        TreasureBannerFill,
        TreasureBannerLogo,
        TreasureBannerTop
    }
}
