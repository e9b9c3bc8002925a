/*
 * Draws a leaderboard table of rank, gamer tag and score columns under a header row. It shows a
 * loading animation instead of the rows while a refresh is pending, and an optional selection
 * marker. Callers fill Items and set IsRefresing, Display, Filter and UserPosition. Render draws
 * at most DisplayLimit rows and colours the row whose rank equals UserPosition. Tick hit-tests the
 * mouse against the gamer-tag button and heading. A left click on them, when not refreshing, calls
 * the owner menu's MenuActionY and starts a short flash that Render uses to lighten them. When
 * DisplayActionButton is set, up and down move a wrapping selection over the visible rows, and
 * Accept passes the selected entry's name to OnDisplayUserProfile.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.System.Input;
using System;


namespace Paris.Game.Menu.Control
{
    class LeaderboardDisplayControl : MenuObject
    {
        public List<LeaderboardBase.HighScoreInfo> Items
        {
            get { return items; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Vertical padding between entries. It is added to the font-height. ")]
        public int VerticalPadding { get; set; }
        public bool IsRefresing { get; set; }
        public LeaderboardBase.DisplayType Display { get; set; }
        public LeaderboardManagerBase.FilterType Filter { get; set; }
        /// <summary>
        /// Column anchors, relative to Position2D. The header and every row use the same offsets,
        /// so changing one moves the whole column.
        /// </summary>
        private static readonly Vector2 GamerTagButton = new Vector2(54, 0);
        private static readonly Vector2 GamerTagColumn = new Vector2(56, 0);
        private static readonly Vector2 ScoreColumn = new Vector2(288, 0);
        /// <summary>
        /// Indexed by (int)Filter in GetGamerTagColumnHeading, so the order here must follow
        /// FilterType's numeric values.
        /// </summary>
        private static readonly LocID[] FILTER_NAMES = { LocID.mnuLeaderboardMyScore, LocID.mnuLeaderboardOverall, LocID.mnuLeaderboardFriends };
        public int UserPosition { get; set; }
        public int DisplayLimit { get; set; }
        public bool DisplayActionButton { get; set; }
        /// <summary>
        /// Receives the name field of the selected entry, not its rank or score.
        /// </summary>
        public delegate void UserDisplayProfile(string userID);
        public UserDisplayProfile OnDisplayUserProfile { get; set; }

        /// <summary>
        /// Animation set for the loading indicator. Init selects animation 4 from it.
        /// </summary>
        private string LOADING_ANIM_PROJECT = @"2d\Animations\GameObjects\Items\Pets\Pets";
        public MenuBase OwnerMenu { get; set; }
        

        private AnimatedObject2d loadingAnim = new AnimatedObject2d();
        /// <summary>
        /// Only the first DisplayLimit entries are drawn or can be selected. Any further entries
        /// are kept but ignored.
        /// </summary>
        private List<LeaderboardBase.HighScoreInfo> items = new List<LeaderboardBase.HighScoreInfo>();

        /// <summary>
        /// Index into Items for the row marker. PressedUp and PressedDown keep it inside the
        /// visible rows, and Clear resets it to 0.
        /// </summary>
        private int _selectedIndex;



        /// <summary>
        /// Defaults are 5 pixels of padding, 7 visible rows and the SURROUNDING filter. In editor
        /// mode, seven sample entries are added and the user position is set to rank 4, so the
        /// layout can be previewed with one highlighted row.
        /// </summary>
        public LeaderboardDisplayControl() : base()
        {
            VerticalPadding = 5;
            DisplayLimit = 7;
            Filter = LeaderboardManagerBase.FilterType.SURROUNDING;
            if (ContextManager.Singleton.EditorMode)
            {
                this.Display = LeaderboardBase.DisplayType.BIGGEST;
                this.UserPosition = 4;

                Items.Add(new LeaderboardBase.HighScoreInfo("Avery", 1000, 1));
                Items.Add(new LeaderboardBase.HighScoreInfo("Blake", 900, 2));
                Items.Add(new LeaderboardBase.HighScoreInfo("Casey", 800, 3));
                Items.Add(new LeaderboardBase.HighScoreInfo("Devon", 700, 4));
                Items.Add(new LeaderboardBase.HighScoreInfo("Emery", 600, 5));
                Items.Add(new LeaderboardBase.HighScoreInfo("Finley", 500, 6));
                Items.Add(new LeaderboardBase.HighScoreInfo("Harper", 400, 7));
            }

        }

        public override void Init()
        {
            base.Init();
            loadingAnim.AnimationSetPath = LOADING_ANIM_PROJECT;
            loadingAnim.Init();
            // The animation is chosen only after Init has loaded the set.
            loadingAnim.CurrentAnimation = 4;
        }
        public override void Reset()
        {
            base.Reset();
            // Clears the hover and flash state so a reused control does not start highlighted.
            gamerTagButtonHover = false;
            this.gamerTagButtonFlash = 0;
        }

        public void Clear()
        {
            Items.Clear();
            _selectedIndex = 0;
        }

        private string GetGamerTagColumnHeading()
        {
            // Builds the gamertag label followed by the current filter's name in parentheses. For
            // example, label "A" and filter name "B" give "A (B)".
            return string.Format("{0} ({1})", LocManager.Singleton.GetString((int)LocID.mnuLeaderboardGamertag), LocManager.Singleton.GetString((int)FILTER_NAMES[(int)Filter]));
        }

        private bool gamerTagButtonHover;
        private float gamerTagButtonFlash;

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // Hover is worked out again from scratch every tick. The flash timer counts down in
            // seconds and may go negative, because Render only checks whether it is above zero.
            gamerTagButtonHover = false;
            gamerTagButtonFlash -= deltaTime;

            // Mouse hit-testing happens only when a mouse is present and player 0 is using the
            // keyboard or the mouse.
            if (!Renderer.Singleton.HasNoMouse)
            {
                if (PlayerManager.Singleton.Players[0].Input == ParisInputType.KEYBOARD
                    || PlayerManager.Singleton.Players[0].Input == ParisInputType.MOUSE)
                {
                    Vector2 mouse = InputManager.Singleton.GetMousePosition();

                    Vector2 buttonMeasure = Renderer.Singleton.ButtonRender.MeasureButton(
                        PlayerManager.Singleton.HostPlayer?.Controller.GetButtonType() ?? default(GamePadButtonType),
                        ButtonRender.BRButtons.lb, (int)FontData.FontType.Tiny);
                    // The rectangle extends left and up from its anchor by the measured button
                    // size. It is then moved to Position2D + GamerTagButton, and down by a quarter
                    // of the button height, since subtracting a negative Y adds. For example, a
                    // 16x12 button gives the rectangle (-16,-12,16,12), moved by Position2D +
                    // (54,3).
                    Rectangle buttonRect = new Rectangle((int)-buttonMeasure.X, (int)-buttonMeasure.Y, (int)buttonMeasure.X, (int)buttonMeasure.Y).OffsetExt(Position2D + GamerTagButton - new Vector2(0, -(buttonMeasure.Y / 4)));
                    if (buttonRect.Contains(mouse))
                    {
                        gamerTagButtonHover = true;
                    }

                    Vector2 textMeasure = Renderer.Singleton.MeasureString((int)FontData.FontType.Tiny, GetGamerTagColumnHeading());
                    // The heading rectangle starts at the column's X and reaches up by the text
                    // height from Position2D + GamerTagColumn, so it covers the heading drawn at
                    // that anchor.
                    Rectangle textRect = new Rectangle(0, (int)-textMeasure.Y, (int)textMeasure.X, (int)textMeasure.Y).OffsetExt(Position2D + GamerTagColumn);
                    if (textRect.Contains(mouse))
                    {
                        gamerTagButtonHover = true;
                    }
                }
            }

            // While refreshing, only the loading animation advances and clicks on the heading are
            // ignored.
            if (IsRefresing)
            {
                loadingAnim.Tick(deltaTime);
            }
            else if (InputManager.Singleton.IsMouseLeftJustReleased() && gamerTagButtonHover && OwnerMenu != null)
            {
                OwnerMenu.MenuActionY();
                // A click starts a 0.08 second flash. Render draws a darker button tint and a
                // stronger lightening while it lasts.
                gamerTagButtonFlash = 0.08f;
            }
           
        }


        public override void PressedUp()
        {
            if(DisplayActionButton)
            {
                if (Items.Count>0)
                {
                    // Wraps upward within the visible rows. For example, with 5 items and
                    // DisplayLimit 7 the limit is 5, so moving up from index 0 goes to 4.
                    int limit = Math.Min(Items.Count, DisplayLimit);
                    int newIndex = _selectedIndex-1;
                    if(newIndex <0)
                    {
                        newIndex = limit - 1;
                    }

                    _selectedIndex = newIndex;
                }
            }
            
        }

        public override void PressedDown()
        {
            if (DisplayActionButton)
            {
                if (Items.Count > 0)
                {
                    int limit = Math.Min(Items.Count, DisplayLimit);

                    // Wraps downward with a modulo. With limit 5, moving down from index 4 goes
                    // back to 0.
                    _selectedIndex = (_selectedIndex + 1) % limit;
                }
            }
        }

        public override void Accept()
        {
            if (DisplayActionButton)
            {

                if (Items.Count > 0)
                {

                    // The delegate is copied to a local before the null check, then invoked with
                    // the selected entry's name.
                    UserDisplayProfile del = OnDisplayUserProfile;
                    if (del != null)
                    {
                        del(Items[_selectedIndex].name);
                    }
                }
            }
        }

        public override void Render()
        {
            base.Render();
            Renderer r = Renderer.Singleton;
            Vector2 _alignment = new Vector2(0, 1);

            // Columns
            string gamerTagHeading = GetGamerTagColumnHeading();
            r.DrawTextDropShadow((int)FontData.FontType.HarvestS, this.Position2D, _alignment, LocManager.Singleton.GetString((int)LocID.mnuRank), FlinthookColors.Pink);

            // If there is no host player, the default button type is used for measuring and
            // drawing the button.
            GamePadButtonType type = PlayerManager.Singleton.HostPlayer?.Controller.GetButtonType() ?? default(GamePadButtonType);
            Vector2 buttonSize = r.ButtonRender.MeasureButton(type, ButtonRender.BRButtons.y, (int)FontData.FontType.HarvestS);
            Color buttonTint = Color.White;
            Color gamerTagColor = FlinthookColors.Pink;
            if (gamerTagButtonHover)
            {
                // On hover, the button gets a grey tint and each colour channel of the heading is
                // raised by 255 times the flash alpha, capped at 255. For example, a channel of
                // 200 becomes 238 at alpha 0.15, or 255 during the flash at alpha 0.5.
                buttonTint = gamerTagButtonFlash > 0f ? new Color(172, 172, 172) : new Color(208, 208, 208);
                float flashAlpha = gamerTagButtonFlash > 0f ? 0.5f : 0.15f;
                gamerTagColor = new Color(
                    (int)Math.Min(gamerTagColor.R + 255.0f*flashAlpha, 255f),
                    (int)Math.Min(gamerTagColor.G + 255.0f*flashAlpha, 255f),
                    (int)Math.Min(gamerTagColor.B + 255.0f*flashAlpha, 255f),
                    (int)gamerTagColor.A);
            }
           
            // The button is drawn right-aligned at the same anchor, and with the same
            // quarter-height shift, that Tick uses for its hit rectangle.
            r.ButtonRender.RenderForceTinted(type, 
                ButtonRender.BRButtons.y, 
                (int)FontData.FontType.HarvestS,
                Position2D + GamerTagButton - new Vector2(0, -(buttonSize.Y / 4)),
                Renderer.Alignment.RIGHT,
                buttonTint,
                0f);
            r.DrawTextDropShadow((int)FontData.FontType.HarvestS, this.Position2D + GamerTagColumn, _alignment, gamerTagHeading, gamerTagColor);
            r.DrawTextAlignedDropShadow((int)FontData.FontType.HarvestS, this.Position2D + ScoreColumn, _alignment, LocManager.Singleton.GetString((int)LocID.mnuLeaderboardScore), FlinthookColors.Pink, Color.Transparent, Color.Black, Renderer.Alignment.RIGHT);

            // While refreshing, the headers are still drawn, but the loading animation replaces
            // the rows at a fixed offset of (145,50). The early return skips the row loop.
            if (IsRefresing)
            {
                loadingAnim.SetPosition(this.Position2D + new Vector2(145, 50));
                loadingAnim.Render();
                return;
            }
            
            // Row height is the measured height of the score heading plus VerticalPadding. The
            // first row starts one such step below the header.
            Vector2 lineOffset = r.MeasureString((int)FontData.FontType.HarvestS, LocManager.Singleton.GetString((int)LocID.mnuLeaderboardScore));
            Vector2 position = this.Position2D+new Vector2(0, lineOffset.Y+VerticalPadding);

            int limit = Math.Min(Items.Count, DisplayLimit);
            for (int i =0; i < limit;i++)
            {
                LeaderboardBase.HighScoreInfo hsi = Items[i];
                // A row is drawn in the highlight colour when its rank equals UserPosition, and in
                // white otherwise.
                Color color = hsi.rank == this.UserPosition ? FlinthookColors.Gold : Color.White;
                if (DisplayActionButton)
                {
                    if(this._selectedIndex == i)
                    {
                        // The marker string is measured so that it can be drawn to the left of the
                        // rank column. Its right edge sits extraPadding pixels before the row's
                        // start.
                        Vector2 size = r.MeasureString((int)FontData.FontType.HarvestS, "|[a]");
                        float extraPadding = 1;
                        if(InputManager.Singleton.IsJapanese)
                        {
                            extraPadding += 1; //so the button is nudge to the left from the leading position
                        }
                        r.DrawText((int)FontData.FontType.HarvestS, position - new Vector2(size.X+extraPadding,0), "|[a]");
                    }
                }

                r.DrawTextDropShadow((int)FontData.FontType.HarvestS, position, _alignment, hsi.rank.ToString(), color);
                r.DrawTextDropShadow((int)FontData.FontType.GamerTag, position + GamerTagColumn, _alignment, hsi.name, color);

                
                string result = hsi.value.ToString();
                // SMALLEST treats the value as seconds, so 3725 shows as 01:02:05. MILLISECONDS
                // treats it as milliseconds, so 90500 shows as 00:01:30, with the leftover
                // milliseconds dropped. Any other display type shows the raw number.
                if(Display == LeaderboardBase.DisplayType.SMALLEST)
                {
                    TimeSpan t = TimeSpan.FromSeconds(hsi.value);
                    result = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                }
                else if (Display == LeaderboardBase.DisplayType.MILLISECONDS)
                {
                    TimeSpan t = TimeSpan.FromMilliseconds(hsi.value);
                    result = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                }
                r.DrawTextAlignedDropShadow((int)FontData.FontType.HarvestS, position + ScoreColumn, _alignment, result, color, Color.Transparent, Color.Black, Renderer.Alignment.RIGHT);
                position.Y += (lineOffset.Y + VerticalPadding);
               
            
                
            }
        }

        public override Rectangle GetSelectionZone()
        {
            Renderer _renderer = Paris.Engine.Graphics.Renderer.Singleton;
            Vector2 scoreOffset = _renderer.MeasureString((int)FontData.FontType.HarvestS, LocManager.Singleton.GetString((int)LocID.mnuLeaderboardScore));


            // Width runs from the control's X to the score column's anchor plus the score
            // heading's width. Height covers the header step plus one step per visible row. For
            // example, with a heading height of 10, padding of 5 and 7 rows, the height is 15 +
            // 7*15 = 120.
            int offsetX = (int)(ScoreColumn.X + scoreOffset.X);
            int offsetY = (int)(scoreOffset.Y+VerticalPadding); //initial offset too

            int limit = Math.Min(Items.Count, DisplayLimit);
            for(int i =0; i < limit;i++)
            {
                offsetY += (int)scoreOffset.Y + VerticalPadding;
            }


            return new Rectangle((int)this.Position2D.X, (int)this.Position.Y, offsetX, offsetY);
        }
    }
   
}
