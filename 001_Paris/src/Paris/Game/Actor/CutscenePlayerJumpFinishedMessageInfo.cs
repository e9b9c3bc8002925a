using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutscenePlayerJumpFinished: the player that has landed.
    /// </summary>
    public class CutscenePlayerJumpFinishedMessageInfo : MessageExtraInfo
    {
        public Player Player;
    }
}
