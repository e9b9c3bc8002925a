/*
 * Draws a paused animation under an owner object, choosing the frame from the owner's Z height
 * instead of playing it. The constructor registers the shadow in the active scene's GO layer and
 * pauses the animation. Render sets the frame and position on each draw while the owner is active.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Game.Data;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Effects {
	public class Shadow : GameObject2d {
		GameObject2d owner;
		float groundHeight;
		float peak;
		AnimatedObject2d animatedObject = new AnimatedObject2d();
		public Shadow(GameObject2d i_owner, string i_sAnimation, float i_fPeak) {
			Scene2d.Active.Playfield.GOLayer.AddGameObject(this);

			animatedObject.AnimationSetPath = i_sAnimation;
			animatedObject.Init();
			animatedObject.Paused = true;
			owner = i_owner;
			peak = i_fPeak;
		}

		public override void Tick(float deltaTime) {
			base.Tick(deltaTime);
			animatedObject.Tick(deltaTime);
		}

		public override void Render() {
			base.Render();
			if (owner != null && animatedObject != null && owner.Active) {
				Vector3 pos = owner.Position;
				int totalFrames = animatedObject.CurrentAnimationFrameCount;
				float posZ = pos.Z - groundHeight;
				float frameSize = peak / totalFrames;
				// frameSize is peak divided by the frame count: peak 40 with 4 frames gives 10, so
				// Z 25 picks frame 2, negative Z clamps to 0, and 40 or more clamps to 3.
				int frame = (int)MathHelper.Clamp((int)((posZ) / frameSize), 0, totalFrames -1);
				animatedObject.CurrentFrameID = frame;
				animatedObject.SetPosition(owner.Position2D);
				animatedObject.Render(GetRenderPriority());
			}

		}
	}
}
