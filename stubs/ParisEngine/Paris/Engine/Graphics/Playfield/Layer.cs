// Engine stand-in: Layer (shell; to be written from its callers).
namespace Paris.Engine.Graphics.Playfield
{
	public class Layer
	{
	}
}
