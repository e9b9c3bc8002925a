// Engine stand-in: RayCastInfo (shell; to be written from its callers).
namespace Paris.Engine.Physic
{
	public class RayCastInfo
	{
	}
}
