/*
 * Runs a mash meter. Each accepted press raises Target by GainAmount, and once DropDelay seconds
 * pass without a press, Target drains at DropSpeed per second. Value, which is drawn as the
 * coloured fill, follows Target through an AcceleratingTween rather than being set directly. When
 * a press pushes Target to MaxValue, the meter becomes Finished, the tween switches to its
 * finishing speeds and draining stops. SetController binds the mashed button, and RestartMeter,
 * which Reset also runs, re-syncs the tween to Value and re-evaluates Finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Controller;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using BRButtons = Paris.Engine.Graphics.ButtonRender.BRButtons;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using System;
using System.ComponentModel;
using Paris.Engine.System.Helper;

namespace Paris.Game.Menu.Control
{
    /// <summary>
    /// A <see cref="MenuObject" /> meant to add an element of patience where the player must hit the accept
    /// fast enough before the value goes down.
    /// </summary>
    internal class ButtonMashControl : MenuObject
    {
        /// <summary>
        /// Seconds the fill stays FLASH_COLOR after each accepted press.
        /// </summary>
        const float FLASH_DURATION = 0.04f;

        /// <summary>
        /// Tween settings used while mashing; RestartMeter applies them.
        /// </summary>
        const float VALUE_ACCEL = 200f;
        const float VALUE_START_SPEED = 80f;
        const float VALUE_MAX_SPEED = 400f;

        /// <summary>
        /// Tween settings that TickFocus switches in once Target reaches MaxValue.
        /// </summary>
        const float VALUE_FINISHED_ACCEL = 1000f;
        const float VALUE_FINISHED_START_SPEED = 30f;
        const float VALUE_FINISHED_MAX_SPEED = 150f;

        public static readonly Color TARGET_FILL_COLOR = Color.White;
        public static readonly Color VALUE_FILL_COLOR = new Color( 255, 76, 114 );
        public static readonly Color FLASH_COLOR = new Color( 241, 174, 102 );

        string barTexturePath;
        string fillTexturePath;
        Texture2D barTexture;
        Texture2D fillTexture;

        BRButtons buttonIcon;
        BaseController controller;
        /// <summary>
        /// Bound by SetController. While it is null, presses are ignored.
        /// </summary>
        Func<bool> buttonCheck;
        float flashTimer;
        AcceleratingTween valueTween = new AcceleratingTween( );

        public enum ButtonType
        {
            Accept,
            Cancel,
            MenuActionX,
        }

        public ButtonMashControl()
        {
            // Defaults start Value just below Target on a 0 to 100 scale, so the fill begins
            // almost level with the target.
            Value = 55;
            Target = 58;
            MaxValue = 100;
            DropSpeed = 25;
            DropDelay = 0.3f;
            GainAmount = 10;
        }

        [FilePath( "HUD", "PNG (.png)|*.png" )]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "Path to empty icon spritesheet." )]
        public string BarTexturePath
        {
            get
            {
                return barTexturePath;
            }
            set
            {
                barTexturePath = value;
                // Loading is skipped for null or empty paths and while the context is serializing.
                // In those cases the previously loaded texture is kept.
                if( string.IsNullOrEmpty( barTexturePath ) == false && ContextManager.Singleton.Serializing == false )
                {
                    barTexture = ( value ).Length > 0 ? ContextManager.Singleton.LoadContent<Texture2D>( value ) : null;
                }
            }
        }

        [FilePath( "HUD", "PNG (.png)|*.png" )]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "Path to fill pattern spritesheet." )]
        public string FillTexturePath
        {
            get
            {
                return fillTexturePath;
            }
            set
            {
                fillTexturePath = value;
                if( string.IsNullOrEmpty( fillTexturePath ) == false && ContextManager.Singleton.Serializing == false )
                {
                    fillTexture = ( value ).Length > 0 ? ContextManager.Singleton.LoadContent<Texture2D>( value ) : null;
                }
            }
        }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "Current value." )]
        public float Value { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "Maximum value." )]
        public float MaxValue { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "Target for the current value to 'catch up' to." )]
        public float Target { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "The button to mash." )]
        public ButtonType Button { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "The type of gamepad buttons to use." )]
        public GamePadButtonType GamePadButtonType { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "The delay before dropping in value." )]
        public float DropDelay { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "The speed to decrease the value." )]
        public float DropSpeed { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "The amount given per button mash." )]
        public int GainAmount { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "The amount vertical spacing between the bar and the text." )]
        public int TextVerticalMargin { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Instance )]
        [Category( "Instance" )]
        [Description( "The text to display beside the button mash indicator." )]
        public LocID TextMessage { get; set; }

        /// <summary>
        /// Seconds since the last accepted press. RestartMeter sets it to 999, so draining begins
        /// at once unless DropDelay is larger.
        /// </summary>
        public float LastActivationTimer { get; private set; }

        public bool Finished { get; set; }

        public override void Init( )
        {
            base.Init( );
        }

        public override void Reset( )
        {
            base.Reset( );

            RestartMeter( );
        }

        public override void Uninit( )
        {
            base.Uninit( );

            barTexture = null;
            fillTexture = null;
        }

        public void RestartMeter()
        {
            // The tween starts from the current Value, so the drawn fill does not jump when the
            // meter restarts.
            valueTween.Value = Value;
            valueTween.Acceleration = VALUE_ACCEL;
            valueTween.StartSpeed = VALUE_START_SPEED;
            valueTween.MaxSpeed = VALUE_MAX_SPEED;
            valueTween.Stop( );
            LastActivationTimer = 999f;
            // A meter restarted with Target already at MaxValue counts as finished and will not
            // drain.
            Finished = Target == MaxValue? true : false;
        }

        public override void Render( )
        {
            base.Render( );
            if( barTexture != null )
            {
                Renderer renderer = Renderer.Singleton;
                renderer.DrawTexture( barTexture, Vector2.Zero, Vector2.Zero, Position2D, Vector2.Zero, Color.White );

                if( fillTexture != null )
                {
                    // Fill widths scale the bar texture width by the ratio to MaxValue. For
                    // example, a 120-pixel bar with Target 58 of 100 gives 69.6.
                    float targetWidth = ( barTexture.Width * Target / MaxValue );
                    renderer.DrawTexture( fillTexture, Vector2.Zero, Vector2.Zero, Position2D, new Vector2( targetWidth, fillTexture.Height ), TARGET_FILL_COLOR );

                    float valueWidth = ( barTexture.Width * Value / MaxValue );
                    // Value is drawn over the target fill, so while Value lags behind Target, a
                    // white strip shows the remaining gap.
                    renderer.DrawTexture( fillTexture, Vector2.Zero, Vector2.Zero, Position2D, new Vector2( valueWidth, fillTexture.Height ), flashTimer > 0 ? FLASH_COLOR : VALUE_FILL_COLOR );
                }

                const int FONT = 1;
                string text = LocManager.Singleton.GetString( ( int )TextMessage );
                Vector2 buttonSize = renderer.ButtonRender.MeasureButton( renderer.ButtonRender.CurrentPadType, buttonIcon, FONT );
                Vector2 textSize = renderer.MeasureString( FONT, text );

                // The icon and text are centred as one group under the bar, TextVerticalMargin
                // below its bottom edge. For example, a 120-wide bar, 40-wide text and a 16-wide
                // icon give an x offset of 32.
                Vector2 iconPosition = Position2D + new Vector2( ( barTexture.Width - textSize.X - buttonSize.X ) / 2, TextVerticalMargin + barTexture.Height );
                Vector2 textPosition = iconPosition + new Vector2( buttonSize.X + 2, 0 );
                Color color = Color.White;

                // The icon is lowered by a quarter of its height, and the text is drawn as a black
                // shadow one pixel down followed by white on top.
                renderer.ButtonRender.Render( GamePadButtonType, buttonIcon, FONT, iconPosition + ( buttonSize * Vector2.UnitY / 4 ), Renderer.Alignment.TopLeft, Color.White, 0 );
                renderer.DrawTextAligned( FONT, textPosition + Vector2.UnitY, text, Color.Black, Color.Transparent, Renderer.Alignment.TopLeft );
                renderer.DrawTextAligned( FONT, textPosition, text, color, Color.Transparent, Renderer.Alignment.TopLeft );
            }
            else
            {
                // Without a bar texture, only a magenta box over the selection zone is drawn.
                Renderer.Singleton.DrawBox( GetSelectionZone(), Color.Magenta );
            }
        }

        /// <summary>
        /// Button must be set before this call, because the switch reads it only here. The
        /// controller's button type also overwrites GamePadButtonType.
        /// </summary>
        public void SetController( BaseController controller)
        {
            this.controller = controller;
            if( controller == null )
            {
                buttonCheck = null;
                return;
            }
            this.GamePadButtonType = controller.GetButtonType( );
            switch (Button)
            {
                case ButtonType.Accept:
                    buttonCheck = controller.Accept;
                    buttonIcon = BRButtons.AccessA;
                    break;
                case ButtonType.Cancel:
                    buttonCheck = controller.Cancel;
                    buttonIcon = BRButtons.AccessB;
                    break;
                case ButtonType.MenuActionX:
                    buttonCheck = JustPressedMenuActionX;
                    buttonIcon = BRButtons.AccessC;
                    break;
            }
        }

        /// <summary>
        /// A keyboard override bound to the AccessC prompt takes priority; otherwise the
        /// controller's PressedMenuActionX decides.
        /// </summary>
        private bool JustPressedMenuActionX( )
        {
            ButtonRender buttonRender = Renderer.Singleton.ButtonRender;
            if( buttonRender.HasKeyboardOverride( controller, BRButtons.AccessC ) )
            {
                return buttonRender.IsKeyboardOverrideJustPressed( controller, BRButtons.AccessC );
            }
            
            return controller.PressedMenuActionX( );
        }

        public override void Tick( float deltaTime )
        {
            base.Tick( deltaTime );

            LastActivationTimer += deltaTime;

            // Target is fed to the tween every tick, so the tween follows both presses from
            // TickFocus and the drain below. A drain applied this tick reaches the tween on the
            // next tick.
            valueTween.Target = Target;
            valueTween.Tick( deltaTime );
            Value = valueTween.Value;

            flashTimer -= deltaTime;
            if( LastActivationTimer > DropDelay && Finished == false )
            {
                // The drain is clamped to the 0 to MaxValue range. For example, DropSpeed 25 at 60
                // ticks per second removes about 0.42 per tick.
                Target = ParisMath.Clamp( Target - DropSpeed * deltaTime, 0f, MaxValue );
            }
        }

        public override void TickFocus( float deltaTime, BaseController controller )
		{
			base.TickFocus( deltaTime, controller );

			// Presses count only while the control has focus and the meter is not finished.
			if( Finished == false )
			{
				if( buttonCheck != null && buttonCheck( ) )
				{
					Target += GainAmount;
					// An overshoot is clamped and ends the meter. For example, Target 95 plus
					// GainAmount 10 becomes 100 and sets Finished.
					if( Target >= MaxValue )
					{
						Target = MaxValue;
                        valueTween.Acceleration = VALUE_FINISHED_ACCEL;
                        valueTween.StartSpeed = VALUE_FINISHED_START_SPEED;
                        valueTween.MaxSpeed = VALUE_FINISHED_MAX_SPEED;

						Finished = true;
					}
                    flashTimer = FLASH_DURATION;
                    // Resetting the timer restarts the DropDelay wait before draining resumes.
                    LastActivationTimer = 0;
                }
			}
		}
		
        public override Rectangle GetSelectionZone( )
        {
            if (barTexture == null)
            {
                // A 100 by 8 fallback zone is used when no bar texture is loaded.
                return ParisMath.OffsetExt(new Rectangle(0, 0, 100, 8), Position);
            }
            return ParisMath.OffsetExt(new Rectangle(0, 0, barTexture.Width, barTexture.Height), Position);
        }
	}
}
