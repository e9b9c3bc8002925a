// Engine stand-in: PlayerInfo (shell; to be written from its callers).
namespace Paris.Engine.System
{
	public class PlayerInfo
	{
	}
}
