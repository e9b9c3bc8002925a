/*
 * Holds five attack box rectangles for the Sp_chaser01 animation list, at indexes 0 to 4, all
 * empty at the origin.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class Sp_chaser01AnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0),
			new Rectangle(0, 0, 0, 0)
		};
    }
}
