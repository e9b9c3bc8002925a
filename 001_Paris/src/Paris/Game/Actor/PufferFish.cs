/*
 * Drives a floating enemy that waits briefly, picks a random clear heading by ray cast, turns its
 * sprite if needed, and flies that way until an obstacle or its flight timer ends the flight,
 * cycling Idle, then Turn if needed, then Fly, then back to Idle through the FSM. While idling or
 * flying, UpdateHealth regenerates HP and picks the sprite by health band, and HandleMovement adds
 * an up-and-down hover to the flight speed and freezes movement briefly after each hit.
 * moveDirection and lastCollision pass between states: Fly records what it met, and Idle uses both
 * to choose the next heading. On death it waits a short delay, then explodes, drops loot and fires
 * SpikesAtDeath spike bullets evenly around itself.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    public class PufferFish : Enemy
    {
        /// <summary>
        /// Seconds that movement stays disabled after a damaging hit; also the starting value of
        /// hitShakeTimer, so the shake begins only once this pause has counted down.
        /// </summary>
        private const float HIT_PAUSE_DURATION = 0.16f;

        /// <summary>
        /// Length of the shake window that follows the hit pause: AnimationOffset jitters while
        /// hitShakeTimer is between minus this value and zero.
        /// </summary>
        private const float HIT_SHAKE_DURATION = 0.26f;
        /// <summary>
        /// Time to next direction change
        /// </summary>
        private float moveTimer;
        /// <summary>
        /// Direction of movement
        /// </summary>
        private Vector3 moveDirection;
        /// <summary>
        /// Last collision to avoid colliding into the same thing
        /// </summary>
        private Vector3 lastCollision;
        /// <summary>
        /// Timer for hover action
        /// </summary>
        private float hoverTimer;
        /// <summary>
        /// Timer for hover pause action
        /// </summary>
        private float hoverPauseTimer;
        /// <summary>
        /// Direction to hover
        /// </summary>
        private bool hoverDirection;
        /// <summary>
        /// Timer for health regenration
        /// </summary>
        private float regenTimer;
        /// <summary>
        /// Timer for pausing movement.
        /// </summary>
        private float hitPauseTimer;
        /// <summary>
        /// Timer for shaking if damaged. Cleared by countdown timer when hit pause is activated.
        /// </summary>
        private float hitShakeTimer;
        /// <summary>
        /// Time to turn around cause puffer is a kitten.
        /// </summary>
        private float turnTimer;
        /// <summary>
        /// Time to really die.
        /// </summary>
        private float deathTimer;
        /// <summary>
        /// Flag to indicate post death actions has commenced
        /// </summary>
        private bool deathAttacked;
        /// <summary>
        /// Raycast to determine direction of travel.
        /// </summary>
        private RayCastInfo ray;

        /// <summary>
        /// Defaults for the tuning properties; the view zone is a 400 by 400 box whose -200 offsets
        /// centre it on the fish.
        /// </summary>
        public PufferFish()
        {
            IdleAccel = 600;
            IdleDuration = 0.1f;
            FlySpeed = 50;
            FlyAccel = 100;
            FlyDurationMin = 2;
            FlyDurationMax = 2;
            BounceFactor = 1;
            HoverSpeed = 60;
            HoverAccel = 40;
            HoverPauseDuration = 0.8f;
            HoverReverseDuration = 0.4f;
            RegenDelay = 2;
            RegenAmountHP = 10;
            viewDistance.Width = 400;
            viewDistance.Height = 400;
            viewDistance.X = -200;
            viewDistance.Y = -200;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The speed to chase toward the player."), Category("Class")]
        public float FlySpeed { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The rate to change the speed when flying."), Category("Class")]
        public float FlyAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The duration to fly in a random direction."), Category("Class")]
        public float FlyDurationMin { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The duration to fly in a random direction."), Category("Class")]
        public float FlyDurationMax { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The rate to change the speed when idling."), Category("Class")]
        public float IdleAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The duration to wait before flying again."), Category("Class")]
        public float IdleDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Delay between shots."), Category("Class")]
        public float BounceFactor { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The max speed to hover up and down"), Category("Class")]
        public float HoverSpeed { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The rate of change of the hover speed"), Category("Class")]
        public float HoverAccel { get; set; }
        /// <summary>
        /// Duration to pause before changing direction.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Time to pause movement before reversing starts."), Category("Class")]
        public float HoverPauseDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Time to move up before pausing and the hover direction reverses."), Category("Class")]
        public float HoverReverseDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Time to wait before applying next health regeneration."), Category("Class")]
        public float RegenDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Amount of HP to heal when health is regenerated."), Category("Class")]
        public int RegenAmountHP { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Number of spikes to spawn at death"), Category("Class")]
        public int SpikesAtDeath { get; set; }

        private enum PufferStates
        {
            /// <summary>
            /// Custom states start after the base enemy state ids; AddStates registers Fly then
            /// Turn in this same order, and Count/Custom let a subclass continue the numbering.
            /// </summary>
            Fly = (int)EnemyStates.Custom,
            Turn,
            Count,
            Custom = Count
        }

        protected override bool FallOnDeath
        {
            get { return false; }
        }

        protected override float SpreadForDebrisFX
        {
            get { return MathHelper.TwoPi; }
        }

        /// <summary>
        /// Worked example: a hit sets hitShakeTimer to 0.16 and HandleMovement lowers it each
        /// frame, so the sprite jitters by up to one unit on X and Y from when it drops below 0
        /// until it passes -0.26, that is from about 0.16 s to 0.42 s after the hit. Reset's -999
        /// keeps it outside the window.
        /// </summary>
        public override Vector3 AnimationOffset
        {
            get
            {
                if (-HIT_SHAKE_DURATION < hitShakeTimer && hitShakeTimer < 0)
                {
                    return base.AnimationOffset + new Vector3(ParisMath.GetRandom(-1f, 1f), ParisMath.GetRandom(-1f, 1f), 0);
                }
                return base.AnimationOffset;
            }
        }

        public override bool FacePlayerOnStart { get { return true; } }

        /// <summary>
        /// Stays false through the post-death delay, because StateDead clears deathAttacked on
        /// entry and sets it again only when the explosion happens; while alive, Reset keeps it
        /// true so this follows the base value.
        /// </summary>
        public override bool IsDead
        {
            get
            {
                return base.IsDead && deathAttacked;
            }
        }

        public override void Init()
        {
            base.Init();
            UpdateViewZone(ViewDistance);
            // Pre-fills the spike bullet pool with as many objects as the death burst fires.
            GameObjectPoolManager.Singleton.AddPool("Bullets\\SpikeBullet", SpikesAtDeath);
        }

        public override void Reset()
        {
            base.Reset();
            // Starts at rest: zero target speed, with FlyAccel on both axes as the rate toward
            // whatever target speed is set later. Object collision is limited to players and tile
            // collision to blocking tiles.
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.Acceleration = new Vector3(FlyAccel, FlyAccel, 0);
            BodyComponent.LinkIgnore = true;
            BodyComponent.CollideWith = CollisionMask.Player;
            BodyComponent.CollideWithTiles = PlayfieldMask.Block;
            moveTimer = 0;
            moveDirection = Vector3.Zero;
            lastCollision = Vector3.Zero;
            // Random phases within each duration so fish spawned together do not hover in step.
            hoverTimer = (float)ParisMath.GetRandom() * HoverReverseDuration;
            hoverPauseTimer = (float)ParisMath.GetRandom() * HoverPauseDuration;
            hoverDirection = false;
            regenTimer = 0;
            hitPauseTimer = 0;
            // Far below the shake window so no shake shows until a real hit sets the timer.
            hitShakeTimer = -999;
            turnTimer = 0;
            deathTimer = 0;
            // True while alive; see IsDead and StateDead for why this flag is cleared only while
            // dying.
            deathAttacked = true;

            // The ray is built once and kept across resets; each use rewrites only its start, end
            // and TestMask.
            if (ray == null)
            {
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.All, PlayfieldMask.Block | PlayfieldMask.SlopeRightHigh,
                        CollisionMask.Player);
                ray.IgnoreFallThru = true;
            }

            fsm.SetState((byte)States.Idle);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateFly));
            fsm.AddState(new FSM.State(StateTurn));
        }

        /// <summary>
        /// Picks one of three sounds by remaining health percentage in integer math, e.g. HP 101 of
        /// 200 gives 50, which is not above 50, so the middle sound plays; at 0 % or below nothing
        /// plays. Only plays when the fish is on screen.
        /// </summary>
        protected override void PlayHurtSound(DamageInfo dmg)
        {
            if (IsVisibleOnScreen)
            {
                if ((HP * 100) / MaxHP > 50)
                {
                    AudioManager.Singleton.PlaySound(0x103, -1);
                }
                else if ((HP * 100) / MaxHP > 25)
                {
                    AudioManager.Singleton.PlaySound(0x104, -1);
                }
                else if ((HP * 100) / MaxHP > 0)
                {
                    AudioManager.Singleton.PlaySound(0x105, -1);
                }
            }
        }

        protected override void DoHurt(DamageInfo dmg, int effectiveDamage)
        {
            base.DoHurt(dmg, effectiveDamage);

            // Only damage that actually lands restarts the regeneration delay and starts a hit
            // pause.
            if (effectiveDamage > 0)
            {
                regenTimer = 0;

                // A hit during an ongoing pause neither extends nor restarts it; only a hit after
                // the pause ends starts a new one.
                if (hitPauseTimer <= 0)
                {
                    hitPauseTimer = HIT_PAUSE_DURATION;
                    hitShakeTimer = HIT_PAUSE_DURATION;
                }
            }
        }

        /// <summary>
        /// Called on entry and update of Idle and Fly. Heals RegenAmountHP each time RegenDelay
        /// seconds of accumulated time pass below MaxHP; subtracting the delay instead of zeroing
        /// keeps leftover time, e.g. with delay 2 and a frame bringing the timer to 2.05, the next
        /// heal comes 1.95 s later. At full health the timer is held at 0.
        /// </summary>
        public void UpdateHealth(float deltaTime)
        {
            if (HP < MaxHP)
            {
                regenTimer += deltaTime;
                if (regenTimer >= RegenDelay)
                {
                    regenTimer -= RegenDelay;
                    HP += RegenAmountHP;
                }
            }
            else
            {
                regenTimer = 0;
            }

            // Health-band sprite choice is skipped during a hit pause, so the animation current at
            // the hit stays until the pause ends. Example: HP 60 of 100 gives 60, which selects
            // animation 2.
            if (hitPauseTimer <= 0)
            {
                if ((HP * 100) / MaxHP > 75)
                {
                    Animator.CurrentAnimation = 1;
                }
                else if ((HP * 100) / MaxHP > 50)
                {
                    Animator.CurrentAnimation = 2;
                }
                else if ((HP * 100) / MaxHP > 25)
                {
                    Animator.CurrentAnimation = 3;
                }
                else
                {
                    Animator.CurrentAnimation = 4;
                }
            }
        }

        /// <summary>
        /// Alternates two phases. Hovering: hoverTimer counts up and, after HoverReverseDuration,
        /// starts a pause. Pausing: the target speed is only the flight component; when the pause
        /// ends the hover direction flips and HoverSpeed is added on Y, positive when
        /// hoverDirection is false and negative when true. With defaults that is 0.4 s of hover,
        /// 0.8 s of pause, then a flip. Y acceleration uses the larger of FlyAccel and HoverAccel,
        /// 100 by default.
        /// </summary>
        private void HandleMovement(float deltaTime)
        {
            if (hoverPauseTimer > 0)
            {
                hoverPauseTimer -= deltaTime;
                if (hoverPauseTimer <= 0)
                {
                    hoverTimer = 0;
                    hoverPauseTimer = 0;
                    hoverDirection = !hoverDirection;
                    BodyComponent.Displacement.MaxSpeed = (moveDirection * FlySpeed) + ((hoverDirection ? -1 : 1) * HoverSpeed * Vector3.UnitY);
                    BodyComponent.Displacement.Acceleration = new Vector3(FlyAccel, Math.Max(FlyAccel, HoverAccel), 0);
                }
                else
                {
                    BodyComponent.Displacement.MaxSpeed = (moveDirection * FlySpeed);
                    BodyComponent.Displacement.Acceleration = new Vector3(FlyAccel, Math.Max(FlyAccel, HoverAccel), 0);
                }
            }
            else
            {
                hoverTimer += deltaTime;
                if (hoverTimer >= HoverReverseDuration)
                {
                    hoverPauseTimer = HoverPauseDuration;
                }
            }

            // While the hit pause runs, displacement is switched off so the fish holds still; it
            // is re-enabled on the first frame after.
            if (hitPauseTimer > 0)
            {
                hitPauseTimer -= deltaTime;
                BodyComponent.Displacement.Enabled = false;
            }
            else
            {
                BodyComponent.Displacement.Enabled = true;
            }

            // Counted down on every call with no floor, which carries the value through the shake
            // window in AnimationOffset after the hit pause.
            hitShakeTimer -= deltaTime;
        }

        /// <summary>
        /// Gated on deathAttacked, so a death sound requested during the dying delay is skipped and
        /// the sound plays when StateDead sets the flag and calls this.
        /// </summary>
        protected override void PlayDeathSound()
        {
            if (deathAttacked)
            {
                base.PlayDeathSound();
            }
        }
        /// <summary>
        /// Drop loot on demaaaaaaaahhh
        /// </summary>
        public override void DropLoot()
        {
            // Same gating as PlayDeathSound: loot drops when the delayed explosion happens.
            if (deathAttacked)
            {
                base.DropLoot();
            }
        }
        /// <summary>
        /// Idle state. change state.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // On entry the target speed drops to zero and the higher IdleAccel, 600 by
                        // default, brakes the fish quickly during the IdleDuration wait.
                        UpdateHealth(deltaTime);
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        BodyComponent.Displacement.Acceleration = new Vector3(IdleAccel, IdleAccel, 0);
                        moveTimer = IdleDuration;
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        // FallThru and UpdateTarget(true) are applied every frame here, as in
                        // StateFly.
                        BodyComponent.FallThru = true;
                        UpdateTarget(true);

                        // On playfield contact, both current and target speed are redirected along
                        // the normalized collision vector scaled by BounceFactor, keeping their
                        // magnitudes; with the default of 1 this is a pure redirect.
                        if (BodyComponent.CollidingWithPlayfield)
                        {
                            Vector3 v = Vector3.Normalize(ParisMath.ToVector3(BodyComponent.PlayfieldCollision)) * BounceFactor;
                            BodyComponent.Displacement.Speed = BodyComponent.Displacement.Speed.Length() * v;
                            BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.MaxSpeed.Length() * v;
                        }

                        moveTimer -= deltaTime;
                        if (moveTimer <= 0)
                        {
                            // Up to three random headings are tried per frame once the wait is
                            // over; if none qualifies, moveTimer stays at or below zero and the
                            // search repeats next frame.
                            for (int i = 0; i < 3; ++i)
                            {
                                Vector3 dir = ParisMath.Vector3FromAngle((float)(ParisMath.GetRandom() * Math.PI * 2));
                                Vector2 point = Position2D + (ParisMath.ToVector2(dir) * 48);
                                ray.Start = Position2D;
                                ray.End = point;
                                // Only the axes the heading actually has are tested, so a purely
                                // horizontal ray skips the up and down checks.
                                ray.TestMask = (dir.X != 0 ? DirectionTests.Left | DirectionTests.Right : DirectionTests.None) |
                                    (dir.Y != 0 ? DirectionTests.Up | DirectionTests.Down : DirectionTests.None);

                                // A heading is usable only if nothing blocks the 48-unit ray from
                                // the fish's position.
                                if (!Scene2d.Active.CollisionManager.RayCast(ray, out point))
                                {
                                    // Accept the first heading when none is set yet, or one whose
                                    // dot with the current heading is within ±0.7 (about 46° to
                                    // 134° away, so neither continuing nor reversing) and which is
                                    // not within about 46° of the last collision vector.
                                    if (moveDirection == Vector3.Zero ||
                                        (Vector3.Dot(dir, moveDirection) < 0.7f &&
                                         Vector3.Dot(dir, moveDirection) > -0.7f &&
                                         (lastCollision == Vector3.Zero ||
                                         Vector3.Dot(dir, Vector3.Normalize(lastCollision)) < 0.7f)))
                                    {
                                        moveDirection = dir;
                                        // Turn first when the sprite faces away from the new
                                        // heading's X; Turn then flips the sprite and enters Fly.
                                        if (IsFacingRight != moveDirection.X > 0)
                                        {
                                            fsm.ChangeState((byte)PufferStates.Turn);
                                        }
                                        else
                                        {
                                            fsm.ChangeState((byte)PufferStates.Fly);
                                        }
                                        // Returning right after the state change skips this
                                        // frame's health and movement update.
                                        return;
                                    }
                                }
                            }
                        }

                        UpdateHealth(deltaTime);
                        HandleMovement(deltaTime);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clearing deathAttacked before base.StateDead runs makes PlayDeathSound and DropLoot
        /// inert during that call and keeps IsDead false until the delayed blast.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            if (stateStep == FSM.StateStep.Enter)
            {
                deathAttacked = false;
            }

            base.StateDead(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // Entry stops the fish in place, drops its contact damage, shows animation
                        // 4 without blinking, and starts a 0.4 s fuse.
                        attackBoxDmgInfo = null;
                        BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        Animator.Visible = true;
                        Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                        Animator.CurrentAnimation = 4;
                        deathTimer = 0.4f;
                        hitShakeTimer = HIT_PAUSE_DURATION;
                        AudioManager.Singleton.PlaySound(0x106, -1);
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        deathTimer -= deltaTime;
                        // Setting the flag makes the blast run once even though Update keeps being
                        // called afterwards.
                        if (deathTimer < 0 && !deathAttacked)
                        {
                            deathAttacked = true;
                            PlayDeathSound();
                            DropLoot();
                            Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                            Animator.Visible = false;
                            GameFX.Spawn(GameFX.Types.Explosion, Position);
                            Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800, new Vector2(2, 2), 0.1f);

                            // Spikes are spaced evenly over a full turn, e.g. 8 spikes sit π/4
                            // apart; each starts 10 units out from the centre and travels outward
                            // at the SpikeBullet speed. With no spikes the PiOver2 fallback keeps
                            // the angle finite and the loop runs zero times.
                            float angle = SpikesAtDeath > 0 ? (MathHelper.TwoPi / SpikesAtDeath) : MathHelper.PiOver2;
                            for (int i = 0; i < SpikesAtDeath; ++i)
                            {
                                Projectile.Spawn(this, ParisMath.Vector3FromAngle(angle * i) * 10 + Position, ParisMath.Vector3FromAngle(angle * i) *
                                    BulletData.GetInfo(ProjectileSettingType.SpikeBullet).Speed, GetShootDmg(), ProjectileSettingType.SpikeBullet,
                                    BulletFlags.None, false);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The fly state.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public void StateFly(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // GetRandom scales the span between the two durations; with the defaults
                        // of 2 and 2 the span is 0, so a flight lasts exactly 2 s.
                        moveTimer = (float)ParisMath.GetRandom() * (FlyDurationMax - FlyDurationMin) + FlyDurationMin;
                        // Cleared so only obstacles met during this flight steer the next heading
                        // choice.
                        lastCollision = Vector3.Zero;
                        UpdateHealth(deltaTime);
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        BodyComponent.FallThru = true;
                        UpdateTarget(true);
                        // Looks 48 units ahead along the current velocity; an obstacle there ends
                        // the flight early and records the offset from the fish to the hit point
                        // as lastCollision.
                        if (BodyComponent.Displacement.Speed != Vector3.Zero)
                        {
                            Vector2 lastPosition = Position2D;
                            Vector2 nextDirection = Vector2.Normalize(ParisMath.ToVector2(BodyComponent.Displacement.Speed));
                            Vector2 point = Position2D + (nextDirection * 48);
                            ray.Start = Position2D;
                            ray.End = point;
                            ray.TestMask = (nextDirection.X != 0 ? DirectionTests.Left | DirectionTests.Right : DirectionTests.None) |
                                (nextDirection.Y != 0 ? DirectionTests.Up | DirectionTests.Down : DirectionTests.None);

                            if (Scene2d.Active.CollisionManager.RayCast(ray, out point))
                            {
                                lastCollision = ParisMath.ToVector3(point - lastPosition);
                                moveTimer = 0;
                            }
                        }

                        // Actual contact also ends the flight, storing the negated collision
                        // vector; Idle then rejects headings within about 46° of it.
                        if (BodyComponent.CollidingWithPlayfield)
                        {
                            lastCollision = -ParisMath.ToVector3(BodyComponent.PlayfieldCollision);
                            moveTimer = 0;
                        }

                        moveTimer -= deltaTime;
                        if (moveTimer <= 0)
                        {
                            fsm.ChangeState((byte)States.Idle);
                        }

                        UpdateHealth(deltaTime);
                        HandleMovement(deltaTime);
                    }
                    break;
                default:
                    {
                        if (stateStep == FSM.StateStep.Exit)
                        {
                            TargetPlayerID = byte.MaxValue;
                        }
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Holds for 0.2 s showing the health-band sprite, using animation 5 in place of 1 above 75
        /// %, then flips the sprite and starts Fly with the heading Idle chose. No movement or
        /// regeneration is updated while turning.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        turnTimer = 0.2f;
                        if ((HP * 100) / MaxHP > 75)
                        {
                            Animator.CurrentAnimation = 5;
                        }
                        else if ((HP * 100) / MaxHP > 50)
                        {
                            Animator.CurrentAnimation = 2;
                        }
                        else if ((HP * 100) / MaxHP > 25)
                        {
                            Animator.CurrentAnimation = 3;
                        }
                        else
                        {
                            Animator.CurrentAnimation = 4;
                        }
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        turnTimer -= deltaTime;
                        if (turnTimer <= 0)
                        {
                            Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                            fsm.ChangeState((byte)PufferStates.Fly);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
