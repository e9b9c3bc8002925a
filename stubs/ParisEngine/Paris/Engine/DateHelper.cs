// Engine stand-in: DateHelper (shell; to be written from its callers).
namespace Paris.Engine
{
	public class DateHelper
	{
	}
}
