// Engine stand-in: NetworkSessionState, where the network session stands.
namespace Paris.Engine.System.Networking
{
	public enum NetworkSessionState
	{
		/// <summary>
		/// No session.
		/// </summary>
		None,

		/// <summary>
		/// In a session whose game has started.
		/// </summary>
		Playing,

		Started = Playing,
	}
}
