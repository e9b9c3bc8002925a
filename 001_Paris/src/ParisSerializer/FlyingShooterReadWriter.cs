/*
 * Serializes FlyingShooter enemies to and from a binary stream, writing the shooter's delay,
 * count, offset and distance settings after the EnemyReadWriter base data. The Vector3
 * ShootCenterOffset is split into three floats on write and put back together on read. Both
 * methods branch on the static ParisObject.SerializingInstances flag, with the same fields in each
 * branch. GetDendencies extends the base list with this read-writer's name and a source path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Game;
using Paris.Game.Actor;

namespace ParisSerializer
{
    public class FlyingShooterReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.FlyingShooter";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                // A new FlyingShooter is created only for a null obj. A supplied object has its
                // fields overwritten.
                obj = new FlyingShooter();
            }

            base.Read(reader, ref obj);

            FlyingShooter newObj = (FlyingShooter)obj;

            // Each branch reads seven floats, 28 bytes after the base data.
            if (ParisObject.SerializingInstances)
            {
                newObj.InitialDelay = reader.ReadSingle();

                // ShootAttackCount is read with ReadSingle as a 4-byte float, so the matching
                // write must also produce exactly 4 bytes or every later field shifts.
                newObj.ShootAttackCount = reader.ReadSingle();

                // The offset is read as X, Y, Z. For (0, 12, -4) the stream holds 0, 12, -4 in
                // that order, matching the component writes in Write.
                var ShootCenterOffsetX = reader.ReadSingle();
                var ShootCenterOffsetY = reader.ReadSingle();
                var ShootCenterOffsetZ = reader.ReadSingle();
                newObj.ShootCenterOffset = new Microsoft.Xna.Framework.Vector3(ShootCenterOffsetX, ShootCenterOffsetY, ShootCenterOffsetZ);

                newObj.ShootDelay = reader.ReadSingle();

                newObj.ShootStartDistance = reader.ReadSingle();
            }
            else
            {
                // Same seven floats in the same order as the instance branch.
                newObj.InitialDelay = reader.ReadSingle();

                newObj.ShootAttackCount = reader.ReadSingle();

                var ShootCenterOffsetX = reader.ReadSingle();
                var ShootCenterOffsetY = reader.ReadSingle();
                var ShootCenterOffsetZ = reader.ReadSingle();
                newObj.ShootCenterOffset = new Microsoft.Xna.Framework.Vector3(ShootCenterOffsetX, ShootCenterOffsetY, ShootCenterOffsetZ);

                newObj.ShootDelay = reader.ReadSingle();

                newObj.ShootStartDistance = reader.ReadSingle();

            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FlyingShooter castedObj = (FlyingShooter)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.ShootAttackCount);

                // The components go out as three separate floats, X then Y then Z, since the
                // vector is stored only as its parts.
                writer.Write(castedObj.ShootCenterOffset.X);
                writer.Write(castedObj.ShootCenterOffset.Y);
                writer.Write(castedObj.ShootCenterOffset.Z);

                writer.Write(castedObj.ShootDelay);

                writer.Write(castedObj.ShootStartDistance);
            }
            else 
            {
                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.ShootAttackCount);

                writer.Write(castedObj.ShootCenterOffset.X);
                writer.Write(castedObj.ShootCenterOffset.Y);
                writer.Write(castedObj.ShootCenterOffset.Z);

                writer.Write(castedObj.ShootDelay);

                writer.Write(castedObj.ShootStartDistance);
            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            FlyingShooter castedObj = (FlyingShooter)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FlyingShooterReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingShooterSerializer.cs");

            return dependancies;
        }
    }
}
