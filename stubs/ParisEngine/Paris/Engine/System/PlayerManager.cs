// Engine stand-in: PlayerManager (shell; to be written from its callers).
namespace Paris.Engine.System
{
	public class PlayerManager
	{
	}
}
