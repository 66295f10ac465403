using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace WelbeVia
{
    /// <summary>
    /// 自定义功能的结构体
    /// </summary>
    public struct DeviceNameStruct
    {
        /// <summary>
        /// res_backgroundUri
        /// </summary>
        public string res_backgroundUri { get; set; }
        /// <summary>
        /// res_background
        /// </summary>
        public Brush res_background { get; set; }
        /// <summary>
        /// res_logo
        /// </summary>
        public BitmapImage res_logo { get; set; }
        /// <summary>
        /// res_supportDevices
        /// </summary>
        public Dictionary<string, string> res_supportDevices { get; set; }
        /// <summary>
        /// res_title
        /// </summary>
        public string res_title { get; set; }
        /// <summary>
        /// version_info
        /// </summary>
        public string version_info { get; set; }
        /// <summary>
        /// icon_path
        /// </summary>
        public string icon_path { get; set; }
    }
}
