/*
 * Runs an egg that the Von Guu boss fight places on the field. Goto stores a target and a unit
 * direction, then switches the state machine to MoveIntoPosition. That state slides the egg with
 * its body disabled until it is within 4 units of the target, and Activating then plays the
 * activate animation before handing over to Idle and re-enabling the body. DoDamage refuses hits
 * during both of those states. Touching a player with the attack box kills the egg, and StateDead
 * hides it and throws four shell pieces from the FX pool reserved in Init.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;
using Paris.Damage;
using Paris.Game.Data;
using Paris.AnimationData;

namespace Paris.Game.Actor
{
    /// <summary>
    /// von guu's blackhole egg
    /// </summary>
    class BossVonGuuBlackholeEgg : Enemy
    {
        public const string PROJECT_TEMPLATE = "Enemy\\Boss\\BossVonGuuBlackholeEgg";

        /// <summary>
        /// Destination set by Goto and checked against the body position each Run step of
        /// MoveIntoPosition.
        /// </summary>
        private Vector3 targetPosition;
        /// <summary>
        /// Unit vector from the position at the time Goto was called toward targetPosition, so the
        /// step length depends only on MoveSpeed and deltaTime, not on the distance.
        /// </summary>
        private Vector3 targetDelta;
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ActorTemplate),
          global::System.ComponentModel.Description("Movement Speed"),
          global::System.ComponentModel.Category("Class")]
        public float MoveSpeed { get; set; }

        #region GameFX.Types

        public override bool IsComboTarget
        {
            get
            {
                return false;
            }
        }

        public override bool IsVulnerable
        {
            get
            {
                return false;
            }
        }

        public override GameFX.Types DeflectFXType
        {
            get
            {
                return GameFX.Types.HitInvincibility;
            }
        }

        #endregion

        #region Initialization

        public override void Init()
        {
            base.Init();

            // Four pieces are reserved because StateDead spawns exactly four debris effects of
            // this type.
            GameFX.AllocateFX(GameFX.Types.VonGuuEggBreak, 4);

            attackBoxDmgInfo = new DamageInfo(this, RawDamage, Damage.DamageFlag.None);
        }

        public override void Reset()
        {
            base.Reset();

            if (BodyComponent != null)
                BodyComponent.Displacement.Enabled = false;

            Animator.CurrentAnimation = (int)VonguueggAnimList.VonguuBlackholeeggActive;

            StopZoneDamage();
        }

        /// <summary>
        /// Left empty, so calls to StartZoneDamage do nothing for this egg, while Reset still calls
        /// StopZoneDamage.
        /// </summary>
        protected override void StartZoneDamage()
        {
        }

        #endregion

        #region States

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateMoveIntoPosition));
            fsm.AddState(new FSM.State(StateActivating));
        }

        public void Goto(Vector3 position)
        {
            targetPosition = position;
            // The direction is fixed here and is not recomputed while moving, so the egg travels
            // in a straight line even if Position changes by other means.
            targetDelta = Vector3.Normalize(targetPosition - Position);
            
            // The cast works because the egg's private state ids share the byte state space with
            // the base states.
            fsm.ChangeState((byte)BlackholeEggStates.MoveIntoPosition);
        }

        #endregion

        #region AttackBox

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);

            // The egg is destroyed by its own hit on a player; Kill leads into StateDead, which
            // shatters it.
            if (attackee is Player)
                Kill();
        }

        #endregion

        #region Damage

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // The egg ignores damage while it is moving or activating; base damage rules apply
            // only once it reaches Idle or another base state.
            if (fsm.CurrentState == (byte)BlackholeEggStates.Activating || 
                fsm.CurrentState == (byte)BlackholeEggStates.MoveIntoPosition)
            {
                // can't be damage
                return false;
            }

            return base.DoDamage(hurtFrom, dmg);
        }

        #endregion

        #region StateIdle

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            // The Idle state plays the Active animation, while MoveIntoPosition plays the Idle
            // animation.
            if (stateStep == FSM.StateStep.Enter)
                Animator.CurrentAnimation = (int)VonguueggAnimList.VonguuBlackholeeggActive;
        }

        #endregion

        #region StateMoveIntoposition

        private void StateMoveIntoPosition(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    Animator.CurrentAnimation = (int)VonguueggAnimList.VonguuBlackholeeggIdle;
                    // The body stays disabled until the Exit step of StateActivating, so the egg
                    // cannot collide while it travels and activates.
                    BodyComponent.Enabled = false;

                    break;

                case FSM.StateStep.Run:

                    // For example, MoveSpeed 120 at deltaTime 1/60 moves the egg 2 units per
                    // frame, well under the 4-unit arrival radius. A step longer than 8 units
                    // could jump past that radius and never trigger the switch.
                    BodyComponent.Position += targetDelta * MoveSpeed * deltaTime;
                    
                    if ((BodyComponent.Position - targetPosition).Length() <= 4.0f)
                        fsm.ChangeState((byte)BlackholeEggStates.Activating);

                    break;
            }
        }


        #endregion

        #region StateActivating

        private void StateActivating(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:


                    AudioManager.Singleton.PlaySound((int)SndID.VonGuu_HeadGroundIdle, -1);
                    
                    Animator.CurrentAnimation = (int)VonguueggAnimList.VonguuBlackholeeggActivate;

                    break;

                case FSM.StateStep.Run:

                    // Idle is entered only after the activate animation has played through once.
                    if (Animator.Finished)
                        fsm.ChangeState((byte)States.Idle);

                    break;

                case FSM.StateStep.Exit:

                    // Exit runs on any change out of this state, so the body is re-enabled even if
                    // something other than the finished animation ends it.
                    BodyComponent.Enabled = true;

                    break;
            }
        }
        #endregion

        #region StateDead

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Enter)
            {
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;

                // The four angles are the diagonals π/4, 3π/4, 5π/4 and 7π/4, with one
                // broken-shell frame per piece.
                SpawnEggDebris(Vector3.Zero, 3.0f * MathHelper.Pi / 4.0f, AnimationData.VonguueggAnimList.VonguuBlackholeeggBroken01);
                SpawnEggDebris(Vector3.Zero, 5.0f * MathHelper.Pi / 4.0f, AnimationData.VonguueggAnimList.VonguuBlackholeeggBroken02);
                SpawnEggDebris(Vector3.Zero, 7.0f * MathHelper.Pi / 4.0f, AnimationData.VonguueggAnimList.VonguuBlackholeeggBroken03);
                SpawnEggDebris(Vector3.Zero, 1.0f * MathHelper.Pi / 4.0f, AnimationData.VonguueggAnimList.VonguuBlackholeeggBroken04);

                AudioManager.Singleton.PlaySound((int)SndID.Shell_explode, -1);
            }
        }
        #endregion

        private void SpawnEggDebris(Vector3 offset, float angle, AnimationData.VonguueggAnimList animation)
        {
            GameFX debris = GameFX.Spawn(GameFX.Types.VonGuuEggBreak, Position + offset);

            // Fixed upward direction (negative Y), which adds a vertical lift to each piece's
            // throw.
            Vector3 diff = -Vector3.UnitY;

            Vector3 deltaDir = ParisMath.Vector3FromAngle(angle);

            // The throw is the angle direction scaled by (80..110, 40) plus an upward term of
            // -140..-80 in Y. For example, a random value of 0 gives a scale of 80 and a Y offset
            // of -20-120 = -140, and a value of 1 gives 110 and -80.
            debris.Throw(deltaDir * new Vector3(80.0f + 30.0f * (float)ParisMath.GetRandom(), 40.0f, 0.0f) +
                         new Vector3(diff.X * 40.0f, diff.Y * 20.0f - 120.0f + 60.0f * (float)ParisMath.GetRandom(), 0.0f));

            debris.BodyComponent.Displacement.Acceleration = new Vector3(200.0f, 400.0f, 0.0f);
            // Scaling the speed cap by a random factor between 0.8 and 1.2 spreads the pieces so
            // they do not land in step.
            debris.BodyComponent.Displacement.MaxSpeed *= ParisMath.GetRandom(0.8f, 1.2f);

            debris.Animator.CurrentAnimation = (int)animation;
            debris.Animator.HorizontalFlipped = Animator.HorizontalFlipped;
        }

        private enum BlackholeEggStates
        {
            /// <summary>
            /// Activating follows as 6. These values are cast to byte and mixed with the base
            /// States ids in the same fsm, so they must stay distinct from those ids.
            /// </summary>
            MoveIntoPosition = 5,
            Activating,
        }
    }
}
