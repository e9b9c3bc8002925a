/*
 * Draws a prop that hangs in a 2D scene, such as a lamp or a banner. It is built from a main
 * sprite, a repeated chain above it and, for banners, a second chain below it. A static table
 * indexed by the decoration type holds ordered variants. SetupDecoration picks the first variant
 * whose condition matches the scene environment, bounty and mission, then sets the animations, the
 * ghost texture and a shared random frame. Reset gathers those three keys and runs the setup;
 * Render places both chains each frame, casting a ray upward for ceiling-attached types only when
 * a refresh flag is raised. Tick advances the animations unless a freeze timer is running.
 */
#region

using System;
using System.ComponentModel;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.Effects;
using Microsoft.Xna.Framework;

#endregion

namespace Paris.Game.Actor.Deco
{
    /// <summary>
    /// Implements IFreezable: Freeze sets a timer that makes Tick skip all animation updates, while
    /// Render keeps drawing the current frames.
    /// </summary>
    public class HangingDecoration : Actor2d, IFreezable
    {
        /// <summary>
        /// Upper chain running from the sprite's anchor up to the ceiling hit or to a point
        /// HeightAbove above it; its mid and end animators take the variant's FillAbove and
        /// EndAbove.
        /// </summary>
        private BeamAnimator beamAbove = new BeamAnimator();
        /// <summary>
        /// Lower chain, shown only for banner types; its StartAnimator sits at the bottom tip,
        /// HeightBelow under the sprite, and takes EndBelow, while its EndPosition is at the
        /// sprite.
        /// </summary>
        private BeamAnimator beamBelow = new BeamAnimator();

        /// <summary>
        /// Raised by Reset and by editor moves; Render clears it after one ceiling ray cast, so the
        /// probe runs once per change instead of every frame.
        /// </summary>
        private bool forceBeamRefresh;
        /// <summary>
        /// Environment, bounty and mission last passed to SetupDecoration; the DecorationType and
        /// preview setters reuse them, and Render compares the environment with the active scene's
        /// to redo the setup when it changes.
        /// </summary>
        private EnvironmentTypes environment;
        /// <summary>
        /// Also backs PreviewBounty, so during play Reset falls back to this value when the game
        /// reports no bounty.
        /// </summary>
        private BountyTypes bounty = BountyTypes.BountyA;
        private MissionTypes mission;
        /// <summary>
        /// Used as an index into INFO, so it must stay below Count: the table has exactly one entry
        /// per listed type.
        /// </summary>
        private HangingDecorationTypes decorationType;

        /// <summary>
        /// True only when a variant matched in the last setup; when false, Render draws nothing
        /// unless the object is selected in the editor.
        /// </summary>
        private bool visible;
        /// <summary>
        /// Remaining freeze time, counted down by deltaTime in Tick; while it is above zero, Tick
        /// returns before any animation update.
        /// </summary>
        private float freezeTimer;

        /// <summary>
        /// Built on the first Reset and reused for every ceiling probe; afterward only Start, End,
        /// TestMask and IgnoreBody change.
        /// </summary>
        private RayCastInfo ray;

        #region HangingDecorationInfo

        /// <summary>
        /// One candidate look for a decoration type. Primary is the main sprite's animation, and
        /// each nullable slot picks the animation for one chain part or, when null, hides that part
        /// through ApplyOptionalAnim.
        /// </summary>
        private class VariantInfo
        {
            /// <summary>
            /// Tested with the stored environment, bounty and mission; a condition of plain true
            /// acts as the fallback.
            /// </summary>
            public Func<EnvironmentTypes, BountyTypes, MissionTypes, bool> Condition;
            public int Primary;
            public int? FillAbove;
            public int? EndAbove;
            public int? FillBelow;
            public int? EndBelow;
            /// <summary>
            /// Texture index swapped onto every animator when the game's current mission is
            /// GhostShip; texture 0 is used otherwise.
            /// </summary>
            public int? GhostTextureIndex;

            public VariantInfo(Func<EnvironmentTypes, BountyTypes, MissionTypes, bool> condition, int primary,
                               int? fillAbove, int? endAbove, int? fillBelow, int? endBelow, int? ghostTextureIndex)
            {
                this.Condition = condition;
                this.Primary = primary;
                this.FillAbove = fillAbove;
                this.EndAbove = endAbove;
                this.FillBelow = fillBelow;
                this.EndBelow = endBelow;
                this.GhostTextureIndex = ghostTextureIndex;
            }
        }

        /// <summary>
        /// Per-type entry of INFO. Variants are tried in array order and the first match wins, so a
        /// catch-all condition has to come last or it hides the variants after it.
        /// </summary>
        private class HangingDecorationInfo
        {
            public VariantInfo[] Variants;
            /// <summary>
            /// True: the upper chain's end is found by a ray cast to the ceiling. False: the end is
            /// placed HeightAbove above the anchor.
            /// </summary>
            public bool IsCeilingAttached;
            /// <summary>
            /// Enables the lower chain and the FillBelow/EndBelow slots; without it beamBelow is
            /// hidden as a whole.
            /// </summary>
            public bool IsBanner;

            public HangingDecorationInfo(VariantInfo[] variants, bool isCeilingAttached, bool isBanner)
            {
                this.Variants = variants;
                this.IsCeilingAttached = isCeilingAttached;
                this.IsBanner = isBanner;
            }
        }

        #endregion

        /// <summary>
        /// Each value is used as an index into INFO, so the enum order and the table order must
        /// match; Count is hidden from the property grid and has no table entry.
        /// </summary>
        public enum HangingDecorationTypes
        {
            Lamp = 0,
            DanglingSmall,
            DanglingMedium,
            DanglingLarge,
            BannerBattle,
            BannerBattleBig,
            BannerLibrary,
            BannerShopLeft,
            BannerShopRight,
            LampShopSmall,
            LampShopMedium,
            LampShopLarge,
            BannerSmall,
            BannerSmallDiamond,
            BannerLarge,
            BannerShrine,
            BannerTreasure,
            BannerBoss,
            Fireplace,
            BannerLighthouse,
            BannerHelm,
            [Browsable(false)]
            Count,
        }

        #region Initialization

        /// <summary>
        /// Both chain lengths default to 64; HeightAbove is only read for types not attached to the
        /// ceiling, and HeightBelow only for banners.
        /// </summary>
        public HangingDecoration()
        {
            this.HeightAbove = 64f;
            this.HeightBelow = 64f;
        }

        #endregion Initialization

        #region Attributes

        public override Vector3 Position
        {
            get
            {
                return (base.Position);
            }
            set
            {
                // Only editor moves mark the beam for a new ceiling probe; moves during play keep
                // the last contact point until the next Reset.
                if (ContextManager.Singleton.EditorMode)
                {
                    // Comparing before assigning avoids a new ray cast when the editor writes back
                    // the same position.
                    if (this.Position != value)
                    {
                        this.forceBeamRefresh = true;
                    }
                }

                base.Position = value;
            }
        }

        /// <summary>
        /// Used for sorting/rendering.
        /// </summary>
        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                // The same priority for every decoration type and variant.
                return GameRenderPriority.GamePriority.Ceiling;
            }
        }

        [Description("Type of decoration that this ceiling decoration class uses (needs the correct animation set to show correctly).")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public HangingDecorationTypes DecorationType
        {
            get
            {
                return this.decorationType;
            }
            set
            {
                this.decorationType = value;

                // Re-selects the variant with the stored environment, bounty and mission, so the
                // new type takes effect at once.
                this.SetupDecoration(this.environment, this.bounty, this.mission);
            }
        }

        [Description("Spacing for the first of the mid/fill assets above the main sprite.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public float BeamStartSpacingAbove
        {
            get;
            set;
        }

        [Description("Spacing for the first of the mid/fill assets below the main sprite.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public float BeamStartSpacingBelow
        {
            get;
            set;
        }

        [Description("Spacing between each of the mid/fill assets above the main sprite.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public float BeamMidSpacingAbove
        {
            get;
            set;
        }

        [Description("Spacing between each of the mid/fill assets below the main sprite.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public float BeamMidSpacingBelow
        {
            get;
            set;
        }

        [Description("Offset of the beam that goes above the main sprite.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public Vector3 BeamOffsetAbove
        {
            get;
            set;
        }

        [Description("Spacing of the end asset above the main sprite.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public float BeamEndSpacingAbove
        {
            get;
            set;
        }

        [Description("Offset of the beam that goes under the main sprite (for banners).")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public Vector3 BeamOffsetBelow
        {
            get;
            set;
        }

        [Description("Spacing of the end asset below the main sprite.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Category("Class")]
        public float BeamEndSpacingBelow
        {
            get;
            set;
        }

        [Description("Height in pixels above the main sprite (only used when this decoration isn't attached to the ceiling).")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        public float HeightAbove
        {
            get;
            set;
        }

        [Description("Height in pixels below the banner.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        public float HeightBelow
        {
            get;
            set;
        }

        [Description("Bounty to preview in the editor.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        public BountyTypes PreviewBounty
        {
            get
            {
                return this.bounty;
            }
            set
            {
                // Outside the editor the write is ignored, so the bounty chosen in Reset stays;
                // the getter still returns the live bounty, not only a preview.
                if (ContextManager.Singleton.EditorMode)
                {
                    this.bounty = value;
                    this.SetupDecoration(this.environment, this.bounty, this.mission);
                }
            }
        }

        [Description("MissionType to preview in the editor.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        public MissionTypes PreviewMission
        {
            get
            {
                return this.mission;
            }
            set
            {
                // As with PreviewBounty, writes outside the editor are ignored; during play Reset
                // replaces this value with the current mission.
                if (ContextManager.Singleton.EditorMode)
                {
                    this.mission = value;
                    this.SetupDecoration(this.environment, this.bounty, this.mission);
                }
            }
        }

        public override string AnimationSet
        {
            get
            {
                return base.AnimationSet;
            }
            set
            {
                // Keeps the upper chain's animation paths in step with the main sprite when the
                // set changes after Init.
                base.AnimationSet = value;
                this.beamAbove.SetAnimationPaths(value);
            }
        }

        #endregion Attributes

        #region Loading

        /// <summary>
        /// Called by the Parent Object after the Relationship is established
        /// </summary>
        public override void Init()
        {
            // Both chains load their paths from AnimationSet after the base initialization, so
            // they use the same set as the main sprite.
            base.Init();

            this.beamAbove.SetAnimationPaths(this.AnimationSet);
            this.beamAbove.Init();

            this.beamBelow.SetAnimationPaths(this.AnimationSet);
            this.beamBelow.Init();
        }

        /// <summary>
        /// Resets the object for another life
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // The upper chain shows its mid and end parts and repeats along Y; SetupDecoration
            // then hides any part whose slot is null.
            this.beamAbove.Reset();
            this.beamAbove.MidAnimator.Visible = true;
            this.beamAbove.EndAnimator.Visible = true;
            this.beamAbove.RepeatedAxis = BeamAnimator.Axis.Y;

            // The lower chain shows its start (bottom tip) and mid parts; its whole visibility is
            // decided later by the banner flag.
            this.beamBelow.Reset();
            this.beamBelow.StartAnimator.Visible = true;
            this.beamBelow.MidAnimator.Visible = true;
            this.beamBelow.RepeatedAxis = BeamAnimator.Axis.Y;

            // Forces a ceiling probe on the first Render after a reset.
            this.forceBeamRefresh = true;

            // In editor mode the bounty stays None, so the setup below stores None; variants that
            // test a specific bounty then fail until PreviewBounty is set again.
            BountyTypes bountyType = BountyTypes.None;

            // Get the bounty the player is currently on.
            if (!ContextManager.Singleton.EditorMode)
            {
                // A bounty of None from the game falls back to the stored bounty; the mission
                // comes from the current mission, or None when there is none. In the editor the
                // stored PreviewMission is kept.
                bountyType = GameInfo.Singleton.BountyType;
                if (bountyType == BountyTypes.None)
                {
                    bountyType = this.PreviewBounty;
                }

                this.mission = MissionTypes.None;
                if (GameInfo.Singleton.CurrentMission != null)
                {
                    this.mission = GameInfo.Singleton.CurrentMission.Info.Type;
                }
            }

            // The probe is created once. Its wide direction mask is narrowed to Above before each
            // cast in DetectCeiling, and it tests only static world collision on the background,
            // middle and foreground layers, skipping fall-through and playfield bodies.
            if (this.ray == null)
            {
                this.ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, (DirectionTests.Below | DirectionTests.BelowLeft | DirectionTests.BelowRight |
                                                                     DirectionTests.Above | DirectionTests.AboveLeft | DirectionTests.AboveRight |
                                                                     DirectionTests.Left | DirectionTests.Right), PlayfieldMask.Background |
                                                                     PlayfieldMask.Foreground | PlayfieldMask.Middle, CollisionMask.StaticWorld);

                this.ray.IgnoreFallThru = true;
                this.ray.IgnorePlayfieldBodies = true;
            }

            // Bound again on every reset so the probe skips this decoration's current body
            // component.
            this.ray.IgnoreBody = this.BodyComponent;

            // A reset ends any freeze still running.
            this.freezeTimer = 0f;

            // The environment always comes from the active scene, unlike bounty and mission, which
            // depend on editor mode.
            this.SetupDecoration(Scene2d.Active.EnvironmentType, bountyType, this.mission);
        }

        #endregion Loading

        #region HangingDecorationInfo setup

        #region Constants

        private static readonly HangingDecorationInfo[] INFO = new HangingDecorationInfo[]
            {
                // HangingDecorationTypes.Lamp
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 6, fillAbove: 7, endAbove: 8, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Outro,
                                        primary: 3, fillAbove: 4, endAbove: 5, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 0, fillAbove: 1, endAbove: 2, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.DanglingSmall
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 13, fillAbove: 12, endAbove: 14, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Outro,
                                        primary: 8, fillAbove: 7, endAbove: 9, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 3, fillAbove: 2, endAbove: 4, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.DanglingMedium
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 11, fillAbove: 12, endAbove: 14, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Outro,
                                        primary: 6, fillAbove: 7, endAbove: 9, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 1, fillAbove: 2, endAbove: 4, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.DanglingLarge
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 10, fillAbove: 12, endAbove: 14, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Outro,
                                        primary: 5, fillAbove: 7, endAbove: 9, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 0, fillAbove: 2, endAbove: 4, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.BannerBattle
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 4, endAbove: 3, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: false,
                    isBanner: true),

                // HangingDecorationTypes.BannerBattleBig
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 4, endAbove: 5, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: false,
                    isBanner: true),

                // HangingDecorationTypes.BannerLibrary
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 1, endAbove: 3, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.BannerShopLeft
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 4, endAbove: 3, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.BannerShopRight
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 7, fillAbove: 9, endAbove: 8, fillBelow: 6, endBelow: 5, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.LampShopSmall
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 16, fillAbove: 17, endAbove: 18, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.LampShopMedium
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 13, fillAbove: 14, endAbove: 15, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.LampShopLarge
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 10, fillAbove: 11, endAbove: 12, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.BannerSmall
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 1, fillAbove: 2, endAbove: 3, fillBelow: 2, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.BannerSmallDiamond
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 1, fillAbove: 2, endAbove: 4, fillBelow: 2, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: false,
                    isBanner: true),

                // HangingDecorationTypes.BannerLarge
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 1, fillAbove: 2, endAbove: 3, fillBelow: 2, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.BannerShrine
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 1, endAbove: 3, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.BannerTreasure
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 1, endAbove: 3, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.BannerBoss
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyD && mission != MissionTypes.GhostShip,
                                        primary: 2, fillAbove: 3, endAbove: 5, fillBelow: 3, endBelow: 1, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyC && mission != MissionTypes.GhostShip,
                                        primary: 6, fillAbove: 3, endAbove: 5, fillBelow: 3, endBelow: 1, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyB && mission != MissionTypes.GhostShip,
                                        primary: 4, fillAbove: 3, endAbove: 5, fillBelow: 3, endBelow: 1, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => bounty == BountyTypes.Epic,
                                        primary: 13, fillAbove: 3, endAbove: 5, fillBelow: 3, endBelow: 1, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyD && mission == MissionTypes.GhostShip,
                                        primary: 12, fillAbove: 9, endAbove: 11, fillBelow: 9, endBelow: 8, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyC && mission == MissionTypes.GhostShip,
                                        primary: 10, fillAbove: 9, endAbove: 11, fillBelow: 9, endBelow: 8, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => mission == MissionTypes.GhostShip,
                                        primary: 7, fillAbove: 9, endAbove: 11, fillBelow: 9, endBelow: 8, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => mission != MissionTypes.GhostShip,
                                        primary: 0, fillAbove: 3, endAbove: 5, fillBelow: 3, endBelow: 1, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.Fireplace
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Intro,
                                        primary: 6, fillAbove: 7, endAbove: 8, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Industrial_Outro,
                                        primary: 3, fillAbove: 4, endAbove: 5, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 0, fillAbove: 1, endAbove: 2, fillBelow: null, endBelow: null, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: false),

                // HangingDecorationTypes.BannerLighthouse
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 1, endAbove: 3, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),

                // HangingDecorationTypes.BannerHelm
                new HangingDecorationInfo(
                    new VariantInfo[]
                    {
                        new VariantInfo((env, bounty, mission) => true,
                                        primary: 2, fillAbove: 1, endAbove: 3, fillBelow: 1, endBelow: 0, ghostTextureIndex: 1),
                    },
                    isCeilingAttached: true,
                    isBanner: true),
            };

        #endregion Constants

        /// <summary>
        /// Casts a ray 3000 units toward negative Y from the upper chain's anchor (sprite position
        /// plus BeamOffsetAbove) and stores the hit as the chain's end. On a miss, the end is
        /// clamped to the collision layer's bounds padded by 64 on each side. For example, a layer
        /// 100 tiles wide at tile scale 16 gives X in [-64, 1664], and a start at Y 500 gives an
        /// end Y of -2500, clamped to -64.
        /// </summary>
        private void DetectCeiling()
        {
            Vector2 startPos = this.Position2D + ParisMath.ToVector2(this.BeamOffsetAbove);
            Vector2 endPos = startPos + (-Vector2.UnitY * 3000);

            this.ray.Start = startPos;
            this.ray.End = endPos;
            // Narrowed from the constructor's mask, so only contacts in the above direction count.
            this.ray.TestMask = DirectionTests.Above;

            Vector2 contactPoint = Vector2.Zero;

            if (Scene2d.Active.CollisionManager.RayCast(ray, out contactPoint))
            {
                this.beamAbove.EndPosition = contactPoint;
            }
            else
            {
                TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
                // Width and height are in tiles, so multiplying by TileScale converts them to the
                // same units as positions.
                endPos.X = ParisMath.Clamp(endPos.X, -64f, collisionLayer.Width * collisionLayer.TileScale + 64);
                endPos.Y = ParisMath.Clamp(endPos.Y, -64f, collisionLayer.Height * collisionLayer.TileScale + 64);

                this.beamAbove.EndPosition = endPos;
            }
        }

        /// <summary>
        /// A null slot hides the animator, so the previous variant's animation does not stay
        /// visible; a value sets that animation and shows the animator.
        /// </summary>
        private void ApplyOptionalAnim(AnimatedObject2d animator, int? animation)
        {
            if (animation != null)
            {
                animator.CurrentAnimation = animation.Value;
                animator.Visible = true;
            }
            else
            {
                animator.Visible = false; 
            }
        }

        /// <summary>
        /// Stores the keys first, so the type setter, the preview setters and the environment check
        /// in Render reuse them. Example for BannerBoss with bounty BountyC and mission GhostShip:
        /// the first three variants fail on the mission test, Epic fails, the BountyD ghost variant
        /// fails, and the BountyC ghost variant wins with primary 10 and chain parts 9, 11, 9 and
        /// 8. With bounty Epic, the Epic variant matches first whatever the mission is.
        /// </summary>
        private void SetupDecoration(EnvironmentTypes environment, BountyTypes bounty, MissionTypes mission)
        {
            this.environment = environment;
            this.bounty = bounty;
            this.mission = mission;

            // Indexing by the enum value relies on INFO listing types in enum order.
            HangingDecorationInfo decorationInfo = INFO[(int)this.DecorationType];

            bool set = false;
            foreach (var variant in decorationInfo.Variants)
            {
                if (variant.Condition(environment, bounty, mission))
                {
                    this.visible = true;
                    this.Animator.CurrentAnimation = variant.Primary;

                    this.ApplyOptionalAnim(this.beamAbove.MidAnimator, variant.FillAbove);
                    this.ApplyOptionalAnim(this.beamAbove.EndAnimator, variant.EndAbove);

                    // For non-banners the lower chain is hidden as a whole, so their
                    // FillBelow/EndBelow slots are never read.
                    if (decorationInfo.IsBanner)
                    {
                        this.ApplyOptionalAnim(this.beamBelow.MidAnimator, variant.FillBelow);
                        // The lower chain's StartAnimator is its bottom tip, so it takes the
                        // end-below animation.
                        this.ApplyOptionalAnim(this.beamBelow.StartAnimator, variant.EndBelow);

                        this.beamBelow.Visible = true;
                    }
                    else
                    {
                        this.beamBelow.Visible = false;
                    }

                    // The swap reads GameInfo's current mission rather than the mission argument,
                    // so PreviewMission chooses variants but does not drive the texture.
                    if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip && variant.GhostTextureIndex != null)
                    {
                        this.Animator.CurrentAnimationTexture = variant.GhostTextureIndex.Value;
                        this.beamAbove.StartAnimator.CurrentAnimationTexture = variant.GhostTextureIndex.Value;
                        this.beamAbove.MidAnimator.CurrentAnimationTexture = variant.GhostTextureIndex.Value;
                        this.beamAbove.EndAnimator.CurrentAnimationTexture = variant.GhostTextureIndex.Value;
                        this.beamBelow.StartAnimator.CurrentAnimationTexture = variant.GhostTextureIndex.Value;
                        this.beamBelow.MidAnimator.CurrentAnimationTexture = variant.GhostTextureIndex.Value;
                        this.beamBelow.EndAnimator.CurrentAnimationTexture = variant.GhostTextureIndex.Value;
                    }
                    else
                    {
                        // Otherwise texture 0 is restored on every animator, undoing an earlier
                        // ghost swap on reuse.
                        this.Animator.CurrentAnimationTexture = 0;
                        this.beamAbove.StartAnimator.CurrentAnimationTexture = 0;
                        this.beamAbove.MidAnimator.CurrentAnimationTexture = 0;
                        this.beamAbove.EndAnimator.CurrentAnimationTexture = 0;
                        this.beamBelow.StartAnimator.CurrentAnimationTexture = 0;
                        this.beamBelow.MidAnimator.CurrentAnimationTexture = 0;
                        this.beamBelow.EndAnimator.CurrentAnimationTexture = 0;
                    }

                    set = true;
                    break;
                }
            }

            // With no matching variant, for example BannerSmall outside Industrial_Intro, the
            // decoration is hidden and the animators keep their previous settings.
            if (!set)
            {
                this.visible = false;
            }

            // Runs even when nothing matched, so the frames are re-randomized on every setup call.
            this.ApplyRandomAnimationFrame();
        }

        /// <summary>
        /// Sets the frame only on a part that is shown and whose chain, if given, is shown; a null
        /// beam means the part belongs to no chain.
        /// </summary>
        private void SetFrameIndexIfVisible(BeamAnimator beam, AnimatedObject2d animator, int frame)
        {
            if (animator != null && animator.Visible && (beam == null || (beam != null && beam.Visible)))
            {
                animator.CurrentFrameID = frame;
            }
        }

        /// <summary>
        /// Hidden or missing parts, and parts of a hidden chain, impose no limit; a shown part
        /// passes only when its current animation has exactly frameCount frames.
        /// </summary>
        public bool CanSetRandomFrame(BeamAnimator beam, AnimatedObject2d animator, int frameCount)
        {
            if (animator != null && animator.Visible && (beam == null || (beam != null && beam.Visible)))
            {
                return (animator.CurrentAnimationFrameCount == frameCount);
            }

            return true;
        }

        /// <summary>
        /// Picks one random frame within the main sprite's frame count and gives it to the sprite
        /// and to every shown chain part, so all pieces animate in step. If any shown part has a
        /// different frame count, no frame changes at all: a 4-frame sprite with a shown 1-frame
        /// end piece keeps its current frames.
        /// </summary>
        private void ApplyRandomAnimationFrame()
        {
            int count = this.Animator.CurrentAnimationFrameCount;
            int frame = ParisMath.GetRandom(0, (count - 1));

            if (this.CanSetRandomFrame(this.beamAbove, this.beamAbove.StartAnimator, count) &&
                this.CanSetRandomFrame(this.beamAbove, this.beamAbove.MidAnimator, count) &&
                this.CanSetRandomFrame(this.beamAbove, this.beamAbove.EndAnimator, count) &&
                this.CanSetRandomFrame(this.beamBelow, this.beamBelow.StartAnimator, count) &&
                this.CanSetRandomFrame(this.beamBelow, this.beamBelow.MidAnimator, count) &&
                this.CanSetRandomFrame(this.beamBelow, this.beamBelow.EndAnimator, count))
            {
                this.Animator.CurrentFrameID = frame;

                this.SetFrameIndexIfVisible(this.beamAbove, this.beamAbove.StartAnimator, frame);
                this.SetFrameIndexIfVisible(this.beamAbove, this.beamAbove.MidAnimator, frame);
                this.SetFrameIndexIfVisible(this.beamAbove, this.beamAbove.EndAnimator, frame);
                this.SetFrameIndexIfVisible(this.beamBelow, this.beamBelow.StartAnimator, frame);
                this.SetFrameIndexIfVisible(this.beamBelow, this.beamBelow.MidAnimator, frame);
                this.SetFrameIndexIfVisible(this.beamBelow, this.beamBelow.EndAnimator, frame);
            }
        }

        #endregion

        #region Rendering and Tick

        /// <summary>
        /// Renders the object
        /// </summary>
        public override void Render()
        {
            // The upper chain's end comes from a ray cast for ceiling-attached types, recomputed
            // only while forceBeamRefresh is set; otherwise it is HeightAbove above the anchor.
            // For example, position (200, 300), BeamOffsetAbove (0, -10) and HeightAbove 64 put
            // the end at (200, 226).
            HangingDecorationInfo info = INFO[(int)this.DecorationType];

            if (info.IsCeilingAttached)
            {
                if (this.forceBeamRefresh)
                {
                    this.DetectCeiling();

                    this.forceBeamRefresh = false;
                }
            }
            else
            {
                this.beamAbove.EndPosition = (this.Position2D + ParisMath.ToVector2(this.BeamOffsetAbove)) - this.HeightAbove * Vector2.UnitY;
            }

            // For banners, the lower chain's start is HeightBelow below its anchor (position plus
            // BeamOffsetBelow), at the banner's bottom tip; this is recomputed every frame, so
            // position changes follow at once.
            if (info.IsBanner)
            {
                this.beamBelow.StartPosition = ((this.Position2D + ParisMath.ToVector2(this.BeamOffsetBelow)) + this.HeightBelow * Vector2.UnitY);
            }

            // Re-selects the variant when the active scene's environment differs from the one last
            // set up, keeping the stored bounty and mission.
            if (Scene2d.Active.EnvironmentType != this.environment)
            {
                this.SetupDecoration(Scene2d.Active.EnvironmentType, this.bounty, this.mission);
            }

            // selected in the editor
            var visible = this.visible;
            // A matched decoration is drawn in plain white; an unmatched one is drawn only while
            // selected in the editor, at half alpha.
            if (visible)
            {
                this.Animator.AnimColor = Color.White;

                this.beamAbove.SetAnimColor(Color.White);
                this.beamBelow.SetAnimColor(Color.White);
            }
            else if (ContextManager.Singleton.EditorMode && Selected)
            {
                visible = true;

                this.Animator.AnimColor = new Color(Color.White, 0.5f);

                this.beamAbove.SetAnimColor(new Color(Color.White, 0.5f));
                this.beamBelow.SetAnimColor(new Color(Color.White, 0.5f));
            }

            // When neither case holds, nothing is drawn, not even the main sprite through
            // base.Render.
            if (visible)
            {
                if (this.beamAbove.Visible)
                {
                    // Both chains take this object's render priority each frame, so they sort
                    // together with the main sprite.
                    this.beamAbove.Priority = GetRenderPriority();

                    this.beamAbove.StartPosition = this.Position2D + ParisMath.ToVector2(this.BeamOffsetAbove);
                    this.beamAbove.StartSpacing = this.BeamStartSpacingAbove;
                    this.beamAbove.MidSpacing = this.BeamMidSpacingAbove;
                    this.beamAbove.EndSpacing = this.BeamEndSpacingAbove;

                    this.beamAbove.Render();
                }

                if (this.beamBelow.Visible)
                {
                    this.beamBelow.Priority = GetRenderPriority();

                    this.beamBelow.EndPosition = this.Position2D + ParisMath.ToVector2(this.BeamOffsetBelow);
                    // The lower chain's spacing is mirrored: its end sits at the sprite and takes
                    // the start spacing, while its start at the tip takes the end spacing.
                    this.beamBelow.EndSpacing = this.BeamStartSpacingBelow;
                    this.beamBelow.MidSpacing = this.BeamMidSpacingBelow;
                    this.beamBelow.StartSpacing = this.BeamEndSpacingBelow;

                    this.beamBelow.ClipFromStart = true;

                    this.beamBelow.Render();
                }

                base.Render();
            }
        }

        /// <summary>
        /// Overwrites any running freeze with the new duration; friendly is not used here.
        /// </summary>
        public void Freeze(float duration, bool friendly)
        {
            this.freezeTimer = duration;
        }

        /// <summary>
        /// Ticks the object.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            // freeze this object
            if (this.freezeTimer > 0)
            {
                // A frozen frame returns before base.Tick and the chain ticks, so all animations
                // hold their current frames while Render keeps drawing them.
                this.freezeTimer -= deltaTime;

                return;
            }

            base.Tick(deltaTime);

            // The chains tick after the main object, with the same deltaTime, so their animations
            // advance alongside the sprite's.
            this.beamAbove.Tick(deltaTime);
            this.beamBelow.Tick(deltaTime);
        }

        #endregion Rendering and Tick
    }
}
