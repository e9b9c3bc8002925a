// Engine stand-in: IntString (shell; to be written from its callers).
namespace Paris.Engine.Types
{
	public class IntString
	{
	}
}
