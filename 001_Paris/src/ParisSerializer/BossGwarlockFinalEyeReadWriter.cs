/*
 * Serializes a BossGwarlockFinalEye purely through EnemyReadWriter. The branches in Read and Write
 * are empty, so the stream holds only the base enemy data whichever value
 * ParisObject.SerializingInstances has.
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
	 				public class BossGwarlockFinalEyeReadWriter : EnemyReadWriter
				{
					public override string LinkedClass() { return "Paris.Game.Actor.BossGwarlockFinalEye"; }
					
						
					/// <summary>
					/// A null obj is replaced by a new eye before base.Read, and the ref parameter
					/// hands it back to the caller.
					/// </summary>
					public override void Read(BinaryReader reader, ref object obj)
					{
						if (obj == null)
							obj = new Paris.Game.Actor.BossGwarlockFinalEye();
							
						base.Read(reader, ref obj);
	
						Paris.Game.Actor.BossGwarlockFinalEye boss_gwarlock_final_eye = (Paris.Game.Actor.BossGwarlockFinalEye)(obj);
						
						
													// Nothing is read in either mode. Any field added to
													// the eye must go into matching branches here and in
													// Write.
													if (ParisObject.SerializingInstances){
							
						}
						else {
							
						}
												}
						
					public override void Write(BinaryWriter writer, object obj)
					{
						base.Write(writer, obj);
						
						Paris.Game.Actor.BossGwarlockFinalEye boss_gwarlock_final_eye = (Paris.Game.Actor.BossGwarlockFinalEye)(obj);
						
													if (ParisObject.SerializingInstances){
							
						}
						else {
							
						}
												}
						
					public override List<string> GetDendencies(object obj)
					{
						Paris.Game.Actor.BossGwarlockFinalEye boss_gwarlock_final_eye = (Paris.Game.Actor.BossGwarlockFinalEye)(obj);
						List<string> dependentSerializers = base.GetDendencies(obj);
						
						// Appends this reader-writer's name and a source path after the base
						// entries. No data-type names are added because no own fields are stored.
						dependentSerializers.Add("ParisSerializer.BossGwarlockFinalEyeReadWriter");
dependentSerializers.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockFinalEyeSerializer.cs");

						
						return dependentSerializers;
					}
				}
			
}
