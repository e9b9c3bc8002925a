/*
 * Holds four attack boxes for the Sp_flyingbomber01 animation list; the last one, (-2, -6, 24,
 * 23), spans x from -2 to 22.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class Sp_flyingbomber01AnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(-8, -13, 19, 16),
			new Rectangle(-9, -13, 20, 17),
			new Rectangle(-11, -11, 18, 17),
			new Rectangle(-2, -6, 24, 23)
		};
    }
}
