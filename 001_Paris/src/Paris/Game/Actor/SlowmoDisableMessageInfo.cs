using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutsceneSlowmoDisable: how long, in seconds, the players cannot use
    /// slow motion.
    /// </summary>
    public class SlowmoDisableMessageInfo : MessageExtraInfo
    {
        public float Duration;
    }
}
