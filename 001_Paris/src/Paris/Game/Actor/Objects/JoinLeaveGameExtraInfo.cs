using Paris.Engine.Messaging;
using Paris.Engine.System;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// Sent to every object when a player joins a running game.
    /// </summary>
    public class JoinLeaveGameExtraInfo : MessageExtraInfo
    {
        public JoinLeaveGameExtraInfo(PlayerInfo player)
        {
            Player = player;
        }

        public PlayerInfo Player { get; private set; }
    }
}
