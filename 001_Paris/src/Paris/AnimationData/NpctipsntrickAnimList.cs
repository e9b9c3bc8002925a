#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Npctipsntrick.
    ///
    /// There are 3 anims in this set.
	/// </summary>
	public enum NpctipsntrickAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 2 in the order of the set's clips.
		/// </summary>
		NpcTipsTricksIdle = 0,
		NpcTipsTricksGone = 1,
		NpcTipsTricksSpeak = 2,
    }
}

#pragma warning restore 1591
