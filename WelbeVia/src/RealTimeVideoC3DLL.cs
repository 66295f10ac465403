/*
 * Wraps the native GLiveStream.dll camera library for managed callers. Private cdecl DllImport
 * declarations bind its entry points, and public instance methods forward to them one to one,
 * returning the native result. The open calls pass the caller's delegates straight through; the
 * native side then reports stream state, YUV or RGB frames, audio, Y16 measurement data and
 * parameters through them. Snapshot (slap) and scope recording instead use delegates held by this
 * object. Their handlers ask subscribers for the current analysers, convert each one to the native
 * scaled-integer layout, and keep its point array pinned until the next callback of the same kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace WelbeVia
{
    public class RealTimeVideoC3DLL
    {
        /*软件当前状态*/
        public enum CametaState
        {
            Y8DataRecvOpenOK = 1,         //视频Y8数据接收链接正常
            Y8DataRecvOpenFail = Y8DataRecvOpenOK + 1,  //视频Y8数据接收链接失败
            Y8DataRecvStop = Y8DataRecvOpenFail + 1,  //视频Y8接收终止
            Y8DataTreatOpenOK = Y8DataRecvStop + 1,  //视频Y8数据处理正常
            Y8DataTreatOpenFail = Y8DataTreatOpenOK + 1,  //视频Y8数据处理失败
            Y8DataTreatStop = Y8DataTreatOpenFail + 1,  //视频Y8终止
            Y16DataRecvOpenOK = Y8DataTreatStop + 1,         //测温数据接收链接正常
            Y16DataRecvOpenFail = Y16DataRecvOpenOK + 1,  //测温数据接收链接失败
            Y16DataRecvStop = Y16DataRecvOpenFail + 1,  //测温数据接收终止
            Y16DataTreatOpenOK = Y16DataRecvStop + 1,  //测温数据处理正常
            Y16DataTreatOpenFail = Y16DataTreatOpenOK + 1, //测温数据处理失败
            Y16DataTreatStop = Y16DataTreatOpenFail + 1  //测温数据终止
        }

        /// <summary>
        /// Byte size of the fixed name buffer in Analyser_DLL. The SizeConst on that field uses it,
        /// and both callbacks allocate each name array at exactly this length, so changing it
        /// changes the native record layout.
        /// </summary>
        private const int Analyser_Name_Length = 60;
        /*实时视频流回调函数定义*/
        public delegate void LiveVideoStreamStateCallBack(CametaState state);

        /*Y8流回调函数定义*/
        public delegate void LiveVideoStreamYUVCallBack(ref LiveVideoStreamYUVCallBack_Info callBackInfo);
        /// <summary>
        /// Sequential layout keeps the three plane pointers and the two sizes in declaration order,
        /// matching the native record; reordering fields would make the marshaller read the wrong
        /// values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LiveVideoStreamYUVCallBack_Info
        {
            /* Y分量指针*/
            public IntPtr pYData;
            /* U分量指针*/
            public IntPtr pUData;
            /* V分量指针*/
            public IntPtr pVData;
            /* 宽度*/
            public int nWidth;
            /* 高度*/
            public int nHeight;
        }

        /*RGB流回调函数定义*/
        public delegate void LiveVideoStreamRGBCallBack(ref LiveVideoStreamRGBCallBack_Info callBackInfo);
        /// <summary>
        /// Same layout rule as the YUV record: one data pointer followed by width and height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LiveVideoStreamRGBCallBack_Info
        {
            /* rgb分量指针*/
            public IntPtr pRGBData;
            /* 宽度*/
            public int nWidth;
            /* 高度*/
            public int nHeight;
        }

        /*音频流回调函数定义*/
        public delegate void LiveAudioStreamCallBack(ref LiveAudioStreamCallBack_Info callBackInfo);
        /// <summary>
        /// nAudioDataLen gives the length of the buffer at pAudioData; sample_rate and channels
        /// describe how to read it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LiveAudioStreamCallBack_Info
        {
            /* 数据指针*/
            public IntPtr pAudioData;
            /* 数据长度*/
            public int nAudioDataLen;
            /* 采样率*/
            public int sample_rate;
            /* 声道*/
            public int channels;
        }

        /*Slap帧回调函数定义*/
        public delegate void SlapFrameCallBack(int slapOK, String slapFile,
            ref Analyser_DLL[] analysers, ref int analysersCount, ref ExifParameter[] exifData);

        /*Scope帧回调函数定义*/
        public delegate void ScopeFrameCallBack(int scopeFrameOK,
            ref Analyser_DLL[] analysers, ref int analysersCount);

        /*Y16数据流回调函数定义*/
        public delegate void MeasureStreamCallBack(ref MeasureStreamCallBack_Info callBackInfo);
        /// <summary>
        /// Per-frame Y16 record: a pointer followed by eighteen 32-bit ints read in declaration
        /// order. tmax_mapping and tmin_mapping hold ten times the temperature, so 355 means 35.5.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MeasureStreamCallBack_Info
        {
            /*Y16数据指针*/
            public IntPtr pY16Data;
            /* 数据长度*/
            public int nY16DataLen;
            /*调色板索引*/
            public int palette_index;
            /*发射率 -- 标志是否可以调节，高六位发射率*100*/
            public int emiss;
            /*介质种类，预留*/
            public int emiss_type;
            /*环境温度 -- 标志是否可以调节，高六位环境温度*10*/
            public int ambient;
            /*环境湿度，预留*/
            public int humidity;
            /*物体距离 -- 标志是否可以调节，高六位物体距离*10*/
            public int distance;
            /*反射温度 -- 标志是否可以调节，高六位反射温度*10*/
            public int reflectT;
            /*相机分辨率宽度*/
            public int width;
            /*相机分辨率高度*/
            public int height;
            /*手动色带遥控器调节数值模式下，最大色带数值，非手动模式下，是起始色带值*/
            public int manual_mapping;
            /*设置的最大温度*10*/
            public int tmax_mapping;
            /*设置的最小温度*10*/
            public int tmin_mapping;
            /*等温显示类型*/
            public int iso_type;
            /*上部色彩值*/
            public int iso_hightemperature;
            /*下部色彩值*/
            public int iso_lowtemperature;
            /*等温线显示色彩*/
            public int iso_color;
            /*等温区外部显示色彩*/
            public int iso_othercolor;
        }

        /*参数数据流回调函数定义   state--1正常 ●remark 提示信息 filepath 遥控器同步配置文件路径*/
        public delegate void MeasureParamCallBack(int state, int remark, ref String filepath);

        /// <summary>
        /// Receives the file path that a successful slap callback reports.
        /// </summary>
        public delegate void OnCreateNewImageEventHandler(String slapPath);

        /// <summary>
        /// Subscribers fill the ref array with the analysers to report; leaving it null makes the
        /// callback report none.
        /// </summary>
        public delegate void OnGettingCurrentAnalysersEventHandler(ref Analyser[] analysers);

        /// <summary>
        /// Delegates passed to this and the other open entry points become native function
        /// pointers. The marshaller does not keep them alive, so the caller must hold references to
        /// them for as long as the camera is open.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "openY16Camera")]
        private static extern int openY16Camera_DLL(String ipAddress,
            LiveVideoStreamStateCallBack stateCallback,
            MeasureStreamCallBack measureStreamCallback,
            MeasureParamCallBack measureParamCallback);

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "openY8Camera")]
        private static extern int openY8Camera_DLL(String ipAddress,
            LiveVideoStreamStateCallBack stateCallback,
            LiveVideoStreamYUVCallBack liveVideoStreamYUVCallback,
            LiveVideoStreamRGBCallBack liveVideoStreamRGBCallBack,
            LiveAudioStreamCallBack liveAudioStreamCallback);

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "openY8AndY16Camera")]
        private static extern int openY8AndY16Camera_DLL(String ipAddress,
            LiveVideoStreamStateCallBack stateCallback,
            LiveVideoStreamYUVCallBack liveVideoStreamYUVCallback,
            LiveVideoStreamRGBCallBack liveVideoStreamRGBCallBack,
            LiveAudioStreamCallBack liveAudioStreamCallback,
            MeasureStreamCallBack measureStreamCallback,
            MeasureParamCallBack measureParamCallback);

        /// <summary>
        /// Returns the native close result unchanged.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "closeCamera")]
        private static extern int closeCamera_DLL();

        /// <summary>
        /// The native side calls slapCallBack once the snapshot is taken, and OnSlapCallBack
        /// answers through the delegate's ref parameters.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "slap")]
        private static extern int slap_DLL(String filename, RealTimeVideoC3DLL.SlapFrameCallBack slapCallBack);

        /// <summary>
        /// scopetype takes a ScopeType value cast to int.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "scopeStart")]
        private static extern int scopeStart_DLL(String filename, RealTimeVideoC3DLL.ScopeFrameCallBack scopeCallBack, int scopetype);

        /// <summary>
        /// Members take implicit values 0 to 3 in order: Default 0, Y8Only 1, Y16Only 2, Y8AndY16
        /// 3.
        /// </summary>
        public enum ScopeType
        {
            Default,
            Y8Only,
            Y16Only,
            Y8AndY16
        }

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "scopeStop")]
        private static extern int scopeStop_DLL();


        /// <summary>
        /// data is marshalled as a pointer to its first element with no length, so its size is not
        /// checked on this side.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
             EntryPoint = "getImageTemperature")]
        private static extern int getImageTemperature_DLL(float[] data);

        /// <summary>
        /// Same as the plain image call, but emissivity, distance, humidity and reflected
        /// temperature are supplied per call.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "getAdvancedImageTemperature")]
        private static extern int getAdvancedImageTemperature_DLL(float[] data, float emiss, float distance, int humidity, float reflectT);

        /// <summary>
        /// Returns the native float for pixel (x, y) with no range check on the coordinates here.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "getPointTemperature")]
        private static extern float getPointTemperature_DLL(int x, int y);

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "getAdvancedPointTemperature")]
        private static extern float getAdvancedPointTemperature_DLL(int x, int y, float emiss, float distance, int humidity, float reflectT);

        /// <summary>
        /// short carries a 16-bit raw value to convert into a temperature.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
             EntryPoint = "getTemperatureWithY16")]
        private static extern float getTemperatureWithY16_DLL(short y16value);

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "getAdvancedTemperatureWithY16")]
        private static extern float getAdvancedTemperatureWithY16_DLL(short y16value, float emiss, float distance, int humidity, float reflectT);

        /// <summary>
        /// The three plane arrays are passed as pointers, and length is sent separately; nothing
        /// here compares it with the array sizes.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "setCustomPalette")]
        private static extern int setCustomPalette_DLL(byte[] ydata, byte[] udata, byte[] vdata, int length);

        /// <summary>
        /// Five 32-bit ints in sequential order. The get call fills it in place through a ref, and
        /// the set call copies it by value, so the field order must match the native record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LocalParamStruct
        {
            public int emiss;
            public int emiss_type;
            public int humidity;
            public int distance;
            public int reflectT;
        }

        /// <summary>
        /// A C# Boolean parameter is marshalled by default as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
           EntryPoint = "setLocalParamEnabled")]
        private static extern int setLocalParamEnabled_DLL(Boolean enable);

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "getCurrentLocalParam")]
        private static extern int getCurrentLocalParam_DLL(ref LocalParamStruct param);

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "setCurrentLocalParam")]
        private static extern int setCurrentLocalParam_DLL(LocalParamStruct param);

        [DllImport("GLiveStream.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "GetGPS")]
        private static extern int GetGPS_DLL(ref VIDEO_FRAME_GPS_DLL gps);

        /// <summary>
        /// Sequential layout of eleven 32-bit fields, matching the native GPS record in order.
        /// GetGPS fills it through a ref, and the caller reads the public fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VIDEO_FRAME_GPS_DLL
        {
            public Int32 GPS_On;
            public Int32 GPSLatitudeRef;
            public Int32 GPSLatitudeD;
            public Int32 GPSLatitudeM;
            public Int32 GPSLatitudeS;
            public Int32 GPSLongitudeRef;
            public Int32 GPSLongitudeD;
            public Int32 GPSLongitudeM;
            public Int32 GPSLongitudeS;
            public Int32 GPSAltitudeRef;
            public Int32 GPSAltitude;
        }

        /// <summary>
        /// Carries no StructLayout attribute, so the default sequential layout for structs applies.
        /// OnSlapCallBack sets only DateTime and the three resolution fields; every other field
        /// keeps its default of null or zero.
        /// </summary>
        public struct ExifParameter
        {
            public string ImageDescription;
            public string Make;
            public string Model;
            public int Orientation;
            public int XResolution;
            public int YResolution;
            public int ResolutionUnit;
            public string Software;
            public string DateTime;
            public string Copyright;
            public int GPSInfo;
            public string GPSVersion;
            public string GPSLatitudeRef;
            public int GPSLatitudeD;
            public int GPSLatitudeM;
            public double GPSLatitudeS;
            public string GPSLongitudeRef;
            public int GPSLongitudeD;
            public int GPSLongitudeM;
            public double GPSLongitudeS;
            public int GPSAltitudeRef;
            public double GPSAltitude;
        }

        /// <summary>
        /// Two ints and no references, so Point arrays are blittable and can be pinned by PinPoints
        /// and read in place by native code.
        /// </summary>
        public struct Point
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Managed form of an analyser with real-valued settings. The callbacks convert each one to
        /// Analyser_DLL: emiss is multiplied by 100, and distance, reflectT, the temperatures and
        /// the alarm limits by 10, before rounding. humidity and the type fields are copied
        /// unchanged.
        /// </summary>
        public struct Analyser
        {
            public string name;                 //分析器名称, 最大长度59
            public int analyser_type;           //分析器类型
            public int show_type;               //0--最大值 1--最小值 2--平均值 3--中间点 4--差值   0xff-关闭
            public float emiss;                 //发射率
            public int emiss_type;              //发射率类型
            public float distance;              //距离
            public int humidity;                //湿度
            public float reflectT;              //反射温度
            public int mark_type;               //1表示高温点 2表示低温点
            public float tmax;                  //最大温度
            public float tavg;                  //平均温度
            public float tmin;                  //最小温度
            public int alarm_type;              //报警类型, 0--关闭 1--高于 2--低于 3--高于or低于 4--高于and低于 5--差温(max)
            public float alarm_maxt;            //最大温度报警上限
            public float alarm_avgt;            //平均温度报警上限
            public float alarm_mint;            //最小温度报警下限
            public Point[] points;                 //点数组
        }

        /// <summary>
        /// Native form of an analyser: a fixed 60-byte name, int fields, then a count and a pointer
        /// for the points. The points pointer refers to a pinned managed Point array, so it is
        /// valid only while the matching GCHandle is held.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Analyser_DLL
        {
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = Analyser_Name_Length)]
            public byte[] name;                 //分析器名称
            public int analyser_type;           //分析器类型
            public int show_type;               //0--最大值 1--最小值 2--平均值 3--中间点 4--差值   0xff-关闭
            public int emiss;                   //发射率
            public int emiss_type;              //发射率类型
            public int distance;                //距离
            public int humidity;                //湿度
            public int reflectT;                //反射温度
            public int mark_type;               //1表示高温点 2表示低温点
            public int tmax;                    //(x10)最大温度
            public int tavg;                    //(x10)平均温度
            public int tmin;                    //(x10)最小温度
            public int alarm_type;              //报警类型, 0--关闭 1--高于 2--低于 3--高于or低于 4--高于and低于 5--差温(max)
            public int alarm_maxt;              //(x10)最大温度报警上限
            public int alarm_avgt;              //(x10)平均温度报警上限
            public int alarm_mint;              //(x10)最小温度报警下限
            public int point_num;               //点数
            public IntPtr points;                  //点数组指针
        };

        /// <summary>
        /// Subscribers of the two events. The callbacks read these fields directly and skip the
        /// call when they are null.
        /// </summary>
        private OnGettingCurrentAnalysersEventHandler mGettingAnalysersHandler;
        private OnCreateNewImageEventHandler mCreateNewImageHandler;

        /// <summary>
        /// Adds and removes through the same field that setOnGettingCurrentAnalysersEvent
        /// overwrites.
        /// </summary>
        public event OnGettingCurrentAnalysersEventHandler OnGettingCurrentAnalysersEvent
        {
            add { this.mGettingAnalysersHandler += value; }
            remove { this.mGettingAnalysersHandler -= value; }
        }

        /// <summary>
        /// Adds and removes through the same field that setOnGettingCurrentImageInfoEvent
        /// overwrites.
        /// </summary>
        public event OnCreateNewImageEventHandler OnCreateNewImageEvent
        {
            add { this.mCreateNewImageHandler += value; }
            remove { this.mCreateNewImageHandler -= value; }
        }

        /// <summary>
        /// Kept in fields for the life of this object, so the function pointers given to the native
        /// slap and scope calls stay valid after those calls return. A delegate created inline
        /// could be collected while native code still calls it.
        /// </summary>
        private SlapFrameCallBack mSlapFrameCallBack;
        private ScopeFrameCallBack mScopeFrameCallBack;

        // Point arrays handed to the native side stay pinned until the next callback of the same kind.
        private readonly List<GCHandle> mSlapPinnedPoints = new List<GCHandle>();
        private readonly List<GCHandle> mScopePinnedPoints = new List<GCHandle>();

        /// <summary>
        /// Pins the array so the garbage collector cannot move it, records the handle in the given
        /// list for later release, and returns the address of the first element.
        /// </summary>
        private static IntPtr PinPoints(List<GCHandle> pinned, Point[] points)
        {
            GCHandle handle = GCHandle.Alloc(points, GCHandleType.Pinned);
            pinned.Add(handle);
            return handle.AddrOfPinnedObject();
        }

        /// <summary>
        /// Frees every handle in the list and empties it. After this, any points address handed out
        /// from that list no longer refers to a fixed location.
        /// </summary>
        private static void ReleasePinned(List<GCHandle> pinned)
        {
            foreach (GCHandle handle in pinned)
                handle.Free();
            pinned.Clear();
        }

        /// <summary>
        /// Creates each callback delegate once, so every slap and scopeStart call on this instance
        /// passes the same delegate objects.
        /// </summary>
        public RealTimeVideoC3DLL()
        {
            this.mSlapFrameCallBack = new SlapFrameCallBack(OnSlapCallBack);
            this.mScopeFrameCallBack = new ScopeFrameCallBack(OnScopeFrameCallBack);
        }

        /// <summary>
        /// Replaces every subscriber of OnCreateNewImageEvent with this single handler; passing
        /// null removes them all.
        /// </summary>
        public void setOnGettingCurrentImageInfoEvent(OnCreateNewImageEventHandler getImageInfoEvent)
        {
            this.mCreateNewImageHandler = getImageInfoEvent;
        }


        /// <summary>
        /// Replaces every subscriber of OnGettingCurrentAnalysersEvent with this single handler;
        /// passing null removes them all.
        /// </summary>
        public void setOnGettingCurrentAnalysersEvent(OnGettingCurrentAnalysersEventHandler getAnalyserEvent)
        {
            this.mGettingAnalysersHandler = getAnalyserEvent;
        }


        /// <summary>
        /// Pass-through. Nothing here stores the delegates, so the caller keeps them referenced
        /// while streaming.
        /// </summary>
        public int openY8AndY16Camera(String ipAddress,
            LiveVideoStreamStateCallBack liveVideoStreamStateCallBack,
            LiveVideoStreamYUVCallBack liveVideoStreamYUVCallback,
            LiveVideoStreamRGBCallBack liveVideoStreamRGBCallBack,
            LiveAudioStreamCallBack liveAudioStreamCallback,
            MeasureStreamCallBack measureStreamCallback,
            MeasureParamCallBack measureParamCallback)
        {
            return openY8AndY16Camera_DLL(ipAddress,
                liveVideoStreamStateCallBack,
                liveVideoStreamYUVCallback,
                liveVideoStreamRGBCallBack,
                liveAudioStreamCallback,
                measureStreamCallback,
                measureParamCallback);
        }

        /// <summary>
        /// Pass-through for the Y8 video and audio streams only; the caller keeps the delegates
        /// referenced.
        /// </summary>
        public int openY8Camera(String ipAddress,
            LiveVideoStreamStateCallBack liveVideoStreamStateCallBack,
            LiveVideoStreamYUVCallBack liveVideoStreamYUVCallback,
            LiveVideoStreamRGBCallBack liveVideoStreamRGBCallBack,
            LiveAudioStreamCallBack liveAudioStreamCallback)
        {
            return openY8Camera_DLL(ipAddress,
                liveVideoStreamStateCallBack,
                liveVideoStreamYUVCallback,
                liveVideoStreamRGBCallBack,
                liveAudioStreamCallback);
        }

        /// <summary>
        /// Pass-through for the Y16 measurement streams only; the caller keeps the delegates
        /// referenced.
        /// </summary>
        public int openY16Camera(String ipAddress,
            LiveVideoStreamStateCallBack liveVideoStreamStateCallBack,
            MeasureStreamCallBack measureStreamCallback,
            MeasureParamCallBack measureParamCallback)
        {
            return openY16Camera_DLL(ipAddress,
                liveVideoStreamStateCallBack,
                measureStreamCallback,
                measureParamCallback);
        }


        public int closeCamera()
        {
            return closeCamera_DLL();
        }


        /// <summary>
        /// Native-side handler for a slap request. Only slapOK values 1 and 2 count as success. Any
        /// other value leaves analysers, analysersCount and exifData as the native side passed
        /// them.
        /// </summary>
        private void OnSlapCallBack(int slapOK, String slapFile,
            ref Analyser_DLL[] analysers, ref int analysersCount, ref ExifParameter[] exifData)
        {
            // Runs on every callback, success or not, so the pins from the previous snapshot last
            // exactly until the next slap callback arrives.
            ReleasePinned(mSlapPinnedPoints);
            if (slapOK == 1 || slapOK == 2)
            {
                // The image-path handlers run before the analysers are gathered, so a subscriber
                // sees the new file first.
                if (mCreateNewImageHandler != null)
                    mCreateNewImageHandler.Invoke(slapFile);

                // Reset so that with no analyser subscriber, or one that leaves the array null,
                // the native side receives a null array and a count of 0.
                analysers = null;
                analysersCount = 0;
                if (mGettingAnalysersHandler != null)
                {
                    RealTimeVideoC3DLL.Analyser[] analysersData = null;
                    mGettingAnalysersHandler.Invoke(ref analysersData);

                    if (analysersData != null)
                    {
                        // The count comes from the managed array length, so an empty array gives 0
                        // and an empty Analyser_DLL array.
                        analysersCount = analysersData.Length;
                        analysers = new Analyser_DLL[analysersCount];

                        for (int i = 0; i < analysersData.Length; i++)
                        {
                            // name and points must be non-null here. Encoding.UTF8.GetBytes throws
                            // ArgumentNullException on a null string, and reading Length of a null
                            // points array throws.
                            byte[] name = Encoding.UTF8.GetBytes(analysersData[i].name);                            
                            // Truncation counts UTF-8 bytes, not characters. The new array starts
                            // zero-filled, so "Spot1" fills 5 bytes and leaves 55 zeros, and any
                            // name of 59 bytes or fewer keeps at least one trailing zero.
                            int length = Math.Min(name.Length, Analyser_Name_Length);
                            analysers[i].name = new byte[Analyser_Name_Length];
                            for (int j = 0; j < length; j++)
                            {
                                analysers[i].name[j] = name[j];
                            }
                            analysers[i].analyser_type = analysersData[i].analyser_type;
                            analysers[i].show_type = analysersData[i].show_type;
                            // Rounding rather than truncating keeps a float product that lands
                            // just below a whole number, such as 94.99999 for emiss 0.95, from
                            // dropping to 94. For example, tmax 36.57 gives 365.7, which rounds to
                            // 366. Math.Round with no mode rounds halves to even, so 36.25 gives
                            // 362.5 and then 362.
                            analysers[i].emiss = (int)Math.Round(analysersData[i].emiss * 100);
                            analysers[i].emiss_type = analysersData[i].emiss_type;
                            analysers[i].distance = (int)Math.Round(analysersData[i].distance * 10);
                            analysers[i].humidity = analysersData[i].humidity;
                            analysers[i].reflectT = (int)Math.Round(analysersData[i].reflectT * 10);
                            analysers[i].mark_type = analysersData[i].mark_type;
                            analysers[i].tmax = (int)Math.Round(analysersData[i].tmax * 10);
                            analysers[i].tavg = (int)Math.Round(analysersData[i].tavg * 10);
                            analysers[i].tmin = (int)Math.Round(analysersData[i].tmin * 10);
                            analysers[i].alarm_type = analysersData[i].alarm_type;
                            analysers[i].alarm_maxt = (int)Math.Round(analysersData[i].alarm_maxt * 10);
                            analysers[i].alarm_avgt = (int)Math.Round(analysersData[i].alarm_avgt * 10);
                            analysers[i].alarm_mint = (int)Math.Round(analysersData[i].alarm_mint * 10);
                            // point_num and the pinned address describe the same array. The handle
                            // goes into mSlapPinnedPoints, which is freed at the start of the next
                            // slap callback.
                            analysers[i].point_num = analysersData[i].points.Length;
                            analysers[i].points = PinPoints(mSlapPinnedPoints, analysersData[i].points);
                        }
                    }
                }

                // A fresh one-element array replaces whatever exifData held; only its first entry
                // gets values.
                exifData = new ExifParameter[1];
                DateTime now = DateTime.Now;
                // Builds year-month-day hour:minute:second from local time, padding every part but
                // the year to two digits, so month 3 and hour 9 become 03 and 09.
                exifData[0].DateTime = String.Format("{0}-{1}-{2} {3}:{4}:{5}",
                    now.Year.ToString(), now.Month.ToString().PadLeft(2, '0'), now.Day.ToString().PadLeft(2, '0'),
                    now.Hour.ToString().PadLeft(2, '0'), now.Minute.ToString().PadLeft(2, '0'), now.Second.ToString().PadLeft(2, '0'));
                // 72 pixels per unit in both directions; ResolutionUnit 2 is the EXIF code for
                // inches.
                exifData[0].XResolution = 72;
                exifData[0].YResolution = 72;
                exifData[0].ResolutionUnit = 2;
            }
        }

        /// <summary>
        /// Scope counterpart of OnSlapCallBack. Any positive scopeFrameOK counts as success, no
        /// image-path event is raised and no EXIF data is produced. The analyser conversion is the
        /// same, with its pins recorded in mScopePinnedPoints.
        /// </summary>
        private void OnScopeFrameCallBack(int scopeFrameOK,
            ref Analyser_DLL[] analysers, ref int analysersCount)
        {
            // Frees the previous frame's point pins first, so each frame's addresses stay fixed
            // only until the next scope callback.
            ReleasePinned(mScopePinnedPoints);
            if (scopeFrameOK > 0)
            {
                // Same reset as the slap path: no subscriber, or a null result, reports a null
                // array and a count of 0.
                analysers = null;
                analysersCount = 0;
                if (mGettingAnalysersHandler != null)
                {
                    RealTimeVideoC3DLL.Analyser[] analysersData = null;
                    mGettingAnalysersHandler.Invoke(ref analysersData);

                    if (analysersData != null)
                    {
                        analysersCount = analysersData.Length;
                        analysers = new Analyser_DLL[analysersCount];

                        for (int i = 0; i < analysersData.Length; i++)
                        {
                            byte[] name = Encoding.UTF8.GetBytes(analysersData[i].name);
                            int length = Math.Min(name.Length, Analyser_Name_Length);
                            analysers[i].name = new byte[Analyser_Name_Length];
                            for (int j = 0; j < length; j++)
                            {
                                analysers[i].name[j] = name[j];
                            }
                            analysers[i].analyser_type = analysersData[i].analyser_type;
                            analysers[i].show_type = analysersData[i].show_type;
                            analysers[i].emiss = (int)Math.Round(analysersData[i].emiss * 100);
                            analysers[i].emiss_type = analysersData[i].emiss_type;
                            analysers[i].distance = (int)Math.Round(analysersData[i].distance * 10);
                            analysers[i].humidity = analysersData[i].humidity;
                            analysers[i].reflectT = (int)Math.Round(analysersData[i].reflectT * 10);
                            analysers[i].mark_type = analysersData[i].mark_type;
                            analysers[i].tmax = (int)Math.Round(analysersData[i].tmax * 10);
                            analysers[i].tavg = (int)Math.Round(analysersData[i].tavg * 10);
                            analysers[i].tmin = (int)Math.Round(analysersData[i].tmin * 10);
                            analysers[i].alarm_type = analysersData[i].alarm_type;
                            analysers[i].alarm_maxt = (int)Math.Round(analysersData[i].alarm_maxt * 10);
                            analysers[i].alarm_avgt = (int)Math.Round(analysersData[i].alarm_avgt * 10);
                            analysers[i].alarm_mint = (int)Math.Round(analysersData[i].alarm_mint * 10);
                            analysers[i].point_num = analysersData[i].points.Length;
                            // Scope pins go to their own list, so releasing them never frees the
                            // points of a pending snapshot, and the reverse also holds.
                            analysers[i].points = PinPoints(mScopePinnedPoints, analysersData[i].points);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the stored delegate. The analysers and EXIF data arrive later through
        /// OnSlapCallBack, while the return value is the native call's own.
        /// </summary>
        public int slap(String filename)
        {
            return slap_DLL(filename, mSlapFrameCallBack);
        }

        /// <summary>
        /// Always records with ScopeType.Y8Only, value 1; the other scope types cannot be chosen
        /// through this method.
        /// </summary>
        public int scopeStart(String filename)
        {
            return scopeStart_DLL(filename, mScopeFrameCallBack, (int)ScopeType.Y8Only);
        }

        /// <summary>
        /// Returns the native stop result unchanged.
        /// </summary>
        public int scopeStop()
        {
            return scopeStop_DLL();
        }


        /// <summary>
        /// The native int result is widened to float on return.
        /// </summary>
        public float getImageTemperature(float[] data)
        {
            return getImageTemperature_DLL(data);
        }

        public float getPointTemperature(int x, int y)
        {
            return getPointTemperature_DLL(x, y);
        }

        /// <summary>
        /// emiss, distance, humidity and reflectT go to the native side as given, with none of the
        /// scaling applied to analysers.
        /// </summary>
        public float getAdvancedPointTemperature(int x, int y, float emiss, float distance, int humidity, float reflectT)
        {
            return getAdvancedPointTemperature_DLL(x, y, emiss, distance, humidity, reflectT);
        }

        /// <summary>
        /// Converts one raw Y16 value with the native side's current parameters.
        /// </summary>
        public float getTemperatureWithY16(short y16value)
        {
            return getTemperatureWithY16_DLL(y16value);
        }

        /// <summary>
        /// Converts one raw Y16 value with the supplied parameters instead of the current ones.
        /// </summary>
        public float getAdvancedTemperatureWithY16(short y16value, float emiss, float distance, int humidity, float reflectT)
        {
            return getAdvancedTemperatureWithY16_DLL(y16value, emiss, distance, humidity, reflectT);
        }

        /// <summary>
        /// Pass-through; length is not checked against the arrays here.
        /// </summary>
        public int setCustomPalette(byte[] ydata, byte[] udata, byte[] vdata, int length)
        {
            return setCustomPalette_DLL(ydata, udata, vdata, length);
        }

        /// <summary>
        /// enable crosses as a 4-byte Win32 BOOL, as declared on the import.
        /// </summary>
        public int setLocalParamEnabled(bool enable)
        {
            return setLocalParamEnabled_DLL(enable);
        }

        /// <summary>
        /// The native side writes into param in place through the ref.
        /// </summary>
        public int getCurrentLocalParam(ref LocalParamStruct param)
        {
            return getCurrentLocalParam_DLL(ref param);
        }

        /// <summary>
        /// param is copied by value, so later changes to the caller's struct do not reach the
        /// native side.
        /// </summary>
        public int setCurrentLocalParam(LocalParamStruct param)
        {
            return setCurrentLocalParam_DLL(param);
        }

        /// <summary>
        /// gps is filled in place; its fields hold whatever the native call wrote, whatever the
        /// return code.
        /// </summary>
        public int GetGPS(ref VIDEO_FRAME_GPS_DLL gps)
        {
            return GetGPS_DLL(ref gps);
        }
    }
}
