// Engine stand-in: IObjectWithMultipleBodyComponents (shell; to be written from its callers).
namespace Paris.Engine.Physic
{
	public interface IObjectWithMultipleBodyComponents
	{
	}
}
