/*
 * Runs a floating enemy that drifts about the playfield in short flights. Idle counts down, then
 * casts up to three rays in random directions and picks an open heading that is roughly sideways
 * to the last one. If the heading needs the sprite to face the other way, it goes through Turn
 * before Fly. Fly runs for a random time, or until a ray or wall contact ends it early, then
 * returns to Idle. The states share moveDirection, lastCollision and moveTimer. HandleMovement
 * layers a timed up-and-down hover and a post-hit freeze over every idle and flying frame.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Floats around the playfield.
    /// </summary>
    public class Floater : Enemy
    {
        /// <summary>
        /// Values start at EnemyStates.Custom so they follow the base enemy states, and Fly then
        /// Turn matches the order in which AddStates registers StateFly and StateTurn.
        /// </summary>
        enum PufferStates : int
        {
            Fly = (int)EnemyStates.Custom,
            Turn,

            Count,
            Custom = Count,
        }

        /// <summary>
        /// Reset picks one of these idle animations at random for each floater.
        /// </summary>
        static readonly Sp_floaterAnimList[] RANDOM_ANIMS =
        {
            Sp_floaterAnimList.Floater01Idle,
            Sp_floaterAnimList.Floater02Idle,
            Sp_floaterAnimList.Floater03Idle,
        };

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The speed to chase toward the player.")]
        public float FlySpeed { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The rate to change the speed when flying.")]
        public float FlyAccel { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The duration to fly in a random direction.")]
        public float FlyDurationMin { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The duration to fly in a random direction.")]
        public float FlyDurationMax { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The rate to change the speed when idling.")]
        public float IdleAccel { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The duration to wait before flying again.")]
        public float IdleDuration { get; set; }

        /// <summary>
        /// Scales the wall normal that Idle copies its speed onto when it bounces off the
        /// playfield.
        /// </summary>
        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Delay between shots.")]
        public float BounceFactor { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The max speed to hover up and down")]
        public float HoverSpeed { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The rate of change of the hover speed")]
        public float HoverAccel { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Time to pause movement before reversing starts.")]
        public float HoverPauseDuration { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Time to move up before pausing and the hover direction reverses.")]
        public float HoverReverseDuration { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Floater spawned by the Ghost Captain")]
        public bool IsCaptainFloater { get; set; }

        protected override bool FallOnDeath => false;

        protected override float SpreadForDebrisFX => MathHelper.TwoPi;

        /// <summary>
        /// Floaters spawned as captain floaters are excluded from combos.
        /// </summary>
        public override bool IsComboTarget => !IsCaptainFloater;

        public override bool FacePlayerOnStart => true;


        /// <summary>
        /// A hit freezes movement for HIT_PAUSE_DURATION, and AnimationOffset then shakes the
        /// sprite until hitShakeTimer drops below -HIT_SHAKE_DURATION.
        /// </summary>
        const float HIT_PAUSE_DURATION = 0.16f;
        const float HIT_SHAKE_DURATION = 0.26f;

        /// <summary>
        /// Seconds left in the current idle wait or flight, shared by StateIdle and StateFly.
        /// </summary>
        float moveTimer;
        Vector3 moveDirection;
        /// <summary>
        /// Offset toward the last blocking hit; Idle rejects new headings within about 45 degrees
        /// of it.
        /// </summary>
        Vector3 lastCollision;
        float driftTimer;
        float hoverTimer;
        float hoverPauseTimer;
        bool hoverDirection;
        float hitPauseTimer;
        float hitShakeTimer;

        float turnTimer;

        RayCastInfo ray;

        public Floater()
            : base()
        {
            this.IdleAccel = 600;
            this.IdleDuration = 0.1f;
            this.FlySpeed = 50;
            this.FlyAccel = 100;
            this.FlyDurationMin = 2;
            this.FlyDurationMax = 2;
            this.BounceFactor = 1;

            this.HoverSpeed = 60;
            this.HoverAccel = 40;
            this.HoverPauseDuration = 0.8f;
            this.HoverReverseDuration = 0.4f;

            // A 400 by 400 view rectangle offset by -200 on each axis, so it is centered on the
            // floater's own origin.
            this.viewDistance.Width = 400;
            this.viewDistance.Height = 400;
            this.viewDistance.X = -200;
            this.viewDistance.Y = -200;
        }

        /// <summary>
        /// Shake the floater around after being hit
        /// </summary>
        public override Vector3 AnimationOffset
        {
            get
            {
                // hitShakeTimer starts at 0.16 on a hit and drops every movement frame, so the
                // shake begins when the 0.16 s freeze ends and lasts 0.26 s, until the timer
                // passes -0.26.
                if (hitShakeTimer > -HIT_SHAKE_DURATION && hitShakeTimer < 0)
                {
                    return base.AnimationOffset + new Vector3(ParisMath.GetRandom(-1f, 1f), ParisMath.GetRandom(-1f, 1f), 0);
                }
                else
                {
                    // Without a shake, the sprite sways plus or minus 2 units horizontally on a
                    // sine of driftTimer, completing one cycle every 2π seconds of movement.
                    return base.AnimationOffset + new Vector3((float)Math.Sin(driftTimer) * 2, 0, 0);
                }
            }
        }

        public override void Init()
        {
            base.Init();

            UpdateViewZone(ViewDistance);
        }


        public override void Reset()
        {
            base.Reset();

            // Starts motionless, with zero max speed, until a flight sets a direction.
            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            this.BodyComponent.Displacement.Speed = Vector3.Zero;
            this.BodyComponent.Displacement.Acceleration = new Vector3(this.FlyAccel, this.FlyAccel, 0);

            this.BodyComponent.LinkIgnore = true;
            this.BodyComponent.CollideWith = CollisionMask.Hookable;
            this.BodyComponent.CollideWithTiles = PlayfieldMask.Towerable;

            this.moveTimer = 0;
            this.moveDirection = Vector3.Zero;
            this.lastCollision = Vector3.Zero;

            // Randomized hover and drift phases keep a group of floaters from bobbing in lockstep.
            this.hoverTimer = (float)ParisMath.GetRandom() * HoverReverseDuration;
            this.driftTimer = (float)ParisMath.GetRandom() * MathHelper.TwoPi;
            this.hoverPauseTimer = (float)ParisMath.GetRandom() * HoverPauseDuration;
            this.hoverDirection = false;
            this.hitPauseTimer = 0;
            // Far below -HIT_SHAKE_DURATION, so no shake plays until the first hit.
            this.hitShakeTimer = -999;
            this.turnTimer = 0;

            this.Animator.CurrentAnimation = (int)RANDOM_ANIMS[ParisMath.GetRandom(0, RANDOM_ANIMS.Length - 1)];

            // The ray is built once and reused across resets; each cast only changes its Start,
            // End and TestMask.
            if (this.ray == null)
            {
                this.ray = new RayCastInfo(Vector2.Zero, Vector2.Zero,
                    DirectionTests.All, PlayfieldMask.Solid | PlayfieldMask.Towerable, CollisionMask.Hookable);
                this.ray.IgnoreFallThru = true;
            }

            // Captain floaters enter through the Appear state instead of starting idle.
            if (this.IsCaptainFloater)
            {
                this.fsm.ChangeState((byte)EnemyStates.Appear);
            }
            else
            {
                this.fsm.ChangeState(States.Idle);
            }
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StateFly));
            this.fsm.AddState(new FSM.State(this.StateTurn));
        }


        protected override void DoHurt(DamageInfo dmg, int effectiveDamage)
        {
            base.DoHurt(dmg, effectiveDamage);

            // Only a damaging hit outside an active freeze starts a new freeze, so hits during the
            // freeze don't extend it.
            if (effectiveDamage > 0 && this.hitPauseTimer <= 0)
            {
                this.hitPauseTimer = HIT_PAUSE_DURATION;
                this.hitShakeTimer = HIT_PAUSE_DURATION;
            }
        }

        /// <summary>
        /// Shared movement code across multiple states
        /// </summary>
        /// <param name="deltaTime"></param>
        void HandleMovement(float deltaTime)
        {
            // Runs the hover cycle, for example 0.4 s moving, then a 0.8 s pause, then moving the
            // other way, and also applies the hit freeze. With the defaults, the Y acceleration is
            // max(100, 40) = 100.
            this.driftTimer += deltaTime;

            if (this.hoverPauseTimer > 0)
            {
                this.hoverPauseTimer -= deltaTime;

                // Mid-pause, exit the pause timer and reverse hover direction
                if (this.hoverPauseTimer <= 0)
                {
                    this.hoverTimer = 0;
                    this.hoverPauseTimer = 0;
                    this.hoverDirection = !this.hoverDirection;

                    // On leaving a pause, the hover direction flips and a vertical component of
                    // HoverSpeed is added to the flight max speed. That value then holds until the
                    // next pause starts.
                    this.BodyComponent.Displacement.MaxSpeed = moveDirection * FlySpeed + (this.hoverDirection ? -1 : 1) * this.HoverSpeed * Vector3.UnitY;
                    this.BodyComponent.Displacement.Acceleration = new Vector3(this.FlyAccel, Math.Max(this.FlyAccel, this.HoverAccel), 0);
                }
                else
                {
                    // Still paused, make sure the MaxSpeed doesn't have hover on
                    this.BodyComponent.Displacement.MaxSpeed = moveDirection * FlySpeed;
                    this.BodyComponent.Displacement.Acceleration = new Vector3(this.FlyAccel, Math.Max(this.FlyAccel, this.HoverAccel), 0);
                }
            }
            else
            {
                this.hoverTimer += deltaTime;

                // Once the moving phase reaches HoverReverseDuration, the next pause starts;
                // hoverTimer is reset only when that pause ends.
                if (this.hoverTimer >= this.HoverReverseDuration)
                {
                    this.hoverPauseTimer = this.HoverPauseDuration;
                }
            }

            // Hit pause timer
            if (this.hitPauseTimer > 0)
            {
                this.hitPauseTimer -= deltaTime;
                // Disabling displacement freezes the floater in place for the hit pause without
                // clearing its speed settings.
                this.BodyComponent.Displacement.Enabled = false;
            }
            else
            {
                this.BodyComponent.Displacement.Enabled = true;
            }

            // Decremented every frame, hit or not; it only needs to stay below -HIT_SHAKE_DURATION
            // once the shake is over.
            this.hitShakeTimer -= deltaTime;
        }


        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    // Zero max speed with a high IdleAccel (600 by default) brings the floater to
                    // a quick stop.
                    this.BodyComponent.Displacement.Acceleration = new Vector3(this.IdleAccel, this.IdleAccel, 0);
                    // Spawned enemies are very slightly staggered, start them all with the exact same time
                    // so they all start moving at exactly the same time.
                    this.moveTimer = this.IdleDuration;
                    break;
                case FSM.StateStep.Exit:
                    break;
                case FSM.StateStep.Update:
                    this.BodyComponent.FallThru = true;
                    this.UpdateTarget(true);

                    // Bounce off the walls.
                    if (this.BodyComponent.CollidingWithPlayfield)
                    {
                        // The current speed magnitude is redirected along the collision vector,
                        // normalized and scaled by BounceFactor, so a hit sends the floater away
                        // from the wall at the same pace.
                        Vector3 normal = Vector3.Normalize(ParisMath.ToVector3(this.BodyComponent.PlayfieldCollision)) * BounceFactor;
                        this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.Speed.Length() * normal;
                        this.BodyComponent.Displacement.MaxSpeed = this.BodyComponent.Displacement.MaxSpeed.Length() * normal;
                    }

                    moveTimer -= deltaTime;
                    // When FlySpeed is 0 the floater never flies, and the else branch only turns
                    // it toward its target.
                    if (moveTimer <= 0 && FlySpeed > 0)
                    {
                        // Try 3 times to get a valid direction. It's possible there are non valid directions so
                        // just skip them if an infinite amount of time is never wasted.
                        for (int i = 0; i < 3; i++)
                        {
                            // A random unit heading; its point 48 units ahead is cast against
                            // solid and towerable tiles and hookable bodies.
                            Vector3 testDirection = ParisMath.Vector3FromAngle((float)(ParisMath.GetRandom() * Math.PI * 2));

                            Vector2 b = this.Position2D + ParisMath.ToVector2(testDirection) * 48.0f;

                            // Test to see if the enemy is unblocked in the direction the enemy is trying to head
                            this.ray.Start = this.Position2D;
                            this.ray.End = b;
                            this.ray.TestMask = (testDirection.X != 0 ? DirectionTests.Horizontal : DirectionTests.None) |
                                    (testDirection.Y != 0 ? DirectionTests.Vertical : DirectionTests.None);

                            Vector2 collisionPoint;
                            if (!Scene2d.Active.CollisionManager.RayCast(this.ray, out collisionPoint))
                            {
                                // No collision or last collision was "too close" in the same direction, select this direction
                                if (this.moveDirection == Vector3.Zero ||
                                    Vector3.Dot(testDirection, this.moveDirection) < 0.7f && Vector3.Dot(testDirection, this.moveDirection) > -0.7f &&
                                    (this.lastCollision == Vector3.Zero || Vector3.Dot(testDirection, Vector3.Normalize(this.lastCollision)) < 0.7f))
                                {
                                    this.moveDirection = testDirection;
                                    if (this.IsFacingRight != (this.moveDirection.X > 0))
                                    {
                                        this.fsm.ChangeState((byte)PufferStates.Turn);
                                    }
                                    else
                                    {
                                        this.fsm.ChangeState((byte)PufferStates.Fly);
                                    }
                                    
                                    // Returning skips HandleMovement for this frame. If all three
                                    // tries fail, moveTimer stays at or below 0, and the search
                                    // repeats on the next frame.
                                    return;
                                }
                            }
                        }
                    }
                    else if (this.FlySpeed == 0 && 
                            this.TargetPlayerID != GameObject2d.INVALID_ID &&
                            (this.Position - this.GetTargetPlayer().Position).Length() >= 64 &&
                            this.IsFacingRight != this.IsTargetOnRight())
                    {
                        this.fsm.ChangeState((byte)PufferStates.Turn);
                        return;
                    }

                    HandleMovement(deltaTime);
                    break;
            }
        }

        public void StateFly(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // A random duration between min and max; with the defaults of 2 and 2, the
                    // flight lasts exactly 2 seconds.
                    this.moveTimer = (float)ParisMath.GetRandom() * (this.FlyDurationMax - this.FlyDurationMin) + this.FlyDurationMin;
                    this.lastCollision = Vector3.Zero;
                    break;
                case FSM.StateStep.Exit:
                    // Clearing the target makes the next Idle state pick a target afresh through
                    // UpdateTarget.
                    this.TargetPlayerID = GameObject2d.INVALID_ID;
                    break;
                case FSM.StateStep.Update:
                    this.BodyComponent.FallThru = true;
                    this.UpdateTarget(true);

                    // Hit a wall or blocks, idle
                    if (this.BodyComponent.Displacement.Speed != Vector3.Zero)
                    {
                        Vector2 position = this.Position2D;
                        Vector2 movement = Vector2.Normalize(ParisMath.ToVector2(this.BodyComponent.Displacement.Speed));
                        Vector2 velocityEnd = this.Position2D + (movement * 48);

                        this.ray.Start = this.Position2D;
                        this.ray.End = velocityEnd;
                        this.ray.TestMask = (movement.X != 0 ? DirectionTests.Horizontal : DirectionTests.None) |
                                (movement.Y != 0 ? DirectionTests.Vertical : DirectionTests.None);
                        
                        Vector2 collisionPoint;
                        if (Scene2d.Active.CollisionManager.RayCast(this.ray, out collisionPoint))
                        {
                            this.lastCollision = ParisMath.ToVector3(collisionPoint - position);
                            this.moveTimer = 0;
                        }
                    }

                    // Bounce movement off a wall
                    if (this.BodyComponent.CollidingWithPlayfield)
                    {
                        // The collision vector is negated so that lastCollision points toward the
                        // wall, matching the ray case above.
                        this.lastCollision = -ParisMath.ToVector3(this.BodyComponent.PlayfieldCollision);
                        this.moveTimer = 0;
                    }

                    // Reset to idle after the time expires
                    this.moveTimer -= deltaTime;
                    if (moveTimer <= 0)
                    {
                        this.fsm.ChangeState(States.Idle);
                    }

                    // Handled acceleration and speeds
                    HandleMovement(deltaTime);
                    break;
            }
        }


        /// <summary>
        /// Turn skips HandleMovement, so the hover and hit timers stand still for its 0.3 s. Only
        /// after that delay does the sprite flip.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.turnTimer = 0.3f;
                    break;
                case FSM.StateStep.Exit:
                    break;
                case FSM.StateStep.Update:
                    this.turnTimer -= deltaTime;
                    if (this.turnTimer <= 0)
                    {
                        this.Animator.HorizontalFlipped = !this.Animator.HorizontalFlipped;
                        this.fsm.ChangeState((byte)PufferStates.Fly);
                    }
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            // A captain floater skips the base death handling. It drops its collision, plays the
            // death sound and an explosion, and deactivates at once.
            if (this.IsCaptainFloater)
            {
                if (stateStep == FSM.StateStep.Enter)
                {
                    this.HP = 0;
                    if (this.BodyComponent != null)
                    {
                        this.BodyComponent.CollisionType = CollisionMask.None;
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);
                    }
                    this.PlayDeathSound();
                    GameFX.Spawn(GameFX.Types.Explosion, this.Position);

                    this.BodyComponent.Enabled = false;
                    this.Active = false;
                }

            }
            else
            {
                // A normal floater runs the base death handling and adds an explosion when death
                // begins.
                base.StateDead(stateStep, deltaTime);
                if (stateStep == FSM.StateStep.Enter)
                {
                    GameFX.Spawn(GameFX.Types.Explosion, this.Position);
                }
            }
        }
    }
}
