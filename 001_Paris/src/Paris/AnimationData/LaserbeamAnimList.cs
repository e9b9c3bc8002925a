#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Laserbeam.
    ///
    /// There are 15 anims in this set.
	/// </summary>
	public enum LaserbeamAnimList
	{
		/// <summary>
		/// The beam is drawn from Start, Mid and End pieces at 12 to 14, separate from the Glow and
		/// Solid phase clips.
		/// </summary>
		DetectorIdleglow = 0,
		DetectorIdlesolid = 1,
		Charge = 2,
		Glow1stframe = 3,
		GlowLoop = 4,
		GlowResidue = 5,
		Solid1stframe = 6,
		SolidLoop = 7,
		SolidResidue = 8,
		WallImpactLoop = 9,
		DetectorTripped = 10,
		Detector = 11,
		LaserEnd = 12,
		LaserMid = 13,
		LaserStart = 14,
    }
}

#pragma warning restore 1591
