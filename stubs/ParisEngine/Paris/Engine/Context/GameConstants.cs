// Engine stand-in: GameConstants (shell; to be written from its callers).
namespace Paris.Engine.Context
{
	public class GameConstants
	{
	}
}
