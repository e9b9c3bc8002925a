using System;
using System.Globalization;

namespace Paris
{
	/// <summary>
	/// Date helpers of the game: the week number names the weekly challenge and its boards.
	/// </summary>
	public static class DateTimeExtensions
	{
		/// <summary>
		/// ISO 8601 week of the year (1 to 53), the week starting on Monday.
		/// </summary>
		public static int GetWeekOfYear(this DateTime date)
		{
			return ISOWeek.GetWeekOfYear(date);
		}
	}
}
