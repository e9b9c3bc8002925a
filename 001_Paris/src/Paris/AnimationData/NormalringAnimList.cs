/*
 * Numbers the 29 ring anims, values 0 through 28 with no gaps; warning 1591 is off for these
 * public members.
 */
#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Normalring.
    ///
    /// There are 29 anims in this set.
	/// </summary>
	public enum NormalringAnimList
	{
		Active = 0,
		Shake = 1,
		/// <summary>
		/// The blue and red sets each take five consecutive values in the same state order, so
		/// BlueringActive 2 and RedringActive 7 differ by 5, as do BlueringTurnon 6 and
		/// RedringTurnon 11.
		/// </summary>
		BlueringActive = 2,
		BlueringInactive = 3,
		BlueringShake = 4,
		BlueringTurnoff = 5,
		BlueringTurnon = 6,
		RedringActive = 7,
		RedringInactive = 8,
		RedringShake = 9,
		RedringTurnoff = 10,
		RedringTurnon = 11,
		BlueringmiddleActive = 12,
		BlueringmiddleInactive = 13,
		BlueringmiddleShake = 14,
		BlueringmiddleTurnoff = 15,
		BlueringmiddleTurnon = 16,
		NormalringmiddleActive = 17,
		NormalringmiddleShake = 18,
		RedringmiddleActive = 19,
		RedringmiddleInactive = 20,
		RedringmiddleShake = 21,
		RedringmiddleTurnoff = 22,
		RedringmiddleTurnon = 23,
		RingHorizontalIdle = 24,
		RingHorizontalShake = 25,
		RingRopeVerticalBottom = 26,
		RingRopeVerticalMiddleb = 27,
		RingRopeVerticalTop = 28,
    }
}

#pragma warning restore 1591
