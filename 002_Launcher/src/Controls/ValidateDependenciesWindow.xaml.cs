/*
 * Builds a dialog that lists prerequisites from a fixed table, adding one DependencyState row for
 * each entry whose test delegate is null or returns true. The x86 and x64 tests depend only on
 * operating system bitness, so exactly one entry of each paired x86/x64 entry appears, and entries
 * with no delegate always appear. Each row does its own registry check and install. This window
 * only filters the table and closes on its button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Launcher.Controls
{
    /// <summary>
    /// Interaction logic for ValidateDependenciesWindow.xaml
    /// </summary>
    public partial class ValidateDependenciesWindow : Window
    {
        /// <summary>
        /// Exactly one of this and RequiresX64 is true on any machine, which is what splits the
        /// paired table entries.
        /// </summary>
        public static bool RequiresX86()
        {
            return !Environment.Is64BitOperatingSystem;
        }
    
        public static bool RequiresX64()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public ValidateDependenciesWindow()
        {
            InitializeComponent();

            // Rows are added in table order, so reordering DEPS reorders the dialog.
            foreach (DependencyInfo dep in DEPS)
            {
                // A null delegate means the dependency applies on every platform.
                if (dep.ShouldBeTested == null || dep.ShouldBeTested())
                {
                    DependencyState depState = new DependencyState();
                    // Each row reads the registry inside Init, so building this window does every
                    // check before it is shown.
                    depState.Init(dep.Name, dep.RegistryPath, dep.RegistryAlternatePath, dep.RegistryKey, dep.RequiredValue, dep.InstallPath);
                    this.gamedependencies.Children.Add(depState);
                }
            }
        }


        /// <summary>
        /// Describes one prerequisite; its fields are passed unchanged to DependencyState.Init.
        /// </summary>
        private struct DependencyInfo
        {
            /// <summary>
            /// Parameters follow the same order as DependencyState.Init, with the test delegate
            /// added last.
            /// </summary>
            public DependencyInfo(string name, string path, string alternatePath, string key, object requiredValue, string installPath, TestDelegate test)
            {
                Name = name;
                RegistryPath = path;
                RegistryAlternatePath = alternatePath;
                RegistryKey = key;
                InstallPath = installPath;
                ShouldBeTested = test;
                RequiredValue = requiredValue;
            }

            public string Name;
            public string RegistryPath;
            /// <summary>
            /// An empty string means the row does no fallback lookup.
            /// </summary>
            public string RegistryAlternatePath;
            public string RegistryKey;
            /// <summary>
            /// An int here is compared for exact equality, a Version as an inclusive minimum.
            /// </summary>
            public object RequiredValue;
            /// <summary>
            /// Relative path, so the installer the row starts is looked up relative to the working
            /// directory.
            /// </summary>
            public string InstallPath;
            public TestDelegate ShouldBeTested;
        }


        //RequiredValue is object because it could be either Version or Int
        private delegate bool TestDelegate();
        /// <summary>
        /// The first two entries need an exact DWORD match, and the next two need at least the
        /// given Version. The last entry checks one key, falls back to a second one, and has no
        /// test delegate, so it shows on every machine.
        /// </summary>
        private static readonly DependencyInfo[] DEPS = new DependencyInfo[5]
        {
            new DependencyInfo(
                "Visual C++ 2010 Redistributable Package x64",
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Classes\\Installer\\Products\\1926E8D15D0BCE53481466615F760A7F",
                "",
                "Version",
                167812379,
                "_CommonRedist\\vcredist\\2010\\vcredist_x64.exe", 
                RequiresX64),

            new DependencyInfo(
                "Visual C++ 2010 Redistributable Package x86",
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Classes\\Installer\\Products\\1D5E3C0FEDA1E123187686FED06E995A",
                "",
                "Version",
                167812379,
                "_CommonRedist\\vcredist\\2010\\vcredist_x86.exe",
                RequiresX86),

            new DependencyInfo(
                "Visual C++ 2012 Redistributable Package x64",
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Classes\\Installer\\Dependencies\\{ca67548a-5ebe-413a-b50c-4b9ceb6d66c6}",
                "",
                "Version",
                new Version("11.0.61030.0"),
                "_CommonRedist\\vcredist\\2012\\vcredist_x64.exe",
                RequiresX64),

            new DependencyInfo(
                "Visual C++ 2012 Redistributable Package x86",
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Classes\\Installer\\Dependencies\\{33d1fd90-4274-48a1-9bc1-97e33d9c2d6f}",
                "",
                "Version",
                new Version("11.0.61030.0"),
                "_CommonRedist\\vcredist\\2012\\vcredist_x86.exe",
                RequiresX86),

            new DependencyInfo(
                ".Net 4.0",
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Client",
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full",
                "TargetVersion",
                new Version("4.0.0"),
                "_CommonRedist\\DotNet\\4.0\\dotNetFx40_Full_x86_x64.exe",
                null),
        };

        /// <summary>
        /// Only closes the dialog; the ShowDialog call in MainWindow returns after this.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
