/*
 * Unlocks an effect can reward; None is 0 and Count is 4.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum EffectUnlockCategory
	{
		None,
		UnlockSubEMP,
		UnlockSubBuddy,
		UnlockSubHelmet,

		[Browsable(false)]
		Count,
	}
}
