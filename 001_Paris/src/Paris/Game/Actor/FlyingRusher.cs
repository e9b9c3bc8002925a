/*
 * Drives a flying enemy that waits, picks one of four straight-line directions toward the target
 * player, charges until it hits level geometry, then bounces back, stays dazed and returns to
 * idle. Its states run in the order Idle, PreCharge, Charge, PreRecoil, Recoil, Dazed, PostDazed
 * and back to Idle, each moving on when its animation or timer ends. PreCharge picks
 * attackDirection, attackWasFacingRight and previousDirection, and the later states read them to
 * rotate the sprite, its collision box, its motion and the smoke offsets. Reset must run before
 * the states, because it creates the ray that PreCharge casts.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.System.FSM;
using Paris.Engine.Scene;
using Paris.Engine.Physic;
using Paris.Damage;

namespace Paris.Game.Actor
{
    public class FlyingRusher : Enemy
    {
        /// <summary>
        /// New state IDs for this enemy. They start at 5 so they come after the base class's
        /// states, and AddStates registers the handlers in this same order, so keep the two lists
        /// matched. Custom equals Count and gives a subclass its first free ID.
        /// </summary>
        protected enum FlyingRusherStates
        {
            Turn = 5,
            PreCharge,
            Charge,
            PreRecoil,
            Recoil,
            Dazed,
            PostDazed,
            Count,
            Custom = Count
        }

        /// <summary>
        /// The ID of the base class's Idle state. Turn, PostDazed and Reset all return to it.
        /// </summary>
        private const byte IdleState = 0;

        /// <summary>
        /// Counts down to the next charge, and only while Idle has a target.
        /// </summary>
        private float attackTimer;
        private float turnTimer;
        private float smokeTimer;
        /// <summary>
        /// Grows by one per smoke puff. Its value mod 3 staggers the puffs vertically.
        /// </summary>
        private int smokeIndex;

        private PathDirections attackDirection;
        /// <summary>
        /// The direction of the last charge. Idle and PreCharge use it to avoid charging the same
        /// way twice in a row.
        /// </summary>
        private PathDirections previousDirection;
        /// <summary>
        /// Counts how many charges in a row went the opposite way from the one before. PreCharge
        /// uses it to break a back-and-forth loop.
        /// </summary>
        private int oppositeCount;
        /// <summary>
        /// The horizontal facing chosen for the current charge. It sets the sign of the charge and
        /// recoil speeds and the flips used for vertical charges.
        /// </summary>
        private bool attackWasFacingRight;

        /// <summary>
        /// A reusable ray for PreCharge's obstacle probes. Reset creates it once.
        /// </summary>
        private RayCastInfo ray;

        /// <summary>
        /// Default tuning values for spawn parameters. TurnDelay has no default, so it starts at 0,
        /// and Idle then turns on the first update where the sprite faces the wrong way.
        /// </summary>
        public FlyingRusher()
        {
            ChargeAccel = 600.0f;
            ChargeSpeed = 350.0f;
            ChargeDelay = 0.3f;
            InitialDelay = 0.3f;
            RecoilSpeed = 50.0f;
            RecoilDecel = 20.0f;
            DazeDuration = 1.5f;
            ChargeSmokeOffset = new Vector2(-18.0f, -5.0f);
            ChargeSmokeInterval = 0.01f;
            PreRecoilSmokeOffset = new Vector2(-20.0f, 4.0f);
            PreRecoilSmokeInterval = 0.10f;
            // A 2000 by 2000 box centred on the enemy, from -1000 to +1000 on each axis.
            ViewDistance = new Rectangle(-1000, -1000, 2000, 2000);
        }

        public override bool FacePlayerOnStart
        {
            get { return true; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("Time before turning to face the player.")]
        public float TurnDelay { get; set; }

        [Category("Class"), Description("The time to wait before charging at the player when they're in attack range.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        public float ChargeDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("Delay before the first attack.")]
        public float InitialDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("The speed to charge at the player when they're within horizontal line-of-sight.")]
        public float ChargeSpeed { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("The rate to increase speed to ChargeSpeed when charging.")]
        public float ChargeAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("The speed to bounce off walls during the short recoil duration.")]
        public float RecoilSpeed { get; set; }

        [Category("Class"), Description("The rate to decrease speed to 0 when recoiling.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        public float RecoilDecel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("Amount of time the rusher is dazed after hitting a wall.")]
        public float DazeDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("Offset of smoke particles relative to the sprite.")]
        public Vector2 ChargeSmokeOffset { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("Amount of time between each smoke particle.")]
        public float ChargeSmokeInterval { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        [Category("Class"), Description("Offset of smoke particles relative to the sprite.")]
        public Vector2 PreRecoilSmokeOffset { get; set; }

        [Category("Class"), Description("Amount of time between each smoke particle.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.SpawnParameter)]
        public float PreRecoilSmokeInterval { get; set; }

        protected override bool FallOnDeath
        {
            get { return false; }
        }

        protected override float SpreadForDebrisFX
        {
            // Debris from this enemy spreads through a full circle.
            get { return MathHelper.TwoPi; }
        }

        /// <summary>
        /// The smoke offset for the current state, turned for a vertical charge. Charge uses
        /// ChargeSmokeOffset and PreRecoil uses PreRecoilSmokeOffset; any other state gives zero.
        /// Up maps (x,y) to (y,-x), so the default (-18,-5) becomes (-5,18); Down maps it to (y,x),
        /// giving (-5,-18).
        /// </summary>
        private Vector3 RotatedSmokeOffset
        {
            get
            {
                Vector3 offset = Vector3.Zero;
                switch (fsm.CurrentState)
                {
                    case (byte)FlyingRusherStates.Charge:
                        offset = ChargeSmokeOffset.ToVector3();
                        break;

                    case (byte)FlyingRusherStates.PreRecoil:
                        offset = PreRecoilSmokeOffset.ToVector3();
                        break;

                    default:
                        break;
                }
                switch (attackDirection)
                {
                    case PathDirections.Up:
                        return new Vector3(offset.Y, -offset.X, 0.0f);

                    case PathDirections.Down:
                        return new Vector3(offset.Y, offset.X, 0.0f);

                    case PathDirections.None:
                    case PathDirections.Right:
                    case PathDirections.Left:
                        return offset;

                    default:
                        return Vector3.Zero;
                }
            }
        }

        /// <summary>
        /// Registers the seven new states after the base ones, in the order of FlyingRusherStates.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateTurn));
            fsm.AddState(new FSM.State(StatePreCharge));
            fsm.AddState(new FSM.State(StateCharge));
            fsm.AddState(new FSM.State(StatePreRecoil));
            fsm.AddState(new FSM.State(StateRecoil));
            fsm.AddState(new FSM.State(StateDazed));
            fsm.AddState(new FSM.State(StatePostDazed));
        }

        public override void Init()
        {
            base.Init();

            UpdateViewZone(ViewDistance);
            // Sets up 10 smoke-trail effects ahead of time for HandleSmoke to spawn.
            GameFX.AllocateFX(GameFX.Types.SmokeTrail, 10);
        }

        public override void Reset()
        {
            base.Reset();

            if (BodyComponent != null)
            {
                // Zero MaxSpeed keeps the body still until Charge gives it a limit.
                BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                BodyComponent.Displacement.Speed = Vector3.Zero;
                BodyComponent.LinkIgnore = true;
            }

            turnTimer = 0.0f;
            smokeTimer = 0.0f;
            smokeIndex = 0;
            // The first attack waits InitialDelay. Later attacks wait ChargeDelay, which Idle sets
            // when it starts a charge or has no target.
            attackTimer = InitialDelay;
            previousDirection = PathDirections.None;

            StopZoneDamage();
            // Replaces the base attack damage info with body damage from this enemy.
            attackBoxDmgInfo = new DamageInfo(this, BodyRawDamage)
            {
                DamageID = int.MinValue
            };

            // The ray is built once and reused across resets. Later resets only change its start,
            // end and test mask.
            if (ray == null)
            {
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero,
                    DirectionTests.All,
                    PlayfieldMask.Geometry | PlayfieldMask.SurfaceRail | PlayfieldMask.LooseObject | PlayfieldMask.Mask3,
                    CollisionMask.Player);
                ray.IgnoreFallThru = true;
            }

            // Reset always ends in Idle, with the state of any earlier charge cleared by the lines
            // above.
            fsm.SetState(IdleState);
        }

        /// <summary>
        /// An empty override, so base-class calls to start zone damage do nothing for this enemy.
        /// </summary>
        protected override void StartZoneDamage()
        { }

        /// <summary>
        /// A hit whose DamageID was already processed is ignored. While charging or in PreRecoil,
        /// hits are deflected off the vulnerability box and do no damage, which returns false. In
        /// every other state the base class handles the hit.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if (HitAlreadyProcessed(dmg.DamageID))
                return false;

            switch (fsm.CurrentState)
            {
                case (byte)FlyingRusherStates.Charge:
                case (byte)FlyingRusherStates.PreRecoil:
                    DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
                    return false;

                default:
                    return base.DoDamage(hurtFrom, dmg);
            }
        }

        /// <summary>
        /// Spawns at most one smoke puff per call, once smokeTimer reaches the interval. The timer
        /// resets to 0 rather than carrying over the extra time, so an interval shorter than a
        /// frame still gives only one puff per update. The offset and both speeds are mirrored for
        /// facing.
        /// </summary>
        private void HandleSmoke(float deltaTime, Vector3 speed, Vector3 maxSpeed, Vector3 offset, float interval)
        {
            smokeTimer += deltaTime;
            if (smokeTimer >= interval)
            {
                smokeTimer = 0.0f;
                offset = Position + offset.InvertFacing(IsFacingRight);
                // (smokeIndex % 3) - 1 cycles through -1, 0 and 1, so puffs are placed 3 units up,
                // level, then 3 units down in turn.
                offset.Y += ((smokeIndex % 3) - 1) * 3.0f;
                GameFX smoke = GameFX.Spawn(GameFX.Types.SmokeTrail, offset);
                smoke.Animator.CurrentAnimation = ParisMath.GetRandom(0, 3);
                smoke.Throw(speed.InvertFacing(IsFacingRight), maxSpeed.InvertFacing(IsFacingRight));
                // Every puff gets the same fixed acceleration, whatever the state or direction.
                smoke.BodyComponent.Displacement.Acceleration = new Vector3(200.0f, 180.0f, 0.0f);
                smokeIndex++;
            }
        }

        /// <summary>
        /// Turns the sprite and collision box to match the charge axis. Horizontal or None clears
        /// the rotation and restores the normal box. Up and Down rotate the sprite by a quarter
        /// turn, one way each, and use a 90-degree rotated box so collisions follow the turned
        /// sprite.
        /// </summary>
        private void SetAttackDirection(PathDirections attackDirection)
        {
            this.attackDirection = attackDirection;

            switch (attackDirection)
            {
                case PathDirections.None:
                case PathDirections.Right:
                case PathDirections.Left:
                    Animator.Rotation = 0.0f;
                    Animator.VerticalFlipped = false;
                    BodyComponent.CollisionRect = CollisionBox;
                    break;

                case PathDirections.Up:
                    Animator.Rotation = MathHelper.PiOver2;
                    Animator.HorizontalFlipped = true;
                    // For vertical charges the vertical flip, not the horizontal one, carries the
                    // facing chosen in PreCharge.
                    Animator.VerticalFlipped = attackWasFacingRight;
                    BodyComponent.CollisionRect = CollisionBox.Rotate90D();
                    break;

                case PathDirections.Down:
                    Animator.Rotation = -MathHelper.PiOver2;
                    Animator.HorizontalFlipped = true;
                    Animator.VerticalFlipped = attackWasFacingRight;
                    BodyComponent.CollisionRect = CollisionBox.Rotate90D();
                    break;
            }
        }

        /// <summary>
        /// Maps a motion vector built along X onto the attack axis. For ChargeSpeed 350 facing
        /// right, the input (350,0) becomes (0,-350) for Up; facing left, the input (-350,0) also
        /// becomes (0,-350), because the facing sign cancels. So Up always moves toward -Y and Down
        /// toward +Y.
        /// </summary>
        private Vector3 ApplyRotatedMotion(Vector3 displacement)
        {
            switch (attackDirection)
            {
                case PathDirections.None:
                case PathDirections.Right:
                case PathDirections.Left:
                    return displacement;

                case PathDirections.Up:
                    return new Vector3(displacement.Y, attackWasFacingRight ? -displacement.X : displacement.X, 0.0f);

                case PathDirections.Down:
                    return new Vector3(displacement.Y, attackWasFacingRight ? displacement.X : -displacement.X, 0.0f);

                default:
                    return displacement;
            }
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            // Holds whether the target is on the right. After the check below, it holds the side
            // Idle wants to face.
            bool pathToTargetBlocked;
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    turnTimer = 0.0f;
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherIdle;
                    SetAttackDirection(PathDirections.None);
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;

                case FSM.StateStep.Update:
                    // While a target exists, Idle turns to face it after TurnDelay and counts down
                    // to the next charge. Without a target, both timers reset and the last charge
                    // direction is forgotten.
                    if (UpdateTarget(true))
                    {
                        pathToTargetBlocked = IsTargetOnRight();
                        // If the target's side matches the last charge direction, face the other
                        // way. For example, after a Right charge with the target still on the
                        // right, the rusher faces left.
                        if ((PathDirections)(pathToTargetBlocked ? PathDirections.Right : PathDirections.Left) == previousDirection)
                        {
                            pathToTargetBlocked = !pathToTargetBlocked;
                        }

                        // HorizontalFlipped means facing left, matching the other states where it
                        // is set to !attackWasFacingRight. Equality here means the sprite faces
                        // the wrong side, so the turn timer runs.
                        if (Animator.HorizontalFlipped == pathToTargetBlocked)
                        {
                            turnTimer += deltaTime;
                            if (turnTimer >= TurnDelay)
                            {
                                Animator.HorizontalFlipped = !pathToTargetBlocked;
                                turnTimer = 0.0f;
                            }
                        }
                        else
                        {
                            turnTimer = 0.0f;
                        }

                        attackTimer -= deltaTime;
                        if (attackTimer <= 0.0f)
                        {
                            // ChargeDelay is set before leaving, so the next time in Idle waits
                            // ChargeDelay and not InitialDelay.
                            attackTimer = ChargeDelay;
                            fsm.ChangeState((byte)FlyingRusherStates.PreCharge);
                        }
                    }
                    else
                    {
                        attackTimer = ChargeDelay;
                        turnTimer = 0.0f;
                        previousDirection = PathDirections.None;
                    }
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Init)
            {
                SetAttackDirection(PathDirections.None);
                // Stops all motion and hides the sprite. An explosion effect is shown in its
                // place.
                BodyComponent.Displacement.Speed =
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.Off;
                Animator.Visible = false;

                GameFX.Spawn(GameFX.Types.Explosion, Position);
            }
        }

        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    SetAttackDirection(PathDirections.None);
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherTurn;
                    break;

                case FSM.StateStep.Update:
                    // The sprite is flipped only after the turn animation ends, and then the state
                    // goes back to Idle.
                    if (Animator.Finished)
                    {
                        Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                        fsm.ChangeState(IdleState);
                    }
                    break;
            }
        }

        public void StatePreCharge(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Picks the axis with the larger distance to the player. For example, with the
                    // player 100 units right and 40 units below, distX 100 > distY 40 selects
                    // walkF, which is Right.
                    Player player = GetTargetPlayer();
                    PathDirections walkF = player.Position.X < Position.X ? PathDirections.Left : PathDirections.Right;
                    PathDirections walkV = player.Position.Y < Position.Y ? PathDirections.Up : PathDirections.Down;
                    float distX = Math.Abs(player.Position.X - Position.X);
                    float distY = Math.Abs(player.Position.Y - Position.Y);
                    bool pickHorizontal = distX > distY;
                    PathDirections newDir = pickHorizontal ? walkF : walkV;
                    // Repeating the last direction is not allowed, so it is swapped for the
                    // opposite of the same axis's choice.
                    if (newDir == previousDirection)
                    {
                        newDir = newDir == walkF ? walkF.GetOpposite() : walkV.GetOpposite();
                    }
                    // After two reversals in a row, a third reversal is changed to the other axis,
                    // which breaks a left-right or up-down loop.
                    if (newDir == previousDirection.GetOpposite())
                    {
                        if (oppositeCount >= 2)
                        {
                            newDir = newDir == PathDirections.Left || newDir == PathDirections.Right ? walkV : walkF;
                        }
                    }

                    PathDirections probedDir = newDir;

                    // Probes 32 units ahead in the chosen direction. The test mask checks only the
                    // sides on that direction's axis.
                    Vector2 testPoint = Position2D + newDir.ToVector2() * 32.0f;
                    ray.Start = Position2D;
                    ray.End = testPoint;
                    ray.TestMask = (newDir.GetX() != 0 ? DirectionTests.Left | DirectionTests.Right : DirectionTests.None)
                                 | (newDir.GetY() != 0 ? DirectionTests.Up | DirectionTests.Down : DirectionTests.None);
                    Vector2 end;
                    if (Scene2d.Active.CollisionManager.RayCast(ray, out end))
                    {
                        // A blocker counts only if it is closer than the player. A wall beyond the
                        // player does not change the choice.
                        if ((end - Position2D).LengthSquared() < (player.Position - Position).LengthSquared())
                        {
                            // When the probed direction is walkF, the first fallback is walkV;
                            // otherwise it is walkF. Each fallback takes its opposite if it equals
                            // previousDirection.
                            if (probedDir == walkF)
                            {
                                newDir = previousDirection != walkV ? walkV : walkV.GetOpposite();
                            }
                            else
                            {
                                newDir = previousDirection != walkF ? walkF : walkF.GetOpposite();
                            }

                            ray.End = Position2D + newDir.ToVector2() * 32.0f;
                            ray.TestMask = (newDir.GetX() != 0 ? DirectionTests.Left | DirectionTests.Right : DirectionTests.None)
                                         | (newDir.GetY() != 0 ? DirectionTests.Up | DirectionTests.Down : DirectionTests.None);
                            // If the fallback is also blocked, a second choice is made from
                            // probedDir. walkV is picked when probedDir was walkV, and walkF
                            // otherwise, with the same check against previousDirection.
                            if (Scene2d.Active.CollisionManager.RayCast(ray, out end))
                            {
                                if (probedDir == walkV)
                                {
                                    newDir = previousDirection != walkV ? walkV : walkV.GetOpposite();
                                }
                                else
                                {
                                    newDir = previousDirection != walkF ? walkF : walkF.GetOpposite();
                                }
                            }
                        }
                    }

                    // Only a direct reversal adds to the count. Any other direction resets it, so
                    // oppositeCount tracks reversals in a row.
                    if (newDir == previousDirection.GetOpposite())
                    {
                        oppositeCount++;
                    }
                    else
                    {
                        oppositeCount = 0;
                    }

                    // A horizontal charge faces the way it moves. A vertical charge keeps facing
                    // the target's side, which sets how the sprite is flipped while rotated.
                    if (newDir == PathDirections.Left || newDir == PathDirections.Right)
                    {
                        attackWasFacingRight = newDir == PathDirections.Right;
                    }
                    else
                    {
                        attackWasFacingRight = IsTargetOnRight();
                    }

                    Animator.HorizontalFlipped = !attackWasFacingRight;

                    attackDirection = newDir;
                    // This is stored before the charge starts, so the next PreCharge and Idle see
                    // this direction as the last one.
                    previousDirection = attackDirection;
                    switch (attackDirection)
                    {
                        case PathDirections.Up:
                            Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherPreChargesUp;
                            break;
                        case PathDirections.Down:
                            Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherPreCharges;
                            break;
                        default:
                            Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherPreCharges;
                            break;
                    }
                    AudioManager.Singleton.PlaySound((int)Data.SndID.SP_FlyingRusherprerush);
                    break;

                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        // The charge starts only after the pre-charge animation ends.
                        fsm.ChangeState((byte)FlyingRusherStates.Charge);
                    }
                    break;
            }
        }

        public void StateCharge(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherCharges;
                    SetAttackDirection(attackDirection);
                    // The body starts from rest and speeds up by ChargeAccel until it reaches the
                    // rotated ChargeSpeed limit.
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.MaxSpeed = ApplyRotatedMotion(new Vector3(ChargeSpeed * (!attackWasFacingRight ? -1.0f : 1.0f), 0.0f, 0.0f));
                    BodyComponent.Displacement.Acceleration = ApplyRotatedMotion(new Vector3(ChargeAccel, ChargeAccel, 0.0f));
                    BodyComponent.FallThru = true;
                    AudioManager.Singleton.PlaySound((int)Data.SndID.SP_FlyingRusherrush);
                    smokeTimer = 0.0f;
                    break;

                case FSM.StateStep.Update:
                    HandleSmoke(deltaTime, Vector3.Zero, Vector3.Zero, RotatedSmokeOffset, ChargeSmokeInterval);

                    // FallThru is set again on every update as well as in Init.
                    BodyComponent.FallThru = true;
                    // Any contact with playfield geometry ends the charge. There is no distance or
                    // time limit.
                    if (BodyComponent.CollidingWithPlayfield)
                    {
                        fsm.ChangeState((byte)FlyingRusherStates.PreRecoil);
                    }
                    break;
            }
        }

        public void StatePreRecoil(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Hit the end of our charge, stop and shake the screen!
                    BodyComponent.Displacement.Speed =
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800.0f, new Vector2(10.0f, 10.0f), 0.3f);
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherBumps01Hit;
                    AudioManager.Singleton.PlaySound((int)Data.SndID.EnemySmashWall);
                    break;

                case FSM.StateStep.Update:
                    // Puffs thrown during the impact get a randomised throw speed and a maximum
                    // speed whose vertical sign is random.
                    BodyComponent.FallThru = true;                    
                    HandleSmoke(deltaTime, new Vector3(-85.0f + (ParisMath.GetRandom() < 0.5 ? -1.0f : 1.0f) + (float)ParisMath.GetRandom() * 35.0f,
                            (ParisMath.GetRandom() < 0.5 ? -1.0f : 1.0f) + (float)ParisMath.GetRandom() * 40.0f, 0.0f),
                        new Vector3(15.0f, (ParisMath.GetRandom() < 0.5 ? -1.0f : 1.0f) * 25.0f, 0.0f),
                        RotatedSmokeOffset, PreRecoilSmokeInterval);
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)FlyingRusherStates.Recoil);
                    }
                    break;
            }
        }

        public void StateRecoil(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Starts moving opposite to the charge. Facing right with RecoilSpeed 50 gives
                    // (-50,0) horizontally, which maps to (0,50) for an Up charge. MaxSpeed is
                    // zero and RecoilDecel is the acceleration, so the body slows down.
                    BodyComponent.Displacement.Speed = ApplyRotatedMotion(new Vector3(RecoilSpeed * -(!attackWasFacingRight ? -1.0f : 1.0f), 0.0f, 0.0f));
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    BodyComponent.Displacement.Acceleration = ApplyRotatedMotion(new Vector3(RecoilDecel, RecoilDecel, 0.0f));
                    BodyComponent.FallThru = true;
                    // The recoil animation is picked by the charge direction: an Up charge plays
                    // the down-recoil animation, and a Down charge plays the up-recoil one.
                    switch (attackDirection)
                    {
                        case PathDirections.Up:
                            Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherBumpsDownRecoil;
                            break;
                        case PathDirections.Down:
                            Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherBumpsUpRecoil;
                            break;
                        default:
                            Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherBumps02Recoil;
                            break;
                    }
                    break;

                case FSM.StateStep.Update:
                    BodyComponent.FallThru = true;
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)FlyingRusherStates.Dazed);
                    }
                    break;
            }
        }

        public void StateDazed(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // All motion stops and the sprite goes back upright, facing the charge's
                    // horizontal side.
                    BodyComponent.Displacement.Acceleration =
                        BodyComponent.Displacement.Speed =
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherStunnedLoop;
                    SetAttackDirection(PathDirections.None);
                    Animator.HorizontalFlipped = !attackWasFacingRight;
                    // localTimer is a shared field, so it must be reset here before it is used to
                    // time the daze.
                    localTimer = 0.0f;
                    break;

                case FSM.StateStep.Update:
                    localTimer += deltaTime;
                    // With the default DazeDuration of 1.5, the rusher stays dazed for 1.5 seconds
                    // of updates.
                    if (localTimer >= DazeDuration)
                    {
                        fsm.ChangeState((byte)FlyingRusherStates.PostDazed);
                    }
                    break;
            }
        }

        public void StatePostDazed(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingrusher01AnimList.FlyingrusherStunnedEnd;
                    break;

                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        fsm.ChangeState(IdleState);
                    }
                    break;

                case FSM.StateStep.Late:
                    break;

                case FSM.StateStep.End:
                    // Facing is restored when the state is left, so Idle starts facing the side of
                    // the last charge.
                    Animator.HorizontalFlipped = !attackWasFacingRight;
                    break;
            }
        }
    }
}
