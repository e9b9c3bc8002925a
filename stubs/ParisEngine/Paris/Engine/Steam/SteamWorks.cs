// Engine stand-in: SteamWorks, the Steam platform layer; on this machine the Steam client is not running.
namespace Paris.Engine.Steam
{
	/// <summary>
	/// Answers as the platform layer does when its client is not running: no client, no cloud.
	/// </summary>
	public class SteamWorks
	{
		private static SteamWorks singleton;

		public static SteamWorks Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new SteamWorks();
				}
				return singleton;
			}
		}

		public bool IsRunning
		{
			get { return false; }
		}

		public static bool ParisSteamCS_CloudEnabled()
		{
			return Singleton.IsRunning;
		}
	}
}
