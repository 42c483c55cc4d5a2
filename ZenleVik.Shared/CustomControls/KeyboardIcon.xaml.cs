/*
 * A user control that opens the Windows touch keyboard executable TabTip when its button is
 * clicked, after first focusing a control named by AssociatedControlName. On Windows 8 or newer,
 * the constructor checks a fixed list of Program Files paths once and keeps the first existing one
 * in keyboardLocation and keyboardFound, the state Button_Click relies on. If nothing is found, or
 * on older systems, the control hides itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ZenleVik.Shared.CustomControls
{
    public partial class KeyboardIcon : UserControl
    {
        /// <summary>
        /// Empty by default, in which case a click opens the keyboard without moving focus.
        /// </summary>
        public static readonly DependencyProperty AssociatedControlNameProperty = DependencyProperty.Register("AssociatedControlName", typeof(string), typeof(KeyboardIcon), new PropertyMetadata(""));
        string keyboardLocation;
        
        string keyboardFileLocation = @"\Common Files\Microsoft Shared\ink\TabTip.exe";
        string keyboardFileLocationx86 = @"\Common Files\Microsoft Shared\ink\TabTip32.exe";
        bool keyboardFound = false;
        public KeyboardIcon()
        {
            InitializeComponent();
            if (IsWindows8OrNewer())
            {
                // Paths are tried in this order, mixing the 64-bit and 32-bit Program Files
                // folders with both executable names; if ProgramW6432 is unset, the first entry is
                // just the suffix.
                string[] optionalLocations = { Environment.GetEnvironmentVariable("ProgramW6432") + keyboardFileLocation, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + keyboardFileLocation, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + keyboardFileLocationx86, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + keyboardFileLocationx86, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + keyboardFileLocation };
            
                foreach (string optionalLocation in optionalLocations)
                {
                    keyboardLocation = optionalLocation;
                    // The loop breaks on the first existing file, so keyboardLocation holds that
                    // path.
                    keyboardFound = File.Exists(keyboardLocation);

                    if (keyboardFound)
                    {
                        break;
                    }
                }
            }

            // Hidden rather than Collapsed, so the icon keeps its space in the layout.
            if(!keyboardFound)
            {
                this.Visibility = System.Windows.Visibility.Hidden;
            }
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (keyboardFound)
            {
                //Place the cursor in the associated control
                if (!string.IsNullOrWhiteSpace(AssociatedControlName))
                {
                    // The name is looked up from the direct parent only; a parent that is not a
                    // FrameworkElement, or an unknown name, just skips focusing.
                    FrameworkElement parent = this.Parent as FrameworkElement;
                    if (parent != null)
                    {
                        FrameworkElement associatedControl = parent.FindName(AssociatedControlName) as FrameworkElement;

                        if (associatedControl != null)
                        {
                            associatedControl.Focus();
                        }
                    }
                }

                // Focus is moved before the keyboard starts, so typed input goes to the target
                // control.
                Process.Start(keyboardLocation);
            }
        }

        private bool IsWindows8OrNewer()
        {
            // Windows 8 reports itself as version 6.2, build 9200.
            Version windows8Version = new Version(6, 2, 9200, 0);
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= windows8Version;
        }

        public string AssociatedControlName
        {
            get
            {
                return (string)(GetValue(AssociatedControlNameProperty));
            }
            set
            {
                SetValue(AssociatedControlNameProperty, value);
            }
        }
    }
}
