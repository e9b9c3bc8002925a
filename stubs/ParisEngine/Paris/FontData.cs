// Engine stand-in: FontData (shell; to be written from its callers).
namespace Paris
{
	public class FontData
	{
	}
}
