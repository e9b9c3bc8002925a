/*
 * Serializes a LobCannon after the Enemy fields: a burst count, three bullet offsets as Vector3s,
 * and a set of timing and angle values. ParisObject.SerializingInstances picks between two
 * layouts. With the flag set the block is 60 bytes and carries InitialDelay and ShootAngle;
 * without it those two are left out and the block is 52 bytes. The writer and the reader of a
 * stream must have the flag at the same value, or ShootCooldown and everything after it are read
 * from the wrong bytes.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Actor;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class LobCannonReadWriter : EnemyReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.LobCannon"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Made before base.Read so the Enemy chain fills this LobCannon rather than receiving
            // null.
            if (obj == null) { obj = new LobCannon(); }
            base.Read(reader, ref obj);
            LobCannon o = (LobCannon)obj;
            
            if(ParisObject.SerializingInstances){
                // The count takes 4 bytes, then the high, low and mid offsets take 12 bytes each,
                // so ClassInitialDelay starts 40 bytes into this block.
                o.BulletBurstCount = reader.ReadInt32();
                float _LobCannon_BulletOffsetHigh3_X = reader.ReadSingle();
                float _LobCannon_BulletOffsetHigh3_Y = reader.ReadSingle();
                float _LobCannon_BulletOffsetHigh3_Z = reader.ReadSingle();
                o.BulletOffsetHigh = new Vector3(_LobCannon_BulletOffsetHigh3_X,_LobCannon_BulletOffsetHigh3_Y,_LobCannon_BulletOffsetHigh3_Z);
                float _LobCannon_BulletOffsetLow3_X = reader.ReadSingle();
                float _LobCannon_BulletOffsetLow3_Y = reader.ReadSingle();
                float _LobCannon_BulletOffsetLow3_Z = reader.ReadSingle();
                o.BulletOffsetLow = new Vector3(_LobCannon_BulletOffsetLow3_X,_LobCannon_BulletOffsetLow3_Y,_LobCannon_BulletOffsetLow3_Z);
                float _LobCannon_BulletOffsetMid3_X = reader.ReadSingle();
                float _LobCannon_BulletOffsetMid3_Y = reader.ReadSingle();
                float _LobCannon_BulletOffsetMid3_Z = reader.ReadSingle();
                o.BulletOffsetMid = new Vector3(_LobCannon_BulletOffsetMid3_X,_LobCannon_BulletOffsetMid3_Y,_LobCannon_BulletOffsetMid3_Z);
                // ClassInitialDelay (offset 40) and InitialDelay (offset 44) are both 4-byte
                // singles, so swapping their order on one side would raise no error and only
                // exchange the values.
                o.ClassInitialDelay = reader.ReadSingle();
                o.InitialDelay = reader.ReadSingle();
                // The angle is stored as the enum's int value and cast back without a range check.
                o.ShootAngle = (LobCannon.CannonAngle)reader.ReadInt32();
                o.ShootCooldown = reader.ReadSingle();
                o.ShootDelay = reader.ReadSingle();
            }else{
                o.BulletBurstCount = reader.ReadInt32();
                float _LobCannon_BulletOffsetHigh3_X = reader.ReadSingle();
                float _LobCannon_BulletOffsetHigh3_Y = reader.ReadSingle();
                float _LobCannon_BulletOffsetHigh3_Z = reader.ReadSingle();
                o.BulletOffsetHigh = new Vector3(_LobCannon_BulletOffsetHigh3_X,_LobCannon_BulletOffsetHigh3_Y,_LobCannon_BulletOffsetHigh3_Z);
                float _LobCannon_BulletOffsetLow3_X = reader.ReadSingle();
                float _LobCannon_BulletOffsetLow3_Y = reader.ReadSingle();
                float _LobCannon_BulletOffsetLow3_Z = reader.ReadSingle();
                o.BulletOffsetLow = new Vector3(_LobCannon_BulletOffsetLow3_X,_LobCannon_BulletOffsetLow3_Y,_LobCannon_BulletOffsetLow3_Z);
                float _LobCannon_BulletOffsetMid3_X = reader.ReadSingle();
                float _LobCannon_BulletOffsetMid3_Y = reader.ReadSingle();
                float _LobCannon_BulletOffsetMid3_Z = reader.ReadSingle();
                o.BulletOffsetMid = new Vector3(_LobCannon_BulletOffsetMid3_X,_LobCannon_BulletOffsetMid3_Y,_LobCannon_BulletOffsetMid3_Z);
                // This layout skips InitialDelay and ShootAngle, so ShootCooldown follows
                // ClassInitialDelay directly at offset 44 instead of 52. Both skipped properties
                // keep their earlier values.
                o.ClassInitialDelay = reader.ReadSingle();
                o.ShootCooldown = reader.ReadSingle();
                o.ShootDelay = reader.ReadSingle();
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            LobCannon o = (LobCannon)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                writer.Write(o.BulletBurstCount);
                writer.Write(o.BulletOffsetHigh.X);
                writer.Write(o.BulletOffsetHigh.Y);
                writer.Write(o.BulletOffsetHigh.Z);
                writer.Write(o.BulletOffsetLow.X);
                writer.Write(o.BulletOffsetLow.Y);
                writer.Write(o.BulletOffsetLow.Z);
                writer.Write(o.BulletOffsetMid.X);
                writer.Write(o.BulletOffsetMid.Y);
                writer.Write(o.BulletOffsetMid.Z);
                // This order must stay in step with the instance branch of Read:
                // ClassInitialDelay, InitialDelay, ShootAngle, ShootCooldown, ShootDelay.
                writer.Write(o.ClassInitialDelay);
                writer.Write(o.InitialDelay);
                writer.Write((int)o.ShootAngle);
                writer.Write(o.ShootCooldown);
                writer.Write(o.ShootDelay);
            }else{
                ;
                writer.Write(o.BulletBurstCount);
                writer.Write(o.BulletOffsetHigh.X);
                writer.Write(o.BulletOffsetHigh.Y);
                writer.Write(o.BulletOffsetHigh.Z);
                writer.Write(o.BulletOffsetLow.X);
                writer.Write(o.BulletOffsetLow.Y);
                writer.Write(o.BulletOffsetLow.Z);
                writer.Write(o.BulletOffsetMid.X);
                writer.Write(o.BulletOffsetMid.Y);
                writer.Write(o.BulletOffsetMid.Z);
                // Mirrors the shorter read path: ClassInitialDelay, ShootCooldown, ShootDelay, for
                // 52 bytes in all with the earlier fields.
                writer.Write(o.ClassInitialDelay);
                writer.Write(o.ShootCooldown);
                writer.Write(o.ShootDelay);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            LobCannon o = (LobCannon)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.LobCannonReadWriter");
            // The nested CannonAngle enum is named with '+' after the cannon type, the CLR form
            // for nested types, because its values appear in the stream.
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\LobCannonSerializer.cs");dependencies.Add("Paris.Game.Actor.LobCannon+CannonAngle");return dependencies;
        }
    }
}
