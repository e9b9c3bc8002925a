#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Pickups.
    ///
    /// There are 16 anims in this set.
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
		CreditAppear = 15,
    }
}

#pragma warning restore 1591
