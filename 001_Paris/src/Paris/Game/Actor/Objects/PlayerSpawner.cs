/*
 * Spawns and tracks the player actors of the active scene and moves them between rooms. Init fills
 * object and effect pools when not in editor mode, or loads preview animations in the editor, and
 * registers itself as Scene2d.Active.PlayerSpawner. Reset clears the Players list and runs a first
 * SpawnPlayers pass. Each Tick then runs, in order, the editor join check, a mid-game SpawnPlayers
 * pass that creates a Player for each PlayerManager entry with no spawned match, the pending door
 * teleport, the pending wipe cancel and the EnemyManager tick. TeleportTo only sets the request
 * flags and lastDoor/lastSpawnDirection, which HandleDoorTeleport and HandleWipeCancel consume.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Microsoft.Xna.Framework;
using NLog;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Messaging;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Networking;
using Paris.Game.Actor.Objects;
using Paris.System.Input;

namespace Paris.Game.Actor.Objects
{
    public class PlayerSpawner : AnimatedGameObject
    {
        /// <summary>
        /// Loaded into Animator only in editor mode, so the spawn point previews the player sprite.
        /// </summary>
        public const string PLAYER_ANIMATION_PROJECT = "2d\\Animations\\GameObjects\\Player\\jupiter\\Jupiter";
        /// <summary>
        /// Animation set of anchorPreviewAnimator, which Render draws translucently in the editor
        /// when PlayIntroAnimation is set.
        /// </summary>
        public const string ANCHOR_ANIMATION_PROJECT = "2d\\Animations\\GameObjects\\IntroOutro_Levels\\Introoutro_levels";

        private static Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backing field for FaceRightOnStart; the setter keeps Animator.HorizontalFlipped equal to
        /// its inverse.
        /// </summary>
        private bool aimRight = true;
        /// <summary>
        /// Travel direction TeleportTo stored on a door match; HandleDoorTeleport passes it to
        /// Player.EnterRoom and wipes in from its opposite.
        /// </summary>
        private PathDirections lastSpawnDirection;
        /// <summary>
        /// Door whose EntryPosition players are moved to; set only together with
        /// doorTeleportRequested, and both are cleared by Reset.
        /// </summary>
        private Door lastDoor;
        /// <summary>
        /// Set by TeleportTo and cleared by HandleDoorTeleport once at least one player exists;
        /// SpawnPlayers also reads it to leave a new local player's camera fade alone.
        /// </summary>
        private bool doorTeleportRequested;
        /// <summary>
        /// Set by TeleportTo when no door matched; HandleWipeCancel clears it on its next run
        /// whatever the player count.
        /// </summary>
        private bool wipeCancelRequested;

        /// <summary>
        /// Countdown in seconds between RequestSaveData packets while a network player's save is
        /// not yet loaded; set back to 1 after each request.
        /// </summary>
        private float requestSaveDelay = 1f;

        private AnimatedObject2d anchorPreviewAnimator = new AnimatedObject2d();

        public PlayerSpawner()
        {
            Players = new List<Player>();
        }

        public override GameRenderPriority.GamePriority GamePriority => GameRenderPriority.GamePriority.PLAYER;

        /// <summary>
        /// Spawned Player actors. Entries are added only by SpawnPlayers, entries that report
        /// Disposed are pruned at the end of each SpawnPlayers pass, and Reset and Uninit clear the
        /// list.
        /// </summary>
        public List<Player> Players { get; set; }
        public float SwitchWarningTimer { get; set; }
        #region Properties

        /// <summary>
        /// Moved to the next color by each SwitchActivate message in ProcessMessage and put back to
        /// Red by Reset.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance"), Description("Currently active switch color of this room.")]
        public RedBlueSwitch.SwitchColor SwitchColor { get; set; }

        /// <summary>
        /// Get or set the start face orientation of this actor
        /// </summary>
        /// <value>
        ///     <c>true</c> if [face right]; otherwise, <c>false</c>.
        /// </value>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Start facing direction"), Category("Instance")]
        public override bool FaceRightOnStart
        {
            get => aimRight;
            set
            {
                aimRight = value;
                // Facing right means no flip, facing left means flipped.
                Animator.HorizontalFlipped = !aimRight;
            }
        }

        /// <summary>
        /// Copied onto every spawned Player in SpawnPlayers; in the editor it also turns on the
        /// anchor preview in Render.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance"), Description("Play intro")]
        public bool PlayIntroAnimation { get; set; }

        #endregion

        #region Methods


        #region Internal Methods
        /// <summary>
        /// Called when [init].
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Pools are filled only at play time, so that later spawns can draw from them; the
            // editor path skips them and only sets up the preview animators.
            if (!ContextManager.Singleton.EditorMode)
            {
                // The "Jupiter" pool is the template SpawnPlayers takes each Player from.
                GameObjectPoolManager.Singleton.AddPool("Jupiter", 4);
                // Fx
                GameFX.AllocateFX(GameFX.Types.Explosion, 10);
                GameFX.AllocateFX(GameFX.Types.Dust, 10);
                GameFX.AllocateFX(GameFX.Types.HelmetDebris, 4);
                GameFX.AllocateFX(GameFX.Types.LockDebris, 4);
                GameFX.AllocateFX(GameFX.Types.HitInvincibility, 4);
                GameFX.AllocateFX(GameFX.Types.HitSolid, 4);
                GameFX.AllocateFX(GameFX.Types.Sparkling, 10);
                GameFX.AllocateFX(GameFX.Types.PickupSparkling, 10);
                GameFX.AllocateFX(GameFX.Types.ShieldBreak, 10);
                GameObjectPoolManager.Singleton.AddPool("GameCamera\\GameCamera", 1);
                GameObjectPoolManager.Singleton.AddPool("Pickup\\Pickup", 32);
                GameObjectPoolManager.Singleton.AddPool("Pickup\\BouncingPickup", 32);
                GameObjectPoolManager.Singleton.AddPool("Hooks\\Hook", 16);
                // Bullet pools are keyed by the template names from BulletData, five for each
                // player projectile kind, double-size variants included.
                GameObjectPoolManager.Singleton.AddPool(
                    Game.Data.BulletData.GetInfo(Game.Data.ProjectileSettingType.Player).Template, 5);
                GameObjectPoolManager.Singleton.AddPool(
                    Game.Data.BulletData.GetInfo(Game.Data.ProjectileSettingType.PlayerDoubleSize).Template, 5);
                GameObjectPoolManager.Singleton.AddPool(
                    Game.Data.BulletData.GetInfo(Game.Data.ProjectileSettingType.PlayerSecondary).Template, 5);
                GameObjectPoolManager.Singleton.AddPool(
                    Game.Data.BulletData.GetInfo(
                        Game.Data.ProjectileSettingType.PlayerSecondaryDoubleSize).Template, 5);
                GameObjectPoolManager.Singleton.AddPool(
                    Game.Data.BulletData.GetInfo(Game.Data.ProjectileSettingType.PlayerCharge).Template, 5);
                GameObjectPoolManager.Singleton.AddPool(
                    Game.Data.BulletData.GetInfo(
                        Game.Data.ProjectileSettingType.PlayerChargeDoubleSize).Template, 5);
                GameObjectPoolManager.Singleton.AddPool("FX\\ParticleHelmetBubbleFX", 10);
                GameObjectPoolManager.Singleton.AddPool("FX\\ParticlePoisonBubbleFX", 4);
                GameObjectPoolManager.Singleton.AddPool("FX\\WeaponDisabledFX", 5);
                GameObjectPoolManager.Singleton.AddPool(Barrier.POP_EFFECT_TEMPLATES[1], 2);
                GameObjectPoolManager.Singleton.AddPool("FX\\SplashFX", 2);
                GameObjectPoolManager.Singleton.AddPool("Objects\\Mine", 4);
                GameObjectPoolManager.Singleton.AddPool("Objects\\EMP", 4);
                GameObjectPoolManager.Singleton.AddPool("Objects\\Pet", 2);
                GameObjectPoolManager.Singleton.AddPool("Objects\\SpinningBuddy", 3);
                GameObjectPoolManager.Singleton.AddPool("Triggers\\Door", 1);
                // In play the spawner itself stays hidden; only the players it spawns are drawn.
                Animator.Visible = false;
            }
            else
            {
                // In the editor the spawner shows the first player animation as a placement
                // preview.
                Animator.AnimationSetPath = PLAYER_ANIMATION_PROJECT;
                Animator.Init();
                Animator.CurrentAnimation = 0;

                anchorPreviewAnimator.AnimationSetPath = ANCHOR_ANIMATION_PROJECT;
                anchorPreviewAnimator.Init();
                anchorPreviewAnimator.CurrentAnimation = 3;
            }

            // Registered in both modes, so other objects such as TrapDoor can find the spawner
            // through Scene2d.Active.
            Scene2d.Active.PlayerSpawner = this;
        }

        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();
            // ProcessMessage below reacts to SwitchActivate.
            LinkMessage((int)MessageType.SwitchActivate);
            LinkMessage((int)MessageType.TriggerSpawnPlayer);
        }

        /// <summary>
        /// Reset this instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Read before spawning; when the scene's UserdataContext is not a Room, the
            // EnemyManager is reset at the end.
            Room r = Scene2d.Active.UserdataContext as Room;

            if (!ContextManager.Singleton.EditorMode)
            {
                Animator.Visible = false;
                // Non-pooled cameras placed in the scene are switched off and told not to start
                // active; local players get pooled cameras from GetCamera instead.
                foreach (GameObjectLayer.GameObjectData gameObj in Scene2d.Active.GameObject2dList)
                {
                    if (gameObj.gameObject is GameCamera2d && !gameObj.poolObject)
                    {
                        gameObj.gameObject.Active = false;
                        gameObj.gameObject.StartActive = false;
                    }
                }
                // Spawns the Starfield template at the origin on every play-mode reset.
                GameObjectPoolManager.Singleton.SpawnObject("Starfield", Vector3.Zero, false, false);
                // Starts a black fade on the scene camera if one exists.
                if (Scene2d.Active.CurrentCamera != null)
                    Scene2d.Active.CurrentCamera.Fader.StartFade(0.0f, Color.Black);
            }


            // Clearing and then spawning with isNewMidGameSpawn false rebuilds a Player for each
            // PlayerManager entry without the WaitForGameLoad call and join message used for
            // mid-game joins; a deltaTime of 0 leaves the save-request countdown unchanged.
            Players.Clear();
            SpawnPlayers(false, 0.0f);
            Animator.HorizontalFlipped = !FaceRightOnStart;
            lastDoor = null;
            lastSpawnDirection = PathDirections.None;
            this.doorTeleportRequested = false;
            SwitchColor = RedBlueSwitch.SwitchColor.Red;

            if (r == null)
                EnemyManager.Singleton.Reset();
        }

        /// <summary>
        /// Uninit this instance.
        /// </summary>
        public override void Uninit()
        {
            // After this the scene no longer refers to this spawner through
            // Scene2d.Active.PlayerSpawner.
            base.Uninit();
            Players.Clear();
            Scene2d.Active.PlayerSpawner = null;
        }

        /// <summary>
        /// Applies a door teleport queued by TeleportTo: each player is moved to the door's entry
        /// position, enters the room in the travel direction, has its camera fade stopped and its
        /// HUD switched and ticked once, then wipes in from the opposite side over 0.4.
        /// </summary>
        public void HandleDoorTeleport()
        {
            // With no spawned players the flag stays set, so the request waits for a later tick in
            // which players exist.
            if (this.doorTeleportRequested && Players.Count != 0)
            {
                PathDirections waveDirection = PathDirectionsHelper.GetOpposite(lastSpawnDirection);
                foreach (Player p in Players)
                {
                    p.TeleportTo(lastDoor.EntryPosition);
                    p.EnterRoom(lastSpawnDirection);
                    p.Camera.Fader.StopFade(0.0f);
                    p.PersonalHUD.SwitchRoom();
                    p.PersonalHUD.Tick(0.0f);
                    p.PersonalHUD.ScreenWipeIn(
                        waveDirection,
                        0.4f,
                        0.0f,
                        0.0f);
                }
                this.doorTeleportRequested = false;
            }
        }

        /// <summary>
        /// Reverses wipes that are going out: every player whose HUD wipe is not going in wipes
        /// back in from the opposite of its current wipe direction. Unlike the door request, this
        /// flag is cleared even when there are no players.
        /// </summary>
        public void HandleWipeCancel()
        {
            if (this.wipeCancelRequested)
            {
                if (Players.Count != 0)
                {
                    foreach (Player p in Players)
                    {
                        if (!p.PersonalHUD.WipeGoingIn)
                        {
                            p.PersonalHUD.ScreenWipeIn(
                                PathDirectionsHelper.GetOpposite(p.PersonalHUD.WipeDirection),
                                0.4f,
                                0.0f,
                                0.0f);
                        }
                    }
                }
                this.wipeCancelRequested = false;
            }
        }

        /// <summary>
        /// Players are spawned before the teleport handlers, so a player created this frame is
        /// moved as well; EnemyManager ticks last.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            Cheat();
            SpawnPlayers(true, deltaTime);
            HandleDoorTeleport();
            HandleWipeCancel();
            EnemyManager.Singleton.Tick(deltaTime);
        }
        /// <summary>
        /// Determines whether [is object in player reach] [the specified sector].
        /// </summary>
        /// <param name="sector">The sector.</param>
        /// <returns>
        /// 	<c>true</c> if [is object in player reach] [the specified sector]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsObjectInPlayerReach(Vector2 sector)
        {
            // Shorthand with a reach of 1.
            return IsObjectInPlayerReach(sector, 1);
        }

        /// <summary>
        /// Returns true as soon as any spawned player, active or not, is within reach of the
        /// sector; returns false when Players is empty.
        /// </summary>
        public bool IsObjectInPlayerReach(Vector2 sector, int reach)
        {
            foreach (Player p in Players)
            {
                if (p.IsInReachOfSector(sector, reach))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Among active players with a PlayerInfo that are within reach 1, picks the one with the
        /// lowest PlayerNetID. With mustBeLocal the result is whether that player is local, so a
        /// remote player with a lower ID gives false even when a local player is also in reach. For
        /// example, net IDs 2 (local) and 1 (remote), both in reach, give false with mustBeLocal
        /// and true without it.
        /// </summary>
        public bool IsInReach(Vector2 sector, bool mustBeLocal)
        {
            Player chosen = null;
            foreach (Player p in Players)
            {
                if (p.PlayerInfo != null && p.Active && p.IsInReachOfSector(sector, 1))
                {
                    if (chosen == null || p.PlayerNetID < chosen.PlayerNetID)
                        chosen = p;
                }
            }

            if (chosen == null)
                return false;

            if (mustBeLocal)
                return chosen.PlayerInfo.IsLocalPlayer;

            return true;
        }

        /// <summary>
        /// Looks for an enabled, non-decoration door facing the opposite of the travel direction;
        /// for the first match it calls the door's EnterRoom and queues a door teleport. With no
        /// match, or when the opposite is None, players are moved to the spawner's own position and
        /// a wipe cancel is queued. The closing Tick(0) runs a zero-length frame, spawning and both
        /// handlers included, so the queued request is applied at once.
        /// </summary>
        public void TeleportTo(PathDirections direction)
        {
            PathDirections opposite = PathDirectionsHelper.GetOpposite(direction);
            if (opposite != PathDirections.None)
            {
                foreach (GameObjectLayer.GameObjectData goD in Scene2d.Active.GameObject2dList)
                {
                    Door door = goD.gameObject as Door;
                    if (door != null && door.Enabled && !door.IsDecoration && door.Direction == opposite)
                    {
                        door.EnterRoom();
                        this.doorTeleportRequested = true;
                        this.lastDoor = door;
                        this.lastSpawnDirection = direction;
                        break;
                    }
                }
            }
            // A door teleport still pending from an earlier call also skips this fallback.
            if (!this.doorTeleportRequested)
            {
                foreach (Player p in Players)
                    p.TeleportTo(Position2D);
                this.wipeCancelRequested = true;
            }
            Tick(0.0f);
        }

        /// <summary>
        /// Compares counts only: true once the number of spawned players equals the number of
        /// PlayerManager entries.
        /// </summary>
        public bool IsEveryoneReadyToStartMission()
        {
            return PlayerManager.Singleton.Players.Count == Players.Count;
        }

        /// <summary>
        /// Returns a player or null by its network id.
        /// </summary>
        /// <param name="playerNetID"></param>
        /// <returns></returns>
        public Player GetPlayerByNetID(int playerNetID)
        {
            // Linear scan in spawn order; the first match is returned.
            foreach (Player p in Players)
            {
                if (p.PlayerInfo.PlayerNetID == playerNetID)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Returns a player or null by its id.
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public Player GetPlayerByID(int playerID)
        {
            foreach (Player p in Players)
            {
                if (p.PlayerInfo.PlayerID == playerID)
                    return p;
            }
            return null;
        }
        /// <summary>
        /// Renders this instance.
        /// </summary>
        public override void Render()
        {

            // In the editor, with the intro enabled, the anchor preview is drawn at the spawner's
            // position at 0.4 alpha before the spawner's own animator renders.
            if (ContextManager.Singleton.EditorMode)
            {
                if (this.PlayIntroAnimation)
                {
                    this.anchorPreviewAnimator.SetPosition(Position2D);
                    this.anchorPreviewAnimator.AnimColor = new Color(Color.White, 0.4f);
                    this.anchorPreviewAnimator.Render(this.GetRenderPriority());
                }
            }
            base.Render();
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            // A selected spawner gets a red circle of radius 5 at its position.
            if (Selected)
            {
                Renderer.Singleton.DrawCircle(Position2D, 5.0f, Color.Red);
            }
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Lets a new player join by pressing start while playing offline in the editor.
        /// </summary>
        public void Cheat()
        {
            // Invalid means nobody pressed start.
            ParisInputType type = InputManager.Singleton.SomeonePressedStart(false);
            if (type != ParisInputType.Invalid)
            {
                // Joining works only in editor-type levels without a network connection and with
                // fewer than 4 PlayerManager entries, and only for an input type no entry uses
                // yet. The new entry is spawned by the SpawnPlayers call that follows Cheat in
                // Tick.
                if (Scene2d.Active.TypeOfLevel == Scene2d.LevelType.Editor)
                {
                    if (!NetworkManagerBase.Singleton.IsConnected && PlayerManager.Singleton.Players.Count < 4)
                    {
                        bool alreadyExist = false;
                        foreach (PlayerInfo pi in PlayerManager.Singleton.Players)
                        {
                            if (pi.Input == type) alreadyExist = true;
                        }
                        if (!alreadyExist)
                        {
                            PlayerManager.Singleton.AddPlayer(type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every player spawns at the spawner's position; the ID argument does not change the
        /// result.
        /// </summary>
        public Vector3 GetSpawnPosition(int playerID)
        {
            return Position;
        }

        #endregion
        #endregion
        #region Private Methods
        /// <summary>
        /// Runs one pass per missing player, that is PlayerManager entries minus spawned players.
        /// Each pass takes the next entry with no spawned net ID match. An unloaded network save
        /// marks waitingForNetworkSaveFile. A loaded save spawns a Jupiter player if PlayerManager
        /// is synched, and otherwise fades the scene camera to black. A local entry with no save,
        /// whose slot PlayerID*3+1 has no pending load, is given slot PlayerID*3+2 as a loaded
        /// save, so a later call can spawn it; for example, PlayerID 1 checks slot 4 and takes slot
        /// 5.
        /// </summary>
        private void SpawnPlayers(bool isNewMidGameSpawn, float deltaTime)
        {
            bool waitingForNetworkSaveFile = false;

            // The counter advances every pass, even when nothing is spawned, so the loop runs at
            // most the missing count and cannot spin while a player waits for its save.
            int currentSpawnedPlayers = Players.Count;
            int playerLookupStartPos = 0;
            while (currentSpawnedPlayers < PlayerManager.Singleton.Players.Count)
            {
                currentSpawnedPlayers++;
                int playerToSpawnIndex = this.FindFirstNonPlayingPlayer(playerLookupStartPos);
                // The next lookup starts past the index just examined, so each pass picks a
                // different entry; for example, with no spawned players and three entries the
                // passes examine 0, 1 and 2.
                playerLookupStartPos = playerToSpawnIndex + 1;
                // FindFirstNonPlayingPlayer returns -1 as its "none found" value.
                if (playerToSpawnIndex != -1)
                {
                    PlayerInfo ply = PlayerManager.Singleton.Players[playerToSpawnIndex];
                    if (ply.Save != null && ply.Save.NetworkSave && !ply.Save.Loaded)
                    {
                        waitingForNetworkSaveFile = true;
                    }
                    if (ply.Save == null || !ply.Save.NetworkSave || ply.Save.Loaded)
                    {
                        if (ply.Save != null && ply.Save.Loaded)
                        {
                            if (PlayerManager.Singleton.Synched)
                            {
                                String playerTemplate = "Jupiter";
                                Player player = null;
                                // The two branches differ in the SpawnObject overload, in the ID
                                // given to GetSpawnPosition and in the starting camera fade below.
                                if (ply.PlayerNetID == 255)
                                {
                                    player = (Player)GameObjectPoolManager.Singleton.SpawnObject(playerTemplate, GetSpawnPosition(ply.PlayerID), false, false);
                                }
                                else
                                {
                                    player = (Player)GameObjectPoolManager.Singleton.SpawnObject(playerTemplate, GetSpawnPosition(ply.PlayerNetID), Guid.Empty);
                                    player.Name = Scene2d.Active.PlayfieldPath;
                                }

                                // Only local players get a pooled camera. A net ID of 255 starts
                                // it with a black fade; any other ID stops the fade over 0.5,
                                // except while a door teleport is pending, in which case
                                // HandleDoorTeleport stops it.
                                if (ply.IsLocalPlayer)
                                {
                                    player.Camera = GetCamera();
                                    if (ply.PlayerNetID == 255)
                                    {
                                        player.Camera.Fader.StartFade(0.0f, Color.Black);
                                    }
                                    else if (!this.doorTeleportRequested)
                                    {
                                        player.Camera.Fader.StopFade(0.5f, Color.Black);
                                    }
                                }

                                player.PlayIntroAnimation = PlayIntroAnimation;
                                player.FaceRightOnStart = FaceRightOnStart;
                                player.HorizontalFlipped = !FaceRightOnStart;

                                // When connected, a sync request is queued for every player
                                // spawned.
                                if (NetworkManagerBase.Singleton.IsConnected)
                                {
                                    NetworkManagerBase.Singleton.PacketMan.Write(PacketType.RequestSync, null, true);
                                }

                                player.SetPlayerInfo(ply);
                                Players.Add(player);
                                // Mid-game spawns (from Tick, not Reset) wait for the game load
                                // and broadcast a JoinGameMessage for the new entry.
                                if (isNewMidGameSpawn)
                                    player.WaitForGameLoad();

                                if (isNewMidGameSpawn)
                                {
                                    MessageSystem.Singleton.SendMessage(null, (int)MessageType.JoinGameMessage, new JoinLeaveGameExtraInfo(ply), false, false);
                                }

                                // Players marked as network players end up with no camera
                                // reference.
                                if (ply.IsNetworkPlayer)
                                {
                                    player.Camera = null;
                                }
                            }
                            else
                            {
                                if (Scene2d.Active.CurrentCamera != null)
                                    Scene2d.Active.CurrentCamera.Fader.StartFade(0.0f, Color.Black);
                            }
                        }
                        else
                        {
                            if (ply.IsLocalPlayer && ply.Save == null &&
                                !SaveSystemBase.Singleton.Saves[ply.PlayerID * 3 + 1].RequestLoad)
                            {
                                ply.Save = (PlayerSave)SaveSystemBase.Singleton.Saves[ply.PlayerID * 3 + 2];
                                ply.Save.Loaded = true;
                                ply.Save.SaveDisabled = false;
                                ply.Save.Used = true;
                            }
                        }
                    }
                }
            }
            // While any pending entry waits on a network save, the delay counts down by deltaTime
            // and a RequestSaveData packet is sent each time it reaches zero, then set back to 1.
            // At 60 fps (deltaTime about 0.0167) a request goes out roughly once a second; Reset
            // passes 0, so its call never sends one.
            if (waitingForNetworkSaveFile)
            {
                requestSaveDelay -= deltaTime;
                if (requestSaveDelay <= 0)
                {
                    log.Warn("Missing network player save.");
                    requestSaveDelay = 1.0f;
                    NetworkManagerBase.Singleton.PacketMan.Write(PacketType.RequestSaveData, new MessageInfo(null, null,
                        1), false);
                }
            }

            // Iterates backwards so RemoveAt does not shift entries that are still to be checked;
            // once a disposed player leaves the list, a later pass can spawn its PlayerManager
            // entry again.
            for (int i = Players.Count - 1; i >= 0; i--)
            {
                if (Players[i].Disposed)
                {
                    Players.RemoveAt(i);
                }
            }
        }

        private GameCamera2d GetCamera()
        {
            // Each call takes a camera from the GameCamera pool, to which Init gives one instance,
            // and places it at the spawner's position.
            return (GameCamera2d)GameObjectPoolManager.Singleton.SpawnObject("GameCamera\\GameCamera", this.Position, false, false);
        }

        /// <summary>
        /// Returns the first index from the start position whose net ID matches no spawned player.
        /// If none matches it returns -1, which the caller treats as "none".
        /// </summary>
        private int FindFirstNonPlayingPlayer(int playerLookupStartPos)
        {
            // Only net IDs are compared, so two entries that share a net ID count as one spawned
            // player.
            for (int i = playerLookupStartPos; i < PlayerManager.Singleton.Players.Count; i++)
            {
                bool playerAlreadyExists = false;
                for (int j = 0; j < Players.Count && !playerAlreadyExists; j++)
                {
                    if (PlayerManager.Singleton.Players[i].PlayerNetID == Players[j].PlayerNetID)
                    {
                        playerAlreadyExists = true;
                    }
                }
                if (!playerAlreadyExists)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Removes a player from the game play field, deactivates it and disposes it.
        /// </summary>
        /// <param name="player"></param>
        public void RemovePlayer(Player player)
        {
            // Deactivates the player and removes its PlayerManager entry; the camera, if there is
            // one, is detached from its target, framing and HUD and switched off. The Player stays
            // in Players until SpawnPlayers sees it as Disposed.
            if (player != null)
            {
                player.Active = false;
                PlayerManager.Singleton.RemovePlayer(player.PlayerInfo.PlayerID);
                if (player.Camera != null)
                {
                    player.Camera.SwitchTarget(null);
                    player.Camera.MustFrameActor = null;
                    player.Camera.Active = false;
                    player.Camera.HUD = null;
                    player.Camera = null;
                }
            }
        }
        #endregion

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            MessageType type = (MessageType)messageType;
            switch (type)
            {
                case MessageType.SwitchActivate:
                    // Moves the room to the next switch color and shakes the camera with a
                    // Vector2(2) strength over 0.3.
                    this.SwitchColor = RedBlueSwitch.GetNextColor(this.SwitchColor);
                    Scene2d.Active.ApplyGeneralCameraShake(new Vector2(2.0f), 0.3f);
                    break;
            }
        }
    }
}
