// Engine stand-in: GameObject2dConverter, the type converter the editor's property grid shows game objects with.
using System.ComponentModel;

namespace Paris
{
	/// <summary>
	/// Shows a game object in a property grid as an expandable list of its properties.
	/// </summary>
	public class GameObject2dConverter : ExpandableObjectConverter
	{
	}
}
