// Engine stand-in: EnvironmentTypeFlags, a set of environments (one bit per EnvironmentTypes value).
namespace Paris.Engine.Scene
{
	/// <summary>
	/// A set of environments: the bit of an environment is 1 shifted by its EnvironmentTypes
	/// value, the bit of None standing for a level with no environment. Each meaning has one
	/// member; the other names the game uses for it are aliases.
	/// </summary>
	[global::System.Flags]
	public enum EnvironmentTypeFlags
	{
		None = 0,
		Default = 1 << (int)EnvironmentTypes.None,
		Doldrums = 1 << (int)EnvironmentTypes.Doldrums,
		RoughSeas = 1 << (int)EnvironmentTypes.RoughSeas,
		BlackHoleFields = 1 << (int)EnvironmentTypes.BlackHoleFields,
		Desert = 1 << (int)EnvironmentTypes.Desert,
		All = Default | Doldrums | RoughSeas | BlackHoleFields | Desert,

		DEFAULT = Default,
		OUTSKIRT = Doldrums,
		TOWER = RoughSeas,
		TUTORIAL = RoughSeas,
	}
}
