// Engine stand-in: FX (shell; to be written from its callers).
namespace Paris.Engine
{
	public class FX
	{
	}
}
