/*
 * A menu entry that shows a label and, at a fixed horizontal offset, one value picked from a list
 * the player cycles with left and right. Options come either as plain strings or as localisation
 * IDs, and Count and OptionValue decide which list is in use. HandleMouseHover computes arrow hit
 * boxes each frame and sets the hover and click flags. Tick reads those flags to turn a held mouse
 * button into repeated PressedLeft or PressedRight calls, and Render uses the same flags plus the
 * flash timers to tint the arrows. Each press sets Changed so the owner can react to the new
 * Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Game.HUD.SubMenu;
using Alignment = Paris.Engine.Graphics.Renderer.Alignment;
 
namespace Paris.Game.Menu.Control
{
    //Selectable menu items
    public class OptionSelectionItem : TextSelectionItem
    {
        /// <summary>
        /// Values of the window mode option, in the order its options are added.
        /// </summary>
        public enum OptionFullscreen
        {
            Windowed,
            Fullscreen,
        }

        /// <summary>
        /// Uses the sub-menu text colour for the selected, unselected and disabled states, and
        /// passes 0 where the other constructor passes a font.
        /// </summary>
        public OptionSelectionItem (String i_sName, Int32 i_optionOffset)
            : base(i_sName, 0, HUDSubMenu.TEXT_COLOR, HUDSubMenu.TEXT_COLOR, HUDSubMenu.TEXT_COLOR)
        {
            optionOffset = i_optionOffset;
        }
        public OptionSelectionItem (LocID i_sName, Int32 i_gameFont, Int32 i_optionOffset, Color i_selected, Color i_unselected, Color i_disabled) 
            : base(i_sName, i_gameFont, i_selected, i_unselected, i_disabled)
        {
            optionOffset = i_optionOffset;
        }
        /// <summary>
        /// Index of the shown option. The setter does no range check, so Render skips drawing the
        /// value whenever it lies outside 0 to Count - 1.
        /// </summary>
        public Int32 Value
        {
            get { return selectedOption; }
            set { selectedOption = value; }
        }
        public Alignment AlignOptions
        {
            get { return optionAlignment; }
            set { optionAlignment= value; }
        }
        /// <summary>
        /// The localised list wins whenever it holds any entry; the plain string list is only
        /// counted when no LocID was added.
        /// </summary>
        public Int32 Count
        {
            get
            {
                if (optionsLocID.Count > 0)
                {
                    return optionsLocID.Count;
                }
                else
                {
                    return options.Count;
                }
            }
        }
        public void AddOption(String i_option)
        {
            options.Add(i_option);
        }
        public void AddOption(LocID i_option)
        {
            optionsLocID.Add(i_option);
        }

        /// <summary>
        /// Steps back one option and wraps: with 3 options, Value 0 becomes -1 and then 2. The left
        /// arrow then flashes white for 0.08 seconds. With no options Value ends at -1, which
        /// Render treats as nothing to show.
        /// </summary>
        public override void PressedLeft ()
        {
            base.PressedLeft();
            Value--;
            if(Value < 0)
            {
                Value = Count - 1;
            }
            arrowLeftFlash = MOUSE_ARROW_HOLD_REPEAT_DELAY;

            Changed = true;
        }
        /// <summary>
        /// Steps forward and wraps to 0 after the last option: Value 2 of 3 becomes 3 and then 0.
        /// </summary>
        public override void PressedRight ()
        {
            base.PressedRight();
            Value++;
            if(Value >= Count)
            {
                Value = 0;
            }
            arrowRightFlash = MOUSE_ARROW_HOLD_REPEAT_DELAY;

            Changed = true;
        }
        /// <summary>
        /// Plain strings are looked up first, then localised IDs by the same index; an index past
        /// both lists gives an empty string.
        /// </summary>
        private String OptionValue(Int32 i_value)
        {
            if(i_value < options.Count)
            {
                return options[i_value];
            }
            else if(i_value < optionsLocID.Count)
            {
                return LocManager.Singleton.GetString((Int32)optionsLocID[i_value]);
            }
            return String.Empty;
        }
        /// <summary>
        /// The zone's bottom edge sits at the item's Y, since the text is measured upward from it.
        /// When arrows show, its width is at least optionOffset plus 12 pixels, so clicks on the
        /// value column also hit the item: a label 40 wide with optionOffset 100 yields a zone 112
        /// wide. When centered, the zone is shifted left by half its width.
        /// </summary>
        public override Rectangle GetSelectionZone (Vector2 pos, Boolean centered)
        {
            Vector2 WordSize = Renderer.Singleton.MeasureString(fontID, this.ToString());
            WordSize.X = Math.Max(WordSize.X, optionOffset + (ShowArrows ? 12 : 0));

            Rectangle selectionZone = new Rectangle((int)(pos.X + Position2D.X), (int)(pos.Y + Position2D.Y - WordSize.Y), (Int32)WordSize.X, (Int32)WordSize.Y);
            if (centered)
            {
                selectionZone.X -= (int)(WordSize.X / 2f);
            }
            return selectionZone;
        }
        public override void Tick(bool selected, bool hovered, float deltaTime)
        {
            // The flash timers count down every frame and may go negative; Render only checks
            // whether they are above zero.
            base.Tick(selected, hovered, deltaTime);

            arrowLeftFlash -= deltaTime;
            arrowRightFlash -= deltaTime;

            // Hold-to-repeat only runs while the item is both selected and under the mouse.
            if (selected && hovered)
            {
                //If we're holding the mouse down, we're holding it down
                if (MouseClickingLeftArrow)
                {
                    // The timer starts at 0, so a click steps on its first tick. The second step
                    // waits 0.33 seconds and each later one 0.08 seconds: holding gives a step at
                    // once, one at 0.33 seconds, then roughly one every 0.08 seconds.
                    mouseArrowHoldTimer -= deltaTime;
                    if (mouseArrowHoldTimer <= 0)
                    {
                        //Fake left click
                        PressedLeft();
                        //Trigger next hold repeat
                        if (!mouseArrowHolding)
                        {
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_INIT_DELAY;
                        }
                        else
                        {
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_REPEAT_DELAY;
                        }

                        mouseArrowHolding = true;
                    }
                }
                else if (MouseClickingRightArrow)
                {
                    // Same repeat sequence as the left arrow, stepping forward instead.
                    mouseArrowHoldTimer -= deltaTime;
                    if (mouseArrowHoldTimer <= 0)
                    {
                        //Fake right click
                        PressedRight();
                        //Trigger next hold repeat
                        if (!mouseArrowHolding)
                        {
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_INIT_DELAY;
                        }
                        else
                        {
                            mouseArrowHoldTimer = MOUSE_ARROW_HOLD_REPEAT_DELAY;
                        }

                        mouseArrowHolding = true;
                    }
                }

                //None of the two are holdings, they can no longer hold
                else
                {
                    //No more hold
                    mouseArrowHoldTimer = 0;
                    // Clearing the timer here makes the next arrow click step on its first tick
                    // rather than wait out a leftover delay.
                    mouseArrowHolding = false;
                }
            }
            //Else, we stop this feature
            else
            {
                // Dropping every arrow flag stops a hold from repeating and removes the hover tint
                // once the item loses selection or the mouse.
                MouseHoveringLeftArrow = false;
                MouseHoveringRightArrow = false;
                MouseClickingLeftArrow = false;
                MouseClickingRightArrow = false;

                //No more hold
                mouseArrowHoldTimer = 0;
                mouseArrowHolding = false;
            }
        }

        public override void HandleMouseHover(Vector2 mousePos, bool mouseClick, Vector2 pos, bool centered)
        {
            base.HandleMouseHover(mousePos, mouseClick, pos, centered);

            // Only texture arrows get hit boxes; the text markers drawn when ArrowTexture is null
            // cannot be clicked.
            if (ShowArrows == false || ArrowTexture == null)
                return;

            //Let us find the left and right arrow position
            Vector2 Position = pos + Position2D + optionOffset * Vector2.UnitX;
            // Finds the left edge of the value text the same way Render places it. For Center the
            // text spans half its width on either side of the offset column; for Right it ends
            // there.
            Vector2 valueSize = Renderer.Singleton.MeasureString(fontID, OptionValue(this.Value));

            if(AlignOptions == Alignment.Center)
            {
                Position.X -= valueSize.X / 2f;
            }
            else if(AlignOptions == Alignment.Right)
            {
                Position.X -= valueSize.X;
            }

            // Arrow positions mirror Render: the left arrow 4 pixels before the text, the right
            // arrow 4 pixels after it, both with their bottom edge at the text's Y.
            Vector2 LeftPosition = Position + new Vector2(-4 - ArrowTexture.Width, -ArrowTexture.Height);
            Vector2 RightPosition = Position + new Vector2(4 + valueSize.X, -ArrowTexture.Height);

            // Each hit box is 8 pixels wider than its arrow and reaches toward the text, the right
            // one starting 8 pixels before its arrow, so a click in the gap still counts.
            Rectangle LeftRect = ParisMath.OffsetExt(new Rectangle(0, 0, ArrowTexture.Width + 8, ArrowTexture.Height), LeftPosition);
            Rectangle RightRect = ParisMath.OffsetExt(new Rectangle(-8, 0, ArrowTexture.Width + 8, ArrowTexture.Height), RightPosition);

            // Flags are reset before each test so they reflect only this frame's mouse position;
            // clicking is only set while the mouse is over that arrow.
            MouseHoveringLeftArrow = false;
            MouseClickingLeftArrow = false;
            if(ParisMath.Contains(LeftRect, mousePos))
            {
                MouseHoveringLeftArrow = true;
                MouseClickingLeftArrow = mouseClick;
            }
            MouseHoveringRightArrow = false;
            MouseClickingRightArrow = false;
            if (ParisMath.Contains(RightRect, mousePos))
            {
                MouseHoveringRightArrow = true;
                MouseClickingRightArrow = mouseClick;
            }

        }

        public override void Render(Vector2 pos, Boolean selected, Boolean centered)
        {
            base.Render(pos, selected, centered);

            // An index outside the option list draws just the label, e.g. Value -1 after pressing
            // left with no options.
            if (Value >= Count || Value < 0)
                return;

            //Let us find the left and right arrow position
            Vector2 Position = pos + Position2D + optionOffset * Vector2.UnitX;

            Renderer renderer = Renderer.Singleton;
            //Draw the text
            Color textColor = selected ? selectedColor : unselectedColor;
            if (Disabled)
            {
                textColor = disabledColor;
            }

            // Any nonzero shadow offset draws a black copy of the value behind it.
            Boolean hasShadow = ShadowOffset.Length() > 0;

            //Display the selected value
            String text = OptionValue(Value);
            // Without an arrow texture the arrows are drawn as text markers around the value,
            // which also widens valueSize.
            if(ShowArrows && ArrowTexture == null)
            {
                text = String.Format("< {0} >", text);
            }

            Vector2 valueSize = renderer.MeasureString(fontID, text);
            //Draw it with a little shadow
            if (hasShadow)
            {
                renderer.DrawTextAligned(fontID, Position + ShadowOffset, text, Color.Black, Color.Transparent, AlignOptions);
            }
            renderer.DrawTextAligned(fontID, Position, text, textColor, Color.Transparent, AlignOptions);

            //Draw arrows to left and right of text
            if (ArrowTexture != null)
            {
                //Where we draw it depends on the alignment.
                if(ShowArrows)
                {
                    // ArrowRender becomes the left edge of the value text, the same point
                    // HandleMouseHover uses for its hit boxes.
                    Vector2 ArrowRender = Position;
                    if(AlignOptions == Alignment.Center)
                    {
                        ArrowRender.X -= valueSize.X / 2f;
                    }
                    else if(AlignOptions == Alignment.Right)
                    {
                        ArrowRender.X -= valueSize.X;
                    }

                    //Determine the color of the arrow
                    Color LeftColor = textColor;
                    if (selected && MouseHoveringLeftArrow)
                    {
                        //Let us lighten up the color
                        float percent = 0.15f;
                        // Adds 15 percent of full brightness to each colour channel, capped at
                        // 255, and keeps alpha: a red channel of 200 becomes 238 (200 + 38.25,
                        // truncated).
                        LeftColor = new Color((int)(Math.Min((LeftColor.R + 255 * percent), 255)), (int)(Math.Min((LeftColor.G + 255 * percent), 255)), (int)Math.Min((LeftColor.B + 255 * percent), 255), (int)LeftColor.A);
                    }
                    // The press flash overrides the hover tint.
                    if(arrowLeftFlash > 0)
                    {
                        LeftColor = Color.White;
                    }
                    // Each arrow is drawn twice, a black copy and then the coloured one a pixel
                    // higher, giving a one-pixel drop shadow.
                    renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, ArrowRender + new Vector2(-4 - ArrowTexture.Width, -ArrowTexture.Height), Vector2.Zero, Color.Black);
                    renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, ArrowRender + new Vector2(-4 - ArrowTexture.Width, -ArrowTexture.Height - 1), Vector2.Zero, LeftColor);

                    
                    Color RightColor = textColor;
                    if (selected && MouseHoveringRightArrow)
                    {
                        //Let us lighten up the color
                        float percent = 0.15f;
                        RightColor = new Color((int)(Math.Min((RightColor.R + 255 * percent),255)), (int)(Math.Min((RightColor.G + 255 * percent),255)), (int)Math.Min((RightColor.B + 255 * percent), 255), (int)RightColor.A);
                    }
                    if (arrowRightFlash > 0)
                    {
                        RightColor = Color.White;
                    }
                    // The right arrow reuses the same texture flipped horizontally, placed 4
                    // pixels past the value text.
                    renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, ArrowRender + new Vector2(4 + valueSize.X, -ArrowTexture.Height), Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, Color.Black, 0f);
                    renderer.DrawTexture(ArrowTexture, Vector2.Zero, Vector2.Zero, ArrowRender + new Vector2(4 + valueSize.X, -ArrowTexture.Height - 1), Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, RightColor, 0f);
                }
            }

        }

        /// <summary>
        /// Index into whichever option list Count uses.
        /// </summary>
        private Int32 selectedOption;
        private List<String>    options              = new List<String>();
        private List<LocID>    optionsLocID        = new List<LocID>();
        /// <summary>
        /// Horizontal distance in pixels from the item position to the value column, used alike by
        /// drawing, hit testing and the selection zone.
        /// </summary>
        private Int32           optionOffset;
        private Alignment       optionAlignment     = Alignment.Center;

        //Mouse Support
        private const float MOUSE_ARROW_HOLD_REPEAT_DELAY = 0.08f;
        /// <summary>
        /// The first held repeat waits this long. Later repeats use the 0.08 second delay above,
        /// which also sets how long an arrow flashes after a press.
        /// </summary>
        private const float MOUSE_ARROW_HOLD_INIT_DELAY = 0.33f;

        public Texture2D ArrowTexture
        {
            get;
            set;
        }

        private Boolean MouseHoveringLeftArrow
        {
            get;
            set;
        }
        private Boolean MouseHoveringRightArrow
        {
            get;
            set;
        }
        private Boolean MouseClickingLeftArrow
        {
            get;
            set;
        }
        private Boolean MouseClickingRightArrow
        {
            get;
            set;
        }
        /// <summary>
        /// True once a hold has fired its first step, so later steps use the shorter delay.
        /// </summary>
        private Boolean mouseArrowHolding = false;
        private float mouseArrowHoldTimer = 0;

        /// <summary>
        /// Seconds left of each arrow's white flash, set on every press, including repeats from
        /// holding.
        /// </summary>
        private float arrowLeftFlash = 0;
        private float arrowRightFlash = 0;
    }

}
