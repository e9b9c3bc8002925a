using Microsoft.Xna.Framework;
using Paris.Engine.Scene;

namespace Paris.Game.Effects
{
    /// <summary>
    /// Keeps a moving gem sparkling: its owner hands it the gem's position every tick, and it
    /// bursts sparkles at a random spot around that position once per Interval.
    /// </summary>
    public class GemSparkleEmitter
    {
        private const string SPARKLE_EFFECT = "FX\\ParticlePatternSparkleBurst";
        private const float SPARKLE_RADIUS = 12f;

        private float sparkleTimer;

        public GemSparkleEmitter()
        {
            Interval = 0.2f;
        }

        public Vector3 Position { get; set; }

        /// <summary>
        /// Seconds between two bursts.
        /// </summary>
        public float Interval { get; set; }

        public void Init()
        {
            GameObjectPoolManager.Singleton.AddPool(SPARKLE_EFFECT, 2);
        }

        public void Uninit()
        {
        }

        public void Reset()
        {
            sparkleTimer = 0f;
        }

        public void Tick(float deltaTime)
        {
            sparkleTimer -= deltaTime;
            if (sparkleTimer > 0f)
            {
                return;
            }
            sparkleTimer += Interval;
            Vector3 offset = ParisMath.Vector3FromAngle(ParisMath.GetRandom(0f, MathHelper.TwoPi)) * ParisMath.GetRandom(0f, SPARKLE_RADIUS);
            GameObjectPoolManager.Singleton.SpawnObject(SPARKLE_EFFECT, Position + offset, true, true);
        }
    }
}
