// Engine stand-in: SaveBase, one save file: its requests to the save system and its contents.
using System.IO;

namespace Paris.Engine.Save
{
	/// <summary>
	/// A save kept by SaveSystemBase in its folder under Filename. The game sets RequestLoad,
	/// RequestSave or RequestDelete; the save system carries them out in its Update and clears them.
	/// Write and Read start with a header that Read checks; derived saves add their fields after it.
	/// </summary>
	public class SaveBase
	{
		private const int HEADER = 0x53524150;

		protected bool loaded;

		/// <summary>
		/// Whether the save holds data read from its file or written to it.
		/// </summary>
		public bool Loaded
		{
			get { return loaded; }
			set { loaded = value; }
		}

		public bool RequestLoad { get; set; }

		public bool RequestSave { get; set; }

		public bool RequestDelete { get; set; }

		/// <summary>
		/// While set, save requests are dropped.
		/// </summary>
		public bool SaveDisabled { get; set; }

		/// <summary>
		/// Set when a player takes this save as theirs.
		/// </summary>
		public bool Used { get; set; }

		/// <summary>
		/// No request is waiting.
		/// </summary>
		public bool Ready
		{
			get { return !RequestLoad && !RequestSave && !RequestDelete; }
		}

		/// <summary>
		/// The file's name in the save folder; a save without one is kept in memory only.
		/// </summary>
		public virtual string Filename
		{
			get { return null; }
		}

		/// <summary>
		/// Whether the save would also be kept on a platform's cloud.
		/// </summary>
		public virtual bool CloudSave
		{
			get { return true; }
		}

		public virtual SaveWriteType WriteType
		{
			get { return SaveWriteType.WRITE_IF_SAVEDGAMES; }
		}

		public virtual void Write(BinaryWriter writer)
		{
			writer.Write(HEADER);
		}

		/// <summary>
		/// False when the data does not start with a save header.
		/// </summary>
		public virtual bool Read(BinaryReader reader)
		{
			return reader.BaseStream.Length - reader.BaseStream.Position >= sizeof(int) && reader.ReadInt32() == HEADER;
		}

		/// <summary>
		/// Takes in a second copy of the save; by default the copy replaces this one.
		/// </summary>
		public virtual void Merge(BinaryReader reader)
		{
			loaded = Read(reader);
		}

		/// <summary>
		/// Called after every load request, whether a file was read or not.
		/// </summary>
		public virtual void DoneLoading()
		{
		}
	}
}
