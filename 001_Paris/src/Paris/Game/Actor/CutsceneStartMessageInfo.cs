using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Payload of MessageType.CutsceneStart: the longest time, in seconds, the players wait in
    /// the cutscene before control comes back on its own.
    /// </summary>
    public class CutsceneStartMessageInfo : MessageExtraInfo
    {
        public CutsceneStartMessageInfo(float maxTimeout)
        {
            MaxTimeout = maxTimeout;
        }

        public float MaxTimeout;
    }
}
