// Engine stand-in: GameObject2dConverter (shell; to be written from its callers).
namespace Paris
{
	public class GameObject2dConverter
	{
	}
}
