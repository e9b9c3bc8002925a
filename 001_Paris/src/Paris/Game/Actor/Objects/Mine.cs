/*
 * A thrown bomb that bounces off platform tiles on a 1.5 second fuse, trails smoke, and flashes
 * during its last half second. Throw sets its launch speed and the player who owns it. It explodes
 * when the fuse runs out, and touching an enemy cuts the fuse to at most 0.15 s. In the Explode
 * state it hides itself and spawns an explosion effect that carries the damage, scaled by the
 * owner's ExtraBombDamage. It also shakes the camera and flashes the playfield. It goes inactive
 * once that effect ends. The owner is read without a null check when it explodes, so Throw must
 * run before the fuse expires.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.System.FSM;
using Paris.Engine.Physic;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Damage;
using Paris.Game.Data;
using Paris.Engine.Scene;

namespace Paris.Game.Actor.Objects
{
    public class Mine : Actor2d
    {
        /// <summary>
        /// These five values are passed together to ApplyPlayfieldFlash when the mine explodes.
        /// </summary>
        private static readonly Color BACKGROUND_FLASH_COLOR_START = new Color(224, 147, 124);
        private static readonly Color BACKGROUND_FLASH_COLOR_END = new Color(220, 84, 69);
        const float BACKGROUND_FLASH_COLOR_BLEND_DELAY = 0.2f;
        const float BaCKGROUND_OPACITY = 0.3f;
        const float BACKGROUND_FLASH_DELAY = 0.4f;

        enum States
        {
            Idle = 0,
            Explode,
            Count
        }

        /// <summary>
        /// The explosion effect spawned on entering Explode; the Explode update polls it to know
        /// when the mine can deactivate.
        /// </summary>
        GameFX fx;
        /// <summary>
        /// Fuse time left, in seconds. It counts down in Idle, and Detonate can shorten it.
        /// </summary>
        float explosionDelay;
        Player owner;

        /// <summary>
        /// Bounces still allowed. Once it reaches zero, a playfield contact switches the mine to
        /// sliding acceleration instead of rebounding.
        /// </summary>
        int bounceCount;
        /// <summary>
        /// Seconds since the last bounce; Bounce adds a horizontal kick after 3 s so the mine does
        /// not settle.
        /// </summary>
        float bounceTimer;

        /// <summary>
        /// Speed saved at the end of each Idle update. Bounce builds the rebound from this rather
        /// than from the body's current speed.
        /// </summary>
        Vector3 previousSpeed;

        /// <summary>
        /// Frames of flash overlay left to draw; decremented once per on-screen Render.
        /// </summary>
        int showFlash;
        float smokeTimer;

        public override void Init()
        {
            base.Init();
            // Reserves 10 smoke-trail effects and 1 explosion, matching what the Idle and Explode
            // states spawn.
            GameFX.AllocateFX(GameFX.Types.SmokeTrail, 10);
            GameFX.AllocateFX(GameFX.Types.Explosion, 1);
        }

        public override Rectangle GetAttackBox()
        {
            // The contact box exists only while idle. Once the mine is exploding, it returns an
            // empty box, so only the spawned explosion deals damage.
            return fsm.IsInState((byte)States.Idle)
                ? Animator.GetAttackBox()
                : Rectangle.Empty;  
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.AttackBox | CollisionMask.Enemy;
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.Actor3;
            }
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateExplode));

        }

        /// <summary>
        /// Gives back 5 bounces and makes the body an attack box that collides with destructibles,
        /// enemies and platform tiles, then re-enters Idle.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            fx = null;
            bounceCount = 5;
            explosionDelay = 0.0f;
            showFlash = 0;

            BodyComponent.CollideWith = CollisionMask.Destructible | CollisionMask.Enemy;
            BodyComponent.CollideWithTiles = PlayfieldMask.Platform;

            BodyComponent.CollisionType = CollisionMask.AttackBox;

            fsm.SetState((byte)States.Idle);
            smokeTimer = 0f;
            previousSpeed = Vector3.Zero;
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            Active = false;
        }

        /// <summary>
        /// Launch speed is direction times the directional impulse plus a fixed extra impulse. The
        /// contact damage is zero with only a push flag, so hitting something with the mine itself
        /// only shoves it.
        /// </summary>
        public void Throw(Vector3 direction, Player owner)
        {
            AudioManager.Singleton.PlaySound((int)SndID.ThrowLowPitch);
            BodyComponent.Displacement.Speed = direction * PlayerSettings.MINE_THROW_DIRECTIONAL_IMPULSE + PlayerSettings.MINE_THROW_EXTRA_IMPULSE;

            this.owner = owner;
            attackBoxDmgInfo = new DamageInfo(owner, 0, DamageFlag.Push);
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            // Only an enemy body touching the mine while it is idle arms it. The base collision
            // result is returned either way.
            if (fsm.IsInState((byte)States.Idle) 
                && otherBody != null && ((otherBody.CollisionType & CollisionMask.Enemy ) != 0))
            {
                Detonate();
            }

            return base.OnCollision(childBody, otherBody);
        }

        /// <summary>
        /// When the attackbox it touched
        /// </summary>
        public override void AttackBoxCollided(GameObject2d attackee)
        {
            // Arms only on enemy-vulnerable objects whose own attack box is not a damage box, and
            // only while idle.
            if (fsm.IsInState((byte)States.Idle) 
                && attackee != null && (attackee.GetVulnerabilityType() & CollisionMask.Enemy) != 0
                && (attackee.GetAttackBoxType() & CollisionMask.DamageBox) == 0)
            {
                Detonate();
            }
        }


        /// <summary>
        /// Does not change state itself. It caps the fuse so the Idle update moves to Explode soon
        /// after. For example, a fuse of 1.2 becomes 0.15, while 0.1 stays 0.1, so repeated calls
        /// never lengthen it. Zeroing bounceCount makes later tile contacts slide rather than
        /// rebound.
        /// </summary>
        public void Detonate()
        {
            bounceCount = 0;
            BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
            explosionDelay = Math.Min(explosionDelay, 0.15f);
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            return base.DoDamage(hurtFrom, dmg);
        }

        /// <summary>
        /// Returns false, leaving speed untouched, when no bounces remain. On a side hit, the X
        /// magnitude is scaled by a random 0.6–0.75 and takes the sign of collision.X. For example,
        /// 200 with a draw of 0.7 gives 140. Y is then (r1 + r2 + 0.5) × 140 / 3.5 in the direction
        /// of the old Y, or ±0.5 of that when the old Y was zero. A floor or ceiling hit runs
        /// afterwards on the already-updated speed, so a corner hit combines both.
        /// </summary>
        private bool Bounce(Vector2 collision)
        {
            if (bounceCount > 0)
            {
                Vector3 newSpeed = previousSpeed;
                if (collision.X != 0.0f)
                {
                    Vector2 speed = new Vector2(Math.Abs(newSpeed.X) * (float)ParisMath.GetRandom(0.6f, 0.75f), 0.0f);
                    float Ydir = newSpeed.Y != 0.0f ? Math.Sign(newSpeed.Y) : (ParisMath.GetRandom() < 0.5 ? 0.5f : -.5f);
                    speed.Y = Ydir * (float)(ParisMath.GetRandom() + ParisMath.GetRandom() + 0.5f) * (speed.X / 3.5f);

                    newSpeed = new Vector3(Math.Sign(collision.X) * speed.X, speed.Y, newSpeed.Z);
                }
                if (collision.Y != 0.0f)
                {
                    Vector2 speed = new Vector2(0.0f, Math.Abs(newSpeed.Y) * (float)ParisMath.GetRandom(0.6f, 0.75f));
                    // After more than 3 s without a bounce, a positive rebound gets at least 150 X
                    // speed added, so a mine with zero X speed still moves sideways.
                    if (bounceTimer > 3.0f && speed.Y > 0.0f)
                    {
                        // To protect against mine falling asleep
                        speed.X = (Math.Sign(newSpeed.X) * (float)ParisMath.GetRandom() * 100.0f) + 150.0f;
                    }
                    else
                    {
                        speed.X = Math.Sign(newSpeed.X) * (float)(ParisMath.GetRandom() + ParisMath.GetRandom() + 0.5f) * (speed.Y / 3.5f);
                    }

                    newSpeed = new Vector3(speed.X, Math.Sign(collision.Y) * speed.Y, newSpeed.Z);
                }

                // Each successful bounce uses one of the allowed bounces and restarts the
                // anti-settling timer.
                bounceCount--;
                bounceTimer = 0.0f;
                BodyComponent.Displacement.Speed = newSpeed;
                return true;
            }
            return false;
        }

        public override void Render()
        {
            base.Render();

            if (IsVisibleOnScreen && showFlash > 0)
            {
                --showFlash;
                // Draws the same frame again with the flash color, at a priority a small fraction
                // below the sprite's, so it sorts just apart from the sprite drawn by base.Render.
                Animator.Render(GetRenderPriority() - 0.0009765625f * 0.4f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, PlayerSettings.MINE_FLASH_COLOR);
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Starts the 1.5 s fuse and the bounce physics settings used while the
                        // mine is in flight.
                        Animator.CurrentAnimation = 0;
                        explosionDelay = 1.5f;
                        BodyComponent.Displacement.MaxSpeed = PlayerSettings.MINE_GRAVITY_MAX;
                        BodyComponent.Displacement.Acceleration = PlayerSettings.MINE_BOUNCE_ACCEL;
                        break;
                    }
                case FSM.StateStep.Update:
                    {
                        bounceTimer += deltaTime;
                        // Tile contact with no bounces left switches the body to sliding
                        // acceleration.
                        if (BodyComponent.PlayfieldCollision.Length() > 0.0f && !Bounce(BodyComponent.PlayfieldCollision))
                        {
                            BodyComponent.Displacement.Acceleration = PlayerSettings.MINE_SLIDE_ACCEL;
                        }
                        // In the last 0.5 s, the flash is on for roughly the first half of each
                        // 0.1 s window. For example, 0.43 leaves 0.03 and flashes; 0.47 leaves
                        // 0.07 and does not.
                        if (explosionDelay < 0.5f && (explosionDelay % 0.10) < 0.05)
                        {
                            showFlash = 2;
                        }
                        explosionDelay -= deltaTime;
                        if (explosionDelay <= 0.0f)
                        {
                            fsm.ChangeState((byte)States.Explode);
                        }

                        smokeTimer -= deltaTime;
                        if (smokeTimer < 0.0f)
                        {
                            // Adds the interval rather than resetting it, so the leftover time
                            // carries over. At most one puff spawns per frame.
                            smokeTimer += 0.04f;
                            GameFX smoke = GameFX.Spawn(GameFX.Types.SmokeTrail, Position + new Vector3(2.0f, -16.0f, 0.0f));
                            smoke.Animator.CurrentAnimation = (int)ParisMath.GetRandom(4, 7);
                            smoke.Throw(new Vector3(0.0f, -60.0f, 0.0f), new Vector3((float)ParisMath.GetRandom(-10.0f, 10.0f), -20.0f, 0.0f));
                            smoke.BodyComponent.Displacement.Acceleration = new Vector3(100.0f, 180.0f, 0.0f);
                        }

                        // Must run last in the update so the next frame's Bounce sees this frame's
                        // speed.
                        previousSpeed = BodyComponent.Displacement.Speed;
                        break;
                    }
            }
        }

        public void StateExplode(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Hides the sprite and stops all motion, so only the spawned effect shows
                        // the blast.
                        AudioManager.Singleton.PlaySound((int)SndID.ExplosionSmall);
                        Animator.Visible = false;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        fx = GameFX.Spawn(GameFX.Types.Explosion, Position + new Vector3(0.0f, -20.0f, 0.0f));
                        fx.Animator.CurrentAnimation = 2;

                        // Damage multiplier. For example, ExtraBombDamage 25 gives k = 1.25, which
                        // makes 50 damage and a 6.25×6.25 shake lasting 0.375 s.
                        float k = 1f + owner.Status.Stats.ExtraBombDamage / 100f;

                        fx.SetAttackBox(CollisionMask.Player | CollisionMask.Enemy | CollisionMask.DamageBox | CollisionMask.Hazard | CollisionMask.NoTriggerbox,
                          new DamageInfo(owner, 40.0f*k, DamageFlag.Bomb | DamageFlag.Explosion));

                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(5,5) * k, .3f * k);
                        Scene2d.Active.ApplyPlayfieldFlash(Engine.Graphics.Playfield.Playfield.FlashLayers.All, BACKGROUND_FLASH_COLOR_START, BACKGROUND_FLASH_COLOR_END,
                            BACKGROUND_FLASH_COLOR_BLEND_DELAY, BaCKGROUND_OPACITY, BACKGROUND_FLASH_DELAY);
                       

                        
                        break;
                    }
                case FSM.StateStep.Update:
                    {
                        // The mine stays active, with nothing visible, until its explosion effect
                        // finishes.
                        if (!fx.Active)
                        {
                            fx = null;
                            Active = false;
                        }
                        break;
                    }
            }
        }
    } 
}
