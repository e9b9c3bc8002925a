/*
 * Converts a Paris.Game.Actor.BossVonGuuHead to and from a binary stream and reports its
 * dependencies. Unlike the enemy serializers beside it, it builds on Actor2dReadWriter, so the
 * base data ahead of its own fields follows the 2D-actor layout. After the base data come two
 * collision rectangles and three Vector3 values in a fixed order. Both branches of
 * Paris.Engine.ParisObject.SerializingInstances read and write exactly the same sequence.
 */
using System.Collections.Generic;
using System.IO;
using Paris;

namespace ParisSerializer
{
    /// <summary>
    /// Stateless: all values are read from or written to the BossVonGuuHead passed in, and the base
    /// class decides which bytes come before these fields.
    /// </summary>
    public class BossVonGuuHeadReadWriter : Actor2dReadWriter
    {
        /// <summary>
        /// The target type's full name as a literal string, which has to be kept in sync by hand if
        /// that class moves.
        /// </summary>
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BossVonGuuHead";
        }
    
        /// <summary>
        /// Populates obj from the stream, creating a new head when obj is null before calling the
        /// base, so the base fields land on this instance. The field order here must equal Write's
        /// order.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.BossVonGuuHead();   
            }
            base.Read(reader, ref obj);
            
            Paris.Game.Actor.BossVonGuuHead o = (Paris.Game.Actor.BossVonGuuHead)obj;
            // Both branches read the same 68 bytes: 16 for each of the two rectangles and 12 for
            // each of the three vectors.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                // Rectangle fields are four Int32 values in X, Y, Width, Height order; the
                // Rectangle is only built once all four are read.
                int FlyingHeadCollisionBoxX = reader.ReadInt32();
                int FlyingHeadCollisionBoxY = reader.ReadInt32();
                int FlyingHeadCollisionBoxW = reader.ReadInt32();
                int FlyingHeadCollisionBoxH = reader.ReadInt32();
                o.FlyingHeadCollisionBox = new Microsoft.Xna.Framework.Rectangle(FlyingHeadCollisionBoxX, FlyingHeadCollisionBoxY, FlyingHeadCollisionBoxW, FlyingHeadCollisionBoxH);
                // Vector3 fields are three Singles in X, Y, Z order.
                float GroundBounceImpulseX = reader.ReadSingle();
                float GroundBounceImpulseY = reader.ReadSingle();
                float GroundBounceImpulseZ = reader.ReadSingle();
                o.GroundBounceImpulse = new Microsoft.Xna.Framework.Vector3(GroundBounceImpulseX, GroundBounceImpulseY, GroundBounceImpulseZ);
                int GroundCollisionBoxX = reader.ReadInt32();
                int GroundCollisionBoxY = reader.ReadInt32();
                int GroundCollisionBoxW = reader.ReadInt32();
                int GroundCollisionBoxH = reader.ReadInt32();
                o.GroundCollisionBox = new Microsoft.Xna.Framework.Rectangle(GroundCollisionBoxX, GroundCollisionBoxY, GroundCollisionBoxW, GroundCollisionBoxH);
                float ThrowImpulseX = reader.ReadSingle();
                float ThrowImpulseY = reader.ReadSingle();
                float ThrowImpulseZ = reader.ReadSingle();
                o.ThrowImpulse = new Microsoft.Xna.Framework.Vector3(ThrowImpulseX, ThrowImpulseY, ThrowImpulseZ);
                // ThrowMaxSpeed closes the record, ending 68 bytes after the base data.
                float ThrowMaxSpeedX = reader.ReadSingle();
                float ThrowMaxSpeedY = reader.ReadSingle();
                float ThrowMaxSpeedZ = reader.ReadSingle();
                o.ThrowMaxSpeed = new Microsoft.Xna.Framework.Vector3(ThrowMaxSpeedX, ThrowMaxSpeedY, ThrowMaxSpeedZ);
            }
            else
            {
                // Same sequence as the instance branch. If one branch changes without the other,
                // data written with the flag in one state can no longer be read with it in the
                // other.
                int FlyingHeadCollisionBoxX = reader.ReadInt32();
                int FlyingHeadCollisionBoxY = reader.ReadInt32();
                int FlyingHeadCollisionBoxW = reader.ReadInt32();
                int FlyingHeadCollisionBoxH = reader.ReadInt32();
                o.FlyingHeadCollisionBox = new Microsoft.Xna.Framework.Rectangle(FlyingHeadCollisionBoxX, FlyingHeadCollisionBoxY, FlyingHeadCollisionBoxW, FlyingHeadCollisionBoxH);
                float GroundBounceImpulseX = reader.ReadSingle();
                float GroundBounceImpulseY = reader.ReadSingle();
                float GroundBounceImpulseZ = reader.ReadSingle();
                o.GroundBounceImpulse = new Microsoft.Xna.Framework.Vector3(GroundBounceImpulseX, GroundBounceImpulseY, GroundBounceImpulseZ);
                int GroundCollisionBoxX = reader.ReadInt32();
                int GroundCollisionBoxY = reader.ReadInt32();
                int GroundCollisionBoxW = reader.ReadInt32();
                int GroundCollisionBoxH = reader.ReadInt32();
                o.GroundCollisionBox = new Microsoft.Xna.Framework.Rectangle(GroundCollisionBoxX, GroundCollisionBoxY, GroundCollisionBoxW, GroundCollisionBoxH);
                float ThrowImpulseX = reader.ReadSingle();
                float ThrowImpulseY = reader.ReadSingle();
                float ThrowImpulseZ = reader.ReadSingle();
                o.ThrowImpulse = new Microsoft.Xna.Framework.Vector3(ThrowImpulseX, ThrowImpulseY, ThrowImpulseZ);
                float ThrowMaxSpeedX = reader.ReadSingle();
                float ThrowMaxSpeedY = reader.ReadSingle();
                float ThrowMaxSpeedZ = reader.ReadSingle();
                o.ThrowMaxSpeed = new Microsoft.Xna.Framework.Vector3(ThrowMaxSpeedX, ThrowMaxSpeedY, ThrowMaxSpeedZ);
            }
        }
    
        /// <summary>
        /// Writes the base actor data, then the same five values in the order Read consumes them.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.BossVonGuuHead o = (Paris.Game.Actor.BossVonGuuHead)obj;
            // The two branches are identical, so the output of this class does not depend on the
            // flag.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(o.FlyingHeadCollisionBox.X);
                writer.Write(o.FlyingHeadCollisionBox.Y);
                writer.Write(o.FlyingHeadCollisionBox.Width);
                writer.Write(o.FlyingHeadCollisionBox.Height);
                writer.Write(o.GroundBounceImpulse.X);
                writer.Write(o.GroundBounceImpulse.Y);
                writer.Write(o.GroundBounceImpulse.Z);
                writer.Write(o.GroundCollisionBox.X);
                writer.Write(o.GroundCollisionBox.Y);
                writer.Write(o.GroundCollisionBox.Width);
                writer.Write(o.GroundCollisionBox.Height);
                writer.Write(o.ThrowImpulse.X);
                writer.Write(o.ThrowImpulse.Y);
                writer.Write(o.ThrowImpulse.Z);
                writer.Write(o.ThrowMaxSpeed.X);
                writer.Write(o.ThrowMaxSpeed.Y);
                writer.Write(o.ThrowMaxSpeed.Z);
            }
            else
            {
                writer.Write(o.FlyingHeadCollisionBox.X);
                writer.Write(o.FlyingHeadCollisionBox.Y);
                writer.Write(o.FlyingHeadCollisionBox.Width);
                writer.Write(o.FlyingHeadCollisionBox.Height);
                writer.Write(o.GroundBounceImpulse.X);
                writer.Write(o.GroundBounceImpulse.Y);
                writer.Write(o.GroundBounceImpulse.Z);
                writer.Write(o.GroundCollisionBox.X);
                writer.Write(o.GroundCollisionBox.Y);
                writer.Write(o.GroundCollisionBox.Width);
                writer.Write(o.GroundCollisionBox.Height);
                writer.Write(o.ThrowImpulse.X);
                writer.Write(o.ThrowImpulse.Y);
                writer.Write(o.ThrowImpulse.Z);
                writer.Write(o.ThrowMaxSpeed.X);
                writer.Write(o.ThrowMaxSpeed.Y);
                writer.Write(o.ThrowMaxSpeed.Z);
            }
        }
    
        /// <summary>
        /// Extends the base dependency list with this read-writer's type name and source path. The
        /// head has no string fields here, so no data file is added.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.BossVonGuuHead ObjectToSerialize = (Paris.Game.Actor.BossVonGuuHead)obj;
            List<string> files = base.GetDendencies(obj);
            files.Add("ParisSerializer.BossVonGuuHeadReadWriter");
            files.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossVonGuuHeadSerializer.cs");
            return files;
        }
    }
}
