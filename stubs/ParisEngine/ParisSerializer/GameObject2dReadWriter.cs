// Engine stand-in: GameObject2dReadWriter (shell; to be written from its callers).
namespace ParisSerializer
{
	public class GameObject2dReadWriter
	{
	}
}
