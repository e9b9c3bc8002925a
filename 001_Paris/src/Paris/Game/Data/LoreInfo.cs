/*
 * Describes one lore entry as an editable record: localized text IDs, shop and rarity settings,
 * and pickup animations, grouped by Category attributes for a property grid. Only EnumName raises
 * PropertyChanged, and cloning goes through the explicit ICloneable method.
 */
using System;
using System.ComponentModel;
using Paris.AnimationData;

namespace Paris.Game.Data
{
    public class LoreInfo : INotifyPropertyChanged, ICloneable
    {
        private string enumName = string.Empty;

        /// <summary>
        /// Defaults: all three text IDs start at LocID.Count, the price is 500 and rarity is
        /// Common, while AvailableAsItem stays false.
        /// </summary>
        public LoreInfo()
        {
            Title = LocID.Count;
            Subtitle = LocID.Count;
            Description = LocID.Count;
            Rarity = DropRarity.Common;
            ShopCreditPrice = 500;
            Anim = PickupsAnimList.LoreUnselected;
            AnimSelected = PickupsAnimList.Lore;
        }

        [Category("Info")]
        public string EnumName
        {
            get { return enumName; }
            // Raises PropertyChanged on every set, even when the value is unchanged; the
            // auto-properties below raise nothing.
            set
            {
                enumName = value;
                NotifyPropertyChanged("EnumName");
            }
        }

        [Category("Info")]
        public LocID Title { get; set; }

        [Category("Info")]
        public LocID Subtitle { get; set; }

        [Category("Info")]
        public LocID Description { get; set; }

        [Category("Behaviour")]
        public bool AvailableAsItem { get; set; }

        [Category("Behaviour")]
        public DropRarity Rarity { get; set; }

        [Category("Behaviour")]
        public int ShopCreditPrice { get; set; }

        [Category("Appearance")]
        public PickupsAnimList Anim { get; set; }

        [Category("Appearance")]
        public PickupsAnimList AnimSelected { get; set; }

        private EffectUnlockCategory GrantedUnlock
        {
            get { return EffectUnlockCategory.None; }
        }

        #region ICloneable
        /// <summary>
        /// Reachable only through an ICloneable reference. MemberwiseClone also copies the
        /// PropertyChanged delegate, so the clone starts with the original's subscribers, and the
        /// EnumName set below notifies them with the clone as sender.
        /// </summary>
        object ICloneable.Clone()
        {
            // Shallow Copy
            var newInfo = (LoreInfo) MemberwiseClone();

            // Deep Copy
            newInfo.EnumName = new string(EnumName
                .ToCharArray()); // NOTE: The String constructor that takes a Char[] does a deep copy, despite its name. It does not just reference the array.
            return newInfo;
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
