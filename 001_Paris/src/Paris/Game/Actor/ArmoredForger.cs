/*
 * Runs an armoured enemy that attacks on a timer, then opens a short window in which one ordinary
 * hit kills it. A state machine drives the cycle: Idle turns to face the target and counts down,
 * then Attack plays its swing. Reveal, Expose and Retract follow, then the cycle returns to Idle.
 * Each state sets or clears the Shield bit in the body's collision mask when it starts. DoDamage
 * reads only that bit to decide whether a hit is lethal, so the mask is the shared state that
 * links the animation cycle to damage handling.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Damage;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    class ArmoredForger : Enemy
    {
        #region Private members

        /// <summary>
        /// Seconds the target has spent on the side the forger is not facing; this must reach
        /// TurnDelay before the forger flips.
        /// </summary>
        private float turnTimer = 0.0f;

        #endregion

        #region Public properties

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Duration to idle before attacking."), Category("Class")]
        public float IdleDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Duration to expose vulnerability after it's introduced."), Category("Class")]
        public float ExposeDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Time before turning to face the player.")]
        public float TurnDelay
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        public ArmoredForger()
            : base()
        {
            IdleDuration = 1.0f;
            ExposeDuration = 0.5f;
            TurnDelay = 0.5f;

            // The 150-wide box starts at X -75, so it is centred horizontally on the actor, and Y
            // -150 puts all of its height on the negative-Y side.
            viewDistance.Width = 150;
            viewDistance.Height = 150;
            viewDistance.X = -75;
            viewDistance.Y = -150;
        }

        #endregion

        #region GameObject2d methods

        public override void Init()
        {
            base.Init();

            // Applied after base.Init so that the base setup cannot override the view zone set up
            // in the constructor.
            UpdateViewZone(ViewDistance);
        }

        public override void Reset()
        {
            base.Reset();

            fsm.SetState((byte)States.Idle);
            // Clearing Shield puts a freshly reset forger in its non-lethal state, matching Idle.
            BodyComponent.CollisionType &= ~CollisionMask.Shield;
            turnTimer = 0.0f;
        }
        #endregion

        #region Game2dActor methods

        public enum ForgerStates
        {
            /// <summary>
            /// Numbering starts at EnemyStates.Count so these values follow the base states;
            /// AddStates registers them in this same order.
            /// </summary>
            Attack = (int)EnemyStates.Count,
            VulnerabilityReveal,
            VulnerabilityExpose,
            VulnerabilityRetract,

            Count,
            Custom = Count,
        }

        protected override void AddStates()
        {
            base.AddStates();

            // Registration order matches ForgerStates order, so keep both lists in step when
            // adding a state.
            fsm.AddState(new FSM.State(StateAttack));
            fsm.AddState(new FSM.State(StateVulnerabilityReveal));
            fsm.AddState(new FSM.State(StateVulnerabilityExpose));
            fsm.AddState(new FSM.State(StateVulnerabilityRetract));
        }
        #endregion

        #region Enemy methods

        /// <summary>
        /// Reports true because the Shield bit and the attack damage info change from state to
        /// state.
        /// </summary>
        public override bool HasDynamicBoxes { get { return true; } }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            /// Check if the hit is already processed
            if (HitAlreadyProcessed(dmg.DamageID) || IsDying)
                return false;

            /// Deflect projectiles
            if(((dmg.DamageProperties & DamageFlag.Projectile) !=0) || (dmg.RawDamage <= 0))
            {
                // Projectiles and any hit without raw damage above zero are deflected and never
                // kill it.
                DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
                return false;
            }

            // Only a damaging, non-projectile hit that lands while Shield is set is lethal, and
            // it kills in one go.
            if ((BodyComponent.CollisionType & CollisionMask.Shield) == 0)
                return false;

            // Even while Shield is set, an active barrier absorbs a lethal hit.
            if(ActiveBarrier != null)
                return false;

            // HP is zeroed outright, whatever the size of the hit, so one qualifying blow always
            // kills.
            HP = 0;
            fsm.ChangeState((byte)States.Dead);
            return true;
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    localTimer = 0;
                    turnTimer = 0;
                    BodyComponent.CollisionType &= ~CollisionMask.Shield;
                    // After each mask change, the rigid body is invalidated so that collision
                    // checks see the new Shield state.
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Animator.CurrentAnimation = 0;
                    // With no damage info, the idle pose hurts nothing.
                    attackBoxDmgInfo = null;
                    break;
                case FSM.StateStep.Tick:
                    // Nothing advances without a target; losing it resets both timers in the else
                    // branch.
                    if (UpdateTarget(false))
                    {
                        // The forger faces the wrong way when the flip state differs from the
                        // negation of IsTargetOnRight. Only then does turnTimer run; for example,
                        // with TurnDelay 0.5 and deltaTime 0.25 it flips on the second tick.
                        if (Animator.HorizontalFlipped != !IsTargetOnRight())
                        {
                            turnTimer += deltaTime;
                            if (turnTimer >= TurnDelay)
                            {
                                Animator.HorizontalFlipped = !IsTargetOnRight();
                                turnTimer = 0;
                            }
                        }
                        else
                        {
                            turnTimer = 0;
                        }

                        // localTimer keeps counting while the forger turns, so it can attack
                        // mid-turn. With IdleDuration 1.0 and deltaTime 0.25, Attack starts on the
                        // fourth tick that has a target.
                        localTimer += deltaTime;

                        if (localTimer >= IdleDuration)
                            fsm.ChangeState((byte)ForgerStates.Attack);
                    }
                    else
                    {
                        localTimer = 0;
                        turnTimer = 0;
                    }
                    break;
            }
        }

        public void StateAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The forger is not lethal-vulnerable during its own swing.
                    BodyComponent.CollisionType &= ~CollisionMask.Shield;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Animator.CurrentAnimation = (int)AnimationData.Armoredforger01AnimList.Attack;
                    // Hits from the attack box carry the Death flag along with RawDamage.
                    attackBoxDmgInfo = new Damage.DamageInfo(this, RawDamage, Damage.DamageFlag.Death);
                    break;
                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                        fsm.ChangeState((byte)ForgerStates.VulnerabilityReveal);
                    break;
            }
        }

        public void StateVulnerabilityReveal(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // From here until Idle's Init clears it, a damaging melee hit kills the
                    // forger.
                    BodyComponent.CollisionType |= CollisionMask.Shield;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Animator.CurrentAnimation = (int)AnimationData.Armoredforger01AnimList.RingavailableStart;
                    break;
                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                        fsm.ChangeState((byte)ForgerStates.VulnerabilityExpose);
                    break;
            }
        }

        public void StateVulnerabilityExpose(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The timer is restarted so ExposeDuration measures only this state; for
                    // example, 0.5 s is about 30 ticks at 1/60 s.
                    localTimer = 0;
                    BodyComponent.CollisionType |= CollisionMask.Shield;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Animator.CurrentAnimation = (int)AnimationData.Armoredforger01AnimList.RingavailableLoop;
                    break;
                case FSM.StateStep.Tick:
                    localTimer += deltaTime;
                    if(localTimer >= ExposeDuration)
                        fsm.ChangeState((byte)ForgerStates.VulnerabilityRetract);
                    break;
            }
        }

        public void StateVulnerabilityRetract(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Shield stays set during the closing animation, so the vulnerable window
                    // lasts until Idle starts.
                    BodyComponent.CollisionType |= CollisionMask.Shield;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Animator.CurrentAnimation = (int)AnimationData.Armoredforger01AnimList.RingavailableEnd;
                    break;
                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                        fsm.ChangeState((byte)States.Idle);
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Init)
            {
                // Zeroing both speed and max speed stops all drift while the explosion plays.
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.CurrentAnimation = (int)AnimationData.Armoredforger01AnimList.Explode;
            }
        }
        #endregion
    }
}
