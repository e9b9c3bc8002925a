// Engine stand-in: NetworkGameType, the kind of session to host.
namespace Paris.Engine.System.Networking
{
	public enum NetworkGameType
	{
		/// <summary>
		/// Players on the same network.
		/// </summary>
		Local,
	}
}
