using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutscenePlayerSetFacingRight: the side the player turns to.
    /// </summary>
    public class CutscenePlayerSetFacingRightMessageInfo : MessageExtraInfo
    {
        public CutscenePlayerSetFacingRightMessageInfo(bool facingRight)
        {
            FacingRight = facingRight;
        }

        public bool FacingRight;
    }
}
