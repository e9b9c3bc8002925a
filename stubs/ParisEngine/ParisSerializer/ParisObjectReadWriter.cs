// Engine stand-in: ParisObjectReadWriter, the root of the read-writers of engine objects.
using System.Collections.Generic;
using System.IO;
using Paris.Engine;

namespace ParisSerializer
{
	/// <summary>
	/// A ParisObject stores nothing of its own: the read-writers of its subclasses call this one
	/// first, and it makes the object when none is given.
	/// </summary>
	public class ParisObjectReadWriter : BinaryReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.ParisObject";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new ParisObject();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> result = base.GetDendencies(obj);
			result.Add("ParisSerializer.ParisObjectReadWriter");
			return result;
		}
	}
}
