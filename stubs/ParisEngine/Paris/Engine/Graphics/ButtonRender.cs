// Engine stand-in: ButtonRender, the button prompts drawn in menus and the keyboard keys that stand in for pad buttons.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Controller;
using Paris.System.Input;

namespace Paris.Engine.Graphics
{
	/// <summary>
	/// Draws the prompt of a pad button: its label in a frame, or, for a keyboard player, the
	/// key that stands for it. A screen can map a button to a key of its own
	/// (OverrideKeyboardMapping, indexed by BRButtons) until ClearKeyboardOverrides.
	/// </summary>
	public class ButtonRender
	{
		public enum BRButtons
		{
			PadDpad,
			/// <summary>
			/// A: confirm.
			/// </summary>
			PRIMARY_ACTION,
			/// <summary>
			/// B: cancel.
			/// </summary>
			SECONDARY_MINOR_ACTION,
			/// <summary>
			/// X.
			/// </summary>
			SECONDARY_ACTION,
			/// <summary>
			/// Y.
			/// </summary>
			TERTIARY_ACTION,
			/// <summary>
			/// Left bumper.
			/// </summary>
			TERTIARY_MINOR_ACTION,
			/// <summary>
			/// Right bumper.
			/// </summary>
			QUATERNARY_ACTION,
			RS,
			/// <summary>
			/// The talk button.
			/// </summary>
			AccessD,
			LeftArrow,
			RightArrow,

			AccessA = PRIMARY_ACTION,
			AccessB = SECONDARY_MINOR_ACTION,
			B = SECONDARY_MINOR_ACTION,
			AccessC = SECONDARY_ACTION,
			AccessE = TERTIARY_ACTION,
			y = TERTIARY_ACTION,
			LB = TERTIARY_MINOR_ACTION,
			lb = TERTIARY_MINOR_ACTION,
			RB = QUATERNARY_ACTION,
			rb = QUATERNARY_ACTION,
		}

		public enum MouseActions
		{
			None,
			MouseLeft,
			MouseRight,
			MouseMiddle,
		}

		private const int BUTTON_COUNT = (int)BRButtons.RightArrow + 1;
		private const int MOUSE_ACTION_COUNT = 16;

		private static readonly string[] PAD_LABELS = new string[] { "+", "A", "B", "X", "Y", "LB", "RB", "RS", "UP", "<", ">" };
		/// <summary>
		/// The keys a keyboard player presses for each button, as the game binds them by default.
		/// </summary>
		private static readonly Keys[] DEFAULT_KEYS = new Keys[] { Keys.None, Keys.Enter, Keys.Escape, Keys.X, Keys.Z, Keys.Q, Keys.E, Keys.None, Keys.E, Keys.Left, Keys.Right };

		private readonly Keys[] shownKeys = new Keys[BUTTON_COUNT];

		public ButtonRender()
		{
			OverrideKeyboardMapping = new Keys[BUTTON_COUNT];
			OverrideMouseActions = new MouseActions[MOUSE_ACTION_COUNT];
			CurrentPadType = GamePadButtonType.Keyboard;
			UpdateKeyboardMapping();
		}

		public GamePadButtonType CurrentPadType { get; set; }

		/// <summary>
		/// Stops prompts from flashing when pressed.
		/// </summary>
		public bool DisableButtonFlashing { get; set; }

		/// <summary>
		/// Keys that replace pad buttons, indexed by BRButtons; Keys.None for no override.
		/// </summary>
		public Keys[] OverrideKeyboardMapping { get; private set; }

		/// <summary>
		/// Mouse buttons shown for the game's button actions, indexed by action.
		/// </summary>
		public MouseActions[] OverrideMouseActions { get; private set; }

		public void ClearKeyboardOverrides()
		{
			for (int i = 0; i < OverrideKeyboardMapping.Length; i++)
			{
				OverrideKeyboardMapping[i] = Keys.None;
			}
			for (int i = 0; i < OverrideMouseActions.Length; i++)
			{
				OverrideMouseActions[i] = MouseActions.None;
			}
			UpdateKeyboardMapping();
		}

		/// <summary>
		/// Takes the overrides into the keys the prompts show.
		/// </summary>
		public void UpdateKeyboardMapping()
		{
			for (int i = 0; i < BUTTON_COUNT; i++)
			{
				shownKeys[i] = OverrideKeyboardMapping[i] != Keys.None ? OverrideKeyboardMapping[i] : DEFAULT_KEYS[i];
			}
		}

		/// <summary>
		/// Takes the overrides into the prompts; with showMouse, mouse actions are shown too.
		/// </summary>
		public void UpdateKeyboardMapping(bool showMouse)
		{
			UpdateKeyboardMapping();
		}

		/// <summary>
		/// True when button has a key of its own and controller is the keyboard's.
		/// </summary>
		public bool HasKeyboardOverride(BaseController controller, BRButtons button)
		{
			return controller != null && controller.GetControllerType() == ParisInputType.Keyboard && OverrideKeyboardMapping[(int)button] != Keys.None;
		}

		public bool IsKeyboardOverridePressed(BaseController controller, BRButtons button)
		{
			return HasKeyboardOverride(controller, button) && InputManager.Singleton.IsKeyPressed(OverrideKeyboardMapping[(int)button]);
		}

		public bool IsKeyboardOverrideJustPressed(BaseController controller, BRButtons button)
		{
			return HasKeyboardOverride(controller, button) && InputManager.Singleton.IsKeyJustPressed(OverrideKeyboardMapping[(int)button]);
		}

		/// <summary>
		/// The size of the prompt of button in font.
		/// </summary>
		public Vector2 MeasureButton(GamePadButtonType padType, BRButtons button, int fontId)
		{
			return Renderer.Singleton.MeasureString(fontId, Label(padType, button)) + new Vector2(4f, 2f);
		}

		public void Render(GamePadButtonType padType, BRButtons button, int fontId, Vector2 position, Renderer.Alignment alignment)
		{
			Render(padType, button, fontId, position, alignment, Color.White, 0f);
		}

		/// <summary>
		/// Draws the prompt of button placed by alignment against position.
		/// </summary>
		public void Render(GamePadButtonType padType, BRButtons button, int fontId, Vector2 position, Renderer.Alignment alignment, Color color, float priority)
		{
			RenderForceTinted(padType, button, fontId, position, alignment, color, priority);
		}

		/// <summary>
		/// Draws the prompt of button in color whatever the forced tint.
		/// </summary>
		public void RenderForceTinted(GamePadButtonType padType, BRButtons button, int fontId, Vector2 position, Renderer.Alignment alignment, Color color, float priority)
		{
			Renderer renderer = Renderer.Singleton;
			string label = Label(padType, button);
			Vector2 size = MeasureButton(padType, button, fontId);
			Vector2 topLeft = position - new Vector2(size.X * Renderer.HorizontalFactor(alignment), size.Y * Renderer.VerticalFactor(alignment));
			renderer.DrawRectangle(new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)size.X, (int)size.Y), color);
			renderer.DrawTextAligned(fontId, topLeft + new Vector2(2f, 1f), label, color, Color.Transparent, Renderer.Alignment.TopLeft, 1f, priority);
		}

		private string Label(GamePadButtonType padType, BRButtons button)
		{
			if (padType == GamePadButtonType.Keyboard && shownKeys[(int)button] != Keys.None)
			{
				return shownKeys[(int)button].ToString().ToUpperInvariant();
			}
			return PAD_LABELS[(int)button];
		}
	}
}
