/*
 * Splash window that switches to the custom logo for non-standard editions and shows the executing
 * assembly's four-part version number.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Reflection;

namespace WelbeVia
{
    /// <summary>
    /// Interaction logic for Startup.xaml
    /// </summary>
    public partial class Startup : Window
    {
        public Startup()
        {            
            InitializeComponent();
            // Every edition other than Standred swaps the standard logo for customLogo.
            if (App._SoftwareVersion!=VersionType.Standred)
            {
                logo.Visibility = System.Windows.Visibility.Collapsed;
                customLogo.Visibility = System.Windows.Visibility.Visible;
            }
            // Display must run after InitializeComponent because it writes to the Version element
            // from the XAML.
            Display();
        }

        private void Display()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Version v = asm.GetName().Version;
            Version.Text = "V" + v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision;
        }
    }
}
