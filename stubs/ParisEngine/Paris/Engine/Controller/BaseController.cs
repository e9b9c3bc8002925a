// Engine stand-in: BaseController (shell; to be written from its callers).
namespace Paris.Engine.Controller
{
	public class BaseController
	{
	}
}
