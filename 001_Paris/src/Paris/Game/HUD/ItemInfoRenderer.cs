/*
 * Draws a focus label for an item: an uppercase name above a thin horizontal bar, an action line
 * below it, and a B button glyph or a lock icon at the bar's tip. The caller owns the focus timer
 * and passes it in each frame with the focused flag. Render turns that timer into an eased 0 to 1
 * ratio that grows the bar and reveals both strings character by character. It returns the
 * alignment it used so the caller can place related elements.
 */
using System;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Engine.System.Localisation;
using Microsoft.Xna.Framework.Graphics;
namespace Paris.Game.HUD
{
    public class ItemInfoRenderer
    {
        /// <summary>
        /// Enabled labels draw text and bar in pink; disabled ones use mint and swap the button
        /// glyph for the lock icon.
        /// </summary>
        public static readonly Color COLOR_ENABLED = FlinthookColors.Pink;
        public static readonly Color COLOR_DISABLED = FlinthookColors.Mint;
        public enum AlignmentPreference
        {
            Default,
            FromRightEdge,
            FromLeftEdge,
        }
        /// <summary>
        /// While focused, a focusTimer of FOCUS_DURATION gives ratio 0 and a timer of 0 gives ratio
        /// 1, so the caller counts down to open the label; while unfocused, the label is fully open
        /// at 0.18 and fully closed once the timer falls to UNFOCUS_EXTRA_PAUSE.
        /// </summary>
        public const float FOCUS_DURATION = 0.1f;
        public const float UNFOCUS_EXTRA_PAUSE = 0.08f;

        public const string LOCK_ICON_PATH = "Menu\\Menus_ActionDisabledIcon";
        private Texture2D lockIcon;

        public ItemInfoRenderer()
        {
            // The lock texture is loaded only when the context manager is not serializing;
            // otherwise lockIcon stays null.
            if (!ContextManager.Singleton.Serializing)
            {
                lockIcon = ContextManager.Singleton.LoadContent<Texture2D>(LOCK_ICON_PATH);
            }
        }


        public Renderer.Alignment Render(Vector2 pos, float labelOffset, bool focused, float focusTimer, string name, int actionOffset, string action, bool enabled, float priority, AlignmentPreference alignmentPreference)
        {

            // Nothing is drawn, and Left is returned, once the label is unfocused and its timer
            // has run out.
            if (focused || (!focused && focusTimer > 0.0f))
            {

                pos = ParisMath.Floor(pos);

                float timerRatio = focused ? (1.0f - ParisMath.Clamp(focusTimer / FOCUS_DURATION, 0.0f, 1.0f))
                    : ParisMath.Clamp((focusTimer - UNFOCUS_EXTRA_PAUSE) / FOCUS_DURATION, 0.0f, 1.0f);

                // Cosine easing keeps 0, 0.5 and 1 fixed but starts and ends slowly; a raw ratio
                // of 0.25 becomes about 0.146.
                timerRatio = (float)(1 - Math.Cos(timerRatio * Math.PI)) / 2;

                int fontID = 9;
                Renderer renderer = Renderer.Singleton;
                Vector2 actionIndicatorSize = renderer.ButtonRender.MeasureButton(renderer.ButtonRender.CurrentPadType, ButtonRender.BRButtons.B, fontID);
                Vector2 nameSize = name.Length > 0 ? renderer.MeasureString(fontID, name) : Vector2.Zero;
                Vector2 actionSize = renderer.MeasureString(fontID, action);
                Vector2 strSize = actionSize;
                strSize.X = Math.Max(strSize.X, nameSize.X);

                // A default label that would come within 32 pixels of the camera's right screen
                // edge flips to grow leftwards from pos, and dir becomes -1 to mirror every
                // horizontal offset below.
                if (alignmentPreference == AlignmentPreference.Default && pos.X + labelOffset + strSize.X + 32.0f >= ((GameObject2d)Scene2d.Active.CurrentCamera).Position.X + Constants.GAME_SCREENSIZE.X)
                    alignmentPreference = AlignmentPreference.FromLeftEdge;

                Renderer.Alignment alignment = Renderer.Alignment.Left;

                switch (alignmentPreference)
                {
                    case AlignmentPreference.Default:
                        alignment = Renderer.Alignment.Left;
                        break;
                    case AlignmentPreference.FromRightEdge:
                        alignment = Renderer.Alignment.Left;
                        break;
                    case AlignmentPreference.FromLeftEdge:
                        alignment = Renderer.Alignment.Right;
                        break;
                }

                float dir = alignmentPreference == AlignmentPreference.FromLeftEdge ? -1 : 1;

                int maxChar = Math.Max(name.Length, action.Length);

                // Both strings reveal the same count, sized by the longer one: at ratio 0.5 with a
                // 5-character name and an 8-character action, 4 characters of each show.
                int printCharCount = (int)(timerRatio * maxChar);

                float barSize = timerRatio * (strSize.X + 24.0f);

                // When growing leftwards the left edge moves back by barSize, so the bar still
                // extends away from the anchor at pos.X minus labelOffset.
                Rectangle box = new Rectangle((int)(pos.X + labelOffset * dir + (dir < 0.0f ? -barSize : 0.0f)), (int)(pos.Y - 1), (int)barSize, 2);

                if (name.Length > 0)
                {

                    Vector2 printPosition = pos + new Vector2((labelOffset + 8.0f) * dir, -2.0f);

                    string printString = name.ToUpper().Substring(0, Math.Min(printCharCount, name.Length));

                    // Each string is drawn first in black one pixel lower as a shadow, then in
                    // colour on top; the bar below gets the same shadow.
                    renderer.DrawTextAligned(fontID, printPosition + (Vector2.UnitY), printString, Color.Black, Color.Transparent, alignment, 1.0f, priority);
                    renderer.DrawTextAligned(fontID, printPosition, printString, enabled ? COLOR_ENABLED : COLOR_DISABLED, Color.Transparent, alignment, 1.0f, priority);
                }


                Vector2 offset = Vector2.Zero;

                // Only the action line moves two pixels down for Japanese.
                if (LocManager.Singleton.CurrentLanguage == (int)Language.Japanese)
                {
                    offset.Y += 2;
                }

                {

                    Vector2 printPosition = pos + new Vector2((labelOffset + actionOffset + 8.0f) * dir, 2.0f + strSize.Y) + offset;

                    string printString = action.ToUpper().Substring(0, Math.Min(printCharCount, action.Length));

                    renderer.DrawTextAligned(fontID, printPosition + (Vector2.UnitY), printString, Color.Black, Color.Transparent, alignment, 1.0f, priority);
                    renderer.DrawTextAligned(fontID, printPosition, printString, enabled ? COLOR_ENABLED : COLOR_DISABLED, Color.Transparent, alignment, 1.0f, priority);
                }

                // The end glyph appears once the eased ratio passes 0.2 and sits 2 pixels past the
                // current bar tip, so it moves with the bar.
                if (timerRatio > 0.2f)
                {
                    if (enabled)
                    {
                        renderer.ButtonRender.Render(renderer.ButtonRender.CurrentPadType, ButtonRender.BRButtons.B, fontID,
                            pos + Vector2.UnitX * (labelOffset + barSize + 2.0f) * dir + (Vector2.UnitY * (actionIndicatorSize.Y / 2 + 2.0f)), alignment, Color.White, priority);
                    }
                    else
                    {
                        // The lock texture draws from its top-left corner, so for leftward labels
                        // its width is added before mirroring to keep it beside the bar;
                        // subtracting half its height centres it on the bar line.
                        renderer.DrawTexture(lockIcon, Vector2.Zero, Vector2.Zero, pos + Vector2.UnitX * (labelOffset + barSize + 2.0f + (dir < 0 ? lockIcon.Width : 0)) * dir - Vector2.UnitY * (lockIcon.Height / 2), Vector2.Zero, 0.0f, Vector2.Zero, SpriteEffects.None, Color.White, priority);
                    }
                }

                Renderer.Singleton.DrawBox(ParisMath.OffsetExt(box, Vector2.UnitY), Color.Black, priority);
                Renderer.Singleton.DrawBox(box, enabled ? COLOR_ENABLED : COLOR_DISABLED, priority);

                return alignment;

            }
            return Renderer.Alignment.Left;
        }
    }
}
