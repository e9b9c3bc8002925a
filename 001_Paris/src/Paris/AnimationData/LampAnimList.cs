#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Lamp.
    ///
    /// There are 16 anims in this set.
	/// </summary>
	public enum LampAnimList
	{
		/// <summary>
		/// Ceiling lamps come in Bottom, Middle and Top pieces per theme; Desert was appended later
		/// with Middle, Top, Bottom order, so pieces cannot be found by adding a fixed offset.
		/// </summary>
		CeilingBasicBottom = 0,
		CeilingBasicMiddle = 1,
		CeilingBasicTop = 2,
		CeilingMinesBottom = 3,
		CeilingMinesMiddle = 4,
		CeilingMinesTop = 5,
		CeilingWarshipBottom = 6,
		CeilingWarshipMiddle = 7,
		CeilingWarshipTop = 8,
		GroundBasic = 9,
		GroundMines = 10,
		GroundWarship = 11,
		CeilingDesertMiddle = 12,
		CeilingDesertTop = 13,
		CeilingDesertBottom = 14,
		GroundDesert = 15,
    }
}

#pragma warning restore 1591
