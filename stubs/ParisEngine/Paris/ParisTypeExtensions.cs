// Engine stand-in: ParisTypeExtensions, extension methods: vector components by index, vectors and Guids in binary streams, colour mixing.
using System.IO;
using Microsoft.Xna.Framework;

namespace Paris
{
	public static class ParisTypeExtensions
	{
		/// <summary>
		/// The component at index: 0 is X, 1 is Y.
		/// </summary>
		public static float Get(this Vector2 vector, int index)
		{
			return index == 0 ? vector.X : vector.Y;
		}

		/// <summary>
		/// The component at index: 0 is X, 1 is Y, 2 is Z.
		/// </summary>
		public static float Get(this Vector3 vector, int index)
		{
			return index == 0 ? vector.X : (index == 1 ? vector.Y : vector.Z);
		}

		public static void Set(ref Vector2 vector, int index, float value)
		{
			if (index == 0)
			{
				vector.X = value;
			}
			else
			{
				vector.Y = value;
			}
		}

		public static void Set(ref Vector3 vector, int index, float value)
		{
			if (index == 0)
			{
				vector.X = value;
			}
			else if (index == 1)
			{
				vector.Y = value;
			}
			else
			{
				vector.Z = value;
			}
		}

		/// <summary>
		/// Writes X then Y.
		/// </summary>
		public static void Write(this BinaryWriter writer, Vector2 vector)
		{
			writer.Write(vector.X);
			writer.Write(vector.Y);
		}

		public static void Write(this Vector2 vector, BinaryWriter writer)
		{
			Write(writer, vector);
		}

		public static Vector2 ReadVector2(this BinaryReader reader)
		{
			float x = reader.ReadSingle();
			float y = reader.ReadSingle();
			return new Vector2(x, y);
		}

		/// <summary>
		/// Writes the 16 bytes of the Guid.
		/// </summary>
		public static void Write(this BinaryWriter writer, global::System.Guid guid)
		{
			writer.Write(guid.ToByteArray());
		}

		public static void Write(this global::System.Guid guid, BinaryWriter writer)
		{
			Write(writer, guid);
		}

		public static global::System.Guid ReadGuid(this BinaryReader reader)
		{
			return new global::System.Guid(reader.ReadBytes(16));
		}

		/// <summary>
		/// The colour moved toward other by amount (0 keeps it, 255 and above give other), keeping
		/// the colour's own alpha.
		/// </summary>
		public static Color MixColorPreserve(this Color color, Color other, int amount)
		{
			float t = MathHelper.Clamp(amount / 255f, 0f, 1f);
			Color mixed = Color.Lerp(color, other, t);
			mixed.A = color.A;
			return mixed;
		}
	}
}
