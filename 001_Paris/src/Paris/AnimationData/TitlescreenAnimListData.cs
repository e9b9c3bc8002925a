/*
 * Holds five attack box rectangles for the Titlescreen animation list, at indexes 0 to 4, all
 * zero-sized at the origin.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class TitlescreenAnimListData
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
