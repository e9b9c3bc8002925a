/*
 * Shakes a cast, and optionally a second animation cast given by Guid, for Duration seconds by
 * replacing their Offset with random displacements. A new displacement is rolled every ShakeTime
 * seconds, and its upper bound grows linearly from MinShake to MaxShake as time passes. Start
 * clears both offsets and resolves the second cast through CutscenePlayer, which must be assigned
 * beforehand. Tick zeroes both offsets on the tick the action finishes. By default a new shake is
 * rolled every 1/60 s, with bounds growing from 1 to 6 units per axis.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Shake-Shake")]
    public class ShakeStuffCutsceneAction : CutsceneAction, INeedCutscenePlayer
    {
        #region Properties

        #region Non Serialized Properties

        [XmlIgnore]
        [Browsable(false)]
        public CutscenePlayer CutscenePlayer { get; set; }

        /// <summary>
        /// Seconds since Start; IsDone compares it with Duration.
        /// </summary>
        private float timer;

        /// <summary>
        /// Countdown to the next random roll.
        /// </summary>
        private float shakeTimer;

        /// <summary>
        /// Null when SecondCast does not resolve to an AnimationCutsceneCast.
        /// </summary>
        private AnimationCutsceneCast secondCast;

        #endregion

        [Category("Specific")]
        public Vector2 MinShake { get; set; }
        [Category("Specific")]
        public Vector2 MaxShake { get; set; }
        [Category("Specific")]
        public Guid SecondCast { get; set; }

        private float duration;
        [Category("Specific")]
        public float Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;

                updateUIDisplay();
            }
        }
        [Category("Specific")]
        public float ShakeTime { get; set; }

        public override bool IsDone
        {
            get
            {
                return timer >= Duration;
            }
        }

        public override string UIDisplay
        {
            get
            {
                return String.Format("Shake-Shake '{0}' during {1} seconds", CastName, Duration);
            }
        }

        #endregion

        public ShakeStuffCutsceneAction()
        {
            ShakeTime = 1.0f / 60.0f;
            MinShake = new Vector2(1.0f, 1.0f);
            MaxShake = new Vector2(6.0f, 6.0f);
        }

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            timer = 0.0f;
            cast.Offset = Vector2.Zero;

            // The `as` cast means a second cast of any other type is ignored.
            secondCast = CutscenePlayer.Cutscene.GetCastInstance(SecondCast) as AnimationCutsceneCast;
            if (secondCast != null)
            {
                secondCast.Offset = Vector2.Zero;
            }
            // Starting the countdown at a full interval makes the first roll come after one
            // ShakeTime, not on the first tick.
            shakeTimer = ShakeTime;
        }

        public override void Tick(float deltaTime)
        {
            shakeTimer -= deltaTime;
            if (shakeTimer <= 0)
            {
                // For example, with MinShake (1,1), MaxShake (6,6) and timer 1 of Duration 2, the
                // bound is (3.5,3.5); each axis is then drawn with ParisMath.GetRandom between 0
                // and that bound.
                var maxShake = ParisMath.Lerp(MinShake, MaxShake, timer / Duration);
                var shake = new Vector2(ParisMath.GetRandom(0, maxShake.X), ParisMath.GetRandom(0, maxShake.Y));
                // The offset is replaced rather than added to, so it does not drift over
                // successive rolls.
                CastInstance.Offset = shake;
                if (secondCast != null) secondCast.Offset = shake;

                // The countdown restarts at a full interval, and any overshoot is discarded, so
                // each tick rolls at most once.
                shakeTimer = ShakeTime;
            }

            timer += deltaTime;
            // Checked after the timer advances, so the finishing tick leaves both casts at rest.
            if (IsDone)
            {
                CastInstance.Offset = Vector2.Zero;
                if (secondCast != null) secondCast.Offset = Vector2.Zero;
            }
            base.Tick(deltaTime);
        }

        #region Serialization
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // Field order must match Write.
            MinShake = reader.ReadVector2();
            MaxShake = reader.ReadVector2();
            ShakeTime = reader.ReadSingle();
            Duration = reader.ReadSingle();
            SecondCast = reader.ReadGuid();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(MinShake);
            writer.Write(MaxShake);
            writer.Write(ShakeTime);
            writer.Write(Duration);
            writer.Write(SecondCast);
        }
        #endregion
    }
}
