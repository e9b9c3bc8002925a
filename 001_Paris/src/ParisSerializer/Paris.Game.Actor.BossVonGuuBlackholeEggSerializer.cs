/*
 * Converts a Paris.Game.Actor.BossVonGuuBlackholeEgg to and from a binary stream: the
 * EnemyReadWriter base handles its data first, then a single Single, MoveSpeed, follows. Both
 * branches of Paris.Engine.ParisObject.SerializingInstances write and read the same four bytes, so
 * in this class the flag changes nothing.
 */
using System.Collections.Generic;
using System.IO;
using Paris;

namespace ParisSerializer
{
    public class BossVonGuuBlackholeEggReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BossVonGuuBlackholeEgg";
        }
    
        /// <summary>
        /// Creates the egg when obj is null so base.Read fills that same instance; the read must
        /// stay in step with Write.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.BossVonGuuBlackholeEgg();   
            }
            base.Read(reader, ref obj);
            
            Paris.Game.Actor.BossVonGuuBlackholeEgg o = (Paris.Game.Actor.BossVonGuuBlackholeEgg)obj;
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                o.MoveSpeed = reader.ReadSingle();
            }
            else
            {
                o.MoveSpeed = reader.ReadSingle();
            }
        }
    
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.BossVonGuuBlackholeEgg o = (Paris.Game.Actor.BossVonGuuBlackholeEgg)obj;
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(o.MoveSpeed);
            }
            else
            {
                writer.Write(o.MoveSpeed);
            }
        }
    
        /// <summary>
        /// Adds this read-writer's type name and source path to the base list; the egg has no data
        /// files to add.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.BossVonGuuBlackholeEgg ObjectToSerialize = (Paris.Game.Actor.BossVonGuuBlackholeEgg)obj;
            List<string> files = base.GetDendencies(obj);
            files.Add("ParisSerializer.BossVonGuuBlackholeEggReadWriter");
            files.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossVonGuuBlackholeEggSerializer.cs");
            return files;
        }
    }
}
