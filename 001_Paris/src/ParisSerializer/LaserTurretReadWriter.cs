/*
 * Binary read-writer for a LaserTurret enemy whose layout depends on the static
 * ParisObject.SerializingInstances flag. In instance mode it stores 17 values after the enemy base
 * data. In the other mode it leaves out InitialDelay, LaserBeginAnimDuration,
 * LaserResidueAnimDuration and Rotate90 and stores 13. Read and Write call the base first and then
 * mirror each other branch by branch. The flag must therefore have the same value when a stream is
 * written and when it is read back.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class LaserTurretReadWriter : EnemyReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.LaserTurret"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // Null obj yields a new LaserTurret. A given object is filled in place.
            if (obj == null)
            {
                obj = new LaserTurret();
			}

            base.Read(reader, ref obj);

			LaserTurret laserturret = (LaserTurret)obj;

			// Instance-mode size after the base: ints and floats take 4 bytes, booleans 1 and
			// LaserOffset 12, so 4+4+4+1+4+4+4+4+4+4+12+4+4+1+4+4+4 = 70 bytes.
			if(ParisObject.SerializingInstances)
			{
				laserturret.AttackAnimationID = reader.ReadInt32(); 
				laserturret.ClassInitialDelay = reader.ReadSingle(); 
				laserturret.DetectorBeamSpacing = reader.ReadSingle(); 
				laserturret.HasDetector = reader.ReadBoolean(); 
				laserturret.IdleAnimationID = reader.ReadInt32(); 
				laserturret.InitialDelay = reader.ReadSingle(); 
				laserturret.LaserBeamEndSpacing = reader.ReadSingle(); 
				laserturret.LaserBeamSpacing = reader.ReadSingle(); 
				laserturret.LaserBeginAnimDuration = reader.ReadSingle(); 
				laserturret.LaserDamage = reader.ReadSingle(); 
				float LaserOffsetX = reader.ReadSingle(); float LaserOffsetY = reader.ReadSingle(); float LaserOffsetZ = reader.ReadSingle(); 
				laserturret.LaserOffset = new Microsoft.Xna.Framework.Vector3(LaserOffsetX, LaserOffsetY, LaserOffsetZ); 
				laserturret.LaserResidueAnimDuration = reader.ReadSingle(); 
				laserturret.PreAttackAnimationID = reader.ReadInt32(); 
				laserturret.Rotate90 = reader.ReadBoolean(); 
				laserturret.ShootDuration = reader.ReadSingle(); 
				laserturret.WaitDuration = reader.ReadSingle(); 
				laserturret.WarnDuration = reader.ReadSingle(); 
			} 
			else 
			{
				// This branch reads 57 bytes. The four fields it skips keep whatever value the
				// object already had: a fresh LaserTurret's defaults, or the existing values of a
				// passed-in object.
				laserturret.AttackAnimationID = reader.ReadInt32(); 
				laserturret.ClassInitialDelay = reader.ReadSingle(); 
				laserturret.DetectorBeamSpacing = reader.ReadSingle(); 
				laserturret.HasDetector = reader.ReadBoolean(); 
				laserturret.IdleAnimationID = reader.ReadInt32(); 
				laserturret.LaserBeamEndSpacing = reader.ReadSingle(); 
				laserturret.LaserBeamSpacing = reader.ReadSingle(); 
				laserturret.LaserDamage = reader.ReadSingle(); 
				float LaserOffsetX = reader.ReadSingle(); float LaserOffsetY = reader.ReadSingle(); float LaserOffsetZ = reader.ReadSingle(); 
				laserturret.LaserOffset = new Microsoft.Xna.Framework.Vector3(LaserOffsetX, LaserOffsetY, LaserOffsetZ); 
				laserturret.PreAttackAnimationID = reader.ReadInt32(); 
				laserturret.ShootDuration = reader.ReadSingle(); 
				laserturret.WaitDuration = reader.ReadSingle(); 
				laserturret.WarnDuration = reader.ReadSingle(); 
			} 
		} 

		public override void Write(BinaryWriter writer, object obj) 
        {
			base.Write(writer, obj);

            LaserTurret laserturret = (LaserTurret)obj; 

			// Every field must appear in the same position as in the matching Read branch. Adding
			// a field to one side only shifts all later values.
			if(ParisObject.SerializingInstances)
			{
				writer.Write(laserturret.AttackAnimationID); 
				writer.Write(laserturret.ClassInitialDelay); 
				writer.Write(laserturret.DetectorBeamSpacing); 
				writer.Write(laserturret.HasDetector); 
				writer.Write(laserturret.IdleAnimationID); 
				writer.Write(laserturret.InitialDelay); 
				writer.Write(laserturret.LaserBeamEndSpacing); 
				writer.Write(laserturret.LaserBeamSpacing); 
				writer.Write(laserturret.LaserBeginAnimDuration); 
				writer.Write(laserturret.LaserDamage); 
				writer.Write(laserturret.LaserOffset.X); writer.Write(laserturret.LaserOffset.Y); writer.Write(laserturret.LaserOffset.Z); 
				writer.Write(laserturret.LaserResidueAnimDuration); 
				writer.Write(laserturret.PreAttackAnimationID); 
				writer.Write(laserturret.Rotate90); 
				writer.Write(laserturret.ShootDuration); 
				writer.Write(laserturret.WaitDuration); 
				writer.Write(laserturret.WarnDuration); 
			} 
			else 
			{
				// Mirrors the non-instance Read branch: 13 values, without InitialDelay,
				// LaserBeginAnimDuration, LaserResidueAnimDuration and Rotate90.
				writer.Write(laserturret.AttackAnimationID); 
				writer.Write(laserturret.ClassInitialDelay); 
				writer.Write(laserturret.DetectorBeamSpacing); 
				writer.Write(laserturret.HasDetector); 
				writer.Write(laserturret.IdleAnimationID); 
				writer.Write(laserturret.LaserBeamEndSpacing); 
				writer.Write(laserturret.LaserBeamSpacing); 
				writer.Write(laserturret.LaserDamage); 
				writer.Write(laserturret.LaserOffset.X); writer.Write(laserturret.LaserOffset.Y); writer.Write(laserturret.LaserOffset.Z); 
				writer.Write(laserturret.PreAttackAnimationID); 
				writer.Write(laserturret.ShootDuration); 
				writer.Write(laserturret.WaitDuration); 
				writer.Write(laserturret.WarnDuration); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			LaserTurret laserturret = (LaserTurret)obj; 
			List<string> dependencies = base.GetDendencies(obj); 
			
			// The base list is kept and this read-writer's name and source path are appended.
			dependencies.Add("ParisSerializer.LaserTurretReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\LaserTurretSerializer.cs");
			return dependencies; 
		} 
	} 
} 
