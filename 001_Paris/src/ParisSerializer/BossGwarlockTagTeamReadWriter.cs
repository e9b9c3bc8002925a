/*
 * Serializes a BossGwarlockTagTeam using only the Actor2dReadWriter base data, because this type
 * adds no fields to the stream. Read and Write still create or cast the derived type.
 * GetDendencies adds two fixed entries to the base list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris.Game.Actor;
using Paris;
using Paris.Engine;
using Microsoft.Xna.Framework;
using ParisSerializer;



namespace ParisSerializer
{
	public class BossGwarlockTagTeamReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossGwarlockTagTeam";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new BossGwarlockTagTeam();
				
			base.Read(reader, ref obj);
			BossGwarlockTagTeam _ParisObject = (BossGwarlockTagTeam)obj;
			
			// Both branches are empty, so this type's stream bytes are exactly the base data. The
			// cast above still requires obj to be a BossGwarlockTagTeam.
			if (ParisObject.SerializingInstances)
			{
				
			}else{
				
			}
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			BossGwarlockTagTeam _ParisObject = (BossGwarlockTagTeam)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
			}else{
				
			}
		}
		
		public override List<string> GetDendencies(object obj)
		{
            BossGwarlockTagTeam _ParisObject = (BossGwarlockTagTeam)obj;
            List<String> dependencies = base.GetDendencies(obj);

			
			dependencies.Add("ParisSerializer.BossGwarlockTagTeamReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockTagTeamSerializer.cs");
			
			return dependencies;
		}
		
	}//End base
}//End Namespace
