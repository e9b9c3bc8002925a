/*
 * Converts a Paris.Game.Actor.BossVonGuuSwitch to and from a binary stream after the
 * Actor2dReadWriter data. Read constructs an instance when given null, runs the base reader, then
 * reads two Vector3s, a Boolean and an Int32. Write emits those in the same order after the base
 * data. The SerializingInstances branches are identical.
 */
using System.Collections.Generic;
using System.IO;
using Paris;
using Paris.Engine;
using Paris.Game;
using Paris.Game.Actor;


 namespace ParisSerializer
 {
    public class BossVonGuuSwitchReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BossVonGuuSwitch";
        }
    
        /// <summary>
        /// obj is passed by ref so that an instance created for a null argument is handed back.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.BossVonGuuSwitch();
            }
            // The base data precedes this class's fields, so it is read first.
            base.Read(reader, ref obj);
            BossVonGuuSwitch item = (BossVonGuuSwitch)obj;
        
            // Both branches read 29 bytes past the base data: six floats (24 bytes), one Boolean
            // byte and one Int32 (4 bytes).
            if (ParisObject.SerializingInstances)
            {
    
                item.BubbleOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.InvincibleBubbleOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                // ReadBoolean consumes one byte and yields true for any nonzero value.
                item.IsLeft = reader.ReadBoolean();
                item.WarningPlayCount = reader.ReadInt32();
            }
            else
            {
    
                item.BubbleOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.InvincibleBubbleOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.IsLeft = reader.ReadBoolean();
                item.WarningPlayCount = reader.ReadInt32();
            }
        }
    
        /// <summary>
        /// Writes the base data, then the same four fields in Read's order; a Boolean is written as
        /// one byte.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            BossVonGuuSwitch item = (BossVonGuuSwitch)obj;
            if (ParisObject.SerializingInstances)
            {
                writer.Write(item.BubbleOffset.X);
                writer.Write(item.BubbleOffset.Y);
                writer.Write(item.BubbleOffset.Z);
                writer.Write(item.InvincibleBubbleOffset.X);
                writer.Write(item.InvincibleBubbleOffset.Y);
                writer.Write(item.InvincibleBubbleOffset.Z);
                writer.Write(item.IsLeft);
                writer.Write(item.WarningPlayCount);
            }
            else
            {
                writer.Write(item.BubbleOffset.X);
                writer.Write(item.BubbleOffset.Y);
                writer.Write(item.BubbleOffset.Z);
                writer.Write(item.InvincibleBubbleOffset.X);
                writer.Write(item.InvincibleBubbleOffset.Y);
                writer.Write(item.InvincibleBubbleOffset.Z);
                writer.Write(item.IsLeft);
                writer.Write(item.WarningPlayCount);
            }
        }
    
    
        public override List<string> GetDendencies(object obj)
        {
            BossVonGuuSwitch item = (BossVonGuuSwitch)obj;
            List<string> returnValue = base.GetDendencies(obj);
            // Reference to type
            returnValue.Add("ParisSerializer.BossVonGuuSwitchReadWriter");
            returnValue.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\BossVonGuuSwitchSerializer.cs");
            return returnValue;
        }
    }
 }
