#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Misc.
    ///
    /// There is 1 anim in this set.
	/// </summary>
	public enum MiscAnimList
	{
		Disappear4 = 0,
    }
}

#pragma warning restore 1591
