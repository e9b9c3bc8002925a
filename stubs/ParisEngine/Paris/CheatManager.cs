// Engine stand-in: CheatManager, the cheats set on the command line, asked for by id.
using System;
using System.Collections.Generic;

namespace Paris
{
	/// <summary>
	/// Holds a value for each cheat that is on. Ids are ints; the game passes its own cheat enum or
	/// the int. A cheat is set with -cheat:NAME=VALUE (VALUE defaults to 1), where NAME is a number
	/// or a member name of one of the id enums given to SetFromCommandLine.
	/// </summary>
	public class CheatManager
	{
		/// <summary>
		/// The engine's own cheat ids. They are numbered below the game's, which start at LASTBOOTYI.
		/// </summary>
		public enum Cheats
		{
			FINISHED_GAME = 0,
			WalkThroughWalls = 1,
			HELLFIRE = 2,
			Disable_Hud = 3,
			LevelUpToLastMission = 4,
			INSTANT_GAMEOVER = 5,
			NoAchievements = 6,
			FoulWeather = 7,
			/// <summary>
			/// The control variant, read for mouse players (where the cursor goes) and for gamepad
			/// players (when a flip is allowed while moving).
			/// </summary>
			GravityFlip = 8,
			/// <summary>
			/// One past the last engine cheat.
			/// </summary>
			LASTBOOTYI = 9,
		}

		private const string CHEAT_ARGUMENT = "-cheat:";

		private static CheatManager singleton;

		private Dictionary<int, int> values = new Dictionary<int, int>();

		public static CheatManager Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new CheatManager();
				}
				return singleton;
			}
		}

		public bool IsActive(int id)
		{
			return values.ContainsKey(id);
		}

		public bool IsActive(Enum id)
		{
			return IsActive(Convert.ToInt32(id));
		}

		/// <summary>
		/// The cheat's value, 0 when it is off.
		/// </summary>
		public int GetValue(int id)
		{
			int value;
			return values.TryGetValue(id, out value) ? value : 0;
		}

		public int GetValue(Enum id)
		{
			return GetValue(Convert.ToInt32(id));
		}

		public void Set(int id, int value)
		{
			values[id] = value;
		}

		public void Clear(int id)
		{
			values.Remove(id);
		}

		/// <summary>
		/// Turns on every cheat named by a -cheat:NAME=VALUE argument. Returns the arguments whose
		/// name or value could not be read.
		/// </summary>
		public List<string> SetFromCommandLine(string[] args, params Type[] idEnums)
		{
			List<string> unread = new List<string>();
			foreach (string arg in args)
			{
				if (!arg.StartsWith(CHEAT_ARGUMENT, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}

				string[] parts = arg.Substring(CHEAT_ARGUMENT.Length).Split('=');
				int id;
				int value = 1;
				if (!TryGetId(parts[0], idEnums, out id) || (parts.Length > 1 && !int.TryParse(parts[1], out value)))
				{
					unread.Add(arg);
					continue;
				}
				Set(id, value);
			}
			return unread;
		}

		private static bool TryGetId(string name, Type[] idEnums, out int id)
		{
			if (int.TryParse(name, out id))
			{
				return true;
			}
			foreach (Type idEnum in idEnums)
			{
				object member;
				if (Enum.TryParse(idEnum, name, true, out member))
				{
					id = Convert.ToInt32(member);
					return true;
				}
			}
			return false;
		}
	}
}
