/*
 * Numbers the game's input actions and keeps an integer lookup table for menu keyboard buttons.
 */
namespace Paris.Game.Data
{
    public class GameKeysData
    {
        public enum GameKeys
        {
            /// <summary>
            /// Values start at 8 and run on: Cancel is 9 up to Interact at 16, then MenuUp is set
            /// to 17.
            /// </summary>
            Confirm = 8,
            Cancel,
            Jump,
            UseItem,
            Slowdown,
            Evade,
            StartMenu,
            SubMenu,
            Interact,
            MenuUp = 17,
            MenuLeft,
            MenuDown,
            MenuRight,
            MenuActionX,
            MenuActionY,
            FlipPageLeft,
            FlipPageRight,
            AimLock,
            /// <summary>
            /// Count is 26, one past AimLock (25), not the number of members.
            /// </summary>
            Count
        }

        public static readonly int[] MENU_KEYBOARD_BUTTONS = {
			8, 9, 21, 21, 22, 15, -1, -1, 16, 14,
			10, 1, 3, 0, 2, 22, 9, 23, 24, -1,
			-1, -1, 25, 12, 5, 7, 4, 6, 13, 11
		};
    }
}
