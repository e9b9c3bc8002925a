/*
 * Drives an invulnerable enemy that clings to the nearest solid tile, rolls around the outline of
 * the collision layer, can fire projectiles along its facing and can leap off a wall toward a
 * player. Reset ray-casts for a wall with FindCollisionToLatchOn and either enters state 0 or
 * drops into Fall. StateIdle hands over to Roll, and Roll walks from one target produced by
 * GetNextTargetPosition to the next. Losing every nearby tile sends it to Fall, which clings again
 * on contact; launching goes Roll, PreLaunch, Launch, then clings or falls. currentLatchDir, the
 * side the wall is on, is the shared state that steers rotation, travel direction and corner
 * turns, and WritePacket writes it together with target.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System;
using Paris.System.FSM;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    /// <summary>
    /// While rolling, the looper moves by writing Position2D directly with the body's speed limits
    /// zeroed; the physics displacement carries it only during Fall and Launch.
    /// </summary>
    public class Looper : Enemy
    {        
        /// <summary>
        /// Chooses which animation indices the Get...Animation helpers hand back: Basic gets only
        /// the idle index, Jumper adds pre-jump, jump and land, and Shooter adds pre-attack and
        /// attack.
        /// </summary>
        public enum LooperAppearances
        {
            Basic,
            Jumper,
            Shooter,
        }

        /// <summary>
        /// Roll begins at 5, after the state numbers taken by the base enemy, and Custom shares the
        /// value of Count, one past Launch.
        /// </summary>
        private enum LooperStates
        {
            Roll = 5,
            Fall,
            PreLaunch,
            Launch,
            
            Count,
            Custom = Count,
        }

        /// <summary>
        /// Cardinal feelers tried in this order by FindCollisionToLatchOn; because a hit must be
        /// strictly nearer to win, the earlier direction keeps any tie.
        /// </summary>
        private static readonly Vector2[] LATCH_DIRECTIONS =
        {
            Vector2.UnitY, -Vector2.UnitY, Vector2.UnitX, -Vector2.UnitX,
        };

        private const int LATCH_DISTANCE = 32;

        /// <summary>
        /// Result of the last FindCollisionToLatchOn call; RenderDebug draws nothing while it is
        /// false.
        /// </summary>
        private bool foundLatchingPos = false;
        /// <summary>
        /// Where the winning ray met the wall, kept only along its cardinal axis; read only by
        /// RenderDebug.
        /// </summary>
        private Vector2 initialLatchOnPos = Vector2.Zero;
        /// <summary>
        /// Unit vector from the looper toward the wall it clings to, zero when no wall was found;
        /// GetCurrentDirection turns it a quarter turn to get the travel direction.
        /// </summary>
        private Vector2 currentLatchDir = Vector2.Zero;
        /// <summary>
        /// World position Roll heads for next, a corner or a wall end; Vector2.Zero when
        /// GetNextTargetPosition found neither.
        /// </summary>
        private Vector2 target = Vector2.Zero;
        /// <summary>
        /// Seconds until the next shot may start; Reset loads InitialDelay, each shot loads
        /// AttackCooldown, and the end of a burst loads AttackDelay.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Shots fired in the current burst, wrapped to 0 once it reaches AttackCount.
        /// </summary>
        private int attackCounter;

        /// <summary>
        /// Counts down while rolling; a launch is only tried at or below zero, and choosing one
        /// sets it to LaunchCooldown.
        /// </summary>
        private float launchTimer;
        /// <summary>
        /// Area from the looper's inflated box out to the ViewZone edge it faces; a player body
        /// overlapping it triggers a launch.
        /// </summary>
        private Rectangle launchDetectionZone;
        /// <summary>
        /// Facing captured when a launch is chosen, scaled by LaunchSpeed when StateLaunch starts.
        /// </summary>
        private Vector3 launchDirection = Vector3.Zero;

        /// <summary>
        /// Reused for every latch ray: start, end and test mask are rewritten per cast, while the
        /// Player playfield mask and LevelObstacle collision mask stay fixed.
        /// </summary>
        private RayCastInfo ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, PlayfieldMask.Player, CollisionMask.LevelObstacle);

        /// <summary>
        /// The view rectangle is 3000 by 3000 with its corner at -1500, so it is centred on the
        /// looper. AttackCount starts at 0, so no shots are fired unless it is configured, and
        /// LaunchEnabled and LaunchSpeed keep their defaults of false and 0.
        /// </summary>
        public Looper()
        {
            viewDistance.Width = 3000;
            viewDistance.Height = 3000;
            viewDistance.X = -1500;
            viewDistance.Y = -1500;
            MaxSpeed = 50f;
            InitialDelay = 0.5f;
            AttackDelay = 1f;
            AttackCooldown = 0.15f;
            AttackCount = 0;

            LaunchCooldown = 0.5f;
        }

        #region properties

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Appearance to use for this looper class, corresponds to the sprite sheet used.")]
        public LooperAppearances Appearance { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Delay before the first attack the enemy does.")]
        public float InitialDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Delay between bursts of attacks.")]
        public float AttackDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Total number of attacks to do each burst.")]
        public int AttackCount { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Cooldown between individual attacks.")]
        public float AttackCooldown { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Maximum speed of the enemy.")]
        public float MaxSpeed { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Can launch off walls")]
        public bool LaunchEnabled { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Cooldown after launching off walls")]
        public float LaunchCooldown { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Base), Category("Class"),
        Description("Speed to apply when launching off walls")]
        public float LaunchSpeed { get; set; }

        #endregion

        #region accessors

        /// <summary>
        /// Centre of the collision box moved to this object's place, lifted to a Vector3.
        /// </summary>
        public Vector3 DetectionPosition
        {
            get { return ParisMath.ToVector3(ParisMath.OffsetExt(CollisionBox, this).Center); }
        }

        public override Vector3 Position 
        { 
            get { return base.Position; } 
            set 
            { 
                base.Position = value;
            }
        }

        #endregion

        #region overrides

        protected override bool GoDirectlyToDeath
        {
            get { return false; }
        }

        public override bool IsVulnerable
        {
            get { return false; }
        }

        public override bool NeedUpdateOnGroupDisappear
        {
            get { return true; }
        }

        public override bool HasDynamicBoxes
        {
            get { return true; }
        }

        /// <summary>
        /// ViewZone is rebuilt from the view distance set in the constructor;
        /// UpdateLaunchDetectionZone stretches the launch area out to its edges.
        /// </summary>
        public override void Init()
        {
            base.Init();
            UpdateViewZone(ViewDistance);
        }

        /// <summary>
        /// Puts the looper back to its spawn behaviour: timers reloaded, attack damage info rebuilt
        /// from RawDamage, idle animation shown, and a fresh wall search choosing the first state.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Rolling writes Position2D directly, so the body's own max speed and acceleration are
            // zeroed to keep it from drifting.
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            attackTimer = InitialDelay;
            attackCounter = 0;
            launchTimer = 0;
            launchDirection = Vector3.Zero;
            attackBoxDmgInfo = new DamageInfo(
                sender: this,
                damage: RawDamage,
                flag: DamageFlag.None);
            attackBoxDmgInfo.DamageID = int.MinValue;
            StopZoneDamage();
            Animator.CurrentAnimation = GetIdleAnimation();
            // With a wall within reach the looper starts in state 0; otherwise Fall lets gravity
            // carry it until it touches one.
            if (FindCollisionToLatchOn())
            {
                fsm.SetState(0);
            }
            else
            {
                fsm.SetState((byte)LooperStates.Fall);                
            }
        }

        /// <summary>
        /// Left empty so the base class never turns on zone damage for this enemy.
        /// </summary>
        protected override void StartZoneDamage() { }

        /// <summary>
        /// A looper whose HP runs out mid-roll is dropped into Fall instead of continuing along the
        /// wall.
        /// </summary>
        protected override void DoHurt(DamageInfo dmg, int effectiveDamage)
        {
            base.DoHurt(dmg, effectiveDamage);
            if (HP <= 0 && fsm.IsInState((byte)LooperStates.Roll))
            {
                fsm.ChangeState((byte)LooperStates.Fall);
            }
        }

        /// <summary>
        /// The four extra handlers are added in the same order as LooperStates lists them.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(StateRoll);
            fsm.AddState(StateFall);
            fsm.AddState(StatePreLaunch);
            fsm.AddState(StateLaunch);
        }

        public override void CreateBody()
        {
            base.CreateBody();
            if (BodyComponent != null)
            {
                // Removes LevelObstacle from the mask so rolling is not stopped by level
                // obstacles; StateFall and StateLaunch set it back, and clinging sets the mask to
                // None.
                BodyComponent.CollideWith &= ~CollisionMask.LevelObstacle;
            }
        }

        /// <summary>
        /// Hits whose ID was already processed are ignored; every other hit is deflected off the
        /// vulnerability box. The result is false in both cases.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if (HitAlreadyProcessed(dmg.DamageID))
            {
                return false;
            }
            DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
            return false;
        }

        #endregion

        #region roll behavior

        /// <summary>
        /// Casts three rays in each of the four LATCH_DIRECTIONS and keeps the nearest hit within
        /// reach. On success currentLatchDir becomes that cardinal direction and the sprite is
        /// rotated; on failure currentLatchDir becomes zero. Reset, Fall and Launch use the return
        /// value to decide whether the looper can cling.
        /// </summary>
        private bool FindCollisionToLatchOn()
        {
            ray.Start = Position2D;
            ray.End = Position2D + LATCH_DIRECTIONS[0];
            // The search limit is half the larger box side plus LATCH_DISTANCE, in pixels, a
            // plain distance. Example: a 16x24 box gives 12 + 32 = 44, and each
            // accepted hit shrinks it so only nearer walls replace the choice.
            float nearestHitDistance = Math.Max(BodyComponent.CollisionRect.Width / 2, BodyComponent.CollisionRect.Height / 2) + LATCH_DISTANCE;            
            foundLatchingPos = false;

            Vector2 overshoot;
            Vector2 alternativeDirection;
            Vector2 getting;
            Vector2 difference;
            foreach (Vector2 direction in LATCH_DIRECTIONS)
            {
                // Each direction gets a straight ray plus two whose perpendicular component is -4
                // and +4, so the skewed vectors are not unit length.
                for (int pixelsOver = -1; pixelsOver <= 1; pixelsOver++)
                {
                    alternativeDirection = direction;
                    if (direction.X != 0)
                    {
                        // For direction (-1, 0) this yields (-1, -4), (-1, 0) and (-1, 4); with a
                        // 44-pixel limit the skewed ray ends lie at (-44, -176) and (-44, 176)
                        // from the looper.
                        alternativeDirection.Y = direction.Y + pixelsOver * 4;
                    }
                    if (direction.Y != 0)
                    {
                        alternativeDirection.X = direction.X + pixelsOver * 4;
                    }
                    getting = Vector2.Zero;
                    overshoot = alternativeDirection * nearestHitDistance;
                    ray.End = Position2D + overshoot;
                    // Only the axes the ray actually moves along are tested, so a straight ray
                    // tests one axis and a skewed ray tests both.
                    ray.TestMask =
                        (overshoot.X != 0 ? DirectionTests.Horizontal : DirectionTests.None)
                        | (overshoot.Y != 0 ? DirectionTests.Vertical : DirectionTests.None);
                    if (Scene2d.Active.CollisionManager.RayCast(ray, out getting))
                    {
                        difference = getting - Position2D;
                        // Strictly less than the current best, so an equally distant hit from a
                        // later ray does not replace an earlier one.
                        if (difference.Length() < nearestHitDistance)
                        {
                            // Multiplying by the absolute cardinal direction keeps only the hit's
                            // offset along that axis; a skewed hit at (-10, 30) for direction (-1,
                            // 0) gives a latch point 10 pixels left at the looper's own Y.
                            initialLatchOnPos.X = Position2D.X + Math.Abs(direction.X) * difference.X;
                            initialLatchOnPos.Y = Position2D.Y + Math.Abs(direction.Y) * difference.Y;
                            currentLatchDir = direction;
                            nearestHitDistance = difference.Length();
                            foundLatchingPos = true;
                        }
                    }
                }
            }
            if (foundLatchingPos)
            {
                UpdateRotation();
            }
            else
            {
                currentLatchDir = Vector2.Zero;
            }
            return foundLatchingPos;
        }

        /// <summary>
        /// Sets the sprite angle from the current travel direction. StateRoll fires and launches
        /// along Rotation minus a quarter turn, so this angle also aims the shots and the leap.
        /// </summary>
        private void UpdateRotation()
        {
            // An angle of 0 would be facing up. Since the sprite for the enemy has to second (largest) frame as facing left,
            // we have to add an additional 180 degrees to orient the sprite correctly.
            Animator.Rotation = ParisMath.Angle(GetCurrentDirection()) + (float) Math.PI;
        }

        // Switch direction when it hits a wall perpendicular to the detection feeler
        private Vector2 GetNextTargetPosition(Vector2 pos, bool switchDirection)
        {
            // Walks tile by tile from pos along the travel direction until a solid tile blocks the
            // way ahead (inside corner), or the tile beside the path toward the wall stops being
            // solid after having been solid (outside corner). Either way it returns the point to
            // roll to and rewrites currentLatchDir for the next leg; with no travel direction, or
            // with no such event before the layer edge, it returns Vector2.Zero.
            Vector2 direction = GetCurrentDirection();
            if (direction.Length() <= 0)
            {
                return Vector2.Zero;
            }
            
            TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
            // Shifts the start half a tile back against travel and half a tile toward the wall.
            // Example: tile size 8, travel (1, 0) and latch (0, 1) give (4, 4) * (-1, 1) = (-4,
            // 4).
            Vector2 correctionVector = collisionLayer.TileSize / 2 * (-direction + currentLatchDir);
            Vector2 tilePos = collisionLayer.ConvertCoordToTile(pos + correctionVector, Vector2.Zero, false);
            // The feeler is the tile one step toward the wall, and it moves in step with tilePos.
            Vector2 feelerTilePos = tilePos + currentLatchDir;
            // Becomes true at the first solid feeler tile, so a wall end is only recognised after
            // wall has been seen alongside the path.
            bool hitNeighborWall = false;
            // Leaving the layer bounds without finding either event falls through to Vector2.Zero.
            while (tilePos.X >= 0 && tilePos.Y >= 0 && tilePos.X < collisionLayer.Width && tilePos.Y < collisionLayer.Height)
            {
                Tile currentTile = collisionLayer.TileMap[(int)tilePos.Y][(int)tilePos.X];
                if (currentTile.CollidableWithTile(PlayfieldMask.Player))
                {
                    // We hit a wall perpendicular to our sense direction
                    Vector2 newPos = pos * new Vector2(Math.Abs(direction.Y), Math.Abs(direction.X));
                    Vector2 perpendicularVector = new Vector2(Math.Abs(direction.X), Math.Abs(direction.Y));
                    // The result keeps pos on the axis across travel and takes the along-travel
                    // coordinate from the free tile just before the blocking one, then backs off a
                    // further half tile.
                    newPos += collisionLayer.ConvertTileToCoord(tilePos - direction, Vector2.Zero, false) * perpendicularVector;
                    newPos -= direction * (collisionLayer.TileSize / 2);
                    // UpdateRotation runs before currentLatchDir changes, so the sprite faces
                    // along the leg that ends at newPos.
                    if (switchDirection)
                    {
                        UpdateRotation();
                    }
                    // Inside corner: the blocking wall becomes the one clung to. Travelling (1, 0)
                    // on latch (0, 1) switches to latch (1, 0), and facing right
                    // GetCurrentDirection then gives (0, -1).
                    currentLatchDir = direction;
                    return newPos;
                }
                else if (feelerTilePos.X >= 0 && feelerTilePos.Y >= 0 && feelerTilePos.X < collisionLayer.Width && feelerTilePos.Y < collisionLayer.Height)
                {
                    Tile feelerTile = collisionLayer.TileMap[(int)feelerTilePos.Y][(int)feelerTilePos.X];
                    if (!hitNeighborWall)
                    {
                        // Set only once; later steps use the else branch to look for the wall
                        // ending.
                        hitNeighborWall = feelerTile.CollidableWithTile(PlayfieldMask.Player);
                    }
                    else if (!feelerTile.CollidableWithTile(PlayfieldMask.Player))
                    {
                        // Tried to go off a wall that's neighbor to a level one wall
                        Vector2 newPos = pos * new Vector2(Math.Abs(direction.Y), Math.Abs(direction.X));
                        Vector2 perpendicularVector = new Vector2(Math.Abs(direction.X), Math.Abs(direction.Y));
                        // Here the along-travel coordinate comes from the first tile past the wall
                        // end and moves half a tile forward, so the looper goes round the edge.
                        newPos += collisionLayer.ConvertTileToCoord(tilePos, Vector2.Zero, false) * perpendicularVector;
                        newPos += direction * (collisionLayer.TileSize / 2);
                        if (switchDirection)
                        {
                            UpdateRotation();
                        }
                        // Outside corner: the wall now lies behind the direction just travelled.
                        // Travelling (1, 0) on latch (0, 1) becomes latch (-1, 0), and facing
                        // right the next direction is (0, 1), down the far side.
                        currentLatchDir = -direction;
                        return newPos;
                    }
                }

                tilePos += direction;
                feelerTilePos += direction;
            }

            return Vector2.Zero;
        }

        /// <summary>
        /// Returns the first axis across the current latch direction that has a solid tile at one
        /// of the eight edge offsets around the box, as (±1, 0) or (0, ±1), or zero when none does.
        /// Offsets are visited with X outermost, from -1 to 1. Here only RenderDebug calls it.
        /// </summary>
        private Vector2 GetWallAttachDirection()
        {
            for (int xOffset = -1; xOffset <= 1; xOffset++)
            {
                for (int yOffset = -1; yOffset <= 1; yOffset++)
                {
                    if (xOffset != 0 || yOffset != 0)
                    {
                        Vector2 offsetDirection = new Vector2(xOffset, yOffset);
                        if (CheckTileCollision(Position2D, GetEdgeOffset(offsetDirection)))
                        {                            
                            if (currentLatchDir.X == 0 && xOffset != 0)
                            {
                                return new Vector2(xOffset, 0);
                            }
                            else if (currentLatchDir.Y == 0 && yOffset != 0)
                            {
                                return new Vector2(0, yOffset);
                            }
                        }
                    }
                }
            }

            return Vector2.Zero;
        }

        /// <summary>
        /// Samples the collision layer every 8 pixels over the box grown by 7 on each side and
        /// reports whether any sample is solid. Example: a 16 by 16 box spans -15 to 15, sampled at
        /// -15, -7, 1 and 9 on each axis, 16 points in all. Roll falls when this is false.
        /// </summary>
        private bool CheckAnyTileCollision()
        {
            Vector2 upperLeftCorner = GetEdgeOffset(new Vector2(-1, -1));
            Vector2 lowerRightCorner = GetEdgeOffset(new Vector2(1, 1));
            Vector2 checkPos = upperLeftCorner;
            for (checkPos.X = upperLeftCorner.X; checkPos.X <= lowerRightCorner.X; checkPos.X += 8)
            {
                for (checkPos.Y = upperLeftCorner.Y; checkPos.Y <= lowerRightCorner.Y; checkPos.Y += 8)
                {
                    if (CheckTileCollision(Position2D, checkPos))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Half the box size plus 7 on each axis, signed by direction; a zero component stays 0.
        /// Example: a 16 by 24 box and (1, -1) give (15, -19).
        /// </summary>
        private Vector2 GetEdgeOffset(Vector2 direction)
        {
            Vector2 offset = new Vector2(Math.Sign(direction.X) * (CollisionBox.Width / 2 + 7),
                Math.Sign(direction.Y) * (CollisionBox.Height / 2 + 7));
            return offset;
        }

        /// <summary>
        /// Tiles outside the layer count as empty, so a looper at the map edge sees no wall there.
        /// </summary>
        private bool CheckTileCollision(Vector2 pos, Vector2 offset)
        {
            TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
            Vector2 tilePos = collisionLayer.ConvertCoordToTile(pos + offset, Vector2.Zero, false);
            if (tilePos.X >= 0 && tilePos.Y >= 0 && tilePos.X < collisionLayer.Width && tilePos.Y < collisionLayer.Height)
            {
                Tile currentTile = collisionLayer.TileMap[(int)tilePos.Y][(int)tilePos.X];
                return currentTile.CollidableWithTile(PlayfieldMask.Player);
            }
            return false;
        }

        /// <summary>
        /// A quarter turn of currentLatchDir whose sense follows IsFacingRight. Example: latch (0,
        /// 1) gives (1, 0) facing right and (-1, 0) facing left; a zero latch gives zero, which
        /// GetNextTargetPosition treats as no target.
        /// </summary>
        private Vector2 GetCurrentDirection()
        {
            // Because we flip horizontally when going clockwise, we need to inverse direction's X
            Vector2 direction = IsFacingRight
                ? new Vector2(currentLatchDir.Y, -currentLatchDir.X)
                : new Vector2(-currentLatchDir.Y, currentLatchDir.X);
            
            return direction;
        }

        #endregion        

        #region launch

        /// <summary>
        /// Builds launchDetectionZone from the body box, inflated by 8 on each side, and the
        /// ViewZone edge on the facing side, passing the looper's other coordinate to
        /// ParisMath.Union. X is checked before Y, so any nonzero X selects a horizontal zone; a
        /// zero vector gives Rectangle.Empty.
        /// </summary>
        private void UpdateLaunchDetectionZone(Vector3 direction)
        {
            Rectangle attachedAreaRect = ParisMath.OffsetExt(BodyComponent.CollisionRect, Position);
            attachedAreaRect.Inflate(8, 8);
            if (direction.X < 0)
            {
                launchDetectionZone = ParisMath.Union(attachedAreaRect, ViewZone.Left, Position.Y);
            }
            else if (direction.X > 0)
            {
                launchDetectionZone = ParisMath.Union(attachedAreaRect, ViewZone.Right, Position.Y);
            }
            else if (direction.Y < 0)
            {
                launchDetectionZone = ParisMath.Union(attachedAreaRect, Position.X, ViewZone.Top);
            }
            else if (direction.Y > 0)
            {
                launchDetectionZone = ParisMath.Union(attachedAreaRect, Position.X, ViewZone.Bottom);
            }
            else
            {
                launchDetectionZone = Rectangle.Empty;
            }
        }

        #endregion

        #region wander behavior

        private void GetDebugPath() { }

        #endregion

        #region rendering
        
        /// <summary>
        /// Draws only after a successful wall search: the latch ray in purple, the latch direction
        /// in red, the attach feeler in yellow, the tile probes while rolling, and the launch zone.
        /// </summary>
        public override void RenderDebug()
        {
            base.RenderDebug();
            Renderer renderer = Renderer.Singleton;
            if (foundLatchingPos)
            {
                // Feeler that connected to the wall
                renderer.DrawLine(Position2D, initialLatchOnPos, Color.Purple);
                // Feeler to show current direction on wall
                renderer.DrawLine(Position2D, Position2D + currentLatchDir * 8, Color.Red);
                // Feeler for wall attachment in air
                renderer.DrawLine(Position2D, Position2D - GetWallAttachDirection() * 8, Color.Yellow);
                // Check positions in surrounding area
                TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
                if (fsm.IsInState((byte)LooperStates.Roll))
                {
                    for (int xOffset = -1; xOffset <= 1; xOffset++)
                    {
                        for (int yOffset = -1; yOffset <= 1; yOffset++)
                        {
                            if (xOffset != 0 || yOffset != 0)
                            {
                                Vector2 offset = GetEdgeOffset(new Vector2(xOffset, yOffset));
                                Vector2 tilePos = collisionLayer.ConvertTileToCoord(collisionLayer.ConvertCoordToTile(Position2D + offset, Vector2.Zero, false), Vector2.Zero, false);
                                // Each probe snaps to its tile's coordinate and is drawn as a
                                // fixed 8 by 8 square, red when solid and dark blue otherwise.
                                renderer.DrawRectangle(new Rectangle((int)tilePos.X, (int)tilePos.Y, 8, 8), CheckTileCollision(Position2D, offset) ? Color.Red : Color.DarkBlue);
                            }
                        }
                    }
                }

                if (!ContextManager.Singleton.EditorMode && LaunchEnabled)
                {
                    renderer.DrawRectangle(launchDetectionZone, Color.Yellow);
                }
            }
        }

        /// <summary>
        /// Appends the latch direction and target as four floats after the base fields; ReadPacket
        /// must read them back in this order.
        /// </summary>
        public override void WritePacket(BinaryWriter packetWriter)
        {
            base.WritePacket(packetWriter);
            packetWriter.Write(currentLatchDir.X);
            packetWriter.Write(currentLatchDir.Y);
            packetWriter.Write(target.X);
            packetWriter.Write(target.Y);
        }

        /// <summary>
        /// If the base data fails to read, the looper's own fields are left untouched and false is
        /// returned.
        /// </summary>
        public override bool ReadPacket(BinaryReader packetReader)
        {
            if (!base.ReadPacket(packetReader))
            {
                return false;
            }
            currentLatchDir = new Vector2(packetReader.ReadSingle(), packetReader.ReadSingle());
            target = new Vector2(packetReader.ReadSingle(), packetReader.ReadSingle());
            return true;
        }

        /// <summary>
        /// The editor shows the debug overlay only for the selected looper.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                RenderDebug();
            }
        }
        #endregion

        #region utility

        /// <summary>
        /// Shot-flagged damage carrying RawDamage, built fresh for each projectile StateRoll
        /// spawns.
        /// </summary>
        public override DamageInfo GetShootDmg()
        {
            return new DamageInfo(
                sender: this,
                damage: RawDamage,
                flag: DamageFlag.Shot
                );
        }

        /// <summary>
        /// Every appearance idles on animation 0.
        /// </summary>
        private int GetIdleAnimation()
        {
            switch (Appearance)
            {
                case LooperAppearances.Basic:
                    return 0;
                case LooperAppearances.Jumper:
                    return 0;
                case LooperAppearances.Shooter:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns -1 when the appearance has no such animation; callers test for a negative value
        /// and skip both the animation and any wait on it.
        /// </summary>
        private int GetPreJumpAnimation()
        {
            switch (Appearance)
            {
                case LooperAppearances.Jumper:
                    return 1;
                default:
                    return -1;
            }
        }

        private int GetJumpAnimation()
        {
            switch (Appearance)
            {
                case LooperAppearances.Jumper:
                    return 2;
                default:
                    return -1;
            }
        }

        private int GetLandAnimation()
        {
            switch (Appearance)
            {
                case LooperAppearances.Jumper:
                    return 3;
                default:
                    return -1;
            }
        }

        private int GetPreAttackAnimation()
        {
            switch (Appearance)
            {
                case LooperAppearances.Shooter:
                    return 1;
                default:
                    return -1;
            }
        }

        private int GetAttackAnimation()
        {
            switch (Appearance)
            {
                case LooperAppearances.Shooter:
                    return 2;
                default:
                    return -1;
            }
        }

        #endregion

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.ENTRY:
                    break;
                case FSM.StateStep.STEP:
                    if (HP <= 0)
                    {
                        GoToDeadState();
                    }
                    // A one-shot animation such as landing is swapped back to idle once it
                    // finishes.
                    if (Animator.Finished && Animator.CurrentAnimation != GetIdleAnimation())
                    {
                        Animator.CurrentAnimation = GetIdleAnimation();
                    }
                    // Rolling only starts once the idle animation is showing again, so a landing
                    // animation plays out first.
                    if (UpdateTarget() && Animator.CurrentAnimation == GetIdleAnimation())
                    {
                        fsm.ChangeState((byte)LooperStates.Roll);
                    }
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }

        /// <summary>
        /// Each step moves along the wall, runs the shot timer, tries a launch, then checks that a
        /// wall is still near.
        /// </summary>
        public void StateRoll(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTRY:
                    // The flip follows FaceRightOnStart, which fixes the sense GetCurrentDirection
                    // turns in; the first target is fetched with the sprite rotation updated.
                    Animator.HorizontalFlipped = !FaceRightOnStart;
                    target = GetNextTargetPosition(Position2D, true);
                    break;
                case FSM.StateStep.STEP:
                    // Distance budget for this frame, spent across as many targets as it reaches.
                    // Example: MaxSpeed 50 and deltaTime 0.016 give 0.8 pixels; a target 0.3 away
                    // uses 0.3, a new target is fetched, and the remaining 0.5 goes toward it.
                    float d = MaxSpeed * (float)deltaTime;
                    while (d > 0f)
                    {
                        bool targetReached = false;
                        Vector2 distToGo = target - Position2D;
                        float lenToGo = distToGo.Length();
                        float maxLen = d;
                        if (maxLen >= lenToGo)
                        {
                            maxLen = lenToGo;
                            targetReached = true;
                        }
                        Vector2 normDist = distToGo != Vector2.Zero
                            ? Vector2.Normalize(distToGo)
                            : Vector2.Zero;
                        Position2D += normDist * maxLen;
                        // When the target equals the current position the whole budget is dropped,
                        // which ends the loop even if no further target moves the looper.
                        d -= distToGo != Vector2.Zero ? maxLen : d;
                        if (targetReached)
                        {
                            target = GetNextTargetPosition(Position2D, true);
                        }
                    }

                    attackTimer -= deltaTime;
                    // AttackCount 0 turns shooting off entirely.
                    if (AttackCount > 0 && attackTimer <= 0)
                    {
                        // With a pre-attack animation, the first ready step only starts it and the
                        // shot waits for it to finish; appearances without one fire at once.
                        if (Animator.CurrentAnimation != GetPreAttackAnimation() && GetPreAttackAnimation() >= 0)
                        {
                            Animator.CurrentAnimation = GetPreAttackAnimation();
                        }
                        else if (Animator.Finished || GetPreAttackAnimation() < 0)
                        {
                            
                            // Shots leave along the sprite rotation minus a quarter turn, starting
                            // 12 units out, at the sniper projectile speed.
                            Vector2 shootDirection = ParisMath.Vector2FromAngle(Animator.Rotation - (float)Math.PI / 2);
                            if (shootDirection != Vector2.Zero)
                            {                                
                                Projectile bullet = Projectile.Spawn(
                                    this,
                                    Position + ParisMath.ToVector3(shootDirection) * 12,
                                    ParisMath.ToVector3(shootDirection) * BulletData.GetInfo(ProjectileSettingType.Sniper).Speed,
                                    GetShootDmg(),
                                    ProjectileSettingType.Sniper);

                                AudioManager.Singleton.PlaySound(288);

                                // Example: AttackCount 3, AttackCooldown 0.15 and AttackDelay 1
                                // fire three shots 0.15 seconds apart, then pause 1 second before
                                // the next burst.
                                attackTimer = AttackCooldown;
                                attackCounter++;
                                if (attackCounter >= AttackCount)
                                {
                                    attackCounter = 0;
                                    attackTimer = AttackDelay;
                                }
                                if (GetAttackAnimation() >= 0)
                                {
                                    Animator.CurrentAnimation = GetAttackAnimation();
                                }
                            }
                        }                                                
                    }

                    launchTimer -= deltaTime;
                    if (LaunchEnabled && launchTimer <= 0)
                    {
                        // Same facing as the shots, so the looper only launches toward a player in
                        // front of it.
                        Vector3 shootDirection = ParisMath.Vector3FromAngle(Animator.Rotation - (float) Math.PI / 2);
                        UpdateLaunchDetectionZone(shootDirection);
                        if (UpdateTarget())
                        {
                            Player player = GetTargetPlayer();
                            // The zone is refreshed on each try; a player body overlapping it
                            // rearms launchTimer and starts PreLaunch.
                            if (launchDetectionZone.Intersects(player.BodyComponent.GetCollisionAtWorldPos()))
                            {
                                launchTimer = LaunchCooldown;
                                launchDirection = shootDirection;
                                fsm.ChangeState((byte)LooperStates.PreLaunch);
                                // Leaves the switch, so this frame skips the fall check and the
                                // idle-animation reset.
                                break;
                            }
                        }
                    }

                    // With no solid tile around the grown box the wall is gone and the looper
                    // drops. This runs after the attack code, so a finished pre-attack animation
                    // is used for the shot before the idle reset could replace it.
                    if (!CheckAnyTileCollision())
                    {
                        fsm.ChangeState((byte)LooperStates.Fall);
                    }
                    else if (Animator.CurrentAnimation != GetIdleAnimation() && Animator.Finished)
                    {
                        Animator.CurrentAnimation = GetIdleAnimation();
                    }
                    break;
            }
        }

        public override void StateFall(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTRY:
                    // Movement passes to the body: speed cleared, gravity limits applied, and
                    // collision with level tiles and obstacles restored so the fall can stop on
                    // something.
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
                    BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                    BodyComponent.FallThru = false;
                    BodyComponent.CollideWithTiles = PlayfieldMask.Level;
                    BodyComponent.CollideWith = CollisionMask.LevelObstacle;
                    BodyComponent.Displacement.Enabled = true;
                    if (GetJumpAnimation() >= 0)
                    {
                        Animator.CurrentAnimation = GetJumpAnimation();
                    }
                    break;
                case FSM.StateStep.STEP:
                    // Clinging needs both a playfield contact this step and a wall within ray
                    // reach; a contact without one keeps the looper falling.
                    if (BodyComponent.PlayfieldCollision.Length() > 0 && FindCollisionToLatchOn())
                    {
                        // Object collision goes off and the body limits are zeroed so rolling can
                        // place the looper by hand again.
                        BodyComponent.CollideWith = CollisionMask.None;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        BodyComponent.Displacement.Acceleration = Vector3.Zero;
                        if (GetLandAnimation() >= 0)
                        {
                            Animator.CurrentAnimation = GetLandAnimation();
                        }
                        AudioManager.Singleton.PlaySound(268);
                        // Back to state 0, as Reset does after a successful wall search.
                        fsm.SetState(0);
                    }
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }

        public void StatePreLaunch(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTRY:
                    if (GetPreJumpAnimation() >= 0)
                    {
                        Animator.CurrentAnimation = GetPreJumpAnimation();
                    }
                    break;
                case FSM.StateStep.STEP:
                    // Appearances without a pre-jump animation launch on the first step.
                    if (GetPreJumpAnimation() < 0 || Animator.Finished)
                    {
                        fsm.ChangeState((byte)LooperStates.Launch);
                    }
                    break;
            }
        }

        public void StateLaunch(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTRY:
                    AudioManager.Singleton.PlaySound(267);
                    BodyComponent.FallThru = false;
                    BodyComponent.CollideWithTiles = PlayfieldMask.Level;
                    BodyComponent.CollideWith = CollisionMask.LevelObstacle;
                    BodyComponent.Displacement.Enabled = true;
                    // Speed starts at its cap with no acceleration, so the leap is a straight
                    // line. Example: LaunchSpeed 200 and direction (0, -1, 0) give a constant (0,
                    // -200, 0).
                    BodyComponent.Displacement.MaxSpeed = LaunchSpeed * launchDirection;
                    BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    if (GetJumpAnimation() >= 0)
                    {
                        Animator.CurrentAnimation = GetJumpAnimation();
                    }
                    break;
                case FSM.StateStep.STEP:
                    // The first playfield contact ends the leap: the looper clings if a wall is
                    // within reach and falls otherwise.
                    if (BodyComponent.PlayfieldCollision.Length() > 0)
                    {
                        if (FindCollisionToLatchOn())
                        {
                            BodyComponent.CollideWith = CollisionMask.None;
                            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                            BodyComponent.Displacement.Acceleration = Vector3.Zero;
                            if (GetLandAnimation() >= 0)
                            {
                                Animator.CurrentAnimation = GetLandAnimation();
                            }
                            AudioManager.Singleton.PlaySound(268);
                            fsm.SetState(0);
                        }
                        else
                        {
                            fsm.SetState((byte)LooperStates.Fall);
                        }
                    }
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.ENTRY:
                    BodyComponent.Enabled = false;
                    attackBoxDmgInfo = null;
                    break;
                case FSM.StateStep.STEP:
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }

    }
}
