/*
 * A menu row that shows a float value to the right of its label and steps it by a fixed increment
 * on left and right presses, wrapping between Min and Max. HandleMouseHover hit-tests two arrow
 * zones and records hover and click flags. Tick turns a held click into repeated presses, with an
 * initial delay and then a faster repeat. Render draws the value right-aligned plus the arrows,
 * brightening the one under the mouse. The value and its format live in a FloatString. In both
 * hit-testing and drawing, the width of Max in that format is the space kept between the arrows.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Game.Data;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Types;
using System;

namespace Paris.Game.Menu.Control
{
    public class FloatValueSelectionItem : TextSelectionItem
    {
        /// <summary>
        /// Once an arrow is held, the first repeat comes 0.33 s after the initial press and later
        /// ones every 0.08 s.
        /// </summary>
        private const float MOUSE_ARROW_HOLD_REPEAT_DELAY = 0.08f;
        private const float MOUSE_ARROW_HOLD_INIT_DELAY = 0.33f;

        /// <summary>
        /// Offset from the row position to the right edge of the value text.
        /// </summary>
        private Vector2 valueOffset = Vector2.Zero;

        
        float min = 0.0f;
        float increment = 5.0f;
        float max = 100.0f;

        public float Max
        {
            get { return max; }
            set { max = value; }
        }

        public float Min
        {
            get { return min; }
            set { min = value; }
        }

        public float Increment
        {
            get { return increment; }
            set { increment = value; }
        }

        public float Value
        {
            get { return floatValue.Value; }
            set
            {
                floatValue.Value = value;
            }
        }

        public string Format
        {
            get { return floatValue.Format; }
            set {
                floatValue.Format = value;
            }
        }

        public Texture2D ArrowTexture { get; set; }

        private bool MouseHoveringLeftArrow { get; set; }
        private bool MouseHoveringRightArrow { get; set; }
        private bool MouseClickingLeftArrow { get; set; }
        private bool MouseClickingRightArrow { get; set; }

        private FloatString floatValue = new FloatString();

        // Mouse arrow click timer
        bool mouseArrowHolding = false;
        float mouseArrowHoldTimer = 0.0f;

        /// <summary>
        /// Per-arrow countdowns: Tick lowers both every frame, and Render draws an arrow white
        /// while its countdown is above zero.
        /// </summary>
        float arrowLeftFlash = 0.0f;
        float arrowRightFlash = 0.0f;

        /// <summary>
        /// The format string is handed to the FloatString, which also supplies the text that Render
        /// draws.
        /// </summary>
        public FloatValueSelectionItem(LocID i_locID, int i_fontID,
            Vector2 i_vValueOffset, string i_format,
            Color i_selected, Color i_unselected, Color i_disabled) :
            base(i_locID, i_fontID, i_selected, i_unselected, i_disabled)
        {
            // Read offset
            this.valueOffset = i_vValueOffset;
            this.floatValue.Format = i_format;
        }

        public override void PressedLeft()
        {
          base.PressedLeft();

            // Decrease bar sizes
            float value = floatValue.Value - this.increment;
            // Wraps instead of clamping: with Min 0, Max 100 and Increment 5, pressing left at 0
            // gives -5, which is below Min, so the value becomes 100. Changed is set on every
            // press, whether it wrapped or not.
            if (value < min) // Cycle
                value = max;

            floatValue.Value = value;
            this.Changed = true;
        }

        public override void PressedRight()
        {
            base.PressedRight();

            // Increase
            float value = floatValue.Value + this.increment;
            // Overshooting wraps to Min, not to Max: at 97, adding 5 gives 102, which exceeds 100,
            // so the value becomes 0 rather than 100.
            if (value > max) // Cycle
                value = min;

            floatValue.Value = value;
            this.Changed = true;
        }

        public override Rectangle GetSelectionZone(Vector2 pos, bool centered)
        {
            Vector2 size = Renderer.Singleton.MeasureString(this.fontID, this.ToString());

            // With arrows shown, the zone is at least valueOffset.X + 12 wide, so it reaches the
            // value text even when the label is shorter.
            size.X = Math.Max(size.X, this.valueOffset.X + (ShowArrows ? 12 : 0));

            // Text sits above pos.Y + Position2D.Y, so the zone's top is that point minus the text
            // height.
            Rectangle mouse = new Rectangle(
                (int)(pos.X + Position2D.X), (int)(pos.Y + Position2D.Y - size.Y), (int)size.X, (int)size.Y);
            if (centered)
                mouse.X -= (int)((size.X) / 2.0f);
            return mouse;
        }

        /// <summary>
        /// Tick acts on the arrow flags last set by HandleMouseHover. Holding only counts while the
        /// row is both selected and hovered; otherwise every mouse flag and the hold state are
        /// cleared, which stops the repeat.
        /// </summary>
        public override void Tick(bool selected, bool hovered, float deltaTime)
        {
            base.Tick(selected, hovered, deltaTime);

            arrowLeftFlash -= deltaTime;
            arrowRightFlash -= deltaTime;

            // Mouse mgt
            if (selected && hovered != false)
            {
                if (this.MouseClickingLeftArrow)
                {
                    this.mouseArrowHoldTimer -= deltaTime;
                    // The timer starts at 0, so a new click fires on the first Tick.
                    // mouseArrowHolding is still false then, so the next fire waits 0.33 s, and
                    // each one after that waits 0.08 s.
                    if (this.mouseArrowHoldTimer <= 0.0f)
                    {
                        // Fire left
                        PressedLeft();

                        // next time
                        if (!mouseArrowHolding)
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_INIT_DELAY;
                        else
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_REPEAT_DELAY;

                        mouseArrowHolding = true;
                    }
                }
                else if (this.MouseClickingRightArrow)
                {
                    this.mouseArrowHoldTimer -= deltaTime;
                    if (this.mouseArrowHoldTimer <= 0.0f)
                    {
                        // Fire right
                        PressedRight();

                        // next time
                        if (!mouseArrowHolding)
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_INIT_DELAY;
                        else
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_REPEAT_DELAY;
                    
                        mouseArrowHolding = true;
                    }
                }
                else
                {
                    // Releasing both arrows resets the hold, so the next click fires immediately
                    // again.
                    this.mouseArrowHoldTimer = 0.0f;
                    this.mouseArrowHolding = false;
                }
            }
            else
            {
                MouseHoveringLeftArrow = false;
                MouseHoveringRightArrow = false;
                MouseClickingLeftArrow = false;
                MouseClickingRightArrow = false;

                this.mouseArrowHoldTimer = 0.0f;
                this.mouseArrowHolding = false;
            }
        }

        public override void HandleMouseHover(Vector2 mousePos, bool mouseClick, Vector2 pos, bool centered)
        {
            base.HandleMouseHover(mousePos, mouseClick, pos, centered);

            // Arrows
            if (!ShowArrows)
                return;

            // Only the X part of valueOffset moves the zones. Subtracting the width of Max as
            // formatted gives the left edge of the reserved value space, whatever the current
            // value's width.
            Vector2 position = pos + Position2D + valueOffset * Vector2.UnitX;
            position.X -= Renderer.Singleton.MeasureString(this.fontID, string.Format( floatValue.Format, max) ).X;

            Vector2 posLeft = position + new Vector2(-4 - ArrowTexture.Width, -ArrowTexture.Height);
            Vector2 posRight = position + new Vector2(4 + Renderer.Singleton.MeasureString(this.fontID, string.Format(floatValue.Format, max) ).X, -ArrowTexture.Height);

            // Each zone is 8 px wider than its arrow and extends toward the value text: the left
            // zone to the right of its arrow, the right zone to the left of its arrow.
            Rectangle zoneLeft = new Rectangle(0, 0, ArrowTexture.Width + 8, ArrowTexture.Height).OffsetExt(posLeft);
            Rectangle zoneRight = new Rectangle(-8, 0, ArrowTexture.Width + 8, ArrowTexture.Height).OffsetExt(posRight);

            // Flags are reset before each test, so hover ends as soon as the mouse leaves a zone;
            // clicking can only be true while the mouse is inside that zone.
            MouseHoveringLeftArrow = false;
            MouseClickingLeftArrow = false;
            if (zoneLeft.Contains(mousePos))
            {
                MouseHoveringLeftArrow = true;
                MouseClickingLeftArrow = mouseClick;
            }

            MouseHoveringRightArrow = false;
            MouseClickingRightArrow = false;
            if (zoneRight.Contains(mousePos))
            {
                MouseHoveringRightArrow = true;
                MouseClickingRightArrow = mouseClick;
            }
        }

        public override void Render(Vector2 pos, bool selected, bool centered)
        {
            base.Render(pos, selected, centered);

            // Choose Color
            Color animatedColor = selected ? this.selectedColor : this.unselectedColor;
            // Disabled overrides both the selected and the unselected color.
            if (Disabled)
                animatedColor = this.disabledColor;

            string str = floatValue.StringValue;
            // Without an arrow texture, the arrows are drawn as text brackets around the value
            // instead.
            if (ShowArrows && ArrowTexture == null)
                str = string.Format("< {0} >", str);

            Renderer renderer = Renderer.Singleton;

            // Measures Max, not the current value, so the arrows keep fixed positions as the value
            // changes.
            Vector2 size = renderer.MeasureString(this.fontID, string.Format(floatValue.Format, max));
            if (ShadowOffset != Vector2.Zero)
                renderer.DrawTextAligned(this.fontID, pos + Position2D + valueOffset + this.ShadowOffset, str, Color.Black, Color.Transparent, Renderer.Alignment.Right);

            // The value is right-aligned, so its right edge sits at pos + Position2D +
            // valueOffset.
            renderer.DrawTextAligned(this.fontID, pos + Position2D + valueOffset, str, animatedColor, Color.Transparent, Renderer.Alignment.Right);

            if (ArrowTexture != null)
            {               
                Vector2 position = pos + Position2D + valueOffset;
                position.X -= size.X;


                // Arrows
                Color arrowColor = animatedColor;
                float percentage = 0.0f;
                // Hovering brightens each channel by 15% of 255 (38.25), capped at 255: a channel
                // of 200 becomes 238. A positive flash countdown overrides this with white.
                if (selected && MouseHoveringLeftArrow)
                {
                    percentage = 0.15f;
                    arrowColor = new Color(
                        (int)Math.Min(arrowColor.R + (255.0f * percentage), 255.0f),
                        (int)Math.Min(arrowColor.G + (255.0f * percentage), 255.0f),
                        (int)Math.Min(arrowColor.B + (255.0f * percentage), 255.0f),
                        arrowColor.A);
                }
                if(arrowLeftFlash>0.0f)
                {
                    arrowColor = Color.White;
                }

                // Each arrow is drawn black, then in its color one pixel higher, leaving a one
                // pixel shadow beneath it.
                renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, position + new Vector2(-4 - ArrowTexture.Width, -ArrowTexture.Height), Vector2.Zero, Color.Black);
                renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, position + new Vector2(-4 - ArrowTexture.Width, -ArrowTexture.Height-1), Vector2.Zero, arrowColor);

                Color arrowColor2 = animatedColor;
                percentage = 0.0f;
                if (selected && MouseHoveringRightArrow)
                {
                    percentage = 0.15f;
                    arrowColor2 = new Color(
                        (int)Math.Min(arrowColor2.R + (255.0f * percentage), 255.0f),
                        (int)Math.Min(arrowColor2.G + (255.0f * percentage), 255.0f),
                        (int)Math.Min(arrowColor2.B + (255.0f * percentage), 255.0f),
                        arrowColor2.A);
                }
                if (arrowRightFlash > 0.0f)
                {
                    arrowColor2 = Color.White;
                }

                // The right arrow is the same texture flipped horizontally, placed 4 px past the
                // reserved value width.
                renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, position + new Vector2(4 + size.X, -ArrowTexture.Height), Vector2.Zero, 0.0f, Vector2.Zero, SpriteEffects.FlipHorizontally, Color.Black, 0.0f);
                renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, position + new Vector2(4 + size.X, -ArrowTexture.Height-1), Vector2.Zero, 0.0f, Vector2.Zero, SpriteEffects.FlipHorizontally, arrowColor2, 0.0f);
            }
        }
    }
}
