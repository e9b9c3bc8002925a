// Engine stand-in: GameObjectPoolManager (shell; to be written from its callers).
namespace Paris.Engine.Scene
{
	public class GameObjectPoolManager
	{
	}
}
