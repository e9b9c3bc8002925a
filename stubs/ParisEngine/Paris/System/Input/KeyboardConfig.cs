// Engine stand-in: KeyboardConfig, the keyboard bindings of the keyboard and mouse player.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Paris.System.Input
{
	/// <summary>
	/// Keys standing in for the pad's sticks, D-pad and Start. A game derives from it to add its
	/// own actions; the ids a binding is set or read by are the GameKeys constants. The constructor
	/// calls Reset, so a new config holds the defaults of the class actually created.
	/// </summary>
	public class KeyboardConfig
	{
		/// <summary>
		/// Binding ids. 0 to 7 are the direction keys, which this class stores; a game's actions
		/// are numbered from 8.
		/// </summary>
		public static class GameKeys
		{
			public const int UP = 0;
			public const int DOWN = 1;
			public const int LEFT = 2;
			public const int RIGHT = 3;
			public const int ACCEPT = 8;
			public const int CANCEL = 9;
			public const int JUMP = 10;
			public const int USEITEM = 11;
			public const int VDASH = 12;
			public const int DASH = 13;
			public const int START = 14;
			public const int SHOWSUBMENU = 15;
			public const int EXTRA = 16;
			public const int MENUACTION_X = 21;
			public const int MENUACTION_Y = 22;
			public const int FLIP_PAGE_LEFT = 23;
			public const int FLIP_PAGE_RIGHT = 24;
			public const int AIM = 25;
		}

		public const int JUMP = GameKeys.JUMP;
		public const int ATTACK = GameKeys.VDASH;
		public const int GRAB = GameKeys.EXTRA;
		public const int HOOKSHOT = GameKeys.USEITEM;

		private Dictionary<int, Keys> otherKeys = new Dictionary<int, Keys>();

		public Keys DpadUp { get; set; }
		public Keys DpadDown { get; set; }
		public Keys DpadLeft { get; set; }
		public Keys DpadRight { get; set; }
		public Keys LeftThumbUp { get; set; }
		public Keys LeftThumbDown { get; set; }
		public Keys LeftThumbLeft { get; set; }
		public Keys LeftThumbRight { get; set; }
		public Keys RightThumbUp { get; set; }
		public Keys RightThumbDown { get; set; }
		public Keys RightThumbLeft { get; set; }
		public Keys RightThumbRight { get; set; }
		public Keys Start { get; set; }

		public KeyboardConfig()
		{
			Reset();
		}

		/// <summary>
		/// Arrows for the D-pad, WASD for the left stick, IJKL for the right stick, Enter for Start.
		/// </summary>
		public virtual void Reset()
		{
			DpadUp = Keys.Up;
			DpadDown = Keys.Down;
			DpadLeft = Keys.Left;
			DpadRight = Keys.Right;
			LeftThumbUp = Keys.W;
			LeftThumbDown = Keys.S;
			LeftThumbLeft = Keys.A;
			LeftThumbRight = Keys.D;
			RightThumbUp = Keys.I;
			RightThumbDown = Keys.K;
			RightThumbLeft = Keys.J;
			RightThumbRight = Keys.L;
			Start = Keys.Enter;
			otherKeys.Clear();
		}

		/// <summary>
		/// The direction ids rebind the left stick's keys; any other id is kept as given.
		/// </summary>
		public virtual void SetConfigKey(int gameKey, Keys key)
		{
			switch (gameKey)
			{
				case GameKeys.UP: LeftThumbUp = key; break;
				case GameKeys.DOWN: LeftThumbDown = key; break;
				case GameKeys.LEFT: LeftThumbLeft = key; break;
				case GameKeys.RIGHT: LeftThumbRight = key; break;
				case GameKeys.START: Start = key; break;
				default: otherKeys[gameKey] = key; break;
			}
		}

		/// <summary>
		/// Keys.None for an id that was never bound.
		/// </summary>
		public virtual Keys GetConfigKey(int gameKey)
		{
			switch (gameKey)
			{
				case GameKeys.UP: return LeftThumbUp;
				case GameKeys.DOWN: return LeftThumbDown;
				case GameKeys.LEFT: return LeftThumbLeft;
				case GameKeys.RIGHT: return LeftThumbRight;
				case GameKeys.START: return Start;
			}

			Keys key;
			if (otherKeys.TryGetValue(gameKey, out key))
			{
				return key;
			}
			return Keys.None;
		}
	}
}
