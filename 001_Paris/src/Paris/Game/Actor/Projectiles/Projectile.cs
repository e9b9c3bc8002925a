/*
 * Implements a pooled bullet actor. The static Spawn takes an instance from the object pool,
 * applies mission and player modifiers to speed and damage, and then calls Shoot. Shoot sets
 * flags, speed, tile collision, damage and friendliness from the bullet data entry, then enters
 * the start state. On each unfrozen tick the Idle state adds up travelled distance, steers toward
 * a homing target, follows the sine path, and bounces or dies on playfield contact; it leaves for
 * Disappear or Dead when the range or bounce timer runs out. Dead plays a hit animation and sound,
 * while Disappear strips collision and fades out, and both can spawn fragment bullets before
 * deactivating. Hits between projectiles pass through DoDamage, AttackBoxCollided and the
 * DidDamage message, which handle deflection, mutual explosive kills and crediting the owner.
 */
using System;
using System.ComponentModel;
using System.Linq;
using NLog;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Microsoft.Xna.Framework;
using Paris.Engine.Types;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.Engine.System.Networking;
using Paris.Engine.Messaging;
using Paris.System.FSM;
using Paris.Engine.Audio;
using Paris.Engine.Physic;
using Paris.Damage;

namespace Paris.Game.Actor.Projectiles
{
    /// <summary>
    /// Projectile class hierarchy has one goal - defining an area that damages and then reacts when (usually) hitting collidable environment
    /// If homing, finds an enemy first
    /// As a reaction can destroy, bounce or whatever it is supossed to
    /// </summary>
    public class Projectile : Engine.Actor2d, IDeflectable, Game.Actor.Objects.IFreezable
    {
        /// <summary>
        /// Seconds a bouncing bullet may go without bouncing before it is removed. Shoot and every
        /// bounce refill timeLimit with this value, and only bullets with the Bounce flag count it
        /// down.
        /// </summary>
        private const float TIME_LIMIT = 2.0f;
        /// <summary>
        /// Default bounce budget. It is assigned through BounceMax, whose setter also refills
        /// bounceCount, so unless data changes it a bullet dies on its third bounce.
        /// </summary>
        private const int BOUNCE_MAX_DEFAULT = 3;
        /// <summary>
        /// Per-second lerp rates used to steer homing bullets, 5 for friendly and 3.5 for enemy
        /// bullets. The bounce logic also divides the rebound speed by HOMING_ENEMY_SPEED.
        /// </summary>
        private const float HOMING_SPEED = 5.0f;
        private const float HOMING_ENEMY_SPEED = 3.5f;
        /// <summary>
        /// Squared search radii for FindTarget, compared with squared distances so no square root
        /// is needed. 90000 means 300 units for friendly bullets and 640000 means 800 units for
        /// enemy bullets.
        /// </summary>
        private const float MAX_HOMING_DISTANCE_SQUARED = 90000.0f;
        private const float MAX_ENEMY_HOMING_DISTANCE_SQUARED = 640000.0f;
        /// <summary>
        /// Number of fragments spawned on death. ExplodeFragments turns 45 degrees per fragment, so
        /// eight fragments cover a full circle.
        /// </summary>
        protected const int FRAGMENT_COUNT = 8;

        /// <summary>
        /// Snap modes for ForceRotate. QuarterPi snaps to eighths of a turn and HalfPi to quarters;
        /// Pi drops the angle and only flips the sprite horizontally.
        /// </summary>
        public enum DirectionSnap
        {
            None = 0,
            QuarterPi = 1,
            HalfPi = 2,
            Pi = 3
        }

        private static Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Only Bounce bullets count this down. Shoot sets it to TIME_LIMIT, and so does every
        /// bounce.
        /// </summary>
        private float timeLimit = 2.0f;
        /// <summary>
        /// Base state ids for the FSM, in the order AddStates registers them. Custom equals Count
        /// so subclasses can number extra states after these three.
        /// </summary>
        protected enum States
        {
            Idle,
            Dead,
            Disappear,
            Count,
            Custom = Count
        }

        /// <summary>
        /// Data key passed to BulletData.GetInfo for the animation, range, hit sound and fragment
        /// settings. Shoot sets it.
        /// </summary>
        private ProjectileSettingType projectileSetting;

        private Vector3 startPos = Vector3.Zero;
        /// <summary>
        /// Render priority used instead of the base one while in Dead. UpdatePriority recomputes
        /// it.
        /// </summary>
        private float explosionPriority;
        /// <summary>
        /// Speed at the end of the last Idle step. The bounce logic reflects this stored value, not
        /// the speed left after this tick's playfield contact.
        /// </summary>
        private Vector3 previousSpeed = Vector3.Zero;
        /// <summary>
        /// Position at the last distance update. Each step adds the straight-line gap from here to
        /// TravelledDistance.
        /// </summary>
        private Vector3 previousPos = Vector3.Zero;

        /// <summary>
        /// Custom target for this projectile (only works if homing bullet)
        /// </summary>
        protected GameObject2d target;

        /// <summary>
        /// Amount of times it bounced off the playfield
        /// </summary>
        protected int bounceCount = 0;

        /// <summary>
        /// Set when the bullet dies on playfield contact, either by running out of bounces or by a
        /// non-bouncing hit. Reset clears it.
        /// </summary>
        protected bool hitWall = false;

        /// <summary>
        /// Returned by ObjectPriority. PassthruWalls and StateDead set it to AlwaysOnTop; otherwise
        /// it takes the base priority.
        /// </summary>
        private PrioritySettings.Priority objectPriority;

        /// <summary>
        /// Number of FindTarget calls to skip before the next search. Zero or less means search on
        /// the next call.
        /// </summary>
        private int findTargetDelay = 0;

        /// <summary>
        /// Set by the first successful Deflect and cleared by Reset, so a bullet can be deflected
        /// at most once per life. It also keeps a deflected bullet moving while it disappears.
        /// </summary>
        private bool deflected = false;
        protected bool wasShot = false;

        private int bounceMax = BOUNCE_MAX_DEFAULT;
        /// <summary>
        /// Remaining freeze time in deltaTime units. While it is above zero, Tick does nothing but
        /// count it down.
        /// </summary>
        private float freezeTimer = 0.0f;
        /// <summary>
        /// Elapsed time since Shoot for the sine path. It is multiplied by SineFrequency inside the
        /// sine.
        /// </summary>
        private float sineTimer = 0.0f;

        /// <summary>
        /// Setting BounceMax here also fills bounceCount. Shoot later replaces TravelRange with the
        /// data range and sets friendliness from the owner.
        /// </summary>
        public Projectile()
        {
            DeathAnimationCount = 1;
            BounceMax = BOUNCE_MAX_DEFAULT;
            TravelledDistance = 0;
            TravelRange = 1000;
            IsFriendly = false;
            MenuDisplacement = new Vector3Displacement();
            Owner = null;
            SineAmplitude = 40;
            SineFrequency = 7;
        }

        /// <summary>
        /// Returns true if this projectile is not active
        /// </summary>
        public bool Dead
        {
            get { return !Active; }
        }

        public override bool SendReliable
        {
            get { return false; }
        }

        /// <summary>
        /// This instance goes in the displacement of the simple menu character (Player select screen)
        /// </summary>
        public Vector3Displacement MenuDisplacement { get; private set; }

        public Character Owner { get; protected set; }

        /// <summary>
        /// Render priority.
        /// </summary>
        public override GameRenderPriority.GamePriority GamePriority
        {
            // Friendliness picks the bullet render layer, so SetFriendly changes it with no
            // further call.
            get { return IsFriendly ? GameRenderPriority.GamePriority.FriendlyBullet : GameRenderPriority.GamePriority.EnemyBullet; }
        }

        public override PrioritySettings.Priority ObjectPriority
        {
            get { return objectPriority; }
        }

        [Category("Class")]
        [Description("Maxium number of bounces")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public int BounceMax
        {
            get { return bounceMax; }
            // Assigning the limit also refills the remaining bounce count, so setting it during
            // flight restarts the budget.
            set
            {
                bounceMax = value;
                bounceCount = bounceMax;
            }
        }

        public bool IsFriendly { get; private set; }

        /// <summary>
        /// True clears only the Playfield bit, so the bullet crosses solid tiles but keeps any
        /// JumpThru or HalfPlayfield bits. False restores Playfield and JumpThru. Without a body it
        /// has no effect, not even on priority.
        /// </summary>
        protected bool PassthruWalls
        {
            set
            {
                if (BodyComponent != null)
                {
                    if (value)
                    {
                        //Let 'em be rendered above the crates and coffins, so they look like they are passing though those cases when For example shooting throw silouettes
                        objectPriority = PrioritySettings.Priority.AlwaysOnTop;
                        BodyComponent.CollideWithTiles &= ~PlayfieldMask.Playfield;
                    }
                    else
                    {
                        objectPriority = base.ObjectPriority;
                        BodyComponent.CollideWithTiles |= PlayfieldMask.Playfield;
                        BodyComponent.CollideWithTiles |= PlayfieldMask.JumpThru;
                    }
                }
            }
        }

        public BulletFlags Flags { get; set; }

        [Description("Death animation count")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int DeathAnimationCount { get; set; }

        /// <summary>
        /// Copied from data at spawn, sound played when this projectile dies
        /// </summary>
        public int HitSound { get; set; }

        public float TravelledDistance { get; private set; }
        public float TravelRange { get; set; }

        /// <summary>
        /// Animation index from the data entry. StateIdle uses it only when the animator has that
        /// many animations, otherwise animation 0.
        /// </summary>
        private int BulletAnimation
        {
            get
            {
                int r = BulletData.GetInfo(projectileSetting).Anim;
                return r;
            }
        }

        /// <summary>
        /// State that Shoot enters as its last step. Subclasses override it to start in a state of
        /// their own.
        /// </summary>
        protected virtual byte StartState
        {
            get { return (byte)States.Idle; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        [Description("Amplitude for the sine pattern")]
        public float SineAmplitude { get; set; }

        [Category("Class")]
        [Description("Frequency for the sine pattern")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float SineFrequency { get; set; }

        /// <summary>
        /// Adds Base States, if subcalsses are overriding to add more states, make sure to call this first
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            // The three states are added in the order of the States enum, whose values serve as
            // ids for ChangeState and SetState.
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateDead));
            fsm.AddState(new FSM.State(StateDisappear));
        }

        public override void CreateBody()
        {
            // After the base creates the body, this sets the default collision: the body strikes
            // HitBox boxes, counts as a Projectile, and collides with Playfield and JumpThru
            // tiles. Shoot may change the tile mask later.
            base.CreateBody();
            SetFriendly(IsFriendly);
            if (BodyComponent != null)
            {
                BodyComponent.CollideWithTiles = PlayfieldMask.Playfield | PlayfieldMask.JumpThru;
                BodyComponent.CollideWith = CollisionMask.HitBox;
                BodyComponent.CollisionType = CollisionMask.Projectile;
            }
        }

        /// <summary>
        /// If this is a friendly projectile, enemies can damage it. If enemy projectile, player can damage it
        /// </summary>
        public override CollisionMask GetAttackBoxType()
        {
            // The side chooses the attack mask. Bullets that deflect others or are explosive also
            // add Projectile, so they can hit other bullets, whose vulnerability type is always
            // Projectile.
            CollisionMask retFlags = IsFriendly ? CollisionMask.PlayerAttack : CollisionMask.EnemyAttack;
            if ((Flags & BulletFlags.DeflectOtherProjectiles) != 0 || (Flags & BulletFlags.Explosive) != 0) retFlags |= CollisionMask.Projectile;
            return retFlags;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.Projectile;
        }


        /// <summary>
        /// Runs on this bullet when something damages it. If this bullet deflects projectiles and
        /// the damager is IDeflectable, the hit is never taken and false is returned; an
        /// opposite-side damager is deflected, with spark and sound only when its Deflect succeeds.
        /// Every other accepted hit reports DidDamage back to the damager.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if (!base.DoDamage(hurtFrom, dmg)) return false;
            AddHitToProcessed(dmg.DamageID);

            //Specialize this part so certain bullets don't hit and get destroyed by another bullet
            if ((Flags & BulletFlags.DeflectOtherProjectiles) != 0 && hurtFrom is IDeflectable)
            {
                IDeflectable projectileHit = (IDeflectable)hurtFrom;
                // XOR is true only when exactly one of the two is friendly, so bullets of the same
                // side never deflect each other.
                if (IsFriendly ^ projectileHit.IsFriendly)
                {
                    if (projectileHit.Deflect())
                    {
                        GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.Position);
                        AudioManager.Singleton.PlaySound((int)SndID.HeroBulletsHitShield);
                    }
                }
                return false;
            }

            // The damager learns what it hit; a Projectile damager handles this in ProcessMessage.
            SendMessage(hurtFrom, (int)MessageType.DidDamage, new DamageExtraInfo(dmg, this));

            return true;
        }

        public virtual bool Deflect()
        {
            // Turns 150 degrees either way at random from the current heading. For example, 30
            // degrees gives 180 or -120. A stationary bullet uses 150.
            float angle = base.BodyComponent.Displacement.Speed != Vector3.Zero ? ParisMath.RadianToDegree(ParisMath.Angle(base.BodyComponent.Displacement.Speed)) + (ParisMath.GetRandom() < 0.5 ? -1 : 1) * 150 : 150;
            return Deflect(angle);
        }

        /// <summary>
        /// Takes the angle in degrees and sets speed 150, acceleration 200 and max speed 20 along
        /// it, then drops the target. TravelRange is set to zero, so the next Idle step in which
        /// the bullet has moved exceeds the range and leaves Idle. Returns false once already
        /// deflected.
        /// </summary>
        public virtual bool Deflect(float angle)
        {
            if (!deflected)
            {
                angle = ParisMath.DegreeToRadian(angle);
                base.BodyComponent.Displacement.Acceleration = ParisMath.Vector3FromAngle(angle) * 200;
                base.BodyComponent.Displacement.Speed = ParisMath.Vector3FromAngle(angle) * 150;
                base.BodyComponent.Displacement.MaxSpeed = ParisMath.Vector3FromAngle(angle) * 20;
                ForceRotate(base.BodyComponent.Displacement.Speed);

                target = null;

                deflected = true;

                TravelledDistance = 0;
                TravelRange = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// When this is called. FSM jumps to the dying state and stays dead from there
        /// </summary>
        public virtual void Kill()
        {
            // The check keeps a repeated Kill from re-entering Dead, whose Enter plays the hit
            // sound and spawns fragments.
            if (!fsm.IsInState((byte)States.Dead))
            {
                fsm.ChangeState((byte)States.Dead);
            }
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);

            // Opposite-side deflectable victims are handled in their own DoDamage, so here the
            // attacker neither dies nor acts.
            if ((Flags & BulletFlags.DeflectOtherProjectiles) != 0 && attackee is IDeflectable)
            {
                IDeflectable projectileHit = (IDeflectable)attackee;
                if (IsFriendly ^ projectileHit.IsFriendly)
                {
                    //This has logic taken care of in DoDamage as it is the victim who actually does something on hit instead of the attacker
                    return;
                }
            }

            // A non-piercing bullet dies on contact only when its damage has no extra properties.
            // Shoot's Shock or Explosion properties leave it alive here.
            if ((Flags & BulletFlags.Pierce) == 0 && attackBoxDmgInfo.DamageProperties == DamageFlag.None) Kill();
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            // DidDamage is sent by whatever this bullet damaged, from that object's DoDamage.
            switch ((MessageType)messageType)
            {
                case MessageType.DidDamage:
                    {
                        //Explosive projectiles destroy each other
                        if ((Flags & BulletFlags.Explosive) != 0 && sender is Projectile && ((Projectile)sender).Flags.HasFlag(BulletFlags.Explosive))
                        {
                            Kill();
                            ((Projectile)sender).Kill();
                            break;
                        }

                        //Special case: bullet from Buddy doesn't increase stats
                        if (IsFriendly && sender is SpinningBuddy) break;

                        // Passes the same extra info to the owning character, so its hit credit
                        // comes from bullets too. An owner-less bullet stops here.
                        if (Owner != null) SendMessage(Owner, (int)MessageType.DidDamage, param);
                        break;
                    }
            }
        }

        /// <summary>
        /// Clears per-life state for pool reuse. Flags, bounce count, time limit, damage, speed and
        /// range are set again by Shoot.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // -1 means no hit sound; StateDead checks for it before playing.
            HitSound = -1;
            TravelledDistance = 0;
            previousSpeed = Vector3.Zero;

            fsm.SetState((byte)States.Idle);

            deflected = false;
            hitWall = false;
            target = null;
            wasShot = false;
            freezeTimer = 0.0f;
            findTargetDelay = 0;
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            // Bullets do not survive a scene suspension; they are simply deactivated.
            Active = false;
        }

        /// <summary>
        /// Changes only the flag and the body's CollideWith. Render layer and attack mask read
        /// IsFriendly whenever they are asked, so they follow at once.
        /// </summary>
        public void SetFriendly(bool friendly)
        {
            IsFriendly = friendly;
            if (BodyComponent != null)
            {
                BodyComponent.CollideWith = CollisionMask.HitBox;
            }
        }

        /// <summary>
        /// Shoots a projectile with basic attributes
        /// </summary>
        /// <param name="owner">Character who owns this projectile</param>
        /// <param name="speed">Initial speed for this projectile</param>
        /// <param name="dmgInfo">Damage when hitting an enemy</param>
        /// <param name="projectileSetting">Data entry describing this projectile</param>
        /// <param name="extraFlags">Dynamic features depending on gun</param>
        private void Shoot(Character owner, Vector3 speed, DamageInfo dmgInfo, ProjectileSettingType projectileSetting, BulletFlags extraFlags)
        {
            // Data flags and gun extras are merged first, because every branch below reads Flags.
            Flags = BulletData.GetInfo(projectileSetting).Flags | extraFlags;
            // Homing says the bullet homes to a specified enemy. Null means the enemy will be chosen at runtime, otherwise it will point
            // to some enemy on spawn.

            if ((Flags & BulletFlags.Targetted) == BulletFlags.Targetted)
            {
                // The delay is cleared so FindTarget searches at once. A found target turns the
                // launch speed toward it with the same magnitude; for example, (300,0,0) with the
                // target straight along +Y becomes (0,300,0).
                findTargetDelay = 0;
                FindTarget();
                if (target != null)
                {
                    Vector3 newSpeed = target.Position - Position;
                    newSpeed.Normalize();
                    newSpeed *= speed.Length();
                    speed = newSpeed;
                }
            }

            // Enemy bullets marked AffectedBySpeedEffect are scaled by the first player's
            // EnemyBulletSpeedModifier percent, so 20 gives ×1.2. This stacks with Spawn's mission
            // BulletSpeed scaling: 10 and 20 give ×1.32.
            if (owner is Enemy && BulletData.GetInfo(projectileSetting).AffectedBySpeedEffect)
            {
                float speedScalar = 1.0f + GameInfo.Singleton.PlayerStatuses[0].Stats.EnemyBulletSpeedModifier / (float)100;
                speed = (speed * speedScalar);
            }

            findTargetDelay = 0;
            Owner = owner;
            this.projectileSetting = projectileSetting;

            // A bullet with no owner is treated as friendly.
            if (owner != null)
            {
                SetFriendly(owner.IsFriendly);
            }
            else
            {
                SetFriendly(true);
            }

            TravelRange = BulletData.GetInfo(projectileSetting).Range;

            // Without a body, the launch values go into MenuDisplacement instead.
            Vector3Displacement displacement = MenuDisplacement;
            if (BodyComponent != null)
            {
                displacement = BodyComponent.Displacement;
            }
            displacement.Speed = speed;

            if ((Flags & BulletFlags.RotateToDirection) != 0)
            {
                ForceRotate(speed);
            }

            // Re-applies the rotation snapped to eighths of a turn. ForceRotate writes the
            // rotation only when RotateToDirection is also set.
            if ((Flags & BulletFlags.RotateOnSpawn) != 0)
            {
                ForceRotate(speed, DirectionSnap.QuarterPi);
            }

            // Restarts the bounce timer and marks the bullet as launched.
            timeLimit = TIME_LIMIT;
            wasShot = true;

            // Bounce and Heavy bullets get gravity. Heavy caps at the gravity maximum plus the
            // launch X speed; a bouncing-only bullet caps at its launch speed.
            if ((Flags & BulletFlags.Bounce) != 0 || (Flags & BulletFlags.Heavy) != 0)
            {
                if ((Flags & BulletFlags.Bounce) != 0)
                {
                    bounceCount = BounceMax;
                }
                if (BodyComponent != null)
                {
                    // A Y speed of at most 320 also collides with HalfPlayfield tiles unless
                    // DoesntBounceOnJumpThru is set; faster ones use only Playfield and JumpThru.
                    if (speed.Y <= 320 && (Flags & BulletFlags.DoesntBounceOnJumpThru) == 0)
                    {
                        BodyComponent.CollideWithTiles = PlayfieldMask.Playfield | PlayfieldMask.JumpThru | PlayfieldMask.HalfPlayfield;
                    }
                    else
                    {
                        BodyComponent.CollideWithTiles = PlayfieldMask.Playfield | PlayfieldMask.JumpThru;
                    }
                }

                if ((Flags & BulletFlags.Heavy) != 0)
                {
                    displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                    displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX + new Vector3(speed.X, 0, 0);
                }
                else
                {
                    displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                    displacement.MaxSpeed = speed;
                }
                // A bouncing bullet spawned inside a solid or jump-through tile starts in reverse
                // so it leaves the tile.
                if ((Flags & BulletFlags.Bounce) != 0 && IsInPhysicalTiles())
                {
                    displacement.Speed *= -1;
                }
            }
            else
            {
                // Like the branch above, this branch sets tile collision only when there is a body.
                if (BodyComponent != null) BodyComponent.CollideWithTiles = PlayfieldMask.Playfield | PlayfieldMask.JumpThru;
                // Plain bullets fly straight: no acceleration, capped at the launch speed.
                displacement.Acceleration = Vector3.Zero;
                displacement.MaxSpeed = speed;
            }

            if (dmgInfo == null)
            {
                // Without damage info, the attack box uses a default DamageInfo built from the
                // owner, 1 and 0.
                attackBoxDmgInfo = new DamageInfo(owner, 1, 0);
            }
            else
            {
                // Fragment bullets keep 35% of the raw damage. ExplodeFragments divides by 0.35
                // and by FRAGMENT_COUNT, so the fragments together carry the full original: 80 is
                // stored as 28, and 28 / 8 / 0.35 = 10 for each of eight.
                if ((Flags & BulletFlags.Fragment) != 0) dmgInfo.RawDamage = dmgInfo.RawDamage * 0.35f;

                //Reset animation
                Animator.CurrentAnimationTexture = 0;
                attackBoxDmgInfo = dmgInfo;
            }

            // This runs after the tile masks above are set, so its change to the Playfield bit
            // applies on top of them.
            if ((Flags & BulletFlags.Pierce) != 0 || (Flags & BulletFlags.PassThruWalls) != 0)
            {
                PassthruWalls = true;
            }
            else
            {
                PassthruWalls = false;
            }

            if ((Flags & BulletFlags.Shock) != 0)
            {
                // Extra damage properties also keep a non-piercing bullet alive in
                // AttackBoxCollided.
                attackBoxDmgInfo.DamageProperties |= DamageFlag.Shock;
            }

            if ((Flags & BulletFlags.ExplosionDamage) != 0)
            {
                attackBoxDmgInfo.DamageProperties |= DamageFlag.Explosion;
            }

            HitSound = BulletData.GetInfo(projectileSetting).HitSound;
            // startPos records the launch position.
            startPos = Position;

            if ((Flags & BulletFlags.UseCyclingAnim) != 0)
            {
                // A cycling bullet stays still until its spawn animation finishes; StateIdle then
                // moves to the next animation and re-enables motion.
                base.BodyComponent.Displacement.Enabled = false;
            }

            if ((Flags & BulletFlags.SinePattern) != 0)
            {
                // Displacement is turned off because UpdateSinePattern sets the body position
                // directly each step.
                base.BodyComponent.Displacement.Enabled = false;
                sineTimer = 0.0f;
            }

            // Runs after PassthruWalls may have changed objectPriority, so explosionPriority is
            // built from the final value.
            this.UpdatePriority();

            // Entering the start state is the last step, after all data is in place, so Idle's
            // Enter sees the right animation data and Flags.
            fsm.SetState(StartState);
        }

        public override void UpdatePriority()
        {
            base.UpdatePriority();

            PrioritySettings.Priority originalPriority = this.ObjectPriority;
            // The explosion layer is the object priority's render value plus the SpecialSprites
            // offset; GetRenderPriority uses it while Dead.
            this.explosionPriority = PrioritySettings.GetRenderPriority(originalPriority) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.SpecialSprites);
        }

        public override float GetRenderPriority()
        {
            // Only Dead uses the explosion layer; Idle and Disappear keep the base priority.
            if (fsm.IsInState((byte)States.Dead))
            {
                return this.explosionPriority;
            }
            else
            {
                return base.GetRenderPriority();
            }
        }

        /// <summary>
        /// Builds a bullet from the pool. The mission big variant changes the enemy template,
        /// mission damage and speed modifiers are applied, and then Shoot and JustSpawned run. If
        /// requested and connected, the shot is also written to the network. Returns null when the
        /// pool is empty.
        /// </summary>
        public static Projectile Spawn(Character owner, Vector3 position, Vector3 speed, DamageInfo dmgInfo, ProjectileSettingType projectileSetting, BulletFlags extraFlags = BulletFlags.None, bool sendNetwork = false)
        {
            string bulletTemplate = BulletData.GetInfo(projectileSetting).Template;

            // Special case for enemies
            if (owner is Enemy && GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.EnemyProjectileBig != 0 && BulletData.GetInfo(projectileSetting).AffectedByBigVariant)
            {
                // With the mission's big-projectile variant active, enemy bullets marked
                // AffectedByBigVariant use this template whatever their data says.
                bulletTemplate = "Bullets\\BigEnemyBullet";
            }

            // SpawnObject returns null when the pool has no free object of this template.
            Projectile spawned = (Projectile)GameObjectPoolManager.Singleton.SpawnObject(bulletTemplate, position, false, false);

            if (spawned != null)
            {
                if (GameInfo.Singleton.CurrentMission != null)
                {
                    if (owner is Enemy && GameInfo.Singleton.CurrentMission.VariantStats.ExtraEnemyBulletDamage != 0)
                    {
                        // ExtraEnemyBulletDamage is a percentage, so 50 gives ×1.5. It scales the
                        // caller's DamageInfo instance, which Shoot then uses as the attack
                        // damage.
                        dmgInfo.RawDamage *= 1 + (GameInfo.Singleton.CurrentMission.VariantStats.ExtraEnemyBulletDamage / (float)100);
                    }

                    if (BulletData.GetInfo(projectileSetting).AffectedBySpeedEffect)
                    {
                        // The mission BulletSpeed percentage applies to every affected bullet,
                        // friendly or enemy.
                        float speedScalar = 1.0f + (GameInfo.Singleton.CurrentMission.VariantStats.BulletSpeed / (float)100);
                        speed = speed * speedScalar;
                    }
                }


                spawned.Shoot(owner, speed, dmgInfo, projectileSetting, extraFlags);
                // JustSpawned runs after Shoot, so the bullet is fully configured first.
                spawned.JustSpawned();
            }
            else
            {
                // Logs only the template name after its last backslash.
                log.Error("Could not spawn projectile of type '{0}' because none seems available in the spawn pool. ", BulletData.GetInfo(projectileSetting).Template.Substring(BulletData.GetInfo(projectileSetting).Template.LastIndexOf("\\") + 1));
            }

            // The packet is written whether or not a pooled object was found, and it carries the
            // speed and damage as scaled above.
            if (sendNetwork && NetworkManagerBase.Singleton.IsConnected)
            {
                NetworkManagerBase.Singleton.PacketMan.Write((byte)GamePacketType.ShootProjectile,
                    new ShootProjectileExtraInfo(owner, position, speed, dmgInfo, projectileSetting, extraFlags), false);
            }

            return spawned;
        }

        protected void UpdateDirection()
        {
            // Turns the sprite to follow the current speed. It is skipped without
            // RotateToDirection or without a body.
            if ((Flags & BulletFlags.RotateToDirection) != 0 && BodyComponent != null)
            {
                ForceRotate(BodyComponent.Displacement.Speed);
            }
        }

        protected void UpdateDistanceTravelled()
        {
            // Adds the straight-line step since the last update. A curved path is summed from its
            // per-tick chords.
            TravelledDistance += (Position - previousPos).Length();
            previousPos = Position;
        }

        protected void ResetDistanceTravelled()
        {
            // Called on entering Idle, so motion from a previous life or from the spawn teleport
            // is not counted.
            previousPos = Position;
            TravelledDistance = 0;
        }

        /// <summary>
        /// Calls FindTarget every step, which may only count down the delay. A Homing bullet with a
        /// target turns its direction toward the target's vulnerability-box center and keeps the
        /// same speed. With dt = 1/60, a friendly bullet moves about 0.083 of the way per step.
        /// </summary>
        protected void UpdateHomingDirection(float deltaTime)
        {
            FindTarget();

            if ((Flags & BulletFlags.Homing) != 0 && target != null)
            {
                Vector2 speedVector = new Vector2(BodyComponent.Displacement.Speed.X, BodyComponent.Displacement.Speed.Y);
                Point targetCenter = target.GetVulnerabilityBox().Center;
                Vector2 targetCenterVector = new Vector2(targetCenter.X, targetCenter.Y);
                Vector2 heading = targetCenterVector - Position2D;
                float speed = speedVector.Length();

                // A stationary bullet, or one sitting on the target center, has no direction to
                // normalize, so it is left alone.
                if (speed > 0 && heading.LengthSquared() > 0)
                {
                    speedVector.Normalize();
                    heading.Normalize();

                    speedVector = Vector2.Lerp(speedVector, heading, (IsFriendly ? HOMING_SPEED : HOMING_ENEMY_SPEED) * deltaTime);
                    speedVector.Normalize();
                    Vector3 newSpeed = new Vector3(speedVector.X, speedVector.Y, 0) * speed;

                    BodyComponent.Displacement.Speed = newSpeed;
                    // MaxSpeed is set to the same vector so the physics cap points the new way
                    // too.
                    BodyComponent.Displacement.MaxSpeed = newSpeed;
                }
            }
        }

        /// <summary>
        /// Fires FRAGMENT_COUNT bullets from the current position at 0, 45, …, 315 degrees. Each
        /// uses the fragment setting's speed, the same owner and the damage rebuilt from the stored
        /// share; none has extra flags and none is networked.
        /// </summary>
        private void ExplodeFragments()
        {
            DamageInfo dmgInfo = attackBoxDmgInfo;
            // This undoes Shoot's 0.35 cut and splits the damage evenly among the fragments.
            float rawDmg = dmgInfo.RawDamage / FRAGMENT_COUNT / 0.35f;

            int degrees = 0;
            int multiplier = 45;
            for (int i = 0; i < FRAGMENT_COUNT; i++)
            {
                Spawn(Owner, Position, ParisMath.Vector3FromAngle(ParisMath.DegreeToRadian(degrees)) * BulletData.GetInfo(BulletData.GetInfo(projectileSetting).FragmentSetting).Speed, new DamageInfo(Owner, rawDmg, DamageFlag.None), BulletData.GetInfo(projectileSetting).FragmentSetting, BulletFlags.None, false);
                degrees += multiplier;
            }
        }

        private bool IsInPhysicalTiles()
        {
            if (BodyComponent == null) return false;
            Rectangle collisionRect = BodyComponent.CollisionRect;
            // The body's collision rectangle is moved to the world position before testing for
            // Playfield or JumpThru tiles.
            return Scene2d.Active.Playfield.CollisionLayer.HasCollidableTileOfType(PlayfieldMask.Playfield | PlayfieldMask.JumpThru, ParisMath.OffsetExt(collisionRect, Position));
        }

        /// <summary>
        /// Rotates the sprite towards the given direction, optionally snapping the angle
        /// </summary>
        public virtual void ForceRotate(Vector3 dir, DirectionSnap snapAngle)
        {
            // A zero direction leaves the current rotation and flip untouched.
            if (dir.LengthSquared() != 0)
            {
                // The flip is cleared first so that only Pi snapping can set it, based on the X
                // sign.
                Animator.HorizontalFlipped = false;
                float angle = ParisMath.Angle(dir);
                switch (snapAngle)
                {
                    case DirectionSnap.QuarterPi: angle = ParisMath.SnapAngleToEighthTau(angle); break;
                    case DirectionSnap.HalfPi: angle = ParisMath.SnapAngleToQuarterTau(angle); break;
                    case DirectionSnap.Pi:
                        {
                            angle = 0;
                            Animator.HorizontalFlipped = dir.X < 0;
                            break;
                        }
                }

                // The rotation is written only for RotateToDirection bullets; snapping and
                // flipping still happen without it.
                if ((Flags & BulletFlags.RotateToDirection) != 0)
                {
                    Animator.Rotation = angle;
                }
            }
        }

        public void ForceRotate(Vector3 dir)
        {
            ForceRotate(dir, DirectionSnap.None);
        }

        /// <summary>
        /// Searches only for Homing or Targetted bullets that have no target. Once found, a target
        /// is kept; only Deflect and Reset clear it. After each search, found or not, the next
        /// search waits 300–320 calls.
        /// </summary>
        protected void FindTarget()
        {
            if ((Flags & (BulletFlags.Homing | BulletFlags.Targetted)) != 0)
            {
                if (target == null)
                {
                    if (findTargetDelay <= 0)
                    {
                        findTargetDelay = ParisMath.GetRandom(300, 320);

                        // Starting from the range limit means only targets inside the radius can
                        // win, and the nearest of them is kept.
                        float closestDistanceSquared = IsFriendly ? MAX_HOMING_DISTANCE_SQUARED : MAX_ENEMY_HOMING_DISTANCE_SQUARED;
                        if (IsFriendly)
                        {
                            for (int i = 0; i < EnemyManager.Singleton.Enemies.Count; ++i)
                            {
                                Enemy enemy = EnemyManager.Singleton.Enemies[i];
                                // Friendly bullets consider only valid homing targets that are on
                                // screen.
                                if (enemy.IsValidHomingTarget && enemy.IsVisibleOnScreen)
                                {
                                    Vector3 diff = enemy.Position - Position;
                                    float distSquared = diff.LengthSquared();
                                    if (distSquared < closestDistanceSquared)
                                    {
                                        closestDistanceSquared = distSquared;
                                        target = enemy;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Enemy bullets consider only active players.
                            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                            if (spawner != null)
                            {
                                for (int i = 0; i < spawner.Players.Count; ++i)
                                {
                                    Player player = spawner.Players[i];
                                    if (player.Active)
                                    {
                                        float distSquared = (player.Position - Position).LengthSquared();
                                        if (distSquared < closestDistanceSquared)
                                        {
                                            closestDistanceSquared = distSquared;
                                            target = player;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        findTargetDelay--;
                    }
                }
            }
        }

        public void Freeze(float duration, bool friendly)
        {
            // Only the opposite side can freeze a bullet, and never once it is dying or
            // disappearing. A new freeze replaces the remaining time.
            if (!fsm.IsInState((byte)States.Disappear) && !fsm.IsInState((byte)States.Dead) && friendly != IsFriendly)
            {
                freezeTimer = duration;
                if (BodyComponent != null)
                {
                    BodyComponent.Displacement.Enabled = false;
                }
            }
        }

        public override void Tick(float deltaTime)
        {
            // While frozen, base.Tick is skipped entirely and only the timer runs. Motion resumes
            // on the tick that takes the timer to zero or below.
            if (freezeTimer > 0)
            {
                freezeTimer -= deltaTime;
                if (freezeTimer <= 0 && BodyComponent != null)
                {
                    BodyComponent.Displacement.Enabled = true;
                }
            }
            else
            {
                base.Tick(deltaTime);
                // A bullet far outside the playfield is deactivated without passing through Dead
                // or Disappear.
                if (this.IsWayOutsidePlayfield())
                {
                    Active = false;
                }
            }
        }

        /// <summary>
        /// X moves by the horizontal speed while Y follows the spawn height plus a sine. With
        /// amplitude 40 and frequency 7, the bullet swings ±40 units about every 0.9 seconds. Z is
        /// forced to zero.
        /// </summary>
        private void UpdateSinePattern(float deltaTime)
        {
            if ((Flags & BulletFlags.SinePattern) != 0)
            {
                BodyComponent.Position = new Vector3(BodyComponent.Position.X + BodyComponent.Displacement.Speed.X * deltaTime, InitialPosition.Y + SineAmplitude * (float)Math.Sin(SineFrequency * sineTimer), 0);
                sineTimer += deltaTime;
            }
        }

        /// <summary>
        /// Idle is the flying state. Step runs distance, homing, sine, the bounce timer, cycling
        /// animation, playfield collision and the range check in that order, and stores the speed
        /// for the next bounce.
        /// </summary>
        virtual public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                {
                        Active = true;

                        // Falls back to animation 0 when the data animation is missing from this
                        // sprite.
                        if (BulletAnimation < Animator.AnimationCount)
                        {
                            Animator.CurrentAnimation = BulletAnimation;
                        }
                        else
                        {
                            Animator.CurrentAnimation = 0;
                        }

                        UpdateDirection();
                        ResetDistanceTravelled();
                        break;
                    }

                case FSM.StateStep.Step:
                    {
                        UpdateDistanceTravelled();

                        UpdateHomingDirection(deltaTime);
                        UpdateSinePattern(deltaTime);

                        // Kind of a hack - >
                        if ((Flags & BulletFlags.Bounce) != 0)
                        {
                            // Bouncing bullets are removed 2 seconds after their last bounce, even
                            // while still within range.
                            timeLimit -= deltaTime;
                            if (timeLimit < 0)
                            {
                                // DeathOnDisappearance sends the bullet to Dead, which plays the
                                // hit sound and effects, instead of a silent Disappear.
                                fsm.ChangeState((Flags & BulletFlags.DeathOnDisappearance) != 0 ? (byte)States.Dead : (byte)States.Disappear);
                            }
                        }

                        // Motion starts once the spawn animation ends, and the sprite moves on to
                        // the next animation index.
                        if ((Flags & BulletFlags.UseCyclingAnim) != 0 && Animator.CurrentAnimation == BulletAnimation && Animator.Finished)
                        {
                            Animator.CurrentAnimation++;
                            BodyComponent.Displacement.Enabled = true;
                        }

                        if (BodyComponent != null && BodyComponent.CollidingWithPlayfield)
                        {
                            if ((Flags & BulletFlags.Bounce) != 0)
                            {
                                #region Bouncing logic
                                // Bounce off the walls!
                                Vector3 currentSpeed = previousSpeed;
                                // The current speed cap is adjusted per axis below and written
                                // back together with the new speed.
                                Vector3 currentMaxSpeed = BodyComponent.Displacement.MaxSpeed;

                                // Bouncing on walls
                                if (BodyComponent.PlayfieldCollision.X != 0)
                                {
                                    // Horizontal rebound keeps 95% of the speed, with 150 as the
                                    // floor: 400 becomes 380, and 100 becomes 150.
                                    Vector2 newXspeed = new Vector2(Math.Max(Math.Abs(currentSpeed.X) * 0.95f, 150),0);

                                    if ((Flags & BulletFlags.KeepSpeedOnBounce) == BulletFlags.KeepSpeedOnBounce)
                                    {
                                        newXspeed.Y = currentSpeed.Y;
                                    }
                                    else
                                    {
                                        // The new Y speed keeps the old Y sign, or a random ±0.5
                                        // when Y was zero. It is scaled by 0.5 to 2.5 times X /
                                        // 3.5: an X of 380 gives about 54 to 271.
                                        float ySign = currentSpeed.Y != 0 ? Math.Sign(currentSpeed.Y) : (ParisMath.GetRandom() < 0.5 ? 0.5f : -0.5f);
                                        newXspeed.Y = (ySign) * ((float)ParisMath.GetRandom() + (float)ParisMath.GetRandom() + 0.5f) * (newXspeed.X / HOMING_ENEMY_SPEED);
                                    }

                                    // The collision sign sets the new X direction, so the bullet
                                    // always moves away from the wall it hit.
                                    currentSpeed = new Vector3(Math.Sign(BodyComponent.PlayfieldCollision.X) * newXspeed.X, newXspeed.Y, currentSpeed.Z);

                                    ////////////////////
                                    // This code is NOT broken, so dont break it, since its needed for splashfire bullets bouncing off walls but going up
                                    if ((Flags & BulletFlags.Heavy) != 0)
                                    {
                                        // Heavy bullets only flip the X cap toward the new
                                        // direction and leave the gravity cap on Y alone.
                                        currentMaxSpeed.X = Math.Sign(BodyComponent.PlayfieldCollision.X) * Math.Abs(currentMaxSpeed.X);
                                    }
                                    else
                                    {
                                        // The cap grows to at least the new speed on each axis so
                                        // the physics does not clip the rebound.
                                        currentMaxSpeed.X = Math.Sign(BodyComponent.PlayfieldCollision.X) * Math.Max(Math.Abs(currentSpeed.X), Math.Abs(currentMaxSpeed.X));
                                        currentMaxSpeed.Y = Math.Sign(currentSpeed.Y) * Math.Max(Math.Abs(currentSpeed.Y), Math.Abs(currentMaxSpeed.Y));
                                    }
                                    /////////////////////
                                }

                                // Bouncing on ceiling or floor
                                if (BodyComponent.PlayfieldCollision.Y != 0)
                                {
                                    // Vertical rebound also keeps 95% of the speed, with 150 as
                                    // the floor.
                                    Vector2 newYspeed = new Vector2(0, Math.Max(Math.Abs(currentSpeed.Y) * 0.95f, 150));

                                    if ((Flags & BulletFlags.KeepSpeedOnBounce) == BulletFlags.KeepSpeedOnBounce)
                                    {
                                        newYspeed.X = currentSpeed.X;
                                    }
                                    else
                                    {
                                        float xSign = currentSpeed.X != 0 ? Math.Sign(currentSpeed.X) : (ParisMath.GetRandom() < 0.5 ? 0.5f : -0.5f);
                                        // After more than 200 units of travel, a downward rebound
                                        // gets a flatter horizontal speed of 150 plus up to 100,
                                        // times the sign.
                                        if (TravelledDistance > 200 && newYspeed.Y > 0)
                                        {
                                            // After 200 units of travel, a rebound with positive Y
                                            // gets a flatter horizontal speed between 150 and 250,
                                            // times the sign.
                                            newYspeed.X = xSign * ((float)ParisMath.GetRandom() * 100 + 150);
                                        }
                                        else
                                        {
                                            // Otherwise the X speed is 0.5 to 2.5 times Y / 3.5,
                                            // like the wall case.
                                            newYspeed.X = xSign * ((float)ParisMath.GetRandom() + (float)ParisMath.GetRandom() + 0.5f) * (newYspeed.Y / HOMING_ENEMY_SPEED);
                                        }
                                    }

                                    currentSpeed = new Vector3(newYspeed.X, Math.Sign(BodyComponent.PlayfieldCollision.Y) * newYspeed.Y, currentSpeed.Z);

                                    // Heavy bullets keep their gravity caps on floor and ceiling
                                    // bounces.
                                    if ((Flags & BulletFlags.Heavy) == 0)
                                    {
                                        currentMaxSpeed.X = Math.Sign(currentSpeed.X) * Math.Max(Math.Abs(currentSpeed.X), Math.Abs(currentMaxSpeed.X));
                                        currentMaxSpeed.Y = Math.Sign(BodyComponent.PlayfieldCollision.Y) * Math.Max(Math.Abs(currentSpeed.Y), Math.Abs(currentMaxSpeed.Y));
                                    }
                                }

                                // A bounce refunds range: Heavy bullets start over, and others
                                // halve it, so 600 travelled becomes 300.
                                if ((Flags & BulletFlags.Heavy) != 0)
                                {
                                    TravelledDistance = 0;
                                }
                                else
                                {
                                    TravelledDistance /= 2;
                                }
                                timeLimit = TIME_LIMIT;
                                // Each bounce uses one bounce from the budget. When it reaches
                                // zero, the bullet dies as a wall hit.
                                bounceCount--;

                                BodyComponent.Displacement.Speed = currentSpeed;
                                BodyComponent.Displacement.MaxSpeed = currentMaxSpeed;

                                if (bounceCount <= 0)
                                {
                                    hitWall = true;
                                    fsm.ChangeState((byte)States.Dead);
                                    break;
                                }
                                #endregion
                            }
                            else
                            {
                                // A non-bouncing bullet dies on any playfield contact. Friendly
                                // ones play a sound only when on screen.
                                if (IsFriendly && IsVisibleOnScreen)
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.HeroBulletsHitOther);
                                }
                                hitWall = true;
                                Kill();
                                break;
                            }
                        }

                        UpdateDirection();

                        // Out of range, the bullet leaves Idle. This step does not store
                        // previousSpeed.
                        if (TravelledDistance > TravelRange)
                        {
                            fsm.ChangeState((Flags & BulletFlags.DeathOnDisappearance) != 0 ? (byte)States.Dead : (byte)States.Disappear);
                            break;
                        }

                        previousSpeed = BodyComponent.Displacement.Speed;
                        break;
                    }
            }
        }

        /// <summary>
        /// Disappear is the quiet end. It strips all collision, stops the bullet unless it was
        /// deflected, and deactivates it once the animation finishes, spawning fragments first if
        /// flagged.
        /// </summary>
        virtual public void StateDisappear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // The disappear animation sits after the bullet animation and its
                        // DeathAnimationCount death animations. With a count of 1 and current 0,
                        // it is index 2. Otherwise it falls back to the absolute index.
                        if (Animator.CurrentAnimation + DeathAnimationCount + 1 < Animator.AnimationCount)
                        {
                            Animator.CurrentAnimation += DeathAnimationCount + 1;
                        }
                        else
                        {
                            Animator.CurrentAnimation = DeathAnimationCount + 1;
                        }

                        if (BodyComponent != null)
                        {
                            BodyComponent.CollisionType = CollisionMask.None;
                            BodyComponent.PlayfieldType = PlayfieldMask.None;
                            BodyComponent.CollideWith = CollisionMask.None;
                            BodyComponent.CollideWithTiles = PlayfieldMask.None;

                            // Deflected bullets keep moving while disappearing, all others stop
                            if (!deflected)
                            {
                                BodyComponent.Displacement.Speed = Vector3.Zero;
                                BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                            }

                            // Invalidates the body and the owner in the collision manager after
                            // their masks are cleared.
                            Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                            Scene2d.Active.CollisionManager.InvalidateGameObject(Owner);
                        }
                        
                        // A freeze set earlier is dropped so Tick keeps running the state to its
                        // end.
                        freezeTimer = 0.0f;

                        if ((Flags & BulletFlags.BigExplosionOnDeath) != 0)
                        {
                            BigExplosionFX.Spawn(Position, BigExplosionFX.Patterns.BigWardroidBullet);
                        }

                        break;
                    }
                case FSM.StateStep.Step:
                    {
                        // Fragments spawn only when the disappear animation finishes, just before
                        // deactivation.
                        if (Animator.Finished)
                        {
                            if ((Flags & BulletFlags.Fragment) != 0) ExplodeFragments();
                            Active = false; 
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Dead is the impact end. It stops the body, plays a random death animation and the hit
        /// sound, raises render priority, and spawns explosion and fragments at once; the bullet
        /// deactivates when the animation finishes.
        /// </summary>
        virtual public void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        if (BodyComponent != null)
                        {
                            BodyComponent.Displacement.Enabled = false;
                        }

                        // The shift to the death animation is at least one, taken from
                        // GetRandom(0, DeathAnimationCount - 1) plus one. When it would pass the
                        // last animation, the shift is used as an absolute index.
                        int animShift = ParisMath.GetRandom(0, DeathAnimationCount - 1) + 1;
                        if (Animator.CurrentAnimation + animShift < Animator.AnimationCount)
                        {
                            Animator.CurrentAnimation += animShift;
                        }
                        else
                        {
                            Animator.CurrentAnimation = animShift;
                        }

                        // The hit sound plays only on screen and only when Shoot set a sound other
                        // than -1.
                        if (IsVisibleOnScreen && HitSound != -1)
                        {
                            AudioManager.Singleton.PlaySound(HitSound);
                        }

                        // Render even above enemies so bullets don't disappear behind objects, for instance
                        objectPriority = PrioritySettings.Priority.AlwaysOnTop;
                        freezeTimer = 0.0f;
                        // Recomputed after the switch to AlwaysOnTop, so the explosion layer
                        // GetRenderPriority returns while Dead is built from it.
                        this.UpdatePriority();

                        if ((Flags & BulletFlags.BigExplosionOnDeath) != 0)
                        {
                            BigExplosionFX.Spawn(Position, BigExplosionFX.Patterns.BigWardroidBullet);
                        }

                        // Unlike Disappear, Dead spawns its fragments at once on entering.
                        if ((Flags & BulletFlags.Fragment) != 0) ExplodeFragments();
                        break;
                    }
                case FSM.StateStep.Step:
                    {
                        if (Animator.Finished)
                        {
                            // Deactivating is the only way out of Dead. Reset and Shoot prepare
                            // the object for its next use.
                            Active = false;
                        }
                        break;
                    }
            }
        }
    }
}
