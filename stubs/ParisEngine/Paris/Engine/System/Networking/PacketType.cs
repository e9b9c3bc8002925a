// Engine stand-in: PacketType, the engine's own packet kinds; a game numbers its own from 10.
namespace Paris.Engine.System.Networking
{
	public enum PacketType
	{
		RequestSync,
		RequestSaveData,
	}
}
