// Engine stand-in: PropertyVector2 (shell; to be written from its callers).
namespace Paris.Engine.Types
{
	public class PropertyVector2
	{
	}
}
