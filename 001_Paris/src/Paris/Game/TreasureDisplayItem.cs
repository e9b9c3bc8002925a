using System.IO;
using Paris.Game.Data;

namespace Paris.Game
{
	/// <summary>
	/// A treasure collected during a run, kept to be shown (and to give its experience bonus) on
	/// the results screen.
	/// </summary>
	public class TreasureDisplayItem
	{
		/// <summary>
		/// Animation set of each TreasureAnimTypes value, in the order of that enum.
		/// </summary>
		public static readonly string[] TREASURE_DISPLAY_ANIMS = new string[(int)TreasureAnimTypes.Count]
		{
			"2d\\Animations\\GameObjects\\Pickups\\Pickups",
			"2d\\Animations\\Menu\\Cores\\CoresShell\\Coresshell",
			"2d\\Animations\\GameObjects\\Pickups\\ShrineGems\\Shrinegems",
		};

		public TreasureDisplayItem(TreasureAnimTypes animType, int animation, int experienceBonus)
			: this(animType, ItemContainerType.None, animation, experienceBonus)
		{
		}

		public TreasureDisplayItem(TreasureAnimTypes animType, ItemContainerType containerType, int animation, int experienceBonus)
		{
			TreasureAnimType = animType;
			ContainerType = containerType;
			Animation = animation;
			ExperienceBonus = experienceBonus;
		}

		public TreasureAnimTypes TreasureAnimType { get; private set; }

		public ItemContainerType ContainerType { get; private set; }

		/// <summary>
		/// Animation index in the set TREASURE_DISPLAY_ANIMS gives for TreasureAnimType.
		/// </summary>
		public int Animation { get; private set; }

		public int ExperienceBonus { get; private set; }

		public static TreasureDisplayItem Read(BinaryReader reader, int version)
		{
			TreasureAnimTypes animType = (TreasureAnimTypes)reader.ReadInt32();
			ItemContainerType containerType = (ItemContainerType)reader.ReadInt32();
			int animation = reader.ReadInt32();
			int experienceBonus = reader.ReadInt32();
			return new TreasureDisplayItem(animType, containerType, animation, experienceBonus);
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write((int)TreasureAnimType);
			writer.Write((int)ContainerType);
			writer.Write(Animation);
			writer.Write(ExperienceBonus);
		}
	}
}
