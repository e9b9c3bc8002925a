/*
 * Holds a fixed table of attack box rectangles for the Barrier animation list, looked up by index;
 * every one of its 23 entries is an empty rectangle at the origin.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{
    public static class BarrierAnimListData
    {
        /// <summary>
        /// Any index from 0 to 22 returns Rectangle(0, 0, 0, 0), with zero width and height.
        /// </summary>
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0)
		};
    }
}
