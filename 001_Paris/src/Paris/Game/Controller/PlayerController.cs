/*
 * Translates raw gamepad, keyboard and mouse state from InputManager.Singleton into the game's
 * actions, menu directions and analog aim values, choosing a path by the input type stored through
 * SetController. Keyboard bindings are read through Config, which uses the active keyboard
 * configuration when it is an MKKeyboardConfig and a static default instance otherwise. Tick is
 * expected once per frame: it advances a small horizontal double-tap state machine from
 * GetDirection. DidTributeCode is polled separately and walks a twelve-step button sequence held
 * in per-instance state. The static SuspendKeyboardController flag is shared by every instance and
 * silences most keyboard-bound actions, while gamepad paths ignore it.
 */
using System;
using System.IO;

using Paris;
using Paris.System;
using Paris.System.Input;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

using NLog;

namespace Paris.Game.Controller
{
    public class PlayerController : MainController
    {
        /// <summary>
        /// Twelve-entry gamepad sequence checked one button per press by DidTributeCode; the
        /// keyboard equivalents for each index come from GetCurrentKeyboardKeyForTributeCode, so
        /// the two must stay in step if this array changes.
        /// </summary>
        public static readonly Buttons[] TRIBUTE_CODE = new Buttons[]
        {
            Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadUp, Buttons.DPadDown, Buttons.Y, Buttons.A
        };

        #region MK Keyboard Config
        /// <summary>
        /// Extends the base keyboard configuration with action bindings; directional bindings such
        /// as DpadUp or LeftThumbDown live in the base class and are only forwarded here.
        /// </summary>
        public class MKKeyboardConfig : KeyboardConfig
        {
            public Keys Confirm { get; set; }
            public Keys Cancel { get; set; }
            public Keys Jump { get; set; }
            public Keys UseItem { get; set; }
            public Keys Slowdown { get; set; }
            public Keys Evade { get; set; }
            public Keys AimLock { get; set; }
            public Keys StartMenu { get; set; }
            public Keys SubMenu { get; set; }
            public Keys Interact { get; set; }
            public Keys MenuActionX { get; set; }
            public Keys MenuActionY { get; set; }
            public Keys FlipPageLeft { get; set; }
            public Keys FlipPageRight { get; set; }

            public MKKeyboardConfig()
            {
            }
            
            /// <summary>
            /// Base defaults are applied first, so the assignments below override any overlap with
            /// base-managed keys.
            /// </summary>
            public override void Reset()
            {
                base.Reset();
                
                // Some defaults share a key: Enter is both Confirm and SubMenu, Escape both Cancel
                // and StartMenu, Q both UseItem and FlipPageLeft, E both Interact and
                // FlipPageRight, so one press can satisfy more than one action query in the same
                // frame.
                Confirm = Keys.Enter;          
                Cancel = Keys.Escape;           
                Jump = Keys.Space;
                UseItem = Keys.Q;         
                Slowdown = Keys.LeftShift;          
                Evade = Keys.Tab;          
                StartMenu = Keys.Escape;         
                SubMenu = Keys.Enter;         
                Interact = Keys.E;         
                MenuActionX = Keys.X;
                MenuActionY = Keys.Z;
                
                FlipPageLeft = Keys.Q;
                FlipPageRight = Keys.E;
                AimLock = Keys.G;
            }

            /// <summary>
            /// The base call stores the binding first; the switch then mirrors it into the matching
            /// property, so GetConfigKey and the direct property reads used by PlayerController
            /// agree. Unknown codes only reach the base.
            /// </summary>
            public override void SetConfigKey(int gameKey, Keys key)
            {
                base.SetConfigKey(gameKey, key);
                
                switch(gameKey)
                {
                    // Directional keys have no property here; their binding is kept only by the
                    // base call above.
                    case GameKeys.UP: break;
                    case GameKeys.DOWN: break;
                    case GameKeys.LEFT: break;
                    case GameKeys.RIGHT: break;
                    case GameKeys.ACCEPT: this.Confirm = key; break;
                    case GameKeys.CANCEL: this.Cancel = key; break;
                    case GameKeys.JUMP: this.Jump = key; break;
                    case GameKeys.USEITEM: this.UseItem = key; break;
                    case GameKeys.VDASH: this.Slowdown = key; break;
                    case GameKeys.DASH: this.Evade = key; break;
                    case GameKeys.AIM: this.AimLock = key; break;
                    case GameKeys.START: this.StartMenu = key; break;
                    case GameKeys.SHOWSUBMENU: this.SubMenu = key; break;
                    case GameKeys.EXTRA: this.Interact = key; break;
                    case GameKeys.MENUACTION_X: this.MenuActionX = key; break;
                    case GameKeys.MENUACTION_Y: this.MenuActionY = key; break;
                    case GameKeys.FLIP_PAGE_LEFT: this.FlipPageLeft = key; break;
                    case GameKeys.FLIP_PAGE_RIGHT: this.FlipPageRight = key; break;
                }
            }

            /// <summary>
            /// For directions and for any code not listed, the base class value is returned; every
            /// listed action code returns its property, ignoring the base result.
            /// </summary>
            public override Keys GetConfigKey(int gameKey)
            {
                Keys key = base.GetConfigKey(gameKey);

                switch (gameKey)
                {
                    case GameKeys.UP: return key;
                    case GameKeys.DOWN: return key;
                    case GameKeys.LEFT: return key;
                    case GameKeys.RIGHT: return key;
                    case GameKeys.ACCEPT: return this.Confirm;
                    case GameKeys.CANCEL: return this.Cancel;
                    case GameKeys.JUMP: return this.Jump;
                    case GameKeys.USEITEM: return this.UseItem;
                    case GameKeys.VDASH: return this.Slowdown;
                    case GameKeys.DASH: return this.Evade;
                    case GameKeys.AIM: return this.AimLock;
                    case GameKeys.START: return this.StartMenu;
                    case GameKeys.SHOWSUBMENU: return this.SubMenu;
                    case GameKeys.EXTRA: return this.Interact;
                    case GameKeys.MENUACTION_X: return this.MenuActionX;
                    case GameKeys.MENUACTION_Y: return this.MenuActionY;
                    case GameKeys.FLIP_PAGE_LEFT: return this.FlipPageLeft;
                    case GameKeys.FLIP_PAGE_RIGHT: return this.FlipPageRight;
                    default: return key;
                }
            }
        }
        #endregion

        public enum QuickItemMapping { Off = 0, DPad = 1, Thumbstick = 2 };
        
        /// <summary>
        /// Number of entries in PLAYERCONTROLLER_SPEED, so a valid level index runs from 0 to 2.
        /// </summary>
        public const int PLAYERCONTROLLER_SPEED_LEVELS = 3;

        private static Logger log = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// One speed per level, indexed 0 to PLAYERCONTROLLER_SPEED_LEVELS - 1.
        /// </summary>
        private static readonly float[] PLAYERCONTROLLER_SPEED =
        {60.0f, 80.0f, 100.0f};

        /// <summary>
        /// Static, so suspending affects every PlayerController at once; Aim, Accept's fixed Enter
        /// key and Cancel's fixed Escape key still respond while it is set.
        /// </summary>
        public static bool SuspendKeyboardController { get; set; }
        
        private static readonly MKKeyboardConfig DEFAULT_KEYCONFIG = new MKKeyboardConfig();

        /// <summary>
        /// Falls back to DEFAULT_KEYCONFIG when no keyboard configuration is active or it is a
        /// different KeyboardConfig type, so callers never get null here.
        /// </summary>
        public static MKKeyboardConfig Config
        {
            get
            {
                MKKeyboardConfig result = InputManager.KeyboardCfg as MKKeyboardConfig;
                if (result == null)
                    return DEFAULT_KEYCONFIG;
                else
                    return result;
            }
        }

        #region Fields

        /// <summary>
        /// Shared by all instances; the constructor writes element 0, so any array assigned through
        /// AllowDoubleTapToRoll needs at least one element.
        /// </summary>
        private static bool[] allowDoubleTapToRoll = { false };

        /// <summary>
        /// Starts at 999 seconds and grows by deltaTime on every Tick.
        /// </summary>
        private float mouseAnalogIdleDuration = 999.0f;
        /// <summary>
        /// Accumulated mouse-driven stick position, kept between GetSmoothDirection calls and
        /// clamped to -1..1 on each axis.
        /// </summary>
        private Vector2 mouseAnalogPosition = Vector2.Zero;
        private Vector2 lastMouseAnalogPosition = Vector2.Zero;
        
        private ParisInputType controllerType;
        /// <summary>
        /// Cached from GetPlayerIndex in SetController; gamepad queries use it, so SetController
        /// must run before any of them.
        /// </summary>
        private int controllerIndex;

        /// <summary>
        /// Direction of the first tap in the current double-tap attempt: true for right, false for
        /// left.
        /// </summary>
        private bool doubleTapRight = false;
        /// <summary>
        /// Double-tap stage used by Tick: 0 idle, 1 first tap held, 2 released and waiting for the
        /// second tap.
        /// </summary>
        private int dirDoubleTapStep = 0;
        /// <summary>
        /// Seconds left in the current double-tap stage; when it runs out Tick returns the machine
        /// to stage 0.
        /// </summary>
        private float doubleTapTimer = 0f;
        private const float DOUBLETAP_TIME = 0.10f;

        /// <summary>
        /// Index into TRIBUTE_CODE of the next expected press, from 0 to 11.
        /// </summary>
        private int tributeCodeStep = 0;

        private bool initialized;

        #endregion

        #region Constructors

        public PlayerController()
            : base()
        {
            // initialized is an instance field that starts false, so this block runs on every
            // construction and clears the shared allowDoubleTapToRoll entry for all controllers.
            if (!this.initialized)
            {
                for (int i = 0; i < 1; i++)
                {
                    allowDoubleTapToRoll[i] = false;
                }
                this.initialized = true;
            }

            // Creating any controller also lifts a keyboard suspension set earlier, since the flag
            // is static.
            PlayerController.SuspendKeyboardController = false;

            return;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Exposes the static array by reference; writes through it or replacing it affect every
        /// instance.
        /// </summary>
        public static bool[] AllowDoubleTapToRoll
        {
            get { return PlayerController.allowDoubleTapToRoll; }
            set { PlayerController.allowDoubleTapToRoll = value; }
        }

        #endregion 
        
        #region PlayerController Implementation

        #region Tick Processing

        public override ParisInputType GetControllerType()
        {
            return this.controllerType;
        }

        public override GamePadButtonType GetButtonType()
        {
            return InputManager.Singleton.GetButtonType(this.controllerType);
        }

        /// <summary>
        /// Base data is written first and the direction last; when shouldZeroOut is set a zero
        /// direction is still written, so the packet layout is the same either way.
        /// </summary>
        public override void WritePacket(BinaryWriter packetWriter, bool shouldZeroOut)
        {
            base.WritePacket(packetWriter, shouldZeroOut);
            Vector2 dir = Vector2.Zero;
            if (!shouldZeroOut)
            {
                dir = this.GetDirection(false);
            }

            packetWriter.Write(DirToByte(dir));
        }

        /// <summary>
        /// Only the four gamepad types can report a disconnect; keyboard and mouse types always
        /// return false.
        /// </summary>
        public override bool Disconnected()
        {
            switch (this.controllerType)
            {
                case ParisInputType.PlayerOne:
                case ParisInputType.PlayerTwo:
                case ParisInputType.PlayerThree:
                case ParisInputType.PlayerFour:
                    return InputManager.Singleton.IsDisconnected(this.controllerIndex);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The cast works by numeric value, so it maps correctly only while PlayerOne..PlayerFour
        /// share their numbers with PlayerIndex.One..Four; other types use the base result.
        /// </summary>
        public override PlayerIndex GetPlayerIndex()
        {
            if (this.controllerType >= ParisInputType.PlayerOne &&
                this.controllerType <= ParisInputType.PlayerFour)
            {
                return (PlayerIndex)this.controllerType;
            }

            return base.GetPlayerIndex();
        }

        /// <summary>
        /// Stores the type and then caches its player index, in that order, because GetPlayerIndex
        /// reads controllerType.
        /// </summary>
        public override void SetController(ParisInputType controllerType)
        {
            this.controllerType = controllerType;
            this.controllerIndex = (int)this.GetPlayerIndex();
        }

        /// <summary>
        /// Gives a unit step per axis for menus, Y up positive; justPressed picks edge detection,
        /// otherwise held keys count.
        /// </summary>
        public override Vector2 GetMenuDirection(bool justPressed)
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                Vector2 returnDir = Vector2.Zero;

                if (justPressed)
                {
                    // The else-if chains give Up priority over Down and Left over Right when both
                    // are bound keys held at once; D-pad and left-thumb keys are accepted
                    // interchangeably.
                    if (InputManager.Singleton.IsKeyJustPressed(Config.DpadUp) ||
                        InputManager.Singleton.IsKeyJustPressed(Config.LeftThumbUp))
                    {
                        returnDir.Y = 1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.DpadDown) ||
                        InputManager.Singleton.IsKeyJustPressed(Config.LeftThumbDown))
                    {
                        returnDir.Y = -1.0f; 
                    }

                    if (InputManager.Singleton.IsKeyJustPressed(Config.DpadLeft) ||
                        InputManager.Singleton.IsKeyJustPressed(Config.LeftThumbLeft))
                    {
                        returnDir.X = -1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.DpadRight) ||
                        InputManager.Singleton.IsKeyJustPressed(Config.LeftThumbRight))
                    {
                        returnDir.X = 1.0f; 
                    }
                }
                else
                {
                    if (InputManager.Singleton.IsKeyPressed(Config.DpadUp) ||
                        InputManager.Singleton.IsKeyPressed(Config.LeftThumbUp))
                    {
                        returnDir.Y = 1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyPressed(Config.DpadDown) ||
                        InputManager.Singleton.IsKeyPressed(Config.LeftThumbDown))
                    {
                        returnDir.Y = -1.0f; 
                    }

                    if (InputManager.Singleton.IsKeyPressed(Config.DpadLeft) ||
                        InputManager.Singleton.IsKeyPressed(Config.LeftThumbLeft))
                    {
                        returnDir.X = -1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyPressed(Config.DpadRight) ||
                        InputManager.Singleton.IsKeyPressed(Config.LeftThumbRight))
                    {
                        returnDir.X = 1.0f; 
                    }
                }
                return returnDir;
            }

            // Gamepads and the plain Keyboard type use InputManager's own direction handling
            // instead of the Config bindings above.
            return justPressed ? InputManager.Singleton.GetDirectionJustPressed(this.controllerType) : InputManager.Singleton.GetDirection(this.controllerType, false);
        }

        /// <summary>
        /// Returns a digital direction of -1, 0 or 1 per axis for gamepads; for keyboard types it
        /// can instead return raw mouse movement when shouldGetMouseDelta is set and no key
        /// direction is active.
        /// </summary>
        public override Vector2 GetDirection(bool shouldGetMouseDelta)
        {
            Vector2 returnDir = Vector2.Zero;
            float multiplier = 1.0f;

            if (this.controllerType >= ParisInputType.PlayerOne &&
                this.controllerType <= ParisInputType.PlayerFour)
            {
                Vector2 dir = InputManager.Singleton.GetThumbsticks(this.controllerIndex).Left;
                
                // Each axis is snapped on its own with a 0.5 threshold, so a stick at (0.7, -0.3)
                // gives (1, 0) and (-0.5, 0.9) gives (-1, 1).
                if ((float)Math.Abs(dir.X) >= 0.5f)
                {
                    returnDir.X = 1.0f * Math.Sign(dir.X);
                }
                
                if ((float)Math.Abs(dir.Y) >= 0.5f)
                {
                    returnDir.Y = 1.0f * Math.Sign(dir.Y);
                }
            }
            else //Keyboard/Mouse
            {
                // Every non-gamepad type, including the mouse types, takes its direction from
                // InputManager here.
                returnDir = InputManager.Singleton.GetDirection(this.controllerType, true);
            }

            if (shouldGetMouseDelta)
            {
                if (this.controllerType == ParisInputType.Mouse_Keyboard ||
                    this.controllerType == ParisInputType.Keyboard)
                {
                    // Keys win over the mouse: mouse movement is used only when no directional key
                    // is active this frame.
                    if (returnDir == Vector2.Zero)
                    {
                        returnDir = InputManager.Singleton.GetMouseDeltaPosition((int)this.controllerType);
                        // Screen Y grows downward, so it is negated to match the Y-up convention
                        // used by the rest of this class.
                        returnDir.Y = -returnDir.Y;
                    }
                }
            }

            // multiplier is 1, so the result equals returnDir.
            return returnDir * multiplier;
        }

        /// <summary>
        /// Analog counterpart of GetDirection: gamepads keep the raw stick value, keyboard types
        /// turn mouse motion into a persistent virtual stick, and any other type gets zero.
        /// </summary>
        public override Vector2 GetSmoothDirection()
        {
            Vector2 returnDir = Vector2.Zero;

            if (this.controllerType >= ParisInputType.PlayerOne &&
                this.controllerType <= ParisInputType.PlayerFour)
            {
                Vector2 dir = InputManager.Singleton.GetThumbsticks(this.controllerIndex).Left;

                // A dead zone on the vector length rather than per axis: (0.3, 0.3) has length
                // about 0.42 and yields zero, while (0.4, 0.4) at about 0.57 passes through
                // unchanged.
                if (dir.Length() >= 0.5f)
                {
                    returnDir.X = dir.X;
                    returnDir.Y = dir.Y;
                }
            }

            if (this.controllerType == ParisInputType.Mouse_Keyboard ||
                this.controllerType == ParisInputType.Keyboard)
            {
                // Mouse delta is negated in Y so that moving the mouse up pushes the virtual stick
                // up.
                Vector2 mouseDelta = InputManager.Singleton.GetMouseDeltaPosition((int)this.controllerType);
                mouseDelta.Y = -mouseDelta.Y;
                // Each pixel of movement adds 0.025, so 20 pixels to the right moves X by 0.5 and
                // 40 pixels reaches the 1.0 clamp; the position stays where it is until the mouse
                // moves back.
                this.mouseAnalogPosition += mouseDelta * 0.025f;
                this.mouseAnalogPosition.X = ParisMath.Clamp(this.mouseAnalogPosition.X, -1.0f, 1.0f);
                this.mouseAnalogPosition.Y = ParisMath.Clamp(this.mouseAnalogPosition.Y, -1.0f, 1.0f);

                return this.mouseAnalogPosition;
            }

            return returnDir;
        }

        /// <summary>
        /// Quick-item selection uses the D-pad on gamepads and the right-thumb key bindings for
        /// Mouse_Keyboard; the plain Keyboard type and any other type always get zero. Left beats
        /// Right and Up beats Down when both are active.
        /// </summary>
        public override Vector2 GetQuickItemDirection(bool justPressed)
        {
            Vector2 dir = Vector2.Zero;

            if (this.controllerType >= ParisInputType.PlayerOne &&
    this.controllerType <= ParisInputType.PlayerFour)
            {
                if (justPressed)
                {
                    if (InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.DPadLeft))
                    {
                        dir.X = -1.0f;
                    }
                    else if (InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.DPadRight))
                    {
                        dir.X = 1.0f;
                    }

                    if (InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.DPadUp))
                    {
                        dir.Y = 1.0f;
                    }
                    else if (InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.DPadDown))
                    {
                        dir.Y = -1.0f;
                    }
                }
                else
                {
                    if (InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.DPadLeft))
                    {
                        dir.X = -1.0f;
                    }
                    else if (InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.DPadRight))
                    {
                        dir.X = 1.0f;
                    }

                    if (InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.DPadUp))
                    {
                        dir.Y = 1.0f;
                    }
                    else if (InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.DPadDown))
                    {
                        dir.Y = -1.0f;
                    }
                }
            }
            else if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (justPressed)
                {
                    if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbLeft))
                    {
                        dir.X = -1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbRight))
                    {
                        dir.X = 1.0f;
                    }

                    if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbUp))
                    {
                        dir.Y = 1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbDown))
                    {
                        dir.Y = -1.0f;
                    }
                }
                else
                {
                    if (InputManager.Singleton.IsKeyPressed(Config.RightThumbLeft))
                    {
                        dir.X = -1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyPressed(Config.RightThumbRight))
                    {
                        dir.X = 1.0f;
                    }

                    if (InputManager.Singleton.IsKeyPressed(Config.RightThumbUp))
                    {
                        dir.Y = 1.0f;
                    }
                    else if (InputManager.Singleton.IsKeyPressed(Config.RightThumbDown))
                    {
                        dir.Y = -1.0f;
                    }
                }
            }

            return dir;
        }

        public override Vector2 GetRightDirection()
        {
            // Right-stick handling for every type is left to InputManager.
            return InputManager.Singleton.GetDirectionRightThumb(this.controllerType);
        }

        public override Vector2 GetMouseDelta()
        {
            // The mouse delta is looked up by the numeric value of controllerType, not by
            // controllerIndex.
            return InputManager.Singleton.GetMouseDeltaPosition((int)this.controllerType);
        }

        /// <summary>
        /// Must run once per frame before the double-tap state is read; the timer is counted down
        /// before the stage switch, so an expiry this frame resets the stage before new input is
        /// examined.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            this.mouseAnalogIdleDuration += deltaTime;

            // The snapped direction is used, so only stick tilts of at least 0.5, or key or mouse
            // input, count as taps.
            Vector2 dir = this.GetDirection(false);

            // With a 0.10 s window and 16 ms frames, the timer set on one tick reaches zero on
            // about the seventh following tick, returning the machine to stage 0.
            if (this.doubleTapTimer > 0f)
            {
                this.doubleTapTimer -= deltaTime;

                if (this.doubleTapTimer <= 0f)
                {
                    this.dirDoubleTapStep = 0;
                    this.doubleTapTimer = 0f;
                }
            }

            switch (this.dirDoubleTapStep)
            {
                // Any horizontal input starts an attempt and remembers its side.
                case 0:
                    if (dir.X != 0.0f)
                    {
                        this.doubleTapRight = dir.X > 0;
                        this.doubleTapTimer = DOUBLETAP_TIME;
                        this.dirDoubleTapStep++;
                    }
                    break;
                // Releasing within the window moves on and restarts the timer for the second tap;
                // holding past the window lets the timer expire, and stage 0 then starts over from
                // the still-held input.
                case 1:
                    if (dir.X == 0.0f)
                    {
                        this.doubleTapTimer = DOUBLETAP_TIME;
                        this.dirDoubleTapStep++;
                    }
                    break;
                // A second tap on the same side within the window completes the pattern and
                // returns to stage 0; a tap on the other side leaves the stage unchanged until the
                // timer runs out.
                case 2:
                    if (dir.X != 0.0f && this.doubleTapRight == (dir.X > 0))
                    {
                        this.dirDoubleTapStep = 0;
                        this.doubleTapTimer = 0f;
                    }
                    break;
            }
        }

        #endregion

        #region Input Handling

        //Menu
        public override bool FlipPageLeft(bool hold)
        {
            // Keyboard uses its own page keys; every non-keyboard type, Keyboard included, reads
            // the left trigger of controllerIndex, which Slowdown also uses.
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                {
                    return hold ? InputManager.Singleton.IsKeyPressed(Config.FlipPageLeft) : InputManager.Singleton.IsKeyJustPressed(Config.FlipPageLeft);
                }
            }
            else
            {
                return hold ? InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.LeftTrigger) : InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.LeftTrigger);
            }
            
            return false;
        }

        public override bool FlipPageRight(bool hold)
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                {
                    return hold ? InputManager.Singleton.IsKeyPressed(Config.FlipPageRight) : InputManager.Singleton.IsKeyJustPressed(Config.FlipPageRight);
                }
            }
            else
            {
                // Right trigger is shared with Hookshot on gamepads.
                return hold ? InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.RightTrigger) : InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.RightTrigger);
            }

            return false;
        }

        /// <summary>
        /// Edge-triggered jump; on keyboard the up-direction key also jumps, in addition to the
        /// Jump binding.
        /// </summary>
        public override bool Jump()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                {
                    return InputManager.Singleton.IsKeyJustPressed(Config.Jump) ||
                        InputManager.Singleton.IsKeyJustPressed(Config.LeftThumbUp);
                }
            }
            else
            {
                // Jump uses a press edge while PowerJump reads the same button as held.
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.A);
            }
            return false;
        }

        /// <summary>
        /// Help, Overwrite and Abandon share one binding per device, so a single press can satisfy
        /// all three queries in the same frame.
        /// </summary>
        public override bool Help()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuActionY);
            }
            else
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.Y);

            return false;
        }

        /// <summary>
        /// Unlike Help and Abandon, the gamepad path here is true for as long as Y is held, while
        /// the keyboard path still needs a fresh press.
        /// </summary>
        public override bool Overwrite()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuActionY);
            }
            else
                return InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.Y);

            return false;
        }

        public override bool Abandon()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuActionY);
            }
            else
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.Y);

            return false;
        }

        /// <summary>
        /// Held version of Jump, reading the same bindings every frame they stay down.
        /// </summary>
        public override bool PowerJump()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                {
                    return InputManager.Singleton.IsKeyPressed(Config.Jump) ||
                        InputManager.Singleton.IsKeyPressed(Config.LeftThumbUp);
                }
            }
            else
            {
                return InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.A);
            }
            return false;
        }

        /// <summary>
        /// Keyboard reports the evade key while held, but the gamepad reports only the frame the
        /// right shoulder goes down.
        /// </summary>
        public override bool Dash()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyPressed(Config.Evade);
            }
            else
            {
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.RightShoulder);
            }
            return false;
        }

        /// <summary>
        /// Gamepad slowdown is the held left trigger, the same input FlipPageLeft reads.
        /// </summary>
        public override bool Slowdown()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyPressed(Config.Slowdown);
            }
            else
            {
                return InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.LeftTrigger);
            }
            return false;
        }

        /// <summary>
        /// The keyboard path does not check SuspendKeyboardController, so aim-lock keeps working
        /// while keyboard control is suspended.
        /// </summary>
        public override bool Aim(bool hold)
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                return hold ? InputManager.Singleton.IsKeyPressed(Config.AimLock) : InputManager.Singleton.IsKeyJustPressed(Config.AimLock);
            }
            else
            {
                return hold ? InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.LeftShoulder) : InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.LeftShoulder);
            }
        }

        /// <summary>
        /// Only keyboard input can drop; it reuses the down-direction key, and gamepads always get
        /// false.
        /// </summary>
        public override bool Drop(bool hold)
        {
            if ((controllerType == ParisInputType.Mouse_Keyboard) && !SuspendKeyboardController)
            {
                return hold ? InputManager.Singleton.IsKeyPressed(Config.LeftThumbDown) : InputManager.Singleton.IsKeyJustPressed(Config.LeftThumbDown);
            }

            return false;
        }

        /// <summary>
        /// The keyboard Interact binding and gamepad B; with default bindings the same E key is
        /// also FlipPageRight.
        /// </summary>
        public override bool BuyOrLaunch()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.Interact);
            }
            else
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.B);
            return false;
        }

        /// <summary>
        /// Keyboard shoots with the left mouse button, gamepads with X; hold picks held state over
        /// a fresh press.
        /// </summary>
        public override bool Shoot(bool hold)
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                {
                    return hold ? InputManager.Singleton.IsMouseLeftClicked() : InputManager.Singleton.IsMouseLeftJustClicked();
                }
            }
            else
            {
                return hold ? InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.X) : InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.X);
            }
            return false;
        }
        /// <summary>
        /// Right mouse button on keyboard, right trigger on gamepads, the trigger FlipPageRight
        /// also reads.
        /// </summary>
        public override bool Hookshot(bool hold)
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                {
                    return hold ? InputManager.Singleton.IsMouseRightClicked() : InputManager.Singleton.IsMouseRightJustClicked();
                }
            }
            else
            {
                return hold ? InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.RightTrigger) : InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.RightTrigger);
            }
            return false;
        }
        /// <summary>
        /// Gamepad Y here is the same button Help, Overwrite and Abandon read.
        /// </summary>
        public override bool UseItem(bool hold)
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                {
                    return hold ? InputManager.Singleton.IsKeyPressed(Config.UseItem) : InputManager.Singleton.IsKeyJustPressed(Config.UseItem);
                }
            }
            else
            {
                return hold ? InputManager.Singleton.IsButtonPressed(this.controllerIndex, Buttons.Y) : InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.Y);
            }
            return false;
        }

        /// <summary>
        /// Fires on release of the left button; the plain Keyboard type reads it too and ignores
        /// SuspendKeyboardController, while gamepads always get false.
        /// </summary>
        public override bool MouseAccept()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsMouseLeftJustReleased();
            }
            else if (this.controllerType == ParisInputType.Keyboard)
                return InputManager.Singleton.IsMouseLeftJustReleased();

            return false;
        }

        public override bool Accept()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                // Enter is accepted even when suspended or when Confirm has been rebound, so the
                // keyboard can always confirm.
                return (!PlayerController.SuspendKeyboardController && InputManager.Singleton.IsKeyJustPressed(Config.Confirm)) || InputManager.Singleton.IsKeyJustPressed(Keys.Enter);
            }
            else
            {
                // SwapAcceptCancel exchanges A and B for both Accept and Cancel, so exactly one of
                // the two buttons maps to each.
                if (InputManager.Singleton.SwapAcceptCancel)
                    return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.B);
                else
                    return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.A);
            }
        }

        public override bool Cancel()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                // Escape always cancels on keyboard, regardless of suspension or the Cancel
                // binding.
                return (!PlayerController.SuspendKeyboardController && InputManager.Singleton.IsKeyJustPressed(Config.Cancel)) || InputManager.Singleton.IsKeyJustPressed(Keys.Escape);
            }
            else
            {
                if (InputManager.Singleton.SwapAcceptCancel)
                    return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.A);
                else
                    return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.B);
            }
        }

        /// <summary>
        /// Same bindings as PressedMenuActionX; only the Mouse_Keyboard and gamepad types can
        /// return true.
        /// </summary>
        public bool PressedFilter()
        {
            if (controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuActionX);
            }
            else if (this.controllerType >= ParisInputType.PlayerOne &&
                this.controllerType <= ParisInputType.PlayerFour)
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.X);

            return false;
        }

        public override bool PressedMenuActionX()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuActionX);
            }
            else if (this.controllerType >= ParisInputType.PlayerOne &&
                this.controllerType <= ParisInputType.PlayerFour)
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.X);

            return false;
        }

        public override bool PressedMenuActionY()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuActionY);
            }
            else if (this.controllerType >= ParisInputType.PlayerOne &&
                this.controllerType <= ParisInputType.PlayerFour)
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.Y);

            return false;
        }
        /// <summary>
        /// Suspension only blocks Mouse_Keyboard; every type then uses InputManager's just-pressed
        /// direction, where negative Y means down.
        /// </summary>
        public override bool JustPressedDown()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (PlayerController.SuspendKeyboardController)
                    return false;
            }

            Vector2 dirJustPressed = InputManager.Singleton.GetDirectionJustPressed(this.controllerType);
            return dirJustPressed.Y < 0f;
        }
        public override bool JustPressedUp()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (PlayerController.SuspendKeyboardController)
                    return false;
            }

            Vector2 dirJustPressed = InputManager.Singleton.GetDirectionJustPressed(this.controllerType);
            return dirJustPressed.Y > 0f;
        }
        public override bool JustPressedLeft()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (PlayerController.SuspendKeyboardController)
                    return false;
            }

            Vector2 dirJustPressed = InputManager.Singleton.GetDirectionJustPressed(this.controllerType);
            return dirJustPressed.X < 0f;
        }
        public override bool JustPressedRight()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (PlayerController.SuspendKeyboardController)
                    return false;
            }

            Vector2 dirJustPressed = InputManager.Singleton.GetDirectionJustPressed(this.controllerType);
            return dirJustPressed.X > 0f;
        }
        /// <summary>
        /// Reads the base configuration's Start key, which is separate from the StartMenu binding
        /// used by Pause.
        /// </summary>
        public override bool PressedStart()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.Start);
            }
            else
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.Start);

            return false;
        }
        /// <summary>
        /// Keyboard pauses on StartMenu, which defaults to Escape, the same key Cancel always
        /// accepts.
        /// </summary>
        public override bool Pause()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.StartMenu);
            }
            else
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.Start);

            return false;
        }

        public override bool ShowSubMenu()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (!PlayerController.SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.SubMenu);
            }
            else
                return InputManager.Singleton.IsButtonJustPressed(this.controllerIndex, Buttons.Back);

            return false;
        }

        /// <summary>
        /// On keyboard, StartMenu is tried first and PressedStart then checks the base Start key;
        /// gamepads go straight to PressedStart and the Start button.
        /// </summary>
        public bool PressedPause()
        {
            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                if (SuspendKeyboardController)
                    return false;

                if (InputManager.Singleton.IsKeyJustPressed(Config.StartMenu))
                    return true;
            }

            return this.PressedStart();
        }

        #endregion

        #region Tribute Code!

        /// <summary>
        /// Keyboard equivalents follow DEFAULT_KEYCONFIG rather than the player's Config, so
        /// remapping keys does not change the keyboard sequence; Y maps to the UseItem key and A to
        /// the Jump key. Steps outside 0..11 give Keys.None.
        /// </summary>
        private Keys GetCurrentKeyboardKeyForTributeCode()
        {
            switch (this.tributeCodeStep)
            {
                // Left left left, right right right
                case 0: case 1: case 2:
                    return PlayerController.DEFAULT_KEYCONFIG.DpadLeft;
                case 3: case 4: case 5:
                    return PlayerController.DEFAULT_KEYCONFIG.DpadRight;
                // Up down up down, Y A
                case 6: case 8:
                    return PlayerController.DEFAULT_KEYCONFIG.DpadUp;
                case 7: case 9:
                    return PlayerController.DEFAULT_KEYCONFIG.DpadDown;
                case 10:
                    return PlayerController.DEFAULT_KEYCONFIG.UseItem;
                case 11:
                    return PlayerController.DEFAULT_KEYCONFIG.Jump;
            }

            return Keys.None;
        }

        /// <summary>
        /// Returns the sequence to its first step.
        /// </summary>
        public void ResetTributeCode()
        {
            this.tributeCodeStep = 0;
        }

        /// <summary>
        /// Poll once per frame: each press either advances one step or resets, and the method
        /// returns true only on the frame the twelfth matching press lands, resetting for the next
        /// attempt.
        /// </summary>
        public bool DidTributeCode()
        {
            bool resetCode = false;
            bool matched = false;

            if (this.controllerType == ParisInputType.Mouse_Keyboard)
            {
                // Only one just-pressed key is considered per frame, and frames with no press
                // leave the step unchanged.
                Keys pressedKey = InputManager.Singleton.KeyboardJustPressedKey();
                if (pressedKey != Keys.None)
                {
                    resetCode = true;

                    Keys currentKeyToCheck = this.GetCurrentKeyboardKeyForTributeCode();
                    matched = pressedKey == currentKeyToCheck;
                }
            }
            else if(this.controllerType >= ParisInputType.PlayerOne && 
                this.controllerType <= ParisInputType.PlayerFour)
            {
                // The button query is keyed by the numeric value of controllerType, and any value
                // above zero counts as a press.
                Buttons pressedButton = InputManager.Singleton.ControllerPressedKey((int)this.controllerType);
                if (((int)pressedButton) > 0)
                {
                    resetCode = true;
                    matched = pressedButton == TRIBUTE_CODE[this.tributeCodeStep];
                }
            }
            
            if (resetCode)
            {
                // A wrong press resets to step 0 and is not itself counted as a first step: after
                // Left, Left, Left, Right, pressing Up resets, and a following Left is then step
                // 0's first match.
                if (!matched)
                    this.ResetTributeCode();
                else
                {
                    ++this.tributeCodeStep;
                    // Step 12 equals TRIBUTE_CODE.Length, so the step is reset before indexing the
                    // array again on the next press.
                    if (this.tributeCodeStep == TRIBUTE_CODE.Length)
                    {
                        this.ResetTributeCode();
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #endregion
    }
}
