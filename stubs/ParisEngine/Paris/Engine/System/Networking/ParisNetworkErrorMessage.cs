// Engine stand-in: ParisNetworkErrorMessage, the network, account and save errors the game tells the player.
namespace Paris.Engine.System.Networking
{
	public enum ParisNetworkErrorMessage
	{
		ErrorRestrictedAccount,
		ErrorSignInLive,
		ErrorSaveLoadReadFail,
		ErrorSaveLoadWriteFail,
		ErrorSaveLoadDeleteFail,
		ErrorSteamNotRunning,
		ErrorSteamCloudSaveDisabled,
		ErrorPlayerLockedOut,
		BrowseSessionsOffline,

		AgeRestricted = ErrorRestrictedAccount,
		NotLoggedIn = ErrorSignInLive,
		SteamMustBeRunning = ErrorSteamNotRunning,
		SaveNotInCloud = ErrorSteamCloudSaveDisabled,
	}
}
