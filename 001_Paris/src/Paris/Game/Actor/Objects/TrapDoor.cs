/*
 * A floor trap with a two-state FSM, Open and Close, that sets the collision tiles inside
 * CollisionZone to id 0 while open and to id 9 while closed. While it is closed and its animation
 * has finished, a living player whose feet touch DetectionZone while not moving up starts a timer;
 * after DetectionDelay the door opens, and OpenDuration after its open animation ends it closes
 * again. mTimer travels in network packets, and in a started network session only the host sends
 * updates, and only near a player.
 */
using System.ComponentModel;
using System.IO;

using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.System.Networking;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects;

internal class TrapDoor : Actor2d
{
    /// <summary>
    /// Same value as the frame threshold StateOpen checks before clearing tiles.
    /// </summary>
    private const int OPEN_FRAME = 2;

    /// <summary>
    /// Same value as the frame threshold in StateClose and the frame set by Reset and Init.
    /// </summary>
    private const int CLOSE_FRAME = 3;

    private enum TrapDoorState
    {
        Open,
        Close
    }

    /// <summary>
    /// Shared by both states: in Open it is the time held open; in Close, 0 means no player
    /// detected yet and any positive value is the time since detection.
    /// </summary>
    protected float mTimer;

    /// <summary>
    /// Makes the collision tiles change once per state entry, not every frame past the threshold.
    /// </summary>
    protected bool mHasUpdatedTiles;

    [Category("Class"), Description("Time before the trap door open.")]
    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
    public virtual float DetectionDelay { get; set; }

    [Category("Class"), Description("Duration which the trap stay open.")]
    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
    public virtual float OpenDuration { get; set; }

    [Category("Class"), Description("Collision zone to modify.")]
    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
    public virtual Rectangle CollisionZone { get; set; }

    [Category("Class"), Description("Detection with which to check for player presence.")]
    [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
    public virtual Rectangle DetectionZone { get; set; }

    public override bool ShouldUpdateNetwork
    {
        get
        {
            // In a started session a non-host always returns false; the host returns true on
            // frames where the FSM changed or FramesCounter is a multiple of 30, provided a player
            // is within reach 1 of the door's sector.
            if (NetworkManagerBase.Singleton.CurrentNetState == NetworkSessionState.Started)
            {
                PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                if (this.fsm.HasChanged || NetworkManagerBase.Singleton.FramesCounter % 30 == 0)
                {
                    if (playerSpawner.IsObjectInPlayerReach(this.sectorPos))
                    {
                        return NetworkManagerBase.Singleton.IsHost;
                    }
                }
                return false;
            }
            return base.ShouldUpdateNetwork;
        }
    }

    public TrapDoor()
    {
        DetectionDelay = 1f;
        OpenDuration = 2f;
    }

    protected override void AddStates()
    {
        base.AddStates();
        fsm.AddState(new FSM.State(StateOpen));
        fsm.AddState(new FSM.State(StateClose));
    }
        
    public override void Reset()
    {
        base.Reset();
        // State 1 is Close, as in TrapDoorState, so every reset starts the door shut.
        fsm.SetState(1);
        Animator.CurrentFrameID = 3;
    }

    public override void Init()
    {
        base.Init();
        Animator.CurrentFrameID = 3;
    }

    public override GameObjectGroup.GroupType GetGroupType()
    {
        return GameObjectGroup.GroupType.Logic;
    }

    public override void RenderEditor()
    {
        base.RenderEditor();
        if (base.Selected)
        {
            Renderer singleton = Renderer.Singleton;
            // The tile-snapped collision area is filled faintly and the detection area outlined,
            // both placed relative to Position.
            Rectangle rect = ParisMath.OffsetExt(TileLayer.SnapRectToTile(Position, CollisionZone), Position);
            singleton.DrawBox(rect, new Color(Color.PaleVioletRed, 0.1f));
            rect = ParisMath.OffsetExt(DetectionZone, Position);
            singleton.DrawRectangle(rect, Color.Peru);
        }
    }

    public override void WritePacket(BinaryWriter writer)
    {
        base.WritePacket(writer);
        writer.Write(mTimer);
    }

    public override bool ReadPacket(BinaryReader rdr)
    {
        // Read order mirrors WritePacket: base data first, then the timer.
        bool result = base.ReadPacket(rdr);
        mTimer = rdr.ReadSingle();
        return result;
    }

    public void StateOpen(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
            case FSM.StateStep.Enter:
                Animator.CurrentAnimation = 1;
                mTimer = 0f;
                mHasUpdatedTiles = false;
                break;
            case FSM.StateStep.Update:
                // Tiles are cleared once the animation reaches frame 2, not at state entry; the
                // countdown starts only after the open animation finishes, so the door stays open
                // for its animation plus OpenDuration.
                if (Animator.CurrentFrameID >= 2 && !mHasUpdatedTiles)
                {
                    mHasUpdatedTiles = true;
                    Scene2d.Active.Playfield.CollisionLayer.SetTilesId(ParisMath.OffsetExt(CollisionZone, this), 0);
                }
                if (Animator.Finished)
                {
                    mTimer += deltaTime;
                    if (mTimer > OpenDuration)
                    {
                        fsm.ChangeState(1);
                    }
                }
                break;
        }
    }

    public void StateClose(FSM.StateStep stateStep, float deltaTime)
    {
        switch (stateStep)
        {
            case FSM.StateStep.Enter:
                mHasUpdatedTiles = false;
                mTimer = 0f;
                Animator.CurrentAnimation = 0;
                if (ContextManager.Singleton.EditorMode)
                {
                    // In the editor the close animation jumps to its last frame, so the door is
                    // shown shut.
                    Animator.CurrentFrameID = Animator.CurrentAnimationFrameCount - 1;
                }
                break;
            case FSM.StateStep.Update:
                // Tiles are set to id 9 once the close animation reaches frame 3.
                if (Animator.CurrentFrameID >= 3 && !mHasUpdatedTiles)
                {
                    mHasUpdatedTiles = true;
                    Scene2d.Active.Playfield.CollisionLayer.SetTilesId(ParisMath.OffsetExt(CollisionZone, this), 9);
                }
                if (Animator.Finished)
                {
                    Rectangle rectangle = ParisMath.OffsetExt(DetectionZone, Position);
                    // Detection runs only while the timer is 0. A match sets a tiny positive
                    // value, so later frames count it as started, and the count goes on even if
                    // the player leaves. With the default DetectionDelay of 1, the door opens on
                    // the first frame after about one second of accumulated time.
                    if (mTimer == 0f)
                    {
                        PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                        foreach (Player player in playerSpawner.Players)
                        {
                            if (player.IsAlive && player.BodyComponent.Displacement.Speed.Y >= 0f && rectangle.Intersects(player.FeetBox))
                            {
                                mTimer = 1E-05f;
                                break;
                            }
                        }
                    }
                    if (mTimer > 0f)
                    {
                        mTimer += deltaTime;
                    }
                    if (mTimer > DetectionDelay)
                    {
                        fsm.ChangeState(0);
                    }
                }
                break;
        }
    }
}
