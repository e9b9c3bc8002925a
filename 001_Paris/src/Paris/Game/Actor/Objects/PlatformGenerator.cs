/*
 * Spawns moving platforms at a fixed interval along one of four directions, and draws the beams,
 * posts and end piece that join them to the spawner. One platform taken from the object pool acts
 * as a template. It supplies the move speed, the preview animation and the render priority. Init
 * sizes the pool and Reset fills the path with evenly spaced platforms. After that, the idle FSM
 * state adds a new platform at the spawner each time the spawn timer passes SpawnInterval while
 * the red/blue switch allows it. Live platforms are kept in spawn order in a list, plus two
 * dictionaries that link each one to its neighbours. CleanupPlatforms prunes these before every
 * spawn and render, and RenderRope walks them to draw the beams. In the editor, translucent
 * previews are drawn instead of real platforms.
 */
namespace Paris.Game.Actor.Objects
{
    using Engine;
    using Engine.Context;
    using Engine.Graphics;
    using Engine.Graphics.Animations;
    using Engine.Physic;
    using Engine.Scene;
    using Game;
    using Game.Data;
    using Game.Effects;
    using Microsoft.Xna.Framework;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Runtime.InteropServices;
    using global::System.Xml.Serialization;
    using Paris;

    public class PlatformGenerator : Actor2d, IFreezable
    {
        /// <summary>
        /// Spawner animation IDs indexed as [(int)SpawnerSize, (int)Direction], so the column order
        /// follows the numeric order of PathDirections; the table is filled in the constructor.
        /// </summary>
        private AnimationData.SpawnerAnimList[,] ANIMATIONS;
        /// <summary>
        /// Seconds counted toward the next spawn, and only while the generator is activated; Reset
        /// seeds it with InitialDelay % SpawnInterval so generators with different delays fire out
        /// of step.
        /// </summary>
        private float spawnTimer;
        /// <summary>
        /// Cap on tracked platforms, set by a non-editor Reset to the pre-filled count plus two;
        /// until then it stays zero and SpawnPlatform spawns nothing.
        /// </summary>
        private int spawnLimit;
        /// <summary>
        /// Platforms in spawn order, so the last element is always the newest.
        /// </summary>
        private List<Platform> platforms;
        /// <summary>
        /// Maps a platform to the one spawned right after it, while connectionsFrom maps it to the
        /// one spawned right before; a null value marks the end of the chain, and entries are
        /// nulled rather than removed.
        /// </summary>
        private Dictionary<Platform, Platform> connectionsTo;
        private Dictionary<Platform, Platform> connectionsFrom;
        /// <summary>
        /// templatePath keeps the path exactly as set, while actorPath is the pool key derived from
        /// it in the PlatformTemplatePath setter.
        /// </summary>
        private string templatePath;
        private string actorPath;
        /// <summary>
        /// Copied from the template; multiplied by SpawnInterval it gives the distance between
        /// consecutive platforms.
        /// </summary>
        private float platformMoveSpeed;
        private AnimatedObject2d platformPreviewAnimator;
        private BeamAnimator beam;
        private AnimatedObject2d postAnimatorA;
        private AnimatedObject2d postAnimatorB;
        private AnimatedObject2d endAnimator;
        /// <summary>
        /// Pooled instance used only as a source of speed, animation and render priority; it is
        /// never added to platforms.
        /// </summary>
        private Platform templatePlatform;
        /// <summary>
        /// Remaining friendly-freeze time; while positive, Tick does nothing but count it down.
        /// </summary>
        private float freezeTimer = 0f;

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("The interval with which to spawn new platforms.")]
        public float SpawnInterval { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Size of the spawner object itself.")]
        public SpawnerSizes SpawnerSize { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Position of the spawned objects relative to the spawner's position.")]
        public float SpawnOffset { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Animation set for the beam that connects to this platform."), FilePath(@"2d\Animations\", "JSON (.json)|*.json")]
        public string BeamAnimationSet
        {
            // There is no backing field: the path lives on the beam, and reading it returns the
            // start animator's animation set.
            get => beam.StartAnimator.AnimationSetPath;
            set => beam.SetAnimationPaths(value);
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("The spacing between each beam mid segment.")]
        public float BeamMidSpacing { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetFromStartUpDownA { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetFromStartUpDownB { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("The offset where the beam after this object should stop.")]
        public float BeamOffsetConnectedUpDownA { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetConnectedUpDownB { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetToEndUpDownA { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetToEndUpDownB { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetFromStartLeftRightA { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetFromStartLeftRightB { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetConnectedLeftRightA { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetConnectedLeftRightB { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetToEndLeftRightA { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("An offset for the beam that's drawn")]
        public float BeamOffsetToEndLeftRightB { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Spacing")]
        public float LeftPostSpacing { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Spacing")]
        public float RightPostSpacing { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Spacing")]
        public float UpPostSpacing { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Spacing")]
        public float DownPostSpacing { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Has start/end pieces?")]
        public bool ShouldDrawPosts { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Definition), Description("Platform object to spawn."), FilePath(@"2d\Actor2d\Objects\Platforms\", "JSON (.json)|*.json")]
        public string PlatformTemplatePath
        {
            get => templatePath;
            set
            {
                // Setting the path also re-derives the pool key, so both must stay in step.
                templatePath = value;
                actorPath = templatePath;
                // The folder prefix is removed because the pool is keyed without it, e.g.
                // "2d\Actor2d\Objects\Platforms\..." becomes "Objects\Platforms\...".
                if (actorPath.StartsWith(@"2d\Actor2d\"))
                    actorPath = actorPath.Remove(0, @"2d\Actor2d\".Length);
                // In the editor the template is rebuilt at once so the preview follows the new
                // file; in game GeneratePlatforms runs from Init instead.
                if (ContextManager.Singleton.EditorMode)
                    GeneratePlatforms();
            }
        }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("The range of the spawning for this platform generator")]
        public int SpawnRange { get; set; }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("The direction to spawn platforms.")]
        public PathDirections Direction { get; set; }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("The amount to shift the platform spawning.")]
        public float InitialDelay { get; set; }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Switch activation color (for switchable objects).")]
        public Platform.ActivationColors ActivationColor { get; set; }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.Actor;
            }
        }

        public PlatformGenerator() : base()
        {
            // Row 0 is small spawners and row 1 is large; the first two entries of the large row
            // are left at the enum default.
            ANIMATIONS = new AnimationData.SpawnerAnimList[2, 5]
            {
                {
                    AnimationData.SpawnerAnimList.SmallHorizontalLeft,
                    AnimationData.SpawnerAnimList.SmallHorizontalLeft,
                    AnimationData.SpawnerAnimList.SmallHorizontalRight,
                    AnimationData.SpawnerAnimList.SmallVerticalBottom,
                    AnimationData.SpawnerAnimList.SmallVerticalTop
                },
                {
                    default(AnimationData.SpawnerAnimList),
                    default(AnimationData.SpawnerAnimList),
                    AnimationData.SpawnerAnimList.BigHorizontalRight,
                    AnimationData.SpawnerAnimList.BigVerticalBottom,
                    AnimationData.SpawnerAnimList.BigVerticalTop
                }
            };
            platformPreviewAnimator = new AnimatedObject2d();
            beam = new BeamAnimator();
            postAnimatorA = new AnimatedObject2d();
            postAnimatorB = new AnimatedObject2d();
            endAnimator = new AnimatedObject2d();
            platforms = new List<Platform>();
            connectionsTo = new Dictionary<Platform, Platform>();
            connectionsFrom = new Dictionary<Platform, Platform>();
            // Defaults used until the level data sets the instance properties.
            Direction = PathDirections.Right;
            SpawnRange = 500;
        }

        public override void Init()
        {
            base.Init();
            // The beam and its animators need their animation sets before GeneratePlatforms and
            // Reset configure them.
            beam.SetAnimationPaths(BeamAnimationSet);
            beam.Init();
            endAnimator.AnimationSetPath = AnimationSet;
            endAnimator.Init();
            postAnimatorA.AnimationSetPath = BeamAnimationSet;
            postAnimatorA.Init();
            postAnimatorB.AnimationSetPath = BeamAnimationSet;
            postAnimatorB.Init();
            // This pulls the template from the pool and sets platformMoveSpeed, which the pool
            // size below and Reset's spacing both depend on.
            GeneratePlatforms();
            if(templatePlatform != null)
            {
                platformMoveSpeed = templatePlatform.MoveSpeed;
            }
            platformPreviewAnimator.Init();
            // The pool holds three times the number of platforms that fit in the range. For
            // example, SpawnRange 500, SpawnInterval 2 and speed 50 give a spacing of 100, so
            // 500/100 + 1 = 6 platforms and a pool of 18.
            GameObjectPoolManager.Singleton.AddPool(actorPath, ((int)(SpawnRange / Math.Max(SpawnInterval * platformMoveSpeed, 1f)) + 1) * 3);
        }

        /// <summary>
        /// Builds the template platform from the pool. Each call takes another object from the
        /// pool; a failed call keeps any earlier template.
        /// </summary>
        private void GeneratePlatforms()
        {
            if (!string.IsNullOrEmpty(this.templatePath))
            {
                try
                {
                    // The template is spawned at the origin with an empty Guid because it is never
                    // placed in the level.
                    GameObject2d spawned = GameObjectPoolManager.Singleton.SpawnObject(this.actorPath, Vector3.Zero, Guid.Empty);
                    this.templatePlatform = spawned as Platform;
                    this.templatePlatform.SetupPlatform();
                }
                catch (Exception)
                {
                    // In the editor a bad template path is swallowed so editing can go on; in game
                    // the exception is rethrown. This includes a non-platform object, whose failed
                    // cast makes SetupPlatform throw.
                    if (!ContextManager.Singleton.EditorMode)
                    {
                        throw;
                    }
                }
                if (this.templatePlatform != null)
                {
                    this.platformMoveSpeed = this.templatePlatform.MoveSpeed;
                    this.platformPreviewAnimator.AnimationSetPath = this.templatePlatform.AnimationSet;
                    this.platformPreviewAnimator.CurrentAnimation = this.templatePlatform.GetActiveAnimation();
                }
            }
        }

        /// <summary>
        /// Drops every platform this generator owns, reconfigures the beam for the current
        /// Direction and, in game, fills the path again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            platformPreviewAnimator.Reset();
            endAnimator.Reset();
            postAnimatorA.Reset();
            postAnimatorB.Reset();
            int i = 0;
            for(int c = platforms.Count;i < c;i++)
            {
                // Only platforms still owned by this generator are deactivated; a pooled object
                // already reassigned elsewhere is left alone.
                if(platforms[i] != null && platforms[i].Creator == this)
                {
                    platforms[i].Active = false;
                }
            }
            platforms.Clear();
            connectionsTo.Clear();
            connectionsFrom.Clear();
            beam.Reset();
            // The beam repeats its middle segment along Y when the direction has no X component,
            // and along X otherwise.
            beam.RepeatedAxis = PathDirectionsHelper.GetX(Direction) == 0 ? BeamAnimator.Axis.Y : BeamAnimator.Axis.X;
            beam.StartAnimator.Visible = false;
            // The mid animation is chosen by axis; only the middle piece stays visible by default,
            // and RenderRope toggles the ends per segment.
            beam.MidAnimator.CurrentAnimation = PathDirectionsHelper.GetX(Direction) != 0 ? 24 : 0;
            beam.MidAnimator.Visible = true;
            beam.EndAnimator.Visible = false;
            // Pre-filling happens only in game; the editor shows previews from RenderPreview
            // instead.
            if(!ContextManager.Singleton.EditorMode)
            {
                Vector3 d = PathDirectionsHelper.ToVector3(Direction);
                float outLength = SpawnRange;
                // The floor of 1 keeps the division below finite when the interval or speed is
                // zero; with no template the speed stays 0 and spacing becomes 1.
                float spacing = Math.Max(SpawnInterval * platformMoveSpeed, 1f);
                // This shifts the first platform by the distance it would already have travelled
                // after InitialDelay. For example, delay 0.5, interval 2 and speed 50 give 0.5 ×
                // 50 = 25.
                float firstOffset = SpawnInterval != 0f ? (InitialDelay % SpawnInterval) * platformMoveSpeed : 0f;
                // With range 500 and spacing 100 the count is 6 and spawnLimit is 8. A firstOffset
                // of 25 drops the count to 5, because the shifted row would otherwise place one
                // past the range.
                int count = ((int)(outLength / spacing)) + 1;
                spawnLimit = count + 2;
                if(firstOffset > 0f)
                {
                    count--;
                }
                // Spawning goes from farthest to nearest, so the list and its links run in the
                // same order the timed spawning would have produced. With the numbers above, the
                // platforms sit at 425, 325, 225, 125 and 25.
                for(int index = count - 1;index >= 0;index--)
                {
                    // Each platform gets only the distance still left to the end of the range,
                    // e.g. 500 − 425 = 75 for the farthest.
                    int range = SpawnRange - ((int)(firstOffset + (spacing * index)));
                    SpawnPlatform(Position + (d * (firstOffset + (spacing * index))), range);
                }
            }
            // Beam flips follow the new Direction.
            AdjustDirection();
            // Starts the timer part-way so the next timed spawn keeps the same phase as the
            // pre-filled row.
            spawnTimer = InitialDelay % SpawnInterval;
            fsm.SetState((byte)States.Idle);
        }

        /// <summary>
        /// Unlike Reset, this releases every tracked platform regardless of owner and clears its
        /// Creator, so later cleanup no longer treats it as this generator's.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();
            foreach(var platform in platforms)
            {
                platform.Active = false;
                platform.Creator = null;
            }
            platforms.Clear();
            connectionsTo.Clear();
            connectionsFrom.Clear();
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new Paris.System.FSM.FSM.State(StateIdle));
        }

        /// <summary>
        /// The generator itself takes no part in physics: its body is disabled and collides with
        /// nothing.
        /// </summary>
        public override void CreateBody()
        {
            base.CreateBody();
            if(base.BodyComponent != null)
            {
                base.BodyComponent.Enabled = false;
                base.BodyComponent.CollideWith = CollisionMask.None;
                base.BodyComponent.CollisionType = CollisionMask.None;
            }
        }

        /// <summary>
        /// Resetting on suspend means the scene resumes with a freshly filled path rather than
        /// stale platforms.
        /// </summary>
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            this.Reset();
        }

        /// <summary>
        /// Only friendly freezes with a positive duration apply, and each one replaces the
        /// remaining time instead of adding to it.
        /// </summary>
        public void Freeze(float duration, bool friendly)
        {
            if(duration > 0f)
            {
                if(friendly)
                {
                    freezeTimer = duration;
                }
            }
        }

        public override void Tick(float deltaTime)
        {
            // While frozen, nothing below runs: no base tick, no beam tick and no animator ticks.
            // The last step leaves the timer slightly negative, and normal ticking resumes on the
            // next frame.
            if(freezeTimer > 0f)
            {
                freezeTimer -= deltaTime;
            }
            else
            {
                base.Tick(deltaTime);
                beam.Tick(deltaTime);
                // When the switch colour disables the generator, PlaySpeed 0 holds the spawner
                // animation still, and the end and post animators are not advanced.
                if(IsActivatedGenerator())
                {
                    Animator.PlaySpeed = 1f;
                    endAnimator.Tick(deltaTime);
                    if(ShouldDrawPosts)
                    {
                        postAnimatorA.Tick(deltaTime);
                        postAnimatorB.Tick(deltaTime);
                    }
                }
                else
                {
                    Animator.PlaySpeed = 0f;
                }
            }
        }

        /// <summary>
        /// Horizontal directions swap the beam's start and end animations and flip all three pieces
        /// vertically. The swap toggles, so two calls restore the original order.
        /// </summary>
        public void AdjustDirection()
        {
            bool vertFlip = false;

            switch (Direction)
            {
                case PathDirections.Left:
                case PathDirections.Right:
                    vertFlip = true;
                    break;
                case PathDirections.Up:
                case PathDirections.Down:
                    vertFlip = false;
                    break;
                default:
                    break;
            }

            if (vertFlip)
            {
                int temp = beam.StartAnimator.CurrentAnimation;
                beam.StartAnimator.CurrentAnimation = beam.EndAnimator.CurrentAnimation;
                beam.EndAnimator.CurrentAnimation = temp;
            }
            beam.StartAnimator.VerticalFlipped = vertFlip;
            beam.MidAnimator.VerticalFlipped = vertFlip;
            beam.EndAnimator.VerticalFlipped = vertFlip;
        }

        /// <summary>
        /// Draws translucent copies of the template where platforms would sit, using the same
        /// spacing and offset as Reset. With spacing 100, offset 25 and range 500, previews land at
        /// 25, 125, 225, 325 and 425, and the loop stops when the offset reaches 525.
        /// </summary>
        public void RenderPreview()
        {
            AdjustDirection();
            Vector2 direction = PathDirectionsHelper.ToVector2(Direction);
            Vector2 position = Position2D + (SpawnOffset * direction);
            float outLength = SpawnRange;
            float spacing = Math.Max(SpawnInterval * platformMoveSpeed, 1f);
            float offset = SpawnInterval != 0f ? (InitialDelay % SpawnInterval) * platformMoveSpeed : 0f;
            int count = ((int)(outLength / spacing)) + 1;
            if (templatePlatform != null)
            {
                // The template takes this instance's colour and beam visual so GetActiveAnimation
                // picks the matching preview animation.
                templatePlatform.ActivationColor = ActivationColor;
                templatePlatform.BeamVisual = GetBeamVisual();
                platformPreviewAnimator.CurrentAnimation = templatePlatform.GetActiveAnimation();
            }
            position += offset * direction;
            for (int i = 0; i < count; i++)
            {
                // An alpha of 0xa8 makes previews partly transparent, so they read as
                // placeholders.
                platformPreviewAnimator.AnimColor = Color.FromNonPremultiplied(0xff, 0xff, 0xff, 0xa8);
                platformPreviewAnimator.SetPosition(position);
                if (templatePlatform != null)
                {
                    platformPreviewAnimator.Render(templatePlatform.GetRenderPriority());
                }
                else
                {
                    // Without a template, a fixed priority derived from the generator's own
                    // priority is used.
                    platformPreviewAnimator.Render(GameRenderPriority.GetRenderPriority(GamePriority) +
                            PrioritySettings.GetRenderPriority(PrioritySettings.Priority.MIDDLE_4));
                }
                position += spacing * direction;
                offset += spacing;
                if (offset >= outLength)
                {
                    break;
                }
            }
            // The spawner and end piece are drawn here because the preview path skips RenderRope.
            Animator.Render();
            endAnimator.Render();
        }

        /// <summary>
        /// Draws one beam per platform toward its neighbour, or toward an end of the range if it
        /// has none, plus optional posts beside each platform.
        /// </summary>
        public void RenderRope()
        {
            // Only the four straight directions have beam geometry.
            if (Direction != PathDirections.Up && Direction != PathDirections.Down && Direction != PathDirections.Left && Direction != PathDirections.Right)
                return;
            Vector2 normalizedDir = PathDirectionsHelper.ToVector2(Direction);
            // For Right and Down the older neighbour, which is farther along the path, is reached
            // through connectionsFrom; for Left and Up the roles of the dictionaries are swapped.
            bool isOpposite = Direction == PathDirections.Right || Direction == PathDirections.Down;
            Dictionary<Platform, Platform> outgoingConnections = isOpposite ? connectionsFrom : connectionsTo;
            Dictionary<Platform, Platform> incomingConnections = isOpposite ? connectionsTo : connectionsFrom;
            // Component index passed to Get: 0 for horizontal paths and 1 for vertical.
            int axis = PathDirectionsHelper.GetX(Direction) != 0 ? 0 : 1;
            // A sign of +1 for Right/Down and −1 for Left/Up; it also orders the range ends used
            // for the posts.
            float coeff = isOpposite ? 1 : -1;
            beam.MidSpacing = BeamMidSpacing;
            for (int i = 0; i < platforms.Count; i++)
            {
                Platform platform = platforms[i];
                bool doRender = true;
                // One BeamAnimator is shared by every segment, so its per-segment state is reset
                // before each platform.
                beam.ClipFromStart = false;
                beam.NoMiddleRotation = true;
                beam.StartSpacing = beam.EndSpacing = 0f;
                beam.EndAnimator.Visible = false;
                beam.StartAnimator.Visible = false;
                // The platform has a neighbour, so the beam spans the gap between the two, pulled
                // in at each end by the connected offsets.
                if (outgoingConnections.TryGetValue(platform, out Platform drawTo) && drawTo != null)
                {
                    float outgoingA = PathDirectionsHelper.GetY(Direction) != 0 ? BeamOffsetConnectedUpDownA : BeamOffsetConnectedLeftRightA;
                    float outgoingB = PathDirectionsHelper.GetY(Direction) != 0 ? BeamOffsetConnectedUpDownB : BeamOffsetConnectedLeftRightB;
                    if (isOpposite)
                    {
                        beam.StartPosition = drawTo.Position2D - (outgoingA * normalizedDir);
                        beam.EndPosition = platform.Position2D + (outgoingB * normalizedDir);
                    }
                    else
                    {
                        beam.StartPosition = drawTo.Position2D + (outgoingA * normalizedDir);
                        beam.EndPosition = platform.Position2D - (outgoingB * normalizedDir);
                    }
                }
                else
                {
                    // This is the end of the chain on the far side, so the beam runs from the
                    // generator's edge to the platform and is clipped from its start.
                    float incomingA = PathDirectionsHelper.GetY(Direction) != 0 ? BeamOffsetFromStartUpDownA : BeamOffsetFromStartLeftRightA;
                    float incomingB = PathDirectionsHelper.GetY(Direction) != 0 ? BeamOffsetFromStartUpDownB : BeamOffsetFromStartLeftRightB;
                    if (isOpposite)
                    {
                        beam.StartPosition = Position2D + ((SpawnRange + incomingB) * normalizedDir);
                        beam.EndPosition = platform.Position2D + (incomingA * normalizedDir);
                        beam.ClipFromStart = true;
                    }
                    else
                    {
                        beam.StartPosition = Position2D - (incomingB * normalizedDir);
                        beam.EndPosition = platform.Position2D - (incomingA * normalizedDir);
                        beam.ClipFromStart = true;
                    }
                    // Because coeff squared is 1, the test is just whether StartPosition minus
                    // EndPosition along the axis is at most zero. A zero-length or reversed
                    // segment, such as a platform past the start point, is not drawn.
                    float comp = (beam.StartPosition - beam.EndPosition).Get(axis) * coeff;
                    if (comp * coeff <= 0)
                        doRender = false;
                }
                if (templatePlatform != null)
                {
                    // The beam priority is offset by a small fixed amount from the template
                    // platform's priority.
                    beam.Priority = templatePlatform.GetRenderPriority() + 0.000390625f;
                }
                else
                {
                    beam.Priority = GameRenderPriority.GetRenderPriority(GamePriority) + PrioritySettings.GetRenderPriority(PrioritySettings.Priority.MIDDLE_2);
                }
                if (doRender)
                    beam.Render();
                // A platform with no neighbour on the other side ends the chain, so a second beam
                // runs from it to the opposite end of the range, using the same length test.
                if (!incomingConnections.TryGetValue(platform, out Platform incoming) || incoming == null)
                {
                    doRender = true;
                    float endingA = PathDirectionsHelper.GetY(Direction) != 0 ? BeamOffsetToEndUpDownA : BeamOffsetToEndLeftRightA;
                    float endingB = PathDirectionsHelper.GetY(Direction) != 0 ? BeamOffsetToEndUpDownB : BeamOffsetToEndLeftRightB;
                    beam.ClipFromStart = false;
                    if (isOpposite)
                    {
                        beam.StartPosition = platform.Position2D - (endingA * normalizedDir);
                        beam.EndPosition = Position2D - (endingB * normalizedDir);
                    }
                    else
                    {
                        beam.StartPosition = platform.Position2D + (endingA * normalizedDir);
                        beam.EndPosition = Position2D + ((SpawnRange + endingB) * normalizedDir);
                    }
                    float comp2 = (beam.StartPosition - beam.EndPosition).Get(axis) * coeff;
                    if (comp2 * coeff <= 0)
                        doRender = false;
                    if (doRender)
                        beam.Render();
                }
                if (ShouldDrawPosts)
                {
                    // min and max are the two ends of the range; for Left/Up the far end becomes
                    // min.
                    Vector2 min = coeff < 0f ? Position2D + SpawnRange * normalizedDir : Position2D;
                    Vector2 max = coeff < 0f ? Position2D : Position2D + SpawnRange * normalizedDir;
                    Vector2 minUp = platform.Position2D + (PathDirectionsHelper.GetY(Direction) != 0 ? UpPostSpacing * Vector2.UnitY : LeftPostSpacing * Vector2.UnitX);
                    Vector2 maxDown = platform.Position2D + (PathDirectionsHelper.GetY(Direction) != 0 ? DownPostSpacing * Vector2.UnitY : RightPostSpacing * Vector2.UnitX);
                    // Post A is drawn only while it lies past min on the axis, and post B only
                    // while it lies short of max, so posts near a range end are hidden.
                    if (minUp.Get(axis) > min.Get(axis))
                    {
                        postAnimatorA.CurrentAnimation = PathDirectionsHelper.GetY(Direction) != 0 ? 39 : 38;
                        postAnimatorA.Render(minUp, platform.GetRenderPriority(),
                            postAnimatorA.CurrentAnimation, postAnimatorA.CurrentFrameID,
                            0, postAnimatorA.HorizontalFlipped,
                            postAnimatorA.VerticalFlipped, Color.White);
                    }
                    if (maxDown.Get(axis) < max.Get(axis))
                    {
                        postAnimatorB.CurrentAnimation = PathDirectionsHelper.GetY(Direction) != 0 ? 37 : 40;
                        postAnimatorB.Render(maxDown, platform.GetRenderPriority(),
                            postAnimatorB.CurrentAnimation, postAnimatorB.CurrentFrameID,
                            0, postAnimatorB.HorizontalFlipped,
                            postAnimatorB.VerticalFlipped, Color.White);
                    }
                }
            }
        }

        /// <summary>
        /// CleanupPlatforms runs first so the renderers never walk a deactivated or reassigned
        /// platform.
        /// </summary>
        public override void Render()
        {
            CleanupPlatforms();
            Vector2 normalizedDir = PathDirectionsHelper.ToVector2(Direction);
            Animator.CurrentAnimation = (int)ANIMATIONS[(int)SpawnerSize, (int)Direction];
            if (ContextManager.Singleton.EditorMode)
            {
                endAnimator.AnimColor = Color.FromNonPremultiplied(0x70, 0x70, 0x70, 0xe0);
                RenderPreview();
            }
            else
            {
                RenderRope();
            }
            // The end piece uses the opposite direction's animation and sits at the far end of the
            // range.
            endAnimator.CurrentAnimation = (int)ANIMATIONS[(int)SpawnerSize, (int)PathDirectionsHelper.GetOpposite(Direction)];
            endAnimator.SetPosition(Position2D + (SpawnRange * normalizedDir));
            endAnimator.Render(GetRenderPriority());
            base.Render();
        }

        /// <summary>
        /// Horizontal directions use the LeftRight beam; Up, Down and any other value use UpDown.
        /// </summary>
        public Platform.BeamVisuals GetBeamVisual()
        {
            switch (this.Direction)
            {
                case PathDirections.Right:
                case PathDirections.Left:
                    return Platform.BeamVisuals.LeftRight;
                case PathDirections.Up:
                case PathDirections.Down:
                default:
                    return Platform.BeamVisuals.UpDown;
            }
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            // The spawn range and selection box are drawn only for the selected generator.
            if (Selected)
            {
                RenderSpawnRange();
                Renderer.Singleton.DrawRectangle(GetSelectionZone(), Color.LimeGreen);
            }
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
            RenderSpawnRange();
        }

        /// <summary>
        /// Outlines the area between SpawnOffset from each end of the range. For example, a
        /// direction vector of (1, 0), range 500 and offset 20 give x+20, width 460 and height 0.
        /// Inflate(2, 2) then makes it 464×4 so a flat range is still visible.
        /// </summary>
        public void RenderSpawnRange()
        {
            Vector2 normalizedDir = PathDirectionsHelper.ToVector2(Direction);
            Rectangle range = new Rectangle(
                (int)(Position2D.X + (normalizedDir.X * SpawnOffset)),
                (int)(Position2D.Y + (normalizedDir.Y * SpawnOffset)),
                (int)(normalizedDir.X * (SpawnRange - (SpawnOffset * 2))),
                (int)(normalizedDir.Y * (SpawnRange - (SpawnOffset * 2))));
            range.Inflate(2, 2);
            Renderer.Singleton.DrawRectangle(range, new Color(127, 127, 127, 127));
        }

        /// <summary>
        /// Drops platforms that are inactive or no longer owned by this generator, and unlinks them
        /// so their neighbours become chain ends.
        /// </summary>
        public void CleanupPlatforms()
        {
            // Iterating backwards keeps RemoveAt from skipping the element that shifts into the
            // removed slot.
            for (int i = platforms.Count - 1; i >= 0; i--)
            {
                var platform = platforms[i];
                if (!platform.Active || platform.Creator != this)
                {
                    // Both neighbours lose their link to the removed platform before its own
                    // entries are nulled, so no dictionary value points at it afterwards.
                    if (connectionsTo.TryGetValue(platform, out var connection) && connection != null)
                        connectionsFrom[connection] = null;
                    connectionsTo[platform] = null;
                    if (connectionsFrom.TryGetValue(platform, out connection) && connection != null)
                        connectionsTo[connection] = null;
                    connectionsFrom[platform] = null;
                    platforms.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Spawns one platform at the given position, configures it to travel range units along
        /// Direction, and appends it to the chain.
        /// </summary>
        public void SpawnPlatform(Vector3 position, int range)
        {
            CleanupPlatforms();
            // Once spawnLimit is reached, the request is dropped silently.
            if (platforms.Count >= spawnLimit)
                return;
            Vector3 normalizedDir = PathDirectionsHelper.ToVector3(Direction);
            // Platforms start SpawnOffset along the direction from the requested position, and
            // range is shortened below to match.
            var platform = GameObjectPoolManager.Singleton.SpawnObject(actorPath, position + SpawnOffset * normalizedDir, false, false) as Platform;
            if (platform != null)
            {
                // The cast binds before the multiply, so an offset of 20.7 removes 20 × 2 = 40.
                range -= (int)SpawnOffset * 2;
                // Right and Down reverse the platform's motion while Left and Up do not; other
                // directions leave these properties unchanged.
                switch (Direction)
                {
                    case PathDirections.Left:
                        platform.MovePattern = Platform.MovingPatterns.Horizontal;
                        platform.ReverseDirection = false;
                        break;
                    case PathDirections.Right:
                        platform.MovePattern = Platform.MovingPatterns.Horizontal;
                        platform.ReverseDirection = true;
                        break;
                    case PathDirections.Up:
                        platform.MovePattern = Platform.MovingPatterns.Vertical;
                        platform.ReverseDirection = false;
                        break;
                    case PathDirections.Down:
                        platform.MovePattern = Platform.MovingPatterns.Vertical;
                        platform.ReverseDirection = true;
                        break;
                }
                // For a negative direction component the zone starts at −range on that axis, so it
                // lies behind the start. For example, a direction vector of (−1, 0) and range 460
                // give a zone at (−460, 0) of size 460×460, while positive components start the
                // zone at 0.
                platform.MovingZone = new Rectangle((int)(ParisMath.Clamp(normalizedDir.X, -1, 0) * range), (int)(ParisMath.Clamp(normalizedDir.Y, -1, 0) * range),
                                                    range, range);
                platform.DestroyWhenReversing = true;
                // Creator marks ownership, and Reset and CleanupPlatforms check it.
                platform.Creator = this;
                platform.ActivationColor = ActivationColor;
                platform.BeamVisual = GetBeamVisual();
                platform.SetupPlatform();

                // Rewrite textures for ghosts
                int newTexture;
                // On ghost-ship missions the texture is swapped using the full templatePath as the
                // key.
                if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip
                    && LevelRandomizerSettings.GHOST_ACTOR_TEXTURES.TryGetValue(templatePath, out newTexture))
                {
                    platform.NormalTexture = newTexture;
                    platform.Animator.CurrentAnimationTexture = newTexture;
                }

                // The platform's own beam is hidden because RenderRope draws the beams for the
                // whole chain.
                platform.ShowBeam = false;
                // The new platform links back to the current newest and becomes its successor; the
                // first platform gets an explicit null predecessor.
                if (platforms.Count > 0)
                {
                    connectionsTo[platforms[platforms.Count - 1]] = platform;
                    connectionsFrom[platform] = platforms[platforms.Count - 1];
                }
                else
                {
                    connectionsFrom[platform] = null;
                }

                platforms.Add(platform);
            }
            else
                throw new Exception(@"Template used by PlatformGenerator must be a platform! (File '" + templatePath + @"' is not platform)");
        }

        /// <summary>
        /// Red and Blue generators run only while the player spawner's switch shows that colour;
        /// every other activation colour is always on.
        /// </summary>
        public bool IsActivatedGenerator()
        {
            switch (ActivationColor)
            {
                case Platform.ActivationColors.Red:
                    return ((PlayerSpawner)Scene2d.Active.PlayerSpawner).SwitchColor == RedBlueSwitch.SwitchColor.Red;
                case Platform.ActivationColors.Blue:
					return ((PlayerSpawner)Scene2d.Active.PlayerSpawner).SwitchColor == RedBlueSwitch.SwitchColor.Blue;
                default:
                    return true;
            }
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Objects;
        }

        public void StateIdle(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case Paris.System.FSM.FSM.StateStep.ENTER:
                    break;
                case Paris.System.FSM.FSM.StateStep.RUN:
                    // The timer only advances while activated, so a disabled generator resumes
                    // from where it stopped.
                    if (IsActivatedGenerator())
                    {
                        spawnTimer += deltaTime;
                        if (spawnTimer >= SpawnInterval)
                        {
                            SpawnPlatform(Position, SpawnRange);
                            // Resetting to zero drops any overshoot past SpawnInterval, so spawns
                            // drift later by up to one frame each time.
                            spawnTimer = 0;
                        }
                    }
                    break;
                case Paris.System.FSM.FSM.StateStep.REENTER:
                default:
                    break;
            }
        }

        /// <summary>
        /// These values index the rows of ANIMATIONS; Count is hidden from the property browser.
        /// </summary>
        public enum SpawnerSizes
        {
            Small,
            Large,

            [Browsable(false)]
            Count
        }

        enum States
        {
            Idle
        }
    }
}
