using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Projectiles;
using Paris.System;
using Paris.System.FSM;
using Math = global::System.Math;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// Bouncing hazard that never takes damage. It turns back deflectable hits and hookshots, and
    /// only friendly freezes stop it.
    /// </summary>
    public class HazardBouncySpikedBall : Actor2d, IFreezable
    {

        public enum States
        {
            Idle = 0
        }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
        [Description("The rate at which this enemy accelerates.")]
        public float Acceleration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
        [Category("Class")]
        [Description("The speed this enemy moves.")]
        public float Speed { get; set; }


        [Category("Class")]
        [Description("Raw Damage")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
        public float RawDamage { get; set; }

        private float freezeTimer = 0;
        private bool freezePreviousRigidBodyState = false;

        public HazardBouncySpikedBall()
        {
            RawDamage = 10;
        }
        public override void Init()
        {
            base.Init();
        }
        public override void Reset()
        {
            base.Reset();

            // The body collides with the player and the playfield, and block tiles stop it.
            BodyComponent.LinkIgnore = true;
            BodyComponent.CollisionType = CollisionMask.Enemy | CollisionMask.HurtTarget;
            BodyComponent.CollideWithTiles = PlayfieldMask.Block;

            BodyComponent.CollideWith = CollisionMask.Player | CollisionMask.Playfield;

            // The sign of MaxSpeed.X sets the start direction, and Speed is copied in so it starts
            // at full speed. With Speed 40 and FaceRightOnStart false, MaxSpeed and Speed become
            // (-40, 40, 0).
            BodyComponent.Displacement.MaxSpeed = new Vector3(this.FaceRightOnStart ? 1.0f : -1.0f, 1.0f, 0) * this.Speed;
            BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
            // Acceleration is positive on both axes. Direction comes only from the sign of
            // MaxSpeed.
            BodyComponent.Displacement.Acceleration = new Vector3(1.0f, 1.0f, 0) * this.Acceleration;

            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.Pierce) { DamageID = int.MinValue}; //damageid as int.minvalue to ensure it won't overlap with the number of hooks in the game. hopefully.
            fsm.ChangeState((byte)States.Idle);
        }
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIdle));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            // Suspending the scene puts the ball back to its start direction and speed.
            this.Reset();
        }

        public override Rectangle GetSelectionZone()
        {
            Rectangle rect = Animator.GetCurrentFrameRect();
            // Frames no wider than 2 get a 10x10 box so the ball can still be picked. Frames
            // narrower than 8 grow by 2 on each side, so a width of 5 becomes 9.
            if (rect.Width <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }
            if (rect.Width < 8)
                rect.Inflate(2, 0);

            return ParisMath.OffsetExt(rect, Position);
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Player | CollisionMask.Environment;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.HurtTarget;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Enemy;
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            // A hookshot is turned back and false is returned, so base collision handling never
            // sees it.
            if (otherBody.Owner != null && (otherBody.CollideWith & CollisionMask.Enemy) != 0 && otherBody.Owner is HookShot) //if colliding with the hook
            {
                HookShot hook = (HookShot) otherBody.Owner;
                hook.Deflect();
                return false;
            }
            return base.OnCollision(childBody, otherBody);
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // The ID is recorded before anything else, so one damage instance is handled only
            // once.
            if (this.HitAlreadyProcessed(dmg.DamageID))
                return false;
            this.AddHitToProcessed(dmg.DamageID);

            // Deflectable attackers are turned back with a hit effect and a sound. Every path
            // returns false, so this never takes damage.
            if (hurtFrom is IDeflectable)
            {
                ((IDeflectable)hurtFrom).Deflect();
                GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.Position);
                AudioManager.Singleton.PlaySound((int)Data.SndID.Bounce01);
                return false;
            }
            return false;
        }

        public void Freeze(float duration, bool friendly)
        {
            // Zero or negative durations and non-friendly sources are ignored.
            if (duration > 0) //only freeze if the freeze duration is positive.
            {
                if (friendly) //only friendly things freeze this. Enemy ones would apply physics.
                {
                    //IMPORTANT it doesnt care what is freezing it, but it resets freeze timer. if it is already frozen.

                    //if setting it to frozen for the first time, save the rigid body state and set it to frozen instead.
                    if (freezeTimer <= 0)
                    {
                        freezePreviousRigidBodyState = BodyComponent.Displacement.Enabled; //store existing rigidbodystate
                        BodyComponent.Displacement.Enabled = false; //set as off, regardless of previous state.
                    }

                    freezeTimer = duration;
                }
            }
        }

        public override void Tick(float deltaTime)
        {
            //Only Ticks if Freeze Timer is not active (it doesn't matter which state this enemy is in.)
            if (freezeTimer > 0) //if freeze timer is still positive, countdown. Otherwise, Tick as normal.
            {
                // base.Tick is skipped while the timer is positive, so the state machine does not
                // run. The tick that takes the timer to zero or below still skips it.
                freezeTimer -= deltaTime;
                if (freezeTimer <= 0)
                    BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState; //reapply old rigidbody state.
            }
            else
            {
                //Only tick if there's no freeze
                base.Tick(deltaTime);
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Logic:
                    //When hitting walls, direction of the enemy should flip.

                    //horizontal: Wall Collision is -1 only when colliding with walls on the left (which means this needs to go right with +1.0f forces), vice versa.
                    if (BodyComponent.PlayfieldCollision.X != 0 && Math.Sign(BodyComponent.PlayfieldCollision.X) != Math.Sign(BodyComponent.Displacement.MaxSpeed.X))
                    {
                        BodyComponent.Displacement.MaxSpeed *= new Vector3(-1, 1, 1); //flip direction
                        // Speed is set too, so the reversal is immediate and not built up through
                        // acceleration.
                        BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed; //modify currentspeed too
                    }
                    if (BodyComponent.PlayfieldCollision.Y != 0 && Math.Sign(BodyComponent.PlayfieldCollision.Y) != Math.Sign(BodyComponent.Displacement.MaxSpeed.Y))
                    {
                        BodyComponent.Displacement.MaxSpeed *= new Vector3(1, -1, 1); //flip direction
                        BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed; //modify currentspeed too
                    }
                    break;
            }
        }
    }
}
