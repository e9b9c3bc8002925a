/*
 * Tracks the enemies of the active scene, picks player targets for them and drives the room's
 * battle state each frame. Reset rebuilds the enemy list and a per-type grouping from the active
 * scene, and makes sure the scene's UserdataContext holds a Room. The flag properties and Tick
 * then read that Room. Tick works only on the list Reset last built, so Reset has to run for a new
 * scene before Tick sees that scene's enemies. The target searches share one reusable ray for
 * line-of-sight tests and return a player's PlayerNetID, or INVALID_PLAYER.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    public class EnemyManager
    {
        #region member vars
        /// <summary>
        /// Replaced by a new list on each Reset, so a list obtained earlier through Enemies no
        /// longer tracks the scene after the next Reset.
        /// </summary>
        private List<Enemy> enemies = new List<Enemy>();

        /// <summary>
        /// Shared by both target searches; every field used by the cast is overwritten before each
        /// RayCast, so no settings carry over between calls.
        /// </summary>
        RayCastInfo ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, 0, 0, 0);

        #region enemyByType
        /// <summary>
        /// Groups the enemies by their exact runtime type, so a subclass gets its own key rather
        /// than being filed under its base type; cleared and refilled in Reset.
        /// </summary>
        Dictionary<Type, List<Enemy>> enemyByType = new Dictionary<Type, List<Enemy>>();
        #endregion

        #endregion

        #region const
        /// <summary>
        /// Returned by the target searches when no player qualifies; it is the largest byte value.
        /// </summary>
        public const byte INVALID_PLAYER = 255;
        #endregion

        #region singleton

        /// <summary>
        /// Created lazily on first access of Singleton; the constructor is public, so other
        /// instances can still be made.
        /// </summary>
        private static EnemyManager singleton;

        public EnemyManager()
        {

        }

        public static EnemyManager Singleton
        {
            get
            {
                if (singleton == null)
                    singleton = new EnemyManager();

                return singleton;
            }
        }

        #endregion

        #region public methods
        public List<Enemy> Enemies
        {
            get { return this.enemies; }
        }

        /// <summary>
        /// Recomputed at the start of every Tick and cleared by Reset, so it is null from Reset
        /// until the next Tick.
        /// </summary>
        private Enemy boss = null;
        public Enemy Boss
        {
            get { return boss; }
        }

        /// <summary>
        /// Like the flags below, this is false when the scene has no userdata; userdata of another
        /// type would make the cast throw, which Reset prevents by installing a Room.
        /// </summary>
        public bool IsCleared 
        {
            get 
            {
                return Scene2d.Active.UserdataContext != null && ((Room)Scene2d.Active.UserdataContext).IsCleared;
            }
        }

        public bool IsLockdown
        {
            get
            {
                return Scene2d.Active.UserdataContext != null && ((Room)Scene2d.Active.UserdataContext).IsLockdown;
            }
        }

        public bool IsChallengeLeaving
        {
            get
            {
                return Scene2d.Active.UserdataContext != null && ((Room)Scene2d.Active.UserdataContext).IsChallengeNPCLeaving;
            }
        }

        public bool IsPlayingBattleIntro
        {
            get
            {
                return Scene2d.Active.UserdataContext != null && ((Room)Scene2d.Active.UserdataContext).IsPlayingBattleIntro;
            }
        }
       
        public bool IsRoomWithBattle
        {
            get
            {
                return Scene2d.Active.UserdataContext != null && ((Room)Scene2d.Active.UserdataContext).IsRoomWithBattle;
            }
        }

        public void Reset()
        {
            // In editor mode the enemy list and grouping keep their old contents, but the boss is
            // still cleared below.
            if (!ContextManager.Singleton.EditorMode)
            {
                Scene2d scene = Scene2d.Active;
                if (scene != null)
                {
                    this.enemies = scene.GetGameObjectsOfType<Enemy>().ToList();

                    enemyByType.Clear();

                    // The as-test treats userdata of any other type like a missing value and
                    // replaces it, so Tick and the flag properties always find a Room after Reset.
                    if (scene.UserdataContext as Room == null)
                    {
                        scene.UserdataContext = new Room(DirectionFlags.None, LevelType.Traversal, 0, 0);
                    }

                    //cache dictionaries
                    List<Enemy> listByType;
                    // For example, two enemies of type A and one of type B give two keys: A mapped
                    // to a list of two and B to a list of one.
                    foreach (Enemy enemy in enemies)
                    {
                        if (!enemyByType.TryGetValue(enemy.GetType(), out listByType))
                        {
                            listByType = new List<Enemy>();
                            enemyByType.Add(enemy.GetType(), listByType);
                        }
                        listByType.Add(enemy);
                    }
                }
            }

            this.boss = null;
        }
        #endregion


        #region facing direction stuff
        /// <summary>
        /// Linear search over the spawner's players by PlayerNetID; returns null when there is no
        /// spawner or no match.
        /// </summary>
        public Player GetPlayer(int playerID)
        {
            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;

            if (spawner != null)
            {
                for (int i = 0; i < spawner.Players.Count; ++i)
                {
                    Player player = spawner.Players[i];
                    if (player.PlayerNetID == playerID)
                    {
                        return player;
                    }
                }
            }

            return null;
        }

        public bool PlayerOnRight(GameObject2d enemy, int playerID)
        {
            bool ret = false;

            Player player = GetPlayer(playerID);

            if (player != null)
            {
                // Strictly greater, so a player at the same X, or a missing player, counts as not
                // on the right.
                ret = player.Position.X - enemy.Position.X > 0.0f;
            }

            return ret;
        }
        #endregion
            
        /// <summary>
        /// 给敌人找目标
        /// </summary>
        /// <param name="enemy">敌人本身</param>
        /// <param name="thruwall">目标是否能透过墙</param>
        /// <returns>需要寻找的目标的ID，如果没有找到返回255</returns>
        public byte FindTarget(Enemy enemy, bool thruwall)
        {
            Vector2 origin = enemy.Position2D;
            if (enemy.BodyComponent != null)
            {
                // The collision box centre replaces the raw position, so the rays start from the
                // body's middle.
                origin = ParisMath.ToVector2(enemy.BodyComponent.GetCollisionAtWorldPos().Center);
            }

            return FindTarget(origin, enemy.ViewZone, thruwall);
        }

        /// <summary>
        /// 给敌人找目标
        /// </summary>
        /// <param name="origin">敌人的位置</param>
        /// <param name="detectionRect">敌人的视野范围</param>
        /// <param name="thruwall">目标是否能透过墙</param>
        /// <returns>需要寻找的目标的ID，如果没有找到返回255</returns>
        public byte FindTarget(Vector2 origin, Rectangle detectionRect, bool thruwall)
        {
            // Only active players whose vulnerability box intersects detectionRect are considered,
            // and the nearest one by squared distance wins.
            byte ret = INVALID_PLAYER;

            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;

            if (spawner != null)
            {
                float minLength = float.MaxValue;
                for (int i = 0; i < spawner.Players.Count; ++i)
                {
                    Player player = spawner.Players[i];
                    if (player.Active && detectionRect.Intersects(player.GetVulnerabilityBox()))
                    {
                        Vector2 target = ParisMath.ToVector2(player.GetVulnerabilityBox().Center);

                        float length = (target - origin).LengthSquared();
                        Vector2 hit;
                        // Strict comparison, so on equal distances the player earlier in the
                        // spawner list is kept.
                        if (length < minLength)
                        {
                            if (thruwall)
                            {
                                ret = player.PlayerNetID;
                                minLength = length;
                            }
                            else
                            {
                                ray.Start = origin;
                                ray.End = target;
                                ray.TestMask = DirectionTests.All;
                                ray.TileMask = PlayfieldMask.Solid;
                                ray.CollisionMask = CollisionMask.Solid;
                                ray.IgnoreFallThru = true;
                                // RayCast reports a hit with true, so a player counts as seen only
                                // when no solid tile or collision lies between. A blocked player
                                // leaves minLength unchanged; for example, a blocked player at
                                // squared distance 25 does not stop a visible one at 64 from being
                                // chosen.
                                if (!Scene2d.Active.Playfield.CollisionLayer.RayCast(ray, out hit))
                                {
                                    ret = player.PlayerNetID;
                                    minLength = length;
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        public byte FindTargetInRadius(Vector2 origin, float radius, bool thruwall)
        {
            byte ret = INVALID_PLAYER;

            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            // Starting from the squared radius excludes players outside it; with radius 10 the
            // bound is 100, so a player exactly 10 away (100) is not taken. There is no rectangle
            // test here.
            float minLength = radius * radius;
            if (spawner != null)
            {
                for (int i = 0; i < spawner.Players.Count; ++i)
                {
                    Player player = spawner.Players[i];
                    if (player.Active)
                    {
                        Vector2 target = ParisMath.ToVector2(player.GetVulnerabilityBox().Center);

                        float length = (target - origin).LengthSquared();
                        Vector2 hit;
                        if (length < minLength)
                        {
                            if (thruwall)
                            {
                                minLength = length;
                                ret = player.PlayerNetID;
                            }
                            else
                            {
                                ray.Start = origin;
                                ray.End = target;
                                ray.TestMask = DirectionTests.All;
                                ray.TileMask = PlayfieldMask.Solid;
                                ray.CollisionMask = CollisionMask.Solid;
                                ray.IgnoreFallThru = true;
                                // In this branch thruwall is already false, so only the ray
                                // decides.
                                if (thruwall || !Scene2d.Active.Playfield.CollisionLayer.RayCast(ray, out hit))
                                {
                                    minLength = length;
                                    ret = player.PlayerNetID;
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        public void RenderDebug()
        {
        }

        /// <summary>
        /// The boss ends up as the last qualifying enemy in list order. The room then receives the
        /// whole list, including inactive and dead entries.
        /// </summary>
        public void Tick(float deltaTime)
        {
            boss = null;

            foreach (Enemy enemy in enemies)
            {
                // The null check comes first so the later member accesses cannot run on a removed
                // entry; enemies the scene skips processing are never chosen.
                if (enemy != null && enemy.Active && enemy.IsBoss && Scene2d.Active.ShouldProcessGameObject(enemy) && !enemy.IsDead)
                    boss = enemy;
            }

            Room room = Scene2d.Active.UserdataContext as Room;
            if (room != null)
            {
                room.Tick(deltaTime, enemies);
            }
        }
    }
}
