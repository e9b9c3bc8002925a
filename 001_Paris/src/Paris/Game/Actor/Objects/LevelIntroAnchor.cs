/*
 * Runs the scripted anchor for a level's intro and outro. After a delay it blows a hole in the
 * ceiling, drops the anchor under boosted gravity until it lands on wall tiles, then plays a
 * landing and a looping floor-smash animation; SendAway later pulls it back up. FindRopeEnd scans
 * the collision column under the anchor for the ceiling's lower edge, and that point positions the
 * explosion, the start of the fall and the far end of the rope beam. Reset must run before the
 * state machine starts: it sets state Start, hides the sprite outside the editor and picks the
 * environment. Tick advances the side animators, Render draws them, and Finished and
 * RiderAnimationOffset expose progress to outside code.
 */
namespace Paris.Game.Actor.Objects
{
    using Paris.AnimationData;
    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Context;
    using Paris.Engine.Graphics;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Graphics.Playfield;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game.Controller;
    using Paris.Game.Data;
    using Paris.Game.Effects;
    using Paris.System.FSM;

    using Microsoft.Xna.Framework;

    /// <summary>
    /// The anchor that crashes through the ceiling at the start of a level and is pulled away at the end.
    /// </summary>
    public class LevelIntroAnchor : Engine.Actor2d
    {
        public const string PROJECT_TEMPLATE = "LevelIntroAnchor";

        /// <summary>
        /// AddStates registers one callback per value, in the same order as declared here; Start
        /// leads on to AnchorLandIdle on its own, while AnchorSendAway is reached only through
        /// SendAway.
        /// </summary>
        enum States
        {
            Start,
            Explode,
            AnchorFallStart,
            AnchorFallNormal,
            AnchorLandIdle,
            AnchorSendAway,
        }

        const float EXPLOSION_DELAY = 0.7f; // Time before the ceiling explodes in the rope
        const float ANCHOR_FALL_START_DELAY = 0.2f; // Time before the anchor falls after the ceiling breaks
        const float ANCHOR_FALL_NORMAL_DELAY = 0.08f; // Time before the fall goes back in normal mode
        /// <summary>
        /// Seconds the anchor must sit in AnchorLandIdle before Finished reports true.
        /// </summary>
        const float LAND_FINISHED_TIMER = 0.5f;

        const string ANCHOR_DEBRIS = "2d\\Animations\\GameObjects\\Objects\\Breakables\\Breakables"; // The debris that fly off when the anchor breaks

        bool ropeEndFound = false; // If anchor could find the end of the rope
        Vector3 ropeEndPosition; // The position of the end of the rope
        /// <summary>
        /// Cleared on entering Start, Explode, AnchorFallStart and AnchorLandIdle; Finished reads
        /// the value counted since landing.
        /// </summary>
        float timer; // General purpose timer
        /// <summary>
        /// Copied from the active scene in Reset and forced to Desert for tutorial missions; it
        /// picks the ceiling-explosion and floor-smash animations.
        /// </summary>
        EnvironmentTypes environment;

        /// <summary>
        /// StateAnchorFallStart also assigns Position through this setter; outside editor mode it
        /// only forwards to the base.
        /// </summary>
        public override Vector3 Position
        {
            get { return base.Position; }
            set
            {
                // Keep the rope attached while moving the anchor in the editor
                if (ContextManager.Singleton.EditorMode && Position != value)
                {
                    // Tick searches only while ropeEndFound is false, so after the first search
                    // this setter is what re-runs it while the anchor is dragged in the editor.
                    FindRopeEnd();
                }
                base.Position = value;
            }
        }

        /// <summary>
        /// These three spacings are copied into beamAbove on every Render, and BeamEndSpacingAbove
        /// also sets the height at which StateAnchorSendAway hides the rope.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.EditorVisible)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Start spacing of the beam that goes above the main sprite.")]
        public float BeamStartSpacingAbove { get; set; }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.EditorVisible)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Spacing between each of the mid/fill assets above the main sprite.")]
        public float BeamMidSpacingAbove { get; set; }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.EditorVisible)]
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Spacing of the end asset above the main sprite.")]
        public float BeamEndSpacingAbove { get; set; }
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset of the player relative to the rope sliding down the anchor.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.EditorVisible)]
        public float PlayerSlideOffset { get; set; }
        /// <summary>
        /// RenderEditor marks Position plus this offset with a small red box so it can be placed by
        /// eye.
        /// </summary>
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset to jump from when leaving the anchor in the intro.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.EditorVisible)]
        public Vector3 IntroDismountAnchorOffset { get; set; }
        [global::System.ComponentModel.Category("Class"), global::System.ComponentModel.Description("Offset to land when going on the anchor in the outro.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.EditorVisible)]
        public Vector3 OutroRideAnchorOffset { get; set; }

        /// <summary>
        /// Captured from GetRenderPriority in Reset and used only to draw the floor-smash
        /// animation, so that layer keeps its priority from reset time.
        /// </summary>
        public float SmashedFloorRenderPriority { get; set; }

        /// <summary>
        /// If anchor has reached the end
        /// </summary>
        /// <value>The is finished.</value>
        public bool Finished
        {
            // True only in AnchorLandIdle once 0.5 s have passed since landing; once SendAway
            // changes the state it turns false again.
            get { return fsm.IsInState((byte)States.AnchorLandIdle) && timer >= LAND_FINISHED_TIMER; }
        }

        AnimatedObject2d explosionAnimator = new AnimatedObject2d(); // The explosion when the anchor breaks the level
        AnimatedObject2d smashedFloorAnimator = new AnimatedObject2d(); // The animation played after the anchor has landed on the ground

        /// <summary>
        /// Starts at the anchor and ends at the rope end on the ceiling, repeating its mid piece
        /// along Y.
        /// </summary>
        Effects.BeamAnimator beamAbove = new BeamAnimator(); // Beam above the anchor

        /// <summary>
        /// Per-frame offsets for the AnchorPulledoff animation, indexed by frame ID, 16 entries;
        /// negative Y points up, matching the negative "Move up" speeds in StateAnchorSendAway.
        /// </summary>
        Vector3[] OUTRO_PULL_OFFSETS = new Vector3[]
        {
            new Vector3(0f, -2f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F001
            new Vector3(0f, -4f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F002
            new Vector3(0f, -6f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F003
            new Vector3(0f, -4f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F004
            new Vector3(0f, -2f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F005
            new Vector3(0f, -2f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F006
            new Vector3(0f, -4f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F007
            new Vector3(0f, -6f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F008
            new Vector3(0f, -7f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F009
            new Vector3(0f, -6f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F010
            new Vector3(0f, -7f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F011
            new Vector3(0f, -6f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F012
            new Vector3(0f, -7f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F013
            new Vector3(0f, -6f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F014
            new Vector3(0f, -7f, 0f), // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F015
            new Vector3(0f, -6f, 0f) // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F016
        };
        /// <summary>
        /// Returned whenever the pull animation is not the current one.
        /// </summary>
        Vector3 OUTRO_FINAL_OFFSET = new Vector3(0f, -10f, 0f); // IDS_INTROOUTRO_LEVELSANIM_ANCHORPULL_F017

        public Vector3 RiderAnimationOffset
        {
            get
            {
                // Any other animation, including the idle and landing ones before the outro, falls
                // through to OUTRO_FINAL_OFFSET.
                if (Animator.CurrentAnimation == (int)Introoutro_levelsAnimList.AnchorPulledoff)
                {
                    // The frame ID is clamped into the table: frame 0 gives (0, -2, 0), frame 8
                    // gives (0, -7, 0), and a frame ID of 20 is clamped to 15 and gives (0, -6,
                    // 0).
                    return OUTRO_PULL_OFFSETS[
                        ParisMath.Clamp(
                            // NOTE : Don't use animator interpolator value so we can keep it in our hooks for offsetting the player properly
                            Animator.CurrentFrameID,
                            0, 
                            OUTRO_PULL_OFFSETS.Length - 1)];
                }
                else
                {
                    return OUTRO_FINAL_OFFSET;
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelIntroAnchor()
        {
            // Default offset of 7; being editor-visible, placed instances can change it.
            PlayerSlideOffset = 7f;
        }

        /// <summary>
        /// The explosion, floor-smash and beam animators all load from the anchor's own
        /// AnimationSet.
        /// </summary>
        public override void Init()
        {
            base.Init();
            explosionAnimator.AnimationSetPath = AnimationSet;
            explosionAnimator.Init();
            smashedFloorAnimator.AnimationSetPath = AnimationSet;
            smashedFloorAnimator.Init();
            beamAbove.SetAnimationPaths(AnimationSet);
            beamAbove.Init();
            // Pools 8 short-lived body-part effects, the number SpawnDebris spawns per call.
            GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, 8);
        }

        /// <summary>
        /// When anchor is no being used, restore its defaults
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // The body stays off until StateAnchorFallStart enables it, so a reset anchor does not
            // move or collide.
            if (BodyComponent != null)
            {
                BodyComponent.Enabled = false;
            }

            beamAbove.Reset();
            // The rope first runs from the anchor straight up to Y = 0: multiplying by UnitX keeps
            // only X, so an anchor at (320, 180) gives an end of (320, 0) until FindRopeEnd
            // replaces it.
            beamAbove.StartPosition = Position2D;
            beamAbove.MidAnimator.Visible = true;
            beamAbove.MidAnimator.CurrentAnimation = (int)Introoutro_levelsAnimList.AnchorRope;
            beamAbove.EndAnimator.Visible = true;
            beamAbove.EndAnimator.CurrentAnimation = (int)Introoutro_levelsAnimList.AnchorRopeceilingshadow;
            beamAbove.EndPosition = Position2D * Vector2.UnitX;
            beamAbove.RepeatedAxis = BeamAnimator.Axis.Y;

            explosionAnimator.Reset();
            explosionAnimator.Visible = false;

            smashedFloorAnimator.Reset();
            smashedFloorAnimator.Visible = false;

            // Ghost ship missions use texture index 1 for the explosion and floor smash; every
            // other mission uses index 0.
            if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip)
            {
                explosionAnimator.CurrentAnimationTexture = 1;
                smashedFloorAnimator.CurrentAnimationTexture = 1;
            }
            else
            {
                explosionAnimator.CurrentAnimationTexture = 0;
                smashedFloorAnimator.CurrentAnimationTexture = 0;
            }

            Animator.CurrentAnimation = (int)Introoutro_levelsAnimList.Anchor;

            // In play the anchor and rope stay hidden until StateAnchorFallStart shows them; in
            // the editor both stay visible so the anchor can be placed.
            if (!ContextManager.Singleton.EditorMode)
            {
                beamAbove.Visible = false;
                Animator.Visible = false;
            }
            else
            {
                Animator.Visible = true;
                beamAbove.Visible = true;
            }

            // Clearing ropeEndFound makes the next Tick search for the rope end again.
            ropeEndFound = false;
            ropeEndPosition = Vector3.Zero;
            timer = 0f;

            SmashedFloorRenderPriority = GetRenderPriority();

            environment = Scene2d.Active.EnvironmentType;

            // Tutorial missions always use the Desert animations, whatever the scene's environment
            // type.
            if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info != null &&
                GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.Tutorial)
            {
                environment = EnvironmentTypes.Desert;
            }

            fsm.SetState((byte)States.Start);
        }

        /// <summary>
        /// Add each possible states of the anchor
        /// </summary>
        protected override void AddStates()
        {
            // One callback per States value, added in the enum's declaration order.
            base.AddStates();

            fsm.AddState(new FSM.State(StateStart));
            fsm.AddState(new FSM.State(StateExplode));
            fsm.AddState(new FSM.State(StateAnchorFallStart));
            fsm.AddState(new FSM.State(StateAnchorFallNormal));
            fsm.AddState(new FSM.State(StateAnchorLandIdle));
            fsm.AddState(new FSM.State(StateAnchorSendAway));
        }

        /// <summary>
        /// Render
        /// </summary>
        public override void Render()
        {
            base.Render();

            if (beamAbove.Visible)
            {
                // Fill the beam details
                beamAbove.Priority = GetRenderPriority() + 0.000390625f;
                beamAbove.StartPosition = Position2D;
                beamAbove.StartSpacing = BeamStartSpacingAbove;
                beamAbove.MidSpacing = BeamMidSpacingAbove;
                beamAbove.EndSpacing = BeamEndSpacingAbove;

                // Render beam
                beamAbove.Render();
            }

            // Render animators
            explosionAnimator.Render();
            // Drawn with the priority captured in Reset rather than the anchor's current priority.
            smashedFloorAnimator.Render(SmashedFloorRenderPriority);
        }

        /// <summary>
        /// Spawns 8 debris pieces at pos, each passed to BodyPartFX with the caller's angle turned
        /// by half a turn (π); every other numeric argument is the same for both piece types.
        /// </summary>
        public void SpawnDebris(Vector3 pos, float angle)
        {
            for (int i = 0; i < 8; i++)
            {
                // The default label shares case 1, so any result other than 2 spawns the
                // Crate01Break03 piece.
                switch (ParisMath.GetRandom(1, 2))
                {
                    case 1:
                    default:
                        BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, LevelIntroAnchor.ANCHOR_DEBRIS, (int)BreakablesAnimList.Crate01Break03, true,
                            120.0f, 250.0f, pos, angle + 3.1415927f, 1.5707964f, 0f);
                        break;
                    case 2:
                        BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, LevelIntroAnchor.ANCHOR_DEBRIS, (int)BreakablesAnimList.Crate01Break04, true,
                            120.0f, 250.0f, pos, angle + 3.1415927f, 1.5707964f, 0f);
                        break;
                }
            }

        }

        /// <summary>
        /// Editor specific rendering
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();

            // The rectangle (-1, -1, 2, 2) is moved onto the dismount point, giving a 2x2 box
            // centred on it.
            Renderer.Singleton.DrawBox(ParisMath.OffsetExt(new Rectangle(-1, -1, 2, 2), Position + IntroDismountAnchorOffset), Color.Red);
        }

        /// <summary>
        /// Where is the end of the rope ?
        /// </summary>
        public void FindRopeEnd()
        {
            TileLayer tileLayer = Scene2d.Active.Playfield.CollisionLayer;
            // Column under the anchor, e.g. X = 100 with a TileScale of 16 gives column 6; X must
            // fall inside the layer's width, since col is used directly as an index.
            int col = (int)(Position2D.X / tileLayer.TileScale);
            int j = 0;
            // Walks down from row 0 while tiles carry the Wall1 bit and stops at the first row
            // without it; if the whole column is wall, j ends at Height.
            for (; j < tileLayer.Height; j++)
            {
                if (((int)tileLayer.TileMap[j][col].Mask & (int)PlayfieldMask.Wall1) == 0)
                {
                    break;
                }
            }
            // The top edge of the first open row becomes the rope end: wall in rows 0 to 2 gives j
            // = 3 and Y = 48 with a TileScale of 16; X stays the anchor's.
            ropeEndPosition = new Vector3(Position.X, j * tileLayer.TileScale, 0f);
            ropeEndFound = true;
            beamAbove.EndPosition = ParisMath.ToVector2(ropeEndPosition);
        }

        /// <summary>
        /// Tick
        /// </summary>
        /// <param name="deltaTime">The frame time.</param>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (!ropeEndFound)
            {
                // The search is lazy: it runs on the first Tick after Reset and then stops until
                // ropeEndFound is cleared.
                FindRopeEnd();
            }

            // The side animators advance every frame whatever the state, so explosion and smoke
            // keep playing while the anchor moves.
            beamAbove.Tick(deltaTime);
            explosionAnimator.Tick(deltaTime);
            smashedFloorAnimator.Tick(deltaTime);
        }

        /// <summary>
        /// Send away the anchor for the outro
        /// </summary>
        public void SendAway()
        {
            // Can be called from any state and jumps straight to the pull-away, leaving the
            // current state's work behind.
            fsm.ChangeState((byte)States.AnchorSendAway);
        }

        private Introoutro_levelsAnimList GetCeilingExplosionAnimation()
        {
            // Environments other than the three listed use the Basic animation.
            switch (environment)
            {
            default:
                return Introoutro_levelsAnimList.AnchorExplodeceilingBasic;
            case EnvironmentTypes.Airship:
                return Introoutro_levelsAnimList.AnchorExplodeceilingWarship;
            case EnvironmentTypes.Mines:
                return Introoutro_levelsAnimList.AnchorExplodeceilingMines;
            case EnvironmentTypes.Desert:
                return Introoutro_levelsAnimList.AnchorExplodeceilingDesert;
            }
        }

        private Introoutro_levelsAnimList GetFloorSmashIntroAnimation()
        {
            switch (environment)
            {
            default:
                return Introoutro_levelsAnimList.AnchorHitgroundBasic;
            case EnvironmentTypes.Airship:
                return Introoutro_levelsAnimList.AnchorHitgroundWarship;
            case EnvironmentTypes.Mines:
                return Introoutro_levelsAnimList.AnchorHitgroundMine;
            case EnvironmentTypes.Desert:
                return Introoutro_levelsAnimList.AnchorHitgroundDesert;
            }
        }

        private Introoutro_levelsAnimList GetFloorSmashLoopAnimation()
        {
            switch (environment)
            {
            default:
                return Introoutro_levelsAnimList.AnchorHitgroundIdleBasic;
            case EnvironmentTypes.Airship:
                return Introoutro_levelsAnimList.AnchorHitgroundIdleWarchip;
            case EnvironmentTypes.Mines:
                return Introoutro_levelsAnimList.AnchorHitgroundIdleMine;
            case EnvironmentTypes.Desert:
                return Introoutro_levelsAnimList.AnchorHitgroundIdleDesert;
            }
        }

        #region State functions

        public void StateStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    timer = 0f;
                    break;
                case FSM.StateStep.Execute:

                    // Start process after a delay
                    timer += deltaTime;
                    // The ceiling breaks on the first frame the timer passes 0.7 s, e.g. the 43rd
                    // frame at 60 frames per second.
                    if (timer > EXPLOSION_DELAY)
                    {
                        fsm.ChangeState((byte)States.Explode);
                    }
                    break;

                default:
                    break;
            }
        }

        public void StateExplode(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Prepare new explosion
                    timer = 0f;
                    explosionAnimator.CurrentAnimation = (int)GetCeilingExplosionAnimation();
                    // The explosion sits at the rope end, where the ceiling is breached.
                    explosionAnimator.SetPosition(ropeEndPosition);
                    explosionAnimator.Visible = true;
                    explosionAnimator.Replay();

                    // General camera shake
                    Scene2d.Active.ApplyGeneralCameraShake(new Vector2(4f, 4f), 0.1f);

                    // Break noise
                    AudioManager.Singleton.PlaySound((int)SndID.CrateBreak, -1);

                    // spawn ceiling debris
                    SpawnDebris(ropeEndPosition + new Vector3(0.0f, 24.0f, 0.0f), ParisMath.Angle(new Vector3(0f, 1f, 0f)));
                    break;
                case FSM.StateStep.Execute:
                    timer += deltaTime;
                    // After 0.2 s the anchor starts to drop out of the hole.
                    if (timer > ANCHOR_FALL_START_DELAY) // We need to wait the anchor can fall now
                    {
                        fsm.ChangeState((byte)States.AnchorFallStart);
                    }
                    break;
                default:
                    break;
            }
        }

        public void StateAnchorFallStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    timer = 0f;

                    Animator.Visible = true;
                    beamAbove.Visible = true;
                    // The fall starts at 3 times GRAVITY_MAX and speeds up at 5 times
                    // GRAVITY_ACCEL until it hits a cap of 5 times GRAVITY_MAX.
                    float gravityMaxDelta = 3f;
                    float gravityDownDelta = 5f;

                    // Moving to the rope end makes the anchor come out of the explosion.
                    Position = ropeEndPosition; // Restart from the end of the rope
                    BodyComponent.Enabled = true;
                    // No tile collision at first, so the anchor is not stopped by the ceiling
                    // tiles it starts in.
                    BodyComponent.CollideWithTiles = PlayfieldMask.None;
                    BodyComponent.Displacement.Enabled = true;
                    BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX * gravityDownDelta;
                    BodyComponent.Displacement.Speed = PlayerSettings.GRAVITY_MAX * gravityMaxDelta;
                    BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * gravityDownDelta;
                    // The collision manager is told about the body and object only after every
                    // body setting above is written.
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;
                case FSM.StateStep.Execute:
                    timer += deltaTime;
                    // FallThru is set again on every frame here and in AnchorFallNormal, not just
                    // once on Enter.
                    BodyComponent.FallThru = true;
                    // After 0.08 s the anchor has cleared the ceiling, and tile collision is
                    // switched on by the next state.
                    if (timer > ANCHOR_FALL_NORMAL_DELAY) // Allow anchor to bump on floor
                    {
                        fsm.ChangeState((byte)States.AnchorFallNormal);
                    }
                    break;

                default:
                    break;
            }
        }

        public void StateAnchorFallNormal(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Wall1 tiles now stop the anchor, the same mask FindRopeEnd treats as
                    // ceiling.
                    BodyComponent.CollideWithTiles = PlayfieldMask.Wall1;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;
                case FSM.StateStep.Execute:
                    // Wait until the anchor has reached the floor
                    BodyComponent.FallThru = true;
                    // The first frame the body touches the playfield counts as landing.
                    if (BodyComponent.CollidingWithPlayfield)
                    {
                        fsm.ChangeState((byte)States.AnchorLandIdle);
                    }
                    break;
                default:
                    break;
            }
        }

        public void StateAnchorLandIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // General camera shake
                    Scene2d.Active.ApplyGeneralCameraShake(new Vector2(4f, 4f), 0.1f);

                    Animator.CurrentAnimation = (int)Introoutro_levelsAnimList.AnchorHitground;
                    // Disable body as we don't want the anchor to move while the landing plays
                    BodyComponent.Enabled = false;
                    timer = 0f;
                    // Smash noise
                    AudioManager.Singleton.PlaySound((int)SndID.EnemySmashWall, -1);

                    // Ground debris 1
                    SpawnDebris(Position + new Vector3(-24.0f, -24.0f, 0.0f), ParisMath.Angle(new Vector3(0f, -1f, 0f)));

                    // Ground debris 2
                    SpawnDebris(Position + new Vector3(24.0f, -24.0f, 0.0f), ParisMath.Angle(new Vector3(0f, -1f, 0f)));

                    // Ground explosion 
                    smashedFloorAnimator.CurrentAnimation = (int)GetFloorSmashIntroAnimation();
                    smashedFloorAnimator.SetPosition(Position);
                    smashedFloorAnimator.Visible = true;
                    smashedFloorAnimator.Replay();
                    break;

                case FSM.StateStep.Execute:
                    timer += deltaTime;

                    // Anchor go back on idle mode at the end
                    if (Animator.Finished && Animator.CurrentAnimation != (int)Introoutro_levelsAnimList.AnchorHitgroundIdle)
                    {
                        Animator.CurrentAnimation = (int)Introoutro_levelsAnimList.AnchorHitgroundIdle;
                    }

                    // Ground explosion repeat at the end
                    // NOTE : Always reset the animation at the end of the explosion so you see the smoke again all the time
                    if (smashedFloorAnimator.Visible && smashedFloorAnimator.Finished && smashedFloorAnimator.CurrentAnimation != (int)GetFloorSmashLoopAnimation())
                    {
                        smashedFloorAnimator.CurrentAnimation = (int)GetFloorSmashLoopAnimation();
                    }


                    break;

                default:
                    break;
            }
        }

        public void StateAnchorSendAway(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // The body is enabled with all displacement at zero, so the anchor holds still
                    // while the pull frames play and RiderAnimationOffset supplies their offsets.
                    Animator.CurrentAnimation = (int)Introoutro_levelsAnimList.AnchorPulledoff;
                    // Body is re-enabled to allow anchor to move
                    BodyComponent.Enabled = true;
                    BodyComponent.CollideWithTiles = PlayfieldMask.None;
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;

                case FSM.StateStep.Execute:
                    // Keep ground explosion looping if it's still around
                    // NOTE : Always reset at the end of the explosion so you see the smoke again all the time
                    if (smashedFloorAnimator.Visible && smashedFloorAnimator.Finished && smashedFloorAnimator.CurrentAnimation != (int)GetFloorSmashLoopAnimation())
                    {
                        smashedFloorAnimator.CurrentAnimation = (int)GetFloorSmashLoopAnimation();
                    }

                    // Once pull animation is over, we speed up the moving upward
                    if (Animator.Finished && Animator.CurrentAnimation == (int)Introoutro_levelsAnimList.AnchorPulledoff)
                    {
                        // Upward motion starts at 1.5 times GRAVITY_MAX and accelerates at 4 times
                        // GRAVITY_ACCEL up to 4 times GRAVITY_MAX; the signs are negative for up.
                        float gravityMaxDelta = 1.5f;
                        float gravityUpDelta = 4f;
                        BodyComponent.Displacement.Enabled = true;
                        BodyComponent.Displacement.MaxSpeed = -PlayerSettings.GRAVITY_MAX * gravityUpDelta; // Move up
                        BodyComponent.Displacement.Speed = -PlayerSettings.GRAVITY_MAX * gravityMaxDelta;
                        BodyComponent.Displacement.Acceleration = -PlayerSettings.GRAVITY_ACCEL * gravityUpDelta;

                        Animator.CurrentAnimation = (int)Introoutro_levelsAnimList.Anchor; // Back to idle
                        SpawnDebris(Position + new Vector3(-24.0f, -24.0f, 0.0f), ParisMath.Angle(new Vector3(0f, -1f, 0f)));
                        SpawnDebris(Position + new Vector3(24.0f, -24.0f, 0.0f), ParisMath.Angle(new Vector3(0f, -1f, 0f)));
                        AudioManager.Singleton.PlaySound((int)SndID.EnemySmashWall, -1);
                    }

                    // Hide rope beam
                    if (Position.Y < ropeEndPosition.Y + BeamEndSpacingAbove)
                    {
                        beamAbove.Visible = false;
                    }

                    // Stop when it reaches far off screen
                    if (Position.Y < -30f)
                    {
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    }

                    break;

                default:
                    break;
            }
        }
        #endregion
    }
}
