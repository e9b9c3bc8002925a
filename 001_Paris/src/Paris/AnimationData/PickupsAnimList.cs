#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The Anims of the pickups set (2d\Animations\GameObjects\Pickups\Pickups) that the code names.
	/// The item, perk, relic, lore and reward lists store other anims of the set by number.
	/// </summary>
	public enum PickupsAnimList
	{
		Coreshell01 = 0,
		Coreshell02 = 1,
		Coreshell03 = 2,
		Coreshell04 = 3,
		Coreshell05 = 4,
		Coreshell06 = 5,
		Coreshell07 = 6,
		Coreshell08 = 7,
		Lore = 8,
		LoreUnselected = 9,
		PerksUnknownSelected = 10,
		PerksUnknownUnselected = 11,
		TreasureCup01 = 12,
		TutorialBoots = 13,
		TutorialBootsUnselected = 14,
	}
}

#pragma warning restore 1591
