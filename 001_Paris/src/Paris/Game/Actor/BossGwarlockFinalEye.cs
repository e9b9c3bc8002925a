using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    /// <summary>
    /// One of the four eyes of BossGwarlockFinal. The boss spawns and places them, and its HP is
    /// the sum of theirs; while it warns of an attack it has every eye look where the attack comes
    /// from. A closed or disabled eye cannot be hurt.
    /// </summary>
    public class BossGwarlockFinalEye : Enemy
    {
        public enum EyeAlignments
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight,
        }

        public enum EyeScriptTypes
        {
            Idle,
            Closed,
            WarningLeft,
            WarningRight,
            WarningLeftThenRight,
            WarningRightThenLeft,
            WarningTentacleCenter,
            WarningDown,
            WarningUp,
        }

        /// <summary>
        /// First animation of each eye's group, by EyeAlignments. Every group lists its animations
        /// in the same order as the bottom left one.
        /// </summary>
        private static readonly Sp_boss_gwarlockfinalAnimList[] GROUP_ANIMATIONS = {
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesTopleftClosed,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesToprightClosed,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftClosed,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownrightClosed,
        };

        /// <summary>
        /// The bottom left eye's animation for each script, by EyeScriptTypes. The tentacle
        /// warning has none of its own: each eye looks out to its own side instead.
        /// </summary>
        private static readonly Sp_boss_gwarlockfinalAnimList[] SCRIPT_ANIMATIONS = {
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftIdle,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftClosed,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftWarningleft,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftWarningright,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftWarningleftthenright,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftWarningrightthenleft,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftIdle,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftWarningdown,
            Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftWarningup,
        };

        private EyeAlignments eyeAlignment = EyeAlignments.TopLeft;
        private EyeScriptTypes eyeScript = EyeScriptTypes.Idle;

        public BossGwarlockFinalEye()
        {
            DisapearOnDeath = false;
            HasRespawn = false;
            FlashColor = Color.Transparent;
        }

        public EyeAlignments EyeAlignment
        {
            get { return eyeAlignment; }
            set
            {
                eyeAlignment = value;
                Animator.CurrentAnimation = GetAnimation(eyeScript);
            }
        }

        /// <summary>
        /// Set by the boss while its intro plays: the eye then takes no damage.
        /// </summary>
        public bool DisableEye { get; set; }

        /// <summary>
        /// Drawn over the eye when its alpha is not zero, like the flash over the boss's body.
        /// </summary>
        public Color FlashColor { get; set; }

        public override void Reset()
        {
            base.Reset();
            if (BodyComponent != null)
            {
                BodyComponent.Displacement.Enabled = false;
            }
            DisableEye = false;
            FlashColor = Color.Transparent;
            eyeScript = EyeScriptTypes.Idle;
            Animator.CurrentAnimation = GetAnimation(eyeScript);
        }

        /// <summary>
        /// Plays the animation of a script. The same script is only played again when restart is
        /// set; a dead eye keeps its dead animation.
        /// </summary>
        public void SwitchEyeScript(EyeScriptTypes script, bool restart)
        {
            if (IsDying || IsDead || (script == eyeScript && !restart))
            {
                return;
            }
            eyeScript = script;
            Animator.CurrentAnimation = GetAnimation(script);
        }

        public override bool IsVulnerable
        {
            get { return !DisableEye && eyeScript != EyeScriptTypes.Closed; }
        }

        public override Rectangle GetVulnerabilityBox()
        {
            if (DisableEye)
            {
                return Rectangle.Empty;
            }
            return base.GetVulnerabilityBox();
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            if (stateStep == FSM.StateStep.Enter)
            {
                Animator.CurrentAnimation = (int)GROUP_ANIMATIONS[(int)eyeAlignment] + (int)Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftDead - (int)Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftClosed;
            }
        }

        public override void Render()
        {
            base.Render();
            if (FlashColor.A != 0)
            {
                Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, FlashColor);
            }
        }

        private int GetAnimation(EyeScriptTypes script)
        {
            if (script == EyeScriptTypes.WarningTentacleCenter)
            {
                bool leftEye = eyeAlignment == EyeAlignments.TopLeft || eyeAlignment == EyeAlignments.BottomLeft;
                script = leftEye ? EyeScriptTypes.WarningLeft : EyeScriptTypes.WarningRight;
            }
            return (int)GROUP_ANIMATIONS[(int)eyeAlignment] + (int)SCRIPT_ANIMATIONS[(int)script] - (int)Sp_boss_gwarlockfinalAnimList.Gwarlock4eyesDownleftClosed;
        }
    }
}
