/*
 * Declares the kinds of keys a drop table may reference, and the drop table kinds themselves.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	/// <summary>
	/// Count follows the last real key kind, so it equals 6.
	/// </summary>
	public enum DropTableForeignKeyType
	{
		Item,
		Perk,
		Relic,
		Rune,
		Lore,
		CursedRune,

		[Browsable(false)]
		Count
	}

	public enum DropTableType
	{
		GoldSmall,
		GoldLarge,
		GoldHuge,
		GoldEpic,
		Subweapon,
		SubweaponBombOnly,
		BasicItemSmall,
		BasicItemLarge,
		BasicItemAll,
		PerkCardArmory,
		PerkCard,
		PerkBoosterGold,
		PerkBooster,
		Relic,
		Shrine,
		Lore,
		LoreItem,
		BasicApple,
		BasicHeal2,
		BasicHeal3,
		BlackMarketCoin,
		CursedShrine,
		BountyBonusFood,
		ExtraFood,
		PerkPackSilver,
		PerkPackGold,
		CursedPerkCard,
		/// <summary>
		/// None is 27 and Count aliases it, so Count gives the number of real drop table kinds.
		/// </summary>
		None,

		[Browsable(false)]
		Count = None
	}
}
