// Engine stand-in: GameObjectLayer (shell; to be written from its callers).
namespace Paris.Engine.Graphics.Playfield
{
	public class GameObjectLayer
	{
	}
}
