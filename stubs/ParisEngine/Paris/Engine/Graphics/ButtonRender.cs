// Engine stand-in: ButtonRender (shell; to be written from its callers).
namespace Paris.Engine.Graphics
{
	public class ButtonRender
	{
	}
}
