using System.ComponentModel;

namespace Paris.Game.Data
{
    public enum PerkCategory
    {
        Curse,
        Eye,
        Gun,
        Heart,
        Luck,
        Move,
        Star,

        /// <summary>
        /// Count equals the number of categories (7) and is hidden from property grids.
        /// </summary>
        [Browsable(false)]
        Count,

        /// <summary>
        /// Items sold in the shop; past Count, so the perk menu never lists them.
        /// </summary>
        ShopItem
    }
}
