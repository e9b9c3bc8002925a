// Engine stand-in: AcceleratingTween, a value that moves toward its target with a speed that grows from a start speed to a maximum.
using System;

namespace Paris.Engine.Controller
{
	/// <summary>
	/// Moves Value toward Target. The speed starts at StartSpeed, grows by Acceleration each second
	/// up to MaxSpeed, and is multiplied by SpeedScale.
	/// </summary>
	public class AcceleratingTween
	{
		private float speed;

		public AcceleratingTween()
		{
			StartSpeed = 1f;
			MaxSpeed = 1f;
			SpeedScale = 1f;
		}

		public float Value { get; set; }
		public float Target { get; set; }
		public float StartSpeed { get; set; }
		public float MaxSpeed { get; set; }
		public float Acceleration { get; set; }
		public float SpeedScale { get; set; }

		/// <summary>
		/// True while Value has not reached Target.
		/// </summary>
		public bool Active { get; private set; }

		/// <summary>
		/// Stops the movement and sets the speed back to StartSpeed; Value stays where it is.
		/// </summary>
		public void Stop()
		{
			Active = false;
			speed = StartSpeed;
		}

		public void Tick(float deltaTime)
		{
			if (Value == Target)
			{
				Stop();
				return;
			}
			if (!Active)
			{
				Active = true;
				speed = StartSpeed;
			}
			else
			{
				speed = Math.Min(speed + Acceleration * deltaTime, MaxSpeed);
			}

			float step = speed * SpeedScale * deltaTime;
			if (Math.Abs(Target - Value) <= step)
			{
				Value = Target;
				Stop();
			}
			else
			{
				Value += Math.Sign(Target - Value) * step;
			}
		}
	}
}
