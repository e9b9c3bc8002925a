// Engine stand-in: IObjectWithMultipleBodyComponents, an object made of several bodies.
using System.Collections.Generic;

namespace Paris.Engine.Physic
{
	/// <summary>
	/// An object with several bodies; the collision manager moves and collides each of them.
	/// The index of a body in the list is the bodyIndex of the object's secondary boxes.
	/// </summary>
	public interface IObjectWithMultipleBodyComponents
	{
		List<RigidBody> BodyComponents { get; }
	}
}
