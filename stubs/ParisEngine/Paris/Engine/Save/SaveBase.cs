// Engine stand-in: SaveBase (shell; to be written from its callers).
namespace Paris.Engine.Save
{
	public class SaveBase
	{
	}
}
