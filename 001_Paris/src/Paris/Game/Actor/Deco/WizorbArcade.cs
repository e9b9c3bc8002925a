/*
 * Turns an NPC into an arcade cabinet that plays once when a player interacts with it. Entering
 * Inactive turns the player's HUD volume down, loops the cabinet sound and plays animation 1. When
 * that animation finishes, it undoes both and returns to Idle. Suspending the scene resets the
 * cabinet and restores the same sound and volume state.
 */
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Game.Actor.NPC;
using Paris.Game.Actor.Objects;
using Paris.Game.HUD;

using Microsoft.Xna.Framework;
using Paris.System.FSM;

namespace Paris.Game.Actor.Deco
{
	class WizorbArcade : NPC.NPC
	{

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            
            // Reset puts the cabinet back in Idle; the lines after it undo anything a session left
            // playing.
            Reset();

            Animator.CurrentAnimation = 0;

            AudioManager.Singleton.StopSound((int)Data.SndID.arcadeWizorb);

            // A null check is needed because no player is stored until someone has interacted.
            if (player != null)
            {
                player.PersonalHUD.DefaultVolumeRatio = 1.0f;
            }
        }

		#region FSM states
		public override void StateInactive(FSM.StateStep stateStep, float deltaTime)
		{
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Here player is non-null because ProcessMessage stores the sender just
                        // before switching to this state.
                        player.PersonalHUD.DefaultVolumeRatio = 0.2f;
                        // Passing -1 makes the sound loop; it is stopped explicitly when the
                        // animation ends.
                        AudioManager.Singleton.PlaySound((int)Data.SndID.arcadeWizorb, -1);

                        Animator.CurrentAnimation = 1;
                    }
                    break;

                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                    {
                        AudioManager.Singleton.StopSound((int)Data.SndID.arcadeWizorb);
                        player.PersonalHUD.DefaultVolumeRatio = 1.0f;
                        fsm.ChangeState((byte)States.Idle);
                    }

                    break;

                case FSM.StateStep.Deinit:
                    // The idle animation is restored whenever this state is left.
                    Animator.CurrentAnimation = 0;
                    break;
            }
		}
		#endregion
	}
}
