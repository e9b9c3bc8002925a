/*
 * Holds four attack box rectangles for the Proximines animation list, each placed around the
 * origin.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class ProximinesAnimListData
    {
        /// <summary>
        /// For example, the first box spans -7 to 7 on both axes.
        /// </summary>
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(-7, -7, 14, 14),
			new Rectangle(-6, -6, 13, 13),
			new Rectangle(-11, -9, 22, 18),
			new Rectangle(-10, -10, 21, 20)
		};
    }
}
