/*
 * Serializes FlyingTeleporter enemies after the EnemyReadWriter base data, using one of two
 * layouts chosen by the static ParisObject.SerializingInstances flag. With the flag set, it stores
 * eleven plain floats, the Int32 WarpCount and three Vector3 warp offsets. Without the flag, it
 * stores only eight hover and warp timing floats. Read and Write must therefore run with the same
 * flag value, or the reader consumes the wrong number of bytes. GetDendencies adds this
 * read-writer's name and a source path to the base list.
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
    public class FlyingTeleporterReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.FlyingTeleporter";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                // A null obj is replaced with a new FlyingTeleporter. A supplied object keeps any
                // field that the chosen branch does not read.
                obj = new FlyingTeleporter();
            }

            base.Read(reader, ref obj);

            FlyingTeleporter newObj = (FlyingTeleporter)obj;

            // The instance layout is 11 floats, one Int32 and 9 vector floats: 11*4 + 4 + 9*4 = 84
            // bytes.
            if (ParisObject.SerializingInstances)
            {
                newObj.DodgeMaxDistance = reader.ReadSingle();

                newObj.HoverAccel = reader.ReadSingle();

                newObj.HoverPauseDuration = reader.ReadSingle();

                newObj.HoverReverseDuration = reader.ReadSingle();

                newObj.HoverSpeed = reader.ReadSingle();

                newObj.InitialShootDelay = reader.ReadSingle();

                newObj.ShootDelay = reader.ReadSingle();

                newObj.TeleportIdleDelay = reader.ReadSingle();

                newObj.WarpAppearDelay = reader.ReadSingle();

                newObj.WarpCooldown = reader.ReadSingle();

                // WarpCount sits between WarpCooldown and WarpDisappearDelay and is read as a
                // 4-byte integer, not a float.
                newObj.WarpCount = reader.ReadInt32();

                newObj.WarpDisappearDelay = reader.ReadSingle();

                // Each warp offset is three floats in X, Y, Z order, and A, B and C follow one
                // another with nothing in between.
                var WarpOffsetAX = reader.ReadSingle();
                var WarpOffsetAY = reader.ReadSingle();
                var WarpOffsetAZ = reader.ReadSingle();
                newObj.WarpOffsetA = new Microsoft.Xna.Framework.Vector3(WarpOffsetAX, WarpOffsetAY, WarpOffsetAZ);

                var WarpOffsetBX = reader.ReadSingle();
                var WarpOffsetBY = reader.ReadSingle();
                var WarpOffsetBZ = reader.ReadSingle();
                newObj.WarpOffsetB = new Microsoft.Xna.Framework.Vector3(WarpOffsetBX, WarpOffsetBY, WarpOffsetBZ);

                var WarpOffsetCX = reader.ReadSingle();
                var WarpOffsetCY = reader.ReadSingle();
                var WarpOffsetCZ = reader.ReadSingle();
                newObj.WarpOffsetC = new Microsoft.Xna.Framework.Vector3(WarpOffsetCX, WarpOffsetCY, WarpOffsetCZ);
            }
            else
            {
                // This branch reads 8 floats, 32 bytes. InitialShootDelay, ShootDelay,
                // TeleportIdleDelay, WarpCount and the three warp offsets are not read and stay at
                // their existing values.
                newObj.DodgeMaxDistance = reader.ReadSingle();

                newObj.HoverAccel = reader.ReadSingle();

                newObj.HoverPauseDuration = reader.ReadSingle();

                newObj.HoverReverseDuration = reader.ReadSingle();

                newObj.HoverSpeed = reader.ReadSingle();

                newObj.WarpAppearDelay = reader.ReadSingle();

                newObj.WarpCooldown = reader.ReadSingle();

                newObj.WarpDisappearDelay = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FlyingTeleporter castedObj = (FlyingTeleporter)obj;

            // These branches must match Read's field for field. A stream written with the flag set
            // carries 52 more bytes than one written without it.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.DodgeMaxDistance);

                writer.Write(castedObj.HoverAccel);

                writer.Write(castedObj.HoverPauseDuration);

                writer.Write(castedObj.HoverReverseDuration);

                writer.Write(castedObj.HoverSpeed);

                writer.Write(castedObj.InitialShootDelay);

                writer.Write(castedObj.ShootDelay);

                writer.Write(castedObj.TeleportIdleDelay);

                writer.Write(castedObj.WarpAppearDelay);

                writer.Write(castedObj.WarpCooldown);

                writer.Write(castedObj.WarpCount);

                writer.Write(castedObj.WarpDisappearDelay);

                // The offsets are written component by component, so Read can rebuild each Vector3
                // from three floats in a row.
                writer.Write(castedObj.WarpOffsetA.X);
                writer.Write(castedObj.WarpOffsetA.Y);
                writer.Write(castedObj.WarpOffsetA.Z);

                writer.Write(castedObj.WarpOffsetB.X);
                writer.Write(castedObj.WarpOffsetB.Y);
                writer.Write(castedObj.WarpOffsetB.Z);

                writer.Write(castedObj.WarpOffsetC.X);
                writer.Write(castedObj.WarpOffsetC.Y);
                writer.Write(castedObj.WarpOffsetC.Z);
            }
            else 
            {
                // Non-instance layout: the same first five fields, then WarpAppearDelay,
                // WarpCooldown and WarpDisappearDelay, in the order that Read's else branch
                // expects.
                writer.Write(castedObj.DodgeMaxDistance);

                writer.Write(castedObj.HoverAccel);

                writer.Write(castedObj.HoverPauseDuration);

                writer.Write(castedObj.HoverReverseDuration);

                writer.Write(castedObj.HoverSpeed);

                writer.Write(castedObj.WarpAppearDelay);

                writer.Write(castedObj.WarpCooldown);

                writer.Write(castedObj.WarpDisappearDelay);
            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            // Throws InvalidCastException for an object of another type.
            FlyingTeleporter castedObj = (FlyingTeleporter)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FlyingTeleporterReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingTeleporterSerializer.cs");

            return dependancies;
        }
    }
}
