// Engine stand-in: NetworkManagerBase, network sessions as an offline machine has them: none.
using System.Collections.Generic;

namespace Paris.Engine.System.Networking
{
	/// <summary>
	/// No session can be hosted or found here, so the game always plays alone and is its own host.
	/// A search for games ends at once with an empty list.
	/// </summary>
	public class NetworkManagerBase
	{
		private static NetworkManagerBase singleton;

		private Dictionary<string, object> lobbyList = new Dictionary<string, object>();
		private bool lobbyListReady;

		public static NetworkManagerBase Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new NetworkManagerBase();
				}
				return singleton;
			}
		}

		public NetworkManagerBase()
		{
			PacketMan = new PacketManager();
		}

		public PacketManager PacketMan { get; private set; }

		public NetworkSessionState CurrentNetState
		{
			get { return NetworkSessionState.None; }
		}

		public bool IsConnected
		{
			get { return CurrentNetState != NetworkSessionState.None; }
		}

		/// <summary>
		/// Whether this machine decides the shared game state: always, when it plays alone.
		/// </summary>
		public bool IsHost
		{
			get { return !IsConnected; }
		}

		/// <summary>
		/// Other machines are in the session.
		/// </summary>
		public bool ImNotAlone
		{
			get { return IsConnected; }
		}

		/// <summary>
		/// Frames since the game started; Update counts them.
		/// </summary>
		public int FramesCounter { get; private set; }

		/// <summary>
		/// Sessions found by the last FindGames, by the name of their host.
		/// </summary>
		public Dictionary<string, object> LobbyList
		{
			get { return lobbyList; }
		}

		public void Update()
		{
			FramesCounter++;
		}

		/// <summary>
		/// Nothing stops this machine from using the game's services.
		/// </summary>
		public bool CanConnect()
		{
			return true;
		}

		/// <summary>
		/// No session can be opened, so the game never becomes ready.
		/// </summary>
		public void HostGame(NetworkGameType gameType, int maxLocalPlayers)
		{
		}

		public bool IsCreateGameReady()
		{
			return false;
		}

		public void FindGames()
		{
			lobbyList.Clear();
			lobbyListReady = true;
		}

		public bool IsLobbyListReady()
		{
			return lobbyListReady;
		}

		public void JoinGame(object session)
		{
		}

		public bool IsJoinGameReady()
		{
			return false;
		}
	}
}
