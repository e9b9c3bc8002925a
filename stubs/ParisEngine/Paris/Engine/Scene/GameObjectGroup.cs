// Engine stand-in: GameObjectGroup (shell; to be written from its callers).
namespace Paris.Engine.Scene
{
	public class GameObjectGroup
	{
	}
}
