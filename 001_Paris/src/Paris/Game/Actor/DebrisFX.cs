/*
 * Spawns pooled debris pieces of a chosen material and throws each one with a randomized direction
 * and strength, then gives it a random animation from that material's range. The rectangle
 * overload of Spawn picks a fresh random point per piece and forwards to the point overload with a
 * count of 1. The point overload takes an object from the pool manager, sets Material and then
 * calls Throw, which reads Material to choose the animation. The material-to-range table is
 * static, filled by the first constructor call and shared by every instance.
 */
using System.Collections.Generic;
using Paris;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game.Data;
using Paris.Engine.Physic;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Engine.Graphics;
using Paris.System;
using Paris.Game.Actor.Objects;

namespace Paris.Game.Actor
{
    public class DebrisFX : GameFX
    {
        public static readonly string DEBRIS_PROJECT_PATH = @"FX\Debris";

        public enum Materials
        {
            Bricks,
            Metal,
            Wood,
            Rock,
            MaterialCrate,
            SupplyCrate,
            RockBlock,
            Glass
        }

        private struct AnimRange
        {
            public int First;
            public int Last;
        }

        /// <summary>
        /// Built lazily by the first constructor and never rebuilt, so every instance and Throw
        /// call reads the same table.
        /// </summary>
        private static Dictionary<Materials, AnimRange> msAnims;

        public Materials Material
        {
            get;
            set;
        }

        public DebrisFX()
        {
            Material = Materials.Metal;

            if (msAnims == null)
            {
                msAnims = new Dictionary<Materials, AnimRange>();
                // First and Last are animation indices in the debris animation set; their order
                // does not follow the enum, e.g. RockBlock uses 14 to 16 while Rock uses 23 to 25.
                msAnims.Add(Materials.Bricks, new AnimRange() { First = 0, Last = 3 });
                msAnims.Add(Materials.Metal, new AnimRange() { First = 4, Last = 10 });
                msAnims.Add(Materials.Wood, new AnimRange() { First = 11, Last = 13 });
                msAnims.Add(Materials.Rock, new AnimRange() { First = 23, Last = 25 });
                msAnims.Add(Materials.MaterialCrate, new AnimRange() { First = 17, Last = 19 });
                msAnims.Add(Materials.SupplyCrate, new AnimRange() { First = 20, Last = 22 });
                msAnims.Add(Materials.RockBlock, new AnimRange() { First = 14, Last = 16 });
                msAnims.Add(Materials.Glass, new AnimRange() { First = 26, Last = 29 });
            }
        }

        public static void Spawn(Materials material, int count, float impulse, Rectangle zone, Vector3 direction, float angleSpread)
        {
            // Each piece gets its own random point inside the zone, so count 5 gives 5 different
            // start positions.
            for (int i = 0; i < count; ++i)
            {
                var position = zone.GetRandom().ToVector3();
                Spawn(material, 1, impulse, position, direction, angleSpread);
            }
        }

        /// <summary>
        /// A count of zero or less spawns nothing, since the loop counts down to zero.
        /// </summary>
        public static void Spawn(Materials material, int count, float impulse, Vector3 position, Vector3 direction, float angleSpread)
        {
            for (; count > 0; --count)
            {
                var fx = GameObjectPoolManager.Singleton.SpawnObject(DEBRIS_PROJECT_PATH, position, false, false) as DebrisFX;
                // Material has to be set before Throw, because Throw uses it to pick the
                // animation.
                fx.Material = material;
                Vector3 impulseVector = direction.GetRandom(angleSpread) * impulse;
                // Multiplying by UnitX keeps only the X part of the impulse, so an impulse of (30,
                // -50, 0) raises the horizontal speed cap by 30 on top of GRAVITY_MAX and leaves Y
                // and Z at the gravity cap.
                Vector3 maxSpeed = PlayerSettings.GRAVITY_MAX + impulseVector * Vector3.UnitX;
                fx.Throw(impulseVector, maxSpeed);
            }
        }

        public override void Throw(Vector3 impulse, Vector3 maxSpeed)
        {
            base.Throw(impulse, maxSpeed);
            // The animation is chosen after the base throw, from the range of the material
            // currently set.
            Animator.CurrentAnimation = ParisMath.GetRandom(msAnims[Material].First, msAnims[Material].Last);
        }
    }
}
