/*
 * Holds a single attack box for the Sp_flyingshielder01 animation list, valid only at index 0.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{

    public static class Sp_flyingshielder01AnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[]{
			new Rectangle(-14, -13, 24, 29)
		};
    }
}
