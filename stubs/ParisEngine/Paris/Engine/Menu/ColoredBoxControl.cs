// Engine stand-in: ColoredBoxControl (shell; to be written from its callers).
namespace Paris.Engine.Menu
{
	public class ColoredBoxControl
	{
	}
}
