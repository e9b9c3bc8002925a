/*
 * Finds a game executable in the working directory by loading each other .exe as a .NET assembly
 * and picking the first one that defines a particular flag enum. Each browsable value of that enum
 * becomes a checkbox, with a tooltip taken from its Description attribute. Checkboxes are
 * preselected from a per-game JSON file under the user's documents folder, which is written again
 * whenever the window closes. Launch builds a command line from the extra-parameters text plus
 * "-name" for each checked flag, starts the game and closes. exePath and settingsPath stay empty
 * until a game is found, and both launching and saving check them first.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Launcher
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Appended to the documents folder path, e.g. game "MyGame" gives
        /// "&lt;Documents&gt;/&lt;studio folder&gt;/MyGame/LauncherSettings.json".
        /// </summary>
        private const string SAVESYSTEM_PATH = "/{0}/{1}/{2}";
        private string exePath = "";
        private string settingsPath = "";
        private LauncherSaveSettings settings;
        private JsonSerializer mSerializer = new JsonSerializer();

        public MainWindow()
        {
            InitializeComponent();
            this.Closing += MainWindow_Closing;
            this.KeyDown += MainWindow_KeyDown;
            // Runs after InitializeComponent because it fills m_flags and m_extraParams.
            this.FindSettings();
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Every way of closing goes through here, including Escape, Cancel and a successful
            // launch, so settings are saved each time.
            SaveSettings();
        }

        private void SaveSettings()
        {
            // settingsPath is set just before LoadSettings runs, so when it is non-empty, settings
            // is also non-null.
            if (settingsPath.Length > 0)
            {
                //HACK: only save out if we have a valid path
                settings.ExtraParams = m_extraParams.Text;
                // Rebuilt from the checkboxes, so only flags checked right now are stored, by enum
                // name.
                settings.Params.Clear();

                foreach (Object item in m_flags.Children)
                {
                    CheckBox flag = (CheckBox)item;

                    // Only a definite true counts; an indeterminate (null) state is left out.
                    if (flag.IsChecked.HasValue)
                    {
                        if (flag.IsChecked.Value)
                        {
                            settings.Params.Add(flag.Content.ToString());
                        }
                    }
                }

                if (!Directory.Exists(Path.GetDirectoryName(settingsPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(settingsPath));
                }

                if (File.Exists(settingsPath))
                {
                    // File.OpenWrite does not truncate, so without this delete, a shorter JSON
                    // would leave old bytes at the end of the file.
                    File.Delete(settingsPath);
                }

                using (StreamWriter writer = new StreamWriter(File.OpenWrite(settingsPath)))
                {
                    mSerializer.Serialize(writer, settings);
                }
            }
        }

        private void LoadSettings()
        {
            if (settingsPath.Length > 0 && File.Exists(settingsPath))
            {
                using (StreamReader reader = new StreamReader(File.OpenRead(settingsPath)))
                {
                    settings = (LauncherSaveSettings)mSerializer.Deserialize(reader, typeof(LauncherSaveSettings));
                }
            }
            // Covers a missing file and a file that deserializes to null, such as an empty one.
            if (settings == null)
            {
                settings = new LauncherSaveSettings();
            }
        }

        private void FindSettings()
        {
            Assembly launcherAssembly = System.Reflection.Assembly.GetExecutingAssembly();


            //the game exe should be in the same directory
            DirectoryInfo dirInfo = new DirectoryInfo(Environment.CurrentDirectory);
            // Environment.CurrentDirectory is the working directory, not the launcher's folder, so
            // starting the launcher from elsewhere finds no game: launching then does nothing and
            // nothing is saved.
            foreach (FileInfo file in dirInfo.GetFiles("*.exe"))
            {
                // Skips the launcher itself, which is also an .exe in this folder.
                if (file.FullName == launcherAssembly.Location)
                {
                    continue;
                }

                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file.FullName);
                }
                catch (BadImageFormatException)
                {
                    // Native executables fail to load as assemblies and are skipped; any other
                    // load error is not caught.
                    continue;
                }

                // GetType returns null when the assembly has no such type, so the file is passed
                // over.
                Type paramType = assembly.GetType("Paris.ParamFlag");

                if (paramType != null)
                {
                    //we found a game exe that has params!
                    this.exePath = file.FullName;

                    string gameName = Path.GetFileNameWithoutExtension(file.FullName);

                    this.settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + String.Format(SAVESYSTEM_PATH, "Sample Studio", gameName, "LauncherSettings.json");

                    this.LoadSettings();
                    this.m_extraParams.Text = settings.ExtraParams;
                    Title = String.Format("Launcher({0})", gameName);

                    foreach (Object item in Enum.GetValues(paramType))
                    {
                        FieldInfo itemInfo = paramType.GetField(item.ToString());

                        BrowsableAttribute[] attribute = (BrowsableAttribute[])System.Attribute.GetCustomAttributes(itemInfo, typeof(BrowsableAttribute));
                        bool browsable = true;
                        // Flags are shown by default; only an explicit Browsable(false) hides one.
                        if (attribute.Length > 0 && attribute[0].Browsable == false)
                        {
                            browsable = false;
                        }

                        if (browsable)
                        {
                            string tooltip = "";
                            DescriptionAttribute[] descriptions = (DescriptionAttribute[])System.Attribute.GetCustomAttributes(itemInfo, typeof(DescriptionAttribute));
                            if (descriptions.Length > 0)
                            {
                                tooltip = descriptions[0].Description;
                            }

                            // For example a value NoSound described as "Disable audio" gets the
                            // tooltip "Disable audio (-nosound)", the same text LaunchClick
                            // passes.
                            tooltip += String.Format(" (-{0})", item.ToString().ToLower());

                            CheckBox check = new CheckBox();
                            check.Content = item.ToString();
                            check.ToolTip = tooltip;
                            // Matches names that SaveSettings stored, so a flag renamed in the
                            // game starts unchecked.
                            check.IsChecked = settings.Params.Contains(item.ToString());

                            this.m_flags.Children.Add(check);
                        }

                    }
                    // Stops at the first matching executable; further ones in the folder are
                    // ignored.
                    break;
                }
            }
        }


        private void CancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void LaunchClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // No game was found, so there is nothing to start.
            if (this.exePath.Length == 0)
            {
                return;
            }

            Process process = new Process();
            process.StartInfo.FileName = this.exePath;
            process.StartInfo.Arguments = this.m_extraParams.Text;

            foreach (Object item in m_flags.Children)
            {
                CheckBox flag = (CheckBox)item;

                if (flag.IsChecked.HasValue)
                {
                    if (flag.IsChecked.Value)
                    {
                        // A space is added only when text already exists, e.g. extra "-w 800" with
                        // flags Foo and Bar gives "-w 800 -foo -bar".
                        if (process.StartInfo.Arguments.Length > 0)
                        {
                            process.StartInfo.Arguments += " ";
                        }
                        process.StartInfo.Arguments += "-" + flag.Content.ToString().ToLower();
                    }
                }
            }

            // The launcher does not wait for the game; closing right away also triggers
            // SaveSettings.
            process.Start();
            this.Close();
        }

        private void ValidateClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Controls.ValidateDependenciesWindow validateWIndow = new Controls.ValidateDependenciesWindow();
            // Modal, so the main window stays blocked until the dependency dialog closes.
            validateWIndow.ShowDialog();
        }
    }
}
