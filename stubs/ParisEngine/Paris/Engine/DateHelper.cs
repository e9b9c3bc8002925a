// Engine stand-in: DateHelper, the date and time from a time service rather than from the player's clock.
namespace Paris.Engine
{
	public static class DateHelper
	{
		/// <summary>
		/// The current time in UTC. The stand-in has no network time service and reads this
		/// machine's clock.
		/// </summary>
		public static global::System.DateTime GetNistTime()
		{
			return global::System.DateTime.UtcNow;
		}
	}
}
