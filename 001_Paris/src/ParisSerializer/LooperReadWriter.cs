/*
 * Serializes a Looper's appearance, attack settings and launch settings after the Enemy fields.
 * The nine values keep a fixed order that is the same under both values of
 * ParisObject.SerializingInstances. Read and Write list them alphabetically by property, and the
 * two lists must stay identical in order and type, since the stream carries no field names.
 */
using Paris.Engine;
using Paris.Game.Actor;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class LooperReadWriter : EnemyReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Looper"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null) { obj = new Looper(); }
            base.Read(reader, ref obj);
            Looper o = (Looper)obj;
            
            if(ParisObject.SerializingInstances){
                // Byte sizes in order are int 4, float 4, int 4, float 4, float 4, float 4, bool
                // 1, float 4, float 4, so this block is 33 bytes.
                o.Appearance = (Looper.LooperAppearances)reader.ReadInt32();
                o.AttackCooldown = reader.ReadSingle();
                // AttackCount is an int between two floats; all three take 4 bytes, so reading it
                // with the wrong method gives no error, only a wrong value.
                o.AttackCount = reader.ReadInt32();
                o.AttackDelay = reader.ReadSingle();
                o.InitialDelay = reader.ReadSingle();
                o.LaunchCooldown = reader.ReadSingle();
                // A bool takes one byte in this stream, so LaunchSpeed starts at offset 25 of the
                // block rather than on a four-byte boundary.
                o.LaunchEnabled = reader.ReadBoolean();
                o.LaunchSpeed = reader.ReadSingle();
                o.MaxSpeed = reader.ReadSingle();
            }else{
                o.Appearance = (Looper.LooperAppearances)reader.ReadInt32();
                o.AttackCooldown = reader.ReadSingle();
                o.AttackCount = reader.ReadInt32();
                o.AttackDelay = reader.ReadSingle();
                o.InitialDelay = reader.ReadSingle();
                o.LaunchCooldown = reader.ReadSingle();
                o.LaunchEnabled = reader.ReadBoolean();
                o.LaunchSpeed = reader.ReadSingle();
                o.MaxSpeed = reader.ReadSingle();
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Looper o = (Looper)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                writer.Write((int)o.Appearance);
                writer.Write(o.AttackCooldown);
                writer.Write(o.AttackCount);
                writer.Write(o.AttackDelay);
                writer.Write(o.InitialDelay);
                writer.Write(o.LaunchCooldown);
                writer.Write(o.LaunchEnabled);
                writer.Write(o.LaunchSpeed);
                writer.Write(o.MaxSpeed);
            }else{
                ;
                writer.Write((int)o.Appearance);
                writer.Write(o.AttackCooldown);
                writer.Write(o.AttackCount);
                writer.Write(o.AttackDelay);
                writer.Write(o.InitialDelay);
                writer.Write(o.LaunchCooldown);
                writer.Write(o.LaunchEnabled);
                writer.Write(o.LaunchSpeed);
                writer.Write(o.MaxSpeed);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            Looper o = (Looper)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.LooperReadWriter");
            // Names the nested LooperAppearances enum, whose int values are stored in the stream.
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\LooperSerializer.cs");dependencies.Add("Paris.Game.Actor.Looper+LooperAppearances");return dependencies;
        }
    }
}
