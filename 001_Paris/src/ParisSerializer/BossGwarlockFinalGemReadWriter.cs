/*
 * Serializes a BossGwarlockFinalGem purely through Actor2dReadWriter. Read and Write add no bytes
 * of their own in either ParisObject.SerializingInstances mode, so the stream is exactly the base
 * actor data.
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
	 				/// Derives from Actor2dReadWriter, not EnemyReadWriter, so its base data is the
	 				/// plain actor layout.
	 				/// </summary>
	 				public class BossGwarlockFinalGemReadWriter : Actor2dReadWriter
				{
					public override string LinkedClass() { return "Paris.Game.Actor.BossGwarlockFinalGem"; }
					
						
					public override void Read(BinaryReader reader, ref object obj)
					{
						// A null obj is replaced by a new gem before base.Read, so the ref
						// parameter returns the created object.
						if (obj == null)
							obj = new Paris.Game.Actor.BossGwarlockFinalGem();
							
						base.Read(reader, ref obj);
	
						Paris.Game.Actor.BossGwarlockFinalGem boss_gwarlock_final_gem = (Paris.Game.Actor.BossGwarlockFinalGem)(obj);
						
						
													if (ParisObject.SerializingInstances){
							
						}
						else {
							
						}
												}
						
					public override void Write(BinaryWriter writer, object obj)
					{
						base.Write(writer, obj);
						
						Paris.Game.Actor.BossGwarlockFinalGem boss_gwarlock_final_gem = (Paris.Game.Actor.BossGwarlockFinalGem)(obj);
						
													// Both branches are empty. Any field added must be
													// written here at the same position Read reads it.
													if (ParisObject.SerializingInstances){
							
						}
						else {
							
						}
												}
						
					public override List<string> GetDendencies(object obj)
					{
						Paris.Game.Actor.BossGwarlockFinalGem boss_gwarlock_final_gem = (Paris.Game.Actor.BossGwarlockFinalGem)(obj);
						List<string> dependentSerializers = base.GetDendencies(obj);
						
						// Only this reader-writer's name and a source path are appended to the
						// base list.
						dependentSerializers.Add("ParisSerializer.BossGwarlockFinalGemReadWriter");
dependentSerializers.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockFinalGemSerializer.cs");

						
						return dependentSerializers;
					}
				}
			
}
