/*
 * Draws a row or column of button prompts, each a button icon followed by its text, anchored near
 * the bottom-right of the game screen, and turns mouse hover and clicks over them into a highlight
 * and a JustClickedButton value. Every setter that affects layout calls RefreshStartPos. That
 * method measures each active entry and walks the start position back from the corner. Render and
 * Tick then walk forward from that start with the same measurements, so the three loops must stay
 * in step. Per-button data is indexed by the highest set bit of the MenuButtons flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using BRButtons = Paris.Engine.Graphics.ButtonRender.BRButtons;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.System.Input;
using System;

namespace Paris.Game.Menu.Control
{
	public class ButtonDisplay
	{
		/// <summary>
		/// The anchor sits TEXT_OFFSET + BUTTON_OFFSET + TEXT_OFFSET in from the right and bottom
		/// edges, which is 9 pixels with the constants below.
		/// </summary>
		static readonly Vector2 MENU_BUTTON_START = Constants.GAME_SCREENSIZE +
			new Vector2( -TEXT_OFFSET - (BUTTON_OFFSET + TEXT_OFFSET), -TEXT_OFFSET - (BUTTON_OFFSET + TEXT_OFFSET) );

		/// <summary>
		/// Looked up by the highest set bit of a MenuButtons value, not by position in the order
		/// array, so the icon for a flag whose top bit is n sits at index n.
		/// </summary>
		static readonly BRButtons[] MENU_BUTTONS_TO_BUTTON_RENDER = new BRButtons[]
		{
			BRButtons.AccessA,
			BRButtons.AccessD,
			BRButtons.AccessC,
			BRButtons.AccessE,
			BRButtons.LB,
			BRButtons.RB,
			BRButtons.AccessB,
			BRButtons.RS,
			BRButtons.PadDpad
		};

		const int TEXT_OFFSET = 1;
		const int BUTTON_OFFSET = 7;

		/// <summary>
		/// Order in which active buttons are laid out, left to right or top to bottom.
		/// OverrideMenuButtonOrder replaces it when non-null.
		/// </summary>
		static readonly MenuButtons[] DEFAULT_MENU_BUTTONS_ORDER = new MenuButtons[]
		{
			MenuButtons.Confirm,
			MenuButtons.Talk,
			MenuButtons.MenuActionX,
			MenuButtons.MenuActionY,
			MenuButtons.MenuActionLB,
			MenuButtons.MenuActionRB,
			MenuButtons.Back,
			MenuButtons.RS,
			MenuButtons.Cancel,
		};
		private MenuButtons[] MenuButtonsOrder => overrideMenuButtonsOrder != null ? overrideMenuButtonsOrder : DEFAULT_MENU_BUTTONS_ORDER;

		Vector2 startPos = Vector2.Zero;
		int[] buttonLocID;
		string[] buttonOverrideText;
		GamePadButtonType buttonType;

		bool isVertical;
		MenuButtons activeButtons;
		FontData.FontType font;
		MenuButtons[] overrideMenuButtonsOrder;

		/// <summary>
		/// These hold positions in MenuButtonsOrder, not bit indices; -1 means no entry.
		/// </summary>
		int hoverButtonIndex = -1;

		int flashButtonIndex = -1;
		float flashButtonTimer;

		public ButtonDisplay( )
		{
			// Per-bit slots indexed by the highest set bit of a MenuButtons flag, so 30 slots
			// cover bits 0 to 29.
			buttonLocID = new int[ 30 ];
            buttonOverrideText = new string[ buttonLocID.Length ];
            for( int i = 0; i < buttonLocID.Length; ++i )
			{
				buttonLocID[ i ] = 0;
			}

            DropShadowColor = Color.Black;
            // Going through the Font property runs RefreshStartPos, so the layout is measured once
            // during construction.
            Font = FontData.FontType.FlinthookSmall;
		}

		public Color ButtonColor { get; set; }

		public Color DropShadowColor { get; set; }

		public Vector2 Position2D
		{
			get
			{
				// Returns the fixed corner anchor, not the computed startPos.
				return MENU_BUTTON_START;
			}
		}

		public GamePadButtonType ButtonType
		{
			get { return buttonType; }
			set { buttonType = value; }
		}

		public MenuButtons ActiveButtons
		{
			get { return activeButtons; }
			set
			{
				activeButtons = value;
				RefreshStartPos( );
			}
		}

		public FontData.FontType Font
		{
			get { return font; }
			set
			{
				font = value;
				RefreshStartPos( );
			}
		}

		public bool IsVertical
		{
			get { return isVertical; }
			set
			{
				isVertical = value;
				RefreshStartPos( );
			}
		}

        public MenuButtons[] OverrideMenuButtonOrder
        {
			get { return overrideMenuButtonsOrder; }
			set
            {
				overrideMenuButtonsOrder = value;
				RefreshStartPos( );
			}
		}

        public MenuButtons JustClickedButton { get; private set; }

        /// <summary>
        /// Counts right shifts until the value is empty. For example, 8 (binary 1000) takes four
        /// shifts and returns 3, while 0 returns -1.
        /// </summary>
        public int FindMostSignificantBit( int value )
		{
			int bit = 0;
			while( value != 0 )
			{
				++bit;
				value >>= 1;
			}
			return bit - 1;
		}

		public void SetLocID( MenuButtons button, LocID locID )
		{
			// For a flag with several bits set, the text is stored under its highest bit only.
			buttonLocID[ FindMostSignificantBit( ( int )button ) ] = ( int )locID;
			RefreshStartPos( );
		}

        public void SetOverrideText( MenuButtons button, string text )
        {
            buttonOverrideText[ FindMostSignificantBit( ( int )button ) ] = text;
            RefreshStartPos( );
        }

        /// <summary>
        /// Horizontal layout: each active entry moves the start left by its text width, icon width
        /// and both offsets. For example, two entries with 10-wide icons and 20-wide text move it 2
        /// × 38 = 76 left. Vertical layout: each entry moves the start up by the taller of icon and
        /// text plus TEXT_OFFSET, and the widest entry sets how far left the column begins.
        /// </summary>
        public void RefreshStartPos( )
		{
			Renderer renderer = Renderer.Singleton;

			startPos = MENU_BUTTON_START;

			int maxwidth = 0;
			for( int buttonOrderIndex = 0; buttonOrderIndex < MenuButtonsOrder.Length; ++buttonOrderIndex )
			{
				MenuButtons menuButton = MenuButtonsOrder[ buttonOrderIndex ];
				int menuButtonBit = FindMostSignificantBit( ( int )menuButton );
				if( ( ActiveButtons & menuButton ) != 0 )
				{
					// A non-null override text wins over the localised string, even when it is
					// empty.
					string text = buttonOverrideText[ menuButtonBit ] != null ? buttonOverrideText[ menuButtonBit ] : LocManager.Singleton.GetString( buttonLocID[ menuButtonBit ] );
			        Vector2 textSize = renderer.MeasureString( ( int )font, text );
			        Vector2 buttonSize = renderer.ButtonRender.MeasureButton( ButtonType, MENU_BUTTONS_TO_BUTTON_RENDER[ menuButtonBit ], ( int )font );
                    if( IsVertical )
                    {
                        startPos.Y -= ( Math.Max( buttonSize.Y, textSize.Y ) + TEXT_OFFSET );
                        maxwidth = Math.Max( maxwidth, ( int )textSize.X + BUTTON_OFFSET + TEXT_OFFSET + ( int )buttonSize.X );
                    }
                    else
                    {
                        startPos.X -= ( textSize.X + BUTTON_OFFSET + TEXT_OFFSET + buttonSize.X );
                    }
                }
			}
			
			if( IsVertical )
			{
				startPos.X -= maxwidth;
			}			

			// Shifts the start right by BUTTON_OFFSET + 2 * TEXT_OFFSET, which is 9 pixels with
			// these constants.
			startPos.X += BUTTON_OFFSET + 2 * TEXT_OFFSET;
		}
		
		public void Render( )
        {
            Vector2 maxPosition = Vector2.Zero;
            Renderer renderer = Renderer.Singleton;

			Vector2 curPos = startPos;

            for( int buttonOrderIndex = 0; buttonOrderIndex < MenuButtonsOrder.Length; ++buttonOrderIndex )
            {
                MenuButtons menuButton = MenuButtonsOrder[ buttonOrderIndex ];
				int menuButtonBit = FindMostSignificantBit( ( int )menuButton );
                if( ( ActiveButtons & menuButton ) != 0 )
                {
					string text = buttonOverrideText[ menuButtonBit ] != null ? buttonOverrideText[ menuButtonBit ] : LocManager.Singleton.GetString( buttonLocID[ menuButtonBit ] );
					Vector2 textSize = renderer.MeasureString( ( int )font, text );
					Vector2 buttonSize = renderer.ButtonRender.MeasureButton( ButtonType, MENU_BUTTONS_TO_BUTTON_RENDER[ menuButtonBit ], ( int )font );
					// This is minus a quarter of the icon height, so subtracting it lowers the
					// icon. For example, a 16-pixel icon drops by 4.
					Vector2 buttonNudge = new Vector2( 0, -buttonSize.Y / 4 );
					// The hovered entry is tinted light grey. A just-clicked entry is darker still
					// while flashButtonTimer is positive.
					Color color = buttonOrderIndex == hoverButtonIndex ? new Color( 208, 208, 208 ) : Color.White;
					if( buttonOrderIndex == flashButtonIndex && flashButtonTimer > 0 )
					{
						color = new Color( 172, 172, 172 );
					}
					renderer.ButtonRender.RenderForceTinted( ButtonType, MENU_BUTTONS_TO_BUTTON_RENDER[ menuButtonBit ], ( int )font, curPos - buttonNudge, Renderer.Alignment.TopLeft, color, 0 );
                    curPos.X += buttonSize.X + TEXT_OFFSET;
					// The text is drawn twice: first a shadow one pixel lower in DropShadowColor,
					// then the tinted text on top.
					renderer.DrawText( ( int )font, curPos + Vector2.UnitY, text, DropShadowColor, Color.Transparent );
                    renderer.DrawText( ( int )font, curPos, text, color, Color.Transparent );
                    // In vertical mode X returns to the column start and Y advances by the taller
                    // of icon and text. In horizontal mode the trailing BUTTON_OFFSET gap follows
                    // the text.
                    if( IsVertical )
                    {
                        curPos.X = startPos.X;
                        curPos.Y += Math.Max( buttonSize.Y, textSize.Y ) + TEXT_OFFSET;
                    }
                    else
                    {
                        curPos.X += BUTTON_OFFSET + textSize.X;
                    }
					maxPosition.X = curPos.X;
					maxPosition.Y = Math.Max( maxPosition.Y, textSize.Y );
				}
            }
        }
		public void Tick( float deltaTime )
		{
			// Cleared every tick, so a click is reported for only the tick in which the mouse
			// button was released.
			JustClickedButton = MenuButtons.None;

			flashButtonTimer -= deltaTime;

			hoverButtonIndex = -1;
			// Without a mouse, the hover stays cleared and no click can be reported.
			if( Renderer.Singleton.HasNoMouse )
			{
				return;
			}
			Vector2 mousePosition = InputManager.Singleton.GetMousePosition( );

			Vector2 maxPosition = Vector2.Zero;
			Renderer renderer = Renderer.Singleton;

			// This walk repeats Render's positioning so that the hit areas follow the drawn icons
			// and text.
			Vector2 curPos = startPos;

			for( int buttonOrderIndex = 0; buttonOrderIndex < MenuButtonsOrder.Length; ++buttonOrderIndex )
			{
				MenuButtons menuButton = MenuButtonsOrder[ buttonOrderIndex ];
				int menuButtonBit = FindMostSignificantBit( ( int )menuButton );
				if( ( ActiveButtons & menuButton ) != 0 )
				{
					string text = buttonOverrideText[ menuButtonBit ] != null ? buttonOverrideText[ menuButtonBit ] : LocManager.Singleton.GetString( buttonLocID[ menuButtonBit ] );
					Vector2 textSize = renderer.MeasureString( ( int )font, text );
					Vector2 buttonSize = renderer.ButtonRender.MeasureButton( ButtonType, MENU_BUTTONS_TO_BUTTON_RENDER[ menuButtonBit ], ( int )font );
					Vector2 buttonNudge = new Vector2( 0, -buttonSize.Y / 4 );
					
					// The icon's hit rectangle has the icon's size, with its bottom edge at the
					// local origin, and is placed at curPos - buttonNudge.
					if( ParisMath.Contains( ParisMath.OffsetExt( new Rectangle( 0, ( int )-buttonSize.Y, ( int )buttonSize.X, ( int )buttonSize.Y ), curPos - buttonNudge ), mousePosition ) )
					{
						hoverButtonIndex = buttonOrderIndex;
					}
					curPos.X += buttonSize.X + TEXT_OFFSET;
					// The text's hit rectangle starts one TEXT_OFFSET left of the text. Hitting
					// either the icon or the text selects the same entry.
					if( ParisMath.Contains( ParisMath.OffsetExt( new Rectangle( -TEXT_OFFSET, ( int )-textSize.Y, ( int )textSize.X, ( int )textSize.Y ), curPos ), mousePosition ) )
					{
						hoverButtonIndex = buttonOrderIndex;
					}					
					if( IsVertical )
					{
						curPos.X = startPos.X;
						curPos.Y += Math.Max( buttonSize.Y, textSize.Y ) + TEXT_OFFSET;
					}
					else
					{
						curPos.X += BUTTON_OFFSET + textSize.X;
					}
					
					maxPosition.X = curPos.X;
					maxPosition.Y = Math.Max( maxPosition.Y, textSize.Y );
				}
			}

			// A click counts when the left mouse button is released while over an entry. The
			// length check keeps the lookup inside the order array.
			if( hoverButtonIndex >= 0 && InputManager.Singleton.IsMouseLeftJustReleased() )
			{
				if( hoverButtonIndex < MenuButtonsOrder.Length )
				{
					JustClickedButton = MenuButtonsOrder[ hoverButtonIndex ];
				}

				flashButtonIndex = hoverButtonIndex;
				// The click flash lasts 0.08 seconds and is counted down at the top of Tick.
				flashButtonTimer = 0.08f;
			}
		}
    }
}
