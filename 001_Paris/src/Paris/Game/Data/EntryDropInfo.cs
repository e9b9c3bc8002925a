using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace Paris.Game.Data
{
    /// <summary>
    /// One drop rule: a fixed number of guaranteed drops plus luck draws against a single table.
    /// </summary>
    public class DropRuleInfo : ICloneable
    {
        /// <summary>
        /// A new rule draws from GoldSmall with no guaranteed drops and no luck draws.
        /// </summary>
        public DropRuleInfo()
        {
            Table = DropTableType.GoldSmall;
            Guarantee = 0;
            LuckDraws = new List<int>();
        }

        /// <summary>
        /// The drop table that this rule refers to.
        /// </summary>
        public DropTableType Table { get; set; }

        /// <summary>
        /// Indicates the number of things to drop. Guarantee rules are
        /// always successful.
        /// </summary>
        [Description("Indicates the number of things to drop. Guarantee rules are always successful.")]
        public int Guarantee { get; set; }

        /// <summary>
        /// Each luck draw indicates a number of attempts to roll a drop
        /// check. As soon as an attempt is successful, the draw rule is
        /// considered successful, and the remaining attempts are skipped.
        /// Each successful draw can drop one item.
        /// 0 = attempt only if the player has luck bonuses
        /// </summary>
        [Description("Each luck draw indicates a number of attempts to roll a drop check. As soon as an attempt is successful, the draw rule is considered successful, and the remaining attempts are skipped. Each successful draw can drop one item. 0 = attempt only if the player has luck bonuses")]
        public List<int> LuckDraws { get; set; }

        object ICloneable.Clone()
        {
            DropRuleInfo clone = (DropRuleInfo)this.MemberwiseClone();
            // MemberwiseClone would share the list, so it is copied to keep edits to the clone out
            // of the original; a null list stays null.
            clone.LuckDraws = this.LuckDraws != null ? this.LuckDraws.ToList() : null;
            return clone;
        }
    }

    public class EntryDropInfo : ICloneable
    {
        /// <summary>
        /// Both counts start at 1 and their setters clamp to at least 1, so zero or negative values
        /// are never stored.
        /// </summary>
        private int amountDroppedAtOnce = 1;
        private int repeats = 1;

        public EntryDropInfo()
        {
            Table = DropTableType.None;
            Rarity = DropRarity.Common;
        }

        /// <summary>
        /// The drop table that this entry refers to.
        /// </summary>
        public DropTableType Table { get; set; }

        /// <summary>
        /// The rarity of this entry within its drop table.
        /// </summary>
        public DropRarity Rarity { get; set; }

        /// <summary>
        /// Number of things dropped together when this entry is picked.
        /// </summary>
        public int AmountDroppedAtOnce
        {
            get { return amountDroppedAtOnce; }
            set { amountDroppedAtOnce = Math.Max(value, 1); }
        }

        /// <summary>
        /// Number of times this entry is repeated.
        /// </summary>
        public int Repeats
        {
            get { return repeats; }
            set { repeats = Math.Max(value, 1); }
        }

        /// <summary>
        /// A shallow copy is a full copy here because every field is an enum or an int.
        /// </summary>
        object ICloneable.Clone() { return this.MemberwiseClone(); }

        /// <summary>
        /// Field order and widths must match Write: Int16 table, byte rarity, then two Int32
        /// counts. The counts go through the clamping setters, so a stored 0 reads back as 1.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            Table = (DropTableType)reader.ReadInt16();
            Rarity = (DropRarity)reader.ReadByte();
            AmountDroppedAtOnce = reader.ReadInt32();
            Repeats = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            // The casts narrow, so table values must fit in a short and rarity values in a byte.
            writer.Write((short)Table);
            writer.Write((byte)Rarity);
            writer.Write(AmountDroppedAtOnce);
            writer.Write(Repeats);
        }
    }
}
