// Engine stand-in: GameMenu (shell; to be written from its callers).
namespace Paris.Engine
{
	public class GameMenu
	{
	}
}
