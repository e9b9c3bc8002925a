/*
 * Sound categories for items; Count is 10, the number of categories.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum ItemSoundCategoryType
	{
		Coin,
		Heal,
		Shield,
		Subweapon,
		PerkCard,
		Lore,
		Relic,
		MiscA,
		MiscB,
		Key,

		[Browsable(false)]
		Count
	}
}
