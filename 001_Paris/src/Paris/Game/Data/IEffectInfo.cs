/*
 * Contracts for effect data: a name, a slot and stats, plus a rewarded unlock category in the
 * extended form.
 */
namespace Paris.Game.Data
{
	public interface IEffectWithUnlockInfo : IEffectInfo
	{
		EffectUnlockCategory UnlockRewarded { get; }
	}

	public interface IEffectInfo
	{
		LocID Name { get; }
		EffectSlot Slot { get; }
		EffectStats Stats { get; }
	}
}
