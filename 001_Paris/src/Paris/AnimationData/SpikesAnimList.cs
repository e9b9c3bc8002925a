/*
 * Enumerates spike animation clips; three numbered sets of six pieces each come first, then blue
 * and red sets with two pieces each.
 */
namespace Paris.AnimationData
{
    public enum SpikesAnimList
    {
        Spikes01HorizontalLeft,
        Spikes01HorizontalMiddle,
        Spikes01HorizontalRight,
        Spikes01VerticalBottom,
        Spikes01VerticalMiddle,
        Spikes01VerticalTop,
        /// <summary>
        /// Each numbered set spans six values, so Spikes02 starts at 6 and Spikes03 starts at 12.
        /// </summary>
        Spikes02HorizontalLeft,
        Spikes02HorizontalMiddle,
        Spikes02HorizontalRight,
        Spikes02VerticalBottom,
        Spikes02VerticalMiddle,
        Spikes02VerticalTop,
        Spikes03HorizontalLeft,
        Spikes03HorizontalMiddle,
        Spikes03HorizontalRight,
        Spikes03VerticalBottom,
        Spikes03VerticalMiddle,
        Spikes03VerticalTop,
        /// <summary>
        /// The colored sets start at 18, right after the last numbered piece.
        /// </summary>
        SpikesblueHorizontal,
        SpikesblueVertical,
        SpikesredHorizontal,
        SpikesredVertical
    }
}
