/*
 * Serializes a LaserWatcher enemy to and from binary after the enemy base read-writer's data. The
 * field set depends on the static ParisObject.SerializingInstances flag. Instance mode stores 12
 * values, 56 bytes. The other mode drops LaserBeginAnimDuration and LaserResidueAnimDuration and
 * stores 10 values, 48 bytes. Read and Write must take the same branch for a given stream, because
 * nothing in the data records which mode wrote it.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class LaserWatcherReadWriter : EnemyReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.LaserWatcher"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // A new LaserWatcher is made only when the caller passes null.
            if (obj == null)
            {
                obj = new LaserWatcher();
            }

            base.Read(reader, ref obj);
            
            LaserWatcher laserwatcher = (LaserWatcher)obj;

			// Eleven floats plus the 12-byte LaserOffset: 6×4 + 12 + 5×4 = 56 bytes, with
			// LaserOffset rebuilt from X, Y, Z in that order.
			if(ParisObject.SerializingInstances)
			{
				laserwatcher.AlertCooldown = reader.ReadSingle(); 
				laserwatcher.AlertRadius = reader.ReadSingle(); 
				laserwatcher.BlinkDuration = reader.ReadSingle(); 
				laserwatcher.DetectRadius = reader.ReadSingle(); 
				laserwatcher.LaserBeginAnimDuration = reader.ReadSingle(); 
				laserwatcher.LaserDamage = reader.ReadSingle(); 
				float LaserOffsetX = reader.ReadSingle(); float LaserOffsetY = reader.ReadSingle(); float LaserOffsetZ = reader.ReadSingle(); 
				laserwatcher.LaserOffset = new Microsoft.Xna.Framework.Vector3(LaserOffsetX, LaserOffsetY, LaserOffsetZ); 
				laserwatcher.LaserResidueAnimDuration = reader.ReadSingle(); 
				laserwatcher.LaserRotationAccel = reader.ReadSingle(); 
				laserwatcher.LaserRotationMaxSpeed = reader.ReadSingle(); 
				laserwatcher.LaserWarningDuration = reader.ReadSingle(); 
				laserwatcher.ShootDelay = reader.ReadSingle(); 
			} 
			else 
			{
				// Ten values, 48 bytes. LaserBeginAnimDuration and LaserResidueAnimDuration are
				// left untouched on the object.
				laserwatcher.AlertCooldown = reader.ReadSingle(); 
				laserwatcher.AlertRadius = reader.ReadSingle(); 
				laserwatcher.BlinkDuration = reader.ReadSingle(); 
				laserwatcher.DetectRadius = reader.ReadSingle(); 
				laserwatcher.LaserDamage = reader.ReadSingle(); 
				float LaserOffsetX = reader.ReadSingle(); float LaserOffsetY = reader.ReadSingle(); float LaserOffsetZ = reader.ReadSingle(); 
				laserwatcher.LaserOffset = new Microsoft.Xna.Framework.Vector3(LaserOffsetX, LaserOffsetY, LaserOffsetZ); 
				laserwatcher.LaserRotationAccel = reader.ReadSingle(); 
				laserwatcher.LaserRotationMaxSpeed = reader.ReadSingle(); 
				laserwatcher.LaserWarningDuration = reader.ReadSingle(); 
				laserwatcher.ShootDelay = reader.ReadSingle(); 
			} 
		} 

		public override void Write(BinaryWriter writer, object obj)
        {
			base.Write(writer, obj);

			LaserWatcher laserwatcher = (LaserWatcher)obj; 

			// Order here must equal the instance-mode Read branch field for field.
			if(ParisObject.SerializingInstances)
			{
				writer.Write(laserwatcher.AlertCooldown); 
				writer.Write(laserwatcher.AlertRadius); 
				writer.Write(laserwatcher.BlinkDuration); 
				writer.Write(laserwatcher.DetectRadius); 
				writer.Write(laserwatcher.LaserBeginAnimDuration); 
				writer.Write(laserwatcher.LaserDamage); 
				writer.Write(laserwatcher.LaserOffset.X); writer.Write(laserwatcher.LaserOffset.Y); writer.Write(laserwatcher.LaserOffset.Z); 
				writer.Write(laserwatcher.LaserResidueAnimDuration); 
				writer.Write(laserwatcher.LaserRotationAccel); 
				writer.Write(laserwatcher.LaserRotationMaxSpeed); 
				writer.Write(laserwatcher.LaserWarningDuration); 
				writer.Write(laserwatcher.ShootDelay); 
			} 
			else 
			{
				// Matches the non-instance Read branch, leaving out the two animation durations.
				writer.Write(laserwatcher.AlertCooldown); 
				writer.Write(laserwatcher.AlertRadius); 
				writer.Write(laserwatcher.BlinkDuration); 
				writer.Write(laserwatcher.DetectRadius); 
				writer.Write(laserwatcher.LaserDamage); 
				writer.Write(laserwatcher.LaserOffset.X); writer.Write(laserwatcher.LaserOffset.Y); writer.Write(laserwatcher.LaserOffset.Z); 
				writer.Write(laserwatcher.LaserRotationAccel); 
				writer.Write(laserwatcher.LaserRotationMaxSpeed); 
				writer.Write(laserwatcher.LaserWarningDuration); 
				writer.Write(laserwatcher.ShootDelay); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			LaserWatcher laserwatcher = (LaserWatcher)obj; 
			List<string> dependencies = base.GetDendencies(obj); 

			// Appends this read-writer's type name and a source path to the base's dependencies.
			dependencies.Add("ParisSerializer.LaserWatcherReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\LaserWatcherSerializer.cs");
			return dependencies; 
		} 
	} 
} 
