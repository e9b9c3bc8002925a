// Engine stand-in: GameCamera2d (shell; to be written from its callers).
namespace Paris.Engine.Scene
{
	public class GameCamera2d
	{
	}
}
