// Engine stand-in: InputManager (shell; to be written from its callers).
namespace Paris.System.Input
{
	public class InputManager
	{
	}
}
