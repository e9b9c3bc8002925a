using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.PlatformsDestroy: how long the platforms take to go.
    /// </summary>
    public class PlatformsDestroyMessageInfo : MessageExtraInfo
    {
        public float Duration;
    }
}
