using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris;
using System.ComponentModel;
using System.IO;

namespace Paris.Game.Cutscenes
{
    /// <summary>
    /// The play animation cutscene action.
    /// </summary>
    [DisplayName("Play Animation")]
	public class PlayAnimationCutsceneAction : CutsceneAction
	{
        #region Fields
        /// <summary>
        /// The loop count.
        /// </summary>
        private int loopCount;

        /// <summary>
        /// The loop.
        /// </summary>
        private int loop = -1;

        /// <summary>
        /// The animation.
        /// </summary>
        private int animation;
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the animation.
        /// </summary>
        [Category("Specific")]
        public int Animation
        {
            get
            {
                return this.animation;
            }
            set
            {
                this.animation = value;
                this.updateUIDisplay();
            }
        }

        /// <summary>
        /// Gets or sets the loop.
        /// </summary>
        [Category("Specific")]
        public int Loop
        {
            // A Loop of 0 or less (the default is -1) means no replays. A positive value asks for
            // that many replays before the action can finish.
            get
            {
                return this.loop;
            }
            set
            {
                this.loop = value;
                this.updateUIDisplay();
            }
        }

        /// <summary>
        /// Gets a value indicating whether is done.
        /// </summary>
        public override bool IsDone
        {
            get
            {
                // Casts that are not an AnimationCutsceneCast, including a null cast, have nothing
                // to wait for and count as done at once.
                if (this.CastInstance is AnimationCutsceneCast)
                {
                    AnimationCutsceneCast cast = (AnimationCutsceneCast)this.CastInstance;

                    // Done needs the animator to be finished and, for a positive Loop, at least
                    // Loop replays already triggered. For example, with Loop 2, loopCount must
                    // have reached 2.
                    bool loopDone = this.Loop > 0 ? this.loopCount >= this.loop : true;
                    if (cast.Animator.Finished)
                    {
                        return loopDone;
                    }

                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets the ui display.
        /// </summary>
        public override string UIDisplay
        {
            get
            {
                string loop = this.Loop > 0 ? string.Format(" {0} times", this.loop) : string.Empty;

                return string.Format("Play Animation {0} on '{1}'{2}", this.Animation, this.CastName, loop);
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// The start.
        /// </summary>
        /// <param name="cast">
        /// The cast.
        /// </param>
        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            AnimationCutsceneCast animationCast = cast as AnimationCutsceneCast;

            if (animationCast != null)
            {
                animationCast.Animator.CurrentAnimation = Animation;
            }

            // The replay count restarts with each Start.
            this.loopCount = 0;
        }

        /// <summary>
        /// The tick.
        /// </summary>
        /// <param name="deltaTime">
        /// The delta time.
        /// </param>
        public override void Tick(float deltaTime)
        {
            AnimationCutsceneCast animationCast = this.CastInstance as AnimationCutsceneCast;
            if (animationCast != null)
            {
                // Each time the animation finishes while replays remain, the count goes up and the
                // animation is replayed. This runs before base.Tick so the done check sees the
                // updated count.
                if (animationCast.Animator.Finished && Loop > 0 && loopCount < Loop)
                {
                    ++this.loopCount;
                    animationCast.Animator.Replay();
                }
            }

            base.Tick(deltaTime);
        }

        /// <summary>
        /// The read.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // Animation and then Loop follow the base fields, matching the order in Write.
            this.Animation = reader.ReadInt32();
            this.Loop = reader.ReadInt32();
        }

        /// <summary>
        /// The write.
        /// </summary>
        /// <param name="writer">
        /// The writer.
        /// </param>
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(this.Animation);
            writer.Write(this.Loop);
        }
        #endregion
    }
}
