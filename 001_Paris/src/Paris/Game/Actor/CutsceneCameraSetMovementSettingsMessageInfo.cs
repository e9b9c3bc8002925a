using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutsceneCameraSetMovementSettings: how fast the camera travels to
    /// its target during a cutscene.
    /// </summary>
    public class CutsceneCameraSetMovementSettingsMessageInfo : MessageExtraInfo
    {
        public float MinSpeed;
        public float MaxSpeed;
        public float Accel;
    }
}
