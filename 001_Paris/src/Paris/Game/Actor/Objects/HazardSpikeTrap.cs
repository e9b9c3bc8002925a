/*
 * A spike strip, a whole number of 8-unit tiles long, drawn by a three-part beam animator. It runs
 * a four-state machine: Idle, Warning, Attack, Retract. OnCollision moves it from Idle to Warning
 * when a player body touching the playfield on the trap's facing axis collides with it. Warning
 * and Retract advance once all three beam animations finish. Attack lasts AttackDuration seconds,
 * and only in Attack does GetAttackBox return a nonempty rectangle. Position, Width and Direction
 * feed both the beam layout in ApplyAnimation and the zones used for detection, attack and
 * selection.
 */
namespace Paris.Game.Actor.Objects
{
    using Microsoft.Xna.Framework;
    using Paris;
    using Paris.AnimationData;
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game.Effects;
    using Paris.System;
    using Paris.System.FSM;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;
    using global::System.Text;
    using Paris.Engine.Context;
    
    /// <summary>
    /// Damaging spike trap that can be enemy or player controlled
    /// </summary>
    class HazardSpikeTrap : Hazard, IObjectWithBodyComponent
    {
        /// <summary>
        /// Animation ids for the start, middle and end segments of the beam for one trap animation.
        /// </summary>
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

        /// <summary>
        /// ApplyAnimation uses (int) of these values as an index into ANIMATIONS, so their order
        /// must match that array. Count has no entry there.
        /// </summary>
        public enum SpikeTrapAnimTypes
        {
            Idle,

            Warning,

            Attack,

            Retract,

            Count,
        }

        /// <summary>
        /// Four entries, in SpikeTrapAnimTypes order: off, warning, on, back-to-off.
        /// </summary>
        public static readonly SpikeTrapAnimInfo[] ANIMATIONS = new SpikeTrapAnimInfo[]
        {
            new SpikeTrapAnimInfo(SpikestrapAnimList.OffLeft, SpikestrapAnimList.OffMiddle, SpikestrapAnimList.OffRight),
            new SpikeTrapAnimInfo(SpikestrapAnimList.WarningLeft, SpikestrapAnimList.WarningMiddle, SpikestrapAnimList.WarningRight),
            new SpikeTrapAnimInfo(SpikestrapAnimList.OnLeft, SpikestrapAnimList.OnMiddle, SpikestrapAnimList.OnRight),
            new SpikeTrapAnimInfo(SpikestrapAnimList.BackToOffLeft, SpikestrapAnimList.BackToOffMiddle, SpikestrapAnimList.BackToOffRight),  
        };

        /// <summary>
        /// editor resources
        /// </summary>
        public const string EDITOR_ANIMATION_PROJECT = "2d\\Animations\\GameObjects\\Objects\\Hazards\\Spikes\\Spikes";

        public const string PROJECT_TEMPLATE = "Objects\\Hazards\\Spikes";

        /// <summary>
        /// World units per tile. Width in tiles times this gives the strip length, and zone
        /// thickness is never less than one tile.
        /// </summary>
        public const int TILE_SIZE = 8;

        /// <summary>
        /// AddStates registers the handlers in this same order, and the byte casts of these values
        /// are what fsm receives.
        /// </summary>
        enum States
        {
            Idle,
            Warning,
            Attack,
            Retract,
        }

        private PathDirections direction = PathDirections.Left;

        /// <summary>
        /// Draws the visible trap. The base Animator is kept hidden in Reset and Tick.
        /// </summary>
        private BeamAnimator beam = new BeamAnimator();

        /// <summary>
        /// The rigid body component
        /// </summary>
        private RigidBody body;

        /// <summary>
        /// Time spent in the attack state.
        /// </summary>
        private float attackTimer;

        /// <summary>
        /// The width of the spike trap.
        /// </summary>
        private int width = 2;

        /// <summary>
        /// The state machine for this controlled spike trap.
        /// </summary>
        private FSM fsm = new FSM();


        /// <summary>
        /// Gets or sets the animation set to use for this object.
        /// </summary>
        /// <value>
        /// The animation set.
        /// </value>
        public override string AnimationSet
        {
            get
            {
                return base.AnimationSet;
            }
            set
            {
                // The beam is given the same animation paths, so both use one set.
                base.AnimationSet = value;
                this.beam.SetAnimationPaths(value);
            }
        }

        public RigidBody BodyComponent
        {
            get
            {
                return this.body;
            }
        }

        /// <summary>
        /// Sets and gets the position
        /// </summary>
        /// <value>
        /// <c>ParisObject.Position</c> field.
        /// </value>
        public override Vector3 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                // body is null until Init, so a position assigned earlier only updates the base
                // position.
                if (this.body != null)
                {
                    this.body.Position = this.Position;
                }
            }
        }

        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.CLASS_TEMPLATE)]
        [Category("Class"), Description("Whether this trap should stay active until the player moves off of it")]
        public bool AttackActiveUntilPlayerMoves { get; set; }

        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.CLASS_TEMPLATE)]
        [Category("Class"), Description("Length of time for the spike trap to attack before it resets.")]
        public float AttackDuration { get; set; }

        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.INSTANCE)]
        [Category("Instance"), Description("Width of the spike in tiles.")]
        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                // Never below 2 tiles, so 0 or 1 becomes 2. The beam is relaid at once so the
                // editor shows the new size, but the body's rectangle changes only at the next
                // Reset.
                this.width = Math.Max(value, 2);
                ApplyAnimation(SpikeTrapAnimTypes.Idle, this.beam, this.Position2D, this.width, this.direction);
            }
        }

        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.INSTANCE)]
        [Category("Instance"), Description("Direction this object is facing.")]
        public PathDirections Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                this.direction = value;
                // Relaid as Idle so the editor shows the new facing. The body's rectangle changes
                // only at the next Reset.
                ApplyAnimation(SpikeTrapAnimTypes.Idle, this.beam, this.Position2D, this.width, this.direction);
            }
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.SpikeTrap;
            }
        }

        static private Vector2 GetStretchDirection(PathDirections direction)
        {
            // Left and Right traps stretch along Y as a vertical strip. Up, Down and any other
            // value stretch along X.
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

        static private bool GetFlip(PathDirections direction)
        {
            // Left and Down draw all three segments vertically flipped. Every other direction
            // draws them unflipped.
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

        static public void ApplyAnimation(SpikeTrapAnimTypes anim, BeamAnimator beam, Vector2 position, int width, PathDirections direction)
        {
            Vector2 stretchDirection = GetStretchDirection(direction);
            bool flip = GetFlip(direction);
            // Moves the start half a tile across the strip. For position (100, 50), width 3,
            // facing Up, stretch is (1, 0), so the start is (100, 54) and the end is (124, 54).
            position += new Vector2(stretchDirection.Y, stretchDirection.X) * TILE_SIZE / 2.0f;
            beam.StartPosition = position;
            beam.EndPosition = position + stretchDirection * width * TILE_SIZE;
            beam.StartAnimator.Visible = true;
            beam.MidAnimator.Visible = true;
            beam.EndAnimator.Visible = true;
            beam.StartAnimator.VerticalFlipped = flip;
            beam.MidAnimator.VerticalFlipped = flip;
            beam.EndAnimator.VerticalFlipped = flip;
            // The start segment gets 4 more units of spacing than the middle and end segments.
            beam.StartSpacing = TILE_SIZE+4;
            beam.MidSpacing = TILE_SIZE;
            beam.EndSpacing = TILE_SIZE;

            // Indexing with Count or any value past Retract would be out of range.
            SpikeTrapAnimInfo animInfo = ANIMATIONS[(int)anim];

            beam.StartAnimator.CurrentAnimation = (int)animInfo.Start;
            beam.MidAnimator.CurrentAnimation = (int)animInfo.Mid;
            beam.EndAnimator.CurrentAnimation = (int)animInfo.End; 
        }

        /// <summary>
        /// Initialize instance of <c>HazardSpikeTrap</c>.
        /// </summary>
        public override void Init()
        {
            // The body is created before base.Init from the spike zone in world coordinates. It
            // collides with nothing until Reset sets CollideWith and the detection rectangle.
            this.body = new RigidBody(this, GetSpikeZone());
            this.body.CollideWith = 0;
            this.body.CollisionType = 0;

            this.beam.SetAnimationPaths(this.AnimationSet);
            this.beam.Init();

            this.fsm.Init();

            // Handlers are registered only while the object has not yet been initialized, which
            // keeps a repeated Init from adding them again.
            if (!this.Initialized)
            {
                this.AddStates();
            }

            base.Init();
        }
        
        public override void Reset()
        {
            base.Reset();
            this.body.Reset();
            this.body.Enabled = true;
            this.body.LinkIsPermanent = false;
            this.body.LinkIgnore = true;
            // The body listens only for players, which is what lets OnCollision see them stepping
            // on the trap.
            this.body.CollideWith = CollisionMask.Player;
            // The detection zone starts at the origin rather than at Position2D as the spike zone
            // does, and it replaces the rectangle set in Init.
            this.body.CollisionRect = GetDetectionZone();
            Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);
            Scene2d.Active.CollisionManager.InvalidateGameObject(this); // HACK Hazard collision seems to be an order issue, so we refresh this object so it gets tested first

            this.beam.Reset();
            // Only the beam is drawn. The base animator stays hidden.
            this.Animator.Visible = false;
            // Reset always lands in Idle with a cleared timer, whatever state the trap was in.
            this.attackTimer = 0;
            this.fsm.SetState((byte)States.Idle);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        private void AddStates()
        {
            this.fsm.AddState(new FSM.State(this.StateIdle));
            this.fsm.AddState(new FSM.State(this.StateWarning));
            this.fsm.AddState(new FSM.State(this.StateAttack));
            this.fsm.AddState(new FSM.State(this.StateRetract));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            // A suspended scene leaves the trap idle, with spikes down and the timer cleared.
            this.Reset();
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Player;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.CheckAttackBoxCollisions;
        }

        public Rectangle GetDetectionZone()
        {
            Vector2 stretchDirection = GetStretchDirection(this.direction);
            Vector2 start = Vector2.Zero;
            // For width 3 facing Left, stretch is (0, 1) and end is (0, 24). Size (0, 24) becomes
            // the rectangle (0, 0, 8, 24), since each side is at least one tile.
            Vector2 end = Vector2.Zero + stretchDirection * this.width * TILE_SIZE;

            Vector2 size = end - start;
            return new Rectangle((int)start.X, (int)start.Y, (int)Math.Max(size.X, TILE_SIZE), (int)Math.Max(size.Y, TILE_SIZE));
        }

        public Rectangle GetSpikeZone()
        {
            Vector2 stretchDirection = GetStretchDirection(this.direction);
            Vector2 start = this.Position2D;
            // Same arithmetic as GetDetectionZone, but anchored at Position2D, so the rectangle is
            // in world coordinates.
            Vector2 end = this.Position2D + stretchDirection * this.width * TILE_SIZE;

            Vector2 size = end - start;
            return new Rectangle((int)start.X, (int)start.Y, (int)Math.Max(size.X, TILE_SIZE), (int)Math.Max(size.Y, TILE_SIZE));
        }

        public override Rectangle GetAttackBox()
        {
            // Only the Attack state can hurt, so Warning and Retract are safe to stand on.
            if (this.fsm.IsInState((byte)States.Attack))
            {
                Rectangle attackBox = GetSpikeZone();
                // Shrinks the hit area by 2 on every side, so an 8 by 24 zone becomes 4 by 20 at
                // +2, +2.
                attackBox.Inflate(-2, -2);
                return attackBox;
            }
            return Rectangle.Empty;
        }

        public override Rectangle GetSelectionZone()
        {
            return GetSpikeZone();
        }

        public override void Render()
        {
            // Not drawn while the creator is not being processed by the scene.
            if (this.Creator != null && !Scene2d.Active.ShouldProcessGameObject(this.Creator))
            {
                return;
            }

            if (ContextManager.Singleton.EditorMode)
            {
                // In the editor the beam is relaid as Idle each frame, so moving, resizing or
                // turning the trap shows at once.
                ApplyAnimation(SpikeTrapAnimTypes.Idle, this.beam, this.Position2D, this.width, this.direction);
            }
            base.Render();
            // Copies the object's render priority so the beam draws in the same layer as the trap.
            this.beam.Priority = this.GetRenderPriority();
            this.beam.Render();
        }

        public override void Tick(float deltaTime)
        {
            if (this.Creator != null && !Scene2d.Active.ShouldProcessGameObject(this.Creator))
            {
                // Deactivated and left untouched this frame while its creator is not processed.
                this.Active = false;
                return;
            }
            
            base.Tick(deltaTime);

            // Don't let any still frame from off idle show
            // This allows us to swap the hazard spike trap in the editor without it first showing its animation
            this.Animator.Visible = false;  
            // The beam advances before the state machine, so Warning and Retract check Finished
            // after this frame's animation step.
            this.beam.Tick(deltaTime);
            this.fsm.Tick(deltaTime);
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            if (otherBody.Owner is Player)
            {
                // Reacts only when the player body has hit the playfield on an axis the trap's
                // direction has a nonzero component on.
                if ((PathDirectionsHelper.GetX(this.direction) != 0 && otherBody.HasCollidedWithPlayfieldOnX) ||
                    (PathDirectionsHelper.GetY(this.direction) != 0 && otherBody.HasCollidedWithPlayfieldOnY))
                {
                    if (this.fsm.IsInState((byte)States.Idle))
                    {
                        // Only Idle starts the cycle, so further contacts during Warning or
                        // Retract do nothing.
                        this.fsm.ChangeState((byte)States.Warning);
                    }
                    else if (this.fsm.IsInState((byte)States.Attack) && this.AttackActiveUntilPlayerMoves)
                    {
                        // With AttackActiveUntilPlayerMoves set, each qualifying contact restarts
                        // the attack time, so the spikes stay up while contact keeps being
                        // reported.
                        this.attackTimer = 0.0f;
                    }
                }
            }
            // Base handling runs for every collision, whether or not the trap changed state.
            return base.OnCollision(childBody, otherBody);
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TRANSITION:
                    break;
                case FSM.StateStep.ENTRY:
                    // The beam shows the off animation while the trap waits for a player.
                    ApplyAnimation(SpikeTrapAnimTypes.Idle, this.beam, this.Position2D, this.width, this.direction);

                    Scene2d.Active.CollisionManager.InvalidateGameObject(this); // HACK Hazard collision seems to be an order issue, so we refresh this object so it gets tested first
                    break;
                case FSM.StateStep.ACTION:
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }

        /// <summary>
        /// Method for handling this object's Warning state.
        /// </summary>
        /// <param name="stateStep">
        /// The <c>State.StateStep</c> being taken by <c>fsm</c> while this handler is executing.
        /// </param>
        /// <param name="deltaTime">
        /// The frame delta time.
        /// </param>
        /// <seealso cref="FSM" />
        /// <seealso cref="FSM.State.HandlerFunc" />
        /// <seealso cref="HazardSpikeTrap.fsm" />
        public void StateWarning(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TRANSITION:
                    break;
                case FSM.StateStep.ENTRY:
                    ApplyAnimation(SpikeTrapAnimTypes.Warning, this.beam, this.Position2D, this.width, this.direction);

                    Scene2d.Active.CollisionManager.InvalidateGameObject(this); // HACK Hazard collision seems to be an order issue, so we refresh this object so it gets tested first

                    AudioManager.Singleton.PlaySound((int)AudioCues.SOUND_SPIKE, -1);
                    break;
                case FSM.StateStep.ACTION:
                    // Attack starts only when all three segments have finished the warning
                    // animation.
                    if (this.beam.StartAnimator.Finished &&
                        this.beam.MidAnimator.Finished &&
                        this.beam.EndAnimator.Finished)
                    {
                        this.fsm.ChangeState((byte)States.Attack);
                    }
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }

        /// <summary>
        /// Method for handling this object's Attack state.
        /// </summary>
        /// <param name="stateStep">
        /// The <c>State.StateStep</c> being taken by <c>fsm</c> while this handler is executing.
        /// </param>
        /// <param name="deltaTime">
        /// The frame delta time.
        /// </param>
        /// <seealso cref="FSM" />
        /// <seealso cref="FSM.State.HandlerFunc" />
        /// <seealso cref="HazardSpikeTrap.fsm" />
        public void StateAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TRANSITION:
                    break;
                case FSM.StateStep.ENTRY:
                    ApplyAnimation(SpikeTrapAnimTypes.Attack, this.beam, this.Position2D, this.width, this.direction);
                    // The count starts from zero on entry, so AttackDuration measures time spent
                    // in this state.
                    this.attackTimer = 0.0f;

                    Scene2d.Active.CollisionManager.InvalidateGameObject(this); // HACK Hazard collision seems to be an order issue, so we refresh this object so it gets tested first

                    AudioManager.Singleton.PlaySound((int)AudioCues.SOUND_SPIKE_ACTIVE, -1);
                    break;
                case FSM.StateStep.ACTION:
                    // For example, an AttackDuration of 1.5 at deltaTime 1/60 retracts after about
                    // 90 ticks. A duration of 0 or less retracts on the first ACTION tick.
                    this.attackTimer += deltaTime;
                    if (this.attackTimer >= this.AttackDuration)
                    {
                        this.fsm.ChangeState((byte)States.Retract);
                    }
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }

        /// <summary>
        /// Method for handling this object's Retract state.
        /// </summary>
        /// <param name="stateStep">
        /// The <c>State.StateStep</c> being taken by <c>fsm</c> while this handler is executing.
        /// </param>
        /// <param name="deltaTime">
        /// The frame delta time.
        /// </param>
        /// <seealso cref="FSM" />
        /// <seealso cref="FSM.State.HandlerFunc" />
        /// <seealso cref="HazardSpikeTrap.fsm" />
        public void StateRetract(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TRANSITION:
                    break;
                case FSM.StateStep.ENTRY:
                    ApplyAnimation(SpikeTrapAnimTypes.Retract, this.beam, this.Position2D, this.width, this.direction);

                    Scene2d.Active.CollisionManager.InvalidateGameObject(this); // HACK Hazard collision seems to be an order issue, so we refresh this object so it gets tested first

                    AudioManager.Singleton.PlaySound((int)AudioCues.SOUND_SPIKE_OFF, -1);
                    break;
                case FSM.StateStep.ACTION:
                    // The trap returns to Idle only after all three segments finish retracting,
                    // and from there it can be triggered again.
                    if (this.beam.StartAnimator.Finished &&
                        this.beam.MidAnimator.Finished &&
                        this.beam.EndAnimator.Finished)
                    {
                        this.fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }
    }
}
