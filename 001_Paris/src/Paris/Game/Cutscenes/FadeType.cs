/*
 * Direction of a cutscene fade: In is 0 and Out is 1.
 */
namespace Paris.Game.Cutscenes
{
	public enum FadeType
	{
		In,
		Out,
	}
}
