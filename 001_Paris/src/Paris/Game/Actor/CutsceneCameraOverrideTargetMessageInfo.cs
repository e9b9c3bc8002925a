using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutsceneCameraOverrideTarget: the object the camera follows instead
    /// of the player, the look offset and dead zone to use, and for how long.
    /// </summary>
    public class CutsceneCameraOverrideTargetMessageInfo : MessageExtraInfo
    {
        public GameObject2d Target;
        public Vector2 CameraOffset;
        public float OverrideDuration;
        /// <summary>
        /// Left empty, the camera keeps the target exactly in place.
        /// </summary>
        public Rectangle DeadZone;
    }
}
