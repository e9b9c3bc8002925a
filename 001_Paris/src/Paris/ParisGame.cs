using System;

namespace Paris
{
	/// <summary>
	/// The program's start: reads the flags the launcher passes (-windowed, -nosound, ...) and runs the game.
	/// </summary>
	public class ParisGame
	{
		/// <summary>
		/// The flags given on the command line.
		/// </summary>
		public static ParamFlag Params;

		/// <summary>
		/// Set when the settings ask for the other window mode; the next update toggles full screen.
		/// </summary>
		public static bool ShouldToggle;

		/// <summary>
		/// Each argument of the form -name, where name is a ParamFlag member in any case, sets that flag;
		/// anything else (the launcher's extra parameters) is left to whoever reads it.
		/// </summary>
		public static ParamFlag ParseParams(string[] args)
		{
			ParamFlag flags = ParamFlag.None;
			foreach (string arg in args)
			{
				ParamFlag flag;
				if (arg.Length > 1 && arg[0] == '-' && Enum.TryParse(arg.Substring(1), true, out flag) && Enum.IsDefined(typeof(ParamFlag), flag))
				{
					flags |= flag;
				}
			}
			return flags;
		}

		public static void Main(string[] args)
		{
			Params = ParseParams(args);
		}
	}
}
