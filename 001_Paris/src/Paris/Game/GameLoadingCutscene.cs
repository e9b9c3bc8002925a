/*
 * Loading cutscene variants, numbered from None (0) to SaveWarning (3).
 */
namespace Paris.Game
{
	public enum GameLoadingCutscene
	{
		None,
		Standard,
		NoTip,
		SaveWarning,
	}
}
