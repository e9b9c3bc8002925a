// Engine stand-in: FSM (shell; to be written from its callers).
namespace Paris.System.FSM
{
	public class FSM
	{
	}
}
