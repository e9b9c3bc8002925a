// Engine stand-in: ParisMath (shell; to be written from its callers).
namespace Paris
{
	public class ParisMath
	{
	}
}
