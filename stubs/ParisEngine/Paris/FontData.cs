// Engine stand-in: FontData, the game's fonts by id, with the content file of each.
namespace Paris
{
	/// <summary>
	/// The fonts text is drawn with. A font id is a FontType value cast to int.
	/// </summary>
	public class FontData
	{
		public enum FontType
		{
			Game,
			Tiny,
			HarvestS,
			SharpKnifeSlim,
			ElementaryGothicBold,
			ElementaryGoticBoldMedium,
			ElementaryGoticBoldLarge,
			FlinthookSmall,
			TinyPaperclip,
			GamerTag,
		}

		/// <summary>
		/// Content path of each font, in FontType order.
		/// </summary>
		public static readonly string[] FONT_PATHS = new string[]
		{
			"Fonts\\Game",
			"Fonts\\Tiny",
			"Fonts\\HarvestS",
			"Fonts\\SharpKnifeSlim",
			"Fonts\\ElementaryGothicBold",
			"Fonts\\ElementaryGothicBoldMedium",
			"Fonts\\ElementaryGothicBoldLarge",
			"Fonts\\FlinthookSmall",
			"Fonts\\TinyPaperclip",
			"Fonts\\GamerTag",
		};

		/// <summary>
		/// Line height in pixels of each font's placeholder, used when its file is not in the
		/// content.
		/// </summary>
		public static readonly int[] PLACEHOLDER_HEIGHTS = new int[] { 8, 6, 8, 8, 10, 12, 16, 8, 6, 8 };
	}
}
