// Engine stand-in: DirectionTests (shell; to be written from its callers).
namespace Paris.Engine.Physic
{
	public class DirectionTests
	{
	}
}
