/*
 * Holds the attack box table for the Laserbeam animation list: 15 rectangles, all zero in position
 * and size.
 */
using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{
    public static class LaserbeamAnimListData
    {
        /// <summary>
        /// Indexes 0 to 14 are valid, and each yields an empty rectangle.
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
			new Rectangle(0, 0, 0, 0)
		};
    }
}
