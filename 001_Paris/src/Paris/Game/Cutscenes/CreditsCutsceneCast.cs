/*
 * A cutscene cast that draws the team credits from CreditsData.TEAM as rows: each category's
 * localised name in gold on the left, and its people's names right-aligned at
 * TitleScreen.CREDITS_RIGHT_OFFSET, all fading with the cast's Alpha. Rows advance only once per
 * name, so a category title shares a row with its first name, and a category with no names takes
 * no row at all.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Game.Menu;
using System.ComponentModel;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Credits")]
    public class CreditsCutsceneCast : CutsceneCast
    {
        public override Vector2 Position { get; set; }

        public Vector2 LastPosition { get; set; }

        public override void Render(Vector2 parentPosition, float renderPriority)
        {
            if (IsVisible)
            {
                Renderer renderer = Renderer.Singleton;

                int font = 1;
                // Row height is the measured height of a capital-letter string plus 6 pixels of
                // gap.
                float fontHeight = renderer.MeasureString(font, "ABCDEFGHIKLMNOPQRSTUVWXYZ").Y;
                Vector2 vSpacer = new Vector2(0, fontHeight + 6);
                // Drawing starts from Position plus Offset; parentPosition is not added.
                Vector2 currentPosition = Position + Offset;

                foreach (CreditsData.CreditInfo catInfo in CreditsData.TEAM)
                {
                    string categoryName = LocManager.Singleton.GetString((int)catInfo.CategoryName);

                    renderer.DrawTextAlignedDropShadow(font, currentPosition, new Vector2(0f, 1f),
                        categoryName, new Color(FlinthookColors.Gold, Alpha), Color.Transparent, new Color(Color.Black, Alpha), Renderer.Alignment.Left, 1f, 0f);

                    foreach (string name in catInfo.Names)
                    {
                        renderer.DrawTextAlignedDropShadow(font, currentPosition + TitleScreen.CREDITS_RIGHT_OFFSET, new Vector2(0f, 1f),
                            name, new Color(Color.White, Alpha), Color.Transparent, new Color(Color.Black, Alpha), Renderer.Alignment.Right, 1f, 0f);

                        currentPosition += vSpacer;
                    }
                }

                // After drawing, this holds the row just below the last name, and it changes only
                // on frames where the cast is visible.
                LastPosition = currentPosition;
            }
        }
    }
}
