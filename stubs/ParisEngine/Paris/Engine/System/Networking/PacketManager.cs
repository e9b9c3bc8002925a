// Engine stand-in: PacketManager, sends packets to the other players of the session.
namespace Paris.Engine.System.Networking
{
	/// <summary>
	/// Without a session there is nobody to send to, so a packet written goes nowhere.
	/// </summary>
	public class PacketManager
	{
		public void Write(byte packetType, object data, bool reliable)
		{
		}

		public void Write(PacketType packetType, object data, bool reliable)
		{
			Write((byte)packetType, data, reliable);
		}
	}
}
