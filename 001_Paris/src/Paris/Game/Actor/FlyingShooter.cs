/*
 * Runs a stationary enemy that waits, then fires a ring of eight projectiles spread across its
 * attack animation, repeating the ring ShootAttackCount times before waiting again. Reset switches
 * off displacement and arms shootTimer with InitialDelay. StateIdle counts the timer down and
 * enters Shoot, and StateShoot fires one projectile for each listed animation frame that the
 * animation has moved past. Leaving Shoot re-arms the timer with ShootDelay, and StateDead hides
 * the actor and spawns an explosion.
 */
using System.ComponentModel;

using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
	public class FlyingShooter : Enemy
	{
        /// <summary>
        /// Shoot is cast to the byte id given to ChangeState, so it has to match the slot
        /// StateShoot takes when AddStates registers it after the inherited states.
        /// </summary>
        protected enum FlyingShooterStates
        {
            Shoot = 5,
            Count = 6,
            Custom = 6
        }

        /// <summary>
        /// Indexed by animation frame id: odd ids 3 to 17 each fire in one direction, four
        /// diagonals with half-unit components followed by the four axis directions, while null
        /// entries fire nothing and ids past the 18 entries are ignored.
        /// </summary>
        private static readonly ShotFrameInfo[] SHOT_FRAME_INFO = new ShotFrameInfo[]
        {
            null,
            null,
            null,
            new ShotFrameInfo(new Vector3(-.5f, -.5f, 0)),
            null,
            new ShotFrameInfo(new Vector3(.5f, .5f, 0)),
            null,
            new ShotFrameInfo(new Vector3(-.5f, .5f, 0)),
            null,
            new ShotFrameInfo(new Vector3(.5f, -.5f, 0)),
            null,
            new ShotFrameInfo(new Vector3(0, -1, 0)),
            null,
            new ShotFrameInfo(new Vector3(0, 1, 0)),
            null,
            new ShotFrameInfo(new Vector3(-1, 0, 0)),
            null,
            new ShotFrameInfo(new Vector3(1, 0, 0))
        };

		private float shootTimer;
        /// <summary>
        /// Rings left in the current shoot, reloaded from ShootAttackCount on entering Shoot and
        /// reduced each time the animation finishes.
        /// </summary>
        private float attackCounter;        
        /// <summary>
        /// Last frame id already handled, so each frame's shot fires once per run of the animation.
        /// </summary>
        private int previousFrame;
		
		public FlyingShooter()
		{
            // ShootDelay is not set here, so unless it is assigned elsewhere it stays 0 and the
            // next shoot starts on the first idle update after one ends.
            this.InitialDelay = .3f;
			this.ShootAttackCount = 2;
			this.ShootStartDistance = 40;
		}


        private class ShotFrameInfo
        {
            public Vector3 Direction;
            public ShotFrameInfo(Vector3 direction)
            {
                Direction = direction;
            }
        }

        /*  Movement ATTRIBUTES  */
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Delay before the first attack.")]
        [Category("Class")]
        public float InitialDelay { get; set; }

        [Description("Delay between each attack.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float ShootDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Distance from the center offset, used for placing projectiles along 360 degree shot path.")]
        [Category("Class")]
        public float ShootStartDistance { get; set; }

        [Description("Slight offset from the pivot point used for positioning the bullets.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public Vector3 ShootCenterOffset { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Number of attacks (full revolutions) to perform when shooting.")]
        [Category("Class")]
        public float ShootAttackCount { get; set; }


        public override void Init()
        {
            //inits all the properties that are not instance dependent and
            //can be shared across multiple instances of the type
            base.Init();
		}
		
		public override void Reset()
		{
			base.Reset();

            this.shootTimer = InitialDelay;
            this.attackCounter = 0;

            this.BodyComponent.Displacement.MaxSpeed = this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.Acceleration = Vector3.Zero;
            // Displacement is switched off as well as zeroed, and the body collides with nothing.
            this.BodyComponent.Displacement.Enabled = false;
            this.BodyComponent.CollideWith = CollisionMask.None;
            
            this.BodyComponent.LinkIgnore = true;
		}		
		
		protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StateShoot));

		}


        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    this.Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingshooter01AnimList.FlyingshooterIdle;
                    break;
                case FSM.StateStep.Update:
                    // With the default InitialDelay of 0.3, the first shoot starts on the first
                    // idle update at or after 0.3 seconds.
                    this.shootTimer -= deltaTime;

                    if (this.shootTimer <= 0)
                    {
                        this.fsm.ChangeState((byte)FlyingShooterStates.Shoot);
                    }
                    break;
            }
        }

        public void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    this.Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingshooter01AnimList.FlyingshooterAttack;
                    AudioManager.Singleton.PlaySound(252, -1);
                    
                    this.previousFrame = 0;
                    this.attackCounter = this.ShootAttackCount;
                    break;
                case FSM.StateStep.Update:
                    // Every frame id from previousFrame up to, but not including, the current one
                    // is handled, so frames skipped in a long update still fire and a frame fires
                    // only once the animation has moved past it; going from frame 2 to frame 6
                    // handles 2 to 5 and fires the shots for 3 and 5.
                    for (int i = this.previousFrame; i < this.Animator.CurrentFrameID; i++)
                    {
                        if (i < SHOT_FRAME_INFO.Length)
                        {
                            ShotFrameInfo shotInfo = SHOT_FRAME_INFO[i];

                            if (shotInfo != null)
                            {
                                // With the default ShootStartDistance of 40, frame 11's direction
                                // (0, -1, 0) starts the shot at ShootCenterOffset plus (0, -40, 0)
                                // with velocity (0, -100, 0), both then passed through
                                // InvertFacing for the current facing.
                                Vector3 shootCenter = this.ShootCenterOffset + (shotInfo.Direction * this.ShootStartDistance);
                                Vector3 shootVelocity = shotInfo.Direction * 100;
                                
                                this.Shoot(ParisMath.InvertFacing(shootCenter, this.IsFacingRight), ParisMath.InvertFacing(shootVelocity, this.IsFacingRight), ProjectileSettingType.Sniper, null);
                            }
                        }
                    }                                   
                    
                    this.previousFrame = this.Animator.CurrentFrameID;

                    // Each finish counts one ring and resets previousFrame to 0 so frame ids from
                    // the start are handled again; with ShootAttackCount 2 the state returns to
                    // Idle after the second finish.
                    if (this.Animator.Finished)
                    {
                        this.attackCounter--;
                        this.previousFrame = 0;

                        if (this.attackCounter <= 0)
                        {
                            this.fsm.ChangeState((byte)States.Idle);
                        }
                    }
                    
                    break;
                case FSM.StateStep.End:
                    // Re-arms the idle countdown on leaving Shoot.
                    this.shootTimer = this.ShootDelay;
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Begin)
            {                
                this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                this.Animator.Visible = false;

                // The explosion is centred on the world-space collision box rather than on
                // Position.
                GameFX.Spawn(GameFX.Types.Explosion, this.BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());                
            }
        }
	}
}
