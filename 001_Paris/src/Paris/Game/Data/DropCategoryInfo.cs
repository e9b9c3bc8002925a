using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Paris.Game.Data
{
    /// <summary>
    /// A named set of drop rules: every Standard rule is tried, while Chain stops at its first
    /// success.
    /// </summary>
    public class DropCategoryInfo : INotifyPropertyChanged, ICloneable
    {
        private string enumName;

        public DropCategoryInfo()
        {
            Standard = new List<DropRuleInfo>();
            Chain = new List<DropRuleInfo>();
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
        /// Standard drops. All of these items have a chance to drop.
        /// </summary>
        [Description("Standard drops. All of these items have a chance to drop.")]
        public List<DropRuleInfo> Standard { get; set; }

        /// <summary>
        /// Drop chain. Attempts each drop rule in order, stops at the first item to succeed dropping.
        /// For shops, ensure the last item in the chain has a chance to succeed.
        /// </summary>
        [Description("Drop chain. Attempts each drop rule in order, stops at the first item to succeed dropping. For shops, ensure the last item in the chain has a chance to succeed.")]
        public List<DropRuleInfo> Chain { get; set; }

        object ICloneable.Clone()
        {
            DropCategoryInfo clone = (DropCategoryInfo)this.MemberwiseClone();

            // EnumName must be non-null before cloning, since ToCharArray is called on it.
            clone.EnumName = new String(this.EnumName.ToCharArray());
            // Each rule is cloned through ICloneable so the copies do not share rule objects or
            // their LuckDraws lists. Null lists stay null.
            clone.Standard = this.Standard != null ? this.Standard.Select(item => (DropRuleInfo)((ICloneable)item).Clone()).ToList() : null;
            clone.Chain = this.Chain != null ? this.Chain.Select(item => (DropRuleInfo)((ICloneable)item).Clone()).ToList() : null;

            return clone;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null handler.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
