using Microsoft.Xna.Framework;
using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.PlatformsSummon: the point the platforms slide in from, and how long
    /// they take.
    /// </summary>
    public class PlatformsSummonMessageInfo : MessageExtraInfo
    {
        public Vector3 Origin;
        public float Duration;
    }
}
