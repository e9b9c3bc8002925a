/*
 * Serializes FlyingRusher enemies to and from a binary stream, adding the rusher's charge, smoke,
 * recoil and timing settings after the EnemyReadWriter base data. BinaryWriter has no overload for
 * a Vector2, so Write splits each of the two offsets into its X and Y floats, and Read rebuilds
 * the vector from two reads in a row. Both methods branch on the static
 * ParisObject.SerializingInstances flag, with the same field list in each branch. GetDendencies
 * extends the base list with this read-writer's name and a source path.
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
    public class FlyingRusherReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            // String literal naming the paired class by its full name. Nothing here checks it
            // against the type that Read constructs.
            return "Paris.Game.Actor.FlyingRusher";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                // A null obj yields a new FlyingRusher. Otherwise the instance passed in is
                // updated and comes back through the ref.
                obj = new FlyingRusher();
            }

            base.Read(reader, ref obj);

            FlyingRusher newObj = (FlyingRusher)obj;

            // Each branch reads 14 floats, 56 bytes after the base data, counting each of the two
            // offsets as two floats.
            if (ParisObject.SerializingInstances)
            {
                newObj.ChargeAccel = reader.ReadSingle();

                newObj.ChargeDelay = reader.ReadSingle();

                newObj.ChargeSmokeInterval = reader.ReadSingle();

                // X must be read before Y because Write emits them in that order. For an offset of
                // (3, -2) the stream holds 3 then -2, and the Vector2 is built from the two
                // locals.
                var ChargeSmokeOffsetX = reader.ReadSingle();
                var ChargeSmokeOffsetY = reader.ReadSingle();
                newObj.ChargeSmokeOffset = new Microsoft.Xna.Framework.Vector2(ChargeSmokeOffsetX, ChargeSmokeOffsetY);

                newObj.ChargeSpeed = reader.ReadSingle();

                newObj.DazeDuration = reader.ReadSingle();

                newObj.InitialDelay = reader.ReadSingle();

                newObj.PreRecoilSmokeInterval = reader.ReadSingle();

                var PreRecoilSmokeOffsetX = reader.ReadSingle();
                var PreRecoilSmokeOffsetY = reader.ReadSingle();
                // Same X-then-Y pairing as ChargeSmokeOffset, placed after PreRecoilSmokeInterval
                // and before RecoilDecel.
                newObj.PreRecoilSmokeOffset = new Microsoft.Xna.Framework.Vector2(PreRecoilSmokeOffsetX, PreRecoilSmokeOffsetY);

                newObj.RecoilDecel = reader.ReadSingle();

                newObj.RecoilSpeed = reader.ReadSingle();

                newObj.TurnDelay = reader.ReadSingle();
            }
            else
            {
                // Same 14-float sequence as the instance branch.
                newObj.ChargeAccel = reader.ReadSingle();

                newObj.ChargeDelay = reader.ReadSingle();

                newObj.ChargeSmokeInterval = reader.ReadSingle();

                var ChargeSmokeOffsetX = reader.ReadSingle();
                var ChargeSmokeOffsetY = reader.ReadSingle();
                newObj.ChargeSmokeOffset = new Microsoft.Xna.Framework.Vector2(ChargeSmokeOffsetX, ChargeSmokeOffsetY);

                newObj.ChargeSpeed = reader.ReadSingle();

                newObj.DazeDuration = reader.ReadSingle();

                newObj.InitialDelay = reader.ReadSingle();

                newObj.PreRecoilSmokeInterval = reader.ReadSingle();

                var PreRecoilSmokeOffsetX = reader.ReadSingle();
                var PreRecoilSmokeOffsetY = reader.ReadSingle();
                newObj.PreRecoilSmokeOffset = new Microsoft.Xna.Framework.Vector2(PreRecoilSmokeOffsetX, PreRecoilSmokeOffsetY);

                newObj.RecoilDecel = reader.ReadSingle();

                newObj.RecoilSpeed = reader.ReadSingle();

                newObj.TurnDelay = reader.ReadSingle();

            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FlyingRusher castedObj = (FlyingRusher)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.ChargeAccel);

                writer.Write(castedObj.ChargeDelay);

                writer.Write(castedObj.ChargeSmokeInterval);

                // The components are written separately as floats, X first, matching the two
                // ReadSingle calls that rebuild the vector in Read.
                writer.Write(castedObj.ChargeSmokeOffset.X);
                writer.Write(castedObj.ChargeSmokeOffset.Y);

                writer.Write(castedObj.ChargeSpeed);

                writer.Write(castedObj.DazeDuration);

                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.PreRecoilSmokeInterval);

                writer.Write(castedObj.PreRecoilSmokeOffset.X);
                writer.Write(castedObj.PreRecoilSmokeOffset.Y);

                writer.Write(castedObj.RecoilDecel);

                writer.Write(castedObj.RecoilSpeed);

                writer.Write(castedObj.TurnDelay);
            }
            else 
            {
                // Identical to the instance branch, so the byte layout does not depend on the flag
                // for this class.
                writer.Write(castedObj.ChargeAccel);

                writer.Write(castedObj.ChargeDelay);

                writer.Write(castedObj.ChargeSmokeInterval);

                writer.Write(castedObj.ChargeSmokeOffset.X);
                writer.Write(castedObj.ChargeSmokeOffset.Y);

                writer.Write(castedObj.ChargeSpeed);

                writer.Write(castedObj.DazeDuration);

                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.PreRecoilSmokeInterval);

                writer.Write(castedObj.PreRecoilSmokeOffset.X);
                writer.Write(castedObj.PreRecoilSmokeOffset.Y);

                writer.Write(castedObj.RecoilDecel);

                writer.Write(castedObj.RecoilSpeed);

                writer.Write(castedObj.TurnDelay);
            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            // The cast rejects an object of another type with InvalidCastException before the base
            // list is requested.
            FlyingRusher castedObj = (FlyingRusher)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FlyingRusherReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingRusherSerializer.cs");

            return dependancies;
        }
    }
}
