using System;

namespace Paris.Game.Data
{
	/// <summary>
	/// Bit 0 is unused and no zero member exists, so an empty set has no name. For example, Right |
	/// Up = 10.
	/// </summary>
	[Flags]
	public enum DirectionFlags
	{
		Right = 1 << 1,
		Left = 1 << 2,
		Up = 1 << 3,
		Down = 1 << 4,
	}
}
