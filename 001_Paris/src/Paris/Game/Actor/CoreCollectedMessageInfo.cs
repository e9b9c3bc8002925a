using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CoreCollected: the player that has collected the core.
    /// </summary>
    public class CoreCollectedMessageInfo : MessageExtraInfo
    {
        public Player Player;
    }
}
