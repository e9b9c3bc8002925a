// Engine stand-in: AudioManager (shell; to be written from its callers).
namespace Paris.Engine.Audio
{
	public class AudioManager
	{
	}
}
