// Engine stand-in: FadeState (shell; to be written from its callers).
namespace Paris.Engine.Graphics
{
	public enum FadeState
	{
	}
}
