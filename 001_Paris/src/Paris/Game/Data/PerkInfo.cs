/*
 * Holds the editable data for one perk card: text IDs, category, icons, shop prices, rarity, slot,
 * stat effects, extra drops and pickup sound, grouped for a property grid by the Category
 * attributes. The constructor fills defaults so a new entry is usable before editing. Only
 * EnumName raises PropertyChanged; every other property is a plain auto-property. The explicit
 * ICloneable.Clone makes a copy whose nested Stats and drop list can be edited without touching
 * the source.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Paris.AnimationData;

namespace Paris.Game.Data
{
    public class PerkInfo : IEffectInfo, INotifyPropertyChanged, global::System.ICloneable
    {
        /// <summary>
        /// Stats is not set here, so it starts null; Clone replaces a null Stats with a fresh
        /// EffectStats in the copy.
        /// </summary>
        public PerkInfo()
        {
            Name = LocID.Count;
            Subtitle = LocID.Count;
            Description = LocID.Count;
            Category = PerkCategory.Star;
            Rarity = DropRarity.Common;
            Slot = EffectSlot.InfiniteSlot;
            Icon = PickupsAnimList.PerksUnknownUnselected;
            IconSelected = PickupsAnimList.PerksUnknownSelected;
            ItemSound = ItemSoundCategoryType.PerkCard;
            ExtraItemDrops = new List<EntryDropInfo>();
        }

        [Category("Info")]
        public string EnumName
        {
            get
            {
                return enumName;
            }
            set
            {
                enumName = value;
                notifyPropertyChanged("EnumName");
            }
        }

        [Category("Info")]
        public LocID Name { get; set; }
        [Category("Info")]
        public LocID Subtitle { get; set; }
        [Category("Info")]
        public LocID Description { get; set; }
        [Category("Info")]
        public PerkCategory Category { get; set; }
        [Category("Icon")]
        public PickupsAnimList Icon { get; set; }
        [Category("Icon")]
        public PickupsAnimList IconSelected { get; set; }
        [Category("Behaviour")]
        public bool AvailableAsItem { get; set; }
        [Category("Behaviour")]
        public bool AvailableFromStart { get; set; }
        [Category("Behaviour")]
        public int PerksPrice { get; set; }
        [Category("Behaviour")]
        public int ShopCreditPrice { get; set; }
        [Category("Behaviour")]
        public DropRarity Rarity { get; set; }
        [Category("Behaviour")]
        public EffectSlot Slot { get; set; }
        [Category("Behaviour")]
        public EffectStats Stats { get; set; }
        [Category("Behaviour")]
        public EffectUnlockCategory DropRequirement { get; set; }
        [Category("Behaviour")]
        public List<EntryDropInfo> ExtraItemDrops { get; set; }
        [Category("Behaviour")]
        public ItemSoundCategoryType ItemSound { get; set; }


        /// <summary>
        /// This is an explicit interface implementation, so callers must cast to ICloneable to copy
        /// a perk. MemberwiseClone copies ints, bools and the other fields as they stand, and the
        /// following lines replace the reference-typed members so the copy owns them.
        /// </summary>
        object global::System.ICloneable.Clone()
        {
            var clone = (PerkInfo)this.MemberwiseClone();
            // Because MemberwiseClone also copies the PropertyChanged delegate, this setter call
            // notifies the original's subscribers, with the clone as sender.
            clone.EnumName = new string(this.EnumName.ToCharArray());
            clone.Stats = this.Stats != null ? (EffectStats)(this.Stats as global::System.ICloneable).Clone() : new EffectStats();
            // Each drop entry is cloned into a new list; a null list stays null.
            clone.ExtraItemDrops = this.ExtraItemDrops != null
                ? this.ExtraItemDrops
                      .Select(item => (EntryDropInfo)(item as global::System.ICloneable).Clone()).ToList()
                : null;

            return clone;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        string enumName = string.Empty;

        void notifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
