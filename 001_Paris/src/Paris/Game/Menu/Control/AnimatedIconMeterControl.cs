/*
 * Menu control that draws a meter as a row of icons: Value "full" icons followed by MaxValue minus
 * Value "empty" icons, with optional left and right edge pieces, all from one animation set. Four
 * AnimatedObject2d instances share the set path. Reset selects each one's animation index, Tick
 * advances them and counts FlashTimer down, and Render repositions and draws the same animator
 * once per icon. The editor-facing properties set indices, widths, offsets and spacing, and Value
 * and MaxValue can be changed at run time. AddSparkle and GetSelectionZone compute icon positions
 * and the control's bounds from the same width and spacing values.
 */
using System;
using System.Linq;
using Paris.Engine;
using Microsoft.Xna.Framework;

namespace Paris.Game.Menu.Control
{
    using Microsoft.Xna.Framework;
    using Paris.Engine.Context;
    using Paris.Engine.Controller;
    using Paris.Engine.Graphics;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Menu;
    using Paris.Engine.Menu.Control;
    using Paris.Game.Actor;
    using Paris.Game.Controller;
    using Paris.Game.Effects;
    using Paris.System;

    /// <summary>
    /// Menu meter drawn as a row of full and empty animated icons, with optional edge pieces.
    /// </summary>
    class AnimatedIconMeterControl : Paris.Engine.MenuObject
    {
        /// <summary>
        /// Reads from the full-icon animator, but writing sets all four, so they share one set.
        /// </summary>
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            FilePath(@"2d\Animations\", "JSON (.json)|*.json"),
            global::System.ComponentModel.Description("Animation set.") ]
        public string AnimationPath {
            get { return fullAnimator.AnimationSetPath; }
            set {
                fullAnimator.AnimationSetPath = value;
                emptyAnimator.AnimationSetPath = value;
                leftAnimator.AnimationSetPath = value;
                rightAnimator.AnimationSetPath = value;
            }
        }
        /// <summary>
        /// Animation indices are applied through ApplyAnim, and any negative value hides that
        /// piece. For FullIconAnim, a negative value makes Render return before anything is drawn,
        /// edges and empty icons included.
        /// </summary>
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Animation to display on the left edge. -1 = hide") ]
        public int LeftEdgeAnim { get; set; }
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Animation to display on the right edge. -1 = hide") ]
        public int RightEdgeAnim { get; set; }
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Animation to display for 'empty' elements. -1 = hide") ]
        public int EmptyIconAnim { get; set; }
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Animation to display for 'full' elements.") ]
        public int FullIconAnim { get; set; }
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Positioning of left edge piece") ]
        public Vector2 LeftEdgeOffset { get; set; }

        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Positioning of right edge piece") ]
        public Vector2 RightEdgeOffset { get; set; }

        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Width of the left edge piece") ]
        public int LeftEdgeWidth { get; set; }

        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Width of the right edge piece") ]
        public int RightEdgeWidth { get; set; }

        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Width of the full icon piece") ]
        public int FullIconWidth { get; set; }

        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Width of the empty icon piece") ]
        public int EmptyIconWidth { get; set; }

        /// <summary>
        /// Added to each icon width when stepping to the next icon, so the default -2 makes
        /// neighbouring icons overlap by two units.
        /// </summary>
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("+/- spacing between icons") ]
        public int Spacing { get; set; }

        /// <summary>
        /// Number of full icons drawn. With Value above MaxValue no empty icons are drawn, and
        /// edges appear only when Value is positive, or zero with empty icons enabled.
        /// </summary>
        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Value (preview only - may be modified dynamically in-game)") ]
        public int Value { get; set; }


        [Paris.Engine.GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
            global::System.ComponentModel.Category("Instance"),
            global::System.ComponentModel.Description("Max value (preview only - may be modified dynamically in-game)") ]
        public int MaxValue { get; set; }

        /// <summary>
        /// Set from outside. Tick lowers it by deltaTime with no floor, and while it is above zero
        /// every piece gets 1 instead of 0 as the fourth Render argument; Reset sets it back to 0.
        /// </summary>
        public float FlashTimer { get; set; }
        
        /// <summary>
        /// One animator per piece kind. Render moves and draws the same instance for every icon of
        /// that kind, so all icons of a kind show the same frame.
        /// </summary>
        private AnimatedObject2d emptyAnimator = new AnimatedObject2d();
        private AnimatedObject2d fullAnimator = new AnimatedObject2d();

        private AnimatedObject2d leftAnimator = new AnimatedObject2d();
        private AnimatedObject2d rightAnimator = new AnimatedObject2d();

        /// <summary>
        /// Defaults give a preview of 3 of 6 icons with a two-unit overlap.
        /// </summary>
        public AnimatedIconMeterControl()
        {
            Spacing = -2;
            Value = 3;
            MaxValue = 6;
        }

        public override void Init()
        {
            base.Init();

            // The getter returns fullAnimator's path, so this gives all four animators that same
            // path before they are initialised.
            fullAnimator.AnimationSetPath = AnimationPath;
            emptyAnimator.AnimationSetPath = AnimationPath;
            leftAnimator.AnimationSetPath = AnimationPath;
            rightAnimator.AnimationSetPath = AnimationPath;

            this.fullAnimator.Init();
            this.emptyAnimator.Init();
            this.leftAnimator.Init();
            this.rightAnimator.Init();
        }

        public override void Reset()
        {
            base.Reset();

            this.fullAnimator.Reset();
            this.emptyAnimator.Reset();
            this.leftAnimator.Reset();
            this.rightAnimator.Reset();

            ApplyAnim(fullAnimator, FullIconAnim);
            ApplyAnim(emptyAnimator, EmptyIconAnim);
            ApplyAnim(leftAnimator, LeftEdgeAnim);
            ApplyAnim(rightAnimator, RightEdgeAnim);

            FlashTimer = 0;
        }

        public override void Uninit()
        {
            base.Uninit();

            fullAnimator.Uninit();
            emptyAnimator.Uninit();
            leftAnimator.Uninit();
            rightAnimator.Uninit();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            fullAnimator.Tick(deltaTime);
            emptyAnimator.Tick(deltaTime);
            leftAnimator.Tick(deltaTime);
            rightAnimator.Tick(deltaTime);

            FlashTimer -= deltaTime;
        }

        /// <summary>
        /// Hides the animator for a negative index; otherwise it selects the animation and shows
        /// it. A hidden animator keeps its previous animation index.
        /// </summary>
        private void ApplyAnim(AnimatedObject2d animator, int anim)
        {
            if (anim >= 0) {
                animator.CurrentAnimation = anim;
                animator.Visible = true;
            } else {
                animator.Visible = false;
            }
        }

        /// <summary>
        /// Spawns a white star at icon slot itemIndex, stepping by full-icon width plus spacing
        /// along X from the control's 3D position; negative indices clamp to slot 0. Example:
        /// FullIconWidth 16, Spacing -2 and index 3 give an X offset of 42.
        /// </summary>
        public void AddSparkle(MenuParticleSystem particleSystem, int itemIndex)
        {
            particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.WhiteStar, this.Position + (this.FullIconWidth + this.Spacing)*Math.Max(itemIndex,0)*Vector3.UnitX);
        }

        public override void Render()
        {
            base.Render();


            if (ContextManager.Singleton.EditorMode) {
                // Force update the animaton in the interface drawer
                ApplyAnim(fullAnimator, FullIconAnim);
                ApplyAnim(emptyAnimator, EmptyIconAnim);
                ApplyAnim(leftAnimator, LeftEdgeAnim);
                ApplyAnim(rightAnimator, RightEdgeAnim);
            }

            Renderer renderer = Renderer.Singleton;

            Vector2 pos = this.Position2D;
            int drawn = 0;

            if (FullIconAnim < 0) return; // Nothing to see here

            // Full icons start at the control's position and advance pos.X per icon. Example with
            // both widths 16, Spacing -2, Value 3 and MaxValue 6: full icons sit at X+0, 14 and
            // 28, empty ones at 42, 56 and 70, and pos ends at X+84.
            for (int i = 0, l = Value; i < l; i++)
            {
                fullAnimator.SetPosition(pos);
                fullAnimator.Render(GetRenderPriority(), fullAnimator.CurrentAnimation, fullAnimator.CurrentFrameID, FlashTimer > 0 ? 1 : 0, Microsoft.Xna.Framework.Color.White);

                pos.X += FullIconWidth + Spacing;
                drawn ++;
            }

            if (EmptyIconAnim >= 0) {
                // Empty slots follow the full ones; if Value exceeds MaxValue the count is
                // negative and none are drawn.
                for (int i = 0, l = MaxValue - Value; i < l; i++)
                {
                    emptyAnimator.SetPosition(pos);
                    emptyAnimator.Render(GetRenderPriority(), emptyAnimator.CurrentAnimation, emptyAnimator.CurrentFrameID, FlashTimer > 0 ? 1 : 0, Microsoft.Xna.Framework.Color.White);

                    pos.X += EmptyIconWidth + Spacing;
                    drawn ++;
                }
            }

            // Edges are drawn when at least one full icon is shown, or when Value is zero and
            // empty icons are enabled; a negative Value hides them.
            if (Value > 0 || (Value == 0 && EmptyIconAnim >= 0)) {
                if (LeftEdgeAnim >= 0) {
                    leftAnimator.SetPosition(Position2D + LeftEdgeOffset);
                    leftAnimator.Render(GetRenderPriority(), leftAnimator.CurrentAnimation, leftAnimator.CurrentFrameID, FlashTimer > 0 ? 1 : 0, Microsoft.Xna.Framework.Color.White);
                }
            }

            if (Value > 0 || (Value == 0 && EmptyIconAnim >= 0)) {
                if (RightEdgeAnim >= 0) {
                    // The right edge is placed from pos after the last icon, which already
                    // includes that icon's trailing Spacing; in the example above it sits at X+84
                    // plus RightEdgeOffset.
                    rightAnimator.SetPosition(pos + RightEdgeOffset);
                    rightAnimator.Render(GetRenderPriority(), rightAnimator.CurrentAnimation, rightAnimator.CurrentFrameID, FlashTimer > 0 ? 1 : 0, Microsoft.Xna.Framework.Color.White);
                }
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // Bounds treat every slot as full-icon width and ignore edges and the empty-icon
            // width, with FullIconWidth also used as the height. If either side is 2 or less, e.g.
            // FullIconWidth 0 and Spacing -2 giving a width of -12, a 10 by 10 box is used
            // instead.
            Rectangle rect = new Rectangle((int) this.Position2D.X, (int) this.Position2D.Y, (FullIconWidth + Spacing) * MaxValue, FullIconWidth);
            if (rect.Width <= 2 || rect.Height <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }
            return rect;
        }
    }
}
