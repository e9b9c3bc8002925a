// Engine stand-in: PrioritySettings (shell; to be written from its callers).
namespace Paris
{
	public class PrioritySettings
	{
	}
}
