/*
 * Drives a pooled throwing knife or axe. Spawn takes a pooled object from the template picked by
 * knife type and hands it to Throw, which sets the owner, damage, collision masks and flight
 * speed. The owner decides friendliness, and friendliness decides which masks are used. The knife
 * flies in the idle state until it touches the playfield or is hit. Either event sends it to the
 * dead state, where it spins and falls under gravity, bounces off walls, stops on the ground and
 * blinks out. Freeze pauses the whole base tick for friendly freezes only, and leaving the
 * playfield by a wide margin deactivates the knife.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Actor.Objects;
using Paris.System.FSM;

namespace Paris.Game.Actor.Projectiles
{
    public class ThrowingKnife : Actor2d, IDeflectable, IFreezable
    {
        /// <summary>
        /// In the dead state the knife turns 90° per step, so a full turn takes 0.16 s.
        /// </summary>
        public const float ROTATION_FRAME_DELAY = 0.04f;

        /// <summary>
        /// Indexed by (int)ThrowingKnifeType in Spawn, so the entry order must match that enum.
        /// </summary>
        public static readonly String[] PROJECT_TEMPLATES = new String[]
        {
            "Bullets\\ThrowingKnife",
            "Bullets\\ThrowingAxe"
        };

        private enum States
        {
            Idle = 0,
            Dead,
            Count,
            Custom = 2
        }

        /// <summary>
        /// Null after Reset until Throw sets it. A null or non-Player owner makes the knife
        /// hostile.
        /// </summary>
        private Character owner;
        /// <summary>
        /// Set by the first Deflect; a later Deflect calls Kill instead of reversing the knife
        /// again.
        /// </summary>
        private bool deflected;
        /// <summary>
        /// Seconds spent in the current state. In the dead state it drives the blink schedule.
        /// </summary>
        private float localTimer;
        private float rotationTimer;
        private float freezeTimer;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("Knife idle animation")]
        public int IdleAnimation { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("Knife bouncing animation")]
        public int BouncingAnimation { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("Knife death animation")]
        public int DeathAnimation { get; set; }

        /// <summary>
        /// Seconds after entering the dead state before blinking starts. Blinking then lasts
        /// DeathBlinkDuration, after which the knife deactivates.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("Time for this knife to remain active.")]
        public float DeathBlinkStart { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("Time for this knife to remain active.")]
        public float DeathBlinkDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("How much intensity the knife bounce has. 1.0 = full intensity, 0.5 = half, 2.0 = 2x, etc.")]
        public float BouncingIntensity { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Class"), Description("How much gravity to apply to the knife bounce.")]
        public float GravityFactor { get; set; }

        public bool IsFriendly
        {
            get { return owner is Player; }
        }

        public override void Init()
        {
            base.Init();
            GameFX.AllocateFX(GameFX.Types.HitSolid, 1);
        }

        public override void Reset()
        {
            base.Reset();
            // A pooled knife may have been disabled by an earlier use, so its body is turned back
            // on.
            this.BodyComponent.Enabled = true;
            this.owner = null;
            this.deflected = false;
            this.localTimer = 0f;
            this.freezeTimer = 0f;

            this.fsm.SetState((byte)States.Idle);
        }

        protected override void AddStates()
        {
            base.AddStates();
            this.fsm.AddState(new FSM.State(StateIdle));
            this.fsm.AddState(new FSM.State(StateDead));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            this.Active = false;
        }

        public override CollisionMask GetAttackBoxType()
        {
            return IsFriendly ? CollisionMask.PlayerProjectiles : CollisionMask.EnemyProjectiles;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.WeaponDeflect;
        }
        
        /// <summary>
        /// Freezes from a non-friendly source are ignored. While the timer runs, Tick skips the
        /// base tick entirely and displacement is switched off. Tick switches it back on when the
        /// timer expires.
        /// </summary>
        public void Freeze(float duration, bool friendly)
        {
            if (friendly)
            {
                this.freezeTimer = duration;
                if (this.BodyComponent != null)
                {
                    this.BodyComponent.Displacement.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Returns null when the pool gives back nothing that is a ThrowingKnife, in which case
        /// Throw is not called.
        /// </summary>
        public static ThrowingKnife Spawn(Character owner, Vector3 position, Vector3 speed, DamageInfo dmgInfo, ThrowingKnifeType knifeType, bool sendOverNetwork = false)
        {
            ThrowingKnife knife = GameObjectPoolManager.Singleton.SpawnObject(
                PROJECT_TEMPLATES[(int)knifeType], 
                position, 
                false,
                false) as ThrowingKnife;

            if (knife != null)
            {
                knife.Throw(owner, position, speed, dmgInfo, knifeType);
            }

            return knife;
        }

        private void Throw(Character owner, Vector3 position, Vector3 speed, DamageInfo dmgInfo, ThrowingKnifeType knifeType)
        {
            this.owner = owner;
            attackBoxDmgInfo = dmgInfo;
            // A leftward throw mirrors the sprite.
            this.Animator.HorizontalFlipped = speed.X < 0f;
            this.BodyComponent.CollideWith = (IsFriendly ? CollisionMask.PlayerProjectiles : CollisionMask.EnemyProjectiles) | CollisionMask.Ground;
            this.BodyComponent.CollideWithTiles = PlayfieldMask.Solid | PlayfieldMask.Breakable;
            this.BodyComponent.Displacement.Acceleration = Vector3.Zero;
            // Only MaxSpeed is set here and acceleration is cleared, so the knife travels in a
            // straight line.
            this.BodyComponent.Displacement.MaxSpeed = speed;
        }

        public bool Deflect()
        {
            if (!deflected)
            {
                //about to be deflected, apply new acceleration settings
                Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                BodyComponent.Displacement.Speed = ParisMath.InvertX(BodyComponent.Displacement.Speed);
                // Only the reversed X component is kept, and scaled gravity is added as the limit.
                // Example: a speed of (300,20,0) becomes (-300,20,0), giving a cap of (-300,0,0)
                // plus GRAVITY_MAX times GravityFactor.
                BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed * Vector3.UnitX + PlayerSettings.GRAVITY_MAX*this.GravityFactor;
                BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * this.GravityFactor;

                this.fsm.ChangeState((int)States.Dead);
                deflected = true;

                return true;
            }
            else
            {
                // A second deflect goes through Kill, which changes state only when the knife is
                // not already dead.
                Kill();
                return false;
            }
        }

        public virtual void Kill()
        {
            if (!this.fsm.IsInState((int)States.Dead))
            {
                this.fsm.ChangeState((int)States.Dead);
            }
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Any new hit is accepted regardless of its source mask, unless the knife is already
            // dead. The attacker is told through message 9, and the knife then deflects.
            if (!HitAlreadyProcessed(dmg.DamageID) && !this.fsm.IsInState((int)States.Dead))
            {
                AddHitToProcessed(dmg.DamageID);

                SendMessage(hurtFrom, 9, new DamageExtraInfo(dmg, this));

                this.Deflect();

                return true;
            }
            else
                return false;
        }

        public override void Tick(float deltaTime)
        {
            if (freezeTimer > 0f)
            {
                freezeTimer -= deltaTime;

                if (freezeTimer <= 0f)
                {
                    if (BodyComponent != null)
                    {
                        BodyComponent.Displacement.Enabled = true;
                    }
                }
            }
            else
            {
                base.Tick(deltaTime);

                // Deactivating sends the knife back to the pool without playing the death
                // sequence.
                if (this.IsWayOutsidePlayfield())
                {
                    this.Active = false;
                }
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    {
                        Animator.CurrentAnimation = IdleAnimation;
                        localTimer = 0f;
                        break;
                    }
                case FSM.StateStep.Run:
                    {
                        localTimer += deltaTime;

                        // Any playfield contact ends the flight. The speed is recomputed as a
                        // bounce, a hit effect spawns, and the knife switches to dead with gravity
                        // applied.
                        if (this.BodyComponent.CollidingWithPlayfield)
                        {
                            Vector3 speed = BodyComponent.Displacement.Speed;

                            //Wall Bounce?
                            if (this.BodyComponent.PlayfieldCollision.X != 0f)
                            {
                                // Wall bounce example: speed (400,0), BouncingIntensity 1 and a
                                // collision X of -1 give a horizontal value of max(380,150) = 380.
                                // Vertical is -1 × 380 × 2 = -760, so the new speed is
                                // (-380,-760).
                                var velocity = new Vector2(Math.Max(Math.Abs(speed.X) * 0.95f, 150f), 0f);
                                float rand = (speed.Y != 0f ? Math.Sign(speed.Y) : -1) * BouncingIntensity;
                                velocity.Y = rand * velocity.X * 2;

                                this.BodyComponent.Displacement.Speed = new Vector3(Math.Sign(this.BodyComponent.PlayfieldCollision.X) * BouncingIntensity * velocity.X,
                                                                                     velocity.Y,
                                                                                     speed.Z);

                                Animator.HorizontalFlipped = velocity.X < 0f;
                            }

                            //Ground Bounce?
                            if (BodyComponent.PlayfieldCollision.Y != 0f)
                            {
                                Vector2 velocity = new Vector2(0f,
                                                               Math.Max(Math.Abs(speed.Y) * 0.95f, 150f));

                                float randX = (speed.X != 0f ? Math.Sign(speed.X) : ParisMath.GetRandom()<0.5 ? 1 : -1) * BouncingIntensity;
                                //ASSUMPTION: velocity.Y is always positive
                                velocity.X = randX * velocity.Y;

                                this.BodyComponent.Displacement.Speed = new Vector3(velocity.X,
                                                                                     Math.Sign(BodyComponent.PlayfieldCollision.Y) * BouncingIntensity * 0.5f * velocity.Y,
                                                                                     speed.Z);

                                Animator.HorizontalFlipped = velocity.X < 0f;
                            }

                            GameFX.Spawn(GameFX.Types.HitSolid, this.Position);
                            this.fsm.ChangeState((int)States.Dead);

                            this.BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed * Vector3.UnitX + PlayerSettings.GRAVITY_MAX * this.GravityFactor;
                            this.BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * this.GravityFactor;
                        }

                        break;
                    }
            }
        }

        public void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    {
                        localTimer = 0.0f;
                        rotationTimer = 0f;
                        Animator.CurrentAnimation = BouncingAnimation;
                        //Once in this state, the knife can't touch anything
                        attackBoxDmgInfo = null;
                        // A sound id is chosen at random from the given range.
                        AudioManager.Singleton.PlaySound(ParisMath.GetRandom(162, 164), -1);
                        break;
                    }
                case FSM.StateStep.Run:
                    {
                        //Apply rotation while in the air
                        if (BodyComponent.Displacement.Enabled && Animator.Visible)
                        {
                            // Spinning happens only while the knife is moving and visible. During
                            // timed blinking it happens only in the visible phase.
                            if (Animator.BlinkType != AnimatedObject2d.BlinkTypes.Timed
                            || Animator.IsBlinking)
                            {
                                rotationTimer += deltaTime;
                                if (rotationTimer >= ROTATION_FRAME_DELAY)
                                {
                                    Animator.Rotation += MathHelper.PiOver2;
                                    rotationTimer = 0f;
                                }
                            }
                        }

                        //Apply bounce physics while bouncing
                        Vector3 speed = BodyComponent.Displacement.Speed;
                        
                        if (this.BodyComponent.CollidingWithPlayfield)
                        {
                            if (this.BodyComponent.PlayfieldCollision.X != 0f)
                            {
                                var velocity = new Vector2(Math.Max(Math.Abs(speed.X) * 0.95f, 150f), 0f);
                                float rand = (speed.Y != 0f ? Math.Sign(speed.Y) : ParisMath.GetRandom() < 0.5 ? 1 : -1) * BouncingIntensity;
                                // Wall bounces in this state are flatter: the vertical part is the
                                // horizontal value divided by 3.5. For example, 380 gives about
                                // 108.6.
                                velocity.Y = rand * (velocity.X / 3.5f);

                                this.BodyComponent.Displacement.Speed = new Vector3(Math.Sign(this.BodyComponent.PlayfieldCollision.X) * BouncingIntensity * velocity.X,
                                                                                     velocity.Y,
                                                                                     speed.Z);
                                
                                Animator.HorizontalFlipped = velocity.X < 0f;
                            }

                            // Touching the ground from above stops the knife. Disabling
                            // displacement also stops the spin, because spinning requires
                            // displacement to be enabled.
                            if (BodyComponent.PlayfieldCollision.Y < 0f)
                            {
                                Animator.CurrentAnimation = DeathAnimation;
                                Animator.Rotation = 0;
                                BodyComponent.Displacement.Enabled = false;
                            }
                        }

                        localTimer += deltaTime;
                        if (localTimer >= DeathBlinkStart)
                        {
                            // A DeathBlinkDuration of zero skips this branch, so the knife
                            // deactivates without any division by zero.
                            if (localTimer < DeathBlinkStart + DeathBlinkDuration)
                            {
                                if (Animator.BlinkType != AnimatedObject2d.BlinkTypes.Timed)
                                {
                                    Animator.BlinkType = AnimatedObject2d.BlinkTypes.Timed;
                                }

                                // Blink time shrinks linearly from 0.1 to 0. Example: with a start
                                // of 1 and a duration of 2, at localTimer 2 it is 0.1 × (2 - 1) /
                                // 2 = 0.05.
                                Animator.BlinkTime = 0.1f * (DeathBlinkDuration - (localTimer - DeathBlinkStart)) / DeathBlinkDuration;
                            }
                            else
                            {
                                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                                Animator.Visible = false;
                                this.Active = false;
                            }
                        }

                        break;
                    }
            }
        }
    }
}
