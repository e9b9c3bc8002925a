/*
 * Holds two attack boxes for the Sp_flyingshooter01 animation list; the second spans x from -18 to
 * 21.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class Sp_flyingshooter01AnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(-11, -15, 25, 31),
			new Rectangle(-18, -15, 39, 32)
		};
    }
}
