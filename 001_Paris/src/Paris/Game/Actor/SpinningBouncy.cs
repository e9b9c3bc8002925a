/*
 * Runs an enemy that idles, winds up, and then spins diagonally across the playfield, bouncing off
 * its edges before slowing down and idling again. The cycle runs Idle, PreSpin, Spin, PostSpin and
 * back to Idle. The attackFaceRight and attackFaceDown flags hold the diagonal direction between
 * states. HandleMovement flips those flags and the body's velocity whenever a playfield collision
 * opposes the motion. Spawn takes an instance from the pool and launches it straight into Spin.
 * Hits taken while spinning are deflected instead of dealt. On death the ghost variant stays
 * frozen for 0.32 s, then explodes, drops loot and fires four diagonal sniper projectiles. The
 * deathAttacked flag gates IsDead, the death sound and loot until that burst has happened.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System.FSM;
using System;
using System.ComponentModel;

namespace Paris.Game.Actor
{
    public class SpinningBouncy : Enemy
    {
        /// <summary>
        /// Pool key used by Spawn to fetch an instance.
        /// </summary>
        public const string TEMPLATE = @"Enemy\SpinningBouncy";

        /// <summary>
        /// Starts at 5 to follow the base enemy states, in the same order that AddStates registers
        /// them.
        /// </summary>
        public enum SpinningBouncyStates
        {
            PreSpin = 5,
            Spin,
            PostSpin,
            Count,
            Custom = Count,
        }

        /// <summary>
        /// These flags set the signs of the spin velocity: right means +X and down means +Y.
        /// </summary>
        private bool attackFaceDown;
        private bool attackFaceRight;
        private float attackTimer;
        /// <summary>
        /// Countdown used only by the ghost variant between entering Dead and its delayed burst.
        /// </summary>
        private float deathTimer;

        public SpinningBouncy()
        {
            DisapearOnDeath = false;
        }

        public override Vector3 AnimationOffset
        {
            get
            {
                if (this.fsm.IsInState((int)States.Dead))
                {
                    // While dead, the sprite is offset by a fresh random amount between -1 and 1
                    // on X and Y each time this is read, which makes it shake.
                    return base.AnimationOffset + new Vector3(ParisMath.GetRandom(-1f, 1f), ParisMath.GetRandom(-1f, 1f), 0);
                }
                else
                {
                    return base.AnimationOffset;
                }
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("The rate at which this enemy accelerates.")]
        public float Acceleration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("The rate at which this enemy decelerates after spinning is over.")]
        public float PostSpinDeceleration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("The speed the enemy needs to slow to before switch to their stun pose.")]
        public float StunStartSpeedThreshold { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("The speed this enemy moves.")]
        public float Speed { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Delay before the first attack.")]
        public float InitialDelay {get;set;}

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("How long this enemy should wait before spinning.")]
        public float IdleDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("How long this enemy should spin around.")]
        public float SpinDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        [Description("Decides the vertical facing position on start")]
        public bool FaceDownOnStart { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Is Ghost Variant ?")]
        public bool IsGhost { get; set; }

        public override bool HasDynamicBoxes
        {
            get
            {
                return true;
            }
        }

        public override bool IsDead
        {
            get
            {
                // For the ghost variant deathAttacked stays false after entering Dead until the
                // delayed burst runs, so the enemy does not count as dead until then.
                return base.IsDead && deathAttacked;
            }
        }

        public static SpinningBouncy Spawn(Vector3 position, Vector3 dir)
        {
            // The pool may return null, in which case nothing is configured and null is returned
            // to the caller.
            SpinningBouncy clone = (SpinningBouncy)GameObjectPoolManager.Singleton.SpawnObject(TEMPLATE, position);
            if (clone != null)
            {
                // The sprite is flipped when dir.X is negative, and Speed starts as dir itself;
                // Launch then derives the facing flags from the signs of dir.
                clone.Animator.HorizontalFlipped = dir.X < 0;
                clone.BodyComponent.Displacement.Speed = dir;
                clone.BodyComponent.Enabled = true;
                clone.Launch(dir);
            }
            return clone;
        }

        public void Launch(Vector3 dir)
        {
            // A zero component counts as left or up, because only a strictly positive value sets
            // the flag.
            this.attackFaceRight = dir.X > 0;
            this.attackFaceDown = dir.Y > 0;
            // Goes straight to Spin and skips the PreSpin wind-up. Once Spin's ENTER step runs,
            // both speeds are rebuilt from the flags and the Speed property.
            this.fsm.ChangeState((int)SpinningBouncyStates.Spin);
        }

        public void Die()
        {
            this.fsm.ChangeState((int)States.Dead);
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            this.DisapearOnDeath = false;
            fsm.SetState((int)States.Idle);
            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            this.BodyComponent.Displacement.Speed = Vector3.Zero;
            Animator.HorizontalFlipped = false;
            Animator.PlaySpeed = 1;
            // The first wait uses InitialDelay; later waits use IdleDuration, which StatePostSpin
            // assigns.
            attackTimer = InitialDelay;
            attackFaceRight = FaceRightOnStart;
            attackFaceDown = FaceDownOnStart;
            // A live instance counts deathAttacked as true, so PlayDeathSound and DropLoot work
            // normally unless the ghost path clears it.
            deathAttacked = true;
            StopZoneDamage();
            // Builds a fresh body-contact damage info from BodyRawDamage with no flags. Non-ghost
            // and ghost death both null attackBoxDmgInfo, so this rebuild is what restores it on
            // reuse.
            attackBoxDmgInfo = new DamageInfo(this, BodyRawDamage, DamageFlag.NONE) { DamageID = Int32.MinValue };
        }

        /// <summary>
        /// Empty override, so base code that calls StartZoneDamage starts nothing for this enemy.
        /// </summary>
        protected override void StartZoneDamage() { }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StatePreSpin));
            this.fsm.AddState(new FSM.State(this.StateSpin));
            this.fsm.AddState(new FSM.State(this.StatePostSpin));
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Repeated hits with an already processed ID, and hits while dying, are ignored and
            // reported as not dealt.
            if (HitAlreadyProcessed(dmg.DamageID) || this.IsDying)
            {
                return false;
            }
            // While spinning, damage is deflected off the vulnerability box and the enemy takes
            // none.
            if (fsm.IsInState((int)SpinningBouncyStates.Spin))
            {
                DeflectDamage(hurtFrom, dmg, this.GetVulnerabilityBox());
                return false;
            }
            return base.DoDamage(hurtFrom, dmg);
        }

        private void ApplyDirection(Vector3 direction)
        {
            // Multiplies component-wise, so a -1 in a component reverses that axis for both the
            // current and the maximum speed.
            this.BodyComponent.Displacement.MaxSpeed *= direction;
            this.BodyComponent.Displacement.Speed *= direction;
        }

        private void HandleMovement()
        {
            // Flips only when the collision sign differs from the travel sign. For example, with
            // MaxSpeed.X = 120 and PlayfieldCollision.X = -1, X reverses to -120 and
            // attackFaceRight becomes false. On the next frame the signs match, so staying in
            // contact does not flip the direction back.
            if (this.BodyComponent.PlayfieldCollision.X != 0 && Math.Sign(this.BodyComponent.PlayfieldCollision.X) != Math.Sign(this.BodyComponent.Displacement.MaxSpeed.X))
            {
                attackFaceRight = !attackFaceRight;
                ApplyDirection(new Vector3(-1, 1, 1));
            }

            if (this.BodyComponent.PlayfieldCollision.Y != 0 && Math.Sign(this.BodyComponent.PlayfieldCollision.Y) != Math.Sign(this.BodyComponent.Displacement.MaxSpeed.Y))
            {
                attackFaceDown = !attackFaceDown;
                ApplyDirection(new Vector3(1, -1, 1));
            }

            // The sprite is flipped when the X and Y travel signs are equal. Moving right and down
            // (+,+) flips it, while moving right and up (+,-) does not.
            this.Animator.HorizontalFlipped = Math.Sign(this.BodyComponent.Displacement.MaxSpeed.X) == Math.Sign(this.BodyComponent.Displacement.MaxSpeed.Y);
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_flyingbouncing02AnimList.SpinningstarfishIdle;
                    break;

                case FSM.StateStep.EXECUTE:

                   attackTimer -= deltaTime;

                   // Bounces are still handled while idling, so a body that is still drifting
                   // keeps reflecting off the edges.
                   HandleMovement();

                    if (attackTimer <= 0)
                    {
                        this.fsm.ChangeState((int)SpinningBouncyStates.PreSpin);
                    }

                    break;
            }
        }

        public void StatePreSpin(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    // Faces the wind-up toward the stored direction and picks the down or up
                    // impulse animation from the vertical flag.
                    Animator.HorizontalFlipped = !attackFaceRight;
                    Animator.CurrentAnimation = attackFaceDown ? (int)AnimationData.Sp_flyingbouncing02AnimList.SpinningstarfishImpulseDown : (int)AnimationData.Sp_flyingbouncing02AnimList.SpinningstarfishImpulseUp;
                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom(240, 243));

                    break;

                case FSM.StateStep.EXECUTE:

                    if (Animator.Finished)
                    {
                        this.fsm.ChangeState((int)SpinningBouncyStates.Spin);
                    }

                    break;
            }
        }

        public void StateSpin(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_flyingbouncing02AnimList.SpinningstarfishSpin;
                    AudioManager.Singleton.PlaySound(245);
                    // Builds a diagonal velocity from the flags. For example, with Speed 200,
                    // facing right and up, MaxSpeed and Speed both become (200, -200, 0) and
                    // Acceleration becomes (Acceleration, Acceleration, 0).
                    this.BodyComponent.Displacement.MaxSpeed = new Vector3(attackFaceRight ? 1 : -1, attackFaceDown ? 1 : -1, 0) * Speed;
                    this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed;
                    this.BodyComponent.Displacement.Acceleration = new Vector3(1, 1, 0) * Acceleration;
                    // localTimer is reset here, so each spin lasts SpinDuration measured from its
                    // own start.
                    localTimer = 0;
                    break;

                case FSM.StateStep.EXECUTE:

                    localTimer += deltaTime;

                    HandleMovement();

                    if (localTimer >= SpinDuration)
                    {
                        this.fsm.ChangeState((int)SpinningBouncyStates.PostSpin);
                    }

                    break;

                case FSM.StateStep.EXIT:
                    // Clears MaxSpeed when leaving the spin by any route, including death.
                    this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;
            }
        }

        public void StatePostSpin(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    // MaxSpeed is zeroed but Speed is left as it was, so the exit check below
                    // waits for the body's speed length to fall under StunStartSpeedThreshold
                    // while the acceleration is set from PostSpinDeceleration.
                    this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    this.BodyComponent.Displacement.Acceleration = new Vector3(1, 1, 0) * PostSpinDeceleration;
                    break;

                case FSM.StateStep.EXECUTE:

                    HandleMovement();

                    if (this.BodyComponent.Displacement.Speed.Length() < StunStartSpeedThreshold)
                    {
                        // Every idle after a spin waits IdleDuration; InitialDelay applies only
                        // after Reset.
                        attackTimer = IdleDuration;
                        this.fsm.ChangeState((int)States.Idle);
                    }

                    break;
            }
        }

        protected override void PlayDeathSound()
        {
            // Does nothing while deathAttacked is false; the ghost burst sets it to true before
            // calling this itself.
            if (deathAttacked)
                base.PlayDeathSound();
        }

        public override void DropLoot()
        {
            if (deathAttacked)
                base.DropLoot();
        }

        private bool deathAttacked;

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            // This ENTER step runs before base.StateDead, so the ghost flag is already cleared and
            // a non-ghost is already hidden and stopped when the base death logic runs.
            if (stateStep == FSM.StateStep.ENTER)
            {
                if (IsGhost)
                {
                    deathAttacked = false;
                }
                else
                {
                    // Nulling attackBoxDmgInfo removes body-contact damage from the dead enemy.
                    this.attackBoxDmgInfo = null;
                    this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                    this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                    this.Animator.Visible = false;
                    GameFX.Spawn(GameFX.Types.Explosion, this.Position);
                }
            }

            base.StateDead(stateStep, deltaTime);

            if (IsGhost) // ghost variant
            {
                switch (stateStep)
                {
                    case FSM.StateStep.ENTER:
                        this.attackBoxDmgInfo = null;
                        this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        // The ghost stays visible, frozen on animation 0 with PlaySpeed 0, for
                        // 0.32 s before exploding.
                        this.Animator.Visible = true;
                        this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                        this.Animator.CurrentAnimation = 0;
                        this.Animator.PlaySpeed = 0;
                        deathTimer = 0.32f;
                        AudioManager.Singleton.PlaySound(0x72);
                        break;
                    case FSM.StateStep.EXECUTE:
                        deathTimer -= deltaTime;
                        // The check on deathAttacked makes the burst run once, because it sets
                        // deathAttacked to true before doing anything else.
                        if (deathTimer < 0 && !deathAttacked)
                        {
                            deathAttacked = true;
                            PlayDeathSound();
                            DropLoot();
                            this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                            this.Animator.Visible = false;
                            GameFX.Spawn(GameFX.Types.Explosion, this.Position);
                            // Shakes the camera with amplitude (2, 2) for 0.1 s, within 800 units
                            // of the enemy's position.
                            Scene2d.Active.ApplyGeneralCameraShakeInRange(this.Position2D, 800, new Vector2(2, 2), 0.1f);
                            int seed = ParisMath.GetRandom(0, 3);
                            // Fires four sniper projectiles at angles π/4, 3π/4, 5π/4 and 7π/4
                            // (the four diagonals) at the sniper speed from BulletData, spawning
                            // them from the enemy's own position.
                            for (int i = 0; i < 4; i++)
                                this.Shoot(Vector3.Zero, ParisMath.Vector3FromAngle(i * MathHelper.PiOver2 + MathHelper.PiOver4) * BulletData.GetInfo(ProjectileSettingType.Sniper).Speed, ProjectileSettingType.Sniper);
                        }
                        break;
                }
            }
        }
    }
}
