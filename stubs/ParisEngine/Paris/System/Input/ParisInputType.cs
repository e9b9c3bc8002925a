// Engine stand-in: ParisInputType (shell; to be written from its callers).
namespace Paris.System.Input
{
	public enum ParisInputType
	{
	}
}
