/*
 * Serializes Bomber enemies. After the Enemy, Character and SPActor layers have read or written
 * their share, this class handles eight properties of its own, stored as ten values: movement and
 * attack tuning floats, a bomb spawn offset, an initial delay, a ghost flag and a speed. The
 * stream carries no field names, so Read and Write must keep exactly the same order, and a
 * mismatch shifts every later value. The two SerializingInstances branches use the same layout.
 */
namespace ParisSerializer
{
    using System.IO;
    using System.Collections.Generic;
    using Paris;
    using Paris.Engine;
    using Paris.Game.Actor;
    using Paris.Game.Actor.Objects;
    using Paris.Game.Data;
    using Microsoft.Xna.Framework;

    public class BomberReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Bomber";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Constructing a Bomber before base.Read hands the base readers a non-null object, so
            // they fill this instance rather than creating another one.
            if (obj == null)
                obj = new Bomber();
            base.Read(reader, ref obj);
            Bomber typedObj = (Bomber)obj;
            if(ParisObject.SerializingInstances)
            {
                typedObj.Acceleration = reader.ReadSingle();
                typedObj.AttackDeceleration = reader.ReadSingle();
                typedObj.AttackDistance = reader.ReadSingle();
                typedObj.BombCooldown = reader.ReadSingle();
		        // The Vector3 is stored as three separate floats in X, Y, Z order and rebuilt
		        // below, because BinaryReader has no method that reads a vector.
		        float BombSpawnOffsetX = reader.ReadSingle();
		        float BombSpawnOffsetY = reader.ReadSingle();
		        float BombSpawnOffsetZ = reader.ReadSingle();
                typedObj.BombSpawnOffset = new Microsoft.Xna.Framework.Vector3(BombSpawnOffsetX, BombSpawnOffsetY, BombSpawnOffsetZ);
                typedObj.InitialDelay = reader.ReadSingle();
                // IsGhost is a one-byte bool, so this layer's payload is nine floats plus one
                // byte: 9 × 4 + 1 = 37 bytes.
                typedObj.IsGhost = reader.ReadBoolean();
                typedObj.Speed = reader.ReadSingle();
            }
            else
            {
                typedObj.Acceleration = reader.ReadSingle();
                typedObj.AttackDeceleration = reader.ReadSingle();
                typedObj.AttackDistance = reader.ReadSingle();
                typedObj.BombCooldown = reader.ReadSingle();
		        float BombSpawnOffsetX = reader.ReadSingle();
		        float BombSpawnOffsetY = reader.ReadSingle();
		        float BombSpawnOffsetZ = reader.ReadSingle();
                typedObj.BombSpawnOffset = new Microsoft.Xna.Framework.Vector3(BombSpawnOffsetX, BombSpawnOffsetY, BombSpawnOffsetZ);
                typedObj.InitialDelay = reader.ReadSingle();
                typedObj.IsGhost = reader.ReadBoolean();
                typedObj.Speed = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Bomber typedObj = (Bomber)obj;
            // Writes the same 37 bytes in the same order as Read. The BinaryWriter overload used
            // for each value follows the property's type, float or bool.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(typedObj.Acceleration);
                writer.Write(typedObj.AttackDeceleration);
                writer.Write(typedObj.AttackDistance);
                writer.Write(typedObj.BombCooldown);
                // Writing the components one by one matches the three ReadSingle calls that
                // rebuild the offset.
                writer.Write(typedObj.BombSpawnOffset.X);
                writer.Write(typedObj.BombSpawnOffset.Y);
                writer.Write(typedObj.BombSpawnOffset.Z);
                writer.Write(typedObj.InitialDelay);
                writer.Write(typedObj.IsGhost);
                writer.Write(typedObj.Speed);
            }
            else
            {
                writer.Write(typedObj.Acceleration);
                writer.Write(typedObj.AttackDeceleration);
                writer.Write(typedObj.AttackDistance);
                writer.Write(typedObj.BombCooldown);
                writer.Write(typedObj.BombSpawnOffset.X);
                writer.Write(typedObj.BombSpawnOffset.Y);
                writer.Write(typedObj.BombSpawnOffset.Z);
                writer.Write(typedObj.InitialDelay);
                writer.Write(typedObj.IsGhost);
                writer.Write(typedObj.Speed);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            Bomber typedObj = (Bomber)obj;
            List<string> result = base.GetDendencies(obj);
            // Names this reader and its serializer source after the entries gathered by the Enemy
            // chain.
            result.Add("ParisSerializer.BomberReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BomberSerializer.cs");
            return result;
        }
    }
}
