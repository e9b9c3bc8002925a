/*
 * Triggers a particle burst: Start asks a particle-system cast to spawn its particles once, and
 * any other cast type is ignored.
 */
#region Using Statements
using System;
using System.ComponentModel;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Spawn Particles")]
    public class SpawnParticlesCutsceneAction : CutsceneAction
    {
        // fields

        // properties

        public override string UIDisplay
        {
            get { return String.Format("{0} with '{1}'", "Spawn Particles", CastName); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            // Uses the cast passed to Start; the as-cast yields null for non-particle casts, which
            // skips the spawn.
            ParticleSystemCutsceneCast particleCast = cast as ParticleSystemCutsceneCast;
            if (particleCast != null)
            {
                particleCast.SpawnParticles();
            }
        }
    } 
}
