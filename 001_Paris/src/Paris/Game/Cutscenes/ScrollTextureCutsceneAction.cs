/*
 * Scrolls a texture cast for Duration seconds by adding ScrollSpeed times the frame time to its
 * Scrolling offset on each Tick. Start resets both the timer and the offset to zero, so each run
 * scrolls from the origin; for casts of other types only the timer runs.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Microsoft.Xna.Framework;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Scroll Texture")]
    public class ScrollTextureCutsceneAction : CutsceneAction
    {
        // fields

        float duration;
        float durationTimer = 0;
        Vector2 scrollSpeed;

        // properties

        [Category("Specific")]
        public Vector2 ScrollSpeed { get { return scrollSpeed; } set { scrollSpeed = value; updateUIDisplay(); } }
        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }

        public override string UIDisplay
        {
            get { return String.Format("{0} '{1}' at {2} during {3} seconds", "Scroll Texture", CastName, ScrollSpeed, Duration); }
        }

        public override bool IsDone
        {
            // Done on the first Tick whose accumulated time meets Duration; a Duration of 0 or
            // less is done right after Start.
            get { return durationTimer >= Duration; }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            durationTimer = 0;
            if (CastInstance is TextureCutsceneCast)
            {
                TextureCutsceneCast texCast = (TextureCutsceneCast)CastInstance;
                // Clearing the offset discards any scroll left on the same cast by an earlier
                // action.
                texCast.Scrolling = Vector2.Zero;
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            if (CastInstance is TextureCutsceneCast)
            {
                TextureCutsceneCast texCast = (TextureCutsceneCast)CastInstance;
                // ScrollSpeed is per second: (10,0) over a 0.5 s frame adds (5,0).
                texCast.Scrolling += ScrollSpeed * deltaTime;
            }
            durationTimer += deltaTime;
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // Layout: ScrollSpeed X, then Y, then Duration, all 4-byte floats.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            ScrollSpeed = new Vector2(x, y);
            Duration = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(ScrollSpeed.X);
            writer.Write(ScrollSpeed.Y);
            writer.Write(Duration);
        }
    }
}
