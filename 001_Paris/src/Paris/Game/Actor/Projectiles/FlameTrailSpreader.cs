/*
 * A projectile that snaps onto a nearby solid surface around its spawn point and crawls along it,
 * spawning damaging flame effects at a fixed interval. Spawn takes an instance from the object
 * pool, and Reset casts rays in four axis directions to find a surface to latch onto, deactivating
 * if none is within reach. GetNextTargetPosition walks the collision layer tile by tile to find
 * the next turning point. Tick moves toward it at MaxSpeed, and on arrival picks a new target and
 * wall side. currentLatchDir, together with the facing, gives the travel direction. A friendly
 * Freeze pauses movement, flames and ageing.
 */
namespace Paris.Game.Actor.Projectiles
{
    #region Using Directives
    using global::System;

    using Paris.Engine;
    using Paris.Damage;
    using Paris.Engine.Graphics;
    using Paris.Engine.Graphics.Playfield;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game.Actor.Objects;
    using Paris.Game.Actor;
    using Paris.Engine.Context;
    using Paris.Engine.System.Networking;
    using Paris.System.FSM;
    using Microsoft.Xna.Framework;
    using global::System.ComponentModel;
    #endregion

    /// <summary>
    /// Crawls along walls, leaving a trail of flames behind.
    /// </summary>
    class FlameTrailSpreader : Engine.Actor2d,
        IFreezable
    {
        #region Properties

        /// <summary>
        /// Distance per second that Tick moves along the surface; the default of 150 is 2.5 units
        /// per frame at 60 frames per second.
        /// </summary>
        [Category("Class")]
        [Description("Maximum speed of the flame spread effect.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float MaxSpeed { get; set; }

        /// <summary>
        /// Seconds between flame effects; the default 0.08 gives 12.5 per second, and
        /// flameSpawnTimer keeps the remainder so the rate does not drift with frame time.
        /// </summary>
        [Description("Interval for the flame effect to spawn.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float FlameSpawnInterval { get; set; }

        /// <summary>
        /// Seconds of life before Tick deactivates the spreader; default 5.
        /// </summary>
        [Category("Class")]
        [Description("Interval for the flame effect to spawn.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float TimeLimit { get; set; }

        #endregion

        /// <summary>
        /// Pool template name that Spawn requests.
        /// </summary>
        public const string PROJECT_TEMPLATE = "Bullets\\FlameTrailSpreader";

        /// <summary>
        /// Order matters: FindCollisionToLatchOn probes these in sequence, and
        /// GetWallAttachDirection returns on the first side that qualifies, so down and up are
        /// tried before right and left.
        /// </summary>
        private static readonly Vector2[] LATCH_DIRECTIONS =
        {
            Vector2.UnitY,
            -Vector2.UnitY,
            Vector2.UnitX,
            -Vector2.UnitX,
        };

        /// <summary>
        /// Reach added beyond half the larger collision side when searching for a surface.
        /// </summary>
        private const int LATCH_DISTANCE = 32;

        private bool foundLatchingPos;
        private Vector2 initialLatchOnPos = Vector2.Zero;
        /// <summary>
        /// Starts at 0 after Reset, so the first unfrozen Tick spawns a flame immediately.
        /// </summary>
        private float flameSpawnTimer;
        private float timeAlive;
        /// <summary>
        /// While positive, Tick only counts it down and returns, so the spreader neither moves,
        /// spawns flames nor ages.
        /// </summary>
        private float freezeTimer;

        /// <summary>
        /// Unit axis vector that GetCurrentDirection turns a quarter turn to get the travel
        /// direction. FindCollisionToLatchOn sets it to the side that was hit, and
        /// GetNextTargetPosition rewrites it at each turn. It is zero when nothing was found.
        /// </summary>
        private Vector2 currentLatchDir = Vector2.Zero;
        /// <summary>
        /// Point Tick moves toward; Vector2.Zero when GetNextTargetPosition finds nothing.
        /// </summary>
        private Vector2 target = Vector2.Zero;
        private Character owner;

        /// <summary>
        /// Side with a solid tile next to the spreader, from GetWallAttachDirection; flames are
        /// offset and rotated toward it.
        /// </summary>
        private Vector2 wallDirection = Vector2.Zero;

        /// <summary>
        /// One ray object reused for every latch probe; only its end, test mask and fall-through
        /// flag change between casts.
        /// </summary>
        private RayCastInfo ray = new RayCastInfo(
            Vector2.Zero, Vector2.Zero,
            PlayfieldMask.Solid,
            CollisionMask.World);

        public FlameTrailSpreader()
        {
            MaxSpeed = 150;
            FlameSpawnInterval = 0.08f;
            TimeLimit = 5f;
        }

        /// <summary>
        /// Returns null if the pool yields nothing or an object of another type. Owner and
        /// FaceRightOnStart, set to the negation of faceRight, are assigned before Reset runs.
        /// </summary>
        public static FlameTrailSpreader Spawn(Character owner, Vector3 position, bool faceRight, bool sendOverNetwork)
        {
            FlameTrailSpreader fbc =
                GameObjectPoolManager.Singleton.SpawnObject(
                    PROJECT_TEMPLATE, position) as FlameTrailSpreader;

            if (fbc != null)
            {
                fbc.owner = owner;
                fbc.FaceRightOnStart = !faceRight;
                fbc.Reset();
            }
            return fbc;
        }

        public override void Init()
        {
            base.Init();

            // Requirement for the spawner to exist.
            GameFX.AllocateFX(GameFX.Types.FlameTrail, 4);
        }

        public override void Reset()
        {
            base.Reset();

            // Outside the editor the spreader's own animation is hidden, so in play only the
            // spawned flames show.
            if (!ContextManager.Singleton.EditorMode)
            {
                this.Animator.Visible = false;
            }

            // The body collides with nothing and its displacement is zeroed; Tick moves the object
            // by setting Position2D directly.
            BodyComponent.CollideWith = CollisionMask.None;
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            flameSpawnTimer = 0;
            timeAlive = 0;
            currentLatchDir = Vector2.Zero;
            wallDirection = Vector2.Zero;
            freezeTimer = 0;

            // Latching repositions and rotates the object, so the target and wall side are
            // computed from the snapped position.
            if (FindCollisionToLatchOn())
            {
                target = GetNextTargetPosition(Position2D, true);
                wallDirection = GetWallAttachDirection();
            }
            else
            {
                // Remain idle.
                this.Active = false;
            }
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            // Appear to be destroyed by making inactive.
            this.Active = false;
        }

        public override void CreateBody()
        {
            base.CreateBody();
            var bodyComponent = BodyComponent;
        }

        /// <summary>
        /// Probes a point 8 units past each box edge and returns the first solid side whose axis
        /// differs from the nonzero axis of currentLatchDir. With currentLatchDir (1,0), a solid
        /// tile below gives (0,1), while a solid tile to the side is skipped. Returns zero if no
        /// side qualifies.
        /// </summary>
        private Vector2 GetWallAttachDirection()
        {
            foreach (Vector2 dir in LATCH_DIRECTIONS)
            {
                Vector2 offset = GetEdgeOffset(dir);
               
                if (CheckTileCollision(Position2D, offset))
                {
                    if (currentLatchDir.X == 0 && dir.X != 0)
                    {
                        return new Vector2(dir.X, 0);
                    }
                    else if (currentLatchDir.Y == 0 && dir.Y != 0)
                    {
                        return new Vector2(0, dir.Y);
                    }
                }
            }
            return Vector2.Zero;
        }

        /// <summary>
        /// Samples an 8-unit grid over the collision box grown by 8 on each side and reports true
        /// at the first solid tile.
        /// </summary>
        private bool CheckAnyTileCollision()
        {
            Vector2 min = GetEdgeOffset(new Vector2(-1, -1));
            Vector2 max = GetEdgeOffset(new Vector2(1, 1));
            Vector2 offset = min;
            for (offset.X = min.X; offset.X <= max.X; offset.X+=8)
            {
                for (offset.Y = min.Y; offset.Y <= max.Y; offset.Y+= 8)
                {
                    if (CheckTileCollision(Position2D, offset))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Offset from Position2D to the box centre, pushed out per axis by the sign of direction
        /// times half the size plus 8. A 16-wide box at X -8 with direction (1,0) gives X = -8 + 8
        /// + 16 = 16, and a zero component stays at the centre.
        /// </summary>
        private Vector2 GetEdgeOffset(Vector2 direction)
        {
            return new Vector2(
                CollisionBox.X + CollisionBox.Width / 2 +
                Math.Sign(direction.X) *
                (CollisionBox.Width / 2 + 8),

                CollisionBox.Y + CollisionBox.Height / 2 +
                Math.Sign(direction.Y) *
                (CollisionBox.Height / 2 + 8));
        }

        private bool CheckTileCollision(Vector2 pos, Vector2 offset)
        {
            TileLayer cLayer = Scene2d.Active.Playfield.CollisionLayer;
            Vector2 tilePos = cLayer.ConvertCoordToTile(
                pos + offset,
                Vector2.Zero, false);

            // Tile out of bounds, ignore test.
            if (tilePos.X < 0 || tilePos.Y < 0 ||
                tilePos.X >= cLayer.Width ||
                tilePos.Y >= cLayer.Height)
            {
                return false;
            }

            Tile tile = cLayer.TileMap[(int)tilePos.Y][(int)tilePos.X];

            // Tile is solid for bullet, and not to a wall from above.
            if (tile.CollidableWithTile(PlayfieldMask.Solid))
            {
                bool fallThrough = tile.CollidableWithTile(PlayfieldMask.FallThrough);
                // A fall-through platform only counts when the probe point lies below the centre
                // (positive Y offset); full solids count from any side.
                return offset.Y > 0 || !fallThrough;
            }

            return false;
        }

        /// <summary>
        /// Latched to (0,1), facing right gives (1,0) and facing left gives (-1,0): the same
        /// surface is crawled in opposite directions.
        /// </summary>
        private Vector2 GetCurrentDirection()
        {
            return (IsFacingRight) ?
                new Vector2(currentLatchDir.Y, -currentLatchDir.X) :
                new Vector2(-currentLatchDir.Y, currentLatchDir.X);
        }

        private void UpdateRotation()
        {
            float rot = ParisMath.Angle(GetCurrentDirection());
            // Only if facing left, flip it... trying to face it right
            if (IsFacingRight)
            {
                Animator.Rotation = rot;
            }
            else
            {
                Animator.Rotation = rot - (float)Math.PI;
            }
        }

        /// <summary>
        /// Casts one ray per latch direction, reaching half the larger collision side plus
        /// LATCH_DISTANCE. Each accepted hit replaces the previous choice and overwrites finalDist,
        /// which both later ray lengths and the acceptance test use. On success the position is
        /// backed off from the hit, snapped to the tile grid and the sprite is rotated; on failure
        /// currentLatchDir is zeroed.
        /// </summary>
        private bool FindCollisionToLatchOn()
        {
            ray.Start = Position2D;
            ray.End = Position2D + LATCH_DIRECTIONS[0];

            // For a 16 by 24 collision rectangle: max(8, 12) + 32 = 44 units of reach.
            float finalDist = Math.Max(BodyComponent.CollisionRect.Width / 2, BodyComponent.CollisionRect.Height / 2) +
                LATCH_DISTANCE;

            Vector2 latchOnPos = Vector2.Zero;
            foundLatchingPos = false;
            foreach (Vector2 dir in LATCH_DIRECTIONS)
            {
                Vector2 pos = Vector2.Zero;
                Vector2 end = dir * finalDist;
                ray.End = Position2D + end;
                // The test mask matches the single axis the ray moves along.
                ray.TestMask =
                    (end.X != 0 ? DirectionTests.Horizontal : DirectionTests.None) |
                    (end.Y != 0 ? DirectionTests.Vertical : DirectionTests.None);

                if (Scene2d.Active.CollisionManager.RayCast(ray, out pos))
                {
                    Vector2 diff = pos - Position2D;
                    float checkChoosenUnit = 999;

                    if (dir.X != 0)
                        checkChoosenUnit = diff.X;
                    else if (dir.Y != 0)
                        checkChoosenUnit = diff.Y;

                    // Don't fall through from below.
                    ray.IgnoreFallThru = dir.Y <= 0;

                    if (Math.Abs(checkChoosenUnit) < finalDist)
                    {
                        initialLatchOnPos.X = Position2D.X + Math.Abs(dir.X) * diff.X;
                        initialLatchOnPos.Y = Position2D.Y + Math.Abs(dir.Y) * diff.Y;
                        currentLatchDir = dir;
                        finalDist = checkChoosenUnit;
                        latchOnPos = pos;
                        foundLatchingPos = true;
                    }
                }
            }

            if (foundLatchingPos)
            {
                float TILE_SCALE = Scene2d.Active.Playfield.CollisionLayer.TileScale;

                // Backs off one full collision width or height from the hit along the latch axis:
                // a 16-wide box latched at (1,0) with a hit at X 100 ends up at X 84.
                Position2D = latchOnPos - (currentLatchDir *
                    new Vector2(this.BodyComponent.CollisionRect.Width, this.BodyComponent.CollisionRect.Height));

                // Snap it to the floor.
                if (currentLatchDir.X != 0)
                {
                    // With a tile scale of 16, a Y of 37 snaps down to 32; the coordinate along
                    // the latch axis is kept.
                    Position2D = new Vector2(
                        Position.X,
                        (float)Math.Floor(Position.Y / TILE_SCALE) * TILE_SCALE);
                }
                else if (currentLatchDir.Y != 0)
                {
                    Position2D = new Vector2(
                        (float)Math.Floor(Position.X / TILE_SCALE) * TILE_SCALE,
                        Position.Y);
                }
                UpdateRotation();
            }
            else
            {
                currentLatchDir = Vector2.Zero;
            }

            return foundLatchingPos;
        }

        /// <summary>
        /// Starts half a tile behind and half a tile toward the wall, then steps one tile at a time
        /// along the travel direction, watching both the path tile and the wall tile beside it.
        /// Returns Vector2.Zero if the direction is zero or the walk leaves the layer without
        /// stopping.
        /// </summary>
        private Vector2 GetNextTargetPosition(Vector2 pos, bool switchDirection)
        {
            Vector2 dir = GetCurrentDirection();
            if (dir.Length() > 0)
            {
                TileLayer cLayer = Scene2d.Active.Playfield.CollisionLayer;

                Vector2 tilePos = cLayer.ConvertCoordToTile(
                    pos + ((cLayer.TileSize / 2) * (-dir + currentLatchDir)),
                    Vector2.Zero, false);

                Vector2 wallTilePos = tilePos + currentLatchDir;

                bool collidedWallYet = false;
                // Ends when the path tile leaves the collision layer; the wall tile is
                // bounds-checked separately inside.
                for (;
                    tilePos.X >= 0 && tilePos.Y >= 0 &&
                    tilePos.X < cLayer.Width &&
                    tilePos.Y < cLayer.Height;
                    tilePos += dir, wallTilePos += dir)
                {
                    Tile tile = cLayer.TileMap[(int)tilePos.Y][(int)tilePos.X];

                    if (tile.CollidableWithTile(PlayfieldMask.Solid) &&
                        !tile.CollidableWithTile(PlayfieldMask.FallThrough))
                    {
                        // A solid, non-fall-through tile ahead: keeps pos across the travel axis,
                        // takes the coordinate of the tile before the blocker less half a tile
                        // along it, and the travel direction becomes the new latch side.
                        Vector2 temp = pos * new Vector2(Math.Abs(dir.Y), Math.Abs(dir.X));

                        Vector2 mask = new Vector2(
                            Math.Abs(dir.X),
                            Math.Abs(dir.Y));

                        temp += cLayer.ConvertTileToCoord(
                            tilePos - dir,
                            Vector2.Zero, false) * mask;
                        temp -= dir * (cLayer.TileSize / 2);

                        // UpdateRotation runs before currentLatchDir is replaced on the next line,
                        // so it uses the latch side held on entry.
                        if (switchDirection)
                            UpdateRotation();
                        currentLatchDir = dir;
                        return temp;
                    }
                    else
                    {
                        // Check the wall tile alongside.
                        if (wallTilePos.X >= 0 && wallTilePos.Y >= 0 &&
                            wallTilePos.X < cLayer.Width &&
                            wallTilePos.Y < cLayer.Height)
                        {
                            Tile wallTile = cLayer.TileMap[(int)wallTilePos.Y][(int)wallTilePos.X];

                            if (!collidedWallYet)
                            {
                                // One frame spacing, to avoid spazzes around the code,
                                // by forcing the wall to make contact before testing all
                                // around. collidedWallYet makes this pass only once.
                                collidedWallYet =
                                    wallTile.CollidableWithTile(PlayfieldMask.Solid) &&
                                    !wallTile.CollidableWithTile(PlayfieldMask.FallThrough);
                            }
                            else if (!wallTile.CollidableWithTile(PlayfieldMask.Solid) &&
                                     !wallTile.CollidableWithTile(PlayfieldMask.FallThrough))
                            {
                                // Reached only after the wall was seen once: the first open wall
                                // tile sets the target 1.5 tiles back from the current tile along
                                // the travel axis, and the latch side becomes the reverse of
                                // travel.
                                Vector2 temp = pos * new Vector2(Math.Abs(dir.Y), Math.Abs(dir.X));

                                Vector2 mask = new Vector2(
                                    Math.Abs(dir.X),
                                    Math.Abs(dir.Y));

                                temp += cLayer.ConvertTileToCoord(
                                    tilePos,
                                    Vector2.Zero, false) * mask;
                                temp -= dir * (cLayer.TileSize * 3 / 2);

                                if (switchDirection)
                                    UpdateRotation();
                                currentLatchDir = -dir;
                                return temp;
                            }
                        }
                    }
                }
            }

            return Vector2.Zero;
        }

        /// <summary>
        /// Blue runs to the target, red 16 units along the latch side, and green 16 units along the
        /// travel direction.
        /// </summary>
        public override void RenderDebug()
        {
            base.RenderDebug();

            Renderer.Singleton.DrawLine(Position2D, target, Color.Blue);
            Renderer.Singleton.DrawLine(Position2D, Position2D + currentLatchDir * 16, Color.Red);
            Renderer.Singleton.DrawLine(Position2D, Position2D + GetCurrentDirection() * 16, Color.Green);
        }

        #region IFreezable Members

        /// <summary>
        /// Only friendly freezes take effect; a second one replaces the remaining time rather than
        /// adding to it.
        /// </summary>
        public void Freeze(float duration, bool friendly)
        {
            if (friendly)
            {
                freezeTimer = duration;
                if (BodyComponent != null)
                {
                    BodyComponent.Displacement.Enabled = false;
                }
            }
        }

        #endregion

        public override void Tick(float deltaTime)
        {
            // While frozen the base update is skipped too; displacement is re-enabled on the tick
            // the timer crosses zero, and normal ticking resumes on the next one.
            if (freezeTimer > 0)
            {
                freezeTimer -= deltaTime;
                if (freezeTimer <= 0)
                {
                    if (BodyComponent != null)
                    {
                        BodyComponent.Displacement.Enabled = true;
                    }
                }
                return;
            }

            base.Tick(deltaTime);

            // Spawn the flames
            flameSpawnTimer -= deltaTime;
            // Subtracting then adding keeps leftover time: with 0.08 and a 0.1 s frame the timer
            // goes 0 to -0.1 to -0.02, and at most one flame spawns per tick.
            if (flameSpawnTimer <= 0)
            {
                flameSpawnTimer += FlameSpawnInterval;
                // Placed one collision size out toward wallDirection and turned a quarter turn
                // from it; its attack box hits enemies for 10 damage credited to owner.
                GameFX fx = GameFX.Spawn(GameFX.Types.FlameTrail,
                    Position + ParisMath.ToVector3(wallDirection) *
                        new Vector3(BodyComponent.CollisionRect.Width, BodyComponent.CollisionRect.Height, 0));

                fx.Animator.Rotation = ParisMath.Angle(wallDirection) - (float)Math.PI / 2f;
                fx.SetAttackBox(CollisionMask.Enemy,
                    new DamageInfo(owner, 10f, DamageFlag.ProjectileHit));
            }

            // spd is this tick's distance budget, spent moving straight toward target until it
            // runs out or the target is reached.
            float spd = MaxSpeed * deltaTime;
            bool collided = false;
            do
            {
                Vector2 diff = target - Position2D;
                float diffLen = diff.Length();

                float distToGo = spd;

                // Reaching the target ends the loop for this tick; distance left over is not
                // carried past the turn.
                if (distToGo >= diffLen)
                {
                    distToGo = diffLen;
                    collided = true;
                }

                if (collided)
                {
                    float lastRotation = Animator.Rotation;
                    target = GetNextTargetPosition(Position2D, true);
                    wallDirection = GetWallAttachDirection();
                    // A rotation change when the new target is picked sets timeAlive to TimeLimit,
                    // so the timeout check below deactivates the spreader on this same tick.
                    if (lastRotation != Animator.Rotation)
                    {
                        timeAlive = TimeLimit;
                    }
                }
                else
                {
                    // Avoids normalizing a zero vector when already exactly on the target.
                    Vector2 setRelativeDir = (diff != Vector2.Zero) ?
                        Vector2.Normalize(diff) : Vector2.Zero;

                    Position2D += setRelativeDir * distToGo;

                    spd -= distToGo;
                }
            } while (Math.Abs(spd) > 0 && !collided);

            timeAlive += deltaTime;
            if (timeAlive >= TimeLimit)
            {
                this.Active = false;
            }

            // Deactivates once well outside the playfield, regardless of remaining time.
            if (this.IsWayOutsidePlayfield())
            {
                this.Active = false;
            }
        }
    }
}
