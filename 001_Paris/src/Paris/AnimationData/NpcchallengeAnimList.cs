#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Npcchallenge.
    ///
    /// There are 4 anims in this set.
	/// </summary>
	public enum NpcchallengeAnimList
	{
		/// <summary>
		/// Entry names start with Npchallenge, one c short of the type name; lookups by name must
		/// use them as written.
		/// </summary>
		Npchallengeaction = 0,
		Npchallengeidle = 1,
		Npchallengelight = 2,
		Npchallengetalk = 3,
    }
}

#pragma warning restore 1591
