using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.VonGuuSwitch: which of the two switches changed, and whether it is
    /// now on.
    /// </summary>
    public class VonGuuSwitchMessageInfo : MessageExtraInfo
    {
        public VonGuuSwitchMessageInfo(bool isLeft, bool isActive)
        {
            IsLeft = isLeft;
            IsActive = isActive;
        }

        public bool IsLeft;
        public bool IsActive;
    }
}
