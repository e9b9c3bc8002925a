// Engine stand-in: Scene2d (shell; to be written from its callers).
namespace Paris.Engine.Scene
{
	public class Scene2d
	{
	}
}
