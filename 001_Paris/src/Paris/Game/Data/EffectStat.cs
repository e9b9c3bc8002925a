using System;

namespace Paris.Game.Data
{
    /// <summary>
    /// Represents an individual stat within an EffectStats class. Is numerically like an int32, and has hidden values
    /// for merging behaviour.
    /// </summary>
    public class EffectStat : ICloneable
    {
        /// <summary>
        /// Each flag lets its once-only merge apply a single time until Clear resets it.
        /// </summary>
        private bool addedOnce;
        private bool multiplyOnce;

        public int Value { get; set; }
        public EffectMerge MergeType { get; set; }

        /// <summary>
        /// A new stat of value 1, which turns an on/off stat on.
        /// </summary>
        public static EffectStat Enabled { get { return new EffectStat() { Value = 1 }; } }

        public void Clear()
        {
            this.Value = 0;
            this.addedOnce = false;
            this.multiplyOnce = false;
        }

        /// <summary>
        /// A stat built from an int gets the default MergeType.
        /// </summary>
        public static implicit operator int(EffectStat stat) { return stat.Value; }
        public static implicit operator EffectStat(int value) { return new EffectStat() { Value = value }; }

        /// <summary>
        /// The incoming stat's MergeType decides the rule, not this stat's own.
        /// </summary>
        public void Merge(EffectStat other)
        {
            switch (other.MergeType)
            {
                case EffectMerge.Add:       Value += other.Value; break;
                case EffectMerge.AddOnce:       if (!this.addedOnce) { Value += other.Value; this.addedOnce = true; } break;
                case EffectMerge.Multiply:  Value *= other.Value; break;
                case EffectMerge.MultiplyOnce:  if (!this.multiplyOnce) { Value *= other.Value; this.multiplyOnce = true; } break;
                // A value of zero or below counts as unset. 0 merged with 5 gives 5, then 3 gives
                // 3, and -2 leaves 3.
                case EffectMerge.LeastPositive:   if (other.Value > 0 && (this.Value <= 0 || other.Value < this.Value)) Value = other.Value; break;
                case EffectMerge.Greatest:      Value = Math.Max(this.Value, other.Value); break;

                // Value = OldValue + OldValue / CurrentValue * NewValue
                // In effect, merging a 300 value with a -50 value should represent the "halfway point" between the two values
                // (adding 50% of the "remainder" to the 'greater' value)
                case EffectMerge.ScaledPercentage: if (other.Value != 0) Value += Math.Abs(100 - Math.Abs(this.Value)) * other.Value / 100; break;
            }
        }

        /// <summary>
        /// The clone also copies the once-only flags, so a stat already merged stays marked.
        /// </summary>
        object ICloneable.Clone() { return this.MemberwiseClone(); }
    }
}
