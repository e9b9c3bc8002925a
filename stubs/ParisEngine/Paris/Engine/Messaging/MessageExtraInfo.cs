// Engine stand-in: MessageExtraInfo (shell; to be written from its callers).
namespace Paris.Engine.Messaging
{
	public class MessageExtraInfo
	{
	}
}
