/*
 * Message extra info carrying the rigid body passed to the constructor.
 */
using Paris.Engine.Messaging;

namespace Paris
{
    using Paris.Engine.Physic;

    public class HookMessageInfo : MessageExtraInfo
    {
        public HookMessageInfo(RigidBody body)
        {
            Body = body;
        }

        public RigidBody Body;
    }
}
