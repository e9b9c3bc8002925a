// Engine stand-in: MenuObjectReadWriter (shell; to be written from its callers).
namespace ParisSerializer
{
	public class MenuObjectReadWriter
	{
	}
}
