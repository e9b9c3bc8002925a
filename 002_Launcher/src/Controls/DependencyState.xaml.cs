/*
 * Shows one prerequisite as a row. Init stores where in the registry to look and what value counts
 * as installed, then reads the registry to show either a check mark or an install button. The
 * value is read from a primary key path, and from an alternate path only when the primary key is
 * missing. It is judged against either a minimum Version or an exact integer. Clicking install
 * runs the installer, waits for it to exit, then reads the registry again so the row updates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Diagnostics;

namespace Launcher.Controls
{
    /// <summary>
    /// Interaction logic for DependencyState.xaml
    /// </summary>
    public partial class DependencyState : UserControl
    {
        /// <summary>
        /// Full key path including the hive name, in the form Registry.GetValue expects.
        /// </summary>
        private string regPath;
        /// <summary>
        /// Read only when the primary key is absent; an empty string turns the fallback off.
        /// </summary>
        private string regAlternatePath;
        private string regKey;
        private string installer;
        /// <summary>
        /// Either a Version, treated as an inclusive minimum, or an int, treated as an exact match;
        /// any other type makes ValidateKey return false.
        /// </summary>
        private object requiredValue;

        public DependencyState()
        {
            InitializeComponent();
        }

        public void Init(string name, string registryPath, string altPath, string registryKey, object requiredVal, string installPath)
        {
            this.dependencyName.Content = name;
            this.regPath = registryPath;
            this.regAlternatePath = altPath;
            this.regKey = registryKey;
            this.requiredValue = requiredVal;
            this.installer = installPath;

            // The registry is read right away, so the row shows the machine's state at the time
            // Init is called.
            RefreshInstalled();
        }


        /// <summary>
        /// Turns a registry DWORD, given as decimal text, into a Version by reading its hex digits:
        /// the first two digits, swapped, give the major, the next two, swapped, give the minor,
        /// and the rest give the build. For example "1193046" is hex 123456, giving major 0x21=33,
        /// minor 0x43=67 and build 0x56=86. Fewer than five hex digits, or any parse failure,
        /// yields 0.0.
        /// </summary>
        public static Version RegDwordIntegerVersionParse(string input)
        {
            string major = string.Empty;
            string minor = string.Empty;
            string port = string.Empty;
            int _major = -1;
            int _minor = -1;
            int _port = -1;

            try
            {
                var integerValue = int.Parse(input);
                var hex = integerValue.ToString("X");

                if (!string.IsNullOrEmpty(hex) && hex.Length >= 5)
                {
                    major = hex.Substring(0, 2);
                    minor = hex.Substring(2, 2);
                    port = hex.Substring(4, hex.Length - 4);

                    // Swap the two digits of each pair, so "12" becomes "21".
                    major = major.Substring(1, 1) + major.Substring(0, 1);
                    minor = minor.Substring(1, 1) + minor.Substring(0, 1);

                    _major = int.Parse(major, System.Globalization.NumberStyles.HexNumber);
                    _minor = int.Parse(minor, System.Globalization.NumberStyles.HexNumber);
                    _port = int.Parse(port, System.Globalization.NumberStyles.HexNumber);
                    return new Version(_major, _minor, _port);
                }
                else
                {
                    return new Version();
                }
            }
            catch (Exception)
            {
                return new Version();
            }            
        }

        private bool ValidateKey(Object keyvalue)
        {
            // Registry.GetValue returns null when the key itself does not exist.
            if (keyvalue == null)
            {
                return false;
            }

            if (requiredValue is Version)
            {
                Version keyVersion = new Version();
                if (keyvalue is string)
                {
                    keyVersion = new Version(keyvalue as string);
                }
                else if (keyvalue is int)
                {
                    // DWORD values arrive boxed as int. Any other value type leaves keyVersion at
                    // 0.0, which fails any requirement higher than 0.0.
                    keyVersion = RegDwordIntegerVersionParse(keyvalue.ToString());
                }

                // Inclusive: a value equal to the requirement passes.
                if (keyVersion.CompareTo((Version)requiredValue) >= 0)
                {
                    return true;
                }
            }
            else if (requiredValue is int)
            {
                if ((int)requiredValue == (int)keyvalue)
                {
                    return true;
                }
            }
            return false;
        }

        private void RefreshInstalled()
        {
            // The default 0 is returned when the key exists but lacks the named value, so a
            // missing value reaches ValidateKey as the int 0, not as null, and the fallback path
            // is not tried.
            Object keyValue = Registry.GetValue(regPath, regKey, 0);            
            if(keyValue == null && regAlternatePath.Length > 0)
            {
                keyValue = Registry.GetValue(regAlternatePath, regKey, 0);        
            }

            if (ValidateKey(keyValue))
            {            
                installButton.Visibility = Visibility.Hidden;
                installedCheck.Visibility = Visibility.Visible;
            }
            else
            {
                installButton.Visibility = Visibility.Visible;
                installedCheck.Visibility = Visibility.Hidden;
            }
        }

        private void installButton_Click(object sender, RoutedEventArgs e)
        {
             Process process = new Process();
             process.StartInfo.FileName = installer;
             process.Start();
             // Blocks the UI thread until the installer finishes, so the refresh below sees any
             // registry changes it made.
             process.WaitForExit();
             RefreshInstalled();     
        }

    }
}
