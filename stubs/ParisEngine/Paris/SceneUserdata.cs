// Engine stand-in: SceneUserdata (shell; to be written from its callers).
namespace Paris
{
	public class SceneUserdata
	{
	}
}
