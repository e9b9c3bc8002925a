/*
 * Serializes a KnifeThrower enemy to and from binary, following the enemy base read-writer's data
 * with eight values: seven 4-byte floats and one 4-byte int, 32 bytes in all. Read and Write each
 * call the base first and then handle the same fields in the same order. Both branch on the static
 * ParisObject.SerializingInstances flag. GetDendencies extends the base list with this
 * read-writer's name and a source path.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class KnifeThrowerReadWriter : EnemyReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.KnifeThrower"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // A null obj is replaced by a new KnifeThrower. Otherwise the existing instance
            // receives the values.
            if (obj == null)
			{
				obj = new KnifeThrower();
			}

            base.Read(reader, ref obj);

			KnifeThrower knifethrower = (KnifeThrower)obj;

			// Both modes use the same field order, so data written in one mode has the same layout
			// as the other.
			if(ParisObject.SerializingInstances)
			{
				knifethrower.InitialDelay = reader.ReadSingle(); 
				knifethrower.KnifeSpeed = reader.ReadSingle(); 
				knifethrower.ShootDelayAngry = reader.ReadSingle(); 
				knifethrower.ShootDelayCloseRange = reader.ReadSingle(); 
				knifethrower.ShootDelayNormal = reader.ReadSingle(); 
				knifethrower.ShootSpreadAngle = reader.ReadSingle(); 
				// ShootSpreadProjectileCount is the only Int32 in the sequence. Reading it with
				// another width would misalign every field after it, starting with TurnDelay.
				knifethrower.ShootSpreadProjectileCount = reader.ReadInt32(); 
				knifethrower.TurnDelay = reader.ReadSingle(); 
			} 
			else 
			{
				knifethrower.InitialDelay = reader.ReadSingle(); 
				knifethrower.KnifeSpeed = reader.ReadSingle(); 
				knifethrower.ShootDelayAngry = reader.ReadSingle(); 
				knifethrower.ShootDelayCloseRange = reader.ReadSingle(); 
				knifethrower.ShootDelayNormal = reader.ReadSingle(); 
				knifethrower.ShootSpreadAngle = reader.ReadSingle(); 
				knifethrower.ShootSpreadProjectileCount = reader.ReadInt32(); 
				knifethrower.TurnDelay = reader.ReadSingle(); 
			} 
		} 

		public override void Write(BinaryWriter writer, object obj) 
        {
			base.Write(writer, obj);

            KnifeThrower knifethrower = (KnifeThrower)obj; 

			if(ParisObject.SerializingInstances)
			{
				writer.Write(knifethrower.InitialDelay); 
				writer.Write(knifethrower.KnifeSpeed); 
				writer.Write(knifethrower.ShootDelayAngry); 
				writer.Write(knifethrower.ShootDelayCloseRange); 
				writer.Write(knifethrower.ShootDelayNormal); 
				writer.Write(knifethrower.ShootSpreadAngle); 
				// The Write overload follows the property's type, which must stay a 4-byte int to
				// match the ReadInt32 call in Read.
				writer.Write(knifethrower.ShootSpreadProjectileCount); 
				writer.Write(knifethrower.TurnDelay); 
			} 
			else 
			{
				writer.Write(knifethrower.InitialDelay); 
				writer.Write(knifethrower.KnifeSpeed); 
				writer.Write(knifethrower.ShootDelayAngry); 
				writer.Write(knifethrower.ShootDelayCloseRange); 
				writer.Write(knifethrower.ShootDelayNormal); 
				writer.Write(knifethrower.ShootSpreadAngle); 
				writer.Write(knifethrower.ShootSpreadProjectileCount); 
				writer.Write(knifethrower.TurnDelay); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			KnifeThrower knifethrower = (KnifeThrower)obj; 
			List<string> dependencies = base.GetDendencies(obj); 

            // The read-writer's own type name is added after everything the base reported.
            dependencies.Add("ParisSerializer.KnifeThrowerReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\KnifeThrowerSerializer.cs");
			return dependencies; 
		} 
	} 
} 
