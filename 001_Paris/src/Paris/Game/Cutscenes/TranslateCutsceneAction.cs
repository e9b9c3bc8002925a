/*
 * Two actions that move a cast to Target over Duration seconds. TranslateCutsceneAction computes a
 * constant velocity in Start and adds velocity times frame time on each Tick;
 * EasingTranslationAction records the starting position and, on each Tick, sets the position from
 * ParisMath.EaseTo using the elapsed fraction and the chosen EasingType. Both finish when their
 * own timer reaches Duration, and both save Duration, Target X and Target Y as floats, the easing
 * one adding a type byte.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.System;
using Microsoft.Xna.Framework;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Translate")]
    public class TranslateCutsceneAction : CutsceneAction
    {
        // fields

        float duration;
        Vector2 speed;
        float timer;
        Vector2 target;

        // properties

        [Category("Specific")]
        public Vector2 Target { get { return target; } set { target = value; updateUIDisplay(); } }
        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            // With Duration 0 this holds right after Start, since the timer starts at 0.
            get { return timer >= Duration; }
        }

        public override string UIDisplay
        {
            get { return String.Format("{0} '{1}' to {2} during {3} seconds", "Translate", CastName, Target, Duration); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            // A constant velocity that covers the distance in Duration seconds, e.g. from (0,0) to
            // (100,50) over 2 s gives (50,25) per second. A Duration of 0 places the cast at Target.
            if (Duration > 0)
                speed = (Target - cast.Position) / Duration;
            else
            {
                speed = Vector2.Zero;
                CastInstance.Position = Target;
            }
            timer = 0;
        }

        public override void Tick(float deltaTime)
        {
            timer += deltaTime;

            // Position is advanced from the stored velocity rather than recomputed from Target, so
            // where the cast ends depends on the summed frame times.
            CastInstance.Position += speed * deltaTime;

            base.Tick(deltaTime);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // Duration first, then Target X and Y; Write uses the same order.
            Duration = reader.ReadSingle();
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            Target = new Vector2(x, y);
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write(Target.X);
            writer.Write(Target.Y);
        }
    }


    [DisplayName("Easing Translate")]
    public class EasingTranslationAction : CutsceneAction
    {
        // fields
        EasingType easeType = EasingType.Lerp;

        float duration;
        float timer;
        Vector2 startPosition;
        Vector2 target;

        // properties

        [Category("Specific")]
        public Vector2 Target { get { return target; } set { target = value; updateUIDisplay(); } }
        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }
        [Category("Specific")]
        public EasingType EaseType { get { return easeType; } set { easeType = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            get { return timer >= Duration; }
        }

        public override string UIDisplay
        {
            get 
            { 
                return String.Format("Ease {0} '{1}' to {2} during {3} seconds using {4}", "Translate", CastName, 
                    Target, Duration, EaseType.ToString());
            }
        }

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            // The start point is fixed here, so the eased path runs from where the cast stood at
            // Start.
            startPosition = cast.Position;
            timer = 0;
        }

        public override void Tick(float deltaTime)
        {
            timer += deltaTime;
            // The fraction is timer over Duration: with Duration 2 and 0.5 s elapsed, EaseTo
            // receives 0.25.
            CastInstance.Position = ParisMath.EaseTo(startPosition, Target, timer / Duration, EaseType);
            base.Tick(deltaTime);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Duration = reader.ReadSingle();
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            Target = new Vector2(x, y);
            // The easing type is stored as one byte after the target coordinates.
            EaseType = (EasingType)reader.ReadByte();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write(Target.X);
            writer.Write(Target.Y);
            writer.Write((byte)EaseType);
        }
    }
}
