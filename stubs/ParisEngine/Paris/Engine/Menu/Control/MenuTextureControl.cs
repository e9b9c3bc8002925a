// Engine stand-in: MenuTextureControl (shell; to be written from its callers).
namespace Paris.Engine.Menu.Control
{
	public class MenuTextureControl
	{
	}
}
