/*
 * Picks a decoration's animation from a static table indexed by decoration type, using the first
 * variant whose condition accepts the current environment, bounty and mission. SetupDecoration
 * stores those three values, sets the animation and texture, and hides the animator when no
 * variant matches. Reset gathers the values from the game state. The editor-only preview setters
 * and the DecorationType setter rerun setup with the stored values. Render reruns it whenever the
 * active scene's environment differs from the stored one.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
using Paris.Engine.Scene;
using Paris.Game.Data;
using System;

namespace Paris.Game.Actor.Deco
{
    /// <summary>
    /// Environmental decoration
    /// </summary>
    public class EnvironmentalDecoration : Actor2d
    {
        /// <summary>
        /// Each value's integer is used as an index into INFO, so this order must match the order
        /// of INFO's entries. Count is hidden from the property grid and has no INFO entry.
        /// </summary>
        public enum EnvironmentalDecorationTypes
        {
            Lamp,
            VegetationA,
            VegetationB,
            VegetationC,
            ShrineStatue,
            [global::System.ComponentModel.Browsable(false)]
            Count,
        }

        /// <summary>
        /// Animation selects the animator's animation. GhostTextureIndex becomes the texture only
        /// while the game's current mission is GhostShip; otherwise texture 0 is used.
        /// </summary>
        private class VariantInfo
        {
            public Func<EnvironmentTypes, BountyTypes, MissionTypes, bool> Condition;
            public int Animation;
            public int? GhostTextureIndex;
            public VariantInfo(Func<EnvironmentTypes, BountyTypes, MissionTypes, bool> condition, int animation, int? ghostTextureIndex)
            {
                Condition = condition;
                Animation = animation;
                GhostTextureIndex = ghostTextureIndex;
            }
        }
        private class EnvironmentalDecorationInfo
        {
            public VariantInfo[] Variants;
            public EnvironmentalDecorationInfo(VariantInfo[] variants)
            {
                Variants = variants;
            }
        }
        /// <summary>
        /// Variants are tested top to bottom and the first match wins, so the catch-all rows come
        /// last. For example, ShrineStatue with BountyC on GhostShip skips the first three rows and
        /// gets animation 5, while BountyD off GhostShip falls through to the last row and gets 1.
        /// Lamp gives 11 in Ocean, 10 in Forest and 9 anywhere else.
        /// </summary>
        private static readonly EnvironmentalDecorationInfo[] INFO = new [] {
            new EnvironmentalDecorationInfo(new VariantInfo[]{
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Ocean, 11, 1),
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Forest, 10, 1),
                new VariantInfo((env, bounty, mission) => true, 9, 1),
            }),
            new EnvironmentalDecorationInfo(new VariantInfo[]{
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Ocean, 6, 1),
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Forest, 3, 1),
                new VariantInfo((env, bounty, mission) => true, 0, 1),
            }),
            new EnvironmentalDecorationInfo(new VariantInfo[]{
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Ocean, 7, 1),
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Forest, 4, 1),
                new VariantInfo((env, bounty, mission) => true, 1, 1),
            }),
            new EnvironmentalDecorationInfo(new VariantInfo[]{
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Ocean, 8, 1),
                new VariantInfo((env, bounty, mission) => env == EnvironmentTypes.Forest, 5, 1),
                new VariantInfo((env, bounty, mission) => true, 2, 1),
            }),
            new EnvironmentalDecorationInfo(new VariantInfo[]{
                new VariantInfo((env, bounty, mission) => bounty == BountyTypes.Tutorial, 3, 1),
                new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyB && mission != MissionTypes.GhostShip, 0, 1),
                new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyC && mission != MissionTypes.GhostShip, 2, 1),
                new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyC && mission == MissionTypes.GhostShip, 5, 1),
                new VariantInfo((env, bounty, mission) => bounty == BountyTypes.BountyD && mission == MissionTypes.GhostShip, 6, 1),
                new VariantInfo((env, bounty, mission) => mission == MissionTypes.GhostShip, 4, 1),
                new VariantInfo((env, bounty, mission) => mission != MissionTypes.GhostShip, 1, 1),
            }),
        };

        private EnvironmentTypes environment;
        /// <summary>
        /// These fields hold the values last passed to SetupDecoration and also back the preview
        /// properties.
        /// </summary>
        private BountyTypes bounty = BountyTypes.None;
        private MissionTypes mission;
        private EnvironmentalDecorationTypes decorationType;

        public EnvironmentalDecoration()
            : base()
        {
        }

        public override GameRenderPriority.GamePriority GamePriority => GameRenderPriority.GamePriority.BehindPlayer;

        [global::System.ComponentModel.Description("Type of decoration that this ceiling decoration class uses (needs the correct animation set to show correctly).")]
        [global::System.ComponentModel.Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public EnvironmentalDecorationTypes DecorationType
        {
            get
            {
                return decorationType;
            }
            set
            {
                decorationType = value;
                // Setup uses the stored environment, bounty and mission, which keep their defaults
                // until Reset or a preview setter has run.
                SetupDecoration(environment, bounty, mission);
            }
        }

        [global::System.ComponentModel.Description("Bounty to preview in the editor.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [global::System.ComponentModel.Category("Instance")]
        public BountyTypes PreviewBounty
        {
            get { return bounty; }
            set {
                // Outside the editor these setters ignore the value, so the field changes only
                // through SetupDecoration.
                if (ContextManager.Singleton.EditorMode)
                {
                    bounty = value;
                    SetupDecoration(environment, bounty, mission);
                }
            }
        }

        [global::System.ComponentModel.Description("Mission to preview in the editor.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [global::System.ComponentModel.Category("Instance")]
        public MissionTypes PreviewMission
        {
            get { return mission; }
            set {
                if (ContextManager.Singleton.EditorMode)
                {
                    mission = value;
                    SetupDecoration(environment, bounty, mission);
                }
            }
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();

            // In editor mode bounty stays None here, which replaces any preview bounty until
            // PreviewBounty is set again.
            var bounty = BountyTypes.None;
            if (!ContextManager.Singleton.EditorMode)
            {
                bounty = GameInfo.Singleton.BountyType;
                // When the game has no bounty, PreviewBounty returns the bounty stored by the last
                // setup, so the previous choice carries over.
                if (bounty == BountyTypes.None) { bounty = PreviewBounty; }
            }

            var mission = MissionTypes.None;
            // With no current mission, mission stays None, and only rows that accept a
            // non-GhostShip mission can match.
            if (GameInfo.Singleton.CurrentMission != null)
                mission = GameInfo.Singleton.CurrentMission.Info.Type;

            // Reset needs an active scene, because its environment is read directly.
            SetupDecoration(Scene2d.Active.EnvironmentType, bounty, mission);
        }

        private void SetupDecoration(EnvironmentTypes environment, BountyTypes bounty, MissionTypes mission)
        {
            this.environment = environment;
            this.bounty = bounty;
            this.mission = mission;
            // The decoration type is used directly as the array index, so Count or any value
            // without an entry throws IndexOutOfRangeException.
            var info = INFO[(int)DecorationType];
            var didSetup = false;
            foreach (var variant in info.Variants)
            {
                if (variant.Condition(environment, bounty, mission))
                {
                    Animator.Visible = true;
                    Animator.CurrentAnimation = variant.Animation;
                    // The ghost texture follows the game's actual current mission, not the mission
                    // parameter, so a GhostShip preview does not switch textures on its own.
                    if (GameInfo.Singleton.CurrentMission != null &&
                        GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip && variant.GhostTextureIndex.HasValue)
                    {
                        Animator.CurrentAnimationTexture =
                            variant.GhostTextureIndex.Value;
                    }
                    else
                    {
                        Animator.CurrentAnimationTexture = 0;
                    }
                    didSetup = true;
                    break;
                }
            }

            // With no matching variant the decoration is hidden, and its animation and frame are
            // left as they were.
            if (!didSetup)
            {
                Animator.Visible = false;
                return;
            }
            // Each successful setup restarts on a random frame, including setups triggered by
            // Render or the property setters.
            Animator.CurrentFrameID = ParisMath.GetRandom(0, Animator.CurrentAnimationFrameCount - 1);
        }

        public override void Render()
        {
            // Each render compares the stored environment with the scene's. On a change, setup
            // reruns with the stored bounty and mission before drawing.
            if (Scene2d.Active.EnvironmentType != environment)
            {
                SetupDecoration(Scene2d.Active.EnvironmentType, bounty, mission);
            }
            base.Render();
        }
    }
}
