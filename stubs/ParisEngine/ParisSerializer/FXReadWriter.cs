// Engine stand-in: FXReadWriter, the fields every effect stores after the animated object's.
using System.Collections.Generic;
using System.IO;
using Paris.Engine;

namespace ParisSerializer
{
	/// <summary>
	/// A template stores whether the effect ends with its animation and whether it outlives its
	/// scene; a placed instance adds nothing.
	/// </summary>
	public class FXReadWriter : AnimatedGameObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.FX";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new FX();
			}
			base.Read(reader, ref obj);
			FX typedObj = (FX)obj;
			if (!ParisObject.SerializingInstances)
			{
				typedObj.DieOnFinish = reader.ReadBoolean();
				typedObj.Persistent = reader.ReadBoolean();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			FX typedObj = (FX)obj;
			if (!ParisObject.SerializingInstances)
			{
				writer.Write(typedObj.DieOnFinish);
				writer.Write(typedObj.Persistent);
			}
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> result = base.GetDendencies(obj);
			result.Add("ParisSerializer.FXReadWriter");
			return result;
		}
	}
}
