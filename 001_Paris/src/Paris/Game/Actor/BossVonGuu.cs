/*
 * Drives a boss fight through a finite state machine in which the boss rides a separate machine
 * object, waits for it to finish its moves, and switches between attack states. StateIdle gathers
 * the machine, switches, ring platforms and teleport points from the scene. It then starts a
 * scripted intro and a loop of sine bullet volleys, egg spawns, a switch phase, exit from the
 * machine and a rotating laser sweep. Phases advance when HP drops below fixed quarters of MaxHP,
 * and the third advance sends the boss into a teleport-and-shoot state. Most states share
 * stateDurationTimer, laserAngle and the laser vectors, and each state resets what it uses in its
 * Init step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.Audio;
using Paris.Game.Data;
using Paris.Game.Actor.Objects;
using Paris.System.FSM;
using Paris.Game.Actor.Projectiles;
using Paris.Engine.System.Helper;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Boss enemy whose behaviour is driven by the inherited fsm together with a BossVonGuuMachine
    /// found in the scene. Its rigid body is enabled only during attack windows, so it can only be
    /// hit then.
    /// </summary>
    internal class BossVonGuu : Enemy, IFreezable
    {
        /// <summary>
        /// Minimum number of BossVonGuuSwitch objects the scene must contain before the fight
        /// starts; StateIdle keeps waiting until at least this many are found.
        /// </summary>
        const int SWITCHES_COUNT = 2;        
        /// <summary>
        /// Probability that Raised goes back to Lowered for another volley instead of moving to
        /// GoingMiddle. It is compared against ParisMath.GetRandom(), so with 0.25 about one Raised
        /// exit in four repeats the volley.
        /// </summary>
        const float REPEAT_CHANCE = 0.25f;
        /// <summary>
        /// Length of the ray cast along the laser direction. If nothing is hit within this
        /// distance, the end point is clamped to the playfield bounds.
        /// </summary>
        const float MAX_LASER_LENGTH = 2000f;
        const float DEATH_ANIMATION_DURATION = 3f;
        /// <summary>
        /// Stroke width of the inner laser line; the outer line is drawn two units wider with
        /// LASER_OUTER_COLOR to give a border.
        /// </summary>
        const int LASER_WIDTH = 4;
        /// <summary>
        /// Number of HP slices used by PhaseSwitchHP. The boss advances a phase each time HP falls
        /// below the next slice, and GoingDesperate is entered when phaseNumber reaches
        /// ATTACK_PHASES - 1.
        /// </summary>
        const int ATTACK_PHASES = 4;
        /// <summary>
        /// Length passed to the cutscene start message at the intro, and also the default for
        /// MiddleStateDuration.
        /// </summary>
        const float CUTSCENE_DURATION = 30.0f;
        const float LOOP_LASER_SOUND_LENGTH = 2.75f;
        static readonly Color LASER_OUTER_COLOR = new Color(155, 218, 43);
        static readonly Color LASER_INNER_COLOR = new Color(34,  179, 115);

        /// <summary>
        /// Sound ids passed to AudioManager.PlaySound and StopSound. SOUND_SHOOT_FIRE_FIRST and
        /// SOUND_SHOOT_FIRE_LAST bound a random pick for each desperate shot.
        /// </summary>
        const int SOUND_TELEPORT_IN = 257;
        const int SOUND_TELEPORT_OUT = 258;
        const int SOUND_SHOOT_FIRE_FIRST = 297;
        const int SOUND_SHOOT_FIRE_LAST = 299;
        const int SOUND_INTRO_CLEANING = 300;
        const int SOUND_GOING_OUT = 304;
        const int SOUND_INTRO_GOING_IN = 307;
        const int SOUND_LASER_IDLE = 309;
        const int SOUND_SHOOT = 311;
        const int SOUND_INTRO_TURN = 314;
        const int SOUND_LASER_PRE_ATTACK = 315;
        const int SOUND_LASER_WARNING_AIM = 316;
        const int SOUND_INTRO_LAUGH = 318;

        /// <summary>
        /// States added on top of the parent Enemy states. Numbering starts at 5 so these values do
        /// not collide with the parent's. AddStates registers the handlers in the same order as
        /// these members, and ChangeState receives these values cast to byte, so keep the two in
        /// step.
        /// </summary>
        enum VonGuuStates
        { 
            Intro = 5,
            Lowered,
            Rising,
            Raised,
            GoingMiddle,
            Middle,
            ExitMachine,
            LaserScanWarning,
            LaserScan,
            LaserScanWait,
            EnterMachine,
            GoingDesperate,
            Desperate,
            Count,

            Custom = Count //put this here to leave space for parent states            
        }

        /// <summary>
        /// Sub-steps of LaserScanWarning: the body animation plays first, then the arm charge
        /// animation, then the laser line grows toward its end point.
        /// </summary>
        enum LaserWarningStates 
        { 
            BodyPreAttack = 0,
            LaserPreAttack,
            LaserExpanding
        };

        /// <summary>
        /// Sub-steps of the scripted intro. StateEnterMachine also uses the steps from GoingIn to
        /// Wait when the boss climbs back into the machine, skipping BattleIntroWait.
        /// </summary>
        enum IntroStates
        { 
            Cleaning = 0,
            Turn,
            LaughBeforeDoor,
            LaughOpeningDoor,
            GoingIn,
            FillingInBeforeDoor,
            FillingInClosingDoor,
            DoorFillingIn,
            SwitchWarning,
            BattleIntroWait,
            Wait
        }

        /// <summary>
        /// Repeating cycle of the desperate state: hide, wait, reappear at a teleport point, then
        /// shoot, and back to TeleportOut.
        /// </summary>
        enum DesperateState
        { 
            TeleportOut = 0,
            TeleportWait,
            TeleportIn,
            PreShoot,
            Shoot
        }

        /// <summary>
        /// Machine the boss rides. It is looked up in StateIdle, and almost every state copies its
        /// position and waits on its IsStateDone checks.
        /// </summary>
        BossVonGuuMachine machine;
        List<BossVonGuuSwitch> switches = new List<BossVonGuuSwitch>();
        /// <summary>
        /// Ring platforms, each of which gets one black hole egg. The eggs list is kept at the same
        /// length so that eggs[r] belongs to rings[r].
        /// </summary>
        List<Platform> rings = new List<Platform>();
        List<BossVonGuuTeleportationPoint> teleportPoints = new List<BossVonGuuTeleportationPoint>();
        List<BossVonGuuBlackholeEgg> eggs = new List<BossVonGuuBlackholeEgg>();

        /// <summary>
        /// Arm and laser-impact sprites drawn on top of the body. They are separate objects, so
        /// Tick and Render must drive them explicitly.
        /// </summary>
        AnimatedObject2d arm = new AnimatedObject2d();
        AnimatedObject2d laserSplash = new AnimatedObject2d();

        /// <summary>
        /// Shared timer reused by most states. Each state zeroes it in Init or at a sub-step
        /// change, so a value never carries over between states.
        /// </summary>
        float stateDurationTimer = 0f;
        /// <summary>
        /// Countdown to the next sine volley in Lowered. It starts full, so the first shot waits
        /// one whole SineShootDelay.
        /// </summary>
        float shootDelayTimer = 0f;
        Vector2 laserStartPosition;
        Vector2 laserEndPosition;
        Vector2 laserDirection;
        /// <summary>
        /// Laser angle in radians. It is used for the arm sprite rotation, the laser ray direction,
        /// the rotation of LaserOffset, and the aim of the desperate shots.
        /// </summary>
        float laserAngle;
        /// <summary>
        /// Radians per second added to laserAngle during LaserScan, set so that one full turn takes
        /// LaserScanDuration.
        /// </summary>
        float laserAngleSpeed;
        DesperateState desperateState = DesperateState.TeleportOut;
        /// <summary>
        /// Next entry of the shuffled teleportPoints list to use in the desperate state; it wraps
        /// to 0 with a fresh shuffle once all points are used.
        /// </summary>
        int teleportationPointIndex = 0;
        /// <summary>
        /// Full laser turns done so far in LaserScan, compared against LaserRotation.
        /// </summary>
        int laserRotationCount = 0;
        /// <summary>
        /// Count of phase advances, from 0 up to ATTACK_PHASES - 1. It lowers the PhaseSwitchHP
        /// threshold and decides whether Lowered goes straight to GoingMiddle.
        /// </summary>
        int phaseNumber = 0;
        /// <summary>
        /// Counts finished plays of the current looping animation in the intro and enter-machine
        /// sequences, and laugh loops after death.
        /// </summary>
        int introAnimationCount = 0;
        IntroStates introState = IntroStates.Cleaning;
        LaserWarningStates warningState = LaserWarningStates.BodyPreAttack;
        Player player = null;
        /// <summary>
        /// Set once the intro switch warning ends; exposed through IsReadyForBattle.
        /// </summary>
        bool isReadyForBattle = false;
        /// <summary>
        /// Keeps the BossDeath message to one send per death.
        /// </summary>
        bool deathSentMessage = false;
        /// <summary>
        /// Time since StateEnterMachine began. After EnterMachineReactivationDelay it starts the
        /// machine's FromDisabledToNormal transition.
        /// </summary>
        float enterMachineTimer = 0;        
        BossVonGuuHead head = null;
        /// <summary>
        /// Ray reused by CheckLaser for every laser test. It is created once in Reset, and only its
        /// IgnoreBody is refreshed on later resets.
        /// </summary>
        RayCastInfo ray = null;
        
        #region Editor Properties

        /// <summary>
        /// True once StateEnterMachine has sent the Init step of machine.FromDisabledToNormal, so
        /// later frames send the Update step instead.
        /// </summary>
        bool doEnterMachineFade = false;

        /// <summary>
        /// Length of the sine volley in Lowered, counted only after the machine has reached the
        /// lowered position and finished its pre-shoot.
        /// </summary>
        [Description("Duration (in seconds) of the Lowered state (Sine pattern of bullets)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float LoweredStateDuration { get; set; }

        /// <summary>
        /// Time limit of the Raised state. Raised ends earlier if every egg is dead.
        /// </summary>
        [Description("Duration (in seconds) of the Lowered state (Sine pattern of bullets)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float RaisedStateDuration { get; set; }

        /// <summary>
        /// Length of the Middle state, which also gets copied to machine.MiddleDuration. When it
        /// runs out, the boss goes back to Lowered even if the switches are not popped.
        /// </summary>
        [Description("Duration (in seconds) of the Middle state")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float MiddleStateDuration { get; set; }

        /// <summary>
        /// Time for one full 360 degree turn of the laser. It also sets laserAngleSpeed as 2π
        /// divided by this value.
        /// </summary>
        [Description("Duration (in seconds) of a single rotation of the laser")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float LaserScanDuration { get; set; }

        /// <summary>
        /// Time over which the warning laser grows from its start point to its end point. It counts
        /// only from the LaserExpanding sub-step.
        /// </summary>
        [Description("Duration (in seconds) of the warning before shooting the laser")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float LaserScanWarningDuration { get; set; }

        /// <summary>
        /// Pause after the last laser turn before the boss re-enters the machine.
        /// </summary>
        [Description("Duration (in seconds) to wait after shoothing its laser")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float LaserScanWait { get; set; }

        /// <summary>
        /// Number of LaserScanDuration periods in one laser attack; the default of 2 means two full
        /// turns.
        /// </summary>
        [Description("Number of full 360 degrees rotations to do for the laser")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int LaserRotation { get; set; }

        [Description("Number of Blackhole Egg to preallocate, it should be the number of rings in the scene")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int BlackholeEggAllocCount { get; set; }
        
        /// <summary>
        /// Gap between calls to machine.ShootSine in Lowered.
        /// </summary>
        [Description("Time to wait between sine shoot")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float SineShootDelay { get; set; }

        /// <summary>
        /// Offset from the arm point to the laser origin. It is rotated by laserAngle for drawing
        /// and added unrotated for the ray origin in CheckLaser.
        /// </summary>
        [Description("Offset of the laser for 360 laser scan attack")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public Vector2 LaserOffset { get; set; }

       [Description("Damage of laser scan attack")]
       [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
       [Category("Class")]
        public float LaserDamage { get; set; }

       /// <summary>
       /// Damage of each desperate-state bullet.
       /// </summary>
       [Description("Damage of the shoot damage")]
       [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
       [Category("Class")]
        public float ShootDamage { get; set; }

       /// <summary>
       /// Time waited hidden between teleport out and teleport in, compared to
       /// DesperateTeleportDelay in the TeleportWait step.
       /// </summary>
       [Description("Time to wait before shooting after teleportation")]
       [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
       [Category("Class")]
        public float DesperateShootDelay { get; set; }

       [Description("Time to wait after shooting in desperate")]
       [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
       [Category("Class")]
        public float DesperateWaitDelay { get; set; }

       [Description("Duration (in seconds) of the teleportation")]
       [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
       [Category("Class")]
        public float DesperateTeleportDelay { get; set; }

        [Description("Duration (in seconds) of the appear animation, Von Guu doesn't deal damage during this phase.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float DesperateAppearDuration { get; set; }

        /// <summary>
        /// Number of plays of the cleaning animation: the counter increments on each finish and
        /// replays while below this value, so 9 means nine plays.
        /// </summary>
        [Description("Number of times the cleaning animation should play")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int IntroCleaning { get; set; }

        [Description("Number of times to laugh before opening the door")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int IntroLaughBeforeDoor { get; set; }

        [Description("Number of times to laugh when opening the door")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int IntroLaughDoorOpening { get; set; }

        [Description("Number of times to play Filling before closing the door")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int IntroFillingInBeforeClosing { get; set; }

        [Description("Number of times to play Filling when closing the door")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public int IntroFillingCloseDoor { get; set; }

        /// <summary>
        /// Length of the final Wait step of the intro, after the battle intro HUD is gone and
        /// before the first Lowered.
        /// </summary>
        [Description("Number of times to play Filling when closing the door")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float IntroWaitDuration { get; set; }

        /// <summary>
        /// Length of the switch warning step in both the intro and StateEnterMachine. The alpha
        /// fade uses FadeoutDuration within it.
        /// </summary>
        [Description("Time to wait for switch warning")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float IntroSwitchWarning { get; set; }

        [Description("Duration of the fade out when entering the machine")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float FadeoutDuration { get; set; }

        /// <summary>
        /// Total length used by ExitMachine: the first half fades the boss in, then the door opens.
        /// </summary>
        [Description("Duration of the exit machine state")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float ExitMachineDuration { get; set; }

        [Description("Duration of the Enter Machine Wait state")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float EnterMachineWaitDuration { get; set; }

        [Description("Arm Offset when attacking")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public Vector2 ArmOffset { get; set; }

        [Description("Death offset for spawning the rotating head")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public Vector3 DeadHeadOffset { get; set; }

        [Description("Death offset for spawning the rotating head")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float DeathWaitDuration { get; set; }

        [Description("Time to wait before re-activating the machine when Von Guu enters the machine.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float EnterMachineReactivationDelay { get; set; }

        /// <summary>
        /// Laugh time after a desperate volley before teleporting out again.
        /// </summary>
        [Description("Time to wait after Von Guu shoots in the desperate state")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class")]
        public float DesperateAfterShootDuration { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Sets the editor defaults. DisapearOnDeath is false so the body stays for the death
        /// animations, and HasRespawn is false so the boss does not come back.
        /// </summary>
        public BossVonGuu()
            :base()
        {
            LoweredStateDuration = 10f;
            RaisedStateDuration = 4f;
            // The Middle state reuses the intro cutscene length as its default duration.
            MiddleStateDuration = CUTSCENE_DURATION;
            LaserScanDuration = 4f;
            LaserScanWait = 1.5f;
            LaserScanWarningDuration = 0.25f;
            LaserRotation = 2;
            BlackholeEggAllocCount = 8;
            SineShootDelay = 0.13f;
            LaserDamage = 10f;
            LaserOffset = new Vector2(-5f, 16f);
            ShootDamage = 10f;
            DesperateShootDelay = 0.8f;
            DesperateWaitDelay = 0.3f;
            DesperateTeleportDelay = 1.2f;            
            DesperateAppearDuration = 1.5f;

            IntroCleaning = 9;
            IntroLaughBeforeDoor = 3;
            IntroLaughDoorOpening = 2;
            IntroFillingInBeforeClosing = 2;
            IntroFillingCloseDoor = 3;
            IntroWaitDuration = 3.5f;
            IntroSwitchWarning = 3f;
            FadeoutDuration = 0.45f;
            ExitMachineDuration = 2f;
            EnterMachineWaitDuration = 1.5f;
            DeathWaitDuration = 0.4f;
            EnterMachineReactivationDelay = 2f;
            DesperateAfterShootDuration = 0.2f;

            ArmOffset = new Vector2(12, 7);

            DisapearOnDeath = false;
            HasRespawn = false;
        }
        #endregion

        #region Initialisation
        /// <summary>
        /// Copies the body's animation set to the arm and splash sprites so they can play
        /// animations from the same set. It also preallocates pools for the desperate bullets and
        /// for one egg per ring, and allocates the head used by the death sequence.
        /// </summary>
        public override void Init()
        {
            base.Init();
            arm.AnimationSetPath = Animator.AnimationSetPath;
            arm.Init();

            laserSplash.AnimationSetPath = Animator.AnimationSetPath;
            laserSplash.Init();

            // Pool sizes bound how many objects can be spawned at once. BlackholeEggAllocCount
            // should match the ring count, since StateRaised spawns one egg per ring.
            GameObjectPoolManager.Singleton.AddPool("Bullets\\VonGuuEnemyBullet", 3);
            GameObjectPoolManager.Singleton.AddPool("Enemy\\Boss\\BossVonGuuBlackholeEgg", BlackholeEggAllocCount);

            BossVonGuuHead.Allocate();
        }

        /// <summary>
        /// Clears every scene reference and timer so that StateIdle looks up the machine, switches,
        /// rings and teleport points again. The body stays disabled until a laser warning or a
        /// desperate teleport enables it.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            machine = null;
            switches.Clear();
            rings.Clear();
            teleportPoints.Clear();
            eggs.Clear();
            arm.Reset();
            laserSplash.Reset();
            stateDurationTimer = 0f;
            shootDelayTimer = 0f;
            laserEndPosition = Vector2.Zero;
            laserDirection = Vector2.Zero;
            laserAngle = 0f;
            laserAngleSpeed = 0f;
            laserRotationCount = 0;
            desperateState = DesperateState.TeleportOut;
            phaseNumber = 0;
            introAnimationCount = 0;
            isReadyForBattle = false;
            warningState = LaserWarningStates.BodyPreAttack;
            doEnterMachineFade = false;

            // Start on the same animation that the intro's Cleaning step loops on.
            Animator.CurrentAnimation = 49;
            arm.CurrentAnimation = 44;
            laserSplash.CurrentAnimation = 74;
            Animator.HorizontalFlipped = false;
            arm.HorizontalFlipped = false;
            // With the body disabled, DoDamage rejects hits, so the boss cannot be hurt before an
            // attack window opens.
            BodyComponent.Displacement.Enabled = false;
            BodyComponent.Enabled = false;

            head = null;
            // The ray is built only on the first Reset and reused afterwards. Its mask and ends
            // are overwritten on every CheckLaser call.
            if (ray == null)
            {
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.All, PlayfieldMask.IntelligentCollision, CollisionMask.AttackPlayerLayer);
                ray.IgnoreFallThru = true;
            }
            // Keeps the laser ray from hitting the boss's own body.
            ray.IgnoreBody = BodyComponent;            
        }

        /// <summary>
        /// Registers the boss-specific handlers after the parent's states, in the order of
        /// VonGuuStates.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIntro));
            fsm.AddState(new FSM.State(StateLowered));
            fsm.AddState(new FSM.State(StateRising));
            fsm.AddState(new FSM.State(StateRaised));
            fsm.AddState(new FSM.State(StateGoingMiddle));
            fsm.AddState(new FSM.State(StateMiddle));
            fsm.AddState(new FSM.State(StateExitMachine));
            fsm.AddState(new FSM.State(StateLaserScanWarning));
            fsm.AddState(new FSM.State(StateLaserScan));
            fsm.AddState(new FSM.State(StateLaserScanWait));
            fsm.AddState(new FSM.State(StateEnterMachine));
            fsm.AddState(new FSM.State(StateGoingDesperate));
            fsm.AddState(new FSM.State(StateDesperate));
        }

        /// <summary>
        /// Draws the body with the arm pose and the arm sprite in the editor view.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            Animator.CurrentAnimation = 43;
            RenderArm();
        }
        #endregion

        #region Laser Methods
        /// <summary>
        /// Any hit taken while the body is disabled is dropped and reports false. Damage reaches
        /// the base Enemy logic only during the laser and desperate windows.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if (!BodyComponent.Enabled)
                return false;
            return base.DoDamage(hurtFrom, dmg);
        }

        /// <summary>
        /// Casts the laser ray twice. The first cast, against AttackPlayerLayer only, fixes
        /// laserEndPosition, which the renderer uses. The second cast adds the Player layer and
        /// returns true only if the first body hit belongs to a Player, which is then handed back
        /// through body.
        /// </summary>
        bool CheckLaser(out RigidBody body)
        {
            body = null;
            Vector2 rayOrigin = Position2D + LaserOffset;
            Vector2 rayEnd = rayOrigin + laserDirection * MAX_LASER_LENGTH;

            // Only the axes the direction actually moves along are tested. For example, a
            // direction of (1, 0) tests only Left and Right, while a diagonal tests all four
            // sides.
            DirectionTests test = DirectionTests.None;

            if (laserDirection.X != 0)
                test |= DirectionTests.Left | DirectionTests.Right;
            if (laserDirection.Y != 0)            
                test |= DirectionTests.Top | DirectionTests.Bottom;            

            ray.Start = rayOrigin;
            ray.End = rayEnd;
            ray.TestMask = test;
            // Reset here because the second cast below widens this mask, and the ray object is
            // shared between calls.
            ray.CollisionMask = CollisionMask.AttackPlayerLayer;

            Vector2 contactPoint = Vector2.Zero;

            // A hit on the attack layer stops the beam at the contact point.
            if (Scene2d.Active.CollisionManager.RayCast(ray, out contactPoint, out body))
            {
                laserEndPosition = contactPoint;
            }
            else
            {
                // With no hit, the end is the full-length point clamped to the collision layer's
                // pixel size plus a 64-unit margin on each side. On a 100-tile-wide layer with
                // TileScale 16, for example, X is kept within -64 to 1664.
                Paris.Engine.Graphics.Playfield.TileLayer playfield = Scene2d.Active.Playfield.CollisionLayer;
                rayEnd.X = ParisMath.Clamp(rayEnd.X, -64, playfield.Width * playfield.TileScale + 64);
                rayEnd.Y = ParisMath.Clamp(rayEnd.Y, -64, playfield.Height * playfield.TileScale + 64);
                laserEndPosition = rayEnd;
            }

            //Check if laser hit Player
            ray.CollisionMask |= CollisionMask.Player;
            // Second cast with the Player layer added. Because the same start and end are used,
            // the player counts as hit only if reached before any wall.
            if (Scene2d.Active.CollisionManager.RayCast(ray, out contactPoint, out body))
            {
                if(body != null && body.Owner is Player)                
                    return true;                
            }
            
            return false;
        }
        #endregion

        #region Update Methods
        /// <summary>
        /// Frozen bosses skip the arm and splash animations as well.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            if (IsFrozen)
                return;

            arm.Tick(deltaTime);
            laserSplash.Tick(deltaTime);
        }

        /// <summary>
        /// Rotates the arm to laserAngle and positions it at ArmOffset, mirrored by InvertFacing
        /// according to the body's horizontal flip.
        /// </summary>
        void RenderArm()
        {
            arm.Rotation = laserAngle;
            arm.SetPosition(Position2D + ParisMath.InvertFacing(ArmOffset, !Animator.HorizontalFlipped));
            arm.Render();
        }

        /// <summary>
        /// Called once HP crosses PhaseSwitchHP. With ATTACK_PHASES 4, the first and second
        /// advances (phaseNumber 1 and 2) send the boss back into the machine, and the third
        /// (phaseNumber 3) starts the desperate state.
        /// </summary>
        void IncreasePhaseAndChooseNextState()
        {
            phaseNumber++;
            if (phaseNumber == ATTACK_PHASES - 1)
            {
                fsm.ChangeState((byte)VonGuuStates.GoingDesperate);
            }
            else
            {
                fsm.ChangeState((byte)VonGuuStates.EnterMachine);
            }
        }
        #endregion

        #region Finite State Machine        
       
        #region Idle
        /// <summary>
        /// Retries the scene lookups every update until each collection is filled and a player
        /// exists, then links each switch to the machine, clears its popped flag and starts the
        /// intro. Each lookup runs only while its collection is still empty, so once found nothing
        /// is searched again.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            { 
                case FSM.StateStep.Init:
                case FSM.StateStep.End:
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    Scene2d scene = Scene2d.Active;
                    if (machine == null)
                        machine = scene.GetGameObjectsOfType<BossVonGuuMachine>().FirstOrDefault();
                    if (switches.Count == 0)
                    {
                        var foundSwitches = scene.GetGameObjectsOfType<BossVonGuuSwitch>();
                        // Switches are kept only when at least SWITCHES_COUNT exist at once;
                        // otherwise the list stays empty and the search repeats next update.
                        if (foundSwitches.Count() >= SWITCHES_COUNT)
                        {
                            foreach (BossVonGuuSwitch s in foundSwitches)
                            {
                                switches.Add(s);
                            }
                        }
                    }
                    if (rings.Count == 0)
                    {
                        var platforms = scene.GetGameObjectsOfType<Platform>();
                        foreach (Platform s in platforms)
                        {
                            if (s.PlatformType == Platform.PlatformTypes.Ring)
                            {
                                rings.Add(s);
                                // One null entry per ring keeps eggs.Count equal to rings.Count,
                                // so StateRaised can index both lists by the same r.
                                eggs.Add(null); //can't allocate of spawn here, because list counte must be constant
                            }
                        }
                    }
                    if (teleportPoints.Count == 0)
                    {
                        var points = scene.GetGameObjectsOfType<BossVonGuuTeleportationPoint>();
                        teleportPoints.AddRange(points);
                    }

                    // Only the first player is tracked; aiming, laser sweep direction and HUD
                    // checks all use it.
                    player = ((PlayerSpawner)scene.PlayerSpawner).Players.FirstOrDefault();
                    if (machine != null && switches.Count >= SWITCHES_COUNT && rings.Count > 0 && teleportPoints.Count > 0 && player != null)
                    {
                        for (int i = 0; i < switches.Count; i++)
                        {
                            switches[i].Machine = machine;
                            switches[i].HasBeenPopped = false;
                        }
                        fsm.ChangeState((byte)VonGuuStates.Intro);
                    }

                    break;
            }
        }
        #endregion

        #region Intro
        /// <summary>
        /// Scripted opening played as a cutscene. Each step waits for the current animation to
        /// finish a set number of times, then starts the next animation or machine action, up to
        /// the switches lighting and the first Lowered state. The boss is drawn above the machine
        /// until it climbs in, then below it.
        /// </summary>
        void StateIntro(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Raising the draw priority above the machine's keeps the boss in front while
                    // it stands outside.
                    InstancePriority = PrioritySettings.Priority.BossVonGuu + 1;
                    this.UpdatePriority();
                    SendMessageAll(MessageType.CutsceneStart, new CutsceneStartMessageInfo(CUTSCENE_DURATION));
                    introAnimationCount = 0;
                    introState = IntroStates.Cleaning;

                    AudioManager.Singleton.PlaySound(SOUND_INTRO_CLEANING, -1);
                    Animator.CurrentAnimation = 49; 
                    break;
                case FSM.StateStep.End:
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    // The boss follows the machine every update of the intro.
                    base.Position = machine.Position;
                    switch (introState)
                    {
                        case IntroStates.Cleaning:
                            if (Animator.Finished)
                            {
                                introAnimationCount++;
                                if (introAnimationCount < IntroCleaning)
                                    Animator.Replay();
                                else
                                {
                                    AudioManager.Singleton.PlaySound(SOUND_INTRO_TURN, -1);
                                    Animator.CurrentAnimation = 54; 
                                    introState = IntroStates.Turn;
                                }
                            }
                            break;
                        case IntroStates.Turn:
                            if (Animator.Finished)
                            {
                                AudioManager.Singleton.PlaySound(SOUND_INTRO_LAUGH, -1);
                                Animator.CurrentAnimation = 50;
                                introState = IntroStates.LaughBeforeDoor;
                                introAnimationCount = 0;
                            }
                            break;
                        case IntroStates.LaughBeforeDoor:
                            if (Animator.Finished)
                            {
                                introAnimationCount++;
                                if (introAnimationCount < IntroLaughBeforeDoor)
                                {
                                    Animator.Replay();
                                }
                                else
                                {
                                    // The laugh animation keeps playing into the door opening, so
                                    // it is replayed here instead of switched.
                                    introState = IntroStates.LaughOpeningDoor;
                                    machine.OpenDoorIntro();
                                    introAnimationCount = 0;
                                    Animator.Replay();
                                }
                            }
                            break;
                        case IntroStates.LaughOpeningDoor:
                            if (Animator.Finished)
                            {
                                introAnimationCount++;
                                if (introAnimationCount < IntroLaughDoorOpening)
                                {
                                    Animator.Replay();
                                }
                                else
                                {
                                    introState = IntroStates.GoingIn;
                                    introAnimationCount = 0;
                                    AudioManager.Singleton.PlaySound(SOUND_INTRO_GOING_IN, -1);
                                    Animator.CurrentAnimation = 45; 
                                }
                            }
                            break;
                        case IntroStates.GoingIn:
                            if (Animator.Finished)
                            {
                                // Dropping the priority below the machine draws the boss behind it
                                // once it has climbed in.
                                InstancePriority = PrioritySettings.Priority.BossVonGuu - 1;
                                this.UpdatePriority();
                                machine.GoingMiddleIntro();
                                introAnimationCount = 0;
                                Animator.CurrentAnimation = 48; //FillingInBeforeClosing animation
                                introState = IntroStates.FillingInBeforeDoor;
                            }
                            break;
                        case IntroStates.FillingInBeforeDoor:
                            if (Animator.Finished)
                            {
                                introAnimationCount++;
                                if (introAnimationCount < IntroFillingInBeforeClosing)
                                {
                                    Animator.Replay();
                                }
                                else
                                {
                                    Animator.Replay();
                                    machine.CloseDoor();
                                    introAnimationCount = 0;
                                    introState = IntroStates.FillingInClosingDoor; 
                                }
                            }
                            break;
                        case IntroStates.FillingInClosingDoor:
                            if (Animator.Finished)
                            {
                                introAnimationCount++;
                                if (introAnimationCount < IntroFillingCloseDoor)
                                {
                                    Animator.Replay();
                                }
                                else
                                {
                                    introAnimationCount = 0;
                                    Animator.CurrentAnimation = 47; //DoorFillingInState 1
                                    introState = IntroStates.DoorFillingIn;                                    
                                }
                            }
                            break;
                        case IntroStates.DoorFillingIn:
                            // Waits for the machine to report that its door close has finished
                            // before lighting the switches.
                            if (machine.IsStateDone(BossVonGuuMachine.States.CloseDoor))
                            {
                                for (int i = 0; i < switches.Count; i++)
                                {
                                    switches[i].Activate();
                                }
                                introState = IntroStates.SwitchWarning;
                                stateDurationTimer = 0f;
                            }
                            break;
                        case IntroStates.SwitchWarning:
                            //start fade out here
                            Animator.AnimColor = new Color(Color.White, ParisMath.Lerp(1, 0, stateDurationTimer/FadeoutDuration));
                            stateDurationTimer += deltaTime;
                            // At the end of the warning the switches go invincible and the boss
                            // reports ready for battle, which starts the wait for the HUD battle
                            // intro.
                            if (stateDurationTimer >= IntroSwitchWarning)
                            {
                                for (int i = 0; i < switches.Count; i++)
                                {
                                    switches[i].TurnInvincible();
                                }
                                isReadyForBattle = true;
                                introState = IntroStates.BattleIntroWait;
                                stateDurationTimer = 0;
                            }
                            break;
                        case IntroStates.BattleIntroWait:
                            // The fight messages go out only after the player's battle intro
                            // banner has closed.
                            if(!player.PersonalHUD.IsBattleIntroVisible)
                            {
                                SendMessageAll(MessageType.BossDuringFight, null);
                                SendMessageAll(MessageType.EnemyAgro, null);
                                introState = IntroStates.Wait;
                                stateDurationTimer = 0;
                            }
                            break;
                        case IntroStates.Wait:
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= IntroWaitDuration)
                            {
                                fsm.ChangeState((byte)VonGuuStates.Lowered);
                            }
                            break;
                    }
                    break;
            }
        }
        #endregion
        
        #region Rising/Lowered
        /// <summary>
        /// Sine bullet volley. After the machine reports that GoingLowered and the pre-shoot are
        /// done, it shoots every SineShootDelay for LoweredStateDuration seconds. In phase 0 it
        /// moves straight to the middle; in later phases it rises to spawn eggs first. Leaving the
        /// state always puts the machine back to idle.
        /// </summary>
        void StateLowered(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    stateDurationTimer = 0;
                    shootDelayTimer = SineShootDelay;
                    machine.GoingLowered();
                    break;
                case FSM.StateStep.End:
                    machine.SetToIdle();
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    base.Position = machine.Position;
                    if (machine.IsStateDone(BossVonGuuMachine.States.GoingLowered) && machine.IsPreShootDone())
                    {

                        // The volley timers run only after the machine has settled, so the
                        // lowering motion does not eat into the volley's duration.
                        shootDelayTimer -= deltaTime;
                        if (shootDelayTimer <= 0)
                        {
                            machine.ShootSine(this);
                            shootDelayTimer = SineShootDelay;
                        }
                        stateDurationTimer += deltaTime;
                        if (stateDurationTimer >= LoweredStateDuration)
                        {
                            if (phaseNumber <= 0)
                            {
                                fsm.ChangeState((byte)VonGuuStates.GoingMiddle);
                            }
                            else
                            {
                                fsm.ChangeState((byte)VonGuuStates.Rising);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Waits for the machine to finish rising, then enters Raised.
        /// </summary>
        void StateRising(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            { 
                case FSM.StateStep.Init:
                    machine.GoingRaised();
                    break;
                case FSM.StateStep.End:
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    base.Position = machine.Position;
                    if (machine.IsStateDone(BossVonGuuMachine.States.GoingRaised))
                    {
                        fsm.ChangeState((byte)VonGuuStates.Raised);
                    }
                    break;
            }
        }

        /// <summary>
        /// Egg phase. Init spawns an egg at a machine-chosen point for each ring without a live
        /// egg, and sends it toward its ring. The state ends when every egg is dead or
        /// RaisedStateDuration has passed, and then picks Lowered or GoingMiddle at random.
        /// </summary>
        void StateRaised(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            { 
                case FSM.StateStep.Init:
                    stateDurationTimer = 0f;
                    for (int r = 0; r < rings.Count; r++)
                    {
                        Vector3 ring = rings[r].Position;
                        // Live eggs from an earlier Raised are kept, so at most one egg exists per
                        // ring.
                        if (eggs[r] == null || eggs[r].IsDead)
                        {
                            BossVonGuuBlackholeEgg egg = GameObjectPoolManager.Singleton.SpawnObject("Enemy\\Boss\\BossVonGuuBlackholeEgg", machine.FindEggSpawnPosition(ring), Guid.Empty) as BossVonGuuBlackholeEgg;
                            egg.Goto(ring);                            
                            eggs[r] = egg;
                        }                        
                    }
                    break;
                case FSM.StateStep.End:
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    base.Position = machine.Position;
                    bool allEggsDead = true;
                    for (int e = 0; e < eggs.Count; e++)
                    {
                        if (!eggs[e].IsDead)
                        {
                            allEggsDead = false;
                            break;
                        }
                    }

                    stateDurationTimer += deltaTime;
                    if (allEggsDead || stateDurationTimer >= RaisedStateDuration)
                    {
                        // For example, a roll of 0.1 is below REPEAT_CHANCE and sends the boss
                        // back to Lowered, while 0.6 moves on to GoingMiddle.
                        double chance = ParisMath.GetRandom();
                        if (chance < REPEAT_CHANCE)
                        {
                            fsm.ChangeState((byte)VonGuuStates.Lowered);
                        }
                        else
                        {
                            fsm.ChangeState((byte)VonGuuStates.GoingMiddle);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Middle, Machine states
        /// <summary>
        /// Waits for the machine to finish moving to the middle, then enters Middle.
        /// </summary>
        void StateGoingMiddle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    machine.GoingMiddle();
                    break;
                case FSM.StateStep.End:
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    base.Position = machine.Position;
                    if (machine.IsStateDone(BossVonGuuMachine.States.GoingMiddle))
                    {
                        fsm.ChangeState((byte)VonGuuStates.Middle);
                    }
                    break;
            }
        }

        /// <summary>
        /// Switch phase. While the machine is electrified, popped switches turn out and the rest
        /// stay active; once all are popped, the boss leaves the machine. Outside the electric
        /// window the switches are invincible. The state also ends, back to Lowered, after
        /// MiddleStateDuration, and every exit makes the switches invincible again.
        /// </summary>
        void StateMiddle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        stateDurationTimer = 0;
                        machine.MiddleDuration = MiddleStateDuration;
                    }
                    break;
                case FSM.StateStep.End:
                    {
                        for (int i = 0; i < switches.Count; i++)
                        {
                            switches[i].TurnInvincible();
                        }
                    }
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    base.Position = machine.Position;
                    stateDurationTimer += deltaTime;
                    if (stateDurationTimer >= MiddleStateDuration)
                    {
                        fsm.ChangeState((byte)VonGuuStates.Lowered);
                    }

                    // The switch states are refreshed every update, so a switch popped mid-window
                    // goes dark on the next frame.
                    if (machine.IsMiddleStateElectricity)
                    {
                        for (int i = 0; i < switches.Count; i++)
                        {
                            if (switches[i].HasBeenPopped)
                            {
                                switches[i].TurnOut();
                            }
                            else
                            {
                                switches[i].Activate();
                            }
                        }
                        bool allPopped = true;
                        for (int i = 0; i < switches.Count; i++)
                        {
                            if (!switches[i].HasBeenPopped)
                            {
                                allPopped = false;
                                break;
                            }
                        }
                        if (allPopped)
                        {
                            fsm.ChangeState((byte)VonGuuStates.ExitMachine);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < switches.Count; i++)
                        {
                            switches[i].TurnInvincible();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns the switches off and has the machine prepare for the laser. Once it is ready, the
        /// boss fades in over the first half of ExitMachineDuration and the door opens. After the
        /// door finishes, the going-out animation plays once before the laser warning starts.
        /// </summary>
        void StateExitMachine(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    for (int i = 0; i < switches.Count; i++)
                    {
                        switches[i].TurnOut();
                    }
                    machine.GetReadyForLaserScan(); //door closes here                       
                    
                    stateDurationTimer = 0;
                    break;
                case FSM.StateStep.End:
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    base.Position = machine.Position;
                    if (machine.IsReadyForLaserScan())
                    {
                        stateDurationTimer += deltaTime;
                        if (stateDurationTimer <= ExitMachineDuration / 2)
                        {
                            Animator.AnimColor = new Color(Color.White, ParisMath.Lerp(0, 1, stateDurationTimer/ (ExitMachineDuration/ 2)));
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= ExitMachineDuration / 2)
                                machine.OpenDoor();
                        }
                        else
                        {
                            if (machine.IsStateDone(BossVonGuuMachine.States.OpenDoor))
                            {
                                // The animation is assigned only once, so later frames do not
                                // restart it and Finished can become true.
                                if (Animator.CurrentAnimation != 46)
                                {
                                    Animator.CurrentAnimation = 46; //GoingOutTagAnimation
                                }

                                if (Animator.CurrentAnimation == 46 && Animator.Finished)
                                {
                                    fsm.ChangeState((byte)VonGuuStates.LaserScanWarning);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

        #region LaserScan
        /// <summary>
        /// Aims the laser at the player and makes the boss hittable. The boss plays its body
        /// animation, then the arm charge, then draws a laser that grows from laserStartPosition to
        /// the ray's end over LaserScanWarningDuration, after which the sweep starts. A phase
        /// advance at any point cancels the attack.
        /// </summary>
        void StateLaserScanWarning(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        Animator.AnimColor = Color.White;
                        AudioManager.Singleton.PlaySound(SOUND_LASER_WARNING_AIM, -1);
                        Animator.CurrentAnimation = 51;
                        BodyComponent.Enabled = true;
                        machine.GoDisabled();
                        stateDurationTimer = 0;
                        // The aim angle is taken from the direction between the body and the
                        // player; laserDirection is then derived from it so that CheckLaser casts
                        // along the same line.
                        laserAngle = ParisMath.Angle(Vector3.Normalize(player.Position - BodyComponent.Position));
                        laserDirection = ParisMath.Vector2FromAngle(laserAngle);
                        laserStartPosition = Position2D + ArmOffset + Vector2.Transform(LaserOffset, Matrix.CreateRotationZ(laserAngle));
                        warningState = LaserWarningStates.BodyPreAttack;

                        RigidBody body = null;
                        // Run once here only to fill laserEndPosition, which the growing warning
                        // line lerps toward; the hit result is ignored, so the warning never deals
                        // damage.
                        CheckLaser(out body);
                    }
                    break;
                case FSM.StateStep.End:
                    break;
                case FSM.StateStep.LateRender:
                    switch (warningState)
                    {
                        case LaserWarningStates.BodyPreAttack:
                            break;
                        case LaserWarningStates.LaserPreAttack:
                            RenderArm();
                            break;
                        case LaserWarningStates.LaserExpanding:
                            RenderArm();
                            Vector2 off = Vector2.Transform(LaserOffset, Matrix.CreateRotationZ(laserAngle));
                            // The drawn end is lerped by elapsed/LaserScanWarningDuration clamped
                            // to 0..1. With 0.25 s and 0.1 s elapsed, for example, the line is
                            // drawn 40% of the way toward laserEndPosition.
                            Renderer.Singleton.DrawLine(Position2D + ArmOffset + off, ParisMath.Lerp(laserStartPosition, laserEndPosition, ParisMath.Clamp(stateDurationTimer / LaserScanWarningDuration, 0, 1)), LASER_WIDTH + 2, LASER_OUTER_COLOR, 0.1f);
                            Renderer.Singleton.DrawLine(Position2D + ArmOffset + off, ParisMath.Lerp(laserStartPosition, laserEndPosition, ParisMath.Clamp(stateDurationTimer / LaserScanWarningDuration, 0, 1)), LASER_WIDTH, LASER_INNER_COLOR, 0.1f);
                            break;
                    }
                    break;
                case FSM.StateStep.Update:
                    // The phase check comes first, so a boss damaged during the warning switches
                    // to EnterMachine or GoingDesperate instead of firing.
                    if (ShouldAdvancePhase && HP > 0)
                    {
                        IncreasePhaseAndChooseNextState();
                    }
                    else if (stateDurationTimer >= LaserScanWarningDuration)
                    {
                        fsm.ChangeState((byte)VonGuuStates.LaserScan);
                    }
                    switch (warningState)
                    {
                        case LaserWarningStates.BodyPreAttack:
                            //wait till the animation ends before playing laser pre-attack
                            if (Animator.Finished)
                            {
                                AudioManager.Singleton.PlaySound(SOUND_LASER_PRE_ATTACK, -1);
                                arm.CurrentAnimation = 73;
                                Animator.CurrentAnimation = 43;
                                warningState = LaserWarningStates.LaserPreAttack;
                            }
                            break;
                        case LaserWarningStates.LaserPreAttack:
                            if (arm.Finished)
                            {
                                AudioManager.Singleton.PlaySound(SOUND_LASER_IDLE, -1);
                                arm.CurrentAnimation = 44;
                                warningState = LaserWarningStates.LaserExpanding;
                            }
                            break;
                        case LaserWarningStates.LaserExpanding:
                            // The timer advances only in this step, so the warning length counts
                            // from when the laser starts to grow, not from the state's start.
                            AudioManager.Singleton.PlaySound(SOUND_LASER_IDLE, -1);
                            stateDurationTimer += deltaTime;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Rotates the laser around the boss, damaging the player each frame the ray reaches them
        /// before any wall, for LaserRotation turns of LaserScanDuration each. A phase advance ends
        /// it early.
        /// </summary>
        void StateLaserScan(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    stateDurationTimer = 0f;
                    laserRotationCount = 0;

                    // The sweep direction comes from which side of the player the warning laser
                    // ended on. If both have the same X, the sign is zero and the angle does not
                    // change.
                    float playerSide = Math.Sign(laserEndPosition.X - player.Position.X);

                    // For example, with LaserScanDuration 4 and a positive sign, the speed is 2π/4
                    // ≈ 1.571 rad/s, which gives one full turn per period.
                    laserAngleSpeed = MathHelper.TwoPi * playerSide / LaserScanDuration;
                    break;
                case FSM.StateStep.End:
                    // The looping laser sound is stopped on every exit, including exits by phase
                    // advance.
                    AudioManager.Singleton.StopSound(SOUND_LASER_IDLE);
                    break;
                case FSM.StateStep.LateRender:
                    RenderArm();
                    Vector2 off = Vector2.Transform(LaserOffset, Matrix.CreateRotationZ(laserAngle));
                    Renderer.Singleton.DrawLine(Position2D + ArmOffset + off, laserEndPosition, LASER_WIDTH + 2, LASER_OUTER_COLOR, 0.1f);
                    Renderer.Singleton.DrawLine(Position2D + ArmOffset + off, laserEndPosition, LASER_WIDTH, LASER_INNER_COLOR, 0.1f);
                    laserSplash.SetPosition(laserEndPosition);
                    laserSplash.Render(0.1f);
                    break;
                case FSM.StateStep.Update:
                    AudioManager.Singleton.PlaySound(SOUND_LASER_IDLE, -1);
                    // The direction is read before the angle advances, so each frame's ray uses
                    // the previous frame's angle.
                    laserDirection = ParisMath.Vector2FromAngle(laserAngle);
                    laserAngle += laserAngleSpeed * deltaTime;
                    RigidBody hurt = null;
                    if (CheckLaser(out hurt))
                    {
                        Player p = (Player)hurt.Owner;
                        // CheckLaser returned true only when the hit body's owner is a Player, so
                        // the cast is valid here. Damage is applied on every frame of contact.
                        p.DoDamage(this, new DamageInfo(this, LaserDamage, DamageFlag.EnemyBullet));
                    }
                    stateDurationTimer += deltaTime;
                    if (ShouldAdvancePhase && HP > 0)
                    {
                        IncreasePhaseAndChooseNextState();
                    }
                    else if (stateDurationTimer >= LaserScanDuration)
                    {
                        laserRotationCount++;
                        // The timer resets for each extra turn. With LaserRotation 2, the second
                        // time LaserScanDuration is reached moves the boss to LaserScanWait.
                        if (laserRotationCount < LaserRotation)
                        {
                            stateDurationTimer = 0f;
                        }
                        else
                        {
                            fsm.ChangeState((byte)VonGuuStates.LaserScanWait);
                        }
                    }

                    break;
            }

        }

        /// <summary>
        /// Laughs for LaserScanWait seconds after the sweep, then goes back into the machine unless
        /// a phase advance comes first.
        /// </summary>
        void StateLaserScanWait(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    stateDurationTimer = 0;

                    AudioManager.Singleton.PlaySound(SOUND_INTRO_LAUGH, -1);
                    Animator.CurrentAnimation = 50; //Same as start laugh animation.
                    break;
                case FSM.StateStep.End:
                    break;
                case FSM.StateStep.LateRender: 
                    break;
                case FSM.StateStep.Update:
                    stateDurationTimer += deltaTime;
                    if (ShouldAdvancePhase && HP > 0)
                    {
                        IncreasePhaseAndChooseNextState();
                    }
                    else if (stateDurationTimer >= LaserScanWait)
                    {
                        fsm.ChangeState((byte)VonGuuStates.EnterMachine);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Returns the boss into the machine with the same door and switch sequence as the intro,
        /// reusing introState from GoingIn onward but skipping the battle intro HUD wait. After
        /// EnterMachineWaitDuration it returns to Lowered. In parallel, after
        /// EnterMachineReactivationDelay, the machine is driven through its FromDisabledToNormal
        /// transition with the Init step once and Update steps afterwards.
        /// </summary>
        void StateEnterMachine(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            { 
                case FSM.StateStep.Init:
                    // The popped flags are cleared so that the next Middle state needs every
                    // switch popped again.
                    for (int i = 0; i < switches.Count; i++)
                    {
                        switches[i].HasBeenPopped = false;
                    }
                    AudioManager.Singleton.PlaySound(SOUND_INTRO_GOING_IN, -1);
                    Animator.CurrentAnimation = 45;//GoingIn | Going Out
                    // The boss cannot be hurt again until the next laser warning.
                    BodyComponent.Enabled = false;
                    introAnimationCount = 0;
                    introState = IntroStates.GoingIn;
                    enterMachineTimer = 0f;
                    doEnterMachineFade = false;
                    break;
                case FSM.StateStep.End:                    
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    // The Init call is made on the frame the delay is reached, with the timer just
                    // reset to 0; every later frame passes Update with the real deltaTime.
                    if (doEnterMachineFade)
                    {
                        machine.FromDisabledToNormal(FSM.StateStep.Update, deltaTime);
                    }
                    else if(enterMachineTimer >= EnterMachineReactivationDelay)
                    {
                        enterMachineTimer = 0;
                        doEnterMachineFade = true;
                        machine.FromDisabledToNormal(FSM.StateStep.Init, enterMachineTimer);
                    }
                    enterMachineTimer += deltaTime;
                    switch (introState)
                    {
                        case IntroStates.GoingIn:
                            if (Animator.Finished)
                            {
                                InstancePriority = PrioritySettings.Priority.BossVonGuu - 1;
                                this.UpdatePriority();
                                introAnimationCount = 0;
                                Animator.CurrentAnimation = 48; //FillingInBeforeClosing animation
                                introState = IntroStates.FillingInBeforeDoor;
                            }
                            break;
                        case IntroStates.FillingInBeforeDoor:
                            if (Animator.Finished)
                            {
                                introAnimationCount++;
                                if (introAnimationCount < IntroFillingInBeforeClosing)
                                {
                                    Animator.Replay();
                                }
                                else
                                {
                                    Animator.Replay();
                                    machine.CloseDoor();
                                    introAnimationCount = 0;
                                    introState = IntroStates.FillingInClosingDoor;
                                }
                            }
                            break;
                        case IntroStates.FillingInClosingDoor:
                            if (Animator.Finished)
                            {
                                introAnimationCount++;
                                if (introAnimationCount < IntroFillingCloseDoor)
                                {
                                    Animator.Replay();
                                }
                                else
                                {
                                    introAnimationCount = 0;
                                    Animator.CurrentAnimation = 47;
                                    introState = IntroStates.DoorFillingIn;
                                }
                            }
                            break;
                        case IntroStates.DoorFillingIn:
                            if (machine.IsStateDone(BossVonGuuMachine.States.CloseDoor))
                            {
                                for (int i = 0; i < switches.Count; i++)
                                {
                                    switches[i].Activate();
                                }
                                introState = IntroStates.SwitchWarning;
                                stateDurationTimer = 0f;
                            }
                            break;
                        case IntroStates.SwitchWarning:
                            // Same fade as the intro: alpha drops from 1 to 0 over FadeoutDuration
                            // inside the longer switch warning.
                            Animator.AnimColor = new Color(Color.White, ParisMath.Lerp(1, 0, stateDurationTimer / FadeoutDuration));
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= IntroSwitchWarning)
                            {
                                for (int i = 0; i < switches.Count; i++)
                                {
                                    switches[i].TurnInvincible();
                                }
                                introState = IntroStates.Wait;
                                stateDurationTimer = 0;
                            }
                            break;
                        case IntroStates.Wait:
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= EnterMachineWaitDuration)
                            {
                                fsm.ChangeState((byte)VonGuuStates.Lowered);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Plays the teleport-out animation, hides the boss when it ends, and waits for the machine
        /// to finish crashing before starting the desperate loop. The boss cannot be hit
        /// throughout.
        /// </summary>
        void StateGoingDesperate(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    laserAngle = 0;
                    AudioManager.Singleton.PlaySound(SOUND_TELEPORT_OUT, -1);
                    Animator.CurrentAnimation = 53;
                    BodyComponent.Enabled = false;
                    machine.GoingCrashed();
                    break;
                case FSM.StateStep.End:
                    break;
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        Animator.Visible = false;
                    }
                    if (machine.IsStateDone(BossVonGuuMachine.States.GoingCrashed))
                    {
                        fsm.ChangeState((byte)VonGuuStates.Desperate);
                    }
                    break;
            }
        }

        /// <summary>
        /// Final loop with no further phase changes. The boss appears at shuffled teleport points
        /// facing the player, becomes hittable, fires a three-bullet spread, laughs, and teleports
        /// out, repeating until death. stateDurationTimer advances at the end of every update step,
        /// whatever the sub-step.
        /// </summary>
        void StateDesperate(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The points are shuffled so the order differs each time; the index walks the
                    // shuffled list and reshuffles once every point has been used.
                    teleportPoints.Shuffle(ParisMath.GetDefaultRandomStream());
                    teleportationPointIndex = 0;
                    stateDurationTimer = 0;
                    desperateState = DesperateState.TeleportWait;
                    BodyComponent.Enabled = false;
                    laserAngle = 0f;
                    arm.CurrentAnimation = 59; //set arm to idle or will show one frame of arm flying last position of it
                    break;
                case FSM.StateStep.End:                    
                    break;
                case FSM.StateStep.LateRender:
                    // The arm is drawn only during the aiming pose of the shot.
                    if (Animator.Visible && Animator.CurrentAnimation == 43)
                    {
                        RenderArm(); 
                    }
                    break;
                case FSM.StateStep.Update:
                    switch (desperateState)
                    {
                        case DesperateState.TeleportOut:
                            if(Animator.Finished)
                            {
                                Animator.Visible = false;
                                stateDurationTimer = 0;
                                desperateState = DesperateState.TeleportWait;
                            }
                            break;
                        case DesperateState.TeleportWait:
                            if (stateDurationTimer >= DesperateTeleportDelay)
                            {
                                BossVonGuuTeleportationPoint point = teleportPoints[teleportationPointIndex];
                                BodyComponent.Position = point.Position;
                                teleportationPointIndex++;
                                if (teleportationPointIndex >= teleportPoints.Count)
                                {
                                    teleportPoints.Shuffle(ParisMath.GetDefaultRandomStream());
                                    teleportationPointIndex = 0;
                                }

                                float side = player.Position.X - BodyComponent.Position.X;

                                Animator.Visible = true;
                                // Flips the body to face the player. The arm and bullet offsets
                                // below are mirrored from this flag.
                                Animator.HorizontalFlipped = side < 0;
                                AudioManager.Singleton.PlaySound(SOUND_TELEPORT_IN, -1);
                                Animator.CurrentAnimation = 52;
                                desperateState = DesperateState.TeleportIn;
                            }
                            break;
                        case DesperateState.TeleportIn:
                            if (Animator.Finished)
                            {
                                AudioManager.Singleton.PlaySound(SOUND_SHOOT, -1);
                                Animator.CurrentAnimation = 51;
                                // The body is enabled from the end of the teleport-in animation
                                // until the teleport-out starts, which is the only window when it
                                // can be hit.
                                BodyComponent.Enabled = true;
                                desperateState = DesperateState.Shoot;
                            }
                            break;
                        case DesperateState.Shoot:
                            if (Animator.Finished)
                            {
                                // A finished warning animation switches to the aim pose and fires,
                                // and the aim pose then finishing switches to the laugh. Each
                                // transition happens once, because the animation has changed by
                                // the next check.
                                if (Animator.CurrentAnimation == 51)
                                {
                                    Animator.CurrentAnimation = 43;
                                    Vector3 laserDir = Vector3.Normalize(player.Position - BodyComponent.Position);
                                    laserAngle = ParisMath.Angle(laserDir);

                                    // The centre bullet flies straight at the player at 1.5 times
                                    // the configured VonGuuEnemyBullet speed, from the mirrored
                                    // arm point plus the mirrored laser offset.
                                    Projectile.Spawn(this, Position +
                                                                        ParisMath.ToVector3(ParisMath.InvertFacing(ArmOffset, !Animator.HorizontalFlipped)) +
                                                                        ParisMath.ToVector3(ParisMath.InvertFacing(LaserOffset, !Animator.HorizontalFlipped)),
                                                                        BulletData.GetInfo(ProjectileSettingType.VonGuuEnemyBullet).Speed * 1.5f * ParisMath.Vector3FromAngle(laserAngle),
                                                                        new DamageInfo(this, ShootDamage, DamageFlag.None),
                                                                        ProjectileSettingType.VonGuuEnemyBullet,
                                                                        BulletFlags.None,
                                                                        false);

                                    // Side bullets get an angle offset of (i / 2 + 1) · π/8,
                                    // negative for even i. With 2 bullets, i = 0 gives -π/8 and i
                                    // = 1 gives +π/8, so the volley fans 22.5° to each side of the
                                    // centre shot.
                                    int bulletCount = 2;
                                    for (int i = 0; i < bulletCount; i++)
                                    {
                                        Projectile.Spawn(this, Position +
                                                                                ParisMath.ToVector3(ParisMath.InvertFacing(ArmOffset, !Animator.HorizontalFlipped)) +
                                                                                ParisMath.ToVector3(ParisMath.InvertFacing(LaserOffset, !Animator.HorizontalFlipped)),
                                            BulletData.GetInfo(ProjectileSettingType.VonGuuEnemyBullet).Speed * 1.5f * ParisMath.Vector3FromAngle(laserAngle + (i / 2 + 1) * (MathHelper.PiOver4 / 2) * (i % 2 == 0 ? -1 : 1)),
                                                              new DamageInfo(this, ShootDamage, DamageFlag.None),
                                                              ProjectileSettingType.VonGuuEnemyBullet,
                                                              BulletFlags.None,
                                                              false);
                                    }

                                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom(ParisMath.GetDefaultRandomStream(), SOUND_SHOOT_FIRE_FIRST, SOUND_SHOOT_FIRE_LAST), -1);
                                }
                                else if (Animator.CurrentAnimation == 43)
                                {
                                    Animator.CurrentAnimation = 50; //same as start laugh animation.
                                    stateDurationTimer = 0;
                                }
                            }
                            // The laugh starts with the timer at 0, so the boss teleports out
                            // after DesperateAfterShootDuration of laughing.
                            if (Animator.CurrentAnimation == 50 && stateDurationTimer >= DesperateAfterShootDuration)
                            {
                                BodyComponent.Enabled = false;
                                AudioManager.Singleton.PlaySound(SOUND_TELEPORT_OUT, -1);
                                Animator.CurrentAnimation = 53;
                                desperateState = DesperateState.TeleportOut;
                            }
                            break;
                    }
                    stateDurationTimer += deltaTime;
                    break;
            }
        }
        #endregion

        #region Boss and Enemy overridden methods.
        public override bool IsBoss
        {
            get 
            {
                return true;
            }
        }

        public override bool IsReadyForBattle
        {
            get
            {
                return isReadyForBattle;
            }
        }

        /// <summary>
        /// HP level at which the next phase starts: MaxHP / ATTACK_PHASES × (3 - phaseNumber),
        /// using integer division. With MaxHP 400, the thresholds are 300, 200 and 100 for phases
        /// 0, 1 and 2. With MaxHP 10, the division gives 2, so phase 0 switches at 6.
        /// </summary>
        int PhaseSwitchHP
        {
            get
            {
                return MaxHP / ATTACK_PHASES * (ATTACK_PHASES - 1 - phaseNumber);
            }
        }

        /// <summary>
        /// True once HP has fallen to or below the current phase threshold. The laser states check
        /// it together with HP &gt; 0 so that a killing blow leads to death handling instead of a
        /// phase change.
        /// </summary>
        bool ShouldAdvancePhase
        {
            get
            {
                return HP <= PhaseSwitchHP;
            }
        }

        /// <summary>
        /// Death sequence with two branches chosen by GameInfo.IsBossHappy: a looping laugh, or a
        /// going-out animation with a spawned spinning head. Either way the machine crashes, music
        /// stops, BossDeath is sent once, and the dead flag is set DeathWaitDuration after the
        /// branch's wait begins.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Base handling runs first, and the flips are then cleared so the death
                        // animations and head offset use the unflipped facing.
                        base.StateDead(stateStep, deltaTime);
                        Animator.HorizontalFlipped = false;
                        arm.HorizontalFlipped = false;
                        BodyComponent.Enabled = false;
                        machine.GoingCrashed();
                        stateDurationTimer = 0f;
                        deathSentMessage = false;
                        introAnimationCount = 0;
                        if (GameInfo.Singleton.IsBossHappy)
                        {
                            Animator.CurrentAnimation = 60;
                        }
                        else
                        {
                            AudioManager.Singleton.PlaySound(SOUND_GOING_OUT, -1);
                            Animator.CurrentAnimation = 69;
                            head = BossVonGuuHead.Spawn(Position + DeadHeadOffset);
                        }
                        AudioManager.Singleton.StopMusic(0f);
                        break;
                    }
                case FSM.StateStep.End:
                case FSM.StateStep.LateRender:
                    break;
                case FSM.StateStep.Update:
                    {
                        if (!deathSentMessage)
                        {
                            SendMessageAll(MessageType.BossDeath, null);
                            deathSentMessage = true;
                        }

                        // In the happy branch the timer starts with the laugh, and the laugh sound
                        // replays every fifth loop of the animation.
                        if (GameInfo.Singleton.IsBossHappy)
                        {
                            if (Animator.CurrentAnimation == 60 && Animator.Finished)
                            {
                                AudioManager.Singleton.PlaySound(SOUND_INTRO_LAUGH, -1);
                                Animator.CurrentAnimation = 50;
                            }
                            if (Animator.CurrentAnimation == 50)
                            {
                                stateDurationTimer += deltaTime;
                                if (!dead && stateDurationTimer >= DeathWaitDuration)
                                    dead = true;
                                if (Animator.Finished)
                                {
                                    ++introAnimationCount;
                                    if (introAnimationCount >= 5)
                                    {
                                        AudioManager.Singleton.PlaySound(SOUND_INTRO_LAUGH, -1);
                                        introAnimationCount = 0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In the other branch the wait starts only after the spawned head
                            // reports it is done.
                            if (head != null && head.IsDone)
                            {
                                stateDurationTimer += deltaTime;
                                if (!dead && stateDurationTimer >= DeathWaitDuration)
                                    dead = true;
                            }
                            // After the going-out animation, the follow-up animation is set and
                            // the bounty card is unlocked. Because the animation changes, both
                            // happen only once.
                            if (Animator.CurrentAnimation == 69 && Animator.Finished)
                            {
                                Animator.CurrentAnimation = 68;
                                UnlockHardcoreCard(BountyTypes.BountyC);
                            }
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
