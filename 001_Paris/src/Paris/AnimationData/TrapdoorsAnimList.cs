/*
 * Trapdoor animation clips: Close is 0 and Open is 1.
 */
namespace Paris.AnimationData
{
    public enum TrapdoorsAnimList
    {
        Close,
        Open
    }
}
