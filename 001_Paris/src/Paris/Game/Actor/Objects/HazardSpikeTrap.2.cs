/*
 * A spike strip Width tiles long that cycles Idle, Warning, Attack, Retract and back to Idle
 * through a four-state FSM. A player touching its rigid body arms it from Idle, but only when that
 * player has also hit playfield on the axis the trap faces. Each state's Init applies one row of
 * ANIMATIONS to a three-piece BeamAnimator and invalidates the object in the collision manager.
 * Warning and Retract advance when all three pieces finish, and Attack advances once attackTimer
 * reaches AttackDuration. Damage comes only from GetAttackBox during Attack. Init creates the body
 * that Reset then configures, so Init must come first.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Paris.System.FSM;
using Paris.Engine.Audio;
using Paris.System;

namespace Paris.Game.Actor.Objects
{
    internal class HazardSpikeTrap : Hazard, IObjectWithBodyComponent
    {
        public const string EDITOR_ANIMATION_PROJECT = @"2d\Animations\GameObjects\Objects\Hazards\Spikes\Spikes";
        public const string PROJECT_TEMPLATE = @"Objects\Hazards\Spikes";

        /// <summary>
        /// Side of one tile in pixels; spans, offsets and beam spacings are built from it, e.g.
        /// Width 3 spans 24 pixels.
        /// </summary>
        public const int TILE_SIZE = 8;
        private PathDirections direction = PathDirections.Left;
        private RigidBody body = null;
        /// <summary>
        /// Time spent in Attack, in deltaTime units; zeroed on Reset, on entering Attack, and by
        /// OnCollision while AttackActiveUntilPlayerMoves holds the spikes out.
        /// </summary>
        private float attackTimer;

        private BeamAnimator beam = new BeamAnimator();
        /// <summary>
        /// Tile count, clamped to at least 2 whenever it is set through Width.
        /// </summary>
        private int width = 2;

        /// <summary>
        /// One row per SpikeTrapAnimTypes value in declaration order, because ApplyAnimation
        /// indexes this array by the enum's integer value; Count has no row.
        /// </summary>
        public static readonly SpikeTrapAnimInfo[] ANIMATIONS = new SpikeTrapAnimInfo[]
        {
            new SpikeTrapAnimInfo(SpikestrapAnimList.OffLeft,       SpikestrapAnimList.OffMiddle,       SpikestrapAnimList.OffRight), //Idle
            new SpikeTrapAnimInfo(SpikestrapAnimList.WarningLeft,   SpikestrapAnimList.WarningMiddle,   SpikestrapAnimList.WarningRight), //Warning
            new SpikeTrapAnimInfo(SpikestrapAnimList.OnLeft,        SpikestrapAnimList.OnMiddle,        SpikestrapAnimList.OnRight), //Attack
            new SpikeTrapAnimInfo(SpikestrapAnimList.BackToOffLeft, SpikestrapAnimList.BackToOffMiddle, SpikestrapAnimList.BackToOffRight) //Retract
        };

        public class SpikeTrapAnimInfo
        {
            public SpikestrapAnimList Start;
            public SpikestrapAnimList Mid;
            public SpikestrapAnimList End;

            public SpikeTrapAnimInfo(SpikestrapAnimList start, SpikestrapAnimList mid, SpikestrapAnimList end)
            {
                this.Start = start;
                this.Mid = mid;
                this.End = end;
            }
        }

        public enum SpikeTrapAnimTypes
        {
            Idle = 0,
            Warning,
            Attack,
            Retract,
            Count
        }

        /// <summary>
        /// State values mirror SpikeTrapAnimTypes, and AddStates registers the handlers in this
        /// same order.
        /// </summary>
        private enum States
        {
            Idle = SpikeTrapAnimTypes.Idle,
            Warning = SpikeTrapAnimTypes.Warning,
            Attack = SpikeTrapAnimTypes.Attack,
            Retract = SpikeTrapAnimTypes.Retract
        }

        public override string AnimationSet
        {
            get
            {
                return base.AnimationSet;
            }
            set
            {
                base.AnimationSet = value;

                //Force propagation, so that ApplyAnimation doesn't possibly invoke Null Pointer Exceptions
                beam.SetAnimationPaths(value);
            }
        }

        /// <summary>
        /// When true, each qualifying player collision during Attack zeroes attackTimer, so the
        /// spikes stay out until such collisions stop for AttackDuration.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
        [Description("Whether this trap should stay active until the player moves off of it")]
        [Category("Class")]
        public bool AttackActiveUntilPlayerMoves { get; set; } = false;

        /// <summary>
        /// Zero or less makes Attack end on its first Logic step.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
        [Description("Length of time for the spike trap to attack before it resets.")]
        [Category("Class")]
        public float AttackDuration { get; set; }

        public RigidBody BodyComponent
        {
            get
            {
                return body;
            }
        }

        public override Vector3 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // Keeps the rigid body at the object's position; body is null before Init, so
                // earlier moves are only stored on the base.
                base.Position = value;
                if (body != null)
                {
                    body.Position = this.Position;
                }
            }
        }

        [Description("Width of the spike in tiles.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                // A value of 0 or 1 becomes 2; the Idle layout is then reapplied so the new span
                // shows immediately.
                width = Math.Max(value, 2);
                ApplyAnimation(SpikeTrapAnimTypes.Idle, beam, Position2D, Width, Direction);
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Direction this object is facing.")]
        [Category("Instance")]
        public PathDirections Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                ApplyAnimation(SpikeTrapAnimTypes.Idle, beam, Position2D, Width, Direction);
            }
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                // Fixed priority regardless of state.
                return GameRenderPriority.GamePriority.ProjectileBelow;
            }
        }

        private FSM fsm = new FSM();

        /// <summary>
        /// Left and Right traps stretch along Y as a vertical strip; Up, Down and any other value
        /// stretch along X.
        /// </summary>
        private static Vector2 GetStretchDirection(PathDirections direction)
        {
            switch (direction)
            {
                case PathDirections.Right:
                case PathDirections.Left:
                    return Vector2.UnitY;
                case PathDirections.Up:
                case PathDirections.Down:
                default:
                    return Vector2.UnitX;
            }
        }

        /// <summary>
        /// Left and Down draw the beam pieces vertically flipped; Right, Up and any other value do
        /// not.
        /// </summary>
        private static bool GetFlip(PathDirections direction)
        {
            switch (direction)
            {
                case PathDirections.Left:
                case PathDirections.Down:
                    return true;
                case PathDirections.Right:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Example: direction Right, position (100,50), width 3 gives stretch (0,1), so the start
        /// moves by (4,0) to (104,50) and the end is (104,74).
        /// </summary>
        public static void ApplyAnimation(SpikeTrapAnimTypes anim, BeamAnimator beam, Vector2 position, int width, PathDirections direction)
        {
            Vector2 stretchDirection = GetStretchDirection(direction);
            bool flip = GetFlip(direction);

            // Shifts the start half a tile across the strip, perpendicular to the stretch
            // direction.
            position += new Vector2(stretchDirection.Y, stretchDirection.X) * TILE_SIZE / 2;

            beam.StartPosition = position;
            beam.EndPosition = position + (stretchDirection * (width * TILE_SIZE));

            beam.StartAnimator.Visible = true;
            beam.MidAnimator.Visible = true;
            beam.EndAnimator.Visible = true;

            beam.StartAnimator.VerticalFlipped = flip;
            beam.MidAnimator.VerticalFlipped = flip;
            beam.EndAnimator.VerticalFlipped = flip;

            // The start piece gets 4 pixels more than a tile; middle and end pieces take exactly
            // one tile.
            beam.StartSpacing = TILE_SIZE + 4;
            beam.MidSpacing = TILE_SIZE;
            beam.EndSpacing = TILE_SIZE;

            var info = ANIMATIONS[(int)anim];

            beam.StartAnimator.CurrentAnimation = (int)info.Start;
            beam.MidAnimator.CurrentAnimation = (int)info.Mid;
            beam.EndAnimator.CurrentAnimation = (int)info.End;
        }

        public override void Init()
        {
            // The body starts at the spike zone for the current position and collides with nothing
            // until Reset sets its masks.
            body = new RigidBody(this, GetSpikeZone());
            body.CollideWith =
                CollisionMask.None;
            body.CollisionType = CollisionMask.None;

            beam.SetAnimationPaths(AnimationSet);
            beam.Init();

            fsm.Init();

            // Guarded by Initialized so a repeated Init does not register the four handlers again.
            if (!Initialized)
            {
                AddStates();
            }

            base.Init();
        }

        public override void Reset()
        {
            base.Reset();

            body.Reset();
            body.Enabled = true;
            body.LinkIsPermanent = false;
            body.LinkIgnore = true;
            body.CollideWith =
                CollisionMask.Player;

            // The detection rectangle starts at (0,0) and is at least one tile on each axis,
            // unlike the spike zone, which is in world coordinates.
            body.CollisionRect = GetDetectionZone();
            // Both the body and the object are invalidated after their rectangle and masks have
            // changed.
            Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
            Scene2d.Active.CollisionManager.InvalidateGameObject(this);

            beam.Reset();
            // The base animator is hidden; all drawing goes through the beam.
            Animator.Visible = false;
            attackTimer = 0;

            fsm.SetState((byte)States.Idle);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        private void AddStates()
        {
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateWarning));
            fsm.AddState(new FSM.State(StateAttack));
            fsm.AddState(new FSM.State(StateRetract));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            // Resetting on suspension returns the trap to Idle with its timer cleared.
            this.Reset();
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Player;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            //The reason hazard is a game object group is because spikestrap splits into one object per tile,
            //but it needs to not hurt the player more than once.
            return GameObjectGroup.GroupType.Enemy;
        }

        /// <summary>
        /// Example: Width 3 facing Up stretches along X, giving the rectangle (0,0,24,8).
        /// </summary>
        public Rectangle GetDetectionZone()
        {
            Vector2 stretchDirection = GetStretchDirection(direction);

            Vector2 origin = new Vector2(0, 0);
            Vector2 originEnd = new Vector2(0, 0) + (stretchDirection * (Width * TILE_SIZE));

            Vector2 displacement = originEnd - origin;

            return new Rectangle(
                (int)origin.X,
                (int)origin.Y,
                (int)Math.Max(displacement.X, TILE_SIZE),
                (int)Math.Max(displacement.Y, TILE_SIZE)
            );
        }

        /// <summary>
        /// Same size as the detection zone, but placed at Position2D, so it is used for the body's
        /// initial rectangle, the attack box and editor selection.
        /// </summary>
        public Rectangle GetSpikeZone()
        {
            Vector2 stretchDirection = GetStretchDirection(direction);

            Vector2 origin = Position2D;
            Vector2 originEnd = Position2D + (stretchDirection * (Width * TILE_SIZE));

            Vector2 displacement = originEnd - origin;

            return new Rectangle(
                (int)origin.X,
                (int)origin.Y,
                (int)Math.Max(displacement.X, TILE_SIZE),
                (int)Math.Max(displacement.Y, TILE_SIZE)
            );
        }

        public override Rectangle GetAttackBox()
        {
            if (fsm.IsInState((byte)States.Attack))
            {
                Rectangle attackBox = GetSpikeZone();
                // Shrinks by 2 pixels on each side, so a 24x8 zone becomes 20x4.
                attackBox.Inflate(-2, -2);
                return attackBox;
            }
            else
            {
                // No damage outside Attack, including during Warning and Retract.
                return Rectangle.Empty;
            }
        }

        public override Rectangle GetSelectionZone()
        {
            return GetSpikeZone();
        }

        public override void Render()
        {
            // Draws nothing while the creating object is not being processed by the active scene.
            if (Creator != null && !Scene2d.Active.ShouldProcessGameObject(Creator))
                return;

            if (ContextManager.Singleton.EditorMode)
            {
                // In editor mode the Idle layout is reapplied every frame, so edits to position,
                // width or direction are drawn immediately.
                ApplyAnimation(SpikeTrapAnimTypes.Idle, beam, Position2D, Width, Direction);
            }

            base.Render();
            beam.Priority = GetRenderPriority();
            beam.Render();
        }

        public override void Tick(float deltaTime)
        {
            if (Creator != null && !Scene2d.Active.ShouldProcessGameObject(Creator))
            {
                // While the creator is not processed, the trap deactivates itself and skips the
                // rest of its tick.
                Active = false;
                return;
            }
            base.Tick(deltaTime);
            // Hidden again every frame after the base tick; only the beam is drawn.
            Animator.Visible = false;
            // The beam ticks before the FSM, so Warning and Retract check the Finished flags from
            // this frame.
            beam.Tick(deltaTime);
            fsm.Tick(deltaTime);
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            if (otherBody.Owner is Player)
            {
                // The player must have collided with playfield on X when the direction has a
                // nonzero X component, or on Y when it has a nonzero Y component.
                if (((PathDirectionsHelper.GetX(direction) != 0) && (otherBody.HasCollidedWithPlayfieldOnX)) ||
                    ((PathDirectionsHelper.GetY(direction) != 0) && (otherBody.HasCollidedWithPlayfieldOnY)))
                {
                    if (fsm.IsInState((byte)States.Idle))
                    {
                        // Only Idle arms the trap; matching contacts during Warning and Retract
                        // are ignored.
                        fsm.ChangeState((byte)States.Warning);
                    }
                    else if (fsm.IsInState((byte)States.Attack) && AttackActiveUntilPlayerMoves)
                    {
                        attackTimer = 0;
                    }
                }
            }
            return base.OnCollision(childBody, otherBody);
        }

        #region State Behavior
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    ApplyAnimation(SpikeTrapAnimTypes.Idle, beam, Position2D, Width, Direction);
                    // The object is invalidated on every state entry, because GetAttackBox depends
                    // on the current state.
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;
            }
        }

        public void StateWarning(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    ApplyAnimation(SpikeTrapAnimTypes.Warning, beam, Position2D, Width, Direction);
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    AudioManager.Singleton.PlaySound((int)Data.SndID.SpikesTrap_pushtrigger);
                    break;
                case FSM.StateStep.Logic:
                    // Warning lasts as long as the slowest of the three beam pieces.
                    if (beam.StartAnimator.Finished && beam.MidAnimator.Finished && beam.EndAnimator.Finished)
                    {
                        fsm.ChangeState((byte)States.Attack);
                    }
                    break;
            }
        }

        public void StateAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    ApplyAnimation(SpikeTrapAnimTypes.Attack, beam, Position2D, Width, Direction);
                    // Restarting the timer here makes every Attack last the full AttackDuration.
                    attackTimer = 0;
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    AudioManager.Singleton.PlaySound((int)Data.SndID.SpikesTrap_spikesout);
                    break;
                case FSM.StateStep.Logic:
                    attackTimer += deltaTime;
                    // Example: AttackDuration 1.5 with steps of 0.5 reaches 1.5 on the third Logic
                    // step, and Retract begins.
                    if (attackTimer >= AttackDuration)
                    {
                        fsm.ChangeState((byte)States.Retract);
                    }
                    break;
            }
        }

        public void StateRetract(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    ApplyAnimation(SpikeTrapAnimTypes.Retract, beam, Position2D, Width, Direction);
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    AudioManager.Singleton.PlaySound((int)Data.SndID.SpikesTrap_spikesin);
                    break;
                case FSM.StateStep.Logic:
                    if (beam.StartAnimator.Finished && beam.MidAnimator.Finished && beam.EndAnimator.Finished)
                    {
                        // Back in Idle, the next qualifying player contact can arm the trap again.
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
            }
        }
        #endregion
    }
}
