#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Looper.
    ///
    /// There is 1 anim in this set.
	/// </summary>
	public enum LooperAnimList
	{
		/// <summary>
		/// Only one clip, so 0 is the sole valid value.
		/// </summary>
		Idle = 0,
    }
}

#pragma warning restore 1591
