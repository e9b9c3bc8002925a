/*
 * Spins a decorative wheel at a set number of degrees per second. On reset it picks a random
 * starting angle, except in the editor, and chooses its texture by mission type. A freeze pauses
 * the wheel's whole tick, base tick included, until the freeze time runs out.
 */
using System.ComponentModel;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;

using Microsoft.Xna.Framework;

namespace Paris.Game.Actor.Deco
{
	class WheelDeco : Actor2d, IFreezable
	{
		float freezeTimer;

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		[Description("The speed for this wheel to rotate, in degrees / second"), Category("Class")]
		public float RotationSpeed { get; set; }

		[Description("The environment for this object to appear in."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Instance")]
		public EnvironmentTypes EnvironmentType { get; set; }

		public WheelDeco() : base()
		{
			RotationSpeed = 1;
		}

		#region GameObject2d methods
		public override void Init()
		{
			base.Init();
		}

		public override void Reset()
		{
			base.Reset();

			Animator.Rotation = 0;
			// Clearing the timer stops a freeze from an earlier run carrying over after reset.
			freezeTimer = 0;
			
			if (!ContextManager.Singleton.EditorMode)
				Animator.Rotation = (float)ParisMath.GetRandom() * MathHelper.TwoPi;

			// Texture 1 is used only on GhostShip missions, and 0 otherwise, including when no
			// mission is set.
			if(GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip)
				Animator.CurrentAnimationTexture = 1;
			else
				Animator.CurrentAnimationTexture = 0;
		}
		#endregion

		#region IFreezable implementation
		public void Freeze(float duration, bool friendly)
		{
			// A new freeze replaces any remaining time rather than adding to it.
			freezeTimer = duration;
		}
		#endregion

		#region ParisObject methods
		public override void Tick(float deltaTime)
		{
			if (freezeTimer > 0)
			{
				// Any leftover past zero is dropped, so the next tick after the freeze runs in
				// full.
				freezeTimer -= deltaTime;
				return;
			}

			base.Tick(deltaTime);
			
			// The speed is converted to radians per second; the default of 1 adds about 0.01745
			// rad per second of deltaTime.
			Animator.Rotation += ParisMath.DegreeToRadian(RotationSpeed) * deltaTime;
		}
		#endregion
	}
}
