// Engine stand-in: SaveWriteType, when the save system may write a save's file.
namespace Paris.Engine.Save
{
	public enum SaveWriteType
	{
		/// <summary>
		/// Written only once a player save is in use.
		/// </summary>
		WRITE_IF_SAVEDGAMES,

		/// <summary>
		/// Written whenever it is asked for.
		/// </summary>
		WRITE_EVEN_IF_NO_SAVEDGAMES,
	}
}
