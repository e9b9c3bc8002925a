#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Lobcannon.
    ///
    /// There are 9 anims in this set.
	/// </summary>
	public enum LobcannonAnimList
	{
		/// <summary>
		/// Three clips per angle, Idle, Shoot and Warmup, so each angle starts at a multiple of 3:
		/// 000 at 0, 045 at 3, 090 at 6.
		/// </summary>
		Cannon000Idle01 = 0,
		Cannon000Shoot01 = 1,
		Cannon000Warmup01 = 2,
		Cannon045Idle01 = 3,
		Cannon045Shoot01 = 4,
		Cannon045Warmup01 = 5,
		Cannon090Idle01 = 6,
		Cannon090Shoot01 = 7,
		Cannon090Warmup01 = 8,
    }
}

#pragma warning restore 1591
