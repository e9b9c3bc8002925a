using System;

namespace Paris.Game
{
    /// <summary>
    /// Marks a property holding a content path, with the folder it starts from and the file
    /// filter the editor's file picker shows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class FilePathAttribute : Attribute
    {
        public FilePathAttribute(string rootPath, string filter)
        {
            RootPath = rootPath;
            Filter = filter;
        }

        public string RootPath { get; private set; }

        public string Filter { get; private set; }
    }
}
