/*
 * A thrown device flies under gravity, bounces off solid tiles, and switches from Idle to Explode
 * on its first tile contact or when its one-second fuse runs out. Throw sets the launch velocity
 * and the owner. Reset restores the collision masks and returns to Idle, and the state methods
 * registered in AddStates drive the rest. Entering Explode freezes every IFreezable the scene
 * currently processes for the whole effect duration, then shakes the camera, flashes the screen
 * and plays a sound. Each later frame renews a short freeze and keeps bouncing until
 * freezeEffectTimer drops below zero, which deactivates the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.System.FSM;
using Paris.Engine.Scene;
using Paris.Damage;
using Paris.Engine.Graphics.Playfield;
using Paris.Game.HUD;
using Paris.Game.Data;

namespace Paris.Game.Actor.Objects
{
    public class EMP : Actor2d
    {
        public const string FREEZE_GLOBE_BREAK_EFFECT_TEMPLATE = "FX\\ParticlePatternFreezeGlobeBreak";
        public const string FREEZE_BLAST_EFFECT_TEMPLATE = "FX\\ParticlePatternFreezeBlast";

        /// <summary>
        /// Values are cast to byte and used as FSM state ids in SetState and ChangeState.
        /// </summary>
        enum States
        {
            Idle,
            Explode,
            Count
        }

        /// <summary>
        /// Seconds left in Idle before exploding without a collision; entering Idle sets it to 1.
        /// </summary>
        float explosionDelay = 0;
        /// <summary>
        /// Seconds the explosion keeps freezing objects; it counts down in Explode and deactivates
        /// the object once it goes below zero.
        /// </summary>
        float freezeEffectTimer;
        /// <summary>
        /// Set by Throw. It becomes the damage source and receives the HUD effects; Explode reads
        /// its stats without a null check.
        /// </summary>
        Player owner = null;
        /// <summary>
        /// Velocity recorded at the end of each Idle frame; Bounce reflects this value rather than
        /// the body's current speed.
        /// </summary>
        Vector3 previousSpeed;
        /// <summary>
        /// Number of remaining Render calls that draw the extra white frame; in Explode the sprite
        /// stays visible until it reaches zero.
        /// </summary>
        int showFlash;
        /// <summary>
        /// Seconds since the last bounce or since entering Idle; a value above 3 selects the fixed
        /// horizontal kick in Bounce.
        /// </summary>
        float bounceTimer;
        int bounceCount;

        public override void Init()
        {
            base.Init();

            // Registers one pooled instance of each freeze effect pattern during Init, before any
            // explosion asks for them.
            GameObjectPoolManager.Singleton.AddPool(FREEZE_BLAST_EFFECT_TEMPLATE, 1);
            GameObjectPoolManager.Singleton.AddPool(FREEZE_GLOBE_BREAK_EFFECT_TEMPLATE, 1);
        }

        public override Paris.Engine.Physic.CollisionMask GetAttackBoxType()
        {
            return Paris.Engine.Physic.CollisionMask.Enemy | 
                   Paris.Engine.Physic.CollisionMask.Special3;
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateExplode));
        }

        public override void Reset()
        {
            base.Reset();

            explosionDelay = 0;
            showFlash = 0;
            // Hits the environment, enemies, players and solid tiles, which are the tile contacts
            // that trigger bounces, while being typed as a player object itself.
            BodyComponent.CollideWith = Paris.Engine.Physic.CollisionMask.Environment | Paris.Engine.Physic.CollisionMask.Enemy | Paris.Engine.Physic.CollisionMask.Player;
            BodyComponent.CollideWithTiles = Paris.Engine.Physic.PlayfieldMask.Solid;
            BodyComponent.CollisionType = Paris.Engine.Physic.CollisionMask.Player;

            // Idle's Enter step arms the one-second fuse.
            fsm.SetState((byte)States.Idle);

            bounceCount = 0;
            bounceTimer = 0;
            previousSpeed = Vector3.Zero;
        }
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            // Deactivates whenever the scene is suspended, whatever state it is in.
            Active = false;
        }

        public void Throw(Vector3 direction, Player owner)
        {
            // A constant push of 150 on X is added on top of player gravity on Y.
            BodyComponent.Displacement.Acceleration = new Vector3(
                150f, PlayerSettings.GRAVITY_ACCEL.Y, 0);
            // X gets 175 per unit of aim plus 50 toward the facing side. Y uses aim Y capped at
            // -0.02, so it is never above -152.5. Example: aim (1, 0) facing right gives (225,
            // -0.02*125-150 = -152.5).
            BodyComponent.Displacement.Speed = new Vector3(
                direction.X * 175 + (owner.IsFacingRight ? 1 : -1) * 50,
                Math.Min(direction.Y, -0.02f) * 125 - 150,
                0);
            BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
            Animator.CurrentFrameID = ParisMath.GetRandom(0, Animator.CurrentAnimationFrameCount - 1);

            this.owner = owner;
        }
        public override void Render()
        {
            base.Render();

            // Draws the current frame again in white. The counter is consumed here, so it counts
            // rendered frames rather than ticks.
            if (showFlash > 0)
            {
                showFlash--;
                Animator.Render(0, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Color.White);
            }
        }

        /// <summary>
        /// Replaces the velocity with a damped reflection of previousSpeed. The sign of the
        /// collision vector sets the new direction on the axis that was hit, the magnitude keeps a
        /// random 60-75% of the old speed, and the other axis gets a random share of that new
        /// magnitude.
        /// </summary>
        void Bounce(Vector2 collision)
        {
            const float DECAY = 0.6f;
            Vector3 displacement = previousSpeed;

            // Wall hit. Y keeps its old sign, or a random one if it was zero. Example: old X 200
            // with decay 0.6 gives X 120 and Y 120/3.5 ≈ 34.3 times (0.5 plus two random values),
            // about 51.4 when both randoms are 0.5.
            if (collision.X != 0)
            {
                Vector2 speed = new Vector2(Math.Abs(displacement.X) * ParisMath.GetRandom(DECAY, DECAY + 0.15f), 0);
                float newY = displacement.Y != 0 ? Math.Sign(displacement.Y) : ParisMath.GetRandom() < 0.5f ? 0.5f : -0.5f;
                speed.Y = newY * (float)(ParisMath.GetRandom() + ParisMath.GetRandom() + 0.5f) * (speed.X / 3.5f);
                displacement = new Vector3(Math.Sign(collision.X) * speed.X, speed.Y, displacement.Z);
            }

            // If both axes collided, this branch starts from the values the X branch just wrote.
            if (collision.Y != 0)
            {
                Vector2 speed = new Vector2(0, Math.Abs(displacement.Y) * ParisMath.GetRandom(DECAY, DECAY + 0.15f));
                // speed.Y is non-negative by construction, so this only rules out zero. The branch
                // sets X to 150 plus a random term of up to 100 whose sign follows the old X
                // speed: moving left with a random of 0.5 gives 150 - 50 = 100.
                if (bounceTimer > 3 && speed.Y > 0)
                {
                    speed.X = Math.Sign(displacement.X) * (float)(ParisMath.GetRandom() * 100) + 150;
                }
                else
                {
                    speed.X = Math.Sign(displacement.X) *
                              (float)(ParisMath.GetRandom() + ParisMath.GetRandom() + 0.5f) *
                              (speed.Y / 3.5f);
                }
                displacement = new Vector3(speed.X, Math.Sign(collision.Y) * speed.Y, displacement.Z);
            }

            // Restarts the time-since-bounce that the 3-second rule above checks.
            bounceTimer = 0;
            BodyComponent.Displacement.Speed = displacement;
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        Animator.Visible = true;
                        Animator.CurrentAnimation = 0;

                        // One-second fuse before exploding in mid-air.
                        explosionDelay = 1;
                        bounceTimer = 0;
                        break;
                    }
                case FSM.StateStep.Normal:
                    {
                        explosionDelay -= deltaTime;
                        bounceTimer += deltaTime;

                        // A tile contact bounces first and then explodes, so the explosion starts
                        // with the rebound velocity.
                        if (BodyComponent.PlayfieldCollision != Vector2.Zero ||
                            explosionDelay <= 0)
                        {
                            if (BodyComponent.PlayfieldCollision != Vector2.Zero)
                            {
                                Bounce(BodyComponent.PlayfieldCollision);
                            }

                            bounceCount++;
                            fsm.ChangeState((byte)States.Explode);
                        }

                        // Recorded after the collision check, so the next frame's Bounce sees this
                        // frame's speed.
                        previousSpeed = BodyComponent.Displacement.Speed;
                        break;
                    }
            }
        }
        public void StateExplode(FSM.StateStep stateStep, float deltaTime)
        {
            // True whenever Throw assigned an owner; it is forwarded to every Freeze call.
            bool useOwner = owner != null;

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        attackBoxDmgInfo = new DamageInfo(owner, 0, Damage.DamageFlag.EMP);
                        // The base 3 seconds is scaled by ExtraEMPDuration as a percentage.
                        // Example: 50 gives 3 * 1.5 = 4.5 s. The int cast drops any fractional
                        // percent.
                        freezeEffectTimer = 3 * (1 + (int)owner.Status.Stats.ExtraEMPDuration / 100f);

                        Scene2d.Active.CollisionManager.InvalidateGameObject(this);

                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(1, 1), 0.5f);
                        Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.Player, 
                            Color.White, Color.White, 0.0f, 1.0f, 0.2f);

                        // The first freeze covers the whole duration plus 0.1 s for each object
                        // the scene is processing right now.
                        List<GameObjectLayer.GameObjectData> gameObjects = Scene2d.Active.GameObject2dList;
                        for (int i = 0; i < gameObjects.Count; i++)
                        {
                            GameObject2d gameObject = gameObjects[i].gameObject;
                            if (Scene2d.Active.ShouldProcessGameObject(gameObject))
                            {
                                IFreezable freezable = (gameObject as IFreezable);
                                if (freezable != null)
                                {
                                    freezable.Freeze(freezeEffectTimer + 0.1f, useOwner);
                                }
                            }
                        }

                        // Four rendered frames of white flash; after they are used up, Normal
                        // hides the sprite.
                        showFlash = 4;

                        Animator.PlaySpeed = 0.2f;

                        if (owner != null && owner.PersonalHUD != null)
                        {
                            owner.PersonalHUD.ParticleSystem.SpawnPattern(Paris.Game.Effects.ParticlePattern.ParticlePatternTypes.FreezeGlobeBreak, Position);
                        }

                        Engine.Audio.AudioManager.Singleton.PlaySound((int)Data.SndID.SubweaponEMP);

                        break;
                    }
                case FSM.StateStep.Normal:
                    {
                        if (owner != null && owner.PersonalHUD != null)
                        {
                            owner.PersonalHUD.EmpActive = true;
                        }

                        if (showFlash <= 0)
                        {
                            Animator.Visible = false;
                        }

                        bounceTimer += deltaTime;

                        // The device keeps bouncing during the explosion. previousSpeed is no
                        // longer updated in this state, so each bounce here reflects the last Idle
                        // speed.
                        if (BodyComponent.PlayfieldCollision.Length() > 0)
                        {
                            Bounce(BodyComponent.PlayfieldCollision);
                            bounceCount++;
                        }

                        freezeEffectTimer -= deltaTime;
                        Scene2d scene = Scene2d.Active;

                        scene.CollisionManager.InvalidateRigidBody(BodyComponent);
                        scene.CollisionManager.InvalidateGameObject(this);

                        // Re-applies a 0.1 s freeze every frame, so objects that start being
                        // processed after the blast are also frozen until the timer ends.
                        List<GameObjectLayer.GameObjectData> gameObjects = scene.GameObject2dList;
                        for (int i = 0; i < gameObjects.Count; i++)
                        {
                            GameObject2d gameObject = gameObjects[i].gameObject;
                            if (Scene2d.Active.ShouldProcessGameObject(gameObject))
                            {
                                IFreezable freezable = (gameObject as IFreezable);
                                if (freezable != null)
                                {
                                    freezable.Freeze(0.1f, useOwner);
                                }
                            }
                        }

                        // The final 0.1 s freeze lets objects thaw shortly after deactivation.
                        if (freezeEffectTimer < 0)
                        {
                            Active = false;
                        }
                        break;
                    }
            }
        }
    }
}
