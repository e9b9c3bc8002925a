using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Playfield;
using Paris.Game.HUD;
using Paris.AnimationData;

namespace Paris.Game.Data
{
	/// <summary>
	/// Contains meta information about an item container like offsets
	/// </summary>
	public class ItemContainerInfo
	{
        /// <summary>
        /// Anim is null when the item is drawn without a frame.
        /// </summary>
        public ItemContainerInfo(Vector3 itemOffset, Vector3 collectAnimOffset, int framePadding, FramingAnimList? anim)
        {
            ItemOffset = itemOffset;
            CollectAnimOffset = collectAnimOffset;
            FramePadding = framePadding;
            Anim = anim;
        }

		/// <summary>
		/// The offset of the item image within the frame anim
		/// </summary>
		public Vector3 ItemOffset { get; private set; }

        /// <summary>
        /// Item offset when collected by PostCollectAnim in running game
        /// </summary>
        public Vector3 CollectAnimOffset { get; private set; }

        /// <summary>
        /// How many pixels bigger/smaller the anim is than the item
        /// </summary>
        public int FramePadding { get; private set; }

        /// <summary>
        /// Frame animation drawn around the item, or null when there is none.
        /// </summary>
        public FramingAnimList? Anim { get; private set; }
	}

    public static class ItemContainerData
    {
        /// <summary>
        /// Indexed by item container type, so entry order must match that enum. Entry 0 has no
        /// frame and no offsets. The card variants share offsets and a 14 pixel padding. The last
        /// card entry has no frame animation, so Anim is null there just as for plain items.
        /// </summary>
        public static readonly ItemContainerInfo[] INFO = new ItemContainerInfo[]{ 
            new ItemContainerInfo(
                new Vector3(0, 0, 0), new Vector3(0, 0, 0), 0, null), // Item
            new ItemContainerInfo(
                new Vector3(0, -6, 0), new Vector3(2, -8, 0), 14, FramingAnimList.Perkcard), // Card
            new ItemContainerInfo(
                new Vector3(0, -6, 0), new Vector3(2, -8, 0), 14, FramingAnimList.PerkcardCurse), // Cursecard
            new ItemContainerInfo(
                new Vector3(0, -6, 0), new Vector3(2, -8, 0), 14, FramingAnimList.Bountyhardcorecard), // Bounty card
            new ItemContainerInfo(
                new Vector3(0, -6, 0), new Vector3(2, -8, 0), 14, null), // Card item without container

        };
    }
}
