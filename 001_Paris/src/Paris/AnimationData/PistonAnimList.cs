#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Piston.
    ///
    /// There are 4 anims in this set.
	/// </summary>
	public enum PistonAnimList
	{
		Idle = 0,
		CutterUp = 1,
		CutterUpIdle = 2,
		CutterDown = 3,
    }
}

#pragma warning restore 1591
