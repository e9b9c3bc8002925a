/*
 * Drives a walking suicide enemy through a small state machine. Idle runs it along the ground and
 * moves to Turn when the playfield pushes back against its heading. Turn flips its facing once the
 * turn animation ends, then returns to Idle. Touching a player with its attack box sends it
 * straight to Dead, which stops and hides the body and leaves an explosion effect whose own attack
 * box carries ExplosionDamage.
 */
namespace Paris.Game.Actor
{
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game.Data;
    using Paris.System.FSM;
    using global::System;
    using global::System.ComponentModel;

    public class Kamikaze : Enemy
    {
        /// <summary>
        /// Turn takes the first id past the base enemy states, and Custom equals Count so a
        /// subclass can append its own states after Turn.
        /// </summary>
        protected enum KamikazeStates : int
        {
            Turn = (int)EnemyStates.Custom,
            Count = (int)EnemyStates.Custom + 1,
            Custom = Count,
        }

        public Kamikaze()
        {
            ExplosionDamage = 40f;
            RunAccel = 250f;
            RunSpeed = 120f;

            // The view zone is 1200 by 1200 and centred on the actor, because X and Y are set to
            // minus half the size, giving -600 and -600.
            viewDistance.Width = 20 * 60;
            viewDistance.Height = 20 * 60;
            viewDistance.X = -viewDistance.Width / 2;
            viewDistance.Y = -viewDistance.Height / 2;
        }

        #region Properties

        [Category("Class")]
        [Description("Run accel of the enemy.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float RunAccel { get; set; }

        [Category("Class")]
        [Description("Run speed of the enemy.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float RunSpeed { get; set; }

        [Category("Class")]
        [Description("Damage dealt by the enemy's explosion.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float ExplosionDamage { get; set; }

        #endregion

        public override void Init()
        {
            base.Init();
            // Copies the ViewDistance rectangle set in the constructor into the view zone once
            // base initialisation has run.
            UpdateViewZone(ViewDistance);
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateTurn));
        }

        public override void Reset()
        {
            base.Reset();

            // Horizontal max speed and speed take their sign from facing. With RunSpeed 120, a
            // flipped sprite starts at -120 and an unflipped one at +120, while the vertical limit
            // and acceleration come from the player gravity settings.
            BodyComponent.Displacement.MaxSpeed = new Microsoft.Xna.Framework.Vector3(RunSpeed * (Animator.HorizontalFlipped ? -1 : 1), PlayerSettings.GRAVITY_MAX.Y, 0);
            BodyComponent.Displacement.Speed = new Microsoft.Xna.Framework.Vector3(RunSpeed * (Animator.HorizontalFlipped ? -1 : 1), 0, 0);
            BodyComponent.Displacement.Acceleration = new Microsoft.Xna.Framework.Vector3(RunAccel, PlayerSettings.GRAVITY_ACCEL.Y, 0);
            fsm.SetState((int)States.Idle);

            // StartZoneDamage is overridden to do nothing, so after this the kamikaze deals damage
            // only through its attack box and its explosion.
            StopZoneDamage();
        }

        protected override void StartZoneDamage()
        {
            // NOT DAMAGEBOX !!!
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            // The IsDead and IsDying checks stop a second contact from restarting Dead while it is
            // already playing.
            if ((attackee is Player) && !IsDead && !IsDying)
            {
                fsm.ChangeState((int)States.Dead);
            }
        }

        #region States

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.None);
                    attackBoxDmgInfo.DamageID = int.MinValue;

                    Animator.CurrentAnimation = (int)AnimationData.Sp_kamikaze01AnimList.KamikazeRun;
                    SetWalkSpeed(RunAccel, RunSpeed);
                    break;
                case FSM.StateStep.PLAY:
                    // Turns only when the collision pushes against the heading. Collision X = 1
                    // with MaxSpeed.X = -120 gives true == true and enters Turn, while collision X
                    // = 1 with MaxSpeed.X = 120 gives true == false and keeps running.
                    if (BodyComponent.PlayfieldCollision.X != 0 && (BodyComponent.PlayfieldCollision.X > 0) == (BodyComponent.Displacement.MaxSpeed.X < 0))
                    {
                        fsm.ChangeState((int)KamikazeStates.Turn);
                    }
                    break;
                case FSM.StateStep.EXIT:
                    // Leaving Idle drops the contact damage and stops walking, so Turn and Dead do
                    // not carry the run speed.
                    attackBoxDmgInfo = null;
                    SetWalkSpeed(0, 0, 0);
                    break;
                default:
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.INIT)
            {
                AudioManager.Singleton.PlaySound(55, -1);
                // Both speed and its cap are zeroed so the hidden body stays where it exploded.
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Microsoft.Xna.Framework.Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;

                // The effect is placed at the collision-box centre shifted by -20 on Y, and its
                // attack box uses CollisionMask.HitsNme with ExplosionDamage rather than
                // RawDamage.
                GameFX fx = GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(BodyComponent.GetCollisionAtWorldPos().Center) + new Microsoft.Xna.Framework.Vector3(0, -20, 0));
                fx.Animator.CurrentAnimation = 2;
                fx.SetAttackBox(CollisionMask.HitsNme, new DamageInfo(this, ExplosionDamage, DamageFlag.Slash | DamageFlag.Large));
            }
        }

        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_kamikaze01AnimList.KamikazeTurn;
                    break;
                case FSM.StateStep.PLAY:
                    // Facing is flipped only after the turn animation finishes, and Idle's INIT
                    // then restarts the run animation and walk speed.
                    if (Animator.Finished)
                    {
                        Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                        fsm.ChangeState((int)States.Idle);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
