// Engine stand-in: Actor2dReadWriter (shell; to be written from its callers).
namespace ParisSerializer
{
	public class Actor2dReadWriter
	{
	}
}
