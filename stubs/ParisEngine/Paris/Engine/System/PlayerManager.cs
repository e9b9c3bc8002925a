// Engine stand-in: PlayerManager, the players of the session, the first of them the host.
using System;
using System.Collections.Generic;
using Paris.Engine.Controller;
using Paris.System.Input;

namespace Paris.Engine.System
{
	/// <summary>
	/// The players in joining order; the first one is the host. A player added gets the lowest free
	/// id and a new controller of ControllerType bound to its device.
	/// </summary>
	public class PlayerManager
	{
		private static PlayerManager singleton;

		private List<PlayerInfo> players = new List<PlayerInfo>();

		public static PlayerManager Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new PlayerManager();
				}
				return singleton;
			}
		}

		/// <summary>
		/// The class of the controller each player is given; a game sets its own.
		/// </summary>
		public Type ControllerType { get; set; }

		public List<PlayerInfo> Players
		{
			get { return players; }
		}

		public PlayerInfo HostPlayer
		{
			get { return players.Count > 0 ? players[0] : null; }
		}

		/// <summary>
		/// Every player's data is in step with the session; always so without a network session.
		/// </summary>
		public bool Synched { get; set; }

		public PlayerManager()
		{
			ControllerType = typeof(BaseController);
			Synched = true;
		}

		public PlayerInfo AddPlayer(ParisInputType input)
		{
			byte id = 0;
			while (players.Exists(p => p.PlayerID == id))
			{
				id++;
			}

			PlayerInfo player = new PlayerInfo(id, input, (BaseController)Activator.CreateInstance(ControllerType), true);
			players.Add(player);
			return player;
		}

		public void RemovePlayer(int playerID)
		{
			players.RemoveAll(p => p.PlayerID == playerID);
		}

		/// <summary>
		/// Reads again who is playing on this machine: each local player's save takes the name of
		/// the machine's user.
		/// </summary>
		public void RefreshLocalIDS()
		{
			foreach (PlayerInfo player in players)
			{
				if (player.IsLocalPlayer && player.Save != null)
				{
					player.Save.PlayerName = Environment.UserName;
				}
			}
		}

		public bool IsHost(PlayerInfo player)
		{
			return player != null && player == HostPlayer;
		}

		public bool IsLocalHost(PlayerInfo player)
		{
			return IsHost(player) && player.IsLocalPlayer;
		}
	}
}
