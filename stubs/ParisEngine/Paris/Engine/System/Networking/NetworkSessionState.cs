// Engine stand-in: NetworkSessionState (shell; to be written from its callers).
namespace Paris.Engine.System.Networking
{
	public enum NetworkSessionState
	{
	}
}
