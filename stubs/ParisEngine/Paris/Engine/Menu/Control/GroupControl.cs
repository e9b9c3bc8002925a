// Engine stand-in: GroupControl (shell; to be written from its callers).
namespace Paris.Engine.Menu.Control
{
	public class GroupControl
	{
	}
}
