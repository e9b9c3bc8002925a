// Engine stand-in: ParisMath, the math helpers of the engine: random numbers, clamps, angles, vectors and rectangles.
using System;
using Microsoft.Xna.Framework;
using Paris.Engine;

namespace Paris
{
	/// <summary>
	/// Math helpers; those on vectors and rectangles are extension methods too. Angles are in
	/// radians, 0 pointing right and growing clockwise on screen (y goes down). Random numbers
	/// come from one default stream unless a stream is given; integer ranges include both ends.
	/// </summary>
	public static class ParisMath
	{
		public const float PI_F = (float)Math.PI;
		public const float PI = (float)Math.PI;
		public const float PiOver4 = (float)(Math.PI / 4.0);
		public const float Deg2Rad = (float)(Math.PI / 180.0);

		private static readonly Random defaultRandom = new Random();

		/// <summary>
		/// The stream the random helpers draw from when none is given.
		/// </summary>
		public static Random GetDefaultRandomStream()
		{
			return defaultRandom;
		}

		/// <summary>
		/// A number from 0 (included) to 1 (excluded).
		/// </summary>
		public static float GetRandom()
		{
			return (float)defaultRandom.NextDouble();
		}

		public static float GetRandom(Random random)
		{
			return (float)random.NextDouble();
		}

		/// <summary>
		/// An integer from min to max, both included.
		/// </summary>
		public static int GetRandom(int min, int max)
		{
			return GetRandom(defaultRandom, min, max);
		}

		public static int GetRandom(Random random, int min, int max)
		{
			if (max < min)
			{
				int swap = min;
				min = max;
				max = swap;
			}
			return (int)(min + (long)(random.NextDouble() * ((long)max - min + 1)));
		}

		public static float GetRandom(float min, float max)
		{
			return min + (float)defaultRandom.NextDouble() * (max - min);
		}

		public static float GetRandom(Random random, float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		/// <summary>
		/// A value of an enum from min to max, both included.
		/// </summary>
		public static T GetRandom<T>(T min, T max) where T : struct, Enum
		{
			return (T)Enum.ToObject(typeof(T), GetRandom(Convert.ToInt32(min), Convert.ToInt32(max)));
		}

		/// <summary>
		/// A point in the rectangle.
		/// </summary>
		public static Vector2 GetRandom(this Rectangle rectangle)
		{
			return new Vector2(GetRandom((float)rectangle.Left, rectangle.Right), GetRandom((float)rectangle.Top, rectangle.Bottom));
		}

		/// <summary>
		/// The direction turned by a random angle of up to angleSpread to either side.
		/// </summary>
		public static Vector3 GetRandom(this Vector3 direction, float angleSpread)
		{
			return Vector3FromAngle(Angle(direction) + GetRandom(-angleSpread, angleSpread)) * direction.Length();
		}

		/// <summary>
		/// An integer from min to max, both included, other than exclude when there is another.
		/// </summary>
		public static int GetRandomExclude(int min, int max, int exclude)
		{
			if (exclude < min || exclude > max || min == max)
			{
				return GetRandom(min, max);
			}
			int value = GetRandom(min, max - 1);
			return value >= exclude ? value + 1 : value;
		}

		public static int Clamp(this int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Clamp(this float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static double Clamp(this double value, double min, double max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Lerp(float from, float to, float amount)
		{
			return from + (to - from) * amount;
		}

		public static float Lerp(double from, double to, double amount)
		{
			return (float)(from + (to - from) * amount);
		}

		public static Vector2 Lerp(this Vector2 from, Vector2 to, float amount)
		{
			return Vector2.Lerp(from, to, amount);
		}

		public static Vector3 Lerp(this Vector3 from, Vector3 to, float amount)
		{
			return Vector3.Lerp(from, to, amount);
		}

		public static Color Lerp(Color from, Color to, float amount)
		{
			return Color.Lerp(from, to, amount);
		}

		/// <summary>
		/// From from to to as progress goes from 0 to 1 (held at the ends outside), eased.
		/// </summary>
		public static Vector2 EaseTo(Vector2 from, Vector2 to, float progress, EasingType easing = EasingType.Lerp)
		{
			return Vector2.Lerp(from, to, Ease(progress, easing));
		}

		public static Vector3 EaseTo(Vector3 from, Vector3 to, float progress, EasingType easing = EasingType.Lerp)
		{
			return Vector3.Lerp(from, to, Ease(progress, easing));
		}

		private static float Ease(float progress, EasingType easing)
		{
			float t = Clamp(progress, 0f, 1f);
			if (easing == EasingType.Quadratic)
			{
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			}
			return t;
		}

		public static float DegreeToRadian(float degrees)
		{
			return degrees * Deg2Rad;
		}

		public static float RadianToDegree(float radians)
		{
			return radians / Deg2Rad;
		}

		public static float Angle(this Vector2 direction)
		{
			return (float)Math.Atan2(direction.Y, direction.X);
		}

		public static float Angle(this Vector3 direction)
		{
			return (float)Math.Atan2(direction.Y, direction.X);
		}

		public static Vector2 Vector2FromAngle(this float angle)
		{
			return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
		}

		public static Vector3 Vector3FromAngle(this float angle)
		{
			return new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
		}

		/// <summary>
		/// The angle rounded to the nearest eighth of a turn.
		/// </summary>
		public static float SnapAngleToEighthTau(this float angle)
		{
			return (float)(Math.Round(angle / PiOver4) * PiOver4);
		}

		/// <summary>
		/// The angle rounded to the nearest quarter of a turn.
		/// </summary>
		public static float SnapAngleToQuarterTau(this float angle)
		{
			double quarter = Math.PI / 2.0;
			return (float)(Math.Round(angle / quarter) * quarter);
		}

		/// <summary>
		/// The offset as seen facing the given way: its x is mirrored when not facing right.
		/// </summary>
		public static Vector2 InvertFacing(this Vector2 offset, bool facingRight)
		{
			return facingRight ? offset : new Vector2(-offset.X, offset.Y);
		}

		public static Vector3 InvertFacing(this Vector3 offset, bool facingRight)
		{
			return facingRight ? offset : new Vector3(-offset.X, offset.Y, offset.Z);
		}

		public static Vector3 InvertX(Vector3 vector)
		{
			return new Vector3(-vector.X, vector.Y, vector.Z);
		}

		public static Vector2 ToVector2(this Vector3 vector)
		{
			return new Vector2(vector.X, vector.Y);
		}

		public static Vector2 ToVector2(Point point)
		{
			return new Vector2(point.X, point.Y);
		}

		public static Vector3 ToVector3(this Vector2 vector)
		{
			return new Vector3(vector, 0f);
		}

		public static Vector3 ToVector3(this Point point)
		{
			return new Vector3(point.X, point.Y, 0f);
		}

		public static Point ToPoint(Vector3 vector)
		{
			return new Point((int)vector.X, (int)vector.Y);
		}

		public static Vector2 Floor(Vector2 vector)
		{
			return new Vector2((float)Math.Floor(vector.X), (float)Math.Floor(vector.Y));
		}

		public static Vector3 Floor(Vector3 vector)
		{
			return new Vector3((float)Math.Floor(vector.X), (float)Math.Floor(vector.Y), (float)Math.Floor(vector.Z));
		}

		public static Vector2 Ceiling(Vector2 vector)
		{
			return new Vector2((float)Math.Ceiling(vector.X), (float)Math.Ceiling(vector.Y));
		}

		/// <summary>
		/// The part after the decimal point.
		/// </summary>
		public static float GetDecimals(float value)
		{
			return value - (float)Math.Truncate(value);
		}

		/// <summary>
		/// How far position is along the path from start to end: 0 at start, 1 at end.
		/// </summary>
		public static float RatioOnPath(Vector3 start, Vector3 end, Vector3 position)
		{
			Vector3 path = end - start;
			float lengthSquared = path.LengthSquared();
			return lengthSquared > 0f ? Vector3.Dot(position - start, path) / lengthSquared : 1f;
		}

		/// <summary>
		/// The rectangle moved by offset.
		/// </summary>
		public static Rectangle OffsetExt(this Rectangle rectangle, Vector2 offset)
		{
			rectangle.Offset((int)offset.X, (int)offset.Y);
			return rectangle;
		}

		public static Rectangle OffsetExt(this Rectangle rectangle, Vector3 offset)
		{
			rectangle.Offset((int)offset.X, (int)offset.Y);
			return rectangle;
		}

		/// <summary>
		/// The rectangle, relative to the object, placed at its position.
		/// </summary>
		public static Rectangle OffsetExt(this Rectangle rectangle, GameObject2d gameObject)
		{
			return OffsetExt(rectangle, gameObject.Position);
		}

		public static bool Contains(Rectangle rectangle, Vector2 point)
		{
			return point.X >= rectangle.Left && point.X < rectangle.Right && point.Y >= rectangle.Top && point.Y < rectangle.Bottom;
		}

		public static Vector2 Size(Rectangle rectangle)
		{
			return new Vector2(rectangle.Width, rectangle.Height);
		}

		/// <summary>
		/// The top left corner.
		/// </summary>
		public static Vector2 Origin2D(Rectangle rectangle)
		{
			return new Vector2(rectangle.X, rectangle.Y);
		}

		/// <summary>
		/// The rectangle grown to take in the point.
		/// </summary>
		public static Rectangle Union(this Rectangle rectangle, Vector2 point)
		{
			return Union(rectangle, point.X, point.Y);
		}

		public static Rectangle Union(this Rectangle rectangle, float x, float y)
		{
			int left = Math.Min(rectangle.Left, (int)x);
			int top = Math.Min(rectangle.Top, (int)y);
			int right = Math.Max(rectangle.Right, (int)x);
			int bottom = Math.Max(rectangle.Bottom, (int)y);
			return new Rectangle(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The rectangle turned a quarter turn clockwise around the origin.
		/// </summary>
		public static Rectangle Rotate90D(this Rectangle rectangle)
		{
			return new Rectangle(-rectangle.Y - rectangle.Height, rectangle.X, rectangle.Height, rectangle.Width);
		}

		/// <summary>
		/// The rectangle mirrored around the vertical axis through the origin when flipped.
		/// </summary>
		public static Rectangle Flip(Rectangle rectangle, bool flipped)
		{
			return flipped ? new Rectangle(-rectangle.X - rectangle.Width, rectangle.Y, rectangle.Width, rectangle.Height) : rectangle;
		}
	}
}
