/*
 * Serializes a MinimapControl. After the base MenuObjectReadWriter data come the AlignBottom flag
 * and two Vector2 sizes, read and written in the same order while ParisObject.SerializingInstances
 * is true.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Paris;
using Paris.System;
using Paris.Game;
using Paris.Game.Menu.Control;
using Paris.Engine.Graphics;
using Paris.Game.Data;
using Paris.Engine;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
    public class MinimapControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.MinimapControl";
        }

        /// <summary>
        /// A null obj is replaced by a new MinimapControl that reaches the caller through ref.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new MinimapControl();
            }

            base.Read(reader, ref obj);
            MinimapControl minimapControl = (MinimapControl)obj;
            if (ParisObject.SerializingInstances)
            {
                minimapControl.AlignBottom = reader.ReadBoolean();
                // Each Vector2 is rebuilt from two floats, X first; a CellSize of (8, 8) is read
                // as 8.0 then 8.0.
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                minimapControl.CellSize = new Vector2(x, y);
                float x2 = reader.ReadSingle();
                float y2 = reader.ReadSingle();
                minimapControl.MapSize = new Vector2(x2, y2);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            MinimapControl minimapControl = (MinimapControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // The flag takes one byte and each size takes eight, so this type adds 1 + 8 + 8 =
                // 17 bytes.
                writer.Write(minimapControl.AlignBottom);
                writer.Write((Single)minimapControl.CellSize.X);
                writer.Write((Single)minimapControl.CellSize.Y);
                writer.Write((Single)minimapControl.MapSize.X);
                writer.Write((Single)minimapControl.MapSize.Y);
            }
        }

        /// <summary>
        /// Lists only the base entries, this read-writer and its serializer source path; the sizes
        /// are plain values, not assets.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            MinimapControl minimapControl = (MinimapControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.MinimapControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\MinimapControlSerializer.cs");
            return list;
        }

    }

}
