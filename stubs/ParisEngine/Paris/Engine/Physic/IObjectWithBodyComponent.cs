// Engine stand-in: IObjectWithBodyComponent (shell; to be written from its callers).
namespace Paris.Engine.Physic
{
	public interface IObjectWithBodyComponent
	{
	}
}
