// Engine stand-in: LockState (shell; to be written from its callers).
namespace Paris.Engine
{
	public class LockState
	{
	}
}
