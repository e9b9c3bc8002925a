/*
 * Maps an AnimatedTrigger to and from a binary stream. The trigger base fields come first, then
 * the AnimationSet string. GetDendencies appends this type's entries to the base list.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Microsoft.Xna.Framework.Graphics;

	public class AnimatedTriggerReadWriter : TriggerReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.AnimatedTrigger";
		}
		
		/// <summary>
		/// When the caller passes null a new AnimatedTrigger is created; otherwise the given object
		/// is filled in place. base.Read runs first because Write puts the base fields ahead of
		/// AnimationSet.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.AnimatedTrigger();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.AnimatedTrigger)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				senum.AnimationSet = reader.ReadString();
			}
			else
			{
				senum.AnimationSet = reader.ReadString();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.AnimatedTrigger)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// A null AnimationSet is written as an empty string, so it reads back as "" rather
				// than null.
				writer.Write((senum.AnimationSet == null ? "" : senum.AnimationSet));
			}
			else
			{
				writer.Write((senum.AnimationSet == null ? "" : senum.AnimationSet));
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.AnimatedTrigger)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.AnimatedTriggerReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\AnimatedTriggerSerializer.cs");
			if (senum.AnimationSet != null && senum.AnimationSet.Length > 0)
			{
				result.Add("Data\\" + senum.AnimationSet);
			}
			return result;
		}
		
	}
}
