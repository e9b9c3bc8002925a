// Engine stand-in: GamePadButtonType, which kind of pad a player holds, so prompts show its buttons.
namespace Paris
{
	public enum GamePadButtonType
	{
		Unknown,
		Xbox360,
		Keyboard,
	}
}
