// Engine stand-in: EnvironmentTypes, the environments a level is set in.
namespace Paris.Engine.Scene
{
	/// <summary>
	/// The environment of a level (its art, decoration variants and music). Each meaning has one
	/// member; the other names the game uses for it are aliases.
	/// </summary>
	public enum EnvironmentTypes
	{
		None = 0,
		/// <summary>
		/// The wooden ships (the first bounty).
		/// </summary>
		Doldrums = 1,
		/// <summary>
		/// The medieval warships (the third bounty and the tutorial).
		/// </summary>
		RoughSeas = 2,
		/// <summary>
		/// The mining factories (the second bounty).
		/// </summary>
		BlackHoleFields = 3,
		Desert = 4,
		Count = 5,

		WoodenShip = Doldrums,
		Cave = Doldrums,
		Medieval = RoughSeas,
		Airship = RoughSeas,
		Ocean = RoughSeas,
		Industrial_Outro = RoughSeas,
		Factory = BlackHoleFields,
		Mines = BlackHoleFields,
		Forest = BlackHoleFields,
		Industrial_Intro = BlackHoleFields,
		Sunset = Desert,
	}
}
