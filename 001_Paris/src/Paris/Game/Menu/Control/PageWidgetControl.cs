/*
 * Draws a page indicator: a row of icons that ends at the object's position, a cursor over the
 * current page, and shoulder-button prompts on both sides. IconCount sizes the icon list, which
 * only grows, and puts the active icons on the idle animation. Init, Reset, Tick and Render each
 * touch only the first IconCount icons. CurrentSelection is set from outside and only positions
 * the cursor; nothing here changes it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.System;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Paris.Game.Menu.Control
{
    class PageWidgetControl : MenuObject
    {
        public PageWidgetControl()
            : base()
        {
            this.IconCount = 3;

        }

        /// <summary>
        /// Each icon fills one 16x16 cell, and the row extends to the left of Position2D.
        /// </summary>
        private static readonly Vector2 CELL_SIZE = new Vector2(16, 16);
        private static readonly Vector2 BUTTON_OFFSET = new Vector2(3, 0);
        
        private const String PAGE_WIDGET_ICONS = @"2d\Animations\Menu\PageWidget\PageWidget";

        /// <summary>
        /// Animation indices within the page widget set: one for the cursor and one for an idle
        /// icon.
        /// </summary>
        private const int CURSOR = 0;
        private const int IDLE = 1;

        public int CurrentSelection { get; set; }

        public GamePadButtonType ButtonType { get; set; }
        
        private AnimatedObject2d cursor = new AnimatedObject2d();

        private int iconCount;
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Number of icons")]
        public int IconCount
        {
            get { return iconCount; }
            set 
            {
                // Icons are added but never removed. Lowering the count just leaves the extra
                // icons out of every loop. This setter runs in the constructor too, before Init
                // has run.
                iconCount = value;
                //make sure we have enough icons
                while (icons.Count < value)
                {
                    icons.Add(new AnimatedObject2d());
                }

                for (int i = 0; i < iconCount; i++)
                {
                    icons[i].AnimationSetPath = PAGE_WIDGET_ICONS;
                    icons[i].CurrentAnimation = IDLE;
                }

            }
        }

        private List<AnimatedObject2d> icons = new List<AnimatedObject2d>();
        public List<AnimatedObject2d> Icons
        {
            get { return icons; }
        }

        public override void Init()
        {
            base.Init();
            cursor.AnimationSetPath = PAGE_WIDGET_ICONS;
            cursor.Init();

            //make sure we have enough icons
            while (icons.Count < IconCount)
            {
                icons.Add(new AnimatedObject2d());
            }

            for(int i =0; i < iconCount; i++)
            {
                icons[i].AnimationSetPath = PAGE_WIDGET_ICONS;
                icons[i].Init();
            }
         }

        public override void Reset()
        {
            base.Reset();
            cursor.Reset();
            // Reset rewinds the cursor and every active icon, then puts back the cursor and idle
            // animations.
            cursor.CurrentAnimation = CURSOR;

            for (int i = 0; i < iconCount; i++)
            {
                icons[i].Reset();
                icons[i].CurrentAnimation = IDLE;
            }
            
        }


        private void RenderButton(Vector2 i_vPosition, ButtonRender.BRButtons i_button, FontData.FontType i_font, Renderer.Alignment l_align)
        {
            ButtonRender _buttonRenderer = Renderer.Singleton.ButtonRender;
            // The button is measured so that it can be moved down by half its height before
            // drawing. The glyph comes from the ButtonType property that callers set.
            Vector2 _size = _buttonRenderer.MeasureButton(ButtonType, i_button, (int)i_font);
            
            _buttonRenderer.Render(ButtonType, i_button, (int)i_font, i_vPosition + new Vector2(0,_size.Y/2), l_align, Color.White , this.GetRenderPriority());
        }


        public override void Render()
        {
            base.Render();
            for(int i = 0; i < iconCount; i++)
            {
                // The centre X of icon i is 16*(i - IconCount) + 8. For example, with IconCount 3
                // the icons sit at -40, -24 and -8 from Position2D, 8 pixels down, so the last
                // icon's right edge lands on Position2D.
                icons[i].SetPosition(this.Position2D + new Vector2(CELL_SIZE.X * (-IconCount + i) + CELL_SIZE.X / 2, CELL_SIZE.Y / 2));
                icons[i].Render();
            }

            
            // The cursor uses the same formula with CurrentSelection, so selection 1 of 3 sits at
            // -24. A selection outside 0 to IconCount-1 places it beyond the row.
            cursor.SetPosition(this.Position2D + new Vector2(CELL_SIZE.X * (-IconCount + CurrentSelection) + CELL_SIZE.X / 2, CELL_SIZE.Y/2));
            cursor.Render();

            // The LB prompt is right-aligned at 16*(IconCount+1) + 3 pixels left of Position2D,
            // which is -67 for 3 icons, one empty cell before the row. The RB prompt is
            // left-aligned 3 pixels to the right of Position2D.
            RenderButton(Position2D + new Vector2(-CELL_SIZE.X * (IconCount + 1), CELL_SIZE.Y / 2) - BUTTON_OFFSET, ButtonRender.BRButtons.lb, FontData.FontType.SharpKnifeSlim, Renderer.Alignment.RIGHT);
            RenderButton(Position2D + new Vector2(0, CELL_SIZE.Y / 2) + BUTTON_OFFSET, ButtonRender.BRButtons.rb, FontData.FontType.SharpKnifeSlim, Renderer.Alignment.LEFT);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            cursor.Tick(deltaTime);
            for (int i = 0; i < iconCount; i++)
            {
                icons[i].Tick(deltaTime);
            }

        }

        public override Rectangle GetSelectionZone()
        {
            int left = (int)((GameObject2d)this).Position.X - IconCount * (int)CELL_SIZE.X;
            // The position is read through GameObject2d, and the zone is the icon row itself:
            // IconCount*16 wide, ending at the object's X, and 16 high.
            return new Rectangle(left, (int)((GameObject2d)this).Position.Y, IconCount * (int)CELL_SIZE.X, (int)CELL_SIZE.Y);


        }
    }
}
