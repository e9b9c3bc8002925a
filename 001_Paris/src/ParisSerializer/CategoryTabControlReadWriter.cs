/*
 * Serializes a CategoryTabControl. After the base MenuObjectReadWriter handles the shared
 * menu-object data, Read and Write exchange the colour scheme and three display flags. They do so
 * only while ParisObject.SerializingInstances is true, and always in the same order.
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
    public class CategoryTabControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.CategoryTabControl";
        }

        /// <summary>
        /// A null obj is replaced with a new CategoryTabControl, which reaches the caller through
        /// the ref parameter; the base step fills it first.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new CategoryTabControl();
            }

            base.Read(reader, ref obj);
            CategoryTabControl categorytabControl = (CategoryTabControl)obj;
            if (ParisObject.SerializingInstances)
            {
                categorytabControl.ColorScheme = (CategoryTabControl.ColorSchemes)reader.ReadInt32();
                // Each flag is one byte on the stream, so the scheme plus three flags take 4 + 3 =
                // 7 bytes after the base data.
                categorytabControl.ShowButtons = reader.ReadBoolean();
                categorytabControl.ShowPercent = reader.ReadBoolean();
                categorytabControl.ShowText = reader.ReadBoolean();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            CategoryTabControl categorytabControl = (CategoryTabControl)obj;
            if (ParisObject.SerializingInstances)
            {
                writer.Write((Int32)categorytabControl.ColorScheme);
                writer.Write(categorytabControl.ShowButtons);
                writer.Write(categorytabControl.ShowPercent);
                writer.Write(categorytabControl.ShowText);
            }
        }

        /// <summary>
        /// Besides the base entries, lists this read-writer, a serializer source path and the
        /// nested ColorSchemes enum, which the stream stores as an integer.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            CategoryTabControl categorytabControl = (CategoryTabControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.CategoryTabControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\CategoryTabControlSerializer.cs");
            list.Add("Paris.Game.Menu.Control.CategoryTabControl+ColorSchemes");
            return list;
        }

    }

}
