/*
 * Holds what the launcher saves as JSON for each game: extra arguments and the names of checked
 * flags.
 */
using System.Collections.Generic;

namespace Launcher
{
    public class LauncherSaveSettings
    {
        public string ExtraParams { get; set; }
        public List<string> Params = new List<string>();

        public LauncherSaveSettings()
        {
            ExtraParams = "";
        }
    }
}
