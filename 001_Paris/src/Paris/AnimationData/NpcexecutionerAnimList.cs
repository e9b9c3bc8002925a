#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Npcexecutioner.
    ///
    /// There are 2 anims in this set.
	/// </summary>
	public enum NpcexecutionerAnimList
	{
		/// <summary>
		/// Idle is 0 and action is 1, the reverse of the alphabetical order.
		/// </summary>
		Npcexecutioneridle = 0,
		Npcexecutioneraction = 1,
    }
}

#pragma warning restore 1591
