/*
 * Kinds of container an item can come in; None is 0 and Count is 5.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum ItemContainerType
	{
		None,
		PerkCard,
		PerkCardCursed,
		HardcoreCard,
		CardItemWithNoContainer,

		[Browsable(false)]
		Count
	}
}
