// Engine stand-in: SelectionMenuControl (shell; to be written from its callers).
namespace Paris.Engine.Menu.Control
{
	public class SelectionMenuControl
	{
	}
}
