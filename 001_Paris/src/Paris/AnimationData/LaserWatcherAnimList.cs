#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.LaserWatcher.
    ///
    /// There are 2 anims in this set.
	/// </summary>
	public enum LaserWatcherAnimList
	{
		LaserTurretIdle = 0,
		LaserTurretOpen = 1,
    }
}

#pragma warning restore 1591
