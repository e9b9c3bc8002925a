// Engine stand-in: PlayfieldMaskExtensions, the kinds of playfield added to a mask.
namespace Paris.Engine.Physic
{
	public static class PlayfieldMaskExtensions
	{
		/// <summary>
		/// The mask with the kinds added.
		/// </summary>
		public static PlayfieldMask Add(this PlayfieldMask mask, PlayfieldMask kinds)
		{
			return mask | kinds;
		}
	}
}
