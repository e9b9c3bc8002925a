// Engine stand-in: AnimatedObject2dDataReadWriter, the file layout of an animation set.
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Context
{
	/// <summary>
	/// Texture names, then each animation with its frames: texture index, rectangle, origin,
	/// duration and attack box.
	/// </summary>
	public class AnimatedObject2dDataReadWriter : BinaryReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.Context.AnimatedObject2dData";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new AnimatedObject2dData();
			}
			AnimatedObject2dData data = (AnimatedObject2dData)obj;
			int textureCount = reader.ReadInt32();
			for (int i = 0; i < textureCount; i++)
			{
				data.TextureNames.Add(reader.ReadString());
			}
			int animationCount = reader.ReadInt32();
			for (int i = 0; i < animationCount; i++)
			{
				AnimatedObject2dData.Animation animation = new AnimatedObject2dData.Animation();
				animation.name = reader.ReadString();
				animation.loop = reader.ReadBoolean();
				int frameCount = reader.ReadInt32();
				for (int j = 0; j < frameCount; j++)
				{
					AnimatedObject2dData.Frame frame = new AnimatedObject2dData.Frame();
					frame.texture = reader.ReadInt32();
					frame.rect = new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
					frame.pos = new Vector2(reader.ReadSingle(), reader.ReadSingle());
					frame.frameDuration = reader.ReadSingle();
					frame.AttackBox = new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
					animation.frame.Add(frame);
				}
				data.AnimationList.Add(animation);
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			AnimatedObject2dData data = (AnimatedObject2dData)obj;
			writer.Write(data.TextureNames.Count);
			foreach (string name in data.TextureNames)
			{
				writer.Write(name);
			}
			writer.Write(data.AnimationList.Count);
			foreach (AnimatedObject2dData.Animation animation in data.AnimationList)
			{
				writer.Write(animation.name);
				writer.Write(animation.loop);
				writer.Write(animation.frame.Count);
				foreach (AnimatedObject2dData.Frame frame in animation.frame)
				{
					writer.Write(frame.texture);
					writer.Write(frame.rect.X);
					writer.Write(frame.rect.Y);
					writer.Write(frame.rect.Width);
					writer.Write(frame.rect.Height);
					writer.Write(frame.pos.X);
					writer.Write(frame.pos.Y);
					writer.Write(frame.frameDuration);
					writer.Write(frame.AttackBox.X);
					writer.Write(frame.AttackBox.Y);
					writer.Write(frame.AttackBox.Width);
					writer.Write(frame.AttackBox.Height);
				}
			}
		}
	}
}
