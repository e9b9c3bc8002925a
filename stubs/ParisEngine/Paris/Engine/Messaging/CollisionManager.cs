// Engine stand-in: CollisionManager (shell; to be written from its callers).
namespace Paris.Engine.Messaging
{
	public class CollisionManager
	{
	}
}
