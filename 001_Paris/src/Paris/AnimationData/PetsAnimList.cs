#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Pets.
    ///
    /// There are 8 anims in this set.
	/// </summary>
	public enum PetsAnimList
	{
		/// <summary>
		/// Each pet has four clips in the same order, so evil is at 0 to 3 and good at 4 to 7.
		/// </summary>
		PetevilAction = 0,
		PetevilAppear = 1,
		PetevilDisappear = 2,
		PetevilIdle = 3,
		PetgoodAction = 4,
		PetgoodAppear = 5,
		PetgoodDisappear = 6,
		PetgoodIdle = 7,
    }
}

#pragma warning restore 1591
