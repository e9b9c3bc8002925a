// Engine stand-in: AnimatedGameObject (shell; to be written from its callers).
namespace Paris.Engine.GameObject
{
	public class AnimatedGameObject
	{
	}
}
