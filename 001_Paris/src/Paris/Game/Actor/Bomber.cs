/*
 * Drives a flying enemy that cruises horizontally, turns around when it hits a playfield wall, and
 * releases one projectile when a target player enters a zone stretched ahead of and below it.
 * Reset sets up the body's collision and fly speed, arms the attack timer and enters Idle. Idle
 * counts that timer down and picks Turn or Preattack. Preattack and Attack each wait for their
 * animation to end, and Attack fires once on entry and rearms the timer with BombCooldown. IsGhost
 * swaps the bomb for a ghost grenade.
 */
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.System.FSM;
using Paris.Damage;
using Paris.Engine.Physic;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Engine.Audio;

namespace Paris.Game.Actor
{
    class Bomber : Enemy
    {
        /// <summary>
        /// Values start at EnemyStates.Count so they follow the base enemy states; AddStates
        /// registers Turn, Preattack and Attack in this same order.
        /// </summary>
        protected enum BomberStates
        {
            Turn = (int)EnemyStates.Count,
            Preattack,
            Attack,

            Count,
            Custom = Count
        };

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Speed at which this enemy moves.")]
        public float Speed
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Rate at which this enemy's speed increases.")]
        public float Acceleration
        {
            get;
            set;
        }

        /// <summary>
        /// Seconds left before Idle may start an attack; set to InitialDelay on Reset and to
        /// BombCooldown after each attack, and counted down only in Idle.
        /// </summary>
        private float attackTimer = 0;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Distance from the player before dropping a bomb (must take into account movement speed).")]
        public float AttackDistance
        {
            get;
            set;
        }

        /// <summary>
        /// World-space rectangle that a target's collision box must touch to trigger an attack;
        /// rebuilt on Reset and on every Idle update.
        /// </summary>
        private Rectangle attackZone;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Rate at which this enemy's speed decreases during attack.")]
        public float AttackDeceleration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Offset from the enemy of where it should spawn its bombs from.")]
        public Vector3 BombSpawnOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Time between each series of bombs.")]
        public float BombCooldown
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Delay before the first attack.")]
        public float InitialDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Is Ghost Variant ?")]
        public bool IsGhost
        {
            get;
            set;
        }


        /// <summary>
        /// The view area is 1000 by 800 with its corner at -500, -400, so it is centred on the
        /// actor; Init passes it to UpdateViewZone.
        /// </summary>
        public Bomber()
        {
            InitialDelay = 0.3f;
            AttackDeceleration = 100;

            viewDistance.Width = 1000;
            viewDistance.Height = 800;
            viewDistance.X = -500;
            viewDistance.Y = -400;
        }

        public override bool HasDynamicBoxes { get { return true; } }

        protected override float SpreadForDebrisFX { get { return MathHelper.TwoPi; } }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateTurn));
            fsm.AddState(new FSM.State(StatePreattack));
            fsm.AddState(new FSM.State(StateAttack));
        }

        public override void Init()
        {
            base.Init();

            UpdateViewZone(ViewDistance);

            // Only the pool for the projectile this variant releases is created, with room for one
            // object, matching the single projectile per attack.
            if (IsGhost)
            {
                GameObjectPoolManager.Singleton.AddPool("Objects\\Grenade", 1);
                return;
            }

            GameObjectPoolManager.Singleton.AddPool("Bullets\\Bomb", 1);
        }

        public override void Reset()
        {
            base.Reset();

            if (BodyComponent != null)
            {
                // Players are the only collision mask, and platform tiles are added to whatever
                // tile mask the body already has.
                BodyComponent.CollideWith = CollisionMask.Player;
                BodyComponent.CollideWithTiles = BodyComponent.CollideWithTiles.Add(PlayfieldMask.Platform);
                BodyComponent.LinkIgnore = true;

                ResetFlySpeed();
            }

            // Idle will not attack until this has counted down to zero or below.
            attackTimer = InitialDelay;
            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.None)
            {
                DamageID = int.MinValue
            };
            StopZoneDamage();
            UpdateAttackZone();

            fsm.SetState((int)States.Idle);
        }

        /// <summary>
        /// A no-op, so starting zone damage has no effect on this enemy.
        /// </summary>
        protected override void StartZoneDamage() { /* Intentionally empty */ }

        /// <summary>
        /// Restarts horizontal flight from rest: Acceleration stays positive while MaxSpeed carries
        /// the direction, so Speed 120 facing left gives MaxSpeed.X of -120. Called from Reset and
        /// from Turn's exit, after the sprite flip.
        /// </summary>
        private void ResetFlySpeed()
        {
            BodyComponent.Displacement.Acceleration = new Vector3(Acceleration, 0, 0);
            BodyComponent.Displacement.MaxSpeed = new Vector3(IsFacingRight ? Speed : -Speed, 0, 0);
            BodyComponent.Displacement.Speed = Vector3.Zero;
        }

        /// <summary>
        /// Marks the bomb spawn point with a 2 by 2 magenta square, mirroring BombSpawnOffset to
        /// the facing side.
        /// </summary>
        private void RenderInfo()
        {
            Rectangle something = new Rectangle(-1, -1, 2, 2);
            Renderer.Singleton.DrawRectangle(ParisMath.OffsetExt(something, Position + ParisMath.InvertFacing(BombSpawnOffset, IsFacingRight)), Color.Magenta);
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
            RenderInfo();
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                RenderInfo();
            }
        }

        /// <summary>
        /// Widens the body's world collision rectangle by AttackDistance toward the facing side:
        /// widening alone extends it rightward, so when facing left X also moves back by the same
        /// amount. With X 10, width 20 and distance 100, facing right covers 10 to 130 and facing
        /// left -90 to 30.
        /// </summary>
        private void UpdateAttackZone()
        {
            Rectangle playerRect = ParisMath.OffsetExt(BodyComponent.CollisionRect, Position);
            int attackDistance = (int)AttackDistance;

            playerRect.Width += attackDistance;
            if (!IsFacingRight)
            {
                playerRect.X -= attackDistance;
            }

            attackZone = ParisMath.Union(playerRect, Position.X, (float)ViewZone.Bottom); //  Add the view zone height to the rectangle so the bomber can "see" the player off-screen.
        }

        /// <summary>
        /// After the base Idle, each update counts down the timer and refreshes the zone. A
        /// horizontal playfield collision sends the bomber to Turn before any target check;
        /// otherwise it attacks only when a target is found, the timer has run out and the target's
        /// world collision box meets the zone.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_flyingbomber01AnimList.FlyingbomberIdle;
                    break;
                case FSM.StateStep.Update:
                    attackTimer -= deltaTime;

                    UpdateAttackZone();

                    if (BodyComponent.HasCollidedWithPlayfieldOnX)
                    {
                        fsm.ChangeState((int)BomberStates.Turn);
                    }
                    else if (UpdateTarget(true))
                    {
                        Player target = GetTargetPlayer();

                        if (attackTimer <= 0 && attackZone.Intersects(target.BodyComponent.GetCollisionAtWorldPos()))
                        {
                            fsm.ChangeState((int)BomberStates.Preattack);
                        }
                    }
                    break;
                default: break;
            }
        }

        public void StatePreattack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_flyingbomber01AnimList.FlyingbomberPreattack;
                    break;
                case FSM.StateStep.Update:

                    if (Animator.Finished)
                    {
                        fsm.ChangeState((int)BomberStates.Attack);
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Fires once on entry from the mirrored spawn offset: the ghost variant throws a ghost
        /// grenade with speed vector (0, -1, 0) and shot damage, others go through Shoot with the
        /// bomber settings.
        /// </summary>
        public void StateAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    Animator.CurrentAnimation = (int)AnimationData.Sp_flyingbomber01AnimList.FlyingbomberAttack;

                    if (IsGhost)
                    {
                        Grenade.Throw(this, Position + ParisMath.InvertFacing(BombSpawnOffset, IsFacingRight), new Vector3(0, -1, 0), GrenadeTypes.Ghost, GetShootDmg());
                    }
                    else
                    {
                        Shoot(BombSpawnOffset, Vector3.Zero, ProjectileSettingType.Bomber);
                    }

                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.SP_FlyingBomber_puke01, (int)SndID.SP_FlyingBomber_puke02), -1);
                    break;
                case FSM.StateStep.Update:

                    // The cooldown is rearmed only once the animation ends, and a wall touched
                    // meanwhile leads straight to Turn instead of Idle.
                    if (Animator.Finished)
                    {
                        attackTimer = BombCooldown;
                        if (BodyComponent.HasCollidedWithPlayfieldOnX)
                        {
                            fsm.ChangeState((int)BomberStates.Turn);
                        }
                        else
                        {
                            fsm.ChangeState((int)States.Idle);
                        }
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Waits for the turn animation, then returns to Idle; the flip and speed reset run on
        /// exit, so flight restarts from zero in the new direction only after the animation.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_flyingbomber01AnimList.FlyingbomberTurn;
                    break;
                case FSM.StateStep.Update:

                    if (Animator.Finished)
                    {
                        fsm.ChangeState((int)States.Idle);
                    }
                    break;
                case FSM.StateStep.Exit:
                    Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                    ResetFlySpeed();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// On entering death the contact damage info is dropped, movement stops, the sprite is
        /// hidden without blinking and an explosion spawns at the actor's position.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Enter)
            {
                attackBoxDmgInfo = null;
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;
                GameFX.Spawn(GameFX.Types.Explosion, Position);
            }
        }
    };
}
