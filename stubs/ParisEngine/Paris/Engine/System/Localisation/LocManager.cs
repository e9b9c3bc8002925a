// Engine stand-in: LocManager (shell; to be written from its callers).
namespace Paris.Engine.System.Localisation
{
	public class LocManager
	{
	}
}
