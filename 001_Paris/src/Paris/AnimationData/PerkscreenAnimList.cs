#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Perkscreen.
    ///
    /// There are 12 anims in this set.
	/// </summary>
	public enum PerkscreenAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 11 and follow the order of the Perkscreen clips.
		/// </summary>
		MenusPortraitPerks = 0,
		BoosterpackIdle = 1,
		BoosterpackGoldIdle = 2,
		/// <summary>
		/// Perk point states from 3 to 11 are alphabetical; several states have a cost or lock
		/// overlay variant right after them.
		/// </summary>
		MenusPerkpointActive = 3,
		MenusPerkpointActivecost = 4,
		MenusPerkpointInactive = 5,
		MenusPerkpointInactivecost = 6,
		MenusPerkpointInsufficient = 7,
		MenusPerkpointInsufficientlock = 8,
		MenusPerkpointLock = 9,
		MenusPerkpointLocked = 10,
		MenusPerkpointLockedlock = 11,
    }
}

#pragma warning restore 1591
