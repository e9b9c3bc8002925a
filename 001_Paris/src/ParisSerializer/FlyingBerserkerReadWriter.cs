/*
 * Serializes a FlyingBerserker's chase, cloak, direction-change and travel-check tuning after the
 * enemy base fields. Both SerializingInstances branches read and write the same thirteen values,
 * twelve floats and one bool, 49 bytes beyond the base, so the flag does not change the record.
 * Read and Write form a pair: any field added, removed or moved in one must be changed the same
 * way in the other, or every later value in the stream is misread.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Game.Actor.Deco;
using Paris.Game;
using Paris.Game.Data;
using System.IO;

namespace ParisSerializer
{
    public class FlyingBerserkerReadWriter : ParisSerializer.EnemyReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.FlyingBerserker";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new FlyingBerserker();
            }
            // Base fields are read first into the FlyingBerserker created above, which keeps the
            // cast below valid when the caller passed null.
            base.Read(reader, ref obj);

            FlyingBerserker obj1 = (FlyingBerserker)obj;

            if (ParisObject.SerializingInstances)
            {
                obj1.ChaseStopDelay = reader.ReadSingle();
                obj1.ChaseWarningDuration = reader.ReadSingle();
                obj1.CloakOpacity = reader.ReadSingle();
                obj1.DirectionChangeDelayMax = reader.ReadSingle();
                // DirectionChangeDelayMax precedes DirectionChangeDelayMin, both floats, so a
                // swapped order would not fail but would exchange the two values.
                obj1.DirectionChangeDelayMin = reader.ReadSingle();
                obj1.DirectionRandomSpread = reader.ReadSingle();
                obj1.FlyAccel = reader.ReadSingle();
                obj1.FlySpeed = reader.ReadSingle();
                obj1.HurtPlayerDelay = reader.ReadSingle();
                obj1.IdleAccel = reader.ReadSingle();
                // The only bool, one byte, sits between IdleAccel and TravelDistanceCheckInterval:
                // ten floats, 40 bytes, come before it and two floats, 8 bytes, after it.
                obj1.RespectObstructions = reader.ReadBoolean();
                obj1.TravelDistanceCheckInterval = reader.ReadSingle();
                obj1.TravelDistanceMinimumToKeepChasing = reader.ReadSingle();
            }
            else
            {
                obj1.ChaseStopDelay = reader.ReadSingle();
                obj1.ChaseWarningDuration = reader.ReadSingle();
                obj1.CloakOpacity = reader.ReadSingle();
                obj1.DirectionChangeDelayMax = reader.ReadSingle();
                obj1.DirectionChangeDelayMin = reader.ReadSingle();
                obj1.DirectionRandomSpread = reader.ReadSingle();
                obj1.FlyAccel = reader.ReadSingle();
                obj1.FlySpeed = reader.ReadSingle();
                obj1.HurtPlayerDelay = reader.ReadSingle();
                obj1.IdleAccel = reader.ReadSingle();
                obj1.RespectObstructions = reader.ReadBoolean();
                obj1.TravelDistanceCheckInterval = reader.ReadSingle();
                obj1.TravelDistanceMinimumToKeepChasing = reader.ReadSingle();
            }

        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            // Base fields go out first, matching the order Read uses.
            base.Write(writer, obj);
            
            FlyingBerserker obj1 = (FlyingBerserker)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(obj1.ChaseStopDelay);
                writer.Write(obj1.ChaseWarningDuration);
                writer.Write(obj1.CloakOpacity);
                writer.Write(obj1.DirectionChangeDelayMax);
                writer.Write(obj1.DirectionChangeDelayMin);
                writer.Write(obj1.DirectionRandomSpread);
                writer.Write(obj1.FlyAccel);
                writer.Write(obj1.FlySpeed);
                writer.Write(obj1.HurtPlayerDelay);
                writer.Write(obj1.IdleAccel);
                // Written through the bool overload, one byte, to match ReadBoolean in Read.
                writer.Write(obj1.RespectObstructions);
                writer.Write(obj1.TravelDistanceCheckInterval);
                // Last value of this type's part of the record; the next bytes belong to whatever
                // the caller writes after this object.
                writer.Write(obj1.TravelDistanceMinimumToKeepChasing);
            }
            else
            {
                writer.Write(obj1.ChaseStopDelay);
                writer.Write(obj1.ChaseWarningDuration);
                writer.Write(obj1.CloakOpacity);
                writer.Write(obj1.DirectionChangeDelayMax);
                writer.Write(obj1.DirectionChangeDelayMin);
                writer.Write(obj1.DirectionRandomSpread);
                writer.Write(obj1.FlyAccel);
                writer.Write(obj1.FlySpeed);
                writer.Write(obj1.HurtPlayerDelay);
                writer.Write(obj1.IdleAccel);
                writer.Write(obj1.RespectObstructions);
                writer.Write(obj1.TravelDistanceCheckInterval);
                writer.Write(obj1.TravelDistanceMinimumToKeepChasing);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            FlyingBerserker obj1 = (FlyingBerserker)obj;
            // The base list is returned with two entries appended: the read-writer's type name and
            // its source path.
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.FlyingBerserkerReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingBerserkerSerializer.cs");
            return deps;
        }
        #endregion
    }
}
