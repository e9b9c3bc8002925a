/*
 * Serializes the Character layer that the enemies build on. It runs the SPActor chain first, then
 * reads or writes the barrier settings, a list of death sounds, the palette, the drop settings,
 * max HP and resistance. The layout depends on ParisObject.SerializingInstances: only the instance
 * branch carries the leading BarrierEnabledAtStart byte, so writer and reader must agree on the
 * flag or every later field shifts by one byte. Enums go over the wire as Int32 casts, and
 * GetDendencies also lists the two enum types this layout uses.
 */
namespace ParisSerializer
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using Paris.Engine;
    using Paris.Game.Actor;
    using Paris.Game.Actor.Objects;
    using Paris.Game.Data;
    using Microsoft.Xna.Framework;

    public class CharacterReadWriter : SPActorReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Character";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // This fires only when the caller passes null. ArmoredForgerReadWriter and
            // BomberReadWriter create their own object before calling down, so it does not replace
            // theirs.
            if (obj == null)
                obj = new Character();
            base.Read(reader, ref obj);
            Character typedObj = (Character)obj;
            if(ParisObject.SerializingInstances)
            {
                // This boolean exists only in instance data and comes first, so the instance
                // layout is one byte longer than the other branch.
                typedObj.BarrierEnabledAtStart = reader.ReadBoolean();
                float BarrierOffsetX = reader.ReadSingle();
                float BarrierOffsetY = reader.ReadSingle();
                float BarrierOffsetZ = reader.ReadSingle();
                typedObj.BarrierOffset = new Microsoft.Xna.Framework.Vector3(BarrierOffsetX, BarrierOffsetY, BarrierOffsetZ);
                // The enum is read as a raw Int32 and cast, and a C# enum cast does no range
                // check, so any number lands in the property.
                typedObj.BarrierSize = (global::Paris.Game.Actor.Objects.Barrier.BarrierSizes)reader.ReadInt32();
                // Death sounds are a length-prefixed list: an Int32 count, then one Int32 SndID
                // per entry. For two sounds that is 4 + 2 × 4 = 12 bytes, and a count of zero
                // reads nothing more.
                int DeathSndCount = reader.ReadInt32();
                for (int i = 0; i < DeathSndCount; i++)
                {
                    SoundItem DeathSndItem = new SoundItem();
                    DeathSndItem.Snd = (global::Paris.Game.Data.SndID)reader.ReadInt32();
                    // Entries are appended to the existing DeathSnd list, which must already
                    // exist. Anything it held beforehand stays in front of the entries read here.
                    typedObj.DeathSnd.Add(DeathSndItem);
                }
                typedObj.DefaultPalette = reader.ReadInt32();
                typedObj.DisapearOnDeath = reader.ReadBoolean();
                typedObj.DropCategory = (Paris.Game.Data.DropCategoryType)reader.ReadInt32();
                float DropOffsetX = reader.ReadSingle();
                float DropOffsetY = reader.ReadSingle();
                float DropOffsetZ = reader.ReadSingle();
                typedObj.DropOffset = new Microsoft.Xna.Framework.Vector3(DropOffsetX, DropOffsetY, DropOffsetZ);
                typedObj.MaxHP = reader.ReadInt32();
                // Instance branch total for n death sounds: 1 + 12 + 4 + (4 + 4n) + 4 + 1 + 4 + 12
                // + 4 + 4 = 50 + 4n bytes.
                typedObj.RawResistance = reader.ReadSingle();
            }
            else
            {
                // Without instance data the layout starts at the barrier offset and totals 49 + 4n
                // bytes, and BarrierEnabledAtStart is left untouched.
                float BarrierOffsetX = reader.ReadSingle();
                float BarrierOffsetY = reader.ReadSingle();
                float BarrierOffsetZ = reader.ReadSingle();
                typedObj.BarrierOffset = new Microsoft.Xna.Framework.Vector3(BarrierOffsetX, BarrierOffsetY, BarrierOffsetZ);
                typedObj.BarrierSize = (global::Paris.Game.Actor.Objects.Barrier.BarrierSizes)reader.ReadInt32();
                int DeathSndCount = reader.ReadInt32();
                for (int i = 0; i < DeathSndCount; i++)
                {
                    SoundItem DeathSndItem = new SoundItem();
                    DeathSndItem.Snd = (global::Paris.Game.Data.SndID)reader.ReadInt32();
                    typedObj.DeathSnd.Add(DeathSndItem);
                }
                typedObj.DefaultPalette = reader.ReadInt32();
                typedObj.DisapearOnDeath = reader.ReadBoolean();
                typedObj.DropCategory = (Paris.Game.Data.DropCategoryType)reader.ReadInt32();
                float DropOffsetX = reader.ReadSingle();
                float DropOffsetY = reader.ReadSingle();
                float DropOffsetZ = reader.ReadSingle();
                typedObj.DropOffset = new Microsoft.Xna.Framework.Vector3(DropOffsetX, DropOffsetY, DropOffsetZ);
                typedObj.MaxHP = reader.ReadInt32();
                typedObj.RawResistance = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Character typedObj = (Character)obj;
            // The branch taken here must match the one the reader will take, because the two
            // layouts differ in their first byte.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(typedObj.BarrierEnabledAtStart);
                writer.Write(typedObj.BarrierOffset.X);
                writer.Write(typedObj.BarrierOffset.Y);
                writer.Write(typedObj.BarrierOffset.Z);
                writer.Write((int)typedObj.BarrierSize);
                writer.Write(typedObj.DeathSnd.Count);
                for (int i = 0; i < typedObj.DeathSnd.Count; i++)
                {
                    // Only the Snd value of each SoundItem is stored. Read rebuilds each item as a
                    // fresh SoundItem that carries just that ID.
                    writer.Write((int)typedObj.DeathSnd[i].Snd);
                }
                writer.Write(typedObj.DefaultPalette);
                writer.Write(typedObj.DisapearOnDeath);
                writer.Write((int)typedObj.DropCategory);
                writer.Write(typedObj.DropOffset.X);
                writer.Write(typedObj.DropOffset.Y);
                writer.Write(typedObj.DropOffset.Z);
                writer.Write(typedObj.MaxHP);
                writer.Write(typedObj.RawResistance);
            }
            else
            {
                writer.Write(typedObj.BarrierOffset.X);
                writer.Write(typedObj.BarrierOffset.Y);
                writer.Write(typedObj.BarrierOffset.Z);
                writer.Write((int)typedObj.BarrierSize);
                writer.Write(typedObj.DeathSnd.Count);
                for (int i = 0; i < typedObj.DeathSnd.Count; i++)
                {
                    writer.Write((int)typedObj.DeathSnd[i].Snd);
                }
                writer.Write(typedObj.DefaultPalette);
                writer.Write(typedObj.DisapearOnDeath);
                writer.Write((int)typedObj.DropCategory);
                writer.Write(typedObj.DropOffset.X);
                writer.Write(typedObj.DropOffset.Y);
                writer.Write(typedObj.DropOffset.Z);
                writer.Write(typedObj.MaxHP);
                writer.Write(typedObj.RawResistance);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            Character typedObj = (Character)obj;
            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.CharacterReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\CharacterSerializer.cs");
            // Nested types use the CLR '+' separator, here naming BarrierSizes inside Barrier.
            // These two entries cover the enum types cast to Int32 above.
            result.Add("Paris.Game.Actor.Objects.Barrier+BarrierSizes");
            result.Add("Paris.Game.Data.DropCategoryType");
            return result;
        }
    }
}
