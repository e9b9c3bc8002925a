using Microsoft.Xna.Framework;
using Paris.Engine.Messaging;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutscenePlayerJumpRequested: the curve the player jumps along, from
    /// where it stands through ControlPoint to Target, and the sound of its landing.
    /// </summary>
    public class CutscenePlayerJumpRequestedMessageInfo : MessageExtraInfo
    {
        public Vector3 Target;
        public Vector3 ControlPoint;
        public float JumpDuration;
        /// <summary>
        /// SndID.Custom keeps the player's own landing sound.
        /// </summary>
        public SndID LandingSound = SndID.Custom;
        public bool MuteLandingSound;
    }
}
