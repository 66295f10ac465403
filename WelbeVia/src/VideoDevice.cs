namespace WelbeVia
{
    /// <summary>
    /// 视频设备
    /// </summary>
    public class VideoDevice
    {
        /// <summary>
        /// 显示信息==设备描述
        /// </summary>
        public string ShowMsg { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
    }
}
