// Engine stand-in: ParisNetworkErrorMessage (shell; to be written from its callers).
namespace Paris.Engine.System.Networking
{
	public class ParisNetworkErrorMessage
	{
	}
}
