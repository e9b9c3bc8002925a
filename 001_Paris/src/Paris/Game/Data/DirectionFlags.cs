using System;

namespace Paris.Game.Data
{
	/// <summary>
	/// Bit 0 is unused; None is the empty set. For example, Right | Up = 10.
	/// </summary>
	[Flags]
	public enum DirectionFlags
	{
		Right = 1 << 1,
		Left = 1 << 2,
		Up = 1 << 3,
		Down = 1 << 4,
		None = 0,
	}
}
