// Engine stand-in: IObjectWithBodyComponent, an object that has a body for the collision manager.
namespace Paris.Engine.Physic
{
	/// <summary>
	/// An object with one body; the collision manager moves and collides it.
	/// </summary>
	public interface IObjectWithBodyComponent
	{
		RigidBody BodyComponent { get; }
	}
}
