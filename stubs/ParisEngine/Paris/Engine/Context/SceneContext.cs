// Engine stand-in: SceneContext, the context a scene path is switched to.
namespace Paris.Engine.Context
{
	/// <summary>
	/// The context made for a scene path (such as 2d\Level\Scene2d\...); the scenes themselves
	/// are not part of this source, so it holds the path and shows an empty screen.
	/// </summary>
	public class SceneContext : Context
	{
		public SceneContext(string scenePath)
		{
			ScenePath = scenePath;
		}

		public string ScenePath { get; private set; }
	}
}
