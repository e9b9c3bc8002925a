/*
 * Enumerates space animation clips; numbered members are consecutive, so Planet01 is 4 and
 * Planet06 is 9.
 */
namespace Paris.AnimationData
{
    public enum SpaceAnimList
    {
        Dotstar01,
        Dotstar02,
        Dotstar03,
        Nebula01,
        Planet01,
        Planet02,
        Planet03,
        Planet04,
        Planet05,
        Planet06,
        Star01,
        Star02,
        Star03,
        Star04,
        Star05
    }
}
