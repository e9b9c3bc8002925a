// Engine stand-in: DirectionTests, the directions in which a ray cast tests for a hit.
namespace Paris.Engine.Physic
{
	/// <summary>
	/// The directions of travel in which a ray stops on what it meets: Left and Right on the sides
	/// of tiles and boxes, Up and Down on their bottoms and tops. A diagonal bit also lets a ray
	/// that travels that way stop on either face.
	/// </summary>
	[global::System.Flags]
	public enum DirectionTests
	{
		None = 0,
		Left = 1 << 0,
		Right = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
		AboveLeft = 1 << 4,
		AboveRight = 1 << 5,
		BelowLeft = 1 << 6,
		BelowRight = 1 << 7,

		NONE = None,
		Above = Up,
		Top = Up,
		Below = Down,
		Bottom = Down,

		Horizontal = Left | Right,
		HORIZONTAL = Horizontal,
		LeftRight = Horizontal,
		LeftToRight = Horizontal,
		X = Horizontal,

		Vertical = Up | Down,
		VERTICAL = Vertical,
		UpDown = Vertical,
		TopToBottom = Vertical,
		Y = Vertical,

		AllStraightDirection = Horizontal | Vertical,
		All = AllStraightDirection | AboveLeft | AboveRight | BelowLeft | BelowRight,
		ALL = All,
	}
}
