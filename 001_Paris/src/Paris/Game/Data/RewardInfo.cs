/*
 * Holds the editable data for one reward: text IDs, category, slot, stat effects, market price,
 * the unlock it grants, always-unlocked and secret flags, icons, card style, and level and bounty
 * requirements, grouped for a property grid. The constructor sets defaults, and Duplicate gives a
 * copy whose Stats can be changed independently. Only EnumName raises PropertyChanged.
 */
using Paris.AnimationData;
using Paris.Game.Menu.Control;
using System.ComponentModel;

namespace Paris.Game.Data
{
    public class RewardInfo : IEffectWithUnlockInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Has no initializer, so EnumName reads null until it is assigned.
        /// </summary>
        string enumName;

        /// <summary>
        /// Stats is created here so a new reward starts with non-null stats; LevelRequired starts
        /// at 1 while BountiesRequired stays 0.
        /// </summary>
        public RewardInfo()
        {
            Name = LocID.Count;
            Subtitle = LocID.Count;
            Description = LocID.Count;
            Stats = new EffectStats();
            Slot = EffectSlot.InfiniteSlot;
            Icon = PickupsAnimList.TutorialBootsUnselected;
            IconSelected = PickupsAnimList.TutorialBoots;
            LevelRequired = 1;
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
        public LocID Subtitle { get; set; }
        [Category("Info")]
        public RewardCategory Category { get; set; }
        [Category("Info")]
        public LocID Description { get; set; }
        [Category("Behaviour")]
        public EffectSlot Slot { get; set; }
        [Category("Behaviour")]
        public EffectStats Stats { get; set; }
        [Category("Behaviour")]
        public int MarketPrice { get; set; }
        [Category("Behaviour")]
        public EffectUnlockCategory UnlockRewarded { get; set; }
        [Category("Behaviour")]
        public bool AlwaysUnlocked { get; set; }
        /// <summary>
        /// It's a secret reward, so it doesn't count towards the full Black Market Achievement
        /// </summary>
        [Category("Behaviour"), Description("It's a secret reward, so it doesn't count towards the full Black Market Achievement")]
        public bool IsSecretReward { get; set; }
        [Category("Appearance")]
        public PickupsAnimList Icon { get; set; }
        [Category("Appearance")]
        public PickupsAnimList IconSelected { get; set; }
        [Category("Appearance")]
        public PickControl.CardStyle CardStyle { get; set; }
        [Category("Requirement")]
        public int LevelRequired { get; set; }
        [Category("Requirement")]
        public int BountiesRequired { get; set; }

        /// <summary>
        /// MemberwiseClone copies the other properties as they stand; EnumName gets a new string
        /// with the same characters and Stats is cloned, or replaced by a new EffectStats when
        /// null, so edits to the copy's stats leave the original alone. The setter call also
        /// notifies the original's PropertyChanged subscribers, since that delegate is copied.
        /// </summary>
        public RewardInfo Duplicate()
        {
            var clone = (RewardInfo)MemberwiseClone();
            clone.EnumName = new string(EnumName.ToCharArray());
            clone.Stats = Stats != null ? (EffectStats)(this.Stats as global::System.ICloneable).Clone() : new EffectStats();
            return clone;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
