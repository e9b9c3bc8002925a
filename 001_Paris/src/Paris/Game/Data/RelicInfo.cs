/*
 * Holds the editable data for one relic: text IDs, rarity, achievement and special flags, shop
 * price and two pickup animations, grouped for a property grid. The constructor sets defaults,
 * including a shop price of 500, and Duplicate produces a copy for separate editing. Only EnumName
 * raises PropertyChanged.
 */
using System.ComponentModel;
using Paris.AnimationData;

namespace Paris.Game.Data
{
    public class RelicInfo : INotifyPropertyChanged
    {
        public RelicInfo()
        {
            Name = LocID.Count;
            Subtitle = LocID.Count;
            Description = LocID.Count;
            Rarity = DropRarity.Common;
            ShopCreditPrice = 500;
            Anim = PickupsAnimList.TreasureCup01;
            AnimSelected = PickupsAnimList.TreasureCup01;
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
        public LocID Description { get; set; }
        [Category("Behaviour")]
        public DropRarity Rarity { get; set; }
        [Category("Behaviour")]
        public bool IsAchievement { get; set; }
        [Category("Behaviour")]
        public bool IsSpecial { get; set; }
        [Category("Behaviour")]
        public int ShopCreditPrice { get; set; }
        [Category("Appearance")]
        public PickupsAnimList Anim { get; set; }
        [Category("Appearance")]
        public PickupsAnimList AnimSelected { get; set; }

        /// <summary>
        /// MemberwiseClone copies every property as it stands; only EnumName is given a new string
        /// with the same characters. Since the PropertyChanged delegate is copied too, that setter
        /// call notifies the original's subscribers with the clone as sender.
        /// </summary>
        public RelicInfo Duplicate()
        {
            var clone = (RelicInfo)MemberwiseClone();
            clone.EnumName = new string(EnumName.ToCharArray());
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
