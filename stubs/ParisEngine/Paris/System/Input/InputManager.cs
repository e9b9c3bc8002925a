// Engine stand-in: InputManager, keyboard, mouse and gamepad state read from MonoGame once a frame.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.System.Localisation;

namespace Paris.System.Input
{
	/// <summary>
	/// Keeps this frame's and last frame's state of the keyboard, the mouse and four gamepads, so
	/// that a key or button can be asked for as held (pressed), just pressed or just released.
	/// Update must run once at the start of every frame. Directions have Y up.
	/// </summary>
	public class InputManager
	{
		private const int PAD_COUNT = 4;
		private const float STICK_THRESHOLD = 0.5f;

		private static InputManager singleton;
		private static readonly Buttons[] ALL_BUTTONS = (Buttons[])Enum.GetValues(typeof(Buttons));
		private static readonly KeyboardConfig DEFAULT_CONFIG = new KeyboardConfig();

		private KeyboardState keyboard;
		private KeyboardState previousKeyboard;
		private MouseState mouse;
		private MouseState previousMouse;
		private Vector2 mouseWindowPosition;
		private Vector2 mouseWindowDelta;
		private GamePadState[] pads = new GamePadState[PAD_COUNT];
		private GamePadState[] previousPads = new GamePadState[PAD_COUNT];
		private float[] rumbleTimers = new float[PAD_COUNT];

		public static InputManager Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new InputManager();
				}
				return singleton;
			}
		}

		/// <summary>
		/// The keyboard player's bindings; a game sets its own derived config here.
		/// </summary>
		public static KeyboardConfig KeyboardCfg { get; set; }

		/// <summary>
		/// The keyboard preset the options menu last applied.
		/// </summary>
		public static int ControlPresetID { get; set; }

		/// <summary>
		/// Maps a position in the window to the game screen; the renderer sets it when it scales
		/// the game screen into the window.
		/// </summary>
		public Matrix MouseTransform { get; set; }

		/// <summary>
		/// Swaps the pads' A and B for accept and cancel.
		/// </summary>
		public bool SwapAcceptCancel { get; set; }

		/// <summary>
		/// While set, the cursor is put back where it was after each frame's movement is read, so
		/// the mouse gives movement only.
		/// </summary>
		public bool RelativeMouseMovementActive { get; set; }

		/// <summary>
		/// Whether each input type may rumble, indexed by ParisInputType.
		/// </summary>
		public bool[] AllowRumble { get; private set; }

		public bool IsJapanese
		{
			get { return LocManager.Singleton.CurrentLanguage == Language.Japanese; }
		}

		private KeyboardConfig Config
		{
			get { return KeyboardCfg ?? DEFAULT_CONFIG; }
		}

		public InputManager()
		{
			MouseTransform = Matrix.Identity;
			AllowRumble = new bool[(int)ParisInputType.Count];
			for (int i = 0; i < AllowRumble.Length; i++)
			{
				AllowRumble[i] = true;
			}
		}

		/// <summary>
		/// Reads the devices; deltaTime runs down the rumble timers.
		/// </summary>
		public void Update(float deltaTime)
		{
			previousKeyboard = keyboard;
			keyboard = Keyboard.GetState();

			previousMouse = mouse;
			mouse = Mouse.GetState();
			Vector2 cursor = new Vector2(mouse.X, mouse.Y);
			mouseWindowDelta = cursor - mouseWindowPosition;
			if (RelativeMouseMovementActive && mouseWindowDelta != Vector2.Zero)
			{
				Mouse.SetPosition((int)mouseWindowPosition.X, (int)mouseWindowPosition.Y);
			}
			else
			{
				mouseWindowPosition = cursor;
			}

			for (int i = 0; i < PAD_COUNT; i++)
			{
				previousPads[i] = pads[i];
				pads[i] = GamePad.GetState((PlayerIndex)i);

				if (rumbleTimers[i] > 0.0f)
				{
					rumbleTimers[i] -= deltaTime;
					if (rumbleTimers[i] <= 0.0f)
					{
						GamePad.SetVibration((PlayerIndex)i, 0.0f, 0.0f);
					}
				}
			}
		}

		#region Keyboard

		public bool IsKeyPressed(Keys key)
		{
			return key != Keys.None && keyboard.IsKeyDown(key);
		}

		public bool IsKeyJustPressed(Keys key)
		{
			return key != Keys.None && keyboard.IsKeyDown(key) && previousKeyboard.IsKeyUp(key);
		}

		/// <summary>
		/// The same check; the flag is how the menu controller spells it.
		/// </summary>
		public bool IsKeyJustPressed(Keys key, bool flag)
		{
			return IsKeyJustPressed(key);
		}

		/// <summary>
		/// The first key pressed this frame, or Keys.None.
		/// </summary>
		public Keys KeyboardJustPressedKey()
		{
			foreach (Keys key in keyboard.GetPressedKeys())
			{
				if (previousKeyboard.IsKeyUp(key))
				{
					return key;
				}
			}
			return Keys.None;
		}

		#endregion

		#region Gamepads

		public bool IsButtonPressed(int padIndex, Buttons button)
		{
			return IsPad(padIndex) && pads[padIndex].IsButtonDown(button);
		}

		public bool IsButtonJustPressed(int padIndex, Buttons button)
		{
			return IsPad(padIndex) && pads[padIndex].IsButtonDown(button) && previousPads[padIndex].IsButtonUp(button);
		}

		/// <summary>
		/// The first button pressed this frame on the pad, or 0.
		/// </summary>
		public Buttons ControllerPressedKey(int padIndex)
		{
			if (IsPad(padIndex))
			{
				foreach (Buttons button in ALL_BUTTONS)
				{
					if (IsButtonJustPressed(padIndex, button))
					{
						return button;
					}
				}
			}
			return (Buttons)0;
		}

		public GamePadThumbSticks GetThumbsticks(int padIndex)
		{
			return IsPad(padIndex) ? pads[padIndex].ThumbSticks : new GamePadThumbSticks();
		}

		public bool IsDisconnected(int padIndex)
		{
			return IsPad(padIndex) && !pads[padIndex].IsConnected;
		}

		/// <summary>
		/// The index of the first connected pad, or ConnectionStates.Nobody.
		/// </summary>
		public int HasPluggedInController()
		{
			for (int i = 0; i < PAD_COUNT; i++)
			{
				if (pads[i].IsConnected)
				{
					return i;
				}
			}
			return ConnectionStates.Nobody;
		}

		/// <summary>
		/// Rumbles a pad for duration seconds, unless rumble is off for that input type.
		/// </summary>
		public void SetRumble(ParisInputType type, float strength, float duration)
		{
			int padIndex = (int)type;
			if (IsPad(padIndex) && AllowRumble[padIndex])
			{
				GamePad.SetVibration((PlayerIndex)padIndex, strength, strength);
				rumbleTimers[padIndex] = duration;
			}
		}

		public GamePadButtonType GetButtonType(ParisInputType type)
		{
			if (IsPad((int)type))
			{
				return GamePadButtonType.Xbox360;
			}
			return type == ParisInputType.Mouse_Keyboard ? GamePadButtonType.Keyboard : GamePadButtonType.Unknown;
		}

		private static bool IsPad(int index)
		{
			return index >= 0 && index < PAD_COUNT;
		}

		#endregion

		#region Mouse

		public bool IsMouseLeftClicked()
		{
			return mouse.LeftButton == ButtonState.Pressed;
		}

		public bool IsMouseLeftJustClicked()
		{
			return mouse.LeftButton == ButtonState.Pressed && previousMouse.LeftButton == ButtonState.Released;
		}

		public bool IsMouseLeftJustReleased()
		{
			return mouse.LeftButton == ButtonState.Released && previousMouse.LeftButton == ButtonState.Pressed;
		}

		public bool IsMouseRightClicked()
		{
			return mouse.RightButton == ButtonState.Pressed;
		}

		public bool IsMouseRightJustClicked()
		{
			return mouse.RightButton == ButtonState.Pressed && previousMouse.RightButton == ButtonState.Released;
		}

		/// <summary>
		/// The cursor on the game screen.
		/// </summary>
		public Vector2 GetMousePosition()
		{
			return Vector2.Transform(mouseWindowPosition, MouseTransform);
		}

		/// <summary>
		/// Puts the cursor at a point of the game screen; the jump does not count as movement.
		/// </summary>
		public void SetMousePosition(Vector2 position)
		{
			Vector2 window = Vector2.Transform(position, Matrix.Invert(MouseTransform));
			Mouse.SetPosition((int)window.X, (int)window.Y);
			mouseWindowPosition = window;
		}

		/// <summary>
		/// The cursor's movement on the game screen since last frame, for the keyboard and mouse
		/// type; zero for any other.
		/// </summary>
		public Vector2 GetMouseDeltaPosition(int inputType)
		{
			if (inputType != (int)ParisInputType.Mouse_Keyboard)
			{
				return Vector2.Zero;
			}
			return Vector2.TransformNormal(mouseWindowDelta, MouseTransform);
		}

		#endregion

		#region Directions

		/// <summary>
		/// A pad's D-pad, or else its left stick; the keyboard's D-pad or left-stick keys. The flag
		/// is accepted from the callers and reads the same keys.
		/// </summary>
		public Vector2 GetDirection(ParisInputType type, bool flag)
		{
			int padIndex = (int)type;
			if (IsPad(padIndex))
			{
				Vector2 dpad = PadDirection(pads[padIndex]);
				return dpad != Vector2.Zero ? dpad : pads[padIndex].ThumbSticks.Left;
			}
			if (type == ParisInputType.Mouse_Keyboard)
			{
				KeyboardConfig config = Config;
				return KeyDirection(keyboard, config.DpadUp, config.DpadDown, config.DpadLeft, config.DpadRight)
					+ KeyDirection(keyboard, config.LeftThumbUp, config.LeftThumbDown, config.LeftThumbLeft, config.LeftThumbRight);
			}
			return Vector2.Zero;
		}

		/// <summary>
		/// The directions that became pressed this frame: a D-pad button, a stick crossing half way,
		/// or a direction key.
		/// </summary>
		public Vector2 GetDirectionJustPressed(ParisInputType type)
		{
			int padIndex = (int)type;
			Vector2 now;
			Vector2 before;
			if (IsPad(padIndex))
			{
				now = Snap(PadDirection(pads[padIndex]) + pads[padIndex].ThumbSticks.Left);
				before = Snap(PadDirection(previousPads[padIndex]) + previousPads[padIndex].ThumbSticks.Left);
			}
			else if (type == ParisInputType.Mouse_Keyboard)
			{
				now = Snap(GetDirection(type, false));
				KeyboardConfig config = Config;
				before = Snap(KeyDirection(previousKeyboard, config.DpadUp, config.DpadDown, config.DpadLeft, config.DpadRight)
					+ KeyDirection(previousKeyboard, config.LeftThumbUp, config.LeftThumbDown, config.LeftThumbLeft, config.LeftThumbRight));
			}
			else
			{
				return Vector2.Zero;
			}

			return new Vector2(now.X != before.X ? now.X : 0.0f, now.Y != before.Y ? now.Y : 0.0f);
		}

		/// <summary>
		/// A pad's right stick, or the keyboard's right-stick keys.
		/// </summary>
		public Vector2 GetDirectionRightThumb(ParisInputType type)
		{
			int padIndex = (int)type;
			if (IsPad(padIndex))
			{
				return pads[padIndex].ThumbSticks.Right;
			}
			if (type == ParisInputType.Mouse_Keyboard)
			{
				KeyboardConfig config = Config;
				return KeyDirection(keyboard, config.RightThumbUp, config.RightThumbDown, config.RightThumbLeft, config.RightThumbRight);
			}
			return Vector2.Zero;
		}

		private static Vector2 PadDirection(GamePadState pad)
		{
			Vector2 dir = Vector2.Zero;
			if (pad.DPad.Up == ButtonState.Pressed) dir.Y += 1.0f;
			if (pad.DPad.Down == ButtonState.Pressed) dir.Y -= 1.0f;
			if (pad.DPad.Left == ButtonState.Pressed) dir.X -= 1.0f;
			if (pad.DPad.Right == ButtonState.Pressed) dir.X += 1.0f;
			return dir;
		}

		private static Vector2 KeyDirection(KeyboardState state, Keys up, Keys down, Keys left, Keys right)
		{
			Vector2 dir = Vector2.Zero;
			if (up != Keys.None && state.IsKeyDown(up)) dir.Y += 1.0f;
			if (down != Keys.None && state.IsKeyDown(down)) dir.Y -= 1.0f;
			if (left != Keys.None && state.IsKeyDown(left)) dir.X -= 1.0f;
			if (right != Keys.None && state.IsKeyDown(right)) dir.X += 1.0f;
			return dir;
		}

		private static Vector2 Snap(Vector2 dir)
		{
			return new Vector2(
				dir.X >= STICK_THRESHOLD ? 1.0f : (dir.X <= -STICK_THRESHOLD ? -1.0f : 0.0f),
				dir.Y >= STICK_THRESHOLD ? 1.0f : (dir.Y <= -STICK_THRESHOLD ? -1.0f : 0.0f));
		}

		#endregion

		#region Anyone

		/// <summary>
		/// Who pressed any button this frame: a pad, or the keyboard and mouse when asked for;
		/// Count when nobody did.
		/// </summary>
		public ParisInputType SomeonePressedSomething(bool keyboardToo, bool mouseToo)
		{
			for (int i = 0; i < PAD_COUNT; i++)
			{
				if (ControllerPressedKey(i) != 0)
				{
					return (ParisInputType)i;
				}
			}
			if (keyboardToo && KeyboardJustPressedKey() != Keys.None)
			{
				return ParisInputType.Mouse_Keyboard;
			}
			if (mouseToo && (IsMouseLeftJustClicked() || IsMouseRightJustClicked() || mouse.MiddleButton == ButtonState.Pressed && previousMouse.MiddleButton == ButtonState.Released))
			{
				return ParisInputType.Mouse_Keyboard;
			}
			return ParisInputType.Count;
		}

		/// <summary>
		/// Who pressed accept this frame: a pad's A (B when swapped), Enter or the bound accept key,
		/// a left click; Count when nobody did.
		/// </summary>
		public ParisInputType SomeonePressedA(bool keyboardToo, bool mouseToo)
		{
			Buttons accept = SwapAcceptCancel ? Buttons.B : Buttons.A;
			for (int i = 0; i < PAD_COUNT; i++)
			{
				if (IsButtonJustPressed(i, accept))
				{
					return (ParisInputType)i;
				}
			}
			if (keyboardToo && (IsKeyJustPressed(Keys.Enter) || IsKeyJustPressed(Config.GetConfigKey(KeyboardConfig.GameKeys.ACCEPT))))
			{
				return ParisInputType.Mouse_Keyboard;
			}
			if (mouseToo && IsMouseLeftJustClicked())
			{
				return ParisInputType.Mouse_Keyboard;
			}
			return ParisInputType.Count;
		}

		/// <summary>
		/// Who pressed Start this frame: a pad's Start, the keyboard's Start key, a left click;
		/// Count when nobody did.
		/// </summary>
		public ParisInputType SomeonePressedStart(bool keyboardToo, bool mouseToo = false)
		{
			for (int i = 0; i < PAD_COUNT; i++)
			{
				if (IsButtonJustPressed(i, Buttons.Start))
				{
					return (ParisInputType)i;
				}
			}
			if (keyboardToo && IsKeyJustPressed(Config.Start))
			{
				return ParisInputType.Mouse_Keyboard;
			}
			if (mouseToo && IsMouseLeftJustClicked())
			{
				return ParisInputType.Mouse_Keyboard;
			}
			return ParisInputType.Count;
		}

		#endregion
	}
}
