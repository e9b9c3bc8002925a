// Engine stand-in: PlayerSave (shell; to be written from its callers).
namespace Paris.Engine.Save
{
	public class PlayerSave
	{
	}
}
