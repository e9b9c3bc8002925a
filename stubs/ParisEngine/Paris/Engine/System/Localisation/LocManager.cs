// Engine stand-in: LocManager, the game's strings by id in the current language, from a strings file.
using System;
using System.Collections.Generic;
using System.IO;

namespace Paris.Engine.System.Localisation
{
	/// <summary>
	/// Reads a tab-separated strings file: a header line "ID, Name, then one language code per
	/// column" (en, fr, ja), then one line per string: its id, its name and its text in each
	/// language. A string with no text in the current language shows its name: the file's, else
	/// the one NameOf gives, else its number.
	/// </summary>
	public class LocManager
	{
		/// <summary>
		/// A language offered in the options.
		/// </summary>
		public class LanguageInfo
		{
			public LanguageInfo(string codeName, string languageName)
			{
				CodeName = codeName;
				LanguageName = languageName;
			}

			public string CodeName { get; private set; }

			public string LanguageName { get; private set; }
		}

		private const int FIRST_TEXT_COLUMN = 2;

		private static LocManager singleton;

		private List<LanguageInfo> languageList = new List<LanguageInfo>();
		private Dictionary<int, string> names = new Dictionary<int, string>();
		private Dictionary<int, string>[] texts;
		private int currentLanguage;

		public static LocManager Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new LocManager();
				}
				return singleton;
			}
		}

		public LocManager()
		{
			texts = new Dictionary<int, string>[Language.CODES.Length];
			for (int i = 0; i < Language.CODES.Length; i++)
			{
				languageList.Add(new LanguageInfo(Language.CODES[i], Language.NAMES[i]));
				texts[i] = new Dictionary<int, string>();
			}
		}

		/// <summary>
		/// Names an id the strings file does not; the game sets it to the name of its string id.
		/// </summary>
		public Func<int, string> NameOf { get; set; }

		public List<LanguageInfo> LanguageList
		{
			get { return languageList; }
		}

		/// <summary>
		/// The Language id strings are given in; an id out of the list is ignored.
		/// </summary>
		public int CurrentLanguage
		{
			get { return currentLanguage; }
			set
			{
				if (value >= 0 && value < languageList.Count)
				{
					currentLanguage = value;
				}
			}
		}

		public string LanguageCodeName
		{
			get { return languageList[currentLanguage].CodeName; }
		}

		/// <summary>
		/// Picks the language by its code; an empty or unknown code keeps the current one.
		/// </summary>
		public void SetLanguage(string codeName)
		{
			int index = languageList.FindIndex(l => string.Equals(l.CodeName, codeName, StringComparison.OrdinalIgnoreCase));
			if (index >= 0)
			{
				currentLanguage = index;
			}
		}

		/// <summary>
		/// Reads the strings file; a file that is not there leaves every string showing its name.
		/// </summary>
		public void Load(string path)
		{
			if (!File.Exists(path))
			{
				return;
			}

			string[] lines = File.ReadAllLines(path);
			if (lines.Length == 0)
			{
				return;
			}

			string[] header = lines[0].Split('\t');
			int[] languageOfColumn = new int[header.Length];
			for (int column = 0; column < header.Length; column++)
			{
				languageOfColumn[column] = column < FIRST_TEXT_COLUMN ? -1 : Array.IndexOf(Language.CODES, header[column].Trim());
			}

			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				int id;
				if (cells.Length < FIRST_TEXT_COLUMN || !int.TryParse(cells[0], out id))
				{
					continue;
				}

				names[id] = cells[1];
				for (int column = FIRST_TEXT_COLUMN; column < cells.Length && column < header.Length; column++)
				{
					if (languageOfColumn[column] >= 0 && cells[column].Length > 0)
					{
						texts[languageOfColumn[column]][id] = cells[column].Replace("\\n", "\n");
					}
				}
			}
		}

		public string GetString(int id)
		{
			string text;
			if (texts[currentLanguage].TryGetValue(id, out text))
			{
				return text;
			}
			if (names.TryGetValue(id, out text))
			{
				return text;
			}
			return NameOf != null ? NameOf(id) : id.ToString();
		}
	}
}
