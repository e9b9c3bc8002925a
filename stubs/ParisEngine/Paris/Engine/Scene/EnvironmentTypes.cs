// Engine stand-in: EnvironmentTypes (shell; to be written from its callers).
namespace Paris.Engine.Scene
{
	public enum EnvironmentTypes
	{
	}
}
