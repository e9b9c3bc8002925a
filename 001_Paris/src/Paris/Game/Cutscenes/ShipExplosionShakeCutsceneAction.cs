/*
 * Jitters a cast's Offset randomly, with an amplitude that falls linearly to zero over
 * ShakeDuration seconds (0.2 by default). Start sets the countdown and clears the offset. Each
 * Tick sets a new offset and then decreases the countdown, and IsDone turns true once it reaches
 * zero. End clears the offset again.
 */
using System.ComponentModel;
using System.IO;
using Microsoft.Xna.Framework;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Ship Explosion Shake")]
    public class ShipExplosionShakeCutsceneAction : CutsceneAction
    {
        #region Properties

        private float shakeTimer;

        private float shakeDuration;
        [Category("Specific")]
        public float ShakeDuration
        {
            get
            {
                return shakeDuration;
            }
            set
            {
                shakeDuration = value;

                updateUIDisplay();
            }
        }

        public override string UIDisplay
        {
            get
            {
                return string.Format("Ship Explosion Shake on '{0}' during {1} seconds", CastName, ShakeDuration);
            }
        }

        public override bool IsDone
        {
            get
            {
                return shakeTimer <= 0.0f;
            }
        }

        #endregion

        public ShipExplosionShakeCutsceneAction()
        {
            ShakeDuration = 0.2f;
        }

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            shakeTimer = ShakeDuration;
            CastInstance.Offset = Vector2.Zero;
        }

        public override void Tick(float deltaTime)
        {
            // A random value between -16 and 16 per axis is scaled by
            // remaining/(ShakeDuration*1.2). For values up to 16 in magnitude, the first tick
            // moves at most 16/1.2 ≈ 13.3 units. For example, ShakeDuration 0.2 with 0.1 remaining
            // gives a factor of 0.1/0.24 ≈ 0.42.
            CastInstance.Offset = new Vector2(ParisMath.GetRandom(-16, 16), ParisMath.GetRandom(-16, 16)) * shakeTimer / (ShakeDuration * 1.2f);

            shakeTimer -= deltaTime;

            base.Tick(deltaTime);
        }

        public override void End()
        {
            // The last Tick leaves a nonzero offset, so End returns the cast to rest.
            CastInstance.Offset = Vector2.Zero;

            base.End();
        }

        #region Serialization

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // A single float after the base data, matching Write.
            ShakeDuration = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(ShakeDuration);
        }

        #endregion
    }
}
