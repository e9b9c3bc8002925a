// Engine stand-in: GameObject2dReadWriter, the fields every game object stores before its own.
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	/// <summary>
	/// A placed instance stores its name, its position, whether it starts active and its own
	/// drawing layer; a template stores the drawing layer of its class.
	/// </summary>
	public class GameObject2dReadWriter : ParisObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.GameObject2d";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new GameObject2d();
			}
			base.Read(reader, ref obj);
			GameObject2d typedObj = (GameObject2d)obj;
			if (ParisObject.SerializingInstances)
			{
				typedObj.Name = reader.ReadString();
				float x = reader.ReadSingle();
				float y = reader.ReadSingle();
				float z = reader.ReadSingle();
				typedObj.InitialPosition = new Vector3(x, y, z);
				typedObj.Position = typedObj.InitialPosition;
				typedObj.StartActive = reader.ReadBoolean();
				typedObj.InstancePriority = (PrioritySettings.Priority)reader.ReadInt32();
			}
			else
			{
				typedObj.ClassPriority = (PrioritySettings.Priority)reader.ReadInt32();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			GameObject2d typedObj = (GameObject2d)obj;
			if (ParisObject.SerializingInstances)
			{
				writer.Write(typedObj.Name == null ? "" : typedObj.Name);
				writer.Write(typedObj.InitialPosition.X);
				writer.Write(typedObj.InitialPosition.Y);
				writer.Write(typedObj.InitialPosition.Z);
				writer.Write(typedObj.StartActive);
				writer.Write((int)typedObj.InstancePriority);
			}
			else
			{
				writer.Write((int)typedObj.ClassPriority);
			}
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> result = base.GetDendencies(obj);
			result.Add("ParisSerializer.GameObject2dReadWriter");
			result.Add("Paris.PrioritySettings+Priority");
			return result;
		}
	}
}
