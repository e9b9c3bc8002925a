/*
 * Reads and writes a Cutscene as a binary stream of chapters followed by cast entries. Each action
 * or cast entry is stored as its type's full name, then whatever its own Write emits. Read
 * resolves that name with Type.GetType and builds the entry with Activator, so every name written
 * must resolve when read back. GetDendencies lists this serializer, cutscene source files, enums,
 * and every CutsceneAction and CutsceneCast subclass found in loaded, referenced assemblies.
 */
using Paris.Game.Cutscenes;
using Paris.Engine.Context;
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace ParisSerializer
{
    public class CutsceneSerializer : Paris.Engine.BinaryReadWriter
    {
        public override string LinkedClass()
        {
            // Names the class whose instances this serializer handles.
            return "Paris.Game.Cutscenes.Cutscene";
        }

        public override List<string> GetDendencies(object obj)
        {
            // Define in our desired order
            var dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.CutsceneSerializer");
            dependencies.Add("Paris\\Game\\System\\Serializers\\CutsceneSerializer.cs");
            dependencies.Add("Paris\\Game\\Cutscenes\\CutsceneAction.cs");
            dependencies.Add("Paris\\Game\\Cutscenes\\CutsceneCast.cs");
            dependencies.Add("Paris.Game.Data.SndID");
            dependencies.Add("Paris.Game.Data.LocID");
            dependencies.Add("Paris.Game.Cutscenes.FadeType");
            dependencies.Add("Paris.Engine.Graphics.Renderer+Alignment");
            dependencies.Add("Paris.FontData+FontType");
            dependencies.Add("Paris.Game.Effects.ParticlePattern+ParticlePatternTypes");

            // Scans only loaded, non-dynamic assemblies that are referenced by this assembly or
            // are this assembly itself, matched by full name, for subclasses of CutsceneAction or
            // CutsceneCast.
            var assemblies = ContextManager.GetAssemblyList().ToList();
            var assemblyNames = Assembly.GetExecutingAssembly().GetReferencedAssemblies().ToList();
            assemblyNames.Add(Assembly.GetExecutingAssembly().GetName());
            var enemyTypes = new List<Type>();
            foreach (var ass in assemblies)
            {
                var name = ass.GetName();
                var assInList = assemblyNames.Where(an => an.FullName == name.FullName).FirstOrDefault();
                if (!ass.IsDynamic && assInList != null)
                    enemyTypes.AddRange(ass.GetTypes().Where(t => t.IsSubclassOf(typeof(Paris.Game.Cutscenes.CutsceneAction)) || t.IsSubclassOf(typeof(Paris.Game.Cutscenes.CutsceneCast))));
            }

            foreach (var type in enemyTypes)
            {
                // Adding each full type name makes the dependency list cover every concrete action
                // and cast type.
                dependencies.Add(type.FullName);
            }
            return dependencies;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Reading into an existing Cutscene appends to its Chapters and Casting instead of
            // replacing them.
            if (obj == null)
            {
                obj = new Paris.Game.Cutscenes.Cutscene();
            }

            Paris.Game.Cutscenes.Cutscene cutscene = (Paris.Game.Cutscenes.Cutscene)obj;

            // Layout mirrors Write: chapter count; per chapter its name, action count, then type
            // name and payload per action; then cast count, with type name and payload per cast.
            int chapterCount = reader.ReadInt32();
            for (int i = 0; i < chapterCount; i++)
            {
                CutsceneChapter newChapter = new CutsceneChapter();
                newChapter.Name = reader.ReadString();
                int actionCount = reader.ReadInt32();
                for (int j = 0; j < actionCount; j++)
                {
                    string type = reader.ReadString();
                    // The named type needs a public parameterless constructor, and its Read must
                    // consume exactly what its Write produced, or every following entry is
                    // misread.
                    CutsceneAction action = (CutsceneAction)System.Activator.CreateInstance(Type.GetType(type));
                    action.Read(reader);
                    newChapter.Actions.Add(action);
                }
                cutscene.Chapters.Add(newChapter);
            }

            int castCount = reader.ReadInt32();
            for (int i = 0; i < castCount; i++)
            {
                string type = reader.ReadString();
                CutsceneCast cast = (CutsceneCast)System.Activator.CreateInstance(Type.GetType(type));
                cast.Read(reader);
                cutscene.Casting.Add(cast);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            // Base data is written first, ahead of the chapter count.
            base.Write(writer, obj);
            Paris.Game.Cutscenes.Cutscene cutscene = (Paris.Game.Cutscenes.Cutscene)obj;

            writer.Write(cutscene.Chapters.Count);
            for (int i = 0; i < cutscene.Chapters.Count; i++)
            {
                writer.Write(cutscene.Chapters[i].Name);
                writer.Write(cutscene.Chapters[i].Actions.Count);
                for (int j = 0; j < cutscene.Chapters[i].Actions.Count; j++)
                {
                    // The full type name precedes each action so Read can recreate the right
                    // subclass.
                    writer.Write(cutscene.Chapters[i].Actions[j].GetType().FullName);
                    cutscene.Chapters[i].Actions[j].Write(writer);
                }
            }

            writer.Write(cutscene.Casting.Count);
            for (int i = 0; i < cutscene.Casting.Count; i++)
            {
                writer.Write(cutscene.Casting[i].GetType().FullName);
                cutscene.Casting[i].Write(writer);
            }
        }
    }
}
