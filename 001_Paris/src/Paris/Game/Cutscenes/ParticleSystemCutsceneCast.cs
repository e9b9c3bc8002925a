/*
 * A cutscene cast that owns one menu particle system reserved for a single pattern type, and
 * spawns that pattern at Position when SpawnParticles is called. ParticleType and ParticleAlloc
 * must be set, for example by Read, before Init, which turns them into the system's allocation
 * hint. The system ticks and draws only while the cast is visible.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Effects;
using System.ComponentModel;
using System.IO;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Particle System")]
    public class ParticleSystemCutsceneCast : CutsceneCast
    {
        #region Public Properties

        /// <summary>
        /// Type of particle to be spawned
        /// </summary>
        public ParticlePattern.ParticlePatternTypes ParticleType { get; set; }

        /// <summary>
        /// Number of particle to be allocated
        /// </summary>
        public int ParticleAlloc { get; set; }

        public override Vector2 Position { get; set; }

        #endregion Public Properties

        private MenuParticleSystem particleSystem = new MenuParticleSystem();

        public ParticleSystemCutsceneCast()
        {

        }

        public override void Init()
        {
            base.Init();

            // Each call to Init appends one more hint to ReservedPatterns before the system is
            // initialised.
            particleSystem.ReservedPatterns.Add(
                new MenuParticleSystem.PatternAllocationHint(ParticleType, ParticleAlloc));

            particleSystem.Init();
        }

        public override void Reset()
        {
            base.Reset();

            particleSystem.Reset();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (IsVisible)
            {
                particleSystem.Tick(deltaTime);
            }
        }

        public override void Render(Vector2 parentPosition, float renderPriority)
        {
            if (IsVisible)
            {
                // Draws using the system's own positions; parentPosition and renderPriority are
                // not used.
                particleSystem.Render();
            }
        }

        public void SpawnParticles()
        {
            // Spawns at Position converted to 3D, without Offset or any parent position added.
            particleSystem.SpawnPattern(ParticleType, ParisMath.ToVector3(Position));
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // The field order, a 32-bit count followed by a one-byte type, must match Write.
            ParticleAlloc = reader.ReadInt32();
            ParticleType = (ParticlePattern.ParticlePatternTypes)reader.ReadByte();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(ParticleAlloc);
            writer.Write((byte)ParticleType);
        }
    }
}
