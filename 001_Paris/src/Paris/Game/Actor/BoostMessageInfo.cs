using Microsoft.Xna.Framework;
using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.Boost: the unit direction and the speed an object pushes the player
    /// with.
    /// </summary>
    public class BoostMessageInfo : MessageExtraInfo
    {
        public Vector3 BoostDirection;
        public float BoostSpeed;
    }
}
