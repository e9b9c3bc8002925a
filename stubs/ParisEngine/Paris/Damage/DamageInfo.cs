// Engine stand-in: DamageInfo (shell; to be written from its callers).
namespace Paris.Damage
{
	public class DamageInfo
	{
	}
}
