using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutscenePlayerAnimationRequested: the animation the player holds
    /// during a cutscene; None sends it back to Idle.
    /// </summary>
    public class CutscenePlayerAnimationRequestedMessageInfo : MessageExtraInfo
    {
        public enum AnimationTypes
        {
            None,
            Surprised,
            SurprisedNotPointing,
            Disappointed,
            Throw,
        }

        public AnimationTypes AnimationType;
        public bool ShouldLoop;
        public float LoopDuration;
    }
}
