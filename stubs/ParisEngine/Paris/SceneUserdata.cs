// Engine stand-in: SceneUserdata, the base of what the game keeps about a scene (a room).
namespace Paris
{
	/// <summary>
	/// Data the game attaches to a scene (Scene2d.UserdataContext); Reset starts it again.
	/// </summary>
	public class SceneUserdata
	{
		public virtual void Reset()
		{
		}
	}
}
