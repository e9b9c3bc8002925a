/*
 * Holds four attack boxes for the Seekermissile animation list; only the first two are non-empty,
 * and the last two are zero rectangles.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class SeekermissileAnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(-6, -7, 14, 16),
			new Rectangle(-6, -6, 16, 15),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0)
		};
    }
}
