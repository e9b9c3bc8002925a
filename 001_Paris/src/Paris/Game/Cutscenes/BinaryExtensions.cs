using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace Paris.Game.Cutscenes
{
    /// <summary>
    /// Reads and writes the Guid and Vector2 fields of cutscene actions: a Guid as its 16 bytes,
    /// a Vector2 as X then Y.
    /// </summary>
    public static class BinaryExtensions
    {
        public static Guid ReadGuid(this BinaryReader reader)
        {
            return new Guid(reader.ReadBytes(16));
        }

        public static Vector2 ReadVector2(this BinaryReader reader)
        {
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            return new Vector2(x, y);
        }

        public static void Write(this BinaryWriter writer, Guid value)
        {
            writer.Write(value.ToByteArray());
        }

        public static void Write(this BinaryWriter writer, Vector2 value)
        {
            writer.Write(value.X);
            writer.Write(value.Y);
        }

        public static void Write(this Guid value, BinaryWriter writer)
        {
            writer.Write(value);
        }

        public static void Write(this Vector2 value, BinaryWriter writer)
        {
            writer.Write(value);
        }
    }
}
