/*
 * Creates a pooled bomb on the network host only. The bomb moves until it touches playfield
 * collision, then bursts into four projectiles and a damaging explosion. Spawn takes an instance
 * from the "Bullets\\ScatterBomb" pool, and Throw gives it speed, owner, target and projectile
 * type. Reset zeroes motion and timers and puts the state machine in Idle. Idle and Warn advance
 * one shared explodeTimer, so WarningDelay and ExplodeDelay are both measured from Reset. Freeze
 * suspends all ticking for a while, and hits from deflectable bullets never count as damage.
 */
using System;
using System.ComponentModel;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Damage;
using Paris.Game.Actor.Objects;
using Xna = Microsoft.Xna.Framework;
using Paris.System;
using Paris.System.FSM;
using Physic = Paris.Engine.Physic;
using Graphics = Paris.Engine.Graphics;

namespace Paris.Game.Actor.Projectiles
{
    class ScatterBomb : Engine.Actor2d, IFreezable
    {
        /// <summary>
        /// Values double as FSM state indices and, in StateIdle and StateWarn, as animation
        /// indices; Count is not registered as a state.
        /// </summary>
        public enum States
        {
            Idle,
            Warn,
            Dead,

            Count
        }

        /// <summary>
        /// Seconds on explodeTimer at which Idle switches to Warn; 0.5 by default.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        [Category("Class")]
        [Description("Delay before exploding.")]
        public float WarningDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Seconds on the same timer at which the bomb bursts, so with the defaults Warn lasts 0.5
        /// s.
        /// </summary>
        [Category("Class")]
        [Description("Delay before exploding.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        public float ExplodeDelay
        {
            get;
            set;
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.BulletBG;
            }
        }

        public ScatterBomb()
        {
            WarningDelay = 0.5f;
            ExplodeDelay = 1.0f;
        }

        public static void Allocate(int count)
        {
            // Spawn draws from this same pool name; count is the pool size handed to the pool
            // manager.
            GameObjectPoolManager.Singleton.AddPool("Bullets\\ScatterBomb", count);
        }

        public static ScatterBomb Spawn(Character owner, Xna.Vector3 position, Xna.Vector3 direction, Player target, ProjectileSettingType projectile)
        {
            // Clients always get null, and so does the host when the pool yields nothing, in which
            // case Throw is skipped. owner must be non-null because StateDead reads its shoot
            // damage; target may be null.
            if (!Engine.System.Networking.NetworkManagerBase.Singleton.IsHost)
                return null;

            ScatterBomb scatterBomb = (ScatterBomb)GameObjectPoolManager.Singleton.SpawnObject("Bullets\\ScatterBomb", position);
            if (scatterBomb != null)
                scatterBomb.Throw(owner, direction, target, projectile);
            return scatterBomb;
        }

        public override void Init()
        {
            base.Init();

            // Reserves the explosion effect that StateDead spawns.
            GameFX.AllocateFX(GameFX.Types.Explosion, 1);
        }

        public override void Reset()
        {
            base.Reset();

            BodyComponent.Enabled = true;
            // Tick relies on this tile collision to stop the bomb against walls.
            BodyComponent.CollideWith = Physic.CollisionMask.ApplicableHurtBox;
            BodyComponent.CollideWithTiles = Physic.PlayfieldMask.LayerCollision | Physic.PlayfieldMask.LayerCollisionAbove;
            BodyComponent.LinkIgnore = true;

            BodyComponent.Displacement.Enabled = true;
            // MaxSpeed stays zero, since Throw does not set it; Tick checks it when a freeze ends.
            BodyComponent.Displacement.MaxSpeed = Xna.Vector3.Zero;
            BodyComponent.Displacement.Speed = Xna.Vector3.Zero;
            BodyComponent.Displacement.Acceleration = Xna.Vector3.Zero;

            explodeTimer = 0f;
            // The white overlay in Render lasts for four on-screen frames.
            showWhiteFlash = 4;
            Animator.CurrentAnimation = (int)States.Warn;

            // Default bullet type until Throw overwrites it.
            projectile = ProjectileSettingType.WormBullet;

            freezeTimer = 0f;

            // Raw damage is 0 here; StateDead copies this RawDamage into the explosion's attack
            // box.
            attackBoxDmgInfo = new DamageInfo(owner, 0f, DamageFlag.Melee);
            fsm.ChangeState((int)States.Idle);
        }

        protected override void AddStates()
        {
            base.AddStates();

            // Added in the same order as the States values later passed to ChangeState.
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateWarn));
            fsm.AddState(new FSM.State(StateDead));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            Active = false;
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if (!base.DoDamage(hurtFrom, dmg))
                return false;

            // The hit ID is recorded even for hits that are deflected below.
            AddHitToProcessed(dmg.DamageID);

            // Deflectable hitters never damage the bomb: false is returned whether or not Deflect
            // succeeds. Only a friendly one that Deflect accepts gets the spark and shield sound.
            // Any other hitter is sent DidDamage and the hit counts, but nothing here changes the
            // bomb's state, so its countdown goes on.
            if (hurtFrom is IDeflectable)
            {
                IDeflectable deflectable = (IDeflectable)hurtFrom;

                if (deflectable.IsFriendly && deflectable.Deflect())
                {
                    GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.Position);
                    global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)SndID.HeroBulletsHitShield);
                }

                return false;
            }

            else
                SendMessage(hurtFrom, (int)MessageType.DidDamage, new DamageExtraInfo(dmg, this));
            return true;
        }

        private void Throw(Character owner, Xna.Vector3 direction, Player target, ProjectileSettingType projectile)
        {
            // Speed is direction times 150, so a unit direction such as (1,0,0) gives (150,0,0).
            // Both the x and y acceleration are set to 700, whatever the direction.
            float linearSpeed = 150.0f;
            float decel = 700f;

            BodyComponent.Displacement.Speed = direction * linearSpeed;
            BodyComponent.Displacement.Acceleration = new Xna.Vector3(decel, decel, 0f);

            // Kept for StateDead, which aims and spawns the burst from them.
            this.owner = owner;
            this.target = target;
            this.projectile = projectile;
        }

        public override Physic.CollisionMask GetVulnerabilityType()
        {
            return Physic.CollisionMask.VulnerablePlatform | Physic.CollisionMask.VulnerableNormal;
        }

        public override Physic.CollisionMask GetAttackBoxType()
        {
            return Physic.CollisionMask.ApplicableAttackBox | Physic.CollisionMask.ApplicableHurtBlock;
        }

        public override void Render()
        {
            base.Render();

            // The overlay is drawn on top of the normal sprite. The counter drops only while the
            // bomb is on screen, so an off-screen bomb keeps its flash until it is seen.
            if (IsVisibleOnScreen && showWhiteFlash > 0)
            {
                showWhiteFlash--;
                Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Xna.Color.White);
            }
        }

        public override void Tick(float deltaTime)
        {
            // While frozen, base.Tick and the checks below are skipped. Example: freezeTimer 0.5
            // with 0.2 s frames gives 0.3, 0.1, then -0.1, so three frames are skipped and motion
            // is reconsidered on the third.
            if (freezeTimer > 0.0f)
            {
                freezeTimer -= deltaTime;

                if (freezeTimer <= 0f)
                    BodyComponent.Displacement.Enabled = BodyComponent.Displacement.MaxSpeed != Xna.Vector3.Zero;

                return;
            }

            base.Tick(deltaTime);

            // All motion is zeroed on contact, so the bomb rests where it hit. The zero MaxSpeed
            // also keeps a later freeze from re-enabling motion.
            if (BodyComponent.CollidingWithPlayfield)
            {
                BodyComponent.Displacement.Enabled = false;
                BodyComponent.Displacement.Speed = Xna.Vector3.Zero;
                BodyComponent.Displacement.MaxSpeed = Xna.Vector3.Zero;
                BodyComponent.Displacement.Acceleration = Xna.Vector3.Zero;
            }

            if (IsWayOutsidePlayfield())
                Active = false;
        }

        public void Freeze(float duration, bool friendly)
        {
            // Only friendly freezes apply. Motion stops at once, and Tick decides whether to
            // restore it when the timer runs out.
            if(friendly)
            {
                freezeTimer = duration;

                if (BodyComponent != null)
                    BodyComponent.Displacement.Enabled = false;
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Idle shows the animation at index Warn; StateWarn switches to index Idle.
                    Animator.CurrentAnimation = (int)States.Warn;
                    break;

                case FSM.StateStep.Tick:
                    // Neither state change resets explodeTimer, which is what ties both delays to
                    // Reset.
                    explodeTimer += deltaTime;

                    if (explodeTimer >= WarningDelay)
                        fsm.ChangeState((int)States.Warn);

                    // Checked in the same tick as the warning, so if ExplodeDelay is not above
                    // WarningDelay a second ChangeState, to Dead, is issued in that tick.
                    if (explodeTimer >= ExplodeDelay)
                        fsm.ChangeState((int)States.Dead);
                    break;
            }
        }

        public void StateWarn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Saving and restoring the frame timer and index lets the new animation
                        // continue from the same frame instead of restarting.
                        var time = Animator.Delay;
                        var curFrame = Animator.CurrentFrameID;

                        Animator.CurrentAnimation = (int)States.Idle;

                        Animator.Delay = time;
                        Animator.CurrentFrameID = curFrame;

                        global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)SndID.ProxiMinesDetect);
                    }
                    break;

                case FSM.StateStep.Tick:
                    explodeTimer += deltaTime;

                    if (explodeTimer >= ExplodeDelay)
                        fsm.ChangeState((int)States.Dead);
                    break;
            }
        }

        public void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // The burst aims at the centre of the target's vulnerability box. Without
                        // a target, it aims at a point one unit ahead along the facing.
                        Xna.Vector3 target = (this.target != null) ? this.target.GetVulnerabilityBox().Center.ToVector3() : Position + ParisMath.InvertFacing(Xna.Vector3.UnitX, IsFacingRight);
                        Xna.Vector3 toTarget = Xna.Vector3.Normalize(target - Position);

                        float angle = ParisMath.Angle(toTarget);
                        float projectileSpeed = global::Paris.Game.Data.BulletData.GetInfo(projectile).Speed;

                        // Four bullets 90 degrees apart form a cross with one arm on the aim
                        // direction; angle 0 gives 0, π, π/2 and -π/2. Each bullet uses the
                        // owner's shoot damage.
                        Projectile.Spawn(owner, Position, ParisMath.Vector3FromAngle(angle) * projectileSpeed, owner.GetShootDmg(), projectile, BulletFlags.None, false);
                        Projectile.Spawn(owner, Position, ParisMath.Vector3FromAngle(angle + Xna.MathHelper.Pi) * projectileSpeed, owner.GetShootDmg(), projectile, BulletFlags.None, false);
                        Projectile.Spawn(owner, Position, ParisMath.Vector3FromAngle(angle + Xna.MathHelper.PiOver2) * projectileSpeed, owner.GetShootDmg(), projectile, BulletFlags.None, false);
                        Projectile.Spawn(owner, Position, ParisMath.Vector3FromAngle(angle - Xna.MathHelper.PiOver2) * projectileSpeed, owner.GetShootDmg(), projectile, BulletFlags.None, false);

                        owner = null;

                        Active = false;
                        Animator.Visible = false;

                        // The explosion is centred on the bomb's collision box and given an attack
                        // box against the player mask, so it hits on top of the four bullets.
                        var fx = GameFX.Spawn(GameFX.Types.Explosion, BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());
                        fx.Animator.CurrentAnimation = 3;
                        fx.SetAttackBox(Physic.CollisionMask.MeleeAttackBoxPlayerMask, new DamageInfo(owner, attackBoxDmgInfo.RawDamage, DamageFlag.Melee | DamageFlag.Explosion));

                        Scene2d.Active.ApplyGeneralCameraShake(new Xna.Vector2(2f, 2f), 0.3f);
                        Scene2d.Active.ApplyPlayfieldFlash(Graphics.Playfield.Playfield.FlashLayers.Background, BACKGROUND_FLASH_COLOR_START, BACKGROUND_FLASH_COLOR_END, BACKGROUND_FLASH_COLOR_BLEND_DELAY, BaCKGROUND_OPACITY, BACKGROUND_FLASH_DELAY);
                        global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)SndID.ExplosionSmall);
                    }
                    break;
            }
        }

        /// <summary>
        /// Start colour, end colour, blend time, opacity and duration handed to ApplyPlayfieldFlash
        /// in StateDead.
        /// </summary>
        private static readonly Xna.Color BACKGROUND_FLASH_COLOR_START = new Xna.Color(224, 147, 124);
        private static readonly Xna.Color BACKGROUND_FLASH_COLOR_END = new Xna.Color(220, 84, 69);
        private const float BACKGROUND_FLASH_COLOR_BLEND_DELAY = 0.2f;

        private const float BaCKGROUND_OPACITY = 0.3f;
        private const float BACKGROUND_FLASH_DELAY = 0.4f;

        /// <summary>
        /// Set by Throw and cleared when the bomb bursts.
        /// </summary>
        private Character owner;
        /// <summary>
        /// Null makes StateDead aim along the facing instead.
        /// </summary>
        private Player target;
        private ProjectileSettingType projectile;
        private int showWhiteFlash;
        /// <summary>
        /// Seconds since Reset, advanced by both Idle and Warn.
        /// </summary>
        private float explodeTimer;
        /// <summary>
        /// Seconds left frozen; zero or less means not frozen.
        /// </summary>
        private float freezeTimer;
    }
}
