/*
 * Numbers the 59 mission variant anims, values 0 through 58, each used once; warning 1591 stays
 * off for the enum's public members.
 */
#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Missionvariant.
    ///
    /// There are 59 anims in this set.
	/// </summary>
	public enum MissionvariantAnimList
	{
		/// <summary>
		/// Values are set explicitly, so moving a line does not renumber it; an int outside 0 to 58
		/// can still be cast to this type but matches no named member.
		/// </summary>
		Antiradar = 0,
		Extreme = 1,
		Library = 2,
		Lockdown = 3,
		Maze = 4,
		Redalert = 5,
		Rich = 6,
		Tough = 7,
		Treasure = 8,
		Weird = 9,
		Noassetyet = 10,
		Alert = 11,
		Amplified = 12,
		Areyoutuffenuff = 13,
		Armed = 14,
		Challenge = 15,
		Creepy = 16,
		Cursed = 17,
		Darkness = 18,
		Devilswager = 19,
		Dizzy = 20,
		Elitefull = 21,
		Elitenormal = 22,
		Elitesmall = 23,
		Executioner = 24,
		Fog = 25,
		Foodshop = 26,
		Gambling = 27,
		Glitch = 28,
		Gunsmith = 29,
		Heavy = 30,
		Highsecurity = 31,
		Hurtmeplenty = 32,
		Hyper = 33,
		Infested = 34,
		Lazerific = 35,
		Leak = 36,
		Lowgravity = 37,
		Poisoned = 38,
		Quake = 39,
		Relics = 40,
		Richer = 41,
		Secretasteroid = 42,
		Shop = 43,
		Spikeful = 44,
		Tipsman = 45,
		Trapped = 46,
		Whiplash = 47,
		Loaded = 48,
		Cheapshop = 49,
		Antislowmo = 50,
		Boobytrap = 51,
		Elite = 52,
		Market = 53,
		Rarevendor = 54,
		Starved = 55,
		Trained = 56,
		Freefood = 57,
		/// <summary>
		/// Unknown is simply the last value, 58.
		/// </summary>
		Unknown = 58,
    }
}

#pragma warning restore 1591
