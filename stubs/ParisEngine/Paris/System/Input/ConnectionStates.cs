// Engine stand-in: ConnectionStates, the answers of InputManager.HasPluggedInController.
namespace Paris.System.Input
{
	/// <summary>
	/// HasPluggedInController returns the index of the first connected gamepad, or Nobody.
	/// </summary>
	public static class ConnectionStates
	{
		public const int Nobody = -1;
	}
}
