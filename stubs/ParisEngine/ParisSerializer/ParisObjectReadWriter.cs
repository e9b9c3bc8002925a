// Engine stand-in: ParisObjectReadWriter (shell; to be written from its callers).
namespace ParisSerializer
{
	public class ParisObjectReadWriter
	{
	}
}
