using Microsoft.Xna.Framework;

namespace Paris.Game.Data
{
	/// <summary>
	/// A level placed at a fixed cell of a hand-made layout. Position is the cell offset from the
	/// start room, in whole rooms, with y growing downward.
	/// </summary>
	public class LevelLayoutEntry
	{
		public LevelLayoutEntry(Vector2 position, LevelInfo level)
		{
			Position = position;
			Level = level;
			SecretStashDirection = PathDirections.None;
		}

		public Vector2 Position { get; private set; }

		public LevelInfo Level { get; private set; }

		/// <summary>
		/// The exit of this room that leads to a secret stash, or None.
		/// </summary>
		public PathDirections SecretStashDirection { get; set; }

		/// <summary>
		/// Whether the stash behind SecretStashDirection starts discovered.
		/// </summary>
		public bool StashDiscovered { get; set; }

		/// <summary>
		/// Exits of this room that stay locked until a switch opens them.
		/// </summary>
		public DirectionFlags SwitchLockedDirections { get; set; }
	}
}
