/*
 * Luck stats that affect drops; None is 0 here, and Count (7) includes it.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum DropStatType
	{
		None,
		GoldLuck,
		SubweaponLuck,
		LootLuck,
		TreasureLuck,
		BountyBonusFoodLuck,
		ExtraFoodLuck,

		[Browsable(false)]
		Count
	}
}
