/*
 * Base screen for menus: it loads an optional background and a shared transparent pixel, and wraps
 * a button display, an optional GameMenu and an FSM that subclasses fill through AddStates. Init
 * takes the first player's controller, sets up the FSM, menu and button labels, and caches the
 * slow-motion effect's parameters. Each Tick updates the FSM, button display and menu, then turns
 * direction and button input into calls to the virtual hooks below. Render draws the whole menu
 * into the static RenderTarget and the subclass's secondary view into the static SecondaryTarget.
 * It then composites both through the effect using the alpha mask with opposite invert values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Game.Controller;
using Paris.Game.Menu.Control;
using Paris.Game.System;
using Paris.System;
using Paris.System.FSM;
using Paris.System.Input;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.System;

namespace Paris.Game.Menu
{
    public class MenuBase : Context
    {
        // Instance
        protected GameMenu menu;
        /// <summary>
        /// Created in the constructor and never reassigned in this class; ActiveButtons reads and
        /// writes straight through to it.
        /// </summary>
        protected ButtonDisplay buttonDisplay;

        // Properties
        protected MenuButtons ActiveButtons
        {
            get { return (buttonDisplay.ActiveButtons); }
            set { buttonDisplay.ActiveButtons = value; }
        }
        /// <summary>
        /// Offset passed only to the middle spritebatch pass (menu, FSM, overlays, button display),
        /// so the background drawn in RenderBelowMenu does not shake; Reset sets it back to zero.
        /// </summary>
        public Vector2 MenuShake { get; set; }
        /// <summary>
        /// While true, Tick removes the controller from the menu and skips all input dispatch;
        /// Reset clears it.
        /// </summary>
        public bool DisableInput { get; set; }
        /// <summary>
        /// When null, Render samples the transparent pixel instead and sets mask strength to 0.
        /// </summary>
        public Texture2D AlphaMaskTexture { get; set; }
        /// <summary>
        /// Given in pixels of the mask texture; Render divides it by the texture size, so X = 64 on
        /// a 256-wide mask becomes a MaskPos.X of 0.25.
        /// </summary>
        public Rectangle AlphaMaskSampleRegion { get; set; }
        /// <summary>
        /// Used as given for the shared-target pass and flipped for the secondary-target pass.
        /// </summary>
        public bool AlphaMaskInvert { get; set; }

        // Background Texture
        private Texture2D backgroundTexture = null;
        /// <summary>
        /// Stays null until a player exists; Tick keeps trying to assign the first player's
        /// controller until it has one.
        /// </summary>
        protected PlayerController controller = null;

        // Shared Render Target
        public static RenderTarget2D RenderTarget { get; private set; }
        /// <summary>
        /// Both are rebuilt from the screen size on every Render; the projection is identity until
        /// the first Render.
        /// </summary>
        public Viewport RenderViewport { get; private set; }
        public Matrix RenderProjection { get; private set; }

        // Secondary Render Target
        public static RenderTarget2D SecondaryTarget { get; private set; }
        
        // Mask Info
        private static Texture2D emptyPixelTxt = null;

        // Shader
        private Effect shaderEffect;
        /// <summary>
        /// Cached by UpdateActiveShader from the renderer's slowmo effect and written on every
        /// Render before the composite passes.
        /// </summary>
        private EffectParameter shaderIntensityParam;
        private EffectParameter shaderTimerParam;
        private EffectParameter shaderMaskStrengthParam;
        private EffectParameter shaderMaskInvertParam;
        private EffectParameter shaderMaskTextureParam;
        private EffectParameter shaderMaskPosParam;
        private EffectParameter shaderMaskSizeParam;
        private EffectParameter shaderColorIntensityParam;
        private EffectParameter shaderGlowIntensityParam;

        // FSM
        protected FSM fsm = new FSM();

        /// <summary>
        /// Constructor/Destructor
        /// </summary>
        public MenuBase(MenuButtons activeButtons, String background)
        {
            // Instance
            ContextManager context = ContextManager.Singleton;

            // An empty name skips loading, and RenderBelowMenu then draws no background.
            if (background != "")
            {
                backgroundTexture = context.LoadContent<Texture2D>(background, true);
            }
            if (emptyPixelTxt == null)
            {
                emptyPixelTxt = context.LoadContent<Texture2D>("Global\\transparentpixel", true);
            }

            // Instance
            buttonDisplay = new ButtonDisplay();
            buttonDisplay.ActiveButtons = activeButtons;

            RenderProjection = Matrix.Identity;
            // The secondary target is made at the current screen size, matching how Render draws
            // it. Render only creates it when it is still null.
            if (SecondaryTarget == null)
            {
                SecondaryTarget = new RenderTarget2D(Renderer.Singleton.GraphicsDevice, (int)Renderer.Singleton.ScreenSize.X, (int)Renderer.Singleton.ScreenSize.Y);
            }
        }

        /// <summary>
        /// Interface
        /// </summary>
        public override void Init()
        {
            base.Init();
            
            // With no players yet, the controller stays null and the button type keeps its default
            // until Tick assigns one.
            if (PlayerManager.Singleton.Players.Count > 0)
            {
                controller = (PlayerController)PlayerManager.Singleton.Players[0].Controller;
                buttonDisplay.ButtonType = controller.GetButtonType();
            }

            // The FSM and menu are initialised here, but their states and contents are ticked and
            // drawn only from Tick and Render.
            fsm.Init();

            if (menu != null)
            {
                menu.Init();
            }
            if (buttonDisplay != null)
            {
                // Fixed labels for the standard buttons; the Back button is labelled with the help
                // string.
                buttonDisplay.SetLocID(MenuButtons.Confirm, Data.LocID.mnuConfirm);
                buttonDisplay.SetLocID(MenuButtons.Cancel, Data.LocID.mnuBack);
                buttonDisplay.SetLocID(MenuButtons.Back, Data.LocID.mnuHelp);
            }

            // The parameters must be cached before the first Render, which sets them without
            // looking them up again.
            UpdateActiveShader();
            // Called last, so subclass states can rely on the controller, menu, button labels and
            // shader being set.
            AddStates();
        }
        public override void Reset()
        {
            base.Reset();
            if (menu != null)
            {
                menu.Reset();
            }

            // Clears per-visit state so a reused menu does not start shaken or with input
            // disabled.
            MenuShake = Vector2.Zero;
            DisableInput = false;
        }
        protected virtual void AddStates()
        {

        }
        public override void Uninit()
        {
            base.Uninit();
            
            // FSM first, then the menu, mirroring the order used in Init.
            fsm.Uninit();

            if (menu != null)
            {
                menu.Uninit();
            }
        }
        /// <summary>
        /// Gives precedence to a keyboard override registered for this controller and button;
        /// otherwise returns the value the caller already computed, so the controller query always
        /// runs before this method decides.
        /// </summary>
        private bool InputPressed(ButtonRender.BRButtons button, bool defaultCondition)
        {
            // If Renderer has an override for this button on this Controller, check against that
            ButtonRender buttonRender = Renderer.Singleton.ButtonRender;
            if (buttonRender.HasKeyboardOverride(controller, button))
            {
                return (buttonRender.IsKeyboardOverridePressed(controller, button));
            }
            return (defaultCondition);
        }
        /// <summary>
        /// Same as InputPressed but for the just-pressed edge, which the button chain in Tick uses
        /// so a held button fires its action once.
        /// </summary>
        private bool InputJustPressed(ButtonRender.BRButtons button, bool defaultCondition)
        {
            // If Renderer has an override for this button on this Controller, check against that
            ButtonRender buttonRender = Renderer.Singleton.ButtonRender;
            if (buttonRender.HasKeyboardOverride(controller, button))
            {
                return (buttonRender.IsKeyboardOverrideJustPressed(controller, button));
            }
            return (defaultCondition);
        }
        public override void Tick(float deltaTime)
        {
            // Call the Base Class
            base.Tick(deltaTime);
            // The FSM ticks before the button display and menu, so state changes this frame are
            // seen before input is handled.
            fsm.Tick(deltaTime);
            
            // Update Sub Objects
            buttonDisplay.Tick(deltaTime);
            if (menu != null)
            {
                // If we are disabling input, remove the controlling controller from the menu
                if (DisableInput && menu.Ctrl != null)
                {
                    menu.Ctrl = null;
                }
                else if (!DisableInput && menu.Ctrl != controller)
                {
                    menu.Ctrl = controller;
                }

                menu.Tick(deltaTime);
            }

            // Input
            if (controller != null && !DisableInput)
            {
                // If we have a mouse and didn't just click a menu button,
                //  treat a mouse release as an accept
                if (!Renderer.Singleton.HasNoMouse && buttonDisplay.JustClickedButton == MenuButtons.None && InputManager.Singleton.IsMouseLeftJustReleased())
                {
                    Accept(true);
                }

                // Handle Direction Input
                Vector2 direction = controller.GetMenuDirection(true);
                // Positive Y means up; vertical and horizontal are tested separately, so a
                // diagonal calls both a vertical and a horizontal hook.
                if (direction.Y > 0)
                {
                    PressedUp();
                }
                else if (direction.Y < 0)
                {
                    PressedDown();
                }

                // The button chain continues this if/else, so any horizontal input skips every
                // button that tick: holding left while pressing Confirm only calls PressedLeft.
                if (direction.X < 0)
                {
                    PressedLeft();
                }
                else if (direction.X > 0)
                {
                    PressedRight();
                }

                // Handle Buttons
                else if (buttonDisplay.JustClickedButton == MenuButtons.MenuActionX || InputJustPressed(ButtonRender.BRButtons.SECONDARY_ACTION, controller.PressedMenuActionX()))
                {
                    MenuActionX();
                }
                else if (buttonDisplay.JustClickedButton == MenuButtons.MenuActionY || InputJustPressed(ButtonRender.BRButtons.TERTIARY_ACTION, controller.PressedMenuActionY()))
                {
                    MenuActionY();
                }
                else if (buttonDisplay.JustClickedButton == MenuButtons.MenuActionLB || InputJustPressed(ButtonRender.BRButtons.TERTIARY_MINOR_ACTION, controller.Aim(false)))
                {
                    MenuActionLB();
                }
                else if (buttonDisplay.JustClickedButton == MenuButtons.MenuActionRB || InputJustPressed(ButtonRender.BRButtons.QUATERNARY_ACTION, controller.Dash()))
                {
                    MenuActionRB();
                }
                else if (buttonDisplay.JustClickedButton == MenuButtons.Confirm || InputJustPressed(ButtonRender.BRButtons.PRIMARY_ACTION, controller.Accept()))
                {
                    if (Accept(false))
                    {
                    }
                }
                else if (buttonDisplay.JustClickedButton == MenuButtons.Cancel || InputJustPressed(ButtonRender.BRButtons.SECONDARY_MINOR_ACTION, controller.Cancel()))
                {
                    if (Cancel())
                    {
                    }
                }
                else if (controller.FlipPageLeft(false))
                {
                    FlipPageLeft();
                }
                else if (controller.FlipPageRight(false))
                {
                    FlipPageRight();
                }
                else if (controller.ShowSubMenu())
                {
                    MenuActionBack();
                }
            }
            else
            {
                // If we don't have a controller, try to assign one!
                if (PlayerManager.Singleton.Players.Count > 0)
                {
                    controller = (PlayerController)PlayerManager.Singleton.Players[0].Controller;
                    buttonDisplay.ButtonType = controller.GetButtonType();
                }
            }
        }
        public void UpdateActiveShader()
        {
            Renderer renderer = Renderer.Singleton;

            // The menu composite always uses the renderer's slowmo effect; call this again if that
            // effect object changes so the cached parameters match it.
            shaderEffect = renderer.SlowmoEffect;

            // Any exception stops the lookups and is swallowed: fields assigned before the failing
            // name keep their new values and the rest keep their old ones.
            try
            {
                shaderIntensityParam = shaderEffect.Parameters["Intensity"];
                shaderTimerParam = shaderEffect.Parameters["Timer"];
                shaderMaskStrengthParam = shaderEffect.Parameters["MaskStrength"];
                shaderMaskInvertParam = shaderEffect.Parameters["MaskInvert"];
                shaderMaskTextureParam = shaderEffect.Parameters["MaskTexture"];
                shaderMaskPosParam = shaderEffect.Parameters["MaskPos"];
                shaderMaskSizeParam = shaderEffect.Parameters["MaskSize"];
                shaderColorIntensityParam = shaderEffect.Parameters["ColorIntensity"];
                shaderGlowIntensityParam = shaderEffect.Parameters["GlowIntensity"];
            }
            catch (Exception)
            {
            }
        }
        public override void Render()
        {
            // Get Renderer
            Renderer renderer = Renderer.Singleton;

            // End current spritebatch
            renderer.End();
            // Flashing is re-enabled on every frame, so a menu that disables it must do so again
            // after this point.
            renderer.ButtonRender.DisableButtonFlashing = false;

            // If the Shared RenderTarget has not been initialized, create it
            if (RenderTarget == null)
            {
                // Static and created once, at the screen size at that moment, and then shared by
                // every menu instance.
                RenderTarget = new RenderTarget2D(Renderer.Singleton.GraphicsDevice, (int)Renderer.Singleton.ScreenSize.X, (int)Renderer.Singleton.ScreenSize.Y);

                // If SecondaryTarget has not been initialized, do it here as well so we have no nulls
                if (SecondaryTarget == null)
                {
                    SecondaryTarget = new RenderTarget2D(Renderer.Singleton.GraphicsDevice, (int)Renderer.Singleton.ScreenSize.X, (int)Renderer.Singleton.ScreenSize.Y);
                }
            }

            // Create information for draw
            RenderViewport = new Viewport(0, 0, (int)Renderer.Singleton.ScreenSize.X, (int)Renderer.Singleton.ScreenSize.Y);
            // Top is 0 and bottom is the screen height, so y grows downward as in screen pixels.
            RenderProjection = Matrix.CreateOrthographicOffCenter(0, (int)Renderer.Singleton.ScreenSize.X,
                (int)Renderer.Singleton.ScreenSize.Y, 0, 0, 1);

            // Set the RenderTarget to our Shared RenderTarget
            renderer.SetRenderTarget(RenderTarget, RenderProjection);

            // Start with a non changed begin
            renderer.Begin(true, Vector2.Zero, SpriteSortMode.Deferred, RenderViewport, 1.0f);

            // Draw Base
            base.Render();

            // Check for Connection State of the Parameter Controller
            // This setup is for changing the controller type when the player returns
            //  to a Parameter Controller that was last disconnected without a switch
            if (controller != null)
            {
                // When the controller is gone, the first connected input among slots 0 to 3 picks
                // the displayed button style; if none is connected, input type 4's style is used.
                if (controller.Disconnected() == true)
                {
                    bool connected = false;
                    for (int i = 0; i < 4; i++)
                    {
                        if (InputManager.Singleton.IsDisconnected(i) == false)
                        {
                            renderer.ButtonRender.CurrentPadType = InputManager.Singleton.GetButtonType((ParisInputType)i);
                            connected = true;
                            break;
                        }
                    }

                    if (connected == false)
                    {
                        renderer.ButtonRender.CurrentPadType = InputManager.Singleton.GetButtonType((ParisInputType)4);
                    }
                }
                else
                {
                    renderer.ButtonRender.CurrentPadType = controller.GetButtonType();
                }
                
                if (buttonDisplay != null)
                {
                    // The start position is recomputed only when the style actually changes, not
                    // on every frame.
                    GamePadButtonType originalType = buttonDisplay.ButtonType;
                    buttonDisplay.ButtonType = renderer.ButtonRender.CurrentPadType;
                    if (buttonDisplay.ButtonType != originalType)
                    {
                        buttonDisplay.RefreshStartPos();
                    }
                }
            }
            // Else this is for handling the mouse click case so we don't get keyboard icons
            else
            {
                // With no controller, both the renderer and the button display show the Unknown
                // style.
                renderer.ButtonRender.CurrentPadType = GamePadButtonType.Unknown;
                if (buttonDisplay != null)
                {
                    buttonDisplay.ButtonType = GamePadButtonType.Unknown;
                }
            }

            // The RenderBelow is where the background is drawn
            RenderBelowMenu();
            // The background pass ends here so the next Begin can apply MenuShake to everything
            // drawn after it.
            renderer.End();
            
            // Start with shaking
            renderer.Begin(false, MenuShake, SpriteSortMode.Deferred, RenderViewport, 1.0f);

            // Render the Menu
            if (menu != null)
            {
                menu.Render();
            }

            // Render FSM states
            fsm.Render();

            // Render Above Menu
            RenderAboveMenu();

            // Render Button Display
            if (buttonDisplay != null)
            {
                buttonDisplay.Render();
            }
            RenderAboveButtonDisplay();

            // Final Rendering Pass - Render to Shared Target
            renderer.End(true);

            // Do Mask - Render Shared Target, then apply to secondary target
            renderer.SetRenderTarget(SecondaryTarget, RenderProjection);
            // This pass draws into SecondaryTarget with no offset; without an override of
            // RenderSecondaryView it draws nothing.
            renderer.Begin(true, Vector2.Zero, RenderViewport, 1.0f);

            // Render Secondary View
            RenderSecondaryView();

            // End Rendering
            renderer.End(true);

            // Do Masking and Effects on Shared Target
            Texture2D maskTexture = AlphaMaskTexture == null ? emptyPixelTxt : AlphaMaskTexture;

            // These effect parameters are zeroed before both composite passes, and only
            // GlowIntensity is set to zero again between them.
            shaderTimerParam.SetValue(0.0f);
            shaderIntensityParam.SetValue(0.0f);
            shaderColorIntensityParam.SetValue(0.0f);
            shaderGlowIntensityParam.SetValue(0.0f);

            // The mask is bound to texture slot 1, separate from the texture the sprite batch
            // draws.
            renderer.GraphicsDevice.Textures[1] = maskTexture;
            // Strength 1 only with a real mask; with the placeholder pixel it is 0.
            shaderMaskStrengthParam.SetValue(AlphaMaskTexture != null ? 1.0f : 0.0f);
            shaderMaskInvertParam.SetValue(AlphaMaskInvert ? 1.0f : 0.0f);
            // These values are set by name on every frame, and MaskPos and MaskSize are then
            // overwritten through the cached parameters just below.
            shaderEffect.Parameters["DiffuseColor"].SetValue(new Vector4(Color.White.ToVector3(), 1.0f));
            shaderEffect.Parameters["MaskPos"].SetValue(new Vector2(0, 0));
            shaderEffect.Parameters["MaskSize"].SetValue(new Vector2(0, 0));

            // Position and size are normalised to 0..1 by the mask's dimensions; a 128x64 region
            // on a 256x256 mask gives MaskSize (0.5, 0.25).
            shaderMaskPosParam.SetValue(new Vector2((float)AlphaMaskSampleRegion.X / (float)maskTexture.Width, (float)AlphaMaskSampleRegion.Y / (float)maskTexture.Height));
            shaderMaskSizeParam.SetValue(new Vector2((float)AlphaMaskSampleRegion.Width / (float)maskTexture.Width, (float)AlphaMaskSampleRegion.Height / (float)maskTexture.Height));

            renderer.Begin(true, Vector2.Zero, SpriteSortMode.Deferred, Renderer.INVALID_VIEWPORT, 1.0f, shaderEffect);
            // First composite: the shared target, stretched to the screen size, drawn with the
            // invert value as set.
            renderer.DrawTexture(RenderTarget, Vector2.Zero, Vector2.Zero, Vector2.Zero, new Vector2(Renderer.Singleton.ScreenSize.X, Renderer.Singleton.ScreenSize.Y), Color.White);
            renderer.End();

            // Render with alpha mask to the current target
            // Mask texture/strength are the same, only flip invert values
            shaderMaskInvertParam.SetValue(AlphaMaskInvert == false ? 1.0f : 0.0f);
            shaderGlowIntensityParam.SetValue(0.0f);

            renderer.Begin(false, Vector2.Zero, SpriteSortMode.Deferred, Renderer.INVALID_VIEWPORT, 1.0f, shaderEffect);
            renderer.DrawTexture(SecondaryTarget, Vector2.Zero, Vector2.Zero, Vector2.Zero, new Vector2(Renderer.Singleton.ScreenSize.X, Renderer.Singleton.ScreenSize.Y), Color.White);
            renderer.End();

            // Restart the normal spritebatch
            renderer.Begin(false, Vector2.Zero);
        }

        // Update Render States
        public virtual void RenderSecondaryView()
        {

        }
        /// <summary>
        /// Draws the background at the origin; overrides that replace this must draw their own
        /// background.
        /// </summary>
        public virtual void RenderBelowMenu()
        {
            if (backgroundTexture != null)
            {
                Renderer.Singleton.DrawTexture(backgroundTexture, Vector2.Zero, Vector2.Zero, Vector2.Zero,
                    Vector2.Zero, Color.White);
            }
        }
        public virtual void RenderAboveMenu()
        {

        }
        public virtual void RenderAboveButtonDisplay()
        {
            
        }

        // Input
        public virtual void PressedUp()
        {

        }
        public virtual void PressedDown()
        {

        }
        public virtual void PressedLeft()
        {

        }
        public virtual void PressedRight()
        {

        }

        // Buttons
        public virtual void MenuActionX()
        {

        }
        public virtual void MenuActionY()
        {

        }
        public virtual void MenuActionLB()
        {

        }
        public virtual void MenuActionRB()
        {

        }

        // Page Flips
        public virtual void FlipPageLeft()
        {

        }
        public virtual void FlipPageRight()
        {

        }

        // Category Input
        public virtual void SeekToCategory(int i)
        {

        }

        // Menu Overridable Actions
        public virtual void MenuActionBack()
        {

        }
        /// <summary>
        /// mouseClick is true only for the mouse-release path in Tick; the value returned is not
        /// used by Tick.
        /// </summary>
        public virtual bool Accept(bool mouseClick)
        {
            // Return true if the menu actually did something
            return (false);
        }
        /// <summary>
        /// The value returned is not used by Tick, so any effect of a cancel must happen inside the
        /// override.
        /// </summary>
        public virtual bool Cancel()
        {
            // Return true if the menu actually did something
            return (false);
        }
    }
}
