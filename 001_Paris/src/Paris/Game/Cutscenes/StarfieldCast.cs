/*
 * A cutscene cast that shows the starfield view with no planet, ticking and drawing it only while
 * visible, and passing the cast's Offset as the view's 3D position; Position itself is not used.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Effects;
using System.ComponentModel;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Starfield")]
    public class StarfieldCast : CutsceneCast
    {
        public override Vector2 Position { get; set; }

        private StarfieldView starfield;

        public StarfieldCast()
        {
            // Uses the view provided by StarfieldView.NoPlanetStarfieldView instead of creating a
            // new one.
            starfield = StarfieldView.NoPlanetStarfieldView;
        }

        public override void Init()
        {
            base.Init();

            starfield.Init();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (IsVisible)
            {
                starfield.Tick(ParisMath.ToVector3(Offset), deltaTime);
            }
        }

        public override void Render(Vector2 parentPosition, float renderPriority)
        {
            if (IsVisible)
            {
                // Rendered with a zero second vector and the priority passed in by the caller.
                starfield.Render(ParisMath.ToVector3(Offset), Vector3.Zero, renderPriority);
            }
        }
    }
}
