/*
 * Numbers the 37 minimap anims with one member each, values 0 through 36 with no gaps; warning
 * 1591 (missing XML comment) is off for these public members until the restore after the enum.
 */
#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Minimap.
    ///
    /// There are 37 anims in this set.
	/// </summary>
	public enum MinimapAnimList
	{
		Battle = 0,
		Bigtreasure = 1,
		Boss = 2,
		Bosstreasure = 3,
		Corepiece = 4,
		Cursedshrine = 5,
		Devildeal = 6,
		Doorh = 7,
		Doorhlocked = 8,
		Doorv = 9,
		Doorvlocked = 10,
		Errorloading = 11,
		Executioner = 12,
		Foodshop = 13,
		Freefood = 14,
		Gambling = 15,
		Helm = 16,
		Hero = 17,
		Key = 18,
		Library = 19,
		MapDisabled = 20,
		Mediumtreasure = 21,
		Perkcard = 22,
		Relic = 23,
		Room = 24,
		Secretstash = 25,
		Shop = 26,
		Shrine = 27,
		Smalltreasure = 28,
		Start = 29,
		Subweaponshop = 30,
		Tipsman = 31,
		Traversal = 32,
		Treasure = 33,
		Unvisitedroom = 34,
		Wallh = 35,
		/// <summary>
		/// Wallv holds the highest value, 36, one less than the member count.
		/// </summary>
		Wallv = 36,
    }
}

#pragma warning restore 1591
