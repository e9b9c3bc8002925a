// Engine stand-in: PlayerInfo, one player of the session: id, device, controller and save.
using Paris.Engine.Controller;
using Paris.Engine.Save;
using Paris.System.Input;

namespace Paris.Engine.System
{
	/// <summary>
	/// A player known to the PlayerManager. PlayerNetID is LOCAL_NET_ID until a network session
	/// numbers the player.
	/// </summary>
	public class PlayerInfo
	{
		public const byte LOCAL_NET_ID = 255;

		public PlayerInfo(byte playerID, ParisInputType input, BaseController controller, bool isLocalPlayer)
		{
			PlayerID = playerID;
			PlayerNetID = LOCAL_NET_ID;
			Controller = controller;
			IsLocalPlayer = isLocalPlayer;
			Reassign(input);
		}

		public byte PlayerID { get; set; }

		public byte PlayerNetID { get; set; }

		public ParisInputType Input { get; private set; }

		public BaseController Controller { get; set; }

		public PlayerSave Save { get; set; }

		/// <summary>
		/// Plays on this machine.
		/// </summary>
		public bool IsLocalPlayer { get; private set; }

		public bool IsNetworkPlayer
		{
			get { return !IsLocalPlayer; }
		}

		/// <summary>
		/// Moves the player, and its controller, to another input device.
		/// </summary>
		public void Reassign(ParisInputType input)
		{
			Input = input;
			if (Controller != null)
			{
				Controller.SetController(input);
			}
		}
	}
}
