// Engine stand-in: Vector3Displacement, a position moved by a speed that eases toward a target speed.
using Microsoft.Xna.Framework;

namespace Paris.Engine.Types
{
	/// <summary>
	/// Each tick, every axis of Speed moves toward MaxSpeed by Acceleration per second (at once
	/// where Acceleration is zero), then Position moves by Speed. MaxSpeed is a signed target
	/// speed: gravity is a MaxSpeed.Y of the fall speed with an Acceleration.Y of its pull.
	/// </summary>
	public class Vector3Displacement
	{
		public Vector3 Position { get; set; }

		public Vector3 Speed { get; set; }

		public Vector3 MaxSpeed { get; set; }

		public Vector3 Acceleration { get; set; }

		/// <summary>
		/// While false, Tick leaves speed and position as they are.
		/// </summary>
		public bool Enabled { get; set; }

		public Vector3Displacement()
		{
			Enabled = true;
		}

		public void ResetSpeed()
		{
			Speed = Vector3.Zero;
		}

		public void Tick(float deltaTime)
		{
			if (!Enabled)
			{
				return;
			}
			Speed = new Vector3(
				Approach(Speed.X, MaxSpeed.X, Acceleration.X, deltaTime),
				Approach(Speed.Y, MaxSpeed.Y, Acceleration.Y, deltaTime),
				Approach(Speed.Z, MaxSpeed.Z, Acceleration.Z, deltaTime));
			Position += Speed * deltaTime;
		}

		private static float Approach(float speed, float target, float acceleration, float deltaTime)
		{
			if (acceleration == 0f)
			{
				return target;
			}
			float step = global::System.Math.Abs(acceleration) * deltaTime;
			if (speed < target)
			{
				return global::System.Math.Min(speed + step, target);
			}
			return global::System.Math.Max(speed - step, target);
		}
	}
}
