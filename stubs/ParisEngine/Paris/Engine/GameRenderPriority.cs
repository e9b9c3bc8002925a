// Engine stand-in: GameRenderPriority (shell; to be written from its callers).
namespace Paris.Engine
{
	public class GameRenderPriority
	{
	}
}
