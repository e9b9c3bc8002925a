/*
 * Lists the seven reward categories; the hidden Count equals 7.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
    public enum RewardCategory
    {
        Technique,
        Subweapon,
        Wisdom,
        Health,
        Variant,
        Hardcore,
        Ghost,

        [Browsable(false)]
        Count
    }
}
