/*
 * Holds shared string keys used by the in-game cutscene actors.
 */
using Paris.Engine;

namespace Paris.Game.Actor.InGameCutscene
{
	public class InGameCutsceneSettings
	{
		public const string MIDCUTSCENE_SCENE_PATH = "2d\\Level\\Scene2d\\Gym\\Boss\\BossFinalGwarlockReveal";

		public const string CAMERA_HINT_TEMPLATE = "InGameCutscene\\CameraHint";
	}
}
