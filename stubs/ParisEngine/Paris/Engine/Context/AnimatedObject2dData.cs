// Engine stand-in: AnimatedObject2dData (shell; to be written from its callers).
namespace Paris.Engine.Context
{
	public class AnimatedObject2dData
	{
	}
}
