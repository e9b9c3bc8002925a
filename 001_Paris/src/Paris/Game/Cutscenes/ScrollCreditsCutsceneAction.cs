/*
 * Scrolls the credits cast together with a title screen, a background and up to three further
 * casts by adding the same displacement along Y to each Offset every tick. The rate is
 * TitleScreen.CREDITS_SCROLLING_SPEED per second. Start resolves the extra casts from their Guids
 * through CutscenePlayer, which must be assigned before Start. The action is done when the credits
 * cast's last reported Y drops below 0. Only the five Guids are persisted, after the base data.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Paris.Game.Menu;
using Microsoft.Xna.Framework;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Scroll Credits")]
    public class ScrollCreditsCutsceneAction : CutsceneAction, INeedCutscenePlayer
    {
        #region Properties

        [Browsable(false)]
        [XmlIgnore]
        public CutscenePlayer CutscenePlayer { get; set; }

        private CutsceneCast titlescreen;

        private CutsceneCast background;

        private CutsceneCast spaceCaptain;

        private CutsceneCast andThe;

        private CutsceneCast clusterClan;

        public override string UIDisplay
        {
            get
            {
                return string.Format("Scroll Credits with '{0}'", CastName);
            }
        }

        public override bool IsDone
        {
            get
            {
                // Requires the action's cast to be a CreditsCutsceneCast.
                return ((CreditsCutsceneCast)CastInstance).LastPosition.Y < 0;
            }
        }

        [Category("Specific")]
        public Guid TitlescreenCast { get; set; }
        [Category("Specific")]
        public Guid BackgroundCast { get; set; }
        [Category("Specific")]
        public Guid SpaceCaptainCast { get; set; }
        [Category("Specific")]
        public Guid AndTheCast { get; set; }
        [Category("Specific")]
        public Guid ClusterClanCast { get; set; }

        #endregion

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            // Lookups happen at Start rather than at load, since the instances belong to the
            // cutscene being played.
            titlescreen = CutscenePlayer.Cutscene.GetCastInstance(TitlescreenCast);
            background = CutscenePlayer.Cutscene.GetCastInstance(BackgroundCast);
            spaceCaptain = CutscenePlayer.Cutscene.GetCastInstance(SpaceCaptainCast);
            andThe = CutscenePlayer.Cutscene.GetCastInstance(AndTheCast);
            clusterClan = CutscenePlayer.Cutscene.GetCastInstance(ClusterClanCast);
        }

        public override void Tick(float deltaTime)
        {
            // Every cast gets the same per-second displacement, so they move together. For
            // example, speed 30 with a 0.5 s tick moves each by 15 units along Y.
            var delta = TitleScreen.CREDITS_SCROLLING_SPEED * Vector2.UnitY;
            CastInstance.Offset += delta * deltaTime;
            titlescreen.Offset += delta * deltaTime;
            background.Offset += delta * deltaTime;
            // These three are optional and are skipped when their lookup returned null; the title
            // screen and background above are moved without a check.
            if(spaceCaptain != null) spaceCaptain.Offset += delta * deltaTime;
            if(andThe != null) andThe.Offset += delta * deltaTime;
            if(clusterClan != null) clusterClan.Offset += delta * deltaTime;

            base.Tick(deltaTime);
        }

        #region Serialization

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // Field order must match Write.
            TitlescreenCast = reader.ReadGuid();
            BackgroundCast = reader.ReadGuid();
            SpaceCaptainCast = reader.ReadGuid();
            AndTheCast = reader.ReadGuid();
            ClusterClanCast = reader.ReadGuid();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(TitlescreenCast);
            writer.Write(BackgroundCast);
            writer.Write(SpaceCaptainCast);
            writer.Write(AndTheCast);
            writer.Write(ClusterClanCast);
        }

        #endregion
    }
}
