/*
 * Serializes a BossGwarlockFinalKeeper on top of Actor2dReadWriter, with two layouts chosen by
 * ParisObject.SerializingInstances. The instance layout stores DisappearDuration, the Item key as
 * a string, StartingFrameOffset and WaitDuration. The other layout stores only DisappearDuration.
 * Read and Write must see the same flag value, or every field after DisappearDuration is misread.
 */
using System.IO;
using System.Collections.Generic;

using Paris;
using Paris.Engine;
using Paris.System;


using Microsoft.Xna.Framework;

using Paris.Game.Data;
using Paris.Game.Actor;

namespace ParisSerializer
{
	 				public class BossGwarlockFinalKeeperReadWriter : Actor2dReadWriter
				{
					public override string LinkedClass() { return "Paris.Game.Actor.BossGwarlockFinalKeeper"; }
					
						
					public override void Read(BinaryReader reader, ref object obj)
					{
						// A null obj becomes a new keeper before base.Read fills the actor part.
						if (obj == null)
							obj = new Paris.Game.Actor.BossGwarlockFinalKeeper();
							
						base.Read(reader, ref obj);
	
						Paris.Game.Actor.BossGwarlockFinalKeeper boss_gwarlock_final_keeper = (Paris.Game.Actor.BossGwarlockFinalKeeper)(obj);
						
						
													// Instance layout: a float, a length-prefixed
													// string, an Int32 and a float, in that order.
													if (ParisObject.SerializingInstances){
						boss_gwarlock_final_keeper.DisappearDuration = (float)(reader.ReadSingle());
	// Item is rebuilt from its key string through the ItemIdentifier constructor. ReadString
	// expects the length-prefixed form that BinaryWriter.Write(string) produces.
	boss_gwarlock_final_keeper.Item = new Paris.Game.Data. ItemIdentifier ( 
	(string)reader.ReadString());
	boss_gwarlock_final_keeper.StartingFrameOffset = (int)(reader.ReadInt32());
	boss_gwarlock_final_keeper.WaitDuration = (float)(reader.ReadSingle());
						
						}
						else {
						// Non-instance layout: only DisappearDuration, so Item,
						// StartingFrameOffset and WaitDuration keep whatever values the object
						// already has.
						boss_gwarlock_final_keeper.DisappearDuration = (float)(reader.ReadSingle());
	
						}
												}
						
					public override void Write(BinaryWriter writer, object obj)
					{
						base.Write(writer, obj);
						
						Paris.Game.Actor.BossGwarlockFinalKeeper boss_gwarlock_final_keeper = (Paris.Game.Actor.BossGwarlockFinalKeeper)(obj);
						
													if (ParisObject.SerializingInstances){
						writer.Write((float)(boss_gwarlock_final_keeper.DisappearDuration));
	// Only the key is stored, converted with ToString. Read passes that string back to the
	// ItemIdentifier constructor.
	writer.Write((string)(boss_gwarlock_final_keeper.Item.Key.ToString()));
	writer.Write((int)(boss_gwarlock_final_keeper.StartingFrameOffset));
	writer.Write((float)(boss_gwarlock_final_keeper.WaitDuration));
						
						}
						else {
						// Matches the non-instance branch in Read: four bytes after the base data.
						writer.Write((float)(boss_gwarlock_final_keeper.DisappearDuration));
	
						}
												}
						
					public override List<string> GetDendencies(object obj)
					{
						Paris.Game.Actor.BossGwarlockFinalKeeper boss_gwarlock_final_keeper = (Paris.Game.Actor.BossGwarlockFinalKeeper)(obj);
						List<string> dependentSerializers = base.GetDendencies(obj);
						
						// Appends this reader-writer's name and a source path after the base
						// entries.
						dependentSerializers.Add("ParisSerializer.BossGwarlockFinalKeeperReadWriter");
dependentSerializers.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockFinalKeeperSerializer.cs");

						
						return dependentSerializers;
					}
				}
			
}
