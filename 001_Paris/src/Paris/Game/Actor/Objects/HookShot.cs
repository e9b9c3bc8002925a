/*
 * Runs a player's grappling hook. Start casts rays from the owner's body center to choose a
 * direction and landing point, places the hook there and enables its rigid body. A wall hit
 * latches at once; other objects latch later when ProcessMessage calls ConnectHook. Tick times the
 * shot and, while the hook is unlatched, deflects it on a playfield hit or sends it back after 0.1
 * s. PostTick bends the rope, runs the return-and-hide sequence through shared timers, flash
 * counters and the sparkle effect, and keeps an attached hook on its target. Owner must be set
 * before Start, PostTick and Render, since they dereference it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System.Helper;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;

namespace Paris.Game.Actor.Objects
{
    public class HookShot : AnimatedGameObject, IObjectWithBodyComponent, IDeflectable
    {
        /// <summary>
        /// Seconds per entry of the swing table. PostTick divides swingTimer by this, so the four
        /// entries cover the first 0.08 s of a freeze and the intensity is 0 after that.
        /// </summary>
        private const float SWING_EFFECT_SPEED = 0.02f;
        /// <summary>
        /// Signed rope bend strengths, one per swing frame. The sign change makes the rope bow one
        /// way and then back. PostTick multiplies each value by ropeCurveIntensityFactor.
        /// </summary>
        private static readonly float[] SWING_EFFECT_INTESITY = new float[] {1.5f, 0.8f, -0.6f, -0.3f};

        /// <summary>
        /// One hook-head animation per 45° sector. The Rotation setter indexes this table, and
        /// PostTick steps through it to spin the head while the hook returns.
        /// </summary>
        private static readonly AnimationData.HooksAnimList[] ROTATIONS = new AnimationData.HooksAnimList[]
        {
            AnimationData.HooksAnimList.AnchorDegree000,
            AnimationData.HooksAnimList.AnchorDegree045,
            AnimationData.HooksAnimList.AnchorDegree090,
            AnimationData.HooksAnimList.AnchorDegree135,
            AnimationData.HooksAnimList.AnchorDegree180,
            AnimationData.HooksAnimList.AnchorDegree225,
            AnimationData.HooksAnimList.AnchorDegree270,
            AnimationData.HooksAnimList.AnchorDegree315
        };

        /// <summary>
        /// Set by Deflect and cleared by Start and Reset. It lowers the return acceleration,
        /// shortens the disappear flash and suppresses the sparkle.
        /// </summary>
        private bool deflected;

        private float speed = 1f;
        private RigidBody body;
        /// <summary>
        /// Offset from Owner.Position where the rope starts. StartPos sets it; PostTick, Render and
        /// a missed Start read it.
        /// </summary>
        private Vector3 linkPos = Vector3.Zero;
        /// <summary>
        /// Seconds since Start. It is zero only on the first Tick after Start or Reset, which
        /// queues a 3-frame flash. Tick's 0.1 s miss timeout compares against it.
        /// </summary>
        private float hookDuration;

        /// <summary>
        /// Hook position captured in Tick before base.Tick runs.
        /// </summary>
        private Vector2 previousPos = Vector2.Zero;
        /// <summary>
        /// Rope drawn from the owner's link point to the hook. PostTick reshapes it every frame
        /// with ApplyCurve.
        /// </summary>
        private Rope rope = new Rope(20);

        /// <summary>
        /// Unit direction of the current shot. It offsets the rope anchor, the attach point, the
        /// collision probe and the deflection effect.
        /// </summary>
        private Vector3 shotDir = Vector3.Zero;

        /// <summary>
        /// A 4×4 box centered on the hook. Start offsets it along shotDir to build the body's
        /// collision rect.
        /// </summary>
        private Rectangle baseCollisionRect = Rectangle.Empty;

        private bool freeze;
        private bool connectedHit;
        private bool shouldPullTarget;

        /// <summary>
        /// Cooldown in seconds. Reset, StopHook and OnSuspendScene set it to 0.25 and Tick counts
        /// it down. Ready requires it to be at or below zero.
        /// </summary>
        private float delayUseHook;

        /// <summary>
        /// Object the hook is connected to through ConnectHook. While it is set, PostTick moves the
        /// hook to that object's hook point every frame.
        /// </summary>
        private GameObject2d objectTarget;
        private RigidBody objectTargetBody;
        
        /// <summary>
        /// Frame counters that Render uses up, one per call while the sprite is visible. The white
        /// flash is drawn first, then the disappear flash.
        /// </summary>
        private int showWhiteFlash;
        private int showDisappearFlash;

        /// <summary>
        /// Seconds spent frozen. It drives both the swing table and the rope color mix.
        /// </summary>
        private float swingTimer;

        /// <summary>
        /// Countdown after a stop. When it reaches zero, PostTick queues the flashes.
        /// </summary>
        private float hideTimer;
        /// <summary>
        /// True from StopHook until the hide sequence ends. It gates PostTick's return block and
        /// makes StopHook, WarpToPlayer and ReturnToPlayer no-ops while set.
        /// </summary>
        private bool hiding;

        private float rotationTimer;
        private float rotation;
        private bool rotateWhileReturning;
        /// <summary>
        /// Speed of the spinning return. It starts at 200 or 300 and grows by 600 or 200 each
        /// second in PostTick.
        /// </summary>
        private float returnSpeed;
        private float deflectAngle;

        /// <summary>
        /// Uses this hook's animation set. It shows a disappear sparkle at the hook tip after a
        /// plain warp back.
        /// </summary>
        private AnimatedObject2d sparkleEffect = new AnimatedObject2d();

        /// <summary>
        /// Either 1 or -1. Each Start flips it, so consecutive shots bow the rope in opposite
        /// directions.
        /// </summary>
        private int ropeCurveIntensityFactor = 1;

        /// <summary>
        /// One ray object reused for every cast. Reset creates it once, and CastHook rewrites its
        /// endpoints and mask.
        /// </summary>
        private RayCastInfo ray;

        private bool playedMissSound;

        /// <summary>
        /// Moving the hook also moves its rigid body. The null check covers the time before Init
        /// creates the body.
        /// </summary>
        public override Vector3 Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;

                if (body != null)
                {
                    body.Position = Position;
                }
            }
        }

        public RigidBody BodyComponent
        {
            get { return body; }
        }

        public Player Owner { get; set; }

        /// <summary>
        /// Speed from the grapple being used.
        /// </summary>
        public float Speed
        {
            get { return speed; }
        }

        public Vector3 ShotDir
        {
            get { return shotDir; }
        }

        /// <summary>
        /// True if the grapple has latched onto a BodyComponent
        /// </summary>
        public bool LatchedOn
        {
            // Needs the body to be enabled as well. StopHook disables the body but leaves
            // connectedHit set, and this check is what ends the latch.
            get { return body.Enabled && connectedHit; }
        }

        public bool ShouldPullTarget
        {
            get { return LatchedOn && shouldPullTarget; }
        }

        /// <summary>
        /// Also switches body displacement, so a frozen hook stays where it is.
        /// </summary>
        public bool Freeze
        {
            get { return freeze; }
            set
            {
                freeze = value;
                body.Displacement.Enabled = !value;
            }
        }

        public float MaxLength
        {
            // Base reach of 78 plus HookRange percent of 78, floored. HookRange 50 gives 78 + 39 =
            // 117, and HookRange 25 gives 78 + floor(19.5) = 97.
            get { return 78 + (float) Math.Floor(78 * ((int) Owner.Status.Stats.HookRange) / 100.0f); }
        }

        public override Vector3 AnimationOffset
        {
            // While spinning back, the sprite is offset 8 units opposite its snapped heading.
            // Otherwise it follows the owner's arm offset.
            get
            {
                if (rotateWhileReturning)
                {
                    return ParisMath.Vector3FromAngle(ParisMath.SnapAngleToEighthTau(Rotation))*-8f;
                }
                return Owner == null ? Vector3.Zero : ParisMath.ToVector3(Owner.ArmAnimationOffset);
            }
        }

        public bool Ready
        {
            // The hook can fire when it is idle or latched and the cooldown has run out.
            get { return (!body.Enabled || connectedHit) && delayUseHook <= 0.0f; }
        }

        public float Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                // Maps the angle to one of eight 45° sectors, rounding to the nearest. Adding π/2
                // makes angle −π/2 land on index 0, so (−π/2 + π/2)·8/2π + 0.5 = 0.5 → 0. Angle 0
                // gives 2 + 0.5 → 2. The final %8 folds the rounding of the last half sector back
                // to 0. Adding 2π before a second remainder keeps the value non-negative for
                // angles below −π/2.
                int index = (int) ((((rotation + Math.PI/2.0f)%(2*Math.PI) + 2*Math.PI)%(2*Math.PI))*8.0/(2*Math.PI) + 0.5f)%8;

                // The animator is reset every time an angle is assigned, even when the sector
                // stays the same.
                Animator.Reset();
                Animator.CurrentAnimation = (int) ROTATIONS[index];
            }
        }

        public GameObject2d GameObjectTarget
        {
            // Returns null once the body is disabled, whatever the field holds.
            get { return body.Enabled ? objectTarget : null; }
        }

        public RigidBody GameObjectTargetBody
        {
            get { return body.Enabled ? objectTargetBody : null; }
        }

        public override bool FaceRightOnStart
        {
            get { return true; }
            set { }
        }

        public override void Init()
        {
            base.Init();

            // A 4×4 collision box centered on the hook's origin.
            baseCollisionRect = new Rectangle(-2, -2, 4, 4);

            body = new RigidBody(this, baseCollisionRect);
            // Sets which collision classes the hook tests against and which classes it counts as.
            body.CollideWith = CollisionMask.Climbable | CollisionMask.Destructible;
            body.CollisionType = CollisionMask.Projectile | CollisionMask.Attackable;

            rope.Init();

            sparkleEffect.AnimationSetPath = AnimationSet;
            sparkleEffect.Init();

            // Reserves five hit-solid effects for the spawn in Deflect.
            GameFX.AllocateFX(GameFX.Types.HitSolid, 5);
        }

        /// <summary>
        /// Returns every field to idle and hides the hook. Owner is cleared, so it must be assigned
        /// again before the next Start.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            body.Reset();
            body.Enabled = false;
            deflected = false;

            Owner = null;
            hookDuration = 0;
            linkPos = Vector3.Zero;
            previousPos = Vector2.Zero;
            shotDir = Vector3.Zero;

            freeze = false;
            connectedHit = false;
            shouldPullTarget = false;
            // A freshly reset hook is not Ready for a quarter second.
            delayUseHook = 0.25f;

            objectTarget = null;
            objectTargetBody = null;

            showWhiteFlash = 0;
            showDisappearFlash = 0;

            swingTimer = 0;

            hideTimer = 0f;
            hiding = false;

            rotationTimer = 0;
            rotation = 0;
            rotateWhileReturning = false;
            playedMissSound = false;

            Animator.Visible = false;
            Animator.HorizontalFlipped = false;

            rope.Reset();
            rope.Gravity = Vector3.Zero;

            sparkleEffect.Reset();
            sparkleEffect.Visible = false;

            // The ray survives later Resets, so it is allocated only once.
            if (ray == null)
            {
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero,
                    DirectionTests.None | DirectionTests.Right | DirectionTests.Left | DirectionTests.Up |
                    DirectionTests.Down,
                    PlayfieldMask.Destructible | PlayfieldMask.SemiPassable,
                    CollisionMask.Climbable | CollisionMask.Destructible);
            }
        }

        /// <summary>
        /// Clears the same state as StopHook, but hides the sprite immediately and leaves hiding
        /// false, so no return sequence resumes after the suspend.
        /// </summary>
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            body.Enabled = false;
            objectTarget = null;
            objectTargetBody = null;
            returnSpeed = 0f;
            rotationTimer = 0;
            Freeze = false;
            hideTimer = 0f;
            hiding = false;
            delayUseHook = 0.25f;
            rotateWhileReturning = false;

            Animator.Visible = false;

            rope.Reset();

            sparkleEffect.Reset();
            sparkleEffect.Visible = false;
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        /// <summary>
        /// The hiding guard makes repeated calls no-ops, so a return already under way keeps its
        /// timers and speed. Disabling the body ends LatchedOn and stops the rope being drawn.
        /// Callers set hideTimer themselves to schedule the flashes.
        /// </summary>
        private void StopHook()
        {
            if (hiding)
            {
                return;
            }

            hiding = true;

            body.Enabled = false;
            objectTarget = null;
            objectTargetBody = null;
            returnSpeed = 0f;
            rotationTimer = 0;
            Freeze = false;

            delayUseHook = 0.25f;

            rotateWhileReturning = false;
        }

        /// <summary>
        /// Clearing hiding after StopHook means PostTick's return block never runs. The sprite
        /// vanishes even if a return was already in progress.
        /// </summary>
        public void HideImmediately()
        {
            StopHook();
            Animator.Visible = false;

            sparkleEffect.Visible = false;

            hideTimer = 0f;
            hiding = false;
        }

        /// <summary>
        /// Stops without spinning. After 0.15 s a 4-frame white flash and a 6-frame disappear flash
        /// play, then the sparkle effect, and the hide sequence ends when the sparkle finishes.
        /// </summary>
        public void WarpToPlayer()
        {
            if (hiding)
            {
                return;
            }

            StopHook();
            hideTimer = 0.15f;
        }

        /// <summary>
        /// Sends the hook spinning toward the owner's body center at 200 units/s. PostTick adds 600
        /// units/s each second.
        /// </summary>
        public void ReturnToPlayer()
        {
            if (hiding)
            {
                return;
            }

            StopHook();
            rotateWhileReturning = true;
            hideTimer = 0.15f;
            returnSpeed = 200f;
        }

        public override void Tick(float deltaTime)
        {
            // The cooldown is counted down before anything else, so it runs even in frames where
            // the method returns early.
            if (delayUseHook > 0.0f)
            {
                delayUseHook -= deltaTime;
            }

            previousPos = Position2D;

            base.Tick(deltaTime);

            sparkleEffect.Tick(deltaTime);

            // True only on the first Tick of a shot, since hookDuration is positive afterwards.
            if (hookDuration <= 0f)
            {
                showDisappearFlash = 3;
            }

            hookDuration += deltaTime;

            // Applies only to an active hook that is neither latched nor frozen.
            if (body.Enabled && !connectedHit && !Freeze)
            {
                // Any playfield contact bounces the hook back as a wall deflection, and the rest
                // of the Tick is skipped.
                if (body.PlayfieldCollision.Length() > 0)
                {
                    DeflectFromWall();
                    return;
                }

                // Plays once per shot, because Start clears the flag.
                if (!playedMissSound)
                {
                    AudioManager.Singleton.PlaySound(156);
                    playedMissSound = true;
                }

                // An unlatched hook returns 0.1 s after firing. ReturnToPlayer disables the body,
                // so this block stops running afterwards.
                if (hookDuration >= 0.1f)
                {
                    ReturnToPlayer();
                }
            }
        }

        public override void PostTick(float deltaTime)
        {
            base.PostTick(deltaTime);

            // The rope's owner-side end is 8 units along the shot from the owner's link point.
            var shotStartPos = linkPos + Owner.Position + shotDir*8;
            var swingIntensity = 0f;

            if (Freeze)
            {
                swingTimer += deltaTime;

                // For example, swingTimer 0.05 gives frame 2, so the intensity is -0.6. From 0.08
                // s on, the index is past the table and the rope stays straight.
                var swingFrame = (int) (swingTimer/SWING_EFFECT_SPEED);
                if (swingFrame < SWING_EFFECT_INTESITY.Length)
                {
                    swingIntensity = SWING_EFFECT_INTESITY[swingFrame];   
                }
            }
            
            // With the body disabled, both ends are the anchor, which collapses the rope.
            rope.ApplyCurve(
                ParisMath.ToVector2(shotStartPos),
                body.Enabled ? ParisMath.ToVector2(Position) : ParisMath.ToVector2(shotStartPos),
                swingIntensity*ropeCurveIntensityFactor);


            #region Returning Hook

            // Runs only after StopHook (hiding set, body disabled). StopHook also unfreezes the
            // hook, so a stopped hook is never held here by Freeze.
            if (!body.Enabled && !Freeze && hiding)
            {
                if (rotateWhileReturning && Animator.Visible)
                {
                    // The Rotation setter selects the sector animation for the new angle. The next
                    // lines then move it one entry further, so the head turns one sector every
                    // frame.
                    Rotation = (Rotation + 34.906586f*deltaTime)%(MathHelper.TwoPi);
                    rotationTimer = 0f;

                    // IndexOf gives -1 if the current animation is not a rotation, and the clamp
                    // turns that into 0.
                    var headIndex = ParisMath.Clamp(Array.IndexOf(ROTATIONS, (AnimationData.HooksAnimList) Animator.CurrentAnimation), 0, ROTATIONS.Length - 1);
                    Animator.CurrentAnimation = (int) ROTATIONS[(headIndex + 1)%ROTATIONS.Length];
                    
                    Vector3 direction;
                    float acceleration;
                    
                    // Both branches aim at the center of the owner's body collision rect. A
                    // deflected hook accelerates at 200 instead of 600.
                    if (deflected)
                    {
                        var targetBodyRect = Owner.BodyComponent.GetCollisionAtWorldPos();
                        direction = Vector3.Normalize(ParisMath.ToVector3(targetBodyRect.Center) - Position);
                        acceleration = 200f;
                    }
                    else
                    {
                        direction = Vector3.Normalize(ParisMath.ToVector3(Owner.BodyComponent.GetCollisionAtWorldPos().Center) - Position);
                        acceleration = 600f;
                    }

                    // The hook moves at the current speed, and the speed grows afterwards. With
                    // returnSpeed 200 and a 1/60 s frame, it moves about 3.33 units and
                    // returnSpeed becomes 210.
                    Position += direction*returnSpeed*deltaTime;
                    returnSpeed += acceleration*deltaTime;
                }
                
                if (hideTimer > 0)
                {
                    hideTimer -= deltaTime;

                    rotationTimer += deltaTime;

                    // The flashes are queued when the countdown crosses zero: a 4-frame white
                    // flash, then a disappear flash of 3 frames if deflected, otherwise 6.
                    if (hideTimer <= 0)
                    {
                        showWhiteFlash = 4;
                        if (deflected)
                        {
                            showDisappearFlash = 3;                           
                        }
                        else if (rotateWhileReturning)
                        {
                            showDisappearFlash = 6;
                        }
                        else
                        {
                            showDisappearFlash = 6;
                        }
                    }
                }
                else if (showDisappearFlash <= 1 && !sparkleEffect.Visible &&
                         !rotateWhileReturning && !deflected)
                {
                    sparkleEffect.Reset();
                    sparkleEffect.Visible = true;
                    sparkleEffect.CurrentAnimation = (int) AnimationData.MiscAnimList.Disappear4;
                    sparkleEffect.SetPosition(Position +
                                              ((rotateWhileReturning
                                                  ? Vector3.Zero
                                                  : ParisMath.Vector3FromAngle(ParisMath.SnapAngleToEighthTau(Rotation)) *
                                                    8f)));
                }
                else if (showDisappearFlash <= 0 && (sparkleEffect.Visible || rotateWhileReturning || deflected) &&
                         Animator.Visible)
                {
                    Animator.Visible = false;
                }
                else if (sparkleEffect.Visible && sparkleEffect.Finished)
                {
                    Animator.Visible = false;
                    sparkleEffect.Visible = false;
                    hiding = false;
                }
            }

            #endregion

            if (objectTarget != null)
            {
                UpdateAttachedPosition(objectTarget, objectTargetBody);
            }
        }

        /// <summary>
        /// Picks the hook point that matches the given body's place in the target's body list,
        /// using 0 if the body is not in the list. The hook sits 14 units back from that point
        /// along shotDir. The parameter hides the body field.
        /// </summary>
        public void UpdateAttachedPosition(GameObject2d attachedObject, RigidBody body)
        {
            Vector3 shotCenter = Vector3.Zero;

            if (attachedObject is IObjectWithMultipleBodyComponents)
            {
                int idx = ((IObjectWithMultipleBodyComponents) attachedObject).BodyComponents.IndexOf(body);
                shotCenter = ParisMath.ToVector3(attachedObject.GetHookPoint(idx >= 0 ? idx : 0));
            }
            else
            {
                shotCenter = ParisMath.ToVector3(attachedObject.GetHookPoint(0));
            }

            Position = shotCenter - shotDir*14;
        }

        /// <summary>
        /// Sets the local starting position of the hook shot.
        /// </summary>
        /// <param name="startPos">Local starting position</param>
        public void StartPos(Vector3 startPos)
        {
            linkPos = startPos;
        }

        /// <summary>
        /// A null body means a tile hit. The probed tile lies one tile scale past the intersection,
        /// and it must be destructible-collidable but not passable. An owned body must be
        /// climbable, and a character must also be alive and a hook target. An ownerless body is
        /// accepted.
        /// </summary>
        public bool CheckIntersectionHookable(Vector3 testDir, Vector2 intersection, RigidBody intersectionBody)
        {
            if (intersectionBody == null)
            {
                var map = Scene2d.Active.Playfield.CollisionLayer;

                var target = map.ConvertCoordToTile(
                    intersection + ParisMath.ToVector2(testDir)*map.TileScale,
                    Vector2.Zero, false);

                Tile id = map.TileMap[(int) target.Y][(int) target.X];
                if (id.CollidableWithTile(PlayfieldMask.Passable) 
                    || !id.CollidableWithTile(PlayfieldMask.Destructible))
                {
                    return false;
                }
            }
            else if (intersectionBody.Owner != null)
            {
                var target = intersectionBody.Owner as Character;
                if ((intersectionBody.CollisionType & CollisionMask.Climbable) == 0 ||
                    (target != null && (target.HP == 0 || target.IsDead || target.IsDying || !target.IsHookTarget)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// First casts MaxLength + 30 straight ahead. If that hit is unhookable, rays fan out on
        /// alternating sides. As a last resort, a straight hit within MaxLength is returned even if
        /// unhookable, and Start rechecks hookability.
        /// </summary>
        public bool CastHook(Vector3 shotStartPos, Vector3 shotDir, out Vector3 correctedShotDir,
            out Vector2 intersection, out RigidBody intersectionBody)
        {
            Vector3 testShotDir = shotDir;
            correctedShotDir = shotDir;

            float length = MaxLength + 30;

            ray.Start = ParisMath.ToVector2(shotStartPos);
            ray.End = ParisMath.ToVector2(shotStartPos + testShotDir*length);
            // Enables every direction test bit.
            ray.TestMask = (DirectionTests) int.MaxValue;
            ray.TestStartContainedByBody = true;

            bool mainCastHit = false;
            Vector2 mainCastIntersection = ray.Start;
            RigidBody mainCastIntersectionBody = null;

            if (Scene2d.Active.CollisionManager.RayCast(ray, out mainCastIntersection, out mainCastIntersectionBody))
            {
                mainCastHit = true;
                if (CheckIntersectionHookable(testShotDir, mainCastIntersection, mainCastIntersectionBody))
                {
                    correctedShotDir = testShotDir;
                    intersection = mainCastIntersection;
                    intersectionBody = mainCastIntersectionBody;
                    return true;
                }
            }

            // The fan runs 16 steps, or 12 if the straight ray hit something unhookable.
            int iterations = 16;

            if (mainCastHit)
            {
                iterations = 12;
            }
            
            var mainCastDiff = mainCastIntersection - ray.Start;
            var mainCastLength = mainCastDiff.Length();

            for (int i = 0; i < iterations; ++i)
            {
                var side = -1;
                do
                {
                    // Step i tries -i·0.034906585 and then +i·0.034906585 radians from the
                    // original angle. Step 0 repeats the straight cast twice. Fan rays keep the
                    // full MaxLength + 30 length.
                    testShotDir = ParisMath.Vector3FromAngle(ParisMath.Angle(shotDir) + (side*0.034906585f*i));
                    ray.End = ParisMath.ToVector2(shotStartPos + testShotDir*length);

                    if (Scene2d.Active.CollisionManager.RayCast(ray, out intersection, out intersectionBody))
                    {
                        if (CheckIntersectionHookable(testShotDir, intersection, intersectionBody))
                        {
                            correctedShotDir = testShotDir;
                            return true;
                        }
                    }
                    side *= -1;
                } while (side != -1);
            }

            correctedShotDir = shotDir;

            if (mainCastHit && mainCastLength <= MaxLength)
            {
                intersection = mainCastIntersection;
                intersectionBody = mainCastIntersectionBody;
                return true;    
            }

            intersection = Vector2.Zero;
            intersectionBody = null;
            return false;
        }

        /// <summary>
        /// Clears per-shot state, casts from the owner's body center and decides whether to latch.
        /// Then it places the hook at the target, arms the body and notifies any body that was hit.
        /// </summary>
        public void Start(Vector2 dir)
        {
            playedMissSound = false;

            objectTarget = null;
            objectTargetBody = null;
            connectedHit = false;
            shouldPullTarget = false;
            hookDuration = 0;

            Freeze = false;
            rotateWhileReturning = false;
            sparkleEffect.Visible = false;

            var shotCenter = ParisMath.ToVector3(Owner.BodyComponent.GetCollisionAtWorldPos().Center);
            shotDir = Vector3.Normalize(ParisMath.ToVector3(dir));
            ropeCurveIntensityFactor *= -1;

            Vector2 target = Vector2.Zero;

            Vector3 correctedShotDir = shotDir;
            RigidBody rigidBody = null;

            bool hitBody = false;
            bool latched = false;

            if (CastHook(shotCenter, shotDir, out correctedShotDir, out target, out rigidBody))
            {
                
                dir = ParisMath.ToVector2(correctedShotDir);
                shotDir = correctedShotDir;
                
                hitBody = rigidBody != null;
                latched = CheckIntersectionHookable(correctedShotDir, target, rigidBody);

                // A target at least one tile away is pulled back one tile along the direction.
                // With TileScale 16, a point 40 units away ends up 24 away.
                if ((ParisMath.ToVector3(target) - shotCenter).Length() >= Scene2d.Active.Playfield.CollisionLayer.TileScale)
                {
                    target -= (float) Scene2d.Active.Playfield.CollisionLayer.TileScale*ParisMath.ToVector2(correctedShotDir);
                }

                if (latched)
                {
                    // Owned bodies latch here only when their owner is not an Enemy and, if it is
                    // a Character, it is alive. Enemies stay unlatched in Start.
                    if (rigidBody != null && rigidBody.Owner != null)
                    {
                        latched = false;
                        var targetCharacter = rigidBody.Owner as Character;
                        if (targetCharacter == null || (targetCharacter.HP > 0 && !targetCharacter.IsDead && !targetCharacter.IsDying))
                        {
                            var enemyCheck = rigidBody.Owner as Enemy;
                            if (enemyCheck == null)
                            {
                                latched = true;    
                            }
                        }
                    }
                    else if (rigidBody == null)
                    {
                        // A wall latches immediately: the hook freezes, is marked connected and
                        // plays its hit sound.
                        latched = true;
                        Freeze = true;// try to stop the hook while in the wall
                        connectedHit = true;
                        AudioManager.Singleton.PlaySound(ParisMath.GetRandom(151, 153));
                    }
                }
            }
            else
            {
                // A miss places the hook at full reach from the link point, not from the body
                // center.
                target = ParisMath.ToVector2(Owner.Position + linkPos + shotDir*MaxLength);
            }

            Rotation = ParisMath.Angle(shotDir);

            // When latched, the direction is recomputed toward the pulled-back target so the
            // sprite points at the real landing spot. The zero check avoids normalizing a zero
            // vector.
            if (latched)
            {
                var dirDiff = ParisMath.ToVector3(target) - shotCenter;
                if (dirDiff != Vector3.Zero)
                {
                    shotDir = Vector3.Normalize(dirDiff);
                    Rotation = ParisMath.Angle(shotDir);
                }
            }

            Animator.Visible = true;

            hideTimer = 0f;
            hiding = false;

            // The Position setter also moves the body to the target.
            Position = ParisMath.ToVector3(target);

            body.Reset();
            body.CollideWithTiles = PlayfieldMask.Destructible | PlayfieldMask.SemiPassable;
            body.Enabled = true;
            body.Displacement.Enabled = true;
            body.Displacement.Acceleration = Vector3.Zero;
            body.Displacement.Speed = shotDir;
            // Speed and MaxSpeed are both the unit shot direction.
            body.Displacement.MaxSpeed = body.Displacement.Speed;
            // The collision box is pushed TileScale + 2 units ahead along the shot, for example 18
            // units for a tile scale of 16, so it reaches past the pulled-back position.
            body.CollisionRect = baseCollisionRect.OffsetExt(shotDir*(Scene2d.Active.Playfield.CollisionLayer.TileScale + 2));

            Scene2d.Active.CollisionManager.InvalidateGameObject(this);

            // The owner of a hit body is told directly through OnCollision, with the hook's body
            // as the other body.
            if (hitBody && rigidBody != null && rigidBody.Owner != null)
            {
                Scene2d.Active.CollisionManager.InvalidateGameObject(rigidBody.Owner);
                Scene2d.Active.CollisionManager.InvalidateRigidBody(rigidBody);
                rigidBody.Owner.OnCollision(rigidBody, BodyComponent);
            }

            rope.Gravity = Vector3.Zero;
            rope.ApplyCurve(ParisMath.ToVector2(shotCenter), ParisMath.ToVector2(Position), 0);

            deflected = false;
            swingTimer = 0;
        }

        /// <summary>
        /// Freezes the hook and marks it connected. A pull snaps the hook onto the target's hook
        /// point at once and plays the pull sound; a plain attach plays a random hit sound.
        /// </summary>
        public void ConnectHook(GameObject2d target, RigidBody targetBody, bool shouldPull)
        {
            Freeze = true;
            connectedHit = true;
            
            objectTarget = target;
            objectTargetBody = targetBody;
            shouldPullTarget = shouldPull;

            if (shouldPull)
            {
                UpdateAttachedPosition(objectTarget, objectTargetBody);

                AudioManager.Singleton.PlaySound(156);
            }
            else
            {
                AudioManager.Singleton.PlaySound(ParisMath.GetRandom(151, 153));
            }
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
            // Once the hook is frozen or connected, further connect messages are ignored, so the
            // first one wins.
            if (Freeze || connectedHit)
            {
                return;
            }

            switch ((MessageType) messageType)
            {
                // HookPullBegin connects with pulling and HookAttached connects without. A Trigger
                // connects with pulling, using the trigger's own body.
                case MessageType.HookPullBegin:
                {
                    var message = param as HookMessageInfo;
                    ConnectHook(sender as GameObject2d, message.Body, true);
                }
                    break;
                case MessageType.HookAttached:
                {
                    var message = param as HookMessageInfo;
                    ConnectHook(sender as GameObject2d, message.Body, false);
                }
                    break;
                case MessageType.Trigger:
                {
                    if (sender is Trigger)
                    {
                        ConnectHook(sender as GameObject2d, ((Trigger) sender).BodyComponent, true);
                    }
                }
                    break;
            }
        }

        /// <summary>
        /// Refuses contact with characters that are dead, dying, at zero HP or not hook targets,
        /// matching CheckIntersectionHookable.
        /// </summary>
        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            if (otherBody.Owner is Character)
            {
                var targetCharacter = (Character) otherBody.Owner;
                if (targetCharacter.HP == 0 || targetCharacter.IsDead || targetCharacter.IsDying || !targetCharacter.IsHookTarget)
                {
                    return false;
                }
            }
            return base.OnCollision(childBody, otherBody);
        }

        public override float GetRenderPriority()
        {
            return 0f;
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
        }

        public override void Render()
        {
            base.Render();

            // Each call uses up one flash frame and draws the current frame again, tinted, on top
            // of the base render.
            if (showWhiteFlash > 0 && Animator.Visible)
            {
                showWhiteFlash--;
                Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID,
                    1, Color.White);
            }
            else if (showDisappearFlash > 0 && Animator.Visible)
            {
                showDisappearFlash--;
                    Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID,
                        1, PlayerSettings.HOOK_RETURN_FLASH_COLOR);
            }

            sparkleEffect.Render(GetRenderPriority());

            if (body.Enabled)
            {
                // Here the rope anchor is 10 units along the shot, and it is used only to measure
                // distance.
                var circleRadius = 10;
                var shotCenter = linkPos + Owner.Position + shotDir*circleRadius;
                var currentShotDiff = Position - shotCenter;

                // percent is the anchor-to-hook distance over 78, clamped to between 0 and 1.
                float percent = ParisMath.Clamp(currentShotDiff.Length()/78f, 0, 1);

                // The rope is drawn at the owner's priority.
                var ropePriority = Owner != null ? Owner.GetRenderPriority() : GetRenderPriority();
                // The mix amount is swingTimer·(33 − 25·percent)·255. At swingTimer 0.02 it is 40
                // for percent 1 and 168 for percent 0.
                rope.Render(
                    PlayerSettings.HOOK_ROPE_COLOR_NORMAL.MixColorPreserve(PlayerSettings.HOOK_ROPE_COLOR_DARK, (int) (swingTimer*(33f - percent*25f)*255)),
                    ropePriority,
                    ropePriority);
            }
        }

        #region IDeflectable Implementation

        public bool IsFriendly { get { return true; } }

        public bool KnifeCanDeflect { get { return true; } }

        /// <summary>
        /// Works once per shot and never while frozen. It starts a spinning return at speed 300
        /// with a near-instant flash, spawns a hit effect 14 units ahead along the snapped heading
        /// and plays a wall or non-wall sound. The result is false whether or not the deflection
        /// happened.
        /// </summary>
        public bool Deflect(float angle, bool fromWall)
        {
            if (KnifeCanDeflect && !deflected && !Freeze)
            {
                StopHook();
                rotateWhileReturning = true;
                hideTimer = 0.01f;
                
                deflected = true;
                // Shot angle plus the given degrees converted to radians. For shot angle 0 and
                // angle 180, this gives π.
                deflectAngle = (float) ((ParisMath.Angle(shotDir) + angle*Math.PI/180)%(2*Math.PI));
                returnSpeed = 300f;

                GameFX.Spawn(GameFX.Types.HitSolid, ((Position + ParisMath.Vector3FromAngle(ParisMath.SnapAngleToEighthTau(Rotation))*14f)));

                if (fromWall)
                {
                    AudioManager.Singleton.PlaySound(155);
                }
                else
                {
                    AudioManager.Singleton.PlaySound(154);
                }
            }
            return false;
        }

        /// <summary>
        /// Tick calls this on playfield contact.
        /// </summary>
        public void DeflectFromWall()
        {
            Deflect(180, true);
        }

        public bool Deflect()
        {
            return Deflect(180, false);
        }

        /// <summary>
        /// Killing the hook deflects it back toward the owner.
        /// </summary>
        public void Kill()
        {
            Deflect();
        }

        #endregion
    }
}
