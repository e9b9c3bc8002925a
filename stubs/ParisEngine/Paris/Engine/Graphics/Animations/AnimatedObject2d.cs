// Engine stand-in: AnimatedObject2d (shell; to be written from its callers).
namespace Paris.Engine.Graphics.Animations
{
	public class AnimatedObject2d
	{
	}
}
