
/*
 * Maps drop table indices to string keys and back, and tells whether a player status has unlocked
 * an index.
 */
namespace Paris.Game.Data
{
	public interface IDropTableRelationMapper
	{
		string SerializeIndexToKey(int index);
		int DeserializeKeyToIndex(string key);
		bool HasUnlocked(PlayerStatus status, int index);
	}
}
