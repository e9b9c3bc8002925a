// Engine stand-in: ParisInputType, the input device a player or a query is bound to.
namespace Paris.System.Input
{
	/// <summary>
	/// The four gamepads come first, so PlayerOne..PlayerFour cast straight to a pad index and to
	/// PlayerIndex. Keyboard and mouse are one device. Count is the "nobody" answer of the
	/// SomeonePressed queries; the other spellings of each meaning are aliases.
	/// </summary>
	public enum ParisInputType
	{
		PlayerOne = 0,
		PlayerTwo = 1,
		PlayerThree = 2,
		PlayerFour = 3,

		/// <summary>
		/// The keyboard together with the mouse.
		/// </summary>
		Mouse_Keyboard = 4,

		/// <summary>
		/// A remote player's input, read from packets.
		/// </summary>
		Network = 5,

		/// <summary>
		/// No device: one past the real types.
		/// </summary>
		Count = 6,

		GamePad = PlayerOne,
		XBox360Pad = PlayerOne,
		SCEPad = PlayerOne,
		SCEAPad = PlayerOne,
		GenericPad = PlayerOne,

		Keyboard = Mouse_Keyboard,
		KEYBOARD = Mouse_Keyboard,
		MouseKeyboard = Mouse_Keyboard,
		MKKeyboard = Mouse_Keyboard,
		Mouse = Mouse_Keyboard,
		MOUSE = Mouse_Keyboard,
		MouseRaw = Mouse_Keyboard,
		MouseController = Mouse_Keyboard,
		LastUsed = Mouse_Keyboard,

		None = Count,
		Nothing = Count,
		MAX = Count,
		Invalid = Count,
		NotConnected = Count,
		UNASSIGNED = Count,
		MOUSE1 = Count,
	}
}
