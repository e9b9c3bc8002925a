// Engine stand-in: GameObject2d (shell; to be written from its callers).
namespace Paris.Engine
{
	public class GameObject2d
	{
	}
}
