using System;
using System.ComponentModel;
using System.Linq;
namespace Paris.Game.Data
{
    /// <summary>
    /// Per-table settings for luck, rarity weighting, drop spread and the catalog the table draws
    /// from.
    /// </summary>
    public class DropTableInfo : INotifyPropertyChanged, ICloneable
    {
        private string enumName;

        public DropTableInfo()
        {
            // Burst speed defaults to 1 and luck defaults to none. Difficulty and all rarity
            // weights start at 1.
            BurstSpeedRatio = 1;
            DropStat = DropStatType.None;
        }

        /// <summary>
        /// The enum name used to refer to this object's data from CSharp.
        /// </summary>
        [Category("Info")]
        public string EnumName {
            get { return enumName; }
            set {
                enumName = value;
                NotifyPropertyChanged("EnumName");
            }
        }

        /// <summary>
        /// Indicates the stat type to use for luck bonuses/penalties
        /// </summary>
        [Description("Indicates the stat type to use for luck bonuses/penalties")]
        [Category("Behaviour")]
        public DropStatType DropStat { get; set; }

        /// <summary>
        /// Indicates which collection this drop table draws from (eg. items table, perks table, shrine table, etc.)
        /// </summary>
        [Category("Behaviour")]
        [Description("Indicates which collection this drop table draws from (eg. items table, perks table, shrine table, etc.)")]
        public DropTableForeignKeyType ForeignKey { get; set; }

        /// <summary>
        /// Speed to propel drops away from their spawning point, higher propulsion will cause them to move a larger distance before they stop moving.
        /// </summary>
        [Description("Speed to propel drops away from their spawning point, higher propulsion will cause them to move a larger distance before they stop moving.")]
        [Category("Behaviour")]
        public float BurstSpeedRatio { get; set; }

        /// <summary>
        /// Difficulty for all drop checks against this table. Base chance of drops = (1 + luck)/Difficulty.
        /// </summary>
        [Description("Difficulty for all drop checks against this table. Base chance of drops = (1 + luck)/Difficulty.")]
        [Category("Behaviour")]
        public int Difficulty {
            // The clamp to at least 1 keeps the chance formula free of a division by zero. For
            // example, luck 2 and difficulty 12 give (1 + 2) / 12 = 25%.
            get { return difficulty; }
            set { difficulty = Math.Max(value, 1); }
        }
        private int difficulty = 1;

        /// <summary>
        /// Weight of common drops vs other rarities
        /// </summary>
        [Description("Weight of common drops vs other rarities")]
        [Category("Behaviour")]
        public int LikelihoodCommon
        {
            // Rarity weights are clamped to at least 1, so no rarity can be weighted to zero.
            // Weights 6, 3 and 1 give shares of 6/10, 3/10 and 1/10.
            get { return likelihoodCommon; }
            set { likelihoodCommon = Math.Max(value, 1); }
        }
        private int likelihoodCommon = 1;

        /// <summary>
        /// Weight of uncommon drops vs other rarities
        /// </summary>
        [Category("Behaviour")]
        [Description("Weight of uncommon drops vs other rarities")]
        public int LikelihoodUncommon
        {
            get { return likelihoodUncommon; }
            set { likelihoodUncommon = Math.Max(value, 1); }
        }
        private int likelihoodUncommon = 1;

        /// <summary>
        /// Weight of rare drops vs other rarities
        /// </summary>
        [Category("Behaviour")]
        [Description("Weight of rare drops vs other rarities")]
        public int LikelihoodRare
        {
            get { return likelihoodRare; }
            set { likelihoodRare = Math.Max(value, 1); }
        }
        private int likelihoodRare = 1;

        object ICloneable.Clone()
        {
            DropTableInfo clone = (DropTableInfo)this.MemberwiseClone();
            // EnumName must be non-null before cloning.
            clone.EnumName = new String(this.EnumName.ToCharArray());
            return clone;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot null it.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
