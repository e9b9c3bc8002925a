// Engine stand-in: Tile (shell; to be written from its callers).
namespace Paris.Engine.Graphics.Playfield
{
	public class Tile
	{
	}
}
