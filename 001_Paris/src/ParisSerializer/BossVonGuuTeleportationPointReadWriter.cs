/*
 * Converts a Paris.Game.Actor.BossVonGuuTeleportationPoint to and from a binary stream after the
 * GameObject2dReadWriter data. Unlike the other reader-writers here, it reads and writes its only
 * field, PointIndex, only when ParisObject.SerializingInstances is true.
 */
using System.Collections.Generic;
using System.IO;
using Paris;
using Paris.Engine;
using Paris.Game;
using Paris.Game.Actor;


 namespace ParisSerializer
 {
    public class BossVonGuuTeleportationPointReadWriter : GameObject2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BossVonGuuTeleportationPoint";
        }
    
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.BossVonGuuTeleportationPoint();
            }
            base.Read(reader, ref obj);
            BossVonGuuTeleportationPoint item = (BossVonGuuTeleportationPoint)obj;
        
            // With the flag set, 4 more bytes follow the base data; with it cleared, nothing does.
            // Reader and writer must see the same flag value, or the stream goes out of step by 4
            // bytes.
            if (ParisObject.SerializingInstances)
            {
                item.PointIndex = reader.ReadInt32();
            }
        }
    
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            BossVonGuuTeleportationPoint item = (BossVonGuuTeleportationPoint)obj;
            // Mirrors Read: PointIndex is emitted only while the flag is set, so data written with
            // the flag cleared carries no index.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(item.PointIndex);
            }
        }
    
    
        public override List<string> GetDendencies(object obj)
        {
            BossVonGuuTeleportationPoint item = (BossVonGuuTeleportationPoint)obj;
            List<string> returnValue = base.GetDendencies(obj);
            // Reference to type
            returnValue.Add("ParisSerializer.BossVonGuuTeleportationPointReadWriter");
            returnValue.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\BossVonGuuTeleportationPointSerializer.cs");
            return returnValue;
        }
    }
 }
