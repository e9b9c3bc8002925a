/*
 * Reads and writes a Blackhole's movement settings after the Actor2d fields, with two layouts
 * chosen by the static ParisObject.SerializingInstances flag. With the flag set the block is 26
 * bytes: speed, four rectangle ints, a bool, pause and a bool. Without the flag only speed and
 * pause are stored, 8 bytes. The flag must hold the same value when a stream is written and when
 * it is read back, since a mismatch shifts every later field.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Actor.Objects;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class BlackholeReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.Blackhole"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null) { obj = new Blackhole(); }
            base.Read(reader, ref obj);
            Blackhole o = (Blackhole)obj;
            
            if(ParisObject.SerializingInstances){
                o.MovementSpeed = reader.ReadSingle();
                // The rectangle is stored as four separate ints in X, Y, Width, Height order and
                // rebuilt here, so Write must keep that same order.
                int tmp_MovementZone_X = reader.ReadInt32();
                int tmp_MovementZone_Y = reader.ReadInt32();
                int tmp_MovementZone_Width = reader.ReadInt32();
                int tmp_MovementZone_Height = reader.ReadInt32();
                o.MovementZone = new Rectangle(tmp_MovementZone_X,tmp_MovementZone_Y,tmp_MovementZone_Width,tmp_MovementZone_Height);
                o.MovingVertical = reader.ReadBoolean();
                o.PauseDuration = reader.ReadSingle();
                o.StartMovingForward = reader.ReadBoolean();
            }else{
                // Without the instance flag the zone and both bools are not read, so the object
                // keeps whatever values it already held.
                o.MovementSpeed = reader.ReadSingle();
                o.PauseDuration = reader.ReadSingle();
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Blackhole o = (Blackhole)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                writer.Write(o.MovementSpeed);
                writer.Write(o.MovementZone.X);
                writer.Write(o.MovementZone.Y);
                writer.Write(o.MovementZone.Width);
                writer.Write(o.MovementZone.Height);
                writer.Write(o.MovingVertical);
                writer.Write(o.PauseDuration);
                writer.Write(o.StartMovingForward);
            }else{
                ;
                writer.Write(o.MovementSpeed);
                writer.Write(o.PauseDuration);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            Blackhole o = (Blackhole)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.BlackholeReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\BlackholeSerializer.cs");return dependencies;
        }
    }
}
