// Engine stand-in: AcceleratingTween (shell; to be written from its callers).
namespace Paris.Engine.Controller
{
	public class AcceleratingTween
	{
	}
}
