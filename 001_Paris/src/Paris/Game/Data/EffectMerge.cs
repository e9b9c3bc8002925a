/*
 * Modes for merging effect values, numbered in order from Add (0) to ScaledPercentage (6).
 */
namespace Paris.Game.Data
{
	public enum EffectMerge
	{
		Add,
		Multiply,
		AddOnce,
		MultiplyOnce,
		LeastPositive,
		Greatest,
		ScaledPercentage,
	}
}
