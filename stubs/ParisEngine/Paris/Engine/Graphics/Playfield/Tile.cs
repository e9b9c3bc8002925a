// Engine stand-in: Tile, one cell of a tile layer: its id and the kinds of playfield it is.
using Paris.Engine.Physic;

namespace Paris.Engine.Graphics.Playfield
{
	/// <summary>
	/// One cell of a tile layer. tileID is the tile's number in its layer; Mask the kinds of
	/// playfield it is, empty for a tile nothing collides with.
	/// </summary>
	public struct Tile
	{
		public int tileID { get; set; }

		public PlayfieldMask Mask { get; set; }

		public Tile(int id, PlayfieldMask mask)
		{
			tileID = id;
			Mask = mask;
		}

		/// <summary>
		/// Whether a body colliding with these kinds of tiles meets this one.
		/// </summary>
		public bool CollidableWithTile(PlayfieldMask mask)
		{
			return (Mask & mask) != PlayfieldMask.None;
		}
	}
}
