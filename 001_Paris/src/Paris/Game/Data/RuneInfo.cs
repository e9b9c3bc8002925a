/*
 * Holds the editable data for one rune: text IDs, idle and collect animations, slot, rarity, stat
 * effects, an optional item behaviour, a sound and a cursed flag, grouped for a property grid. The
 * constructor sets defaults, including non-null Stats and SndID.Custom as the sound, and Duplicate
 * produces a copy that owns its Stats and ItemBehaviour. Only EnumName raises PropertyChanged.
 */
using Paris.AnimationData;
using System.ComponentModel;

namespace Paris.Game.Data
{
    public class RuneInfo : IEffectInfo, INotifyPropertyChanged
    {
        public RuneInfo()
        {
            Name = LocID.Count;
            Description = LocID.Count;
            Slot = EffectSlot.InfiniteSlot;
            Stats = new EffectStats();
            Rarity = DropRarity.Common;
            Sound = SndID.Custom;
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
                NotifyPropertyChanged("EnumName"); 
            } 
        }
        [Category("Info")]
        public LocID Name { get; set; }
        [Category("Info")]
        public LocID Description { get; set; }
        [Category("Appearance")]
        public ShrinegemsAnimList AnimIdle { get; set; }
        [Category("Appearance")]
        public ShrinegemsAnimList AnimCollect { get; set; }
        [Category("Behaviour")]
        public EffectSlot Slot { get; set; }
        [Category("Behaviour")]
        public DropRarity Rarity { get; set; }
        [Category("Behaviour")]
        public EffectStats Stats { get; set; }
        [Category("Behaviour")]
        public IItemBehaviour ItemBehaviour { get; set; }
        [Category("Behaviour")]
        public SndID Sound { get; set; }
        [Category("Behaviour")]
        public bool IsCursed { get; set; }

        /// <summary>
        /// Stats and ItemBehaviour are cloned so the copy can be changed on its own; unlike the
        /// other info types here, a null Stats stays null rather than becoming a new EffectStats.
        /// Setting EnumName through its setter notifies the original's subscribers, because
        /// MemberwiseClone copies the PropertyChanged delegate.
        /// </summary>
        public RuneInfo Duplicate()
        {
            var clone = (RuneInfo)MemberwiseClone();
            clone.EnumName = new string(EnumName.ToCharArray());
            clone.Stats = Stats != null? (EffectStats)(this.Stats as global::System.ICloneable).Clone() : null;
            clone.ItemBehaviour = ItemBehaviour != null? (IItemBehaviour)ItemBehaviour.Clone() : null;
            return clone;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        string enumName = string.Empty;

        void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, e);
            }
        }
    }
}
