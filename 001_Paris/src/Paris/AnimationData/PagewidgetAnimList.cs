#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Pagewidget.
    ///
    /// There are 4 anims in this set.
	/// </summary>
	public enum PagewidgetAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 3 in the order of the set's clips.
		/// </summary>
		FocusCursor = 0,
		IconUpgradeMap = 1,
		IconUpgradePotions = 2,
		IconUpgradeWeapons = 3,
    }
}

#pragma warning restore 1591
