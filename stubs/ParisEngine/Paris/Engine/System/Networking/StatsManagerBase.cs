// Engine stand-in: StatsManagerBase (shell; to be written from its callers).
namespace Paris.Engine.System.Networking
{
	public class StatsManagerBase
	{
	}
}
