#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Levelupboosterpack.
    ///
    /// There are 2 anims in this set.
	/// </summary>
	public enum LevelupboosterpackAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 1 in the order of the set's clips.
		/// </summary>
		BoosterpackIcon = 0,
		BoosterpackGold = 1,
    }
}

#pragma warning restore 1591
