// Engine stand-in: NetworkManagerBase (shell; to be written from its callers).
namespace Paris.Engine.System.Networking
{
	public class NetworkManagerBase
	{
	}
}
