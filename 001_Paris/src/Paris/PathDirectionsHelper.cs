/*
 * Extension helpers that turn a PathDirections value into unit steps on a grid whose Y grows
 * downward. GetX and GetY each give -1, 0 or 1, the vector forms are built from those two, and
 * GetOpposite swaps Right with Left and Up with Down.
 */
using Microsoft.Xna.Framework;

namespace Paris
{
	/// <summary>
	/// Steps, vectors and opposites of the PathDirections, also callable on a direction. Y grows
	/// downward; None gives zero.
	/// </summary>
	public static class PathDirectionsHelper
	{
		public static int GetX(this PathDirections direction)
		{
			switch (direction)
			{
				case PathDirections.Right:
					return 1;
				case PathDirections.Left:
					return -1;
				// Up, Down and any other value give 0 here, so None maps to a zero vector.
				default:
					return 0;
			}
		}

		public static int GetY(this PathDirections direction)
		{
			switch (direction)
			{
				case PathDirections.Down:
					return 1;
				case PathDirections.Up:
					return -1;
				default:
					return 0;
			}
		}

		public static PathDirections GetOpposite(this PathDirections direction)
		{
			switch (direction)
			{
				case PathDirections.Right:
					return PathDirections.Left;
				case PathDirections.Left:
					return PathDirections.Right;
				case PathDirections.Up:
					return PathDirections.Down;
				case PathDirections.Down:
					return PathDirections.Up;
				// Any value besides the four, None included, is returned unchanged.
				default:
					return direction;
			}
		}

		public static Vector2 ToVector2(this PathDirections direction)
		{
			return new Vector2(GetX(direction), GetY(direction));
		}

		public static Vector3 ToVector3(this PathDirections direction)
		{
			return new Vector3(GetX(direction), GetY(direction), 0f);
		}
	}
}
