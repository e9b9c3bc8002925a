/*
 * A flying enemy that drifts in short random hops, sidesteps incoming player attacks, and fires at
 * the player whenever it dodges with its shot cooldown mostly spent. Reset sets up the body and
 * the reusable raycast, then starts in Idle. Idle waits, then picks a clear random direction and
 * moves to Turn or Fly. Fly runs for a random time or until something is ahead, then returns to
 * Idle. Either Idle or Fly can divert into Dodge through DetectIncomingProjectiles or
 * CheckRandomDodge, and Dodge settles back into Idle. The states share moveTimer, moveDirection
 * and lastCollision, so each state reloads them on entry.
 */
#region using directives
#region Using Directives

using System;
using System.Linq;
using System.ComponentModel;

using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.Game.Data;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Audio;

using Paris.Game.Actor.Objects;
using Paris.System.FSM;
using Paris.System;
#endregion
#endregion

namespace Paris.Game.Actor
{
    public class FlyingPacer : Enemy
    {
        #region Fields
        #endregion

        #region Constructor
        /// <summary>
        /// Default tuning. The view box spans -200 to +200 on both axes relative to its offset, and
        /// Init hands it to UpdateViewZone.
        /// </summary>
        public FlyingPacer()
            : base()
        {
            IdleAccel = 600f;
            IdleDuration = 1f;

            FlySpeed = 100f;
            FlyAccel = 1000f;
            FlyDurationMin = 0.5f;
            FlyDurationMax = 1.5f;

            DodgeSpeed = 300f;
            DodgeAccel = 1500f;
            DodgeDuration = 0.3f;
            DodgeMaxDistance = 200f;
            DodgeCooldown = 0.5f;

            ShootCooldown = 0.8f;

            BounceFactor = 1f;

            RespectObstructions = true;

            DodgeRandomSpread = 15f;

            InitialDelay = 0.5f;

            viewDistance.Width = 400;
            viewDistance.Height = 400;
            viewDistance.X = -200;
            viewDistance.Y = -200;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Countdown shared by Idle (time before the next move), Fly (remaining flight) and Dodge
        /// (remaining dodge time). Each state's Enter step reloads it, and Fly sets it to 0 to end
        /// a flight early.
        /// </summary>
        private float moveTimer;
        /// <summary>
        /// Counts down only on frames where DetectIncomingProjectiles runs. A projectile dodge is
        /// possible only once it reaches 0.
        /// </summary>
        private float dodgeCooldownTimer;
        /// <summary>
        /// Decremented only in the Idle update. DoDodge fires when it is at or below half of
        /// ShootCooldown, then reloads it to the full ShootCooldown.
        /// </summary>
        private float shootTimer;
        /// <summary>
        /// Last chosen travel direction, set by Idle or DoDodge. Idle rejects new directions that
        /// lie close to it or to its opposite.
        /// </summary>
        private Vector3 moveDirection;
        /// <summary>
        /// Vector toward the last obstruction met while flying, where Zero means none. Idle rejects
        /// directions that point along it.
        /// </summary>
        private Vector3 lastCollision;
        /// <summary>
        /// Time left before CheckRandomDodge forces a dodge.
        /// </summary>
        private float randomDodgeTimer;

        /// <summary>
        /// Raycast reused for the 48-unit look-ahead in Idle and Fly. Reset creates it once, and
        /// the states only change its endpoints and TestMask.
        /// </summary>
        private RayCastInfo ray;
        #endregion

        #region Properties

        #region FlyingPacer Class Properties

        [Description("The speed to chase toward the player.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        public float FlySpeed { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Description("The rate to change the speed when flying.")]
        public float FlyAccel { get; set; }

        /// <summary>
        /// Lower bound of the random flight time that StateFly picks. FlyDurationMax is the upper
        /// bound.
        /// </summary>
        [Description("The duration to fly in a random direction.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        public float FlyDurationMin { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Description("The duration to fly in a random direction.")]
        public float FlyDurationMax { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Description("The rate to change the speed when idling.")]
        [Category("Class")]
        public float IdleAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        [Description("The duration to wait before flying again.")]
        public float IdleDuration { get; set; }



        [Description("The speed to dodge incoming attacks.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        public float DodgeSpeed { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Description("The rate to change the speed when dodging.")]
        public float DodgeAccel { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Description("The duration to dodge away from a bullet.")]
        public float DodgeDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Description("Max distance to react to incoming bullets.")]
        [Category("Class")]
        public float DodgeMaxDistance { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        [Description("The minimum time that must pass before this enemy can dodge again.")]
        public float DodgeCooldown { get; set; }

        /// <summary>
        /// Random extra angle, in degrees, added to the 90-degree sideways turn in DoDodge.
        /// </summary>
        [Category("Class")]
        [Description("Max spread in degrees to apply to chase direction.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        public float DodgeRandomSpread { get; set; }



        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Description("Delay between shots.")]
        [Category("Class")]
        public float ShootCooldown { get; set; }


        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        [Description("Delay between shots.")]
        public float BounceFactor { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        [Description("Whether this enemy should respect obstructions and avoid chasing through walls.")]
        public bool RespectObstructions { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        [Description("Is Ghost Variant ?")]
        public bool IsGhost { get; set; }

        /// <summary>
        /// Together with MaxRandomDodgeTime, this bounds the random delay that CheckRandomDodge
        /// reloads after each forced dodge.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        [Description("Minimum random time to wait between random doges")]
        public float MinRandomDodgeTime { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        [Description("Maximum random time to wait between random dodges")]
        public float MaxRandomDodgeTime { get; set; }

        /// <summary>
        /// Number of extra shots DoDodge fires after the aimed shot, each turned a further Pi/8.
        /// </summary>
        [Description("Extra bullet to spawn in ghost mode")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        public int GhostExtraBullet { get; set; }

        /// <summary>
        /// Reset loads this into randomDodgeTimer.
        /// </summary>
        [Description("Initial delay before first random dodge")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Both)]
        [Category("Class")]
        public float InitialDelay { get; set; }

        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Passed as bytes to fsm.ChangeState next to the base States.Idle. Fly, Turn and Dodge are
        /// numbered 5, 6 and 7, in the same order AddStates registers them. Count and Custom are
        /// both 8.
        /// </summary>
        private enum FlyingPacerStates : int
        {
            Fly = 5,
            Turn,
            Dodge,
            Count,
            Custom = Count
        }

        /// <summary>
        /// Returns false for this flyer. StateDead handles the death by hiding the sprite and
        /// spawning an explosion.
        /// </summary>
        protected override bool FallOnDeath
        {
            get { return false; }
        }

        public override bool FacePlayerOnStart
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The three custom states are added after the base states, in enum order.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(
                new FSM.State(StateFly));
            fsm.AddState(
                new FSM.State(StateTurn));
            fsm.AddState(
                new FSM.State(StateDodge));
        }

        /// <summary>
        /// Debris spreads over the full circle.
        /// </summary>
        protected override float SpreadForDebrisFX
        {
            get { return MathHelper.TwoPi; }
        }

        public override void Init()
        {
            base.Init();

            // Uses the box configured in the constructor.
            UpdateViewZone(ViewDistance);
        }

        public override void Reset()
        {
            base.Reset();

            // The states treat MaxSpeed as a signed target velocity (direction times speed), with
            // Acceleration per axis. A Zero target leaves the body at rest.
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.Acceleration = new Vector3(FlyAccel, FlyAccel, 0);

            BodyComponent.LinkIgnore = true;

            // When obstructions are respected, the body collides with level objects and
            // obstructing tiles. Otherwise it collides with nothing and can pass through walls.
            if (RespectObstructions)
            {
                BodyComponent.CollideWith = CollisionMask.Level;
                BodyComponent.CollideWithTiles = PlayfieldMask.Obstructs;
            }
            else
                BodyComponent.CollideWith = CollisionMask.None;

            moveTimer = 0;
            dodgeCooldownTimer = 0;
            shootTimer = 0;

            moveDirection = Vector3.Zero;
            lastCollision = Vector3.Zero;

            // The first forced dodge waits InitialDelay, which defaults to 0.5 seconds.
            randomDodgeTimer = InitialDelay;

            if (ray == null)
            {
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero,
                    DirectionTests.All, PlayfieldMask.ObstructsAll, CollisionMask.Level);
                ray.IgnoreFallThru = true;
            }

            fsm.SetState((byte)States.Idle);
        }

        /// <summary>
        /// Multiplies the target velocity and the current velocity component-wise. For example,
        /// (-1, 1, 1) turns (120, -40, 0) into (-120, -40, 0), reflecting the X axis.
        /// </summary>
        private void ApplyDirection(Vector3 direction)
        {
            BodyComponent.Displacement.MaxSpeed *= direction;
            BodyComponent.Displacement.Speed *= direction;
        }

        /// <summary>
        /// Returns true and starts a dodge when a visible, moving attack that can hit enemies is
        /// within DodgeMaxDistance and heading toward this enemy. It returns false while the
        /// cooldown is still running.
        /// </summary>
        private bool DetectIncomingProjectiles(float deltaTime)
        {
            dodgeCooldownTimer -= deltaTime;

            if (dodgeCooldownTimer > 0)
                return false;

            // Compares squared distances to avoid a square root. With the default DodgeMaxDistance
            // of 200, the threshold is 40000.
            var maxDistSqr = DodgeMaxDistance * DodgeMaxDistance;

            var gameObjects = Scene2d.Active.GameObject2dList;
            for (var h = 0; h < gameObjects.Count; h++)
            {
                GameObject2d gameObject = gameObjects[h].gameObject;

                // Only consider visible player attacks
                if (!gameObject.Active || (gameObject.GetAttackBoxType() & CollisionMask.Enemy) == 0 ||
                    !gameObject.IsVisibleOnScreen ||
                    gameObject is Player ||
                    gameObject is HookShot)
                    continue;

                // Only attacks with an enabled body that moved last frame count, because
                // PreviousDisplacement is normalised below to get the heading.
                var bodied = gameObject as IObjectWithBodyComponent;
                if (bodied == null || bodied.BodyComponent == null || !bodied.BodyComponent.Enabled || bodied.BodyComponent.PreviousDisplacement == Vector3.Zero)
                    continue;

                var currDistSqr = (gameObject.Position - Position).LengthSquared();
                if (currDistSqr < maxDistSqr)
                {
                    var gobVelocity = Vector3.Normalize(bodied.BodyComponent.PreviousDisplacement);
                    var thisDir = Vector3.Normalize(Position - gameObject.Position);
                    var dot = Vector3.Dot(gobVelocity, thisDir);

                    // A dot product above 0.3 means the projectile travels within roughly 72
                    // degrees of the line from it to this enemy.
                    if (dot > 0.3f)
                    {
                        // The first qualifying object in list order triggers the dodge, and the
                        // scan stops there.
                        DoDodge(gameObject, gobVelocity);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses a sideways escape direction relative to the threat's heading. It may shoot at
        /// the target, then launches the body from rest along that direction and enters Dodge.
        /// </summary>
        private void DoDodge(GameObject2d go, Vector3 heading)
        {
            // Normalising a zero vector yields NaN components. This can happen when
            // CheckRandomDodge passes the speed of a standing player, so the heading falls back to
            // +X.
            if (float.IsNaN(heading.X) || float.IsNaN(heading.Y) || float.IsNaN(heading.Z))
                heading = Vector3.UnitX;

            // The turn is 90 degrees plus a random share of DodgeRandomSpread. With the default of
            // 15 and a random factor of 0.5, the turn is 97.5 degrees.
            float randomSpread = MathHelper.PiOver2 + (float)ParisMath.GetRandom() * ParisMath.DegreeToRadian(DodgeRandomSpread);

            Vector3 nextDir1 = ParisMath.Vector3FromAngle(ParisMath.Angle(heading) + randomSpread);
            Vector3 nextDir2 = ParisMath.Vector3FromAngle(ParisMath.Angle(heading) - randomSpread);

            // Each candidate is probed 8 units ahead, and the one that ends farther from the
            // threat is kept.
            float deviationDist = 8;
            if ((Position + nextDir1 * deviationDist - go.Position).Length() > (Position + nextDir2 * deviationDist - go.Position).Length())
                moveDirection = nextDir1;
            else
                moveDirection = nextDir2;

            // With the default ShootCooldown of 0.8, a dodge fires only once shootTimer has
            // dropped to 0.4 or below.
            if (shootTimer <= ShootCooldown / 2)
            {
                // Aims at the centre of the target's vulnerability box. With no target, it aims
                // back along the threat's heading.
                Vector3 heading2 = GetTargetPlayer() != null ? Vector3.Normalize(ParisMath.ToVector3(GetTargetPlayer().GetVulnerabilityBox().Center) - Position) : -heading;
                // Forces a horizontal component of at least 0.35 in magnitude. For example, (0.1,
                // -0.99) becomes (0.35, -0.99), and the vector is not renormalised afterwards.
                if (Math.Abs(heading2.X) < 0.35f)
                    heading2.X = (heading2.X < 0 ? -1 : 1) * 0.35f;

                Shoot(Vector3.Zero, ParisMath.InvertFacing(heading2, IsFacingRight) * 100, ProjectileSettingType.Sniper);

                float shootAngle = ParisMath.Angle(ParisMath.InvertFacing(heading2, IsFacingRight));

                // With GhostExtraBullet set to 2, the extra shots leave at the aimed angle plus
                // 22.5 and plus 45 degrees.
                for (int i = 0; i < GhostExtraBullet; i++)
                {
                    Shoot(Vector3.Zero, ParisMath.Vector3FromAngle(shootAngle + ((i + 1) * MathHelper.Pi / 8)) * 100, ProjectileSettingType.Sniper);
                }

                shootTimer = ShootCooldown;
            }

            // Velocity restarts from Zero and builds toward moveDirection times DodgeSpeed at the
            // rate DodgeAccel.
            BodyComponent.Displacement.Acceleration = new Vector3(DodgeAccel, DodgeAccel, 0);
            BodyComponent.Displacement.MaxSpeed = moveDirection * DodgeSpeed;
            BodyComponent.Displacement.Speed = Vector3.Zero;

            fsm.ChangeState((byte)FlyingPacerStates.Dodge);
        }

        /// <summary>
        /// Returns true whenever the timer expires, which ends the caller's update for that frame.
        /// This holds even with no target, when no dodge happens but the timer is still reloaded.
        /// </summary>
        private bool CheckRandomDodge(float deltaTime)
        {
            randomDodgeTimer -= deltaTime;

            if (randomDodgeTimer <= 0)
            {
                var player = GetTargetPlayer();
                if (player != null)
                {
                    DoDodge(player, Vector3.Normalize(player.BodyComponent.Displacement.Speed));
                }

                randomDodgeTimer = ParisMath.GetRandom(MinRandomDodgeTime, MaxRandomDodgeTime);

                return true;
            }

            return false;
        }
        #region States

        /// <summary>
        /// Waits IdleDuration while braking, watches for dodges, bounces off walls, then picks a
        /// new flight direction.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingdodger01AnimList.FlyingDodgerIdle;
                    // The target velocity is zero, so the body brakes at IdleAccel.
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    BodyComponent.Displacement.Acceleration = new Vector3(IdleAccel, IdleAccel, 0);
                    moveTimer = IdleDuration;
                    break;
                case FSM.StateStep.Update:
                    BodyComponent.FallThru = true;

                    // Only Idle counts the shot cooldown down, so time spent flying or dodging
                    // does not recharge it.
                    shootTimer -= deltaTime;

                    UpdateTarget(true);

                    // Both checks can switch to Dodge, so the rest of this update is skipped when
                    // either returns true.
                    if (DetectIncomingProjectiles(deltaTime))
                        return;

                    if (CheckRandomDodge(deltaTime))
                        return;

                    // Keeps the current speed magnitudes but points both vectors along the
                    // normalised collision vector, scaled by BounceFactor.
                    if (BodyComponent.CollidingWithPlayfield)
                    {
                        var direction = Vector3.Normalize(ParisMath.ToVector3(BodyComponent.PlayfieldCollision)) * BounceFactor;
                        BodyComponent.Displacement.Speed = BodyComponent.Displacement.Speed.Length() * direction;
                        BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.MaxSpeed.Length() * direction;
                    }

                    moveTimer -= deltaTime;

                    if (moveTimer <= 0)
                    {
                        // Tries up to three random directions. If all are blocked or rejected,
                        // moveTimer stays at or below 0 and the search repeats next frame.
                        for (var i = 0; i < 3; i++)
                        {
                            var direction = ParisMath.Vector3FromAngle((float)(ParisMath.GetRandom() * Math.PI * 2));

                            var dest = Position2D + ParisMath.ToVector2(direction) * 48f;
                            ray.Start = Position2D;
                            ray.End = dest;
                            // Horizontal tests are enabled only for a nonzero X component, and
                            // vertical tests only for a nonzero Y component.
                            ray.TestMask = (direction.X != 0 ? DirectionTests.Left | DirectionTests.Right : DirectionTests.None) |
                                (direction.Y != 0 ? DirectionTests.Up | DirectionTests.Down : DirectionTests.None);

                            Vector2 collision;
                            bool rayCast = Scene2d.Active.CollisionManager.RayCast(ray, out collision);
                            if (!rayCast)
                            {
                                // Rejects a clear direction if it lies within about 45 degrees
                                // (dot 0.7) of the previous direction or its opposite, or of the
                                // last obstruction. This makes successive hops change axis and
                                // avoid walls just met.
                                if (moveDirection != Vector3.Zero && (Vector3.Dot(direction, moveDirection) >= 0.7f ||
                                    Vector3.Dot(direction, moveDirection) <= -0.7f || (lastCollision != Vector3.Zero && Vector3.Dot(direction, Vector3.Normalize(lastCollision)) >= 0.7f)))
                                    continue;

                                moveDirection = direction;
                                BodyComponent.Displacement.Acceleration = new Vector3(FlyAccel, FlyAccel, 0);
                                BodyComponent.Displacement.MaxSpeed = moveDirection * FlySpeed;

                                // byte.MaxValue marks no target. Within 32 units of the target,
                                // facing follows the move direction. Farther away, the enemy keeps
                                // facing the target.
                                var playerFar = TargetPlayerID != byte.MaxValue && ((Position - GetTargetPlayer().Position).Length() >= 32);
                                // Turn or not
                                if ((!playerFar && IsFacingRight != moveDirection.X > 0) || (playerFar && IsFacingRight != IsTargetOnRight()))
                                    fsm.ChangeState((byte)FlyingPacerStates.Turn);
                                else
                                    fsm.ChangeState((byte)FlyingPacerStates.Fly);

                                break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops all motion, hides the sprite without blinking, and spawns an explosion at the
        /// current position.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Enter)
            {
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.NoBlink;
                Animator.Visible = false;
                Paris.Game.Actor.GameFX.Spawn(Paris.Game.Actor.GameFX.Types.Explosion, Position);
            }
        }

        /// <summary>
        /// Flies along the direction Idle chose until a random time runs out or something blocks
        /// the way, then returns to Idle.
        /// </summary>
        public void StateFly(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingdodger01AnimList.FlyingDodgerIdle;
                    // Picks a flight time uniformly between the two bounds. With the defaults (0.5
                    // to 1.5) and a random factor of 0.5, it lasts 1.0 second.
                    moveTimer = (float)ParisMath.GetRandom() * (FlyDurationMax - FlyDurationMin) + FlyDurationMin;
                    // Clears the last obstruction so that Idle's rejection only reflects what this
                    // flight hits.
                    lastCollision = Vector3.Zero;
                    break;
                case FSM.StateStep.Update:
                    BodyComponent.FallThru = true;

                    UpdateTarget(true);

                    if (DetectIncomingProjectiles(deltaTime))
                        return;

                    if (CheckRandomDodge(deltaTime))
                        return;

                    // Casts 48 units ahead along the current velocity. This is skipped while the
                    // body is still at rest, because normalising zero speed would give NaN.
                    if (BodyComponent.Displacement.Speed != Vector3.Zero)
                    {
                        var source = Position2D;
                        var heading = Vector2.Normalize(ParisMath.ToVector2(BodyComponent.Displacement.Speed));

                        var dest = Position2D + heading * 48f;
                        ray.Start = Position2D;
                        ray.End = dest;
                        ray.TestMask = (heading.X != 0 ? DirectionTests.Left | DirectionTests.Right : DirectionTests.None) |
                            (heading.Y != 0 ? DirectionTests.Up | DirectionTests.Down : DirectionTests.None);

                        Vector2 collision;
                        bool rayCast = Scene2d.Active.CollisionManager.RayCast(ray, out collision);

                        if (rayCast)
                        {
                            // Stores the vector from the start point to the hit, and zeroing
                            // moveTimer ends the flight this frame.
                            lastCollision = ParisMath.ToVector3(collision - source);
                            moveTimer = 0;
                        }
                    }
                    if (BodyComponent.CollidingWithPlayfield)
                    {
                        // An actual contact also ends the flight. The collision vector is negated,
                        // so Idle's rejection test treats directions opposite to it as blocked.
                        lastCollision = -ParisMath.ToVector3(BodyComponent.PlayfieldCollision);
                        moveTimer = 0;
                    }

                    moveTimer -= deltaTime;

                    if (moveTimer <= 0)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                case FSM.StateStep.Exit:
                    // Clears the target on leaving Fly, and Idle's UpdateTarget call picks one
                    // again.
                    TargetPlayerID = byte.MaxValue;
                    break;
            }
        }

        /// <summary>
        /// Plays the turn animation, then mirrors the sprite and continues into Fly. The flight
        /// velocity was already set by Idle.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingdodger01AnimList.FlyingDodgerTurn;
                    break;
                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                        fsm.ChangeState((byte)FlyingPacerStates.Fly);
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves along the dodge direction for DodgeDuration, bouncing off walls. It then brakes
        /// and returns to Idle once slow, unless another projectile triggers a chained dodge.
        /// </summary>
        public void StateDodge(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingdodger01AnimList.FlyingDodgerDodge;
                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.SP_FlyingDodger01dodge01, (int)SndID.SP_FlyingDodger01dodge02), -1);
                    moveTimer = DodgeDuration;
                    // The cooldown is reloaded here but only counts down once
                    // DetectIncomingProjectiles runs again, after DodgeDuration has passed.
                    dodgeCooldownTimer = DodgeCooldown;
                    break;
                case FSM.StateStep.Update:
                    BodyComponent.FallThru = true;

                    if (BodyComponent.CollidingWithPlayfield)
                    {
                        // Reflects an axis only when the collision on that axis opposes the
                        // direction of travel. This stops a contact that persists across frames
                        // from flipping the velocity back and forth.
                        if (BodyComponent.PlayfieldCollision.X != 0 && Math.Sign(BodyComponent.PlayfieldCollision.X) != Math.Sign(BodyComponent.Displacement.MaxSpeed.X))
                            ApplyDirection(new Vector3(-1, 1, 1) * BounceFactor);
                        if (BodyComponent.PlayfieldCollision.Y != 0 && Math.Sign(BodyComponent.PlayfieldCollision.Y) != Math.Sign(BodyComponent.Displacement.MaxSpeed.Y))
                            ApplyDirection(new Vector3(1, -1, 1) * BounceFactor);
                    }

                    moveTimer -= deltaTime;

                    if (moveTimer <= 0)
                    {
                        // The dodge time is over, so the enemy brakes toward rest at IdleAccel.
                        // Later frames re-enter this block, because moveTimer stays at or below 0.
                        BodyComponent.Displacement.Acceleration = new Vector3(IdleAccel, IdleAccel, 0);
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                        UpdateTarget(true);

                        // While braking, a new threat can start a chained dodge immediately.
                        if (DetectIncomingProjectiles(deltaTime))
                            return;

                        // The enemy leaves Dodge only after slowing below 50 units. The cooldown
                        // is reloaded so the next projectile dodge waits a full DodgeCooldown from
                        // this point.
                        if (BodyComponent.Displacement.Speed.Length() < 50f)
                        {
                            dodgeCooldownTimer = DodgeCooldown;
                            if (GetTargetPlayer() != null)
                                Animator.HorizontalFlipped = !IsTargetOnRight();
                            else
                                Animator.HorizontalFlipped = moveDirection.X > 0;

                            fsm.ChangeState((byte)States.Idle);
                        }
                    }
                    break;
                case FSM.StateStep.Exit:
                    TargetPlayerID = byte.MaxValue;
                    break;
            }
        }
        #endregion
        #endregion
    }
}
