// Engine stand-in: ParisObject (shell; to be written from its callers).
namespace Paris.Engine
{
	public class ParisObject
	{
	}
}
