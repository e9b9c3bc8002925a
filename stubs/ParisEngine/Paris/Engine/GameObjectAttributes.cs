// Engine stand-in: GameObjectAttributes (shell; to be written from its callers).
namespace Paris.Engine
{
	public class GameObjectAttributes : global::System.Attribute
	{
	}
}
