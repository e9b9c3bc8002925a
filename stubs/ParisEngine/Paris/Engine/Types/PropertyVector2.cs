// Engine stand-in: PropertyVector2, the type of the editor's lists of 2D points in saved object settings.
namespace Paris.Engine.Types
{
	/// <summary>
	/// A point of a list the editor shows and saves as XML; the game names it only so the XML
	/// serializer knows the type.
	/// </summary>
	public class PropertyVector2
	{
	}
}
