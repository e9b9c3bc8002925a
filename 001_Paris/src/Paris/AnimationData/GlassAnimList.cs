#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Glass.
    ///
    /// There are 2 anims in this set.
	/// </summary>
	public enum GlassAnimList
	{
		ValueOpen = 0,
		ValueClose = 1,
    }
}

#pragma warning restore 1591
