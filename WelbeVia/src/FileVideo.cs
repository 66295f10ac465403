/*
 * Plays back recorded thermal video from two kinds of files through native libraries, and exposes
 * per-pixel temperatures. DLL_OpenRecordVideo picks the backend by file extension and records it
 * in FileOpen: 1 for .irv, which is read on demand through pull calls, and 2 for .avi, whose
 * frames are pushed into VideoRealDataCallBack. That callback fills the shared temperature and
 * image buffers, the frame parameters and the min/max, then raises OnTP9RealDataFrameArrived.
 * Single-point reads for .avi come from that buffer. A file must be opened before the DLL_
 * wrappers do anything; while FileOpen is not positive they return false or float.MinValue.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows;
namespace WelbeVia
{
    class FileVideo
    {
        /// <summary>
        /// Pull-style functions for .irv recordings. Each is reached only through a DLL_ wrapper
        /// that checks FileOpen first.
        /// </summary>
        [DllImport("GRecordVideo.dll")]
        static extern int OpenRecordVideo(string szFilename, ref VIDEOPARAMETER VideoParam);

        [DllImport("GRecordVideo.dll")]
        static extern int CloseRecordVideo();

        [DllImport("GRecordVideo.dll")]
        static extern int GetNextADAndTemperature(Int16[] ADArray, float[] TArray, ref FRAMEPARAMETER FrameHeader, int emiss, int Height, int Width);

        [DllImport("GRecordVideo.dll")]
        static extern float GetSinglePointTemperature(int x, int y, int emiss);

        [DllImport("GRecordVideo.dll")]
        static extern int GetPointedADAndTemperature(int frameIndex, Int16[] ADArray, float[] TArray, ref FRAMEPARAMETER FrameHeader, int emiss, int Height, int Width);

        [DllImport("GRecordVideo.dll")]
        static extern int TemperatureMapping(float[] TemperatureArray, byte[] displayImage, int length, ref float tmin, ref float tmax, int autoMapping);

        #region TP9少于实时视频的接口

        /// <summary>
        /// Push-style functions for .avi files. The opened file delivers its frames into the
        /// callback passed to OpenVideoFile.
        /// </summary>
        [DllImport("tp9RealTimeVideoDLL.dll", EntryPoint = "OpenAviFile", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenVideoFile(string videoFile, RealDataCallBack realData, IntPtr pUser);
        [DllImport("tp9RealTimeVideoDLL.dll", EntryPoint = "CloseAviFile", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CloseVideoFile();
        [DllImport("tp9RealTimeVideoDLL.dll", EntryPoint = "PauseAviFile", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PauseVideoFile(bool pause);


        #endregion

        /// <summary>
        /// Filled by the .irv open call. Width, height and camera name are read from it right after
        /// that call.
        /// </summary>
        VIDEOPARAMETER _videoParam = new VIDEOPARAMETER();
        /// <summary>
        /// Passed by reference to the frame-reading calls, so it holds the header of the last frame
        /// read.
        /// </summary>
        FRAMEPARAMETER _frameParam = new FRAMEPARAMETER();

        public FileVideo()
        {
            // Built once and held in _callBack, so the delegate stays referenced as long as this
            // object does. This keeps the function pointer handed to native code valid across
            // every open.
            _callBack = new RealDataCallBack(VideoRealDataCallBack);
            // -1 means no file is open; 1 and 2 mark .irv and .avi playback.
            FileOpen = -1;
        }
        public int FileOpen { get; set; }
        public VIDEOPARAMETER videoParam
        {
            get { return _videoParam; }
        }

        public FRAMEPARAMETER frameParam
        {
            get { return _frameParam; }
        }


        private int _VideoWidth = -1;
        public int VideoWidth
        {
            get { return _VideoWidth; }
            set
            {
                if (_VideoWidth != value)
                {
                    _VideoWidth = value;
                }
            }
        }
        private int _VideoHeight = -1;
        public int VideoHeight
        {
            get { return _VideoHeight; }
            set
            {
                if (_VideoHeight != value)
                {
                    _VideoHeight = value;
                }
            }
        }

        /// <summary>
        /// Returns true only when a file is open and the native mapping reports 1. tmin and tmax
        /// are passed through by reference to the native call.
        /// </summary>
        public bool DLL_TemperatureMapping(float[] TemperatureArray, byte[] displayImage, int length, ref float tmin, ref float tmax, int autoMapping)
        {
            if (FileOpen > 0)
            {
                if (TemperatureMapping(TemperatureArray, displayImage, length, ref tmin, ref tmax, autoMapping) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// frameIndex selects the frame. On success the frame header is written into _frameParam,
        /// which callers read back through frameParam.
        /// </summary>
        public bool DLL_GetPointedADAndTemperature(int frameIndex, Int16[] ADArray, float[] TArray, int emiss, int Height, int Width)
        {
            if (FileOpen > 0)
            {
                if (GetPointedADAndTemperature(frameIndex, ADArray, TArray, ref _frameParam, emiss, Height, Width) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }



        /// <summary>
        /// Coordinates are clamped into the frame, so with a width of 384 an x of -5 reads column 0
        /// and an x of 400 reads column 383. Returns float.MinValue when no file is open or an .avi
        /// has no frame yet, which callers must treat as no reading.
        /// </summary>
        public float DLL_GetSinglePointTemperature(int x, int y, int emiss)
        {
            if (FileOpen > 0)
            {
                if (x < 0)
                {
                    x = 0;
                }
                else if (x >= _VideoWidth)
                {
                    x = _VideoWidth - 1;
                }
                if (y < 0)
                {
                    y = 0;
                }
                else if (y >= _VideoHeight)
                {
                    y = _VideoHeight - 1;
                }

                // For .irv, the native call reads the point from its own current frame.
                if (FileOpen == 1)
                {
                    return GetSinglePointTemperature(x, y, emiss);
                }
                else if (FileOpen == 2)
                {
                    // For .avi, the value comes from the buffer the callback last filled. Before
                    // the first frame arrives, that buffer is null.
                    if (_VideoWidth == -1 || _tempArray == null)
                    {
                        return float.MinValue;
                    }
                    // The buffer is row-major, so with a width of 384 the point x 3, y 2 is at
                    // index 2 * 384 + 3 = 771.
                    return _tempArray[y * VideoWidth + x];
                }
            }
            return float.MinValue;
        }

        /// <summary>
        /// Reads the next frame into the caller's arrays and updates _frameParam. Returns true only
        /// when the native call returns 1.
        /// </summary>
        public bool DLL_GetNextADAndTemperature(Int16[] ADArray, float[] TArray, int emiss, int Height, int Width)
        {
            if (FileOpen > 0)
            {
                if (GetNextADAndTemperature(ADArray, TArray, ref _frameParam, emiss, Height, Width) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            private set
            {
                // The stored value is whatever SkinHelper.getShowDeviceName returns for the given
                // name, not the raw name.
                _DeviceName = SkinHelper.getShowDeviceName(value);
            }
        }

        IntPtr _pUser;

        /// <summary>
        /// Returns the new FileOpen value. It is -1 when the extension is neither .irv nor .avi
        /// (compared case-insensitively) or when the native open fails.
        /// </summary>
        public int DLL_OpenRecordVideo(string szFilename)
        {
            FileInfo fileInfo = new FileInfo(szFilename);

            // State is reset before opening, so a failed open leaves no stale size. The -1 width
            // and height also tell the .avi callback to allocate buffers for the first frame of
            // the new file.
            FileOpen = -1;
            _VideoWidth = -1;
            _VideoHeight = -1;
            if (fileInfo.Extension.ToLower() == ".irv")
            {
                if (OpenRecordVideo(szFilename, ref _videoParam) == 1)
                {
                    VideoWidth = _videoParam.videoWidth;
                    VideoHeight = _videoParam.videoHeight;
                    StringBuilder sBuilder = new StringBuilder();
                    // cameraName is a fixed 10-character array. Copying stops at the first NUL,
                    // and a name that fills all 10 slots is taken whole.
                    for (int i = 0; i < _videoParam.cameraName.Length; i++)
                    {
                        if (_videoParam.cameraName[i] == 0)
                        {
                            break;
                        }
                        sBuilder.Append(_videoParam.cameraName[i]);
                    }
                    DeviceName = sBuilder.ToString().Trim();
                    //系统播放的是irv文件
                    FileOpen = 1;
                }
                else
                {
                    FileOpen = -1;
                }
            }
            else if (fileInfo.Extension.ToLower() == ".avi")
            {
                // A newly opened .avi starts unpaused, which keeps the toggle in PauseVideo in
                // step.
                _isPause = false;
                // This unmanaged string copy is handed to the open call as its user parameter.
                _pUser = Marshal.StringToBSTR("TP9");
                if (OpenVideoFile(szFilename, _callBack, _pUser) == 1)
                {
                    DeviceName = "TP9";
                    //系统播放的是avi视频
                    FileOpen = 2;
                }
                else
                {
                    FileOpen = -1;
                }
            }
            return FileOpen;
        }


        /// <summary>
        /// Dispatches on the backend chosen at open and returns true only when that backend's close
        /// returns 1. FileOpen keeps its value here; the next open resets it.
        /// </summary>
        public bool DLL_CloseRecordVideo()
        {
            if (FileOpen != -1)
            {
                if (FileOpen == 1)
                {
                    if (CloseRecordVideo() == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (FileOpen == 2)
                {
                    if (CloseVideoFile() == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Integer fields, scaled as noted beside each. The field order must match the native
        /// layout, since the struct is passed by reference.
        /// </summary>
        public struct FRAMEPARAMETER
        {
            public int ambient;        //环境温度，单位为*C
            public int humidity;       //湿度，*10后取整
            public int distance;       //距离，*10后取整
            public int emiss;          //目标发射率，*100后取整
        }


        private RealDataCallBack _callBack;
        private delegate void RealDataCallBack(ref TP9NETWORK_INFO callBackInfo);
        /// <summary>
        /// Marshaled to match the native layout, with cameraName as an inline array of exactly 10
        /// characters.
        /// </summary>
        public struct VIDEOPARAMETER
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.Struct)]
            public char[] cameraName;
            public int videoHeight;
            public int videoWidth;
            public int nRate;
            public int totalFrames;
            public int paramLength;
        }
        /// <summary>
        /// 网络数据返回结构体
        /// </summary>
        private struct TP9NETWORK_INFO
        {
            /// <summary>
            /// The layout must match what the native side passes to the callback. pImgData and
            /// temperatureArray point to unmanaged memory that the callback copies into managed
            /// arrays before use.
            /// </summary>
            public IntPtr pImgData;					/**< 图片数据 */
            public int nImgDataLen;					/**< 图片数据长度 */
            public int nSessionID;					/**< 当前连接SessionID */
            public int nWidth;						/**< 图片宽度 */
            public int nHeight;						/**< 图片高度 */
            public int emiss;                       /**< 辐射率 */
            public int ambient;                    /**< ambient温度 */
            public int humidity;                  /**< 湿度 */
            public int distance;                  /**< 距离 */
            public IntPtr pUserParam;                  /**< 用户私有参数，回调时不修改，回传给用户 */

            public IntPtr temperatureArray;           //一帧数据中所有像素点的温度值
            public int iTotalFrameNum;            //总帧数
            public int iCurFrameNum;               //当前帧  
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        public event EventHandler OnTP9RealDataFrameArrived;

        /// <summary>
        /// 网络数据回调
        /// </summary>
        /// <param name="callBackInfo"></param>
        void VideoRealDataCallBack(ref TP9NETWORK_INFO callBackInfo)
        {
            // Frames are dropped unless a file is open and a handler is subscribed, so no buffer
            // is touched before someone listens.
            if (FileOpen > 0 && OnTP9RealDataFrameArrived != null)//是执行文件视频
            {
                // Only the first frame after an open allocates. Later frames copy into the same
                // arrays, whose lengths come from that first frame's width, height and image
                // length.
                if (_VideoWidth == -1 && _VideoHeight == -1)//方便第二次打开文件直接赋值
                {
                    _VideoWidth = callBackInfo.nWidth;
                    _VideoHeight = callBackInfo.nHeight;
                    _tempArray = new float[_VideoWidth * _VideoHeight];
                    _showImage = new byte[callBackInfo.nImgDataLen];
                }
                Marshal.Copy(callBackInfo.pImgData, _showImage, 0, _showImage.Length);  //图片数据
                Marshal.Copy(callBackInfo.temperatureArray, _tempArray, 0, _tempArray.Length);  //像素数据
                _humidity = callBackInfo.humidity;  //湿度
                _distance = callBackInfo.distance;  //距离
                // Ambient arrives scaled by 10 and emissivity by 100, so 253 becomes 25.3 and 95
                // becomes 0.95. Humidity and distance are stored as received.
                _Ambient = callBackInfo.ambient / 10f; //环境温度
                _Emiss = callBackInfo.emiss / 100f;  //发射率
                totalFrame = callBackInfo.iTotalFrameNum;
                currFrame = callBackInfo.iCurFrameNum;

                //获取最高温度和最低温度
                _tMax = int.MinValue;
                // Starting from the opposite extremes makes the first pixel set both bounds. For
                // example, temperatures 21.5, 36.8 and 19.2 give tMax 36.8 and tMin 19.2.
                _tMin = int.MaxValue;
                for (int i = 0; i < _tempArray.Length; i++)
                {
                    if (_tempArray[i] > _tMax)
                    {
                        _tMax = _tempArray[i];
                    }
                    if (_tempArray[i] < _tMin)
                    {
                        _tMin = _tempArray[i];
                    }
                }
                // Handlers run synchronously inside the native callback, after every shared field
                // holds the new frame. The event args are null.
                OnTP9RealDataFrameArrived(this, null);
            }
        }


        bool _isPause;

        /// <summary>
        /// 暂停视频
        /// </summary>
        public void PauseVideo()
        {
            // Each call flips between pause and play. _isPause tracks the requests sent; the
            // return value of the native call is not read.
            if (!_isPause)
            {//暂停
                PauseVideoFile(true);
            }
            else
            {//播放
                PauseVideoFile(false);
            }
            _isPause = !_isPause;
        }

        public bool isPause
        {
            get { return _isPause; }
        }

        /// <summary>
        /// Both counters are set by the .avi callback from each frame.
        /// </summary>
        public int totalFrame { get; private set; } //全部帧数
        public int currFrame { get; private set; }  //当前帧数

        /// <summary>
        /// Row-major, width times height, and filled by the .avi callback. It stays null until the
        /// first frame arrives.
        /// </summary>
        float[] _tempArray;
        public float[] TempArray
        {
            get { return _tempArray; }
        }
        /// <summary>
        /// Raw image bytes of the last .avi frame. The length is taken from the first frame's data
        /// length.
        /// </summary>
        byte[] _showImage;
        public byte[] showArray
        {
            get { return _showImage; }
        }
        float _Ambient;
        public float Ambient
        {
            get { return _Ambient; }
        }
        float _Emiss;
        public float Emiss
        {
            get { return _Emiss; }
        }
        float _distance;
        public float Distance
        {
            get { return _distance; }
        }

        int _humidity;
        /// <summary>
        /// Stored as a whole number and returned as a float.
        /// </summary>
        public float Humidity
        {
            get { return _humidity; }
        }

        /// <summary>
        /// Each .avi frame overwrites this with the frame maximum, so a value set through the
        /// setter lasts only until the next frame.
        /// </summary>
        private float _tMax=90;
        public float tMax
        {
            get { return _tMax; }
            set
            {
                if (_tMax != value)
                {
                    _tMax = value;
                }
            }
        }
        /// <summary>
        /// Each .avi frame overwrites this with the frame minimum.
        /// </summary>
        float _tMin;
        public float tMin
        {
            get { return _tMin; }
            set
            {
                if (_tMin != value)
                {
                    _tMin = value;
                }
            }
        }
    }
}
