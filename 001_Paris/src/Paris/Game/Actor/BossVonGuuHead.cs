/*
 * Animates the Von Guu boss's severed head, which is thrown from a pooled single instance, falls
 * under gravity and bounces off walls. Reset gives it the throw speed, the horizontal speed cap
 * and gravity, plus the flying collision box. Each Tick checks tile contacts reported by the body:
 * the first floor contact switches to the ground animation and box and adds a small hop, and the
 * second contact stops all motion and sets IsDone. Any wall contact mirrors the horizontal speed
 * and cap, and the laugh sound is tied to the ground animation's first frame.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.AnimationData;

namespace Paris.Game.Actor
{
    /// <summary>
    /// This is the head that spins through the air, bounces off walls
    /// and splats on the ground.
    /// </summary>
    class BossVonGuuHead : Actor2d
    {
        private const string ACTOR_TEMPLATE = "Enemy\\Boss\\BossVonGuuHead";

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ActorTemplate),
         global::System.ComponentModel.Description("Ground Bounce Impulse"),
         global::System.ComponentModel.Category("Class")]
        public Vector3 GroundBounceImpulse { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ActorTemplate),
         global::System.ComponentModel.Description("Throw Impulse"),
         global::System.ComponentModel.Category("Class")]
        public Vector3 ThrowImpulse { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ActorTemplate),
         global::System.ComponentModel.Description("Throw Max Speed"),
         global::System.ComponentModel.Category("Class")]
        public Vector3 ThrowMaxSpeed { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ActorTemplate),
         global::System.ComponentModel.Description("Collision Box when head is flying"),
         global::System.ComponentModel.Category("Class")]
        public Rectangle FlyingHeadCollisionBox { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ActorTemplate),
         global::System.ComponentModel.Description("Collision Box when Ground"),
         global::System.ComponentModel.Category("Class")]
        public Rectangle GroundCollisionBox { get; set; }

        /// <summary>
        /// Set only after the second floor contact in Tick and cleared by Reset, so callers can
        /// poll it to learn when the head has come to rest.
        /// </summary>
        public bool IsDone { get; set; }

        public BossVonGuuHead()
        {
            GroundBounceImpulse = new Vector3(0.0f, -100.0f, 0.0f);
            // A negative X starts the head moving left, and a negative Y starts it moving upward
            // against gravity.
            ThrowImpulse = new Vector3(-55.0f, -200.0f, 0.0f);
            ThrowMaxSpeed = new Vector3(-70.0f, 0.0f, 0.0f);
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();

            Animator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuFlyinghead;

            if (BodyComponent != null)
            {
                BodyComponent.Displacement.Speed = ThrowImpulse;
                // The X cap comes from ThrowMaxSpeed and the Y cap from the gravity maximum;
                // multiplying by UnitX drops the Y and Z of ThrowMaxSpeed.
                BodyComponent.Displacement.MaxSpeed = ThrowMaxSpeed * Vector3.UnitX + PlayerSettings.GRAVITY_MAX;
                BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                // In editor mode the template's collision box is kept, so the flying box is
                // applied only during play.
                if(!ContextManager.Singleton.EditorMode)
                    BodyComponent.CollisionRect = FlyingHeadCollisionBox;
            }

            IsDone = false;
        }

        public override void CreateBody()
        {
            base.CreateBody();

            if (BodyComponent != null)
            {
                BodyComponent.CollideWith = CollisionMask.Enemy;
                BodyComponent.CollideWithTiles = PlayfieldMask.Solid;
            }
        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            // The editor preview shows the resting ground pose instead of the flying animation
            // chosen in Reset.
            Animator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuGroundhead;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // The check uses the current animation as the phase: flying means the floor has not
            // yet been touched.
            if (Animator.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuFlyinghead &&
                BodyComponent != null && BodyComponent.PlayfieldCollision.Y != 0)
            {
                AudioManager.Singleton.PlaySound((int)SndID.VonGuu_HeadBouncingGround, -1);
                Animator.CurrentAnimation = (int)Sp_boss_vonguuAnimList.VonguuGroundhead;
                BodyComponent.CollisionRect = GroundCollisionBox;
                BodyComponent.Displacement.Speed = GroundBounceImpulse;
                // Halving the X cap slows the rolling hop, for example from -70 to -35.
                BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.MaxSpeed * new Vector3(0.5f, 1.0f, 0.0f);
            }
            else if (Animator.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuGroundhead &&
                     BodyComponent != null && BodyComponent.PlayfieldCollision.Y != 0)
            {
                BodyComponent.Displacement.Speed = Vector3.Zero;
                BodyComponent.Displacement.Acceleration = Vector3.Zero;
                BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                IsDone = true;
            }

            // Negating both speed and cap keeps their signs matched, so a cap of -35 becomes 35
            // and the head can move right after a wall hit. The Z component is reset to 0.
            if (BodyComponent.PlayfieldCollision.X != 0)
            {
                BodyComponent.Displacement.Speed = new Vector3(-BodyComponent.Displacement.Speed.X, BodyComponent.Displacement.Speed.Y, 0.0f);
                BodyComponent.Displacement.MaxSpeed = new Vector3(-BodyComponent.Displacement.MaxSpeed.X, BodyComponent.Displacement.MaxSpeed.Y, 0.0f);
            }

            // The sound is requested on every tick in which the ground animation shows frame 0.
            if (Animator.CurrentAnimation == (int)Sp_boss_vonguuAnimList.VonguuGroundhead &&
                Animator.CurrentFrameID == 0)
            {
                AudioManager.Singleton.PlaySound((int)SndID.VonGuuLaugh, -1);
            }
        }

        public static void Allocate()
        {
            // The pool holds one head, so Spawn draws on a single pooled object.
            GameObjectPoolManager.Singleton.AddPool(ACTOR_TEMPLATE, 1);
        }

        public static BossVonGuuHead Spawn(Vector3 position)
        {
            return (BossVonGuuHead)GameObjectPoolManager.Singleton.SpawnObject(
                ACTOR_TEMPLATE,
                position,
                global::System.Guid.Empty);
        }
    }
}
