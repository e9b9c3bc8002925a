#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Laserturret.
    ///
    /// There are 6 anims in this set.
	/// </summary>
	public enum LaserturretAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 5 in the order of the Laserturret clips.
		/// </summary>
		Idle = 0,
		Fire = 1,
		Turn = 2,
		Fall = 3,
		Die = 4,
		Warning = 5,
    }
}

#pragma warning restore 1591
