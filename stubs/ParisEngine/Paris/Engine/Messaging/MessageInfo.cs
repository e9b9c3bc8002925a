// Engine stand-in: MessageInfo, a message as one record (sender, target, type), as packets carry it.
namespace Paris.Engine.Messaging
{
	/// <summary>
	/// A message as data: who sends it, to whom (null for every object that linked its type) and
	/// its type.
	/// </summary>
	public class MessageInfo
	{
		public MessageInfo(ParisObject sender, ParisObject target, int messageType)
		{
			Sender = sender;
			Target = target;
			MessageType = messageType;
		}

		public ParisObject Sender { get; private set; }

		public ParisObject Target { get; private set; }

		public int MessageType { get; private set; }
	}
}
