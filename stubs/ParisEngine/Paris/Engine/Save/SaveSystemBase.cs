// Engine stand-in: SaveSystemBase, the save slots and their files in the save folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace Paris.Engine.Save
{
	/// <summary>
	/// Holds the game's saves by slot and carries out their load, save and delete requests in
	/// Update, one frame at a time, with files in Folder. A save added is loaded on the next Update.
	/// </summary>
	public class SaveSystemBase
	{
		private const string TEMP_EXTENSION = ".tmp";

		private static SaveSystemBase singleton;

		private List<SaveBase> saves = new List<SaveBase>();

		/// <summary>
		/// The first save system created.
		/// </summary>
		public static SaveSystemBase Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new SaveSystemBase();
				}
				return singleton;
			}
		}

		/// <summary>
		/// The folder the save files are kept in; the user's application data folder unless a
		/// setting names another.
		/// </summary>
		public string Folder { get; set; }

		/// <summary>
		/// While set, nothing is read or written and every request is dropped.
		/// </summary>
		public bool Disabled { get; set; }

		/// <summary>
		/// The saves by slot.
		/// </summary>
		public List<SaveBase> Saves
		{
			get { return saves; }
		}

		public bool Loading
		{
			get { return saves.Exists(s => s.RequestLoad); }
		}

		public bool Saving
		{
			get { return saves.Exists(s => s.RequestSave || s.RequestDelete); }
		}

		/// <summary>
		/// No request is waiting on any save.
		/// </summary>
		public bool Ready
		{
			get { return saves.TrueForAll(s => s.Ready); }
		}

		public SaveSystemBase()
		{
			if (singleton == null)
			{
				singleton = this;
			}
			Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Paris");
		}

		/// <summary>
		/// Puts a save in the next slot and asks for it to be loaded.
		/// </summary>
		public void Add(SaveBase save)
		{
			save.RequestLoad = true;
			saves.Add(save);
		}

		/// <summary>
		/// Asks every save of the given type to be written.
		/// </summary>
		public void RequestSave(Type saveType)
		{
			foreach (SaveBase save in saves)
			{
				if (saveType.IsInstanceOfType(save))
				{
					save.RequestSave = true;
				}
			}
		}

		/// <summary>
		/// Carries out the waiting requests: deletes first, then loads, then saves.
		/// </summary>
		public void Update()
		{
			foreach (SaveBase save in saves)
			{
				if (Disabled)
				{
					save.RequestDelete = false;
					save.RequestLoad = false;
					save.RequestSave = false;
					continue;
				}

				if (save.RequestDelete)
				{
					Delete(save);
					save.RequestDelete = false;
				}
				if (save.RequestLoad)
				{
					Load(save);
					save.RequestLoad = false;
					save.DoneLoading();
				}
				if (save.RequestSave)
				{
					if (!save.SaveDisabled && MayWrite(save))
					{
						Write(save);
					}
					save.RequestSave = false;
				}
			}
		}

		private string PathOf(SaveBase save)
		{
			return save.Filename == null ? null : Path.Combine(Folder, save.Filename);
		}

		private bool MayWrite(SaveBase save)
		{
			return save.WriteType == SaveWriteType.WRITE_EVEN_IF_NO_SAVEDGAMES || saves.Exists(s => s is PlayerSave && s.Used);
		}

		private void Load(SaveBase save)
		{
			string path = PathOf(save);
			if (path == null || !File.Exists(path))
			{
				save.Loaded = false;
				return;
			}

			using (BinaryReader reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(path))))
			{
				try
				{
					save.Loaded = save.Read(reader);
				}
				catch (EndOfStreamException)
				{
					save.Loaded = false;
				}
			}
		}

		/// <summary>
		/// Writes to a temporary file first, so a failed write leaves the old file whole.
		/// </summary>
		private void Write(SaveBase save)
		{
			string path = PathOf(save);
			if (path == null)
			{
				return;
			}

			Directory.CreateDirectory(Folder);
			string temp = path + TEMP_EXTENSION;
			using (BinaryWriter writer = new BinaryWriter(File.Create(temp)))
			{
				save.Write(writer);
			}
			File.Move(temp, path, true);
			save.Loaded = true;
		}

		private void Delete(SaveBase save)
		{
			string path = PathOf(save);
			if (path != null && File.Exists(path))
			{
				File.Delete(path);
			}
			save.Loaded = false;
			PlayerSave playerSave = save as PlayerSave;
			if (playerSave != null)
			{
				playerSave.Reset();
			}
		}
	}
}
