// Engine stand-in: PlaceholderEffect, the stand-in for a screen shader that is not in the content: it draws sprites as they are and carries the parameters the game sets.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Engine.Graphics
{
	/// <summary>
	/// Builds an effect whose only pass is MonoGame's own sprite pixel shader, with the named
	/// parameters added, so code that sets them finds them and the drawing is unchanged.
	/// </summary>
	internal static class PlaceholderEffect
	{
		private const string SPRITE_EFFECT = "Microsoft.Xna.Framework.Platform.Graphics.Effect.Resources.SpriteEffect.ogl.mgfxo";
		private const int MGFX_SIGNATURE = 0x5846474D;
		private const int HEADER_SIZE = 10;
		private const byte CLASS_SCALAR = 0;
		private const byte CLASS_VECTOR = 1;
		private const byte CLASS_OBJECT = 3;
		private const byte TYPE_SINGLE = 3;
		private const byte TYPE_TEXTURE_2D = 7;

		/// <summary>
		/// parameters maps each name to its size: 1 to 4 floats, or 0 for a texture.
		/// </summary>
		public static Effect Create(GraphicsDevice device, int key, IDictionary<string, int> parameters)
		{
			byte[] sprite;
			using (Stream stream = typeof(Effect).Assembly.GetManifestResourceStream(SPRITE_EFFECT))
			using (MemoryStream memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				sprite = memory.ToArray();
			}

			// The sprite effect: constant buffers, a pixel and a vertex shader, its parameters.
			BinaryReader reader = new BinaryReader(new MemoryStream(sprite, HEADER_SIZE, sprite.Length - HEADER_SIZE));
			int bufferCount = reader.ReadInt32();
			for (int i = 0; i < bufferCount; i++)
			{
				reader.ReadString();
				reader.ReadInt16();
				int count = reader.ReadInt32();
				reader.ReadBytes(count * 6);
			}
			int shaderCount = reader.ReadInt32();
			byte[] pixelShader = null;
			for (int i = 0; i < shaderCount; i++)
			{
				long start = reader.BaseStream.Position;
				bool isVertex = SkipShader(reader);
				if (!isVertex)
				{
					pixelShader = Slice(sprite, HEADER_SIZE + start, reader.BaseStream.Position - start);
				}
			}
			int parameterCount = reader.ReadInt32();
			long parametersStart = reader.BaseStream.Position;
			for (int i = 0; i < parameterCount; i++)
			{
				SkipParameter(reader);
			}
			byte[] spriteParameters = Slice(sprite, HEADER_SIZE + parametersStart, reader.BaseStream.Position - parametersStart);

			MemoryStream output = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(output);
			writer.Write(sprite, 0, 6);
			writer.Write(key);
			writer.Write(0);
			writer.Write(1);
			writer.Write(pixelShader);
			writer.Write(parameterCount + parameters.Count);
			writer.Write(spriteParameters);
			foreach (KeyValuePair<string, int> parameter in parameters)
			{
				bool texture = parameter.Value == 0;
				writer.Write(texture ? CLASS_OBJECT : parameter.Value == 1 ? CLASS_SCALAR : CLASS_VECTOR);
				writer.Write(texture ? TYPE_TEXTURE_2D : TYPE_SINGLE);
				writer.Write(parameter.Key);
				writer.Write("");
				writer.Write(0);
				writer.Write((byte)(texture ? 0 : 1));
				writer.Write((byte)parameter.Value);
				writer.Write(0);
				writer.Write(0);
				for (int i = 0; i < parameter.Value; i++)
				{
					writer.Write(0f);
				}
			}
			writer.Write(1);
			writer.Write("Placeholder");
			writer.Write(0);
			writer.Write(1);
			writer.Write("P0");
			writer.Write(0);
			writer.Write(-1);
			writer.Write(0);
			writer.Write(false);
			writer.Write(false);
			writer.Write(false);
			writer.Write(MGFX_SIGNATURE);
			return new Effect(device, output.ToArray());
		}

		private static bool SkipShader(BinaryReader reader)
		{
			bool isVertex = reader.ReadBoolean();
			reader.ReadBytes(reader.ReadInt32());
			int samplers = reader.ReadByte();
			for (int i = 0; i < samplers; i++)
			{
				reader.ReadBytes(3);
				if (reader.ReadBoolean())
				{
					reader.ReadBytes(3 + 4 + 1 + 4 + 4 + 4);
				}
				reader.ReadString();
				reader.ReadByte();
			}
			reader.ReadBytes(reader.ReadByte());
			int attributes = reader.ReadByte();
			for (int i = 0; i < attributes; i++)
			{
				reader.ReadString();
				reader.ReadBytes(2 + 2);
			}
			return isVertex;
		}

		private static void SkipParameter(BinaryReader reader)
		{
			reader.ReadByte();
			byte type = reader.ReadByte();
			reader.ReadString();
			reader.ReadString();
			reader.ReadInt32();
			int rows = reader.ReadByte();
			int columns = reader.ReadByte();
			int elements = reader.ReadInt32();
			for (int i = 0; i < elements; i++)
			{
				SkipParameter(reader);
			}
			int members = reader.ReadInt32();
			for (int i = 0; i < members; i++)
			{
				SkipParameter(reader);
			}
			if (elements == 0 && members == 0 && type >= 1 && type <= TYPE_SINGLE)
			{
				reader.ReadBytes(rows * columns * 4);
			}
		}

		private static byte[] Slice(byte[] bytes, long start, long length)
		{
			byte[] slice = new byte[length];
			Array.Copy(bytes, start, slice, 0, length);
			return slice;
		}
	}
}
