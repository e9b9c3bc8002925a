// Engine stand-in: CollisionLayer, the tile layer of a playfield that bodies and rays collide with.
using Paris.Engine.Graphics.Playfield;

namespace Paris.Engine.Physic
{
	/// <summary>
	/// The playfield's collision tiles, never drawn. A tile's id is one of CollisionTileTypes,
	/// which gives the kinds of playfield it is.
	/// </summary>
	public class CollisionLayer : TileLayer
	{
		public enum CollisionTileTypes
		{
			Empty = 0,
			Wall = 1,
			JumpThru = 2,
			Half = 3,
			Destructible = 4,
			Passable = 5,
			EnemyWall = 6,
			InvisibleWall = 7,
			HookCutter = 8,

			/// <summary>
			/// The obstruction of an object, such as a closed door: solid.
			/// </summary>
			Body = 9,

			/// <summary>
			/// A floor that makes no footstep sound.
			/// </summary>
			SilentFloor = 10,
		}

		public CollisionLayer(int width, int height, int tileScale)
			: base(width, height, tileScale)
		{
			Hidden = true;
		}

		protected override PlayfieldMask GetTileMask(int id)
		{
			switch ((CollisionTileTypes)id)
			{
				case CollisionTileTypes.Wall:
				case CollisionTileTypes.Body:
				case CollisionTileTypes.SilentFloor:
					return PlayfieldMask.Wall;
				case CollisionTileTypes.JumpThru:
					return PlayfieldMask.JumpThru;
				case CollisionTileTypes.Half:
					return PlayfieldMask.HalfPlayfield;
				case CollisionTileTypes.Destructible:
					return PlayfieldMask.Wall | PlayfieldMask.Destructible;
				case CollisionTileTypes.Passable:
					return PlayfieldMask.Passable;
				case CollisionTileTypes.EnemyWall:
					return PlayfieldMask.Enemy;
				case CollisionTileTypes.InvisibleWall:
					return PlayfieldMask.Invisible;
				case CollisionTileTypes.HookCutter:
					return PlayfieldMask.Wall | PlayfieldMask.HookCutter;
				default:
					return PlayfieldMask.None;
			}
		}
	}
}
