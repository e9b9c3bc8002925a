// Engine stand-in: ContextManager (shell; to be written from its callers).
namespace Paris.Engine.Context
{
	public class ContextManager
	{
	}
}
