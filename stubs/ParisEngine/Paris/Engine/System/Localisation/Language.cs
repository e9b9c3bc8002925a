// Engine stand-in: Language, the ids of the languages the engine knows, as LocManager numbers them.
namespace Paris.Engine.System.Localisation
{
	/// <summary>
	/// A language's id is its index in LocManager.LanguageList and the value of
	/// LocManager.CurrentLanguage. CODES gives each one's column name in the strings file.
	/// </summary>
	public static class Language
	{
		public const int English = 0;
		public const int French = 1;
		public const int Japanese = 2;

		internal static readonly string[] CODES = { "en", "fr", "ja" };
		internal static readonly string[] NAMES = { "English", "Francais", "Japanese" };
	}
}
