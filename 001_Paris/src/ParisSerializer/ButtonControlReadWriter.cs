/*
 * Converts a ButtonControl to and from a binary stream and lists what it depends on. Read and
 * Write both run the base MenuObjectReadWriter step first, so the shared menu-object data always
 * comes before the button's own fields in the stream. Those own fields are handled only while
 * ParisObject.SerializingInstances is true. Read must consume them in exactly the order Write
 * emits them, because nothing in the stream marks where one value ends.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Paris;
using Paris.Menu;
using Paris.System;
using Paris.Game;
using Paris.Game.Menu.Control;
using Paris.Engine.Graphics;
using Paris.Game.Data;
using Paris.Engine;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
    public class ButtonControlReadWriter : MenuObjectReadWriter
    {
        /// <summary>
        /// Returns the fully qualified name of the control type whose fields Read and Write handle.
        /// </summary>
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.ButtonControl";
        }

        /// <summary>
        /// obj is passed by ref, so when the caller passes null, the new ButtonControl created here
        /// is handed back; an existing instance is filled in place.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new ButtonControl();
            }

            base.Read(reader, ref obj);
            ButtonControl buttonControl = (ButtonControl)obj;
            if (ParisObject.SerializingInstances)
            {
                buttonControl.Alignement = (Renderer.Alignment)reader.ReadInt32();
                buttonControl.Button = (ButtonRender.BRButtons)reader.ReadInt32();
                buttonControl.Case = (TextCase)reader.ReadInt32();
                // A Vector2 travels as two 4-byte floats, X then Y; an offset of (2, 3) is read
                // back from the pair 2.0 and 3.0.
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                buttonControl.DropShadowOffset = new Vector2(x, y);
                buttonControl.Text = (LocID)reader.ReadInt32();
                // The colour takes four single bytes in R, G, B, A order, matching Write; opaque
                // white is 255, 255, 255, 255.
                byte r = reader.ReadByte();
                byte g = reader.ReadByte();
                byte b = reader.ReadByte();
                byte a = reader.ReadByte();
                buttonControl.TextColor = new Color((int)r, (int)g, (int)b, (int)a);
                buttonControl.TextFont = (FontData.FontType)reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            ButtonControl buttonControl = (ButtonControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // Each enum is written as a 4-byte Int32, which Read casts back to the same enum
                // type.
                writer.Write((Int32)buttonControl.Alignement);
                writer.Write((Int32)buttonControl.Button);
                writer.Write((Int32)buttonControl.Case);
                writer.Write((Single)buttonControl.DropShadowOffset.X);
                writer.Write((Single)buttonControl.DropShadowOffset.Y);
                writer.Write((Int32)buttonControl.Text);
                writer.Write((Byte)buttonControl.TextColor.R);
                writer.Write((Byte)buttonControl.TextColor.G);
                writer.Write((Byte)buttonControl.TextColor.B);
                writer.Write((Byte)buttonControl.TextColor.A);
                writer.Write((Int32)buttonControl.TextFont);
            }
        }

        /// <summary>
        /// Extends the base list with this read-writer's name, a serializer source path and the
        /// enum types that the stream stores as integers; a '+' in a name is .NET's notation for a
        /// nested type.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            ButtonControl buttonControl = (ButtonControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.ButtonControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\ButtonControlSerializer.cs");
            list.Add("Paris.FontData+FontType");
            list.Add("Paris.Engine.Graphics.ButtonRender+BRButtons");
            list.Add("Paris.Menu.TextCase");
            list.Add("Paris.Game.Data.LocID");
            list.Add("Paris.Engine.Graphics.Renderer+Alignment");
            return list;
        }

    }

}
