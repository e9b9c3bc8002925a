// Engine stand-in: AnimatedGameObjectReadWriter, the fields every animated object stores after the game object's.
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.GameObject;

namespace ParisSerializer
{
	/// <summary>
	/// A template stores its animation set and the offset it is drawn at; a placed instance
	/// stores its facing.
	/// </summary>
	public class AnimatedGameObjectReadWriter : GameObject2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.GameObject.AnimatedGameObject";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new AnimatedGameObject();
			}
			base.Read(reader, ref obj);
			AnimatedGameObject typedObj = (AnimatedGameObject)obj;
			if (ParisObject.SerializingInstances)
			{
				typedObj.FaceRightOnStart = reader.ReadBoolean();
			}
			else
			{
				string animationSet = reader.ReadString();
				typedObj.AnimationSet = animationSet.Length > 0 ? animationSet : null;
				float x = reader.ReadSingle();
				float y = reader.ReadSingle();
				float z = reader.ReadSingle();
				typedObj.AnimationOffset = new Vector3(x, y, z);
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			AnimatedGameObject typedObj = (AnimatedGameObject)obj;
			if (ParisObject.SerializingInstances)
			{
				writer.Write(typedObj.FaceRightOnStart);
			}
			else
			{
				writer.Write(typedObj.AnimationSet == null ? "" : typedObj.AnimationSet);
				writer.Write(typedObj.AnimationOffset.X);
				writer.Write(typedObj.AnimationOffset.Y);
				writer.Write(typedObj.AnimationOffset.Z);
			}
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> result = base.GetDendencies(obj);
			result.Add("ParisSerializer.AnimatedGameObjectReadWriter");
			return result;
		}
	}
}
