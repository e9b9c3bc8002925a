/*
 * Slots an effect can occupy; Count is 5, the number of slots.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum EffectSlot
	{
		Weapon,
		Subweapon,
		InfiniteSlot,
		UniqueSlot,
		RightShoulder,

		[Browsable(false)]
		Count
	}
}
