/*
 * Serializes EnemyItem objects: the Actor2dReadWriter base handles inherited state, then one extra
 * field, BaseAnimation, follows as a 4-byte int in both modes. GetDendencies adds the enum type
 * that field uses, so it is listed alongside the read/writer.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class EnemyItemReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.EnemyItem";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Creating the EnemyItem before base.Read means the base fills this instance instead
			// of making its own.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.EnemyItem();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.EnemyItem serialize = (Paris.Game.Actor.Objects.EnemyItem)obj;
			
			if (ParisObject.SerializingInstances)
			{
				// The int is cast straight to the enum, with no range check.
				serialize.BaseAnimation = (Paris.AnimationData.EnemyitemsAnimList)reader.ReadInt32();
				
			}
			else
			{
				serialize.BaseAnimation = (Paris.AnimationData.EnemyitemsAnimList)reader.ReadInt32();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.EnemyItem serialize = (Paris.Game.Actor.Objects.EnemyItem)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write((int)serialize.BaseAnimation);
				
			}
			else
			{
				writer.Write((int)serialize.BaseAnimation);
				
			}
			
			
			
		}
		
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.EnemyItem target = (Paris.Game.Actor.Objects.EnemyItem)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.EnemyItemReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\EnemyItemSerializer.cs");
			
			#region Additional dependancies
			
			
			// Listed because BaseAnimation, read and written above, is of this enum type.
			deps.Add( "Paris.AnimationData.EnemyitemsAnimList" );
			
			
			#endregion
			
			
			return deps;
		}
	}
}
