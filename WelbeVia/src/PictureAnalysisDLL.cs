/*
 * Wraps the native GAnalysis.dll library for managed callers. Each public method forwards to a
 * private cdecl P/Invoke import and returns the native result unchanged. None of the imports take
 * an image handle, so whatever openImage opens must be state the DLL keeps between calls, and
 * later reads and saves act on it. Buffers for pixel, visible-light, audio, temperature and
 * analyser data are allocated by the caller and filled or read in place. GetImageParam is the one
 * method that reshapes data, turning the DLL's fixed-size char arrays into strings on the public
 * IMAGEPARAMETER struct.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Runtime.InteropServices;

namespace WelbeVia
{
    /// <summary>
    /// All imports are static, so two instances reach the same native functions and therefore the
    /// same DLL-side state.
    /// </summary>
    public class PictureAnalysisDLL
    {
        /// <summary>
        /// Sets the SizeConst of ANALYSEROUTPUT.description, so it must equal the native array
        /// length or every field after description lands at the wrong offset.
        /// </summary>
        public const int AnalyserStruct_Description_Length = 20;

        /// <summary>
        /// No CharSet is given, so the file name is marshalled as an ANSI null-terminated string.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "openImage", CallingConvention = CallingConvention.Cdecl)]
        private static extern int openImage_DLL(
            [In]    string      szFilename);

        [DllImport("GAnalysis.dll", EntryPoint = "closeImage", CallingConvention = CallingConvention.Cdecl)]
        private static extern int closeImage_DLL();

        /// <summary>
        /// The struct is copied to native memory and back, so whatever the DLL fills in reaches
        /// ImageParamTemp in GetImageParam.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "GetImageParam", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetImageParam_DLL(
            [In, Out] ref IMAGEPARAMETER_DLL ImageParam);

        /// <summary>
        /// Output arrays of blittable elements are pinned and written directly; no length is
        /// passed, so the caller's array must already hold as many elements as the DLL writes.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "GetImageAdArray", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetImageAdArray_DLL(
            [Out]  short[]       adArray);

        [DllImport("GAnalysis.dll", EntryPoint = "GetVisualImageData", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetVisualImageData_DLL(
            [Out]  byte[]       visualData);
        
        [DllImport("GAnalysis.dll", EntryPoint = "GetAudioData", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetAudioData_DLL(
            [Out]  byte[]       audioData, int audioTime);

        /// <summary>
        /// Same caller-sized contract as GetImageAdArray; emissivity and distance go in as plain
        /// ints, the same type as the emiss and distance fields of IMAGEPARAMETER.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "GetTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetTemperature_DLL(
            [Out]  float[]       temperatureAarry, int Emiss, int Distance);
        
        /// <summary>
        /// tmin and tmax are both sent and returned, so the DLL may replace them and callers should
        /// read them after the call instead of reusing their own values.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "TemperatureMapping", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TemperatureMapping_DLL(
            [In]  float[]      TemperatureArray,
            [Out] byte[]       displayImage,
            [In, Out] ref float  tmin,
            [In, Out] ref float  tmax,
            [In] int        autoMapping);

        [DllImport("GAnalysis.dll", EntryPoint = "GetAnalysers", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetAnalysers_DLL(
            [Out]   byte[]      Analysers);

        /// <summary>
        /// Unlike the other buffer calls, the byte count is passed separately, so the DLL is told
        /// how much to read rather than relying on the array's length.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "SaveAnalyser", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SaveAnalyser_DLL(
           [In] byte[] Analysers,uint size);

        /// <summary>
        /// Every setting goes in as an int, so none of the float fields of IMAGEPARAMETER can be
        /// written through this call.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "SaveImageParam", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SaveImageParam_DLL(
            [In] int importantLevel,
            [In] int emiss,
            [In] int distance,
            [In] int tMax,
            [In] int tMin,
            [In] int palette
            );

        /// <summary>
        /// The remark is sent as an ANSI null-terminated string via LPStr.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "SaveFileRemark", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SaveFileRemark_DLL(
            [In,MarshalAs(UnmanagedType.LPStr)] string remark);


        [DllImport("GAnalysis.dll", EntryPoint = "StartMeasureTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern int StartMeasureTemperature_DLL();

        /// <summary>
        /// Returns the temperature itself as a float rather than a status code, so this call has no
        /// separate error result.
        /// </summary>
        [DllImport("GAnalysis.dll", EntryPoint = "GetPointTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern float GetPointTemperature_DLL(
            [In]   short x,[In] short y,[In] int Emiss,[In] int Distance);

        [DllImport("GAnalysis.dll", EntryPoint = "StopMeasureTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern int StopMeasureTemperature_DLL();

        /// <summary>
        /// The forwarders below return the native int or float without checking it, so error
        /// handling rests entirely with the caller.
        /// </summary>
        public int openImage(string szFilename)
        {
            return openImage_DLL(szFilename);
        }
        public int closeImage()
        {
            return closeImage_DLL();
        }
        /// <summary>
        /// The DLL fills a layout-matched private copy, then each string is cut at its first NUL
        /// and every other field is copied across by name. The copy happens whatever err holds, so
        /// callers should check the return value before trusting ImageParam.
        /// </summary>
        public int GetImageParam(ref IMAGEPARAMETER ImageParam)
        {
            IMAGEPARAMETER_DLL ImageParamTemp = new IMAGEPARAMETER_DLL();
            int err = GetImageParam_DLL(ref ImageParamTemp);

            StringBuilder bt = new StringBuilder();
            // Reads at most the fixed array length and stops early at a NUL; e.g. a three-char
            // cameraName of {'X','1',' '} runs to the end and gives "X1 ", which Trim turns into
            // "X1".
            int iCmpLen = ImageParamTemp.cameraName.Length;
            for (int i = 0; i < iCmpLen; ++i)
            {
                if (ImageParamTemp.cameraName[i] == (char)0)
                {
                    break;
                }
                bt.Append(ImageParamTemp.cameraName[i]);
            }
            // Only the camera name is trimmed; remark and snVersion keep any leading or trailing
            // spaces.
            ImageParam.cameraName = bt.ToString().Trim();
            // Clearing lets the same builder serve the next field; without it the remark would
            // begin with the camera name.
            bt.Clear();

            iCmpLen = ImageParamTemp.remark.Length;
            for (int i = 0; i < iCmpLen; ++i)
            {
                if (ImageParamTemp.remark[i] == (char)0)
                {
                    break;
                }
                bt.Append(ImageParamTemp.remark[i]);
            }
            ImageParam.remark = bt.ToString();
            // Cleared again so snVersion does not start with the remark text.
            bt.Clear();

            iCmpLen = ImageParamTemp.snVersion.Length;
            for (int i = 0; i < iCmpLen; ++i)
            {
                if (ImageParamTemp.snVersion[i] == (char)0)
                {
                    break;
                }
                bt.Append(ImageParamTemp.snVersion[i]);
            }
            ImageParam.snVersion = bt.ToString();

            // The remaining fields are copied one by one because the two structs are distinct
            // types; a field added to both must also be added here or it stays at its default in
            // ImageParam.
            ImageParam.distance = ImageParamTemp.distance;
            ImageParam.emiss = ImageParamTemp.emiss;
            ImageParam.ImportantLevel = ImageParamTemp.ImportantLevel;
            ImageParam.palette_idx = ImageParamTemp.palette_idx;
            ImageParam.TRangeMin = ImageParamTemp.TRangeMin;
            ImageParam.TRangeMax = ImageParamTemp.TRangeMax;
            ImageParam.TMin = ImageParamTemp.TMin;
            ImageParam.TMax = ImageParamTemp.TMax;
            ImageParam.Ambient = ImageParamTemp.Ambient;
            ImageParam.Humidity = ImageParamTemp.Humidity;
            ImageParam.year = ImageParamTemp.year;
            ImageParam.month = ImageParamTemp.month;
            ImageParam.day = ImageParamTemp.day;
            ImageParam.hour = ImageParamTemp.hour;
            ImageParam.minute = ImageParamTemp.minute;
            ImageParam.second = ImageParamTemp.second;
            ImageParam.imageWidth = ImageParamTemp.imageWidth;
            ImageParam.imageHeight = ImageParamTemp.imageHeight;
            ImageParam.vlWidth = ImageParamTemp.vlWidth;
            ImageParam.vlHeight = ImageParamTemp.vlHeight;
            ImageParam.vlBuffer = ImageParamTemp.vlBuffer;
            ImageParam.vlFormat = ImageParamTemp.vlFormat;
            ImageParam.audioBufferSize = ImageParamTemp.audioBufferSize;
            ImageParam.audioTime = ImageParamTemp.audioTime;
            ImageParam.AnalyserCount = ImageParamTemp.AnalyserCount;
            ImageParam.AnalysersBuffer = ImageParamTemp.AnalysersBuffer;
            ImageParam.FusionOn = ImageParamTemp.FusionOn;
            ImageParam.FusionOffsetX = ImageParamTemp.FusionOffsetX;
            ImageParam.FusionOffsetY = ImageParamTemp.FusionOffsetY;
            ImageParam.FusionZoomX = ImageParamTemp.FusionZoomX;
            ImageParam.FusionZoomY = ImageParamTemp.FusionZoomY;
            ImageParam.FusionOpacity = ImageParamTemp.FusionOpacity;
            ImageParam.GPSOn = ImageParamTemp.GPSOn;
            ImageParam.GPSLatitude = ImageParamTemp.GPSLatitude;
            ImageParam.GPSLongitude = ImageParamTemp.GPSLongitude;
            ImageParam.GPSAltitude = ImageParamTemp.GPSAltitude;
            return err;
        }
        public int GetImageAdArray(short[] adArray)
        {
            return GetImageAdArray_DLL(adArray);
        }
        public int GetVisualImageData(byte[] visualData)
        {
            return GetVisualImageData_DLL(visualData);
        }
        public int GetAudioData(byte[]audioData,int audioTime)
        {
            return GetAudioData_DLL(audioData, audioTime);
        }
        public int GetTemperature(float[] temperatureAarry, int Emiss, int Distance)
        {
            return GetTemperature_DLL(temperatureAarry, Emiss, Distance);
        }
        public int TemperatureMapping(
           float[] TemperatureArray,
           byte[] displayImage,
           ref float tmin,
           ref float tmax,
           int autoMapping)
        {
            return TemperatureMapping_DLL(TemperatureArray,displayImage,ref tmin,ref tmax,autoMapping);
        }
        public int GetAnalysers(byte[] Analysers)
        {
            return GetAnalysers_DLL(Analysers);
        }
        public int SaveAnalyser(byte[] Analysers, uint size)
        {
            return SaveAnalyser_DLL(Analysers, size);
        }
        public int SaveImageParam(int importantLevel, int emiss, int distance, int tMax, int tMin, int palette)
        {
            return SaveImageParam_DLL(importantLevel, emiss, distance, tMax, tMin, palette);
        }
        public int SaveFileRemark(string remark)
        {
            return SaveFileRemark_DLL(remark);
        }
        public int StartMeasureTemperature()
        {
            return StartMeasureTemperature_DLL();
        }
        public float GetPointTemperature(short x, short y, int Emiss, int Distance)
        {
            return GetPointTemperature_DLL(x,y,Emiss,Distance);
        }
        public int StopMeasureTemperature()
        {
            return StopMeasureTemperature_DLL();
        }

        /// <summary>
        /// Created once per PictureAnalysisDLL instance and held privately.
        /// </summary>
        private PictureAnalysisNewDLL mExifJpgFile = new PictureAnalysisNewDLL();


        /// <summary>
        /// Managed view filled by GetImageParam, with strings where the DLL struct has fixed char
        /// arrays. It is never passed to native code in this class, so its field order does not
        /// have to match the DLL.
        /// </summary>
        public struct IMAGEPARAMETER
        {
           public int distance;						//< 测量距离
           public int emiss;							//< 辐射系数	
           public int ImportantLevel;					//< 测温精度
           public int palette_idx;						//< 伪彩色编号
           public int TRangeMin;						//< 测温量程min
           public int TRangeMax;						//< 测温量程max
           public int TMin;							//< 显示温度量程min
           public int TMax;							//< 显示温度量程max
           public int Ambient;						//< 环境温度
           public int Humidity;						//< 湿度
           public int year;							//< 年
           public int month;							//< 月
           public int day;
           public int hour;							//< 时
           public int minute;							//< 分
           public int second;							//< 秒
           public int imageWidth; 						//< 数据宽度
           public int imageHeight;						//< 数据高度
           public int vlWidth;							//< 可见光图像宽度
           public int vlHeight;						//< 可见光图像高度
           public int vlBuffer;						//< 可见光图像缓冲大小
           public int vlFormat;						//< 可见光图像像素格式32/24
	       public string cameraName;							//< 相机型号
	       public string snVersion;							//< 软件版本
	       public string remark;						//< 图像备注
	       public int audioBufferSize;					//< 语音数据缓冲大小
	       public int audioTime;						//< 语音时长
           public int AnalyserCount;					//< 分析工具个数
           public int AnalysersBuffer;					//< 分析工具缓冲大小

           //============================融合图像参数====================================
           public Boolean FusionOn;                      //< 是否有融合参数
           public float FusionOffsetX;					 //< 融合横坐标偏移
           public float FusionOffsetY;					//< 融合纵坐标偏移
           public float FusionZoomX;					//< 融合横坐标缩放
           public float FusionZoomY;					//< 融合纵坐标缩放
           public float FusionOpacity;					//< 融合透明度

           public Boolean GPSOn;                       //< 是否有GPS经纬度数据
           public double GPSLatitude;
           public double GPSLongitude;
           public double GPSAltitude;

        };
        /// <summary>
        /// Mirrors the native struct field for field: C# structs default to sequential layout, so
        /// the order, the types and the SizeConst values 3, 64 and 1024 fix every offset, and
        /// changing any of them misplaces every later field.
        /// </summary>
        private struct IMAGEPARAMETER_DLL
        {
            public int distance;						//< 测量距离
            public int emiss;							//< 辐射系数	
            public int ImportantLevel;					//< 测温精度
            public int palette_idx;						//< 伪彩色编号
            public int TRangeMin;						//< 测温量程min
            public int TRangeMax;						//< 测温量程max
            public int TMin;							//< 显示温度量程min
            public int TMax;							//< 显示温度量程max
            public int Ambient;						//< 环境温度
            public int Humidity;						//< 湿度
            public int year;							//< 年
            public int month;							//< 月
            public int day;
            public int hour;							//< 时
            public int minute;							//< 分
            public int second;							//< 秒
            public int imageWidth; 						//< 数据宽度
            public int imageHeight;						//< 数据高度
            public int vlWidth;							//< 可见光图像宽度
            public int vlHeight;						//< 可见光图像高度
            public int vlBuffer;						//< 可见光图像缓冲大小
            public int vlFormat;						//< 可见光图像像素格式32/24
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.Struct)]
            public char[] cameraName;							//< 相机型号
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.Struct)]
            public char[] snVersion;							//< 软件版本
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 1024, ArraySubType = UnmanagedType.Struct)]
            public char[] remark;						//< 图像备注
            public int audioBufferSize;					//< 语音数据缓冲大小
            public int audioTime;						//< 语音时长
            public int AnalyserCount;					//< 分析工具个数
            public int AnalysersBuffer;					//< 分析工具缓冲大小
            //============================融合图像参数====================================
            public Boolean FusionOn;                      //< 是否有融合参数
            public float FusionOffsetX;					 //< 融合横坐标偏移
            public float FusionOffsetY;					//< 融合纵坐标偏移
            public float FusionZoomX;					//< 融合横坐标缩放
            public float FusionZoomY;					//< 融合纵坐标缩放
            public float FusionOpacity;					//< 融合透明度

            /// <summary>
            /// Like FusionOn, this bool marshals by default as a 4-byte Win32 BOOL, which the
            /// native layout must match.
            /// </summary>
            public Boolean GPSOn;                       //< 是否有GPS经纬度数据
            public double GPSLatitude;
            public double GPSLongitude;
            public double GPSAltitude;
        };
        /// <summary>
        /// Header of one analyser record. description is an inline byte array sized by
        /// AnalyserStruct_Description_Length, so the marshalled size of the struct depends on that
        /// constant.
        /// </summary>
        public struct ANALYSEROUTPUT
        {
            public UInt16 dwFormat;					//< 解析结果格式类型（如OUTPUT_TEMPERATURE_MAX),可同时具有多种类型
            public UInt16 Emiss;					//< 解析时的发射率
            public UInt16 Distance;					//< 解析时的距离
            public UInt16 RemarkDirection;			//< 温度备注框标识位置 0--左， 1--右
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AnalyserStruct_Description_Length, ArraySubType = System.Runtime.InteropServices.UnmanagedType.Struct)]
            public byte[] description;					//< 备注描述描述
            public int pointCount;						//< 解析点个数,不能改变结构顺序
        };

        /// <summary>
        /// Shape codes start at 1, so a value of 0 matches no named shape.
        /// </summary>
        public enum AnalyserType
        {
            Spot = 0x01,
            Rect = 0x02,
            Circle = 0x03,
            Line = 0x04,
            Polygon = 0x05,
            Delta = 0x06,
        };
    }
}
