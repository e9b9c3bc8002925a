/*
 * Holds seven attack boxes for the Sp_stomp animation list; they differ by at most one pixel per
 * value, each about 17 by 18 and starting near (-8, -10).
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class Sp_stompAnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(-8, -10, 17, 18),
			new Rectangle(-8, -10, 17, 18),
			new Rectangle(-7, -10, 17, 18),
			new Rectangle(-7, -10, 17, 19),
			new Rectangle(-8, -10, 17, 18),
			new Rectangle(-8, -10, 17, 18),
			new Rectangle(-8, -10, 16, 18)
		};
    }
}
