// Engine stand-in: DamageProperties, the DamageFlag values under the name of the property that holds them.
namespace Paris.Damage
{
	/// <summary>
	/// The DamageFlag values the game reads as DamageProperties.X, the name of the DamageInfo
	/// property that carries them.
	/// </summary>
	public static class DamageProperties
	{
		public const DamageFlag None = DamageFlag.None;
		public const DamageFlag Penetrating = DamageFlag.Penetrating;
		public const DamageFlag Damaging = DamageFlag.Damaging;
		public const DamageFlag DestroyTarget = DamageFlag.DestroyTarget;
	}
}
