/*
 * Enumerates drop categories by implicit ordinal: breakables, enemies, chests and shops come
 * first, then bounty, shrine, perk, shell and card kinds.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum DropCategoryType
	{
		Breakable,
		BreakableTiny,
		EnemyTiny,
		EnemySmall,
		EnemyMedium,
		EnemyLarge,
		ChestDaily,
		ChestDailyBattleRoom,
		ChestBattleRoom,
		ChestTiny,
		ChestExecutioner,
		ChestDevil,
		ChestSmall,
		ChestSmallBasic,
		ChestMidBoss,
		ChestLarge,
		ChestGhost,
		ChestDesert,
		ChestBoss1,
		ChestBoss2,
		ChestBoss3,
		ChestBoss4,
		ChestBossInfinite,
		CursedShrine,
		ShopWeapon,
		ShopPerk,
		ShopTreasure,
		ShopAll,
		ShopArmory,
		ShopBasic,
		Bounty,
		Shrine,
		Lore,
		PerkBoosterSilver,
		PerkBoosterGold,
		PerkCards,
		ShellNormal,
		ShellBoss,
		ShellBoss1,
		ShellBoss2,
		ShellBoss3,
		ShellBoss4,
		ShellBossInfinite,
		ShellMidBoss,
		SingleGoldSmall,
		CursedPerkCards,
		DuplicatePerkCard,
		/// <summary>
		/// None is 47 and Count aliases it, so Count gives the number of real categories.
		/// </summary>
		None,

		/// <summary>
		/// Browsable(false) keeps Count out of designer lists, since it shares a value with None.
		/// </summary>
		[Browsable(false)]
		Count = None
	}
}
