// Engine stand-in: DamageExtraInfo (shell; to be written from its callers).
namespace Paris.Damage
{
	public class DamageExtraInfo
	{
	}
}
