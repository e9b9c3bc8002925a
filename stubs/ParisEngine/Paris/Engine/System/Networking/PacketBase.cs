// Engine stand-in: PacketBase, one kind of packet: how its data is written and read back.
using System.IO;

namespace Paris.Engine.System.Networking
{
	/// <summary>
	/// A derived packet writes its data after the base's and reads it back in the same order; Read
	/// returns false to drop the packet.
	/// </summary>
	public class PacketBase
	{
		public virtual void Write(BinaryWriter writer, object data)
		{
		}

		public virtual bool Read(BinaryReader reader)
		{
			return true;
		}
	}
}
