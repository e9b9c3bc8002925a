/*
 * Lets the first player who touches the gem take it. Each tick, every overlapping player requests
 * interaction focus on it. The PlayerInteract message that follows hides the gem, starts that
 * player's ghost gem feeding and tells all objects that it was collected.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Messaging;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;

namespace Paris.Game.Actor
{
    /// <summary>
    /// The ghost gem that BossGwarlockFinal leaves where it lands after the good ending. The first
    /// player to touch it takes it and starts feeding it to the ghost keepers.
    /// </summary>
    public class BossGwarlockFinalGem : Actor2d, IInteractionTarget
    {
        private bool taken;

        public bool AutoInteract
        {
            get { return true; }
        }

        public override void Reset()
        {
            base.Reset();
            taken = false;
            Animator.Visible = true;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // Once taken, or without a body to test against, the gem is offered to no player.
            if (taken || BodyComponent == null)
            {
                return;
            }
            Rectangle gemZone = BodyComponent.GetCollisionAtWorldPos();
            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            foreach (Player player in spawner.Players)
            {
                if (player.BodyComponent != null && player.BodyComponent.GetCollisionAtWorldPos().Intersects(gemZone))
                {
                    player.RequestInteractionFocus(this);
                }
            }
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
            Player player = sender as Player;
            if (messageType == (int)MessageType.PlayerInteract && player != null && !taken)
            {
                // Set before anything else so that a second interact message, from the same or
                // another player, is ignored until Reset.
                taken = true;
                Animator.Visible = false;
                player.StartEndingFeedGhostGem();
                SendMessageAll((int)MessageType.EndGameGhostGemCollected, null);
            }
        }

        /// <summary>
        /// Focus changes need no response; the gem reacts only to the interact message.
        /// </summary>
        public void EnterFocus(Player player)
        {
        }

        public void LeaveFocus()
        {
        }
    }
}
