/*
 * Drives a missile that first plays an appear phase, then steers and flies, and finally explodes.
 * On entering the appear state it flashes white, stores its launch speed and is pushed at 2.5
 * times that speed. After 0.3 s it turns toward a homing target, or back to its launch heading,
 * and switches to state 0 once it faces that direction. In state 0 it flies at its launch speed,
 * leaves a smoke trail and counts down its timers. A player projectile hit, or touching anything
 * vulnerable to enemy projectiles, sends it to state 1, where StateDead hides it and spawns a
 * damaging explosion.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor.Projectiles
{
	public class SeekerMissile : Projectile
	{
		private const float FRIENDLY_FIRE_DELAY = 0.5f;
        private const float OWNER_HURT_DELAY = 2f;

        protected enum SeekerMissileStates
        {
            Appear = 3,
			Count,
			Custom = 4
		}

		/// <summary>
		/// Number of further rendered frames that get the white overlay pass; it is counted down
		/// only while the missile is visible on screen.
		/// </summary>
		private int showWhiteFlash;
		private float fallTimer;
		/// <summary>
		/// Launch velocity captured at the start of the appear state. After that step MaxSpeed is
		/// zero, so later steps read this field for the fallback heading and the flight speed.
		/// </summary>
		private Vector3 initialSpeed;
		private float invulnerabilityTimer;
        /// <summary>
        /// Owner immunity window: starts at OWNER_HURT_DELAY (2 s) in Reset and is decremented only
        /// in the Run step of state 0. The owner can be struck once it reaches zero.
        /// </summary>
        private float ownerHurtTimer;
        private float friendlyFireTimer;
        private float smokeTimer;

        protected override byte StartState
		{
			get
			{
				return 3;
			}
		}

        public bool CanHurtOwner
        {
            get { return ownerHurtTimer < 0f; }
        }

        #region Level Editor

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("Is the missile is placed manually in a scene, not spawned")]
        public bool IsIndependant { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("Damage to deliver when the missile is placed manually in a scene")]
        public float RawDamage { get; set; }

        #endregion

        public SeekerMissile()
        {
        }

		public override void Init()
		{
			base.Init();
			GameFX.AllocateFX(GameFX.Types.Explosion, 1);
			this.RawDamage = 10f;
        }

		/// <summary>
		/// Pooled objects are reused, so every timer is restored here. The owner timer is set to 2
		/// s.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			this.showWhiteFlash = 0;
			this.fallTimer = 0f;
			this.initialSpeed = Vector3.Zero;
			this.invulnerabilityTimer = 0f;
            this.smokeTimer = 0f;
            this.friendlyFireTimer = FRIENDLY_FIRE_DELAY;
            this.ownerHurtTimer = OWNER_HURT_DELAY;

            // A missile placed in the level instead of launched has nobody to give it speed or
            // damage. It builds them from the Seeker bullet setting and RawDamage, then enters the
            // appear state, which reads this MaxSpeed as its launch velocity.
            if (this.IsIndependant)
            {
                ProjectileSetting setting = BulletData.GetInfo(ProjectileSettingType.Seeker);
                if (this.BodyComponent != null)
                {
                    // Speed points along +X only. A placed missile therefore always sets off to
                    // the right before steering.
                    this.BodyComponent.Displacement.MaxSpeed = Vector3.UnitX * setting.Speed;
                }
                this.Flags = setting.Flags;
                this.attackBoxDmgInfo = new DamageInfo(this, this.RawDamage, DamageFlag.None);
                this.SetFriendly(false);
                this.fsm.ChangeState(this.StartState);
            }
		}

		public override void JustSpawned()
		{
			base.JustSpawned();
			this.HitSound = 55;
		}

		protected override void AddStates()
		{
			base.AddStates();
			this.fsm.AddState(new FSM.State(this.StateAppear));
		}

		/// <summary>
		/// Rotation requests are honoured only in state 0. During the appear state the missile
		/// steers itself.
		/// </summary>
		public override void ForceRotate(Vector3 dir, Projectile.DirectionSnap snapAngle)
		{
			if (this.fsm.IsInState(0))
			{
				base.ForceRotate(dir, snapAngle);
			}
		}

		public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
		{
			// Damage is accepted only from sources whose attack box includes PlayerProjectiles,
			// and not in states 1 or 3 or while invulnerabilityTimer is above zero. The DamageID
			// is recorded so the same hit is not counted twice, and message 9 tells the attacker
			// it connected.
			if (!this.HitAlreadyProcessed(dmg.DamageID) && !this.fsm.IsInState(1) && !this.fsm.IsInState(3) && this.invulnerabilityTimer <= 0f && (hurtFrom.GetAttackBoxType() & CollisionMask.PlayerProjectiles) != CollisionMask.None)
			{
				this.AddHitToProcessed(dmg.DamageID);
				this.SendMessage(hurtFrom, 9, new DamageExtraInfo(dmg, this));
				this.fsm.ChangeState(1);
				return true;
			}
			return false;
		}

		public override void Render()
		{
			base.Render();
			if (this.IsVisibleOnScreen && this.showWhiteFlash > 0)
			{
				this.showWhiteFlash--;
				// Second render of the current frame tinted white, drawn over the normal pass to
				// produce the flash.
				base.Animator.Render(this.GetRenderPriority(), base.Animator.CurrentAnimation, base.Animator.CurrentFrameID, 1, Color.White);
			}
		}

		public override void RenderDebug()
		{
			base.RenderDebug();
			Renderer.Singleton.DrawRectangle(base.GetAttackBox(), Color.Red);
		}

		public override CollisionMask GetVulnerabilityType()
		{
			return CollisionMask.PlayerProjectiles | CollisionMask.WeaponDeflect | CollisionMask.Heroes;
		}

		public override CollisionMask GetAttackBoxType()
		{
			return CollisionMask.EnemyProjectiles | CollisionMask.WeaponDeflect;
		}

		/// <summary>
		/// Collisions with the owner are ignored while ownerHurtTimer is above zero. Any other
		/// target that is vulnerable to enemy projectiles puts the missile into state 1 before the
		/// base class applies the hit.
		/// </summary>
		public override void AttackBoxCollided(GameObject2d attackee)
		{
            if (attackee != Owner || ownerHurtTimer <= 0f)
            {
                if ((attackee.GetVulnerabilityType() & CollisionMask.EnemyProjectiles) != CollisionMask.None)
                {
                    this.fsm.ChangeState(1);
                }
                base.AttackBoxCollided(attackee);
            }
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.IgnoreRoomDistance;
		}

        /// <summary>
        /// Emits one smoke puff every 0.12 s. The timer is advanced by adding the interval rather
        /// than resetting it, so leftover time carries over. Each puff spawns 4 units behind the
        /// nozzle and is thrown backward, with a randomly jittered second direction.
        /// </summary>
        private void UpdateSmoke(float deltaTime)
        {
            this.smokeTimer -= deltaTime;
            if (this.smokeTimer < 0f)
            {
                this.smokeTimer += 0.12f;

                float fNozzleRotation = this.Animator.Rotation;
                GameFX fx = GameFX.Spawn(GameFX.Types.SmokeTrail, this.Position + 
                    ParisMath.Vector3FromAngle(fNozzleRotation) * -4f);
                fx.Animator.CurrentAnimation = ParisMath.GetRandom(0, 3);
                fx.Throw(ParisMath.Vector3FromAngle(fNozzleRotation) * -60f, 
                    ParisMath.Vector3FromAngle(fNozzleRotation + ParisMath.GetRandom(-10, 10)) * -20f);
                fx.BodyComponent.Displacement.Acceleration = new Vector3(100f, 180f, 0f);
            }
        }

        #region State: Appear
        public void StateAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    {
                        this.showWhiteFlash = 4;
                        // The launch speed must be read before MaxSpeed is zeroed below, because
                        // later steps depend on it.
                        this.initialSpeed = this.BodyComponent.Displacement.MaxSpeed;
                        this.fallTimer = 0.3f;
                        this.invulnerabilityTimer = 0f;

                        base.Animator.CurrentAnimation = 0;
                        base.Animator.Rotation = ParisMath.Angle(this.initialSpeed);
                        base.Animator.HorizontalFlipped = false;

                        Vector3 start = base.BodyComponent.Displacement.MaxSpeed;
                        start = (start.LengthSquared() > 0f) ? Vector3.Normalize(start) : Vector3.Zero;
                        this.BodyComponent.Displacement.Acceleration = new Vector3(700f, 700f, 0f);
                        // Speed is 2.5 times the launch velocity with an acceleration of 700 and a
                        // MaxSpeed of zero. For example, a launch speed of (200,0,0) starts at
                        // (500,0,0).
                        this.BodyComponent.Displacement.Speed = this.initialSpeed * 2.5f;
                        this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        break;
                    }
                case FSM.StateStep.Run:
                    this.fallTimer -= deltaTime;
                    this.UpdateSmoke(deltaTime);
                    if (this.fallTimer < 0f)
                    {
                        FindTarget();
                        // MaxSpeed is zero after Start, so without a homing target the wanted
                        // heading falls back to the launch direction.
                        Vector3 end = base.BodyComponent.Displacement.MaxSpeed != Vector3.Zero ? Vector3.Normalize(base.BodyComponent.Displacement.MaxSpeed) : (this.initialSpeed != Vector3.Zero ? Vector3.Normalize(this.initialSpeed) : Vector3.Zero);
                        if (((this.Flags & BulletFlags.Homing) != BulletFlags.None) && target != null)
                        {
                            end = (target.GetVulnerabilityBox().Center.ToVector3() - this.Position);
                            end = (end.LengthSquared() > 0f ? Vector3.Normalize(end) : Vector3.Zero);
                        }
                        if (base.Animator.Rotation != ParisMath.Angle(end))
                        {
                            // The sign of ((rotation - wanted + 2π) mod 2π) - π picks the turn
                            // direction. Example: rotation 0 and wanted π/2 gives (4.712 - 3.142)
                            // = +1.571, sign +1, so the rotation increases.
                            float turnDirection = Math.Sign(((base.Animator.Rotation - ParisMath.Angle(end)) + 6.2831853071795862) % 6.2831853071795862 - 3.1415926535897931);
                            // The missile turns at 8 rad/s, and adding 2π before the modulo keeps
                            // the result in the range 0 to 2π.
                            this.Animator.Rotation = (float)((base.Animator.Rotation + ((deltaTime * 8f) * turnDirection) + 6.2831853071795862) % 6.2831853071795862);
                            // If the turn direction flips after the step, the missile has
                            // overshot. It snaps exactly to the wanted angle so the equality check
                            // below can succeed.
                            if (turnDirection != Math.Sign((((base.Animator.Rotation - ParisMath.Angle(end)) + 6.2831853071795862) % 6.2831853071795862) - 3.1415926535897931))
                            {
                                this.Animator.Rotation = ParisMath.Angle(end);
                            }
                        }
                        if ((this.fallTimer < 0f) && (Math.Abs((float)(base.Animator.Rotation - ParisMath.Angle(end))) < 0.001f))
                        {
                            this.fsm.ChangeState(0);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region State: Idle
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    base.Animator.CurrentAnimation = 1;
                    FindTarget();
                    // Normalizing a zero MaxSpeed yields NaN, so a zero MaxSpeed here falls
                    // back to the launch direction.
                    Vector3 vector = (this.BodyComponent.Displacement.MaxSpeed.LengthSquared() > 0f) ? Vector3.Normalize(this.BodyComponent.Displacement.MaxSpeed) : ((this.initialSpeed.LengthSquared() > 0f) ? Vector3.Normalize(this.initialSpeed) : Vector3.Zero);
                    if (((this.Flags & BulletFlags.Homing) != BulletFlags.None) && (target != null))
                    {
                        vector = target.GetVulnerabilityBox().Center.ToVector3() - this.Position;
                        vector = (vector.LengthSquared() > 0f) ? Vector3.Normalize(vector) : Vector3.Zero;
                    }
                    // Flight speed keeps the launch magnitude while the direction may change.
                    // Example: initialSpeed (200,0,0) with a target straight below gives a speed
                    // of (0,200,0).
                    float length = initialSpeed.Length();
                    this.BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    this.BodyComponent.Displacement.Speed = vector * length;
                    this.BodyComponent.Displacement.MaxSpeed = vector * length;
                    this.UpdateDirection();
                    break;
                case FSM.StateStep.Run:
                    this.UpdateSmoke(deltaTime);
                    // The owner immunity and invulnerability timers run down only while the
                    // missile is in this state.
                    this.ownerHurtTimer -= deltaTime;
                    this.friendlyFireTimer -= deltaTime;
                    this.invulnerabilityTimer -= deltaTime;
                    break;
            }
        }
        #endregion

        #region State: Dead
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            if (stateStep == FSM.StateStep.Start)
            {
                // The missile stops and is hidden at once, so only the explosion remains visible.
                this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                base.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                base.Animator.Visible = false;
                Rectangle world = this.BodyComponent.GetCollisionAtWorldPos();
                GameFX shockwave = GameFX.Spawn(GameFX.Types.Explosion, world.Center.ToVector3());
                shockwave.Animator.CurrentAnimation = 3;
                // The shockwave deals the missile's stored RawDamage credited to the owner. It
                // carries NoKill and BreakableBlock, and it can hit the player.
                shockwave.SetAttackBox(CollisionMask.EnemyProjectiles | CollisionMask.Player, new DamageInfo(this.Owner, (this.attackBoxDmgInfo.RawDamage), DamageFlag.NoKill | DamageFlag.BreakableBlock));
            }
        }
        #endregion
    }
}
