/*
 * Enumerates spawner clips: four Big members, then four Small members with the same direction
 * order.
 */
namespace Paris.AnimationData
{
    public enum SpawnerAnimList
    {
        BigHorizontalLeft,
        BigHorizontalRight,
        BigVerticalBottom,
        BigVerticalTop,
        SmallHorizontalLeft,
        SmallHorizontalRight,
        SmallVerticalBottom,
        SmallVerticalTop
    }
}
