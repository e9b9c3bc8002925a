/*
 * Serializes the Enemy layer that sits between Character and concrete enemies such as
 * ArmoredForger and Bomber. It delegates to CharacterReadWriter, then handles damage, freeze
 * health, respawn settings and a view rectangle. SerializingInstances changes the layout here as
 * well: only the instance branch carries HasRespawn and ViewDistance, so the instance form is 46
 * bytes and the other is 29, and both sides must choose the same branch.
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

    public class EnemyReadWriter : CharacterReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Enemy";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // No object is created here. The derived readers construct the concrete enemy before
            // calling down, and the cast below needs obj to be an Enemy.
            base.Read(reader, ref obj);
            Enemy typedObj = (Enemy)obj;
            if(ParisObject.SerializingInstances)
            {
                typedObj.BodyRawDamage = reader.ReadSingle();
                typedObj.FreezeMaxHealth = reader.ReadSingle();
                // HasRespawn sits between FreezeMaxHealth and IsSmall only in instance data; the
                // other branch goes straight to IsSmall.
                typedObj.HasRespawn = reader.ReadBoolean();
                typedObj.IsSmall = reader.ReadBoolean();
                typedObj.MaxRespawn = reader.ReadInt32();
                typedObj.RawDamage = reader.ReadSingle();
                typedObj.RespawnRadius = reader.ReadSingle();
                typedObj.RespawnTime = reader.ReadSingle();
                typedObj.SpawnDepletedRespawnTime = reader.ReadSingle();
		        // ViewDistance is stored as four Int32 values, X, Y, Width and Height, and rebuilt
		        // into a Rectangle. For example, 0, 0, 320, 180 takes 16 bytes.
		        int ViewDistanceX = reader.ReadInt32();
		        int ViewDistanceY = reader.ReadInt32();
		        int ViewDistanceWidth = reader.ReadInt32();
		        int ViewDistanceHeight = reader.ReadInt32();
                typedObj.ViewDistance = new Microsoft.Xna.Framework.Rectangle(ViewDistanceX, ViewDistanceY, ViewDistanceWidth, ViewDistanceHeight);
            }
            else
            {
                // Without instance data, HasRespawn and ViewDistance keep whatever values the
                // object already had.
                typedObj.BodyRawDamage = reader.ReadSingle();
                typedObj.FreezeMaxHealth = reader.ReadSingle();
                typedObj.IsSmall = reader.ReadBoolean();
                typedObj.MaxRespawn = reader.ReadInt32();
                typedObj.RawDamage = reader.ReadSingle();
                typedObj.RespawnRadius = reader.ReadSingle();
                typedObj.RespawnTime = reader.ReadSingle();
                typedObj.SpawnDepletedRespawnTime = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Enemy typedObj = (Enemy)obj;
            // Writes the same fields in the same order as Read for each branch. Dropping or
            // reordering one on either side misaligns every subclass field read after it.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(typedObj.BodyRawDamage);
                writer.Write(typedObj.FreezeMaxHealth);
                writer.Write(typedObj.HasRespawn);
                writer.Write(typedObj.IsSmall);
                writer.Write(typedObj.MaxRespawn);
                writer.Write(typedObj.RawDamage);
                writer.Write(typedObj.RespawnRadius);
                writer.Write(typedObj.RespawnTime);
                writer.Write(typedObj.SpawnDepletedRespawnTime);
                writer.Write(typedObj.ViewDistance.X);
                writer.Write(typedObj.ViewDistance.Y);
                writer.Write(typedObj.ViewDistance.Width);
                writer.Write(typedObj.ViewDistance.Height);
            }
            else
            {
                writer.Write(typedObj.BodyRawDamage);
                writer.Write(typedObj.FreezeMaxHealth);
                writer.Write(typedObj.IsSmall);
                writer.Write(typedObj.MaxRespawn);
                writer.Write(typedObj.RawDamage);
                writer.Write(typedObj.RespawnRadius);
                writer.Write(typedObj.RespawnTime);
                writer.Write(typedObj.SpawnDepletedRespawnTime);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            Enemy typedObj = (Enemy)obj;
            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.EnemyReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\EnemySerializer.cs");
            return result;
        }
    }
}
