using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Microsoft.Xna.Framework;
using Paris.Engine;

namespace Paris.Game.Effects
{
    /// <summary>
    /// Used to spawn pickups
    /// </summary>
    public class MenuPickupFXItemSpawner : IItemSpawner
    {
        /// <summary>
        /// Burst speed and deceleration for floating pickups, in units per second and units per
        /// second squared.
        /// </summary>
        public const float FLOATING_PICKUP_BURST_SPEED = 80.0f;
        public const float FLOATING_PICKUP_BURST_DECEL = 130.0f;

        private PlayerStatus status;
        private MenuParticleSystem particleSystem;
        private Paris.Game.HUD.SPHud hud;

        /// <summary>
        /// The status, particle system and HUD are handed to every spawned pickup so it can apply
        /// its item effect when it finishes.
        /// </summary>
        public MenuPickupFXItemSpawner(PlayerStatus status, MenuParticleSystem particleSystem, Paris.Game.HUD.SPHud hud)
        {
            this.particleSystem = particleSystem;
            this.status = status;
            this.hud = hud;
            Scale = 1f;
        }

        /// <summary>
        /// Indicates the number of spawned items since last reset
        /// </summary>
        public int SpawnedCount
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates the scale of the spawned item
        /// </summary>
        public float Scale
        {
            get;
            set;
        }

        /// <summary>
        /// Requests the spawn of a pickup at a certain position
        /// </summary>
        /// <param name="itemInfo">The type of item to spawn</param>
        /// <param name="position">The position where the pickup will spawn</param>
        public void Spawn(Paris.Engine.GameObject2d creator, Vector3 position, int count, ItemInfo itemInfo, float dropBurstSpeedRatio)
        {
            // The first item keeps its random angle; each later one is compared against the angle
            // stored for the item before it.
            bool first = true;
            float firstAngle = 0.0f;

            for (int i = 0; i < count; i++)
            {
                MenuPickupFX prob = (MenuPickupFX)particleSystem.SpawnObject("FX\\MenuPickupFX", position);

                // Incremented before the null check, so failed spawns are counted too.
                SpawnedCount++;

                if (prob != null)
                {
                    prob.Scale = Scale;
                    prob.Info = itemInfo;
                    prob.Status = status;
                    prob.ParticleSystem = particleSystem;
                    prob.Hud = hud;

                    float angle = (float)ParisMath.GetRandom() * MathHelper.TwoPi;

                    if (!first && ((angle - firstAngle + MathHelper.Pi) % MathHelper.TwoPi) - MathHelper.Pi < MathHelper.Pi)
                    {
                        // A half-turn flip sends this item toward the opposite side of the burst.
                        angle += MathHelper.Pi;
                    }

                    first = false;
                    firstAngle = angle;

                    prob.Angle = angle;
                    // Scales the pickup's current speed on both axes; a ratio of 1 keeps it
                    // unchanged and 0 stops the burst.
                    prob.Speed *= dropBurstSpeedRatio;
                    prob.Creator = creator;

                }
            }
        }
    }
}
