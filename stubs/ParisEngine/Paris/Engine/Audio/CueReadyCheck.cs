// Engine stand-in: CueReadyCheck, what PlaySound does when the sound is already playing.
namespace Paris.Engine.Audio
{
	public enum CueReadyCheck
	{
		/// <summary>
		/// Starts another instance beside the playing one.
		/// </summary>
		None,
		/// <summary>
		/// Lets the playing instance go on instead of starting another.
		/// </summary>
		Resume,
	}
}
