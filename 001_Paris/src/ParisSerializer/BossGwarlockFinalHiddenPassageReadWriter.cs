/*
 * Serializes a BossGwarlockFinalHiddenPassage through Actor2dReadWriter alone. Both
 * ParisObject.SerializingInstances branches in Read and Write are empty, so the stream contains
 * only the base actor data and the flag has no effect on it.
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
	 				/// <summary>
	 				/// Uses the plain actor base, Actor2dReadWriter, rather than the enemy base.
	 				/// </summary>
	 				public class BossGwarlockFinalHiddenPassageReadWriter : Actor2dReadWriter
				{
					public override string LinkedClass() { return "Paris.Game.Actor.BossGwarlockFinalHiddenPassage"; }
					
						
					public override void Read(BinaryReader reader, ref object obj)
					{
						// Creating the passage before base.Read means the base class fills this
						// type, and the ref parameter returns it to the caller.
						if (obj == null)
							obj = new Paris.Game.Actor.BossGwarlockFinalHiddenPassage();
							
						base.Read(reader, ref obj);
	
						Paris.Game.Actor.BossGwarlockFinalHiddenPassage boss_gwarlock_final_hidden_passage = (Paris.Game.Actor.BossGwarlockFinalHiddenPassage)(obj);
						
						
													// No own fields in either layout. New fields need
													// matching reads here and writes in Write, in the
													// same order.
													if (ParisObject.SerializingInstances){
							
						}
						else {
							
						}
												}
						
					public override void Write(BinaryWriter writer, object obj)
					{
						base.Write(writer, obj);
						
						Paris.Game.Actor.BossGwarlockFinalHiddenPassage boss_gwarlock_final_hidden_passage = (Paris.Game.Actor.BossGwarlockFinalHiddenPassage)(obj);
						
													if (ParisObject.SerializingInstances){
							
						}
						else {
							
						}
												}
						
					public override List<string> GetDendencies(object obj)
					{
						Paris.Game.Actor.BossGwarlockFinalHiddenPassage boss_gwarlock_final_hidden_passage = (Paris.Game.Actor.BossGwarlockFinalHiddenPassage)(obj);
						List<string> dependentSerializers = base.GetDendencies(obj);
						
						// Appends this type's reader-writer name and a source path after the base
						// entries. No data types are needed because nothing of its own is stored.
						dependentSerializers.Add("ParisSerializer.BossGwarlockFinalHiddenPassageReadWriter");
dependentSerializers.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockFinalHiddenPassageSerializer.cs");

						
						return dependentSerializers;
					}
				}
			
}
