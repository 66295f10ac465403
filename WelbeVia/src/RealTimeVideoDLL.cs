/*
 * Wraps three kinds of thermal camera (B1, TP9 and C3) behind one object that opens a device,
 * receives native frame callbacks and exposes the latest image, temperature grid and environment
 * readings. OpenDevice picks the device type from the name, opens it, and sets RealTimeVideoOpen.
 * Native callbacks then copy each frame into shared buffers and raise OnRealDataFrameArrived. The
 * buffers are sized on the first frame after width and height are reset to -1. For C3, opening is
 * only provisional, and the stream-state callback decides later whether the camera really came up.
 * GetTemperature, DLLSaveImage and CloseDevice all check RealTimeVideoOpen before touching the
 * device or its buffers.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;


namespace WelbeVia
{
    public class RealTimeVideoDLL
    {
        /// <summary>
        /// Tells subscribers which data a callback refreshed: Video means only the RGB buffer (C3),
        /// Measure means the temperature grid and environment values (C3), and VideoAndMeasure
        /// means both at once (B1 and TP9).
        /// </summary>
        public enum DataCallBackEnum
        {
            VideoAndMeasure = 0x00,
            Video = 0x01,
            Measure = 0x02
        }
        //采用回调形式传输图像和测温数据
        public delegate void RealDataFrameArrivedHandler(DataCallBackEnum callbackType);

        /// <summary>
        /// C3 devices go through this wrapper for opening, closing, saving and reading the
        /// temperature grid.
        /// </summary>
        private RealTimeVideoC3DLL mC3RealTimeVideo = new RealTimeVideoC3DLL();

        public enum DeviceTypeEnum
        {
            B1Device = 0x00,
            TP9Device = 0x01,
            C3Device = 0x02
        }

        /// <summary>
        /// Each native callback is wrapped in a delegate held in a field, so the garbage collector
        /// cannot reclaim a delegate while native code still holds its function pointer.
        /// </summary>
        public RealTimeVideoDLL()
        {
            this._callBack = new RealDataCallBack(VideoRealDataCallBack);
            this.mLiveVideoStreamStateCallBack = new RealTimeVideoC3DLL.LiveVideoStreamStateCallBack(onLiveVideoStreamStateCallBack);
            this.mLiveVideoStreamRGBCallBack = new RealTimeVideoC3DLL.LiveVideoStreamRGBCallBack(OnLiveVideoStreamRGBCallBack);
            this.mLiveVideoStreamYUVCallBack = new RealTimeVideoC3DLL.LiveVideoStreamYUVCallBack(OnLiveVideoStreamYUVCallBack);
            this.mMeasureStreamCallBack = new RealTimeVideoC3DLL.MeasureStreamCallBack(OnMeasureStreamCallBack);
            this.mMeasureParamCallBack = new RealTimeVideoC3DLL.MeasureParamCallBack(onMeasureParamCallBack);
            RealTimeVideoOpen = -1;//默认未打开取像头
        }

        /// <summary>
        /// Only the C3 wrapper uses this handler; B1 and TP9 never call it.
        /// </summary>
        public void setOnGettingCurrentAnalysersEvent(RealTimeVideoC3DLL.OnGettingCurrentAnalysersEventHandler getAnalyserEvent)
        {
            mC3RealTimeVideo.setOnGettingCurrentAnalysersEvent(getAnalyserEvent);
        }
        public void setOnGettingCurrentImageInfoEvent(RealTimeVideoC3DLL.OnCreateNewImageEventHandler getImageInfoEvent)
        {
            mC3RealTimeVideo.setOnGettingCurrentImageInfoEvent(getImageInfoEvent);
        }

       

        /// <summary>
        /// Bit flags, one byte per C3 stream stage: 0x1 Y16 receive, 0x100 Y16 treat, 0x10000 Y8
        /// receive, 0x1000000 Y8 treat. Failure states leave it unchanged.
        /// </summary>
        private int mCameraState;
        /// <summary>
        /// Counts C3 state callbacks since the last successful open call; it drives when the open
        /// result is decided.
        /// </summary>
        private int mCameraCallBackStateCount;
        public event EventHandler OnLiveVideoStreamStateChanged;
        /// <summary>
        /// Decides the C3 open result from the state callbacks. After the second or third callback
        /// with no stage succeeded, the device is marked failed and subscribers are told. The
        /// fourth callback settles the result: open only if all four stages succeeded. Example: Y16
        /// receive OK, Y16 treat OK, Y8 receive fail, Y8 treat OK gives 0x01000101 at count 4, so
        /// RealTimeVideoOpen becomes -1.
        /// </summary>
        private void onLiveVideoStreamStateCallBack(RealTimeVideoC3DLL.CametaState state)
        {
            mCameraCallBackStateCount++;
            if (state == RealTimeVideoC3DLL.CametaState.Y16DataRecvOpenOK)
            {
                mCameraState |= 0x00000001;
            }
            else if (state == RealTimeVideoC3DLL.CametaState.Y16DataRecvOpenFail)
            {
                mCameraState = mCameraState;
            }
            else if (state == RealTimeVideoC3DLL.CametaState.Y16DataTreatOpenOK)
            {
                mCameraState |= 0x00000100;
            }
            else if (state == RealTimeVideoC3DLL.CametaState.Y16DataTreatOpenFail)
            {
                mCameraState = mCameraState;
            }
            else if (state == RealTimeVideoC3DLL.CametaState.Y8DataRecvOpenOK)
            {
                mCameraState |= 0x00010000;
            }
            else if (state == RealTimeVideoC3DLL.CametaState.Y8DataRecvOpenFail)
            {
                mCameraState = mCameraState;
            }
            else if (state == RealTimeVideoC3DLL.CametaState.Y8DataTreatOpenOK)
            {
                mCameraState |= 0x01000000;
            }
            else if (state == RealTimeVideoC3DLL.CametaState.Y8DataTreatOpenFail)
            {
                mCameraState = mCameraState;
            }

            // 如果2个以上的数据回传都失败，则二次开机
            if (mCameraCallBackStateCount == 2 || mCameraCallBackStateCount == 3)
            {
                // Zero means no stage succeeded, so waiting for the fourth callback is pointless.
                if (mCameraState == 0)
                {
                    // 开机失败
                    RealTimeVideoOpen = -1;
                    if (OnLiveVideoStreamStateChanged != null)
                    {
                        OnLiveVideoStreamStateChanged(this, null);
                        // The early return happens only when a subscriber exists; without one,
                        // execution falls through, and the count check below still cannot match at
                        // this count.
                        return;
                    }				
                }
            }
            else if (mCameraCallBackStateCount == 4) // 有一个失败再次开机
            {
                // 0x01010101 is all four success bits set.
                if (mCameraState == 0x01010101)
                { 
                    //开机成功
                    RealTimeVideoOpen = 1;
                }
                else
                {
                    // 开机失败
                    RealTimeVideoOpen = -1;
                }

                if (OnLiveVideoStreamStateChanged != null)
                {
                    OnLiveVideoStreamStateChanged(this, null);
                }
            }
        }

        public event RealDataFrameArrivedHandler OnRealDataFrameArrived;
        /// <summary>
        /// Receives a C3 RGB frame and delivers it as a Video-only callback. Frames are dropped
        /// until the state callback has set RealTimeVideoOpen to 1 and someone subscribes.
        /// </summary>
        private void OnLiveVideoStreamRGBCallBack(ref RealTimeVideoC3DLL.LiveVideoStreamRGBCallBack_Info callBackInfo)
        {
            if (RealTimeVideoOpen > 0 && OnRealDataFrameArrived != null)
            {
                // Both sizes are -1 only on the first frame after construction or CloseDevice, so
                // buffers are allocated once per session.
                if (_VideoWidth == -1 && _VideoHeight == -1)
                {
                    _VideoWidth = callBackInfo.nWidth;
                    _VideoHeight = callBackInfo.nHeight;
                    _adArray = null;
                    _tempArray = new float[_VideoWidth * _VideoHeight];
                    // Three bytes per pixel, e.g. 384 x 288 gives 331776 bytes. The float grid is
                    // allocated here, but OnMeasureStreamCallBack fills it.
                    _showImage = new byte[_VideoWidth * _VideoHeight * 3];
                }

                // The copy length comes from the buffer, so later frames are taken to have the
                // first frame's size.
                Marshal.Copy(callBackInfo.pRGBData, _showImage, 0, _showImage.Length);

                OnRealDataFrameArrived(DataCallBackEnum.Video);
            }
        }
        private void OnLiveVideoStreamYUVCallBack(ref RealTimeVideoC3DLL.LiveVideoStreamYUVCallBack_Info callBackInfo)
        {
            
        }
        /// <summary>
        /// Gives the native side a calibration file path under the application's device parameter
        /// folder, named after remark. Example: remark 1234 gives ...\1234.raw. State 0 sets the
        /// path only if that file already exists. State 2 sets it whether or not the file exists.
        /// Any other state leaves filepath unchanged. The folder is created in both handled states.
        /// </summary>
        private void onMeasureParamCallBack(int state,int remark,ref string filepath)
        {
             string currentFilePath = AppDomain.CurrentDomain.BaseDirectory + App._DeviceParamDir;
             if (state == 0)
                { //能够获取到当前版本的校正文件
                    if (!Directory.Exists(currentFilePath))
                    {
                        Directory.CreateDirectory(currentFilePath);
                    }
                    string calibrationFile = currentFilePath + @"\"+remark.ToString()+".raw";
                    if (File.Exists(calibrationFile))
                    {
                        filepath = calibrationFile;     
                    }
            }
            else if (state == 2)
            {
                if (!Directory.Exists(currentFilePath))
                {
                    Directory.CreateDirectory(currentFilePath);
                }
                string calibrationFile = currentFilePath + @"\" + remark.ToString() + ".raw";
                filepath = calibrationFile;     
            }
        }

        #region C3测温业务流程
        /// <summary>
        /// Handles a C3 measurement frame. It runs only after an RGB frame has set the size,
        /// because the temperature grid buffer is allocated there.
        /// </summary>
        private void OnMeasureStreamCallBack(ref RealTimeVideoC3DLL.MeasureStreamCallBack_Info callBackInfo)
        {
            if (RealTimeVideoOpen > 0 && OnRealDataFrameArrived != null && _VideoWidth > 0 && _VideoHeight > 0)
            {
                // Fills the existing _tempArray in place, so TempArray holders see the new values.
                mC3RealTimeVideo.getImageTemperature(_tempArray);

                _humidity = callBackInfo.humidity;
                // Native values are scaled integers: distance and ambient in tenths, emissivity in
                // hundredths. For example, ambient 253 gives 25.3 and emiss 95 gives 0.95. Distance
                // stays in tenths, as on the B1/TP9 path.
                _distance = callBackInfo.distance;
                _Ambient = callBackInfo.ambient / 10.0f;
                _Emiss = callBackInfo.emiss / 100.0f;

                OnRealDataFrameArrived(DataCallBackEnum.Measure);
            }
        }
        #endregion

        #region B1或者TP9懂的单帧数据接收业务流程
        /// <summary>
        /// Single callback used by both B1 and TP9, carrying image, temperatures and environment
        /// together. Which branch runs depends on DeviceType set in OpenDevice.
        /// </summary>
        private void VideoRealDataCallBack([MarshalAs(UnmanagedType.Struct)] ref USBCALLBACK_INFO callBackInfo)
        {
            if (RealTimeVideoOpen > 0 && OnRealDataFrameArrived != null)
            {
                if (DeviceType == DeviceTypeEnum.TP9Device)
                {
                    if (_VideoWidth == -1 && _VideoHeight == -1)
                    {
                        _VideoWidth = callBackInfo.nWidth;
                        _VideoHeight = callBackInfo.nHeight;
                        _adArray = null;
                        _tempArray = new float[_VideoWidth * _VideoHeight];
                        // The TP9 image buffer length comes from the native byte count, not from
                        // width and height.
                        _showImage = new byte[callBackInfo.nImgDataLen];
                    }

                    Marshal.Copy(callBackInfo.pImgData, _showImage, 0, _showImage.Length);
                    Marshal.Copy(callBackInfo.temperatureArray, _tempArray, 0, _tempArray.Length);
                }
                else
                    if (DeviceType == DeviceTypeEnum.B1Device)
                {
                    if (_VideoWidth == -1 && _VideoHeight == -1)
                    {
                        _VideoWidth = callBackInfo.nWidth;
                        _VideoHeight = callBackInfo.nHeight;
                        // B1 delivers raw 16-bit values plus a float grid; the display image is
                        // one byte per pixel, produced below.
                        _adArray = new short[_VideoWidth * _VideoHeight];
                        _tempArray = new float[_VideoWidth * _VideoHeight];
                        _showImage = new byte[_VideoWidth * _VideoHeight];
                    }

                    Marshal.Copy(callBackInfo.pImgData, _adArray, 0, _adArray.Length);
                    Marshal.Copy(callBackInfo.temperatureArray, _tempArray, 0, _tempArray.Length);

                    // Turns the temperature grid into the 8-bit display image. tMin and tMax are
                    // passed by reference, so any values the native side writes back become the
                    // tMin and tMax properties. _AutoMapping selects the mode.
                    TemperatureMapping(_tempArray, _tempArray.Length, _showImage, ref _tMin, ref _tMax, _AutoMapping);
                }

                _humidity = callBackInfo.humidity;
                // As on the C3 path, distance stays in tenths; humidity is taken as is.
                _distance = callBackInfo.distance;
                _Ambient = callBackInfo.ambient / 10.0f;
                _Emiss = callBackInfo.emiss / 100.0f;

                // Raised for both B1 and TP9 after buffers and environment values are updated.
                OnRealDataFrameArrived(DataCallBackEnum.VideoAndMeasure);
            }
        }
        #endregion

        #region 视频DLL接口
        /// <summary>
        /// Field order and types must match the native struct exactly, since the callback reads it
        /// by sequential layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct USBCALLBACK_INFO
        {
            public IntPtr pImgData;   //uint8*类型，图像数据
            public int nImgDataLen; //图像数据长度
            public int nSessionID;  //视频序列号 

            public int nWidth; //图像宽度
            public int nHeight;//图像高度

            public int emiss; // 发射率
            public int ambient; // 环境温度
            public int humidity; //湿度
            public int distance; // 距离
            public IntPtr pUserParam; //用户自定义数据
            public IntPtr temperatureArray; //温度数据
        }

        /// <summary>
        /// B1 open; OpenDevice treats any return of 1 or more as success and 5 specially.
        /// </summary>
        [DllImport("GRealTimeVideo.dll", EntryPoint = "OpenCamera", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenCamera(string device, [MarshalAs(UnmanagedType.FunctionPtr)] RealDataCallBack realData, IntPtr pUser);
        [DllImport("GRealTimeVideo.dll", EntryPoint = "CloseCamera", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CloseCamera();
        /// <summary>
        /// Maps arrayLength temperatures to grey levels in displayImage, using or updating the tmin
        /// and tmax range.
        /// </summary>
        [DllImport("GRealTimeVideo.dll", EntryPoint = "TemperatureMapping", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TemperatureMapping(float[] TemperatureArray, int arrayLength, byte[] displayImage, ref float tmin, ref float tmax, int autoMapping);
        [DllImport("GRealTimeVideo.dll", EntryPoint = "SaveImage", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SaveImage(string szFilename);

        //TP9接口
        [DllImport("tp9RealTimeVideoDLL.dll", EntryPoint = "OpenCamera", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TP9OpenCamera(string rtspIPAddress, [MarshalAs(UnmanagedType.FunctionPtr)] RealDataCallBack realData, IntPtr pUser);
        [DllImport("tp9RealTimeVideoDLL.dll", EntryPoint = "CloseCamera", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TP9CloseCamera(int iSessionID);
        [DllImport("tp9RealTimeVideoDLL.dll", EntryPoint = "SaveImage", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TP9SaveImage(string szFilename);
        /// <summary>
        /// Native signature of the B1/TP9 frame callback; _callBack holds the instance.
        /// </summary>
        private delegate void RealDataCallBack([MarshalAs(UnmanagedType.Struct)] ref USBCALLBACK_INFO callBackInfo);
        #endregion

        #region 视频DLL区域--本模块创建，不包括DLL
        /// <summary>
        /// Raw B1 values; stays null for TP9 and C3.
        /// </summary>
        private short[] _adArray;
        /// <summary>
        /// Row-major temperature grid, width x height, reused across frames and nulled by
        /// CloseDevice.
        /// </summary>
        private float[] _tempArray;
        private byte[] _showImage;
        private RealDataCallBack _callBack;
        private IntPtr _pUser;
        private float _Ambient;
        private float _Emiss;
        private float _distance;
        private int _humidity;
        /// <summary>
        /// Initial mapping range is 0 to 90 until changed by the caller or written back by
        /// TemperatureMapping.
        /// </summary>
        private float _tMax = 90;
        private float _tMin;
        /// <summary>
        /// Kept as int because it is passed straight to the native TemperatureMapping.
        /// </summary>
        private int _AutoMapping = 1;		//1:自动；0：手动
        /// <summary>
        /// -1 on both sizes marks that no frame has arrived yet, which triggers buffer allocation
        /// in the callbacks.
        /// </summary>
        private int _VideoWidth = -1;
        private int _VideoHeight = -1;

        /// <summary>
        /// These fields keep the C3 delegates alive for as long as this object lives.
        /// </summary>
        private RealTimeVideoC3DLL.LiveVideoStreamStateCallBack mLiveVideoStreamStateCallBack;
        private RealTimeVideoC3DLL.LiveVideoStreamRGBCallBack mLiveVideoStreamRGBCallBack;
        private RealTimeVideoC3DLL.LiveVideoStreamYUVCallBack mLiveVideoStreamYUVCallBack;
        private RealTimeVideoC3DLL.MeasureStreamCallBack mMeasureStreamCallBack;
        private RealTimeVideoC3DLL.MeasureParamCallBack mMeasureParamCallBack;

        /// <summary>
        /// 允许测温与否
        /// </summary>
        public bool CanMeasure { get; private set; }
        /// <summary>
        /// 温度数据
        /// </summary>
        public float[] TempArray
        {
            // Returns the live buffer, not a copy, so its contents change with every frame.
            get { return _tempArray; }
        }
        /// <summary>
        /// 视频数据
        /// </summary>
        public byte[] showArray
        {
            // Layout depends on the device: 3 bytes per pixel RGB for C3, 1 grey byte per pixel
            // for B1, and the native byte count for TP9.
            get { return _showImage; }
        }
        /// <summary>
        /// 环境温度
        /// </summary>
        public float Ambient
        {
            get { return _Ambient; }
        }
        /// <summary>
        /// 发射率
        /// </summary>
        public float Emiss
        {
            get { return _Emiss; }
        }
        /// <summary>
        /// 距离
        /// </summary>
        public float Distance
        {
            // In tenths as delivered; UnitTransfer's distance methods divide by ten.
            get { return _distance; }
        }

        /// <summary>
        /// 湿度
        /// </summary>
        public float Humidity
        {
            // Native humidity is an int, widened to float here.
            get { return _humidity; }
        }
        public float tMax
        {
            get { return _tMax; }
            set
            {
                // Changing this affects B1 display mapping on the next frame, because it is passed
                // to TemperatureMapping.
                if (_tMax != value)
                {
                    _tMax = value;
                }
            }
        }
        /// <summary>
        /// 设置
        /// </summary>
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
        /// <summary>
        /// 色域映射方式开关，用于判定采用那种方式调整色温范围
        /// </summary>
        public bool AutoMapping
        {
            get
            {
                // Any nonzero stored value reads as true.
                if (_AutoMapping == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value)
                {
                    _AutoMapping = 1;
                }
                else
                {
                    _AutoMapping = 0;
                }
            }
        }
        /// <summary>
        /// 是否处于打开并接受视频数据状态
        /// </summary>
        public int RealTimeVideoOpen { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public DeviceTypeEnum DeviceType { get; private set; }
        /// <summary>
        /// 视频数据宽度
        /// </summary>
        public int VideoWidth
        {
            // Setting both sizes to -1 makes the next frame reallocate the buffers; other values
            // change indexing without resizing the buffers.
            get { return _VideoWidth; }
            set
            {
                if (_VideoWidth != value)
                {
                    _VideoWidth = value;
                }
            }
        }
        /// <summary>
        /// 视频数据高度
        /// </summary>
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
        #endregion

        #region 查看功能
        /// <summary>
        /// 保存图片到本地
        /// </summary>
        /// <param name="filename">包含路径名的文件名</param>
        /// <returns>
        /// true 成功保存
        /// false 保存失败 
        /// </returns>
        public bool DLLSaveImage(String filename)
        {
            // Each device type saves through its own native call, and success means a return
            // greater than zero. The call returns false when the device is not open.
            if (RealTimeVideoOpen > 0)
            {
                bool isSaveOK = false;
                if (DeviceType == DeviceTypeEnum.TP9Device)
                {//视频保存目前在采用DLL保存
                    int ret = TP9SaveImage(filename);

                    if (ret > 0)
                        isSaveOK = true;
                }
                else
                    if (DeviceType == DeviceTypeEnum.B1Device)
                {
                    int ret = SaveImage(filename);

                    if (ret > 0)
                        isSaveOK = true;
                }
                else //处理C3
                    if (DeviceType == DeviceTypeEnum.C3Device)
                {
                    // The C3 save goes through the wrapper with the same positive-return rule.
                    int ret = mC3RealTimeVideo.slap(filename);

                    if (ret > 0)
                        isSaveOK = true;
                }

                return isSaveOK;
            }
            return false;
        }
        #endregion

        #region 启动和关闭设备
        /// <summary>
        /// 检测是不是Wifi设备
        /// </summary>
        /// <param name="device"></param>
        /// <returns>
        /// 0：不是Wifi设备
        /// 1：TP9
        /// 2：C3
        /// </returns>
        public int isWifiDevice(string device)
        {
            // TP9 is checked first, so a name containing both TP9 and C3 returns 1.
            if (device.Contains("TP9") || device.Contains("C3"))
            {
                if (device.Contains("TP9"))
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 打开获取设备（注意：只能启动一个设备，前一个设备未关闭无法打开另一个设备）
        /// </summary>
        /// <param name="device">摄像头名称</param>
        /// <returns>
        /// -1:  失败
        /// 0    表示初始状态，未打开摄像头
        /// 1:   表示打开全接受视频数据状态
        /// </returns>
        public int OpenDevice(string device,string ipAddress = null)
        {
            // C3 is tested before TP9, the reverse of isWifiDevice. A name matching none of the
            // three leaves DeviceType as it was, and that starts as B1Device.
            if (device.Contains("C3"))
            {
                DeviceType = DeviceTypeEnum.C3Device;
            }
            else if(device.Contains("TP9"))
            {
                DeviceType = DeviceTypeEnum.TP9Device;
            }
            else if (device.Contains("B1"))
            {
                DeviceType = DeviceTypeEnum.B1Device;
            }
                
            // Passed as the user parameter to the B1 and TP9 open calls.
            _pUser = Marshal.StringToBSTR(device);
            int ret = -1;
            if (DeviceType == DeviceTypeEnum.C3Device)
            {
                int rcode = 0;
                // Without an IP address, the built-in default address is used.
                if (ipAddress == null)
                {
                    string addressIP = "192.168.42.1";                    
                    rcode = mC3RealTimeVideo.openY8AndY16Camera(addressIP, this.mLiveVideoStreamStateCallBack, null, this.mLiveVideoStreamRGBCallBack, null, this.mMeasureStreamCallBack, this.mMeasureParamCallBack);
                }
                else
                {
                    rcode = mC3RealTimeVideo.openY8AndY16Camera(ipAddress, this.mLiveVideoStreamStateCallBack, null, this.mLiveVideoStreamRGBCallBack, null, this.mMeasureStreamCallBack, this.mMeasureParamCallBack);
                }
                // Success only starts the C3 open; RealTimeVideoOpen stays 0 until the fourth
                // state callback sets it to 1 or -1, so this method returns 0 for a C3 that is
                // still opening.
                if (rcode > 0)
                {
                    this.mCameraState = 0;
                    this.mCameraCallBackStateCount = 0;
                    RealTimeVideoOpen = 0; //设置为未打开
                    CanMeasure = true;
                }
                else
                {
                    RealTimeVideoOpen = -1;
                    CanMeasure = false;
                }
            }
            else if (DeviceType == DeviceTypeEnum.TP9Device)
            {
                // Measurement is allowed only on the built-in stream URL; passing an IP address
                // turns it off.
                CanMeasure = true;
                string RTSPRealURL = @"rtsp://192.168.2.109/PSIA/Streaming/channels/1?videoCodecType=MPEG4";
                if (ipAddress != null)
                {
                    RTSPRealURL = string.Format(@"rtsp://{0}/PSIA/Streaming/channels/1?videoCodecType=MPEG4",ipAddress);
                    CanMeasure = false;
                }

                int ret_onlyvideo = TP9OpenCamera(RTSPRealURL, _callBack, _pUser);

                if (ret_onlyvideo > 0)
                {
                    RealTimeVideoOpen = 1;
                }
                else
                {
                    RealTimeVideoOpen = -1;
                    CanMeasure = false;
                }
            }
            else if (DeviceType == DeviceTypeEnum.B1Device)
            {
                ret = OpenCamera(device, _callBack, _pUser);

                // A return of 5 still opens the video but disables measurement.
                if (ret >= 1)
                {
                    RealTimeVideoOpen = 1;
                    if (ret != 5) //检测是否处于热微状态，如果处于热微状态则禁止测温
                    {
                        CanMeasure = true;
                    }
                    else
                    {
                        CanMeasure = false;
                    }
                }
                else
                {
                    RealTimeVideoOpen = -1;
                }
            }
            
            // -1 failed, 0 C3 still opening, 1 open.
            return RealTimeVideoOpen;
        }
        /// <summary>
        /// 关闭获取设备
        /// </summary>
        public void CloseDevice()
        {
            // Does nothing unless fully open, except that a C3 is always closed, since its streams may still be opening.
            if (RealTimeVideoOpen > 0 || DeviceType == DeviceTypeEnum.C3Device)
            {
                // Marking closed first makes the frame callbacks ignore any frames that arrive
                // during the close.
                RealTimeVideoOpen = -1; //设置为未打开
                CanMeasure = false;
                //关闭B1和TP9设备
                if (DeviceType == DeviceTypeEnum.TP9Device)
                {
                    TP9CloseCamera(1);
                }
                else if (DeviceType == DeviceTypeEnum.B1Device)
                {
                    CloseCamera();
                }
                else if (DeviceType == DeviceTypeEnum.C3Device)
                {
                    // Moving the count to 4 means any further state callbacks push it past 4, so
                    // neither open-result branch runs again.
                    this.mCameraCallBackStateCount = 4;
                    mC3RealTimeVideo.closeCamera();
                }
                //清空数据重置为默认参数
                _VideoWidth = -1;
                // Both sizes return to -1 so the next session's first frame reallocates buffers,
                // possibly at a different resolution.
                _VideoHeight = -1;
                _adArray = null;
                _tempArray = null;
                _showImage = null;
            }
        }
        #endregion

        #region 测温功能
        /// <summary>
        /// 指定坐标系统中的位置获取温度
        /// </summary>
        /// <param name="offsetX">x方向坐标</param>
        /// <param name="offsetY">y方向坐标</param>
        /// <returns>
        /// float    测量点处的温度值
        /// float.MinValue   视频未打开数据未开始接收
        /// </returns>
        public float GetTemperature(int offsetX, int offsetY)
        {
            // Clamps the point to the image edge and reads the row-major grid. Example: width 384,
            // point (10, 2) reads index 2 * 384 + 10 = 778, and point (-5, 400) on a 288-high
            // image reads (0, 287). A C3 that is open but has not yet delivered an RGB frame still
            // has a null grid and returns float.MinValue.
            if (RealTimeVideoOpen > 0 && _tempArray != null)
            {
                //超出边缘则返回边缘处的值
                if (offsetX < 0)
                {
                    offsetX = 0;
                }
                else if (offsetX >= _VideoWidth)
                {
                    offsetX = _VideoWidth - 1;
                }
                if (offsetY < 0)
                {
                    offsetY = 0;
                }
                else if (offsetY >= _VideoHeight)
                {
                    offsetY = _VideoHeight - 1;
                }

                return TempArray[offsetY * _VideoWidth + offsetX];
            }
            // float.MinValue is the sentinel for no data; callers must check for it before
            // displaying.
            return float.MinValue;
        }
        #endregion
    }
}
