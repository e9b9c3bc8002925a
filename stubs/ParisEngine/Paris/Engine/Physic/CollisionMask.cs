// Engine stand-in: CollisionMask (shell; to be written from its callers).
namespace Paris.Engine.Physic
{
	public class CollisionMask
	{
	}
}
