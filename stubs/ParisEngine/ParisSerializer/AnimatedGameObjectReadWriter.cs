// Engine stand-in: AnimatedGameObjectReadWriter (shell; to be written from its callers).
namespace ParisSerializer
{
	public class AnimatedGameObjectReadWriter
	{
	}
}
