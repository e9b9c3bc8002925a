// Engine stand-in: EnvironmentTypeFlags (shell; to be written from its callers).
namespace Paris.Engine.Scene
{
	public enum EnvironmentTypeFlags
	{
	}
}
