// Engine stand-in: RigidBody (shell; to be written from its callers).
namespace Paris.Engine.Physic
{
	public class RigidBody
	{
	}
}
