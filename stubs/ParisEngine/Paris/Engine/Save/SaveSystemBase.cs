// Engine stand-in: SaveSystemBase (shell; to be written from its callers).
namespace Paris.Engine.Save
{
	public class SaveSystemBase
	{
	}
}
