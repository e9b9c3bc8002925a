#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Sp_lobcannon.
    ///
    /// There are 9 anims in this set.
	/// </summary>
	public enum Sp_lobcannonAnimList
	{
		Idle = 0,
		AngleIdle = 1,
		AngleIdleMid = 2,
		AnglePreAttack = 3,
		AnglePreAttackMid = 4,
		AnglePreAttackHigh = 5,
		AngleAttack = 6,
		AngleAttackMid = 7,
		AngleAttackHigh = 8,
    }
}

#pragma warning restore 1591
