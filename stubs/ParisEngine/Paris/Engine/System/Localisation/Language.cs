// Engine stand-in: Language (shell; to be written from its callers).
namespace Paris.Engine.System.Localisation
{
	public class Language
	{
	}
}
