#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Levelselect.
    ///
    /// There are 9 anims in this set.
	/// </summary>
	public enum LevelselectAnimList
	{
		/// <summary>
		/// Location clips 1 to 6 are alphabetical; ConnectionDot and Selection follow them.
		/// </summary>
		BgStarfield = 0,
		LocationBiodome = 1,
		LocationChest = 2,
		LocationGhostship = 3,
		LocationHeroship = 4,
		LocationMiner = 5,
		LocationMoon = 6,
		ConnectionDot = 7,
		Selection = 8,
    }
}

#pragma warning restore 1591
