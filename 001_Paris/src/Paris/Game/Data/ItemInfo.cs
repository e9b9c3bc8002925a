using System.Collections.Generic;
using System.ComponentModel;
using Paris.AnimationData;

namespace Paris.Game.Data
{
    /// <summary>
    /// An item that can be dropped, bought or picked up: gold, food, subweapons, cards. The item
    /// list keeps null slots, so an item is known by its position in the list and by its EnumName.
    /// </summary>
    public class ItemInfo : IEffectInfo
    {
        /// <summary>
        /// A new item has LocID.Count as its name, an empty EffectStats and no drops.
        /// </summary>
        public ItemInfo()
        {
            EnumName = string.Empty;
            Name = LocID.Count;
            Slot = EffectSlot.InfiniteSlot;
            Stats = new EffectStats();
            Drops = new List<EntryDropInfo>();
        }

        [Category("Info")]
        public string EnumName { get; set; }
        [Category("Info")]
        public LocID Name { get; set; }
        [Category("Behaviour")]
        public int CreditPrice { get; set; }
        /// <summary>
        /// Collected on touch, without the player asking for it.
        /// </summary>
        [Category("Behaviour")]
        public bool AutoCollect { get; set; }
        /// <summary>
        /// Granted at once, without the collection animation above the player.
        /// </summary>
        [Category("Behaviour")]
        public bool QuickCollect { get; set; }
        [Category("Behaviour")]
        public EffectSlot Slot { get; set; }
        [Category("Behaviour")]
        public EffectStats Stats { get; set; }
        [Category("Behaviour")]
        public IItemBehaviour ItemBehaviour { get; set; }
        [Category("Behaviour")]
        public bool DisappearAfterTime { get; set; }
        [Category("Behaviour")]
        public EffectUnlockCategory DropRequirement { get; set; }
        [Category("Behaviour")]
        public List<EntryDropInfo> Drops { get; set; }
        [Category("Appearance")]
        public ItemSoundCategoryType Sound { get; set; }
        [Category("Appearance")]
        public PickupsAnimList Anim { get; set; }
        [Category("Appearance")]
        public ItemContainerType Container { get; set; }
    }
}
