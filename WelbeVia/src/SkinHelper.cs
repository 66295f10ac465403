/*
 * Selects a branded skin for the running build and answers later queries about it. setVersionType
 * fills one shared static DeviceNameStruct with a background brush, logo, title, icon path,
 * device-name map and about-text, swaps the skin dictionary in the application resources, and
 * returns that shared instance. getShowDeviceName, getDefaultLogo and getIconPath only read that
 * instance, so they reflect whichever skin was applied last. Before the first setVersionType call
 * they return whatever the freshly constructed DeviceNameStruct holds.
 */
using System;
using System.Windows.Resources;
using WelbeVia;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;

namespace WelbeVia
{
    /// <summary>
    /// 皮肤切换工具类
    /// </summary>
    class SkinHelper
    {
        const string NextLine = "\n";
        /// <summary>
        /// Single shared state for the class: each setVersionType call overwrites its fields, and
        /// every getter reads from it.
        /// </summary>
        private static DeviceNameStruct mDeviceNameS = new DeviceNameStruct();

        //设置软件版本类型
        public static DeviceNameStruct setVersionType(VersionType version)
        {
            // Reads the version of the assembly that contains this code, which is the build being
            // branded.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.Version version1 = assembly.GetName().Version;
            string versionText = "V" + version1.Major + "." + version1.Minor + "." + version1.Build + "." + version1.Revision;
            // A VersionType value with no case here changes nothing, and the method returns the
            // instance with its previous contents.
            switch (version)
            {
                case VersionType.Standred:
                    mDeviceNameS.res_background = new ImageBrush(new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/background.png")));
                    mDeviceNameS.res_logo = new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/Logo.png"));
                    (mDeviceNameS.res_background as ImageBrush).Stretch = Stretch.UniformToFill;
                    // An empty map means getShowDeviceName returns every stored model name
                    // unchanged for this skin.
                    mDeviceNameS.res_supportDevices = new System.Collections.Generic.Dictionary<string, string>();
                    mDeviceNameS.res_title = "Thermoview Report Express";
                    mDeviceNameS.icon_path = "pack://application:,,,/SolbeBex;component/ico.ico";
                    // Replaces the entry at index 3 rather than adding one, so only one skin
                    // dictionary is ever held in that slot. The merged dictionaries must already
                    // hold at least four entries, or this assignment throws.
                    Application.Current.Resources.MergedDictionaries[3] = new ResourceDictionary() { Source = new System.Uri("/SolbeBex;component/Skin/guide_skin.xaml", UriKind.RelativeOrAbsolute) };
                    mDeviceNameS.version_info = mDeviceNameS.res_title
                        + "   " + versionText
                        + NextLine
                        + string.Format("Copyright by 1999-{0} Thermoview Imaging. All Rights Reserved.", System.DateTime.Now.Year);
                    break;

                // Sets the same assets as Standred and differs only in the map, which shows stored
                // "TP9" as "TP8S".
                case VersionType.TP8S_Special:
                    mDeviceNameS.res_background = new ImageBrush(new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/background.png")));
                    mDeviceNameS.res_logo = new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/Logo.png"));
                    (mDeviceNameS.res_background as ImageBrush).Stretch = Stretch.UniformToFill;
                    // Keys are model names as stored in the database, and values are the names
                    // this skin displays.
                    mDeviceNameS.res_supportDevices = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"TP9","TP8S"}
                    };
                    mDeviceNameS.res_title = "Thermoview Report Express";
                    mDeviceNameS.icon_path = "pack://application:,,,/SolbeBex;component/ico.ico";
                    Application.Current.Resources.MergedDictionaries[3] = new ResourceDictionary() { Source = new System.Uri("/SolbeBex;component/Skin/guide_skin.xaml", UriKind.RelativeOrAbsolute) };
                    mDeviceNameS.version_info = mDeviceNameS.res_title
                        + "   " + versionText
                        + NextLine
                        + string.Format("Copyright by 1999-{0} Thermoview Imaging. All Rights Reserved.", System.DateTime.Now.Year);
                    break;
                case VersionType.SolnoLix:
                    mDeviceNameS.res_background = new ImageBrush(new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/background.png")));
                    mDeviceNameS.res_logo = new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/SolnoLix_Logo.png"));
                    (mDeviceNameS.res_background as ImageBrush).Stretch = Stretch.UniformToFill;
                    // Two stored models map to the same display name, so after mapping they can no
                    // longer be told apart on screen.
                    mDeviceNameS.res_supportDevices = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"C3","LC9805"},
                         {"C640P","LC9805"}

                    };
                    mDeviceNameS.res_title = "星河红外热像仪分析软件";
                    mDeviceNameS.icon_path = "pack://application:,,,/SolbeBex;component/ico.ico";
                    Application.Current.Resources.MergedDictionaries[3] = new ResourceDictionary() { Source = new System.Uri("/SolbeBex;component/Skin/guide_skin.xaml", UriKind.RelativeOrAbsolute) };
                    mDeviceNameS.version_info = mDeviceNameS.res_title
                        +"   "+ versionText
                        + NextLine
                        + string.Format("Copyright by 1999-{0} 星河光电科技有限公司. All Rights Reserved.", System.DateTime.Now.Year);
                    break;
                case VersionType.Custom:
                    mDeviceNameS.res_background = new ImageBrush(new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/background.png")));
                    mDeviceNameS.res_logo = new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/Custom.png"));
                    (mDeviceNameS.res_background as ImageBrush).Stretch = Stretch.UniformToFill;
                    mDeviceNameS.res_supportDevices = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"B1","B1"},
                        {"TP9","TP9"}
                    };
                    mDeviceNameS.res_title = "Infrared Report Express";
                    mDeviceNameS.icon_path = "pack://application:,,,/SolbeBex;component/ico.ico";
                    Application.Current.Resources.MergedDictionaries[3] = new ResourceDictionary() { Source = new System.Uri("/SolbeBex;component/Skin/guide_skin.xaml", UriKind.RelativeOrAbsolute) };
                    mDeviceNameS.version_info = mDeviceNameS.res_title + "   " + versionText;
                    break;
                // Unlike the other branches, this one sets no Stretch on the background brush, so
                // it keeps ImageBrush's default of Fill.
                case VersionType.Telbetor:
                    mDeviceNameS.res_background = new ImageBrush(new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/telbetor_background.jpg")));
                    mDeviceNameS.res_logo = new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/telbetor_logo.png"));

                    // "C3" maps to a combined label covering three display names, because one
                    // stored model stands for several branded devices.
                    mDeviceNameS.res_supportDevices = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"E4","KT-160"},
                        {"E9","KT-384"},
                        {"TP9","KT-640"},
                        {"B0","KT-80"},
                        {"B1","KT-145"},
                        {"C400","KT-560"},
                        {"C640","KT-650"},
                        {"C640P","KT-670"},
                        {"C3","KT-560/650/670"}
                    };
                    mDeviceNameS.res_title = "Telbetor ThermoAnalyze2";
                    mDeviceNameS.icon_path = "pack://application:,,,/SolbeBex;component/Telbetor.ico";
                    // This is the only branch that loads a different skin dictionary into slot 3.
                    Application.Current.Resources.MergedDictionaries[3] = new ResourceDictionary() { Source = new System.Uri("/SolbeBex;component/Skin/telbetor_skin.xaml", UriKind.RelativeOrAbsolute) };
                    mDeviceNameS.version_info = mDeviceNameS.res_title + "   " + versionText;
                    break;
                case VersionType.CA:
                    mDeviceNameS.res_background = new ImageBrush(new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/background.png")));
                    mDeviceNameS.res_logo = new BitmapImage(new System.Uri("pack://application:,,,/SolbeBex;component/Resources/ca_logo.png"));
                    (mDeviceNameS.res_background as ImageBrush).Stretch = Stretch.UniformToFill;
                    mDeviceNameS.res_supportDevices = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"E4","CA73"},
                        {"E9","CA75"},
                        {"TP9","CA78"},
                        {"B0","CA70"},
                        {"B1","CA71"}
                    };
                    mDeviceNameS.res_title = "Meridian红外热像仪数据管理软件";
                    mDeviceNameS.icon_path = "pack://application:,,,/SolbeBex;component/CA.ico";
                    Application.Current.Resources.MergedDictionaries[3] = new ResourceDictionary() { Source = new System.Uri("/SolbeBex;component/Skin/guide_skin.xaml", UriKind.RelativeOrAbsolute) };
                    // The about-text here spans five lines joined by NextLine: the title with
                    // version, followed by four contact lines.
                    mDeviceNameS.version_info = mDeviceNameS.res_title + "   " + versionText + NextLine + "MERIDIAN INSTRUMENTS GROUP" + NextLine+ "Tel: 00 00 00-00000000" + NextLine + "Email: info@meridian.example" + NextLine + "Website: www.meridian.example";
                    break;
            }

            // Callers get the same shared instance that the getters below read.
            return mDeviceNameS;

        }

        /// <summary>
        /// 获取适合当前皮肤显示的仪器型号
        /// </summary>
        /// <param name="oriDeviceName">数据库中存的型号</param>
        /// <returns></returns>
        public static string getShowDeviceName(string oriDeviceName)
        {
            // The null check covers a map that no setVersionType call has filled yet. With a
            // non-null map, a null oriDeviceName makes ContainsKey throw. Key matching is
            // case-sensitive, so "e9" does not match "E9".
            if (mDeviceNameS.res_supportDevices != null
                && mDeviceNameS.res_supportDevices.ContainsKey(oriDeviceName))
            {
                // For example, under Telbetor a stored "E9" is shown as "KT-384".
                return mDeviceNameS.res_supportDevices[oriDeviceName];
            }
            // Unmapped names pass through unchanged, so under Telbetor a stored "X1" is still
            // shown as "X1".
            return oriDeviceName;
        }

        /// <summary>
        /// Returns the logo of the most recently applied skin, with no copy made here.
        /// </summary>
        public static BitmapImage getDefaultLogo()
        {
            return mDeviceNameS.res_logo;
        }

        /// <summary>
        /// Returns the pack URI string of the skin's icon, not a loaded image.
        /// </summary>
        public static string getIconPath()
        {
            return mDeviceNameS.icon_path;
        }
    }
}
