// Engine stand-in: Playfield (shell; to be written from its callers).
namespace Paris.Engine.Graphics.Playfield
{
	public class Playfield
	{
	}
}
