/*
 * Menu entry whose text comes from a localisation ID and whose lock state drives both an animated
 * icon and the item's Disabled flag. The State setter maps a state to icon visibility, animation
 * index and disabled status, and every item starts Locked. Tick turns a New item into Empty the
 * first time it is ticked while selected. Render draws the icon beside unselected items, then
 * draws the coloured, case-converted text.
 */
using System;
using System.Text;
using Paris.Engine.Menu.Control;
using Microsoft.Xna.Framework;
using Paris.Engine.System.Localisation;
using Paris.Engine;
using Paris.Game.HUD.SubMenu;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game.Menu.Control
{
    public class LockStateSelectionItem : SelectionItem
    {
        public LockStateSelectionItem(Paris.Game.Data.LocID i_text)
        {
            name = i_text;
            // Starting Locked makes each new item disabled and shows animation 0 until State is
            // changed.
            State = Paris.Engine.LockState.Locked;
            stateIcon.AnimationSetPath = STATE_ICON;

        }
        /// <summary>
        /// Chains to the basic constructor, so the item is still Locked, then replaces the default
        /// colours and sets the font and text case.
        /// </summary>
        public LockStateSelectionItem(Paris.Game.Data.LocID i_text, FontData.FontType i_font, Microsoft.Xna.Framework.Color l_selected, Microsoft.Xna.Framework.Color l_unselected, Microsoft.Xna.Framework.Color l_disabled,
            Paris.Menu.TextCase i_case)
            : this(i_text)
        {
            font = i_font;
            selectedColor = l_selected;
            unselectedColor = l_unselected;
            disabledColor = l_disabled;
            textCase = i_case;
        }

        /// <summary>
        /// Subtracted from the item position, so the default places the icon 12 pixels left of and
        /// 8 pixels above the text origin.
        /// </summary>
        private static readonly Vector2 ITEM_ICON_OFFSET = new Vector2(12f, 8f);
        private FontData.FontType font;
        private Vector2 iconOffset = ITEM_ICON_OFFSET;
        protected Microsoft.Xna.Framework.Color selectedColor = Color.White;
        protected Microsoft.Xna.Framework.Color unselectedColor = Color.White;
        protected Microsoft.Xna.Framework.Color disabledColor = HUDSubMenu.TEXT_COLOR_GREYED;
        Paris.Menu.TextCase textCase;
        /// <summary>
        /// Both constructors replace this default with the given ID.
        /// </summary>
        Paris.Game.Data.LocID name = Paris.Game.Data.LocID.Count;
        const string STATE_ICON = "2d\\Animations\\Menu\\MenuItemIcon\\Menuitemicon";
        AnimatedObject2d stateIcon = new AnimatedObject2d();
        Paris.Engine.LockState lockState = Paris.Engine.LockState.Empty;
        public Vector2 IconOffset
        {
            get { return iconOffset; }
            set { iconOffset = value; }
        }

        public Paris.Engine.LockState State
        {
            get { return lockState; }
            set
            {
                // Visibility and Disabled are reset first, so each assignment fully replaces the
                // previous state's effects. A state not listed in the switch keeps the icon
                // visible with its current animation.
                lockState = value;
                stateIcon.Visible = true;
                Disabled = false;
                switch (lockState)
                {
                    case Paris.Engine.LockState.Empty:
                        stateIcon.Visible = false;
                        break;
                    case Paris.Engine.LockState.New:
                        stateIcon.CurrentAnimation = 1;
                        break;
                    case Paris.Engine.LockState.Locked:
                        stateIcon.CurrentAnimation = 0;
                        Disabled = true;
                        break;
                }
            }
        }

        public override void Tick(bool selected, bool hovered, float deltaTime)
        {
            base.Tick(selected, hovered, deltaTime);
            // Selecting a New item acknowledges it: the state drops to Empty, which hides the icon
            // and leaves the item enabled.
            if (selected && State == Engine.LockState.New)
                State = Paris.Engine.LockState.Empty;
            stateIcon.Tick(deltaTime);
        }

        public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
            base.Render(i_vPos, i_bSelected, i_bCentered);
            // Disabled takes priority over selection, so a Locked item shows disabledColor even
            // while selected.
            Microsoft.Xna.Framework.Color color = Disabled ? disabledColor : i_bSelected ? selectedColor : unselectedColor;
            // The icon is shown only on unselected items.
            if (!i_bSelected && stateIcon.Visible)
            {
                stateIcon.SetPosition(i_vPos + base.Position2D - iconOffset);
                stateIcon.Render();
            }

            string str = LocManager.Singleton.GetString((int)name);
            // Normal, and any other case, leaves the string as LocManager returned it.
            switch (textCase)
            {
                case Paris.Menu.TextCase.Lowercase: str = str.ToLower(); break;
                case Paris.Menu.TextCase.Uppercase: str = str.ToUpper(); break;
            }
            Renderer.Singleton.DrawTextAligned((int)font, i_vPos + base.Position2D, str, color, Microsoft.Xna.Framework.Color.Black, i_bCentered ? Paris.Engine.Graphics.Renderer.Alignment.Centered : Renderer.Alignment.Left);
          
        }
    }
}
