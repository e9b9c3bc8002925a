/*
 * Serializes BreakableObject to and from a binary stream and lists the names it depends on. Read
 * and Write each let the CharacterReadWriter base handle inherited state first, then handle eight
 * fields of their own in one fixed order, so the stream holds the base data followed by these
 * fields. The layout is the same under both values of ParisObject.SerializingInstances.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class BreakableObjectReadWriter : CharacterReadWriter
	{
		/// <summary>
		/// Names the game type this read/writer is tied to, as a namespace-qualified string.
		/// </summary>
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.BreakableObject";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// A null obj means a new object is wanted; it is built as the most derived type before
			// base.Read runs, so the base read/writer fills an existing BreakableObject and the
			// cast below succeeds.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.BreakableObject();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.BreakableObject serialize = (Paris.Game.Actor.Objects.BreakableObject)obj;
			
			if (ParisObject.SerializingInstances)
			{
				// Enums are stored as 4-byte int32 values and cast straight back, with no range
				// check, so an int outside the defined members still loads as that number.
				serialize.BreakableType = (Paris.Game.Actor.Objects.BreakableObject.BreakableTypes)reader.ReadInt32();
				serialize.DeathTimer = reader.ReadSingle();
				serialize.ExplosionPattern = (Paris.Game.Actor.BigExplosionFX.Patterns)reader.ReadInt32();
				serialize.HasExplosionTrap = reader.ReadBoolean();
				serialize.HasGravity = reader.ReadBoolean();
				serialize.HasPoisonTrap = reader.ReadBoolean();
				serialize.PhysicalCollision = reader.ReadBoolean();
				serialize.SpawnDebrisOnDeath = reader.ReadBoolean();
				
			}
			else
			{
				// Same sequence as the instance branch (enum, float, enum, then five booleans);
				// any change here must be mirrored in both Write branches.
				serialize.BreakableType = (Paris.Game.Actor.Objects.BreakableObject.BreakableTypes)reader.ReadInt32();
				serialize.DeathTimer = reader.ReadSingle();
				serialize.ExplosionPattern = (Paris.Game.Actor.BigExplosionFX.Patterns)reader.ReadInt32();
				serialize.HasExplosionTrap = reader.ReadBoolean();
				serialize.HasGravity = reader.ReadBoolean();
				serialize.HasPoisonTrap = reader.ReadBoolean();
				serialize.PhysicalCollision = reader.ReadBoolean();
				serialize.SpawnDebrisOnDeath = reader.ReadBoolean();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			// Base fields are written first, matching the order in which Read consumes them.
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.BreakableObject serialize = (Paris.Game.Actor.Objects.BreakableObject)obj;
			
			if (ParisObject.SerializingInstances)
			{
				// The two enums and the float take four bytes each and each bool one byte, so this
				// block adds 4 + 4 + 4 + 5 = 17 bytes after the base data.
				writer.Write((int)serialize.BreakableType);
				writer.Write( serialize.DeathTimer );
				writer.Write((int)serialize.ExplosionPattern);
				writer.Write( serialize.HasExplosionTrap );
				writer.Write( serialize.HasGravity );
				writer.Write( serialize.HasPoisonTrap );
				writer.Write( serialize.PhysicalCollision );
				writer.Write( serialize.SpawnDebrisOnDeath );
				
			}
			else
			{
				writer.Write((int)serialize.BreakableType);
				writer.Write( serialize.DeathTimer );
				writer.Write((int)serialize.ExplosionPattern);
				writer.Write( serialize.HasExplosionTrap );
				writer.Write( serialize.HasGravity );
				writer.Write( serialize.HasPoisonTrap );
				writer.Write( serialize.PhysicalCollision );
				writer.Write( serialize.SpawnDebrisOnDeath );
				
			}
			
			
			
		}
		
		/// <summary>
		/// Extends the base list with this read/writer's name, its generator source path and the
		/// two nested enum types it stores, written with '+' as reflection names nested types.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.BreakableObject target = (Paris.Game.Actor.Objects.BreakableObject)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.BreakableObjectReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\BreakableObjectSerializer.cs");
			
			#region Additional dependancies
			
			
			deps.Add( "Paris.Game.Actor.Objects.BreakableObject+BreakableTypes" );
			
			
			
			deps.Add( "Paris.Game.Actor.BigExplosionFX+Patterns" );
			
			
			#endregion
			
			
			return deps;
		}
	}
}
