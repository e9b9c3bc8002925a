/*
 * Keeps a fixed array of seven localization IDs naming reward categories; the array reference is
 * readonly, but its elements can still be reassigned.
 */
namespace Paris.Game.Data
{
    public static class RewardCategoryData
    {
        public static readonly LocID[] NAMES =
        {
            LocID.rewardCategoryTechnique,
            LocID.rewardCategorySubweapon,
            LocID.rewardCategoryWisdom,
            LocID.rewardCategoryHealth,
            LocID.rewardCategoryVariant,
            LocID.mnuBountyHardcore,
            LocID.rewardCategoryGhost,
        };
    }
}
