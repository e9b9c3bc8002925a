/*
 * Read and Write must mirror each other field for field after the base GameObject2d data. Both
 * branch on ParisObject.SerializingInstances, so a file has to be read with that flag set the same
 * way as when it was written; otherwise the reader takes the wrong number of integers.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Engine.GameObject;

	/// <summary>
	/// Reads and writes Trigger data after the GameObject2dReadWriter fields: ClassZone in both
	/// layouts, then InstanceZone and the Targets in instance data. A target is stored as the id
	/// of the object its handle names.
	/// </summary>
	public class TriggerReadWriter : GameObject2dReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Trigger";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			// An object passed in is filled in place; only a null one is replaced by a new
			// Trigger.
			if (obj == null)
			{
				obj = new Paris.Game.Trigger();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Trigger)obj;

			// C# evaluates arguments left to right, so the four reads land on X, Y, Width and
			// Height in the order Write emits them.
			senum.ClassZone = new Microsoft.Xna.Framework.Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				senum.InstanceZone = new Microsoft.Xna.Framework.Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
				int targetCount = reader.ReadInt32();
				// Cleared first, so reading into an existing trigger replaces its targets instead
				// of appending to them.
				senum.Targets.Clear();
				for (int i = 0; i < targetCount; i++)
				{
					senum.Targets.Add(new GameObjectHandle(reader.ReadInt32()));
				}
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Trigger)obj;

			writer.Write(senum.ClassZone.X);
			writer.Write(senum.ClassZone.Y);
			writer.Write(senum.ClassZone.Width);
			writer.Write(senum.ClassZone.Height);
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(senum.InstanceZone.X);
				writer.Write(senum.InstanceZone.Y);
				writer.Write(senum.InstanceZone.Width);
				writer.Write(senum.InstanceZone.Height);
				// The count precedes the ids so Read knows how many follow; two targets take three
				// integers.
				writer.Write(senum.Targets.Count);
				for (int i = 0; i < senum.Targets.Count; i++)
				{
					writer.Write(senum.Targets[i].Id);
				}
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.TriggerReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\TriggerSerializer.cs");
			return result;
		}

	}
}
