/*
 * Contract for objects that receive a CutscenePlayer through a settable property.
 */
namespace Paris.Game.Cutscenes
{
	public interface INeedCutscenePlayer
	{
		CutscenePlayer CutscenePlayer { get; set; }
	}
}
