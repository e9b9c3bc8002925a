/*
 * Drop rarity tiers; Count aliases None, so it equals 3, the number of real tiers.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum DropRarity
	{
		Common,
		Uncommon,
		Rare,
		None,

		[Browsable(false)]
		Count = None
	}
}
