// Engine stand-in: MenuObject (shell; to be written from its callers).
namespace Paris.Engine
{
	public class MenuObject
	{
	}
}
