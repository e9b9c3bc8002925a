// Engine stand-in: Actor2dReadWriter, the fields every actor stores after the animated object's.
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine;

namespace ParisSerializer
{
	/// <summary>
	/// A template stores the box its body is made from; a placed instance adds nothing.
	/// </summary>
	public class Actor2dReadWriter : AnimatedGameObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.Actor2d";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Actor2d();
			}
			base.Read(reader, ref obj);
			Actor2d typedObj = (Actor2d)obj;
			if (!ParisObject.SerializingInstances)
			{
				int x = reader.ReadInt32();
				int y = reader.ReadInt32();
				int width = reader.ReadInt32();
				int height = reader.ReadInt32();
				typedObj.CollisionBox = new Rectangle(x, y, width, height);
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			Actor2d typedObj = (Actor2d)obj;
			if (!ParisObject.SerializingInstances)
			{
				writer.Write(typedObj.CollisionBox.X);
				writer.Write(typedObj.CollisionBox.Y);
				writer.Write(typedObj.CollisionBox.Width);
				writer.Write(typedObj.CollisionBox.Height);
			}
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> result = base.GetDendencies(obj);
			result.Add("ParisSerializer.Actor2dReadWriter");
			return result;
		}
	}
}
