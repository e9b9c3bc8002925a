/*
 * Lists the localized names of the seven perk categories in a fixed array order, curse first and
 * star last.
 */
namespace Paris.Game.Data
{
    public static class PerkCategoryData
    {
        public static readonly LocID[] NAMES = new []
        {
            LocID.perkCategoryCurse,
            LocID.perkCategoryEye,
            LocID.perkCategoryGun,
            LocID.perkCategoryHeart,
            LocID.perkCategoryLuck,
            LocID.perkCategoryMove,
            LocID.perkCategoryStar,
        };
    }
}
