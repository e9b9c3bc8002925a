// Engine stand-in: Context (shell; to be written from its callers).
namespace Paris.Engine.Context
{
	public class Context
	{
	}
}
