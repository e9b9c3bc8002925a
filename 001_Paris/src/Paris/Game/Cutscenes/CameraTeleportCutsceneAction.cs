/*
 * Moves the scene camera instantly to a point given relative to the cutscene player's position.
 * Start picks the active scene's current camera, falling back to the first GameCamera2d in the
 * scene, sets ForceReset and then writes the new position; TargetPosition round-trips as two
 * floats.
 */
#region Using Statements
using System;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.System.Input;
using Microsoft.Xna.Framework;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Camera Teleport")]
    public class CameraTeleportCutsceneAction : CutsceneAction, INeedCutscenePlayer
    {
        // fields

        Vector2 targetPosition;

        // properties

        [Browsable(false), XmlIgnore]
        public CutscenePlayer CutscenePlayer { get; set; }

        [Category("Specific")]
        public Vector2 TargetPosition
        {
            get { return targetPosition; }
            set { targetPosition = value; updateUIDisplay(); }
        }
        
        public override string UIDisplay
        {
            get { return String.Format("{0} to {1}", "Teleport camera", TargetPosition); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            // If no current camera is set and no GameCamera2d exists, FirstOrDefault yields null
            // and the assignments below throw.
            var camera = Scene2d.Active.CurrentCamera != null ? Scene2d.Active.CurrentCamera : Scene2d.Active.GetGameObjectsOfType<GameCamera2d>().FirstOrDefault();
            // TargetPosition is an offset: a player at (100,50) with TargetPosition (20,-10) puts
            // the camera at (120,40).
            Vector2 targetPos = CutscenePlayer.Position2D + TargetPosition;
            camera.ForceReset = true;
            camera.Position2D = targetPos;
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // X is read before Y, matching Write.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            TargetPosition = new Vector2(x, y);
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(TargetPosition.X);
            writer.Write(TargetPosition.Y);
        }
    }
}
