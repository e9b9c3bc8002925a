// Engine stand-in: Vector3Displacement (shell; to be written from its callers).
namespace Paris.Engine.Types
{
	public class Vector3Displacement
	{
	}
}
