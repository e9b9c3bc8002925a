// Engine stand-in: PlayfieldMask (shell; to be written from its callers).
namespace Paris.Engine.Physic
{
	public class PlayfieldMask
	{
	}
}
