// Engine stand-in: CheatManager (shell; to be written from its callers).
namespace Paris
{
	public class CheatManager
	{
	}
}
