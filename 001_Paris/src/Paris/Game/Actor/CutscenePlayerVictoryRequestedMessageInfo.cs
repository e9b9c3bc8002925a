using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutscenePlayerVictoryRequested.
    /// </summary>
    public class CutscenePlayerVictoryRequestedMessageInfo : MessageExtraInfo
    {
        /// <summary>
        /// The victory pose then ends without the screen wipe.
        /// </summary>
        public bool DisableWipe;
    }
}
