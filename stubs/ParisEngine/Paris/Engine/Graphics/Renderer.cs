// Engine stand-in: Renderer (shell; to be written from its callers).
namespace Paris.Engine.Graphics
{
	public class Renderer
	{
	}
}
