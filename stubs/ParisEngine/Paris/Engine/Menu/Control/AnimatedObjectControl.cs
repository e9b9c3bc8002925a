// Engine stand-in: AnimatedObjectControl (shell; to be written from its callers).
namespace Paris.Engine.Menu.Control
{
	public class AnimatedObjectControl
	{
	}
}
