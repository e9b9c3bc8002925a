// Engine stand-in: Actor2d (shell; to be written from its callers).
namespace Paris.Engine
{
	public class Actor2d
	{
	}
}
