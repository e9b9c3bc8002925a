// Engine stand-in: GamePadButtonType, the set of button glyphs that matches an input device.
namespace Paris
{
	/// <summary>
	/// Unknown shows no device's glyphs (a mouse click, no controller).
	/// </summary>
	public enum GamePadButtonType
	{
		Xbox360,
		Keyboard,
		Unknown,
	}
}
