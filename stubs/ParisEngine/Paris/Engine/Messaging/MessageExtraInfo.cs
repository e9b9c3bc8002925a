// Engine stand-in: MessageExtraInfo, the base of the data a message carries.
namespace Paris.Engine.Messaging
{
	/// <summary>
	/// What a message carries besides its type; each kind of message derives its own.
	/// </summary>
	public class MessageExtraInfo
	{
	}
}
