/*
 * Holds application-wide static state and settings: one shared PictureAnalysisFactory, the
 * software version type, the names of local data files and folders, and connection settings for a
 * remote FTP server and a C3 FTP server.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
namespace WelbeVia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        public static PictureAnalysisFactory _PictureAnalysis = new PictureAnalysisFactory();
        /// <summary>
        /// Starts as VersionType.Custom. Because it is a mutable static, changing it at run time
        /// affects the whole application.
        /// </summary>
        public static VersionType _SoftwareVersion= VersionType.Custom;
        public const string _SystemInfoName = "SerSysIfo.xml";
        public const string _ImagesName = "GImageFiles.xml";
        public const string _DeviceParamDir = "DeviceParams";
        public const string _TempThumbnailFile = "TempThumbnailFile.jpg";
        public const string RemoteFTPServerIP = "203.0.113.10";
        public const string RemoteFTPUserName = "<FTP_USER>";
        public const string RemoteFTPPassword = "<FTP_PASSWORD>";
        public const string RemoteFTPImageBaseDIR = "Images";
        public const string RemoteFTPMessagesBaseDIR = "Messages";
        public const string RemoteFTPMessagesSubDIR = "Windows";
        public const string RemoteFTPUpdateBaseDIR = "Update";
        public const string RemoteFTPUpdateSubDIR = "IRAnalysisSoftware";
        public const string C3FTPServerIP = "192.168.42.1";
        public const string C3FTPServerPort = "21210";
        public const string C3FTPUserName = "ftp";
        public const string C3FTPPassword = "ftp";
        public const string C3FTPImageBaseDIR = "SourceImage";
        public static readonly string[] RemoteFTPImageFileType = { "Architecture", " Electricity", "Inspection", "Others" };
        /// <summary>
        /// These image lists and the image root folder start null until assigned. Because they are
        /// static, the whole application shares one copy of each.
        /// </summary>
        public static List<ImageFileDataTemplate> _ALLImages;
        public static List<ImageFileDataTemplate> _CurrDIRImages;
        public static string _ImageRootDir;
   }
 }
