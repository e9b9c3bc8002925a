// Engine stand-in: FadeState, where a screen fade stands.
namespace Paris.Engine.Graphics
{
	/// <summary>
	/// The state of a fade, seen from its overlay: it fades in over the view (RequestFadeOut,
	/// StartFade), stays full, then fades out again (RequestFadeIn, StopFade). Shown and
	/// ShowingFull are the context manager's loading screen during a switch.
	/// </summary>
	public enum FadeState
	{
		/// <summary>
		/// No overlay: the view is fully visible.
		/// </summary>
		Idle,
		FadingIn,
		/// <summary>
		/// The overlay covers the view.
		/// </summary>
		FadedIn,
		FadingOut,
		/// <summary>
		/// The loading screen covers the view while the switch waits for its cutscene to finish.
		/// </summary>
		Shown,
		/// <summary>
		/// The loading screen covers the view on the frame the contexts are switched.
		/// </summary>
		ShowingFull,

		FadedOut = Idle,
		FADED_IN = Idle,
		Full = FadedIn,
		FullyFaded = FadedIn,
		FADED_OUT = FadedIn,
	}
}
