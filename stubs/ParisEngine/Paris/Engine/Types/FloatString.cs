// Engine stand-in: FloatString (shell; to be written from its callers).
namespace Paris.Engine.Types
{
	public class FloatString
	{
	}
}
