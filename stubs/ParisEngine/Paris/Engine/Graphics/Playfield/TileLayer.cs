// Engine stand-in: TileLayer (shell; to be written from its callers).
namespace Paris.Engine.Graphics.Playfield
{
	public class TileLayer
	{
	}
}
