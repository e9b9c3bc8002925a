/*
 * Converts a Kamikaze actor to and from a binary stream and lists the names it depends on. Read
 * and Write both run the enemy base read-writer first, so the base's bytes always come before this
 * class's 12 bytes: three 4-byte floats. Both methods branch on the static
 * ParisObject.SerializingInstances flag.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class KamikazeReadWriter : EnemyReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.Kamikaze"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // A null obj gets a new Kamikaze; a non-null one is filled in place and stays the
            // caller's object through ref.
            if (obj == null)
            {
                obj = new Kamikaze();
            }

			base.Read(reader, ref obj); 

			Kamikaze kamikaze = (Kamikaze)obj; 

			// Both modes read ExplosionDamage, RunAccel and RunSpeed in that order, the same order
			// Write emits them.
			if(ParisObject.SerializingInstances)
			{
				kamikaze.ExplosionDamage = reader.ReadSingle(); 
				kamikaze.RunAccel = reader.ReadSingle(); 
				kamikaze.RunSpeed = reader.ReadSingle(); 
			} 
			else 
			{
				kamikaze.ExplosionDamage = reader.ReadSingle(); 
				kamikaze.RunAccel = reader.ReadSingle(); 
				kamikaze.RunSpeed = reader.ReadSingle(); 
			} 
		} 

		public override void Write(BinaryWriter writer, object obj) 
        {
			base.Write(writer, obj);

            Kamikaze kamikaze = (Kamikaze)obj; 

			if(ParisObject.SerializingInstances)
			{
				writer.Write(kamikaze.ExplosionDamage); 
				writer.Write(kamikaze.RunAccel); 
				writer.Write(kamikaze.RunSpeed); 
			} 
			else 
			{
				writer.Write(kamikaze.ExplosionDamage); 
				writer.Write(kamikaze.RunAccel); 
				writer.Write(kamikaze.RunSpeed); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			Kamikaze kamikaze = (Kamikaze)obj; 
			// Extends the base list with this read-writer's type name and a source path.
			List<string> dependencies = base.GetDendencies(obj); 
			
			dependencies.Add("ParisSerializer.KamikazeReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\KamikazeSerializer.cs");
			return dependencies; 
		} 
	} 
} 
