/*
 * Wraps the native GFileAnalysis library for thermal image files. Static extern declarations bind
 * each export with the Cdecl convention, and public instance methods forward to them. Temperature
 * calls pass their numbers straight through. The file-metadata methods convert between private
 * structs laid out for the library and public structs that use strings, split colour bytes and
 * point arrays. Reads copy what the library returns through pointers into managed arrays, while
 * writes build native-layout structs and pin nested arrays with GCHandle for the length of one
 * call. No call passes a file handle, so which file is open is state kept inside the library, not
 * in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace WelbeVia
{
    class PictureAnalysisNewDLL
    {
        #region Dll中使用到的常量

        //图像文件参数中相机机型字符串的长度
        private const int ImageParam_Camera_Name_Length = 12;

        //图像文件参数中文件注释字符串的长度
        private const int ImageParam_Note_Length = 1000;

        //图像分析工具中名称字符串的长度
        private const int Analyser_Name_Length = 60;

        #endregion

        #region 调用Dll的接口定义

        /// <summary>
        /// Every import names GFileAnalysis.dll with Cdecl, string arguments use the DllImport
        /// default ANSI marshaling, and int results reach callers unchanged, with no checks made in
        /// this class.
        /// </summary>
        [DllImport("GFileAnalysis.dll", EntryPoint = "openFile", CallingConvention = CallingConvention.Cdecl)]
        private static extern int openFile_DLL(string filename);

        [DllImport("GFileAnalysis.dll", EntryPoint = "closeFile", CallingConvention = CallingConvention.Cdecl)]
        private static extern int closeFile_DLL();

        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileExifInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int getFileExifInfo_DLL(ref ExifParameter_Dll ImageParam);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileParamInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int getFileParamInfo_DLL(ref ImageParam_DLL ImageParam);

        [DllImport("GFileAnalysis.dll", EntryPoint = "setFileParamInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int setFileParamInfo_DLL(ImageParam_DLL ImageParam);

        /// <summary>
        /// Getters of variable-size data return a pointer to memory held by the library and report
        /// the element count through the ref argument; the wrappers below copy from that pointer
        /// and never free it.
        /// </summary>
        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileCurveInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileCurveInfo_DLL(ref int length);

        /// <summary>
        /// Setters take the managed array and a separate count; the marshaler hands over the
        /// array's element buffer, and the count is not compared with the array's real length
        /// anywhere here.
        /// </summary>
        [DllImport("GFileAnalysis.dll", EntryPoint = "setFileCurveInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int setFileCurveInfo_DLL(short[] data, int length);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileY16Info", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileY16Info_DLL(ref int length);

        [DllImport("GFileAnalysis.dll", EntryPoint = "setFileY16Info", CallingConvention = CallingConvention.Cdecl)]
        private static extern int setFileY16Info_DLL(short[] data, int length);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileVLMarksInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileVLMarksInfo_DLL(ref int count);

        [DllImport("GFileAnalysis.dll", EntryPoint = "setFileVLMarksInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int setFileVLMarksInfo_DLL(VLMark_DLL[] data, int count);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileAudioInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileAudioInfo_DLL(ref int length);

        [DllImport("GFileAnalysis.dll", EntryPoint = "setFileAudioInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int setFileAudioInfo_DLL(byte[] data, int length);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileAnalysersInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileAnalysersInfo_DLL(ref int count);

        [DllImport("GFileAnalysis.dll", EntryPoint = "setFileAnalysersInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int setFileAnalysersInfo_DLL(Analyser_DLL[] data, int count);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getFileDoodlesInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileDoodlesInfo_DLL(ref int count);

        [DllImport("GFileAnalysis.dll", EntryPoint = "setFileDoodlesInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int setFileDoodlesInfo_DLL(Doodle_DLL[] data, int count);

        /// <summary>
        /// Takes the public ExifParameter by value, with managed strings, not the
        /// length-and-pointer struct that getFileExifInfo fills.
        /// </summary>
        [DllImport("GFileAnalysis.dll", EntryPoint = "closeFileAndSaveMeasureParamsWithExifInfo", CallingConvention = CallingConvention.Cdecl)]
        private static extern int closeFileAndSaveMeasureParamsWithExifInfo_DLL(ExifParameter ExifParam);

        [DllImport("GFileAnalysis.dll", EntryPoint = "closeFileAndSaveMeasureParams", CallingConvention = CallingConvention.Cdecl)]
        private static extern int closeFileAndSaveMeasureParams_DLL();

        [DllImport("GFileAnalysis.dll", EntryPoint = "saveToAnotherFile", CallingConvention = CallingConvention.Cdecl)]
        private static extern int saveToAnotherFile_DLL(string filename);

        [DllImport("GFileAnalysis.dll", EntryPoint = "startMeasure", CallingConvention = CallingConvention.Cdecl)]
        private static extern int startMeasure_DLL();

        [DllImport("GFileAnalysis.dll", EntryPoint = "getTemperatureWithY16", CallingConvention = CallingConvention.Cdecl)]
        private static extern float getTemperatureWithY16_DLL(short y16value);

        /// <summary>
        /// The advanced variants add emissivity, distance, humidity and reflected temperature as
        /// explicit arguments; the plain variants take only the sample or position.
        /// </summary>
        [DllImport("GFileAnalysis.dll", EntryPoint = "getAdvancedTemperatureWithY16", CallingConvention = CallingConvention.Cdecl)]
        private static extern float getAdvancedTemperatureWithY16_DLL(short y16value, float emiss, float distance, int humidity, float reflectT);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getPointTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern float getPointTemperature_DLL(int x, int y);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getAdvancedPointTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern float getAdvancedPointTemperature_DLL(int x, int y, float emiss, float distance, int humidity, float reflectT);

        /// <summary>
        /// No length travels with the float array, so it must already be large enough for
        /// everything the library writes into it.
        /// </summary>
        [DllImport("GFileAnalysis.dll", EntryPoint = "getImageTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern int getImageTemperature_DLL(float[] data);

        [DllImport("GFileAnalysis.dll", EntryPoint = "getAdvancedImageTemperature", CallingConvention = CallingConvention.Cdecl)]
        private static extern int getAdvancedImageTemperature_DLL(float[] data, float emiss, float distance, int humidity, float reflectT);

        /// <summary>
        /// The managed bool is marshaled as a four-byte Win32 BOOL by default, and maxT and minT go
        /// by reference so the library can both read and overwrite them.
        /// </summary>
        [DllImport("GFileAnalysis.dll", EntryPoint = "imageMapping", CallingConvention = CallingConvention.Cdecl)]
        private static extern int imageMapping_DLL(byte[] data, ref float maxT, ref float minT, bool autoMapping);

        [DllImport("GFileAnalysis.dll", EntryPoint = "stopMeasure", CallingConvention = CallingConvention.Cdecl)]
        private static extern int stopMeasure_DLL();

        #endregion

        #region 实时测温功能

        #region 可调用的接口函数

        // 开始测温
        // 成功？
        public int startMeasure()
        {
            // Returns the library's result as is; nothing in this class records whether measuring
            // has started.
            return startMeasure_DLL();
        }

        // 根据16位数据获取温度
        // 温度
        public float getTemperatureWithY16(short y16value)
        {
            // Converts one raw 16-bit sample; no pixel position or file data is passed, only the
            // value.
            return getTemperatureWithY16_DLL(y16value);
        }

        // 根据16位数据获取温度2
        // 温度
        public float getAdvancedTemperatureWithY16(short y16value, float emiss, float distance, int humidity, float reflectT)
        {
            // emiss is a float in this call, while the file and analyser structs store emiss as an
            // int, so any scaling between the two is left to the caller.
            return getAdvancedTemperatureWithY16_DLL(y16value, emiss, distance, humidity, reflectT);
        }

        // 获取当前点温度
        // 当前点温度
        public float getPointTemperature(int x, int y)
        {
            // x and y go to the library unchecked; this wrapper does no range test against the
            // image size.
            return getPointTemperature_DLL(x, y);
        }

        // 获取当前点温度
        // 当前点温度
        public float getAdvancedPointTemperature(int x, int y, float emiss, float distance, int humidity, float reflectT)
        {
            return getAdvancedPointTemperature_DLL(x, y, emiss, distance, humidity, reflectT);
        }

        // 获取整个图像的温度
        // 温度数组
        public int getImageTemperature(float[] data)
        {
            // The caller allocates and owns the buffer; the int result is returned and the
            // temperatures appear in data after the call.
            return getImageTemperature_DLL(data);
        }

        // 获取整个图像的温度2
        // 温度数组
        public int getAdvancedImageTemperature(float[] data, float emiss, float distance, int humidity, float reflectT)
        {
            // Same buffer rules as getImageTemperature, with the four measurement conditions
            // overriding whatever the library would use otherwise.
            return getAdvancedImageTemperature_DLL(data, emiss, distance, humidity, reflectT);
        }

        // 伪彩映射
        // 映射数据，最高温度，最低温度
        public int imageMapping(byte[] data, ref float maxT, ref float minT, bool autoMapping)
        {
            // After the call maxT and minT hold what the library left in them, and data holds the
            // mapped bytes; no size is passed for data.
            return imageMapping_DLL(data, ref maxT, ref minT, autoMapping);
        }

        // 停止测温
        // 成功？
        public int stopMeasure()
        {
            // Returns the library's result without change.
            return stopMeasure_DLL();
        }

        #endregion

        #endregion


        #region 图像文件相关功能

        #region Dll所用数据结构

        // ExifInfo
        private struct ExifParameter_Dll
        {
            /// <summary>
            /// Each text item is a length and pointer pair into memory owned by the library;
            /// getExifInfo reads Length - 1 characters, so each length counts a terminator.
            /// </summary>
            public int ImageDescription_Length;
            public IntPtr ImageDescription_Data;
            public int Make_Length;
            public IntPtr Make_Data;
            public int Model_Length;
            public IntPtr Model_Data;
            public int Orientation;
            public int XResolution;
            public int YResolution;
            public int ResolutionUnit;
            public int Software_Length;
            public IntPtr Software_Data;
            public int DateTime_Length;
            public IntPtr DateTime_Data;
            public int Copyright_Length;
            public IntPtr Copyright_Data;
            /// <summary>
            /// GPSInfo is the flag that getExifInfo tests before reading any of the GPS fields
            /// below.
            /// </summary>
            public int GPSInfo;
            public int GPSVersion_Length;
            public IntPtr GPSVersion_Data;
            public int GPSLatitudeRef_Length;
            public IntPtr GPSLatitudeRef_Data;
            public int GPSLatitudeD;
            public int GPSLatitudeM;
            /// <summary>
            /// Doubles sit among ints and pointers; with sequential layout the marshaler inserts
            /// the same alignment padding a C compiler would for this field order.
            /// </summary>
            public double GPSLatitudeS;
            public int GPSLongitudeRef_Length;
            public IntPtr GPSLongitudeRef_Data;
            public int GPSLongitudeD;
            public int GPSLongitudeM;
            public double GPSLongitudeS;
            public int GPSAltitudeRef;
            public double GPSAltitude;
        }

        // ExifInfo
        public struct ExifParameter
        {
            /// <summary>
            /// Text members stay null when the library reports a length of zero for them.
            /// </summary>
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

        // 图像文件参数
        private struct ImageParam_DLL
        {
            /// <summary>
            /// Field order, types and the fixed array sizes form the native layout; a struct
            /// without StructLayout is sequential, so adding, removing or reordering a field shifts
            /// every later field the library sees.
            /// </summary>
            public int image_width;				// 图片的宽度
            public int image_height;                   // 图片的高度
            public int emiss;                       // 辐射率 0.01-1.0 * 100
            public int emiss_type;                  // 辐射率类型 0 自定义，1 聚合物，2 氧化物，3 纺织物，4 漆，5 木材，6 水
            public int rel_humidity;                // 相对湿度
            public int distance;                    // 目标距离
            public int reflectT;                    // 反射温度
            public int ambient;                     // 环境温度
            /// <summary>
            /// SizeConst 12 repeats ImageParam_Camera_Name_Length as a literal, and the copy loops
            /// use the constant, so both must change together.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12, ArraySubType = UnmanagedType.Struct)]
            public char[] camera;                  // 相机机型
            public int palette_index;               // 调色板类型
            public int tmax;                        // 自动最高温捕正值
            public int tmax_pos_x;                  // 最高温捕正区域中心位置X
            public int tmax_pos_y;                  // 最高温捕正区域中心位置Y
            public int tmin;                        // 自动最低温捕正值
            public int tmin_pos_x;                  // 最低温捕正区域中心位置X
            public int tmin_pos_y;                  // 最低温捕正区域中心位置Y
            public int tavg;
            public int temp_max;                    // 色调映射曲线最高温度
            public int temp_min;                    // 色调映射曲线最低温度
            public int year;                        // 拍照年
            public int month;                       // 拍照月
            public int day;                         // 拍照日
            public int hour;                        // 拍照时
            public int minute;                      // 拍照分
            public int second;                      // 拍照秒
            public int iso_type;                    // ISO类型
            public int iso_hightemperature;         // 高温阈值
            public int iso_lowtemperature;          // 低温阈值
            /// <summary>
            /// Packed colour: red in bits 16 to 23, green in bits 8 to 15, blue in bits 0 to 7;
            /// setFileParamInfo also sets the top byte to 0xFF.
            /// </summary>
            public int iso_color;                   // ISO的颜色
            public int iso_othercolor;              // ISO其它颜色的颜色
            public int important_level;             // 重要程度
            /// <summary>
            /// Fixed 1000-byte UTF-8 buffer padded with zero bytes, the literal matching
            /// ImageParam_Note_Length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000, ArraySubType = UnmanagedType.Struct)]
            public byte[] file_note;                //文件注释
            public int manual_mapping;              // 手动映射
            public int tmax_mapping;                // 手动映射的最高温度
            public int tmin_mapping;                // 手动映射的最低温度
            public int fusion_type;                 // 融合类型
            // 以下值指原始图像的实际大小
            public int fusion_width;                // 融合图像的宽度
            public int fusion_height;               // 融合图像的高度
            public int fusion_ir_zoomX;             // 红外图像的X方向缩放比例
            public int fusion_ir_zoomY;             // 红外图像的Y方向缩放比例
            public int fusion_ir_offsetX;           // 红外图像的X方向偏移量(左边为负.右边为正)
            public int fusion_ir_offsetY;           // 红外图像的Y方向偏移量(上边为负.下边为正)
            public int fusion_ir_opacity;           // 不透明度，添加新变量需在Excel表格中添加列
            public int fusion_vl_zoomX;             // 可见光图像的X方向缩放比例
            public int fusion_vl_zoomY;             // 可见光图像的Y方向缩放比例
            public int fusion_vl_offsetX;           // 可见光图像的X方向偏移量
            public int fusion_vl_offsetY;           // 可见光图像的Y⽅向偏移量
            public int fusion_vl_opacity;           // 不透明度，添加新变量需在Excel表格中添加列
        }

        // 图像文件参数
        public struct ImageParam
        {
            /// <summary>
            /// Managed mirror of ImageParam_DLL: same fields, except camera and file_note are
            /// strings and the two packed colours are split into byte channels.
            /// </summary>
            public int image_width;				// 图片的宽度
            public int image_height;                   // 图片的高度
            public int emiss;                       // 辐射率 0.01-1.0 * 100
            public int emiss_type;                  // 辐射率类型 0 自定义，1 聚合物，2 氧化物，3 纺织物，4 漆，5 木材，6 水
            public int rel_humidity;                // 相对湿度
            public int distance;                    // 目标距离
            public int reflectT;                    // 反射温度
            public int ambient;                     // 环境温度
            /// <summary>
            /// Up to 12 characters survive a write; longer text is cut to the first 12.
            /// </summary>
            public string camera;                   // 相机机型
            public int palette_index;               // 调色板类型
            public int tmax;                        // 自动最高温捕正值
            public int tmax_pos_x;                  // 最高温捕正区域中心位置X
            public int tmax_pos_y;                  // 最高温捕正区域中心位置Y
            public int tmin;                        // 自动最低温捕正值
            public int tmin_pos_x;                  // 最低温捕正区域中心位置X
            public int tmin_pos_y;                  // 最低温捕正区域中心位置Y
            public int tavg;
            public int temp_max;                    // 色调映射曲线最高温度
            public int temp_min;                    // 色调映射曲线最低温度
            public int year;                        // 拍照年
            public int month;                       // 拍照月
            public int day;                         // 拍照日
            public int hour;                        // 拍照时
            public int minute;                      // 拍照分
            public int second;                      // 拍照秒
            public int iso_type;                    // ISO类型
            public int iso_hightemperature;         // 高温阈值
            public int iso_lowtemperature;          // 低温阈值
            /// <summary>
            /// Red, green and blue of the packed iso_color; the top byte of the packed value has no
            /// field here.
            /// </summary>
            public byte iso_color_r,                // ISO的颜色
                        iso_color_g,
                        iso_color_b;
            public byte iso_othercolor_r,           // ISO其它颜色的颜色
                        iso_othercolor_g,
                        iso_othercolor_b;
            public int important_level;             // 重要程度
            /// <summary>
            /// Written as UTF-8 and cut after 1000 bytes, so its limit is counted in bytes, not
            /// characters.
            /// </summary>
            public string file_note;                // 文件注释
            public int manual_mapping;              // 手动映射
            public int tmax_mapping;                // 手动映射的最高温度
            public int tmin_mapping;                // 手动映射的最低温度
            public int fusion_type;                 // 融合类型
            // 以下值指原始图像的实际大小
            public int fusion_width;                // 融合图像的宽度
            public int fusion_height;               // 融合图像的高度
            public int fusion_ir_zoomX;             // 红外图像的X方向缩放比例
            public int fusion_ir_zoomY;             // 红外图像的Y方向缩放比例
            public int fusion_ir_offsetX;           // 红外图像的X方向偏移量(左边为负.右边为正)
            public int fusion_ir_offsetY;           // 红外图像的Y方向偏移量(上边为负.下边为正)
            public int fusion_ir_opacity;           // 不透明度，添加新变量需在Excel表格中添加列
            public int fusion_vl_zoomX;             // 可见光图像的X方向缩放比例
            public int fusion_vl_zoomY;             // 可见光图像的Y方向缩放比例
            public int fusion_vl_offsetX;           // 可见光图像的X方向偏移量
            public int fusion_vl_offsetY;           // 可见光图像的Y⽅向偏移量
            public int fusion_vl_opacity;           // 不透明度，添加新变量需在Excel表格中添加列
        }

        // VLMark，可见光图像数据
        private struct VLMark_DLL
        {
            /// <summary>
            /// One visible-light blob as the library exchanges it: a byte count and the address of
            /// that many bytes.
            /// </summary>
            public int mark_length;	            // 长度
            public IntPtr mark_data;					// 数据
        }

        // 图像分析工具
        private struct Analyser_DLL
        {
            /// <summary>
            /// Name as a fixed 60-byte UTF-8 buffer, padded with zero bytes after the text.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Analyser_Name_Length, ArraySubType = UnmanagedType.Struct)]
            public byte[] name;							// 名称
            public int analyser_type;                      // 分析类型
            public int show_type;                          // 显示类型 0 N桔色点，1 N*N桔色框，2 N桔色圆点, 3 N桔色眼，4 N荧光构件，5 N绿点，6 N红点，7 N白点，8 十字 (N为N=1,2,3,4,5.,..)
            public int emiss;                              // 辐射率 0.01-1.0 * 100
            public int emiss_type;                         // 辐射率类型 0 自定义，1 聚合物，2 氧化物，3 纺织物，4 漆，5 木材，6 水
            public int distance;                           // 目标距离
            public int humidity;                           // 相对湿度
            public int reflectT;                           // 反射温度
            public int mark_type;                          // 标记样式
            public int tmax;                               // 最高温阈值
            public int tavg;                               // 平均温阈值
            public int tmin;                               // 最低温阈值
            public int alarm_type;                         // 报警类型
            public int alarm_maxt;                         // 最高温报警值
            public int alarm_avgt;                         // 平均温报警值
            public int alarm_mint;                         // 最低温报警值
            /// <summary>
            /// Count of Point records at the address in points; each record is two ints.
            /// </summary>
            public int point_num;                          // 点数组的长度
            public IntPtr points;            // 不能为结构体
        }

        // 图像分析工具
        public struct Analyser
        {
            /// <summary>
            /// Decoded from the 60-byte buffer with NUL padding removed; on write it is cut to 60
            /// UTF-8 bytes.
            /// </summary>
            public string name;                            // 名称
            public int analyser_type;                      // 分析类型
            public int show_type;                          // 显示类型 0 N桔色点，1 N*N桔色框，2 N桔色圆点, 3 N桔色眼，4 N荧光构件，5 N绿点，6 N红点，7 N白点，8 十字 (N为N=1,2,3,4,5.,..)
            public int emiss;                              // 辐射率 0.01-1.0 * 100
            public int emiss_type;                         // 辐射率类型 0 自定义，1 聚合物，2 氧化物，3 纺织物，4 漆，5 木材，6 水
            public int distance;                           // 目标距离
            public int humidity;                           // 相对湿度
            public int reflectT;                           // 反射温度
            public int mark_type;                          // 标记样式
            public int tmax;                               // 最高温阈值
            public int tavg;                               // 平均温阈值
            public int tmin;                               // 最低温阈值
            public int alarm_type;                         // 报警类型
            public int alarm_maxt;                         // 最高温报警值
            public int alarm_avgt;                         // 平均温报警值
            public int alarm_mint;                         // 最低温报警值
            /// <summary>
            /// Managed copy of the point list; on write this exact array is pinned and its address
            /// sent.
            /// </summary>
            public Point[] points;                         // 点坐标数组
        }

        // 涂鸦
        private struct Doodle_DLL
        {
            /// <summary>
            /// Value stored and returned as is; no colour splitting is done for doodles.
            /// </summary>
            public int color; // 颜色值
            public int isErase; // 是否为擦除区域(1:擦除区域,0:普通涂鸦)
            /// <summary>
            /// Count of two-int Point records at the address in points.
            /// </summary>
            public int point_num;                	// 点数组的长度
            public IntPtr points; // 不能为结构体
        }

        // 涂鸦
        public struct Doodle
        {
            /// <summary>
            /// Mirror of Doodle_DLL with the count and address replaced by a managed array.
            /// </summary>
            public int color; // 颜色值
            public int isErase; // 是否为擦除区域(1:擦除区域,0:普通涂鸦)
            public Point[] points; // 点坐标
        }

        // 点
        public struct Point
        {
            /// <summary>
            /// Two ints in sequential order, so Marshal.SizeOf(Point) is 8; the read loops step by
            /// that size and the write paths pin Point[] directly.
            /// </summary>
            public int x;
            public int y;
        }

        #endregion

        #region 可调用的接口函数

        // 打开图像文件
        // 图像文件名，成功？
        public int openFile(string szFilename)
        {
            // The name is marshaled as ANSI; every later file call relies on the file this call
            // left open inside the library.
            return openFile_DLL(szFilename);
        }
        //获取图像文件参数
        // 图像文件参数，成功？
        public int getFileParamInfo(ref ImageParam imageParam)
        {
            // A zeroed struct goes by ref and the library's values are marshaled back into it.
            ImageParam_DLL param = new ImageParam_DLL();
            // The result is kept and returned only after copying, so the fields are copied whether
            // or not the call reports success.
            int result = getFileParamInfo_DLL(ref param);
            imageParam.image_width = param.image_width;
            imageParam.image_height = param.image_height;
            imageParam.emiss = param.emiss;
            imageParam.emiss_type = param.emiss_type;
            imageParam.rel_humidity = param.rel_humidity;
            imageParam.reflectT = param.reflectT;
            imageParam.distance = param.distance;
            imageParam.ambient = param.ambient;
            StringBuilder temp = new StringBuilder();
            // Copies until the first zero char or 12 chars; a buffer holding A, B, then zeros
            // yields "AB".
            for (int i = 0; i < ImageParam_Camera_Name_Length; ++i)
            {
                if (0 == param.camera[i])
                {
                    break;
                }
                temp.Append(param.camera[i]);
            }
            imageParam.camera = temp.ToString();
            imageParam.palette_index = param.palette_index;
            imageParam.tmax = param.tmax;
            imageParam.tmax_pos_x = param.tmax_pos_x;
            imageParam.tmax_pos_y = param.tmax_pos_y;
            imageParam.tmin = param.tmin;
            imageParam.tmin_pos_x = param.tmin_pos_x;
            imageParam.tmin_pos_y = param.tmin_pos_y;
            imageParam.tavg = param.tavg;
            imageParam.temp_max = param.temp_max;
            imageParam.temp_min = param.temp_min;
            imageParam.year = param.year;
            imageParam.month = param.month;
            imageParam.day = param.day;
            imageParam.hour = param.hour;
            imageParam.minute = param.minute;
            imageParam.second = param.second;
            imageParam.ambient = param.ambient;
            imageParam.iso_type = param.iso_type;
            imageParam.iso_hightemperature = param.iso_hightemperature;
            imageParam.iso_lowtemperature = param.iso_lowtemperature;
            // Unpacks the colour by mask and shift; 0xFF12A4C8 gives r 0x12, g 0xA4, b 0xC8, and
            // the top byte is dropped.
            imageParam.iso_color_r = (byte)((param.iso_color & 0xff0000) >> 16);
            imageParam.iso_color_g = (byte)((param.iso_color & 0x00ff00) >> 8);
            imageParam.iso_color_b = (byte)(param.iso_color & 0x0000ff);
            imageParam.iso_othercolor_r = (byte)((param.iso_othercolor & 0xff0000) >> 16);
            imageParam.iso_othercolor_g = (byte)((param.iso_othercolor & 0x00ff00) >> 8);
            imageParam.iso_othercolor_b = (byte)(param.iso_othercolor & 0x0000ff);
            imageParam.important_level = param.important_level;
            temp.Clear();
            // Decodes all 1000 bytes, then Trim removes NULs at both ends; "note" followed by 996
            // zero bytes becomes "note", while NULs between text stay.
            imageParam.file_note = Encoding.UTF8.GetString(param.file_note).Trim('\0');
            imageParam.manual_mapping = param.manual_mapping;
            imageParam.tmax_mapping = param.tmax_mapping;
            imageParam.tmin_mapping = param.tmin_mapping;
            imageParam.fusion_type = param.fusion_type;
            imageParam.fusion_width = param.fusion_width;
            imageParam.fusion_height = param.fusion_height;
            imageParam.fusion_ir_zoomX = param.fusion_ir_zoomX;
            imageParam.fusion_ir_zoomY = param.fusion_ir_zoomY;
            imageParam.fusion_ir_offsetX = param.fusion_ir_offsetX;
            imageParam.fusion_ir_offsetY = param.fusion_ir_offsetY;
            imageParam.fusion_ir_opacity = param.fusion_ir_opacity;
            imageParam.fusion_vl_zoomX = param.fusion_vl_zoomX;
            imageParam.fusion_vl_zoomY = param.fusion_vl_zoomY;
            imageParam.fusion_vl_offsetX = param.fusion_vl_offsetX;
            imageParam.fusion_vl_offsetY = param.fusion_vl_offsetY;
            imageParam.fusion_vl_opacity = param.fusion_vl_opacity;

            return result;
        }

        // 设置图像文件参数
        // 图像文件参数，成功？
        public int setFileParamInfo(ImageParam imageParam)
        {
            // Every field is set below, and both arrays are allocated at exactly the sizes the
            // MarshalAs attributes declare, as the marshaler expects.
            ImageParam_DLL imageParam_DLL = new ImageParam_DLL();
            imageParam_DLL.image_width = imageParam.image_width;
            imageParam_DLL.image_height = imageParam.image_height;
            imageParam_DLL.emiss = imageParam.emiss;
            imageParam_DLL.emiss_type = imageParam.emiss_type;
            imageParam_DLL.rel_humidity = imageParam.rel_humidity;
            imageParam_DLL.distance = imageParam.distance;
            imageParam_DLL.reflectT = imageParam.reflectT;
            imageParam_DLL.ambient = imageParam.ambient;
            // A null camera throws here; shorter text is padded with zero chars and longer text
            // keeps its first 12, so a 15-char name loses its last 3.
            int min_length = Math.Min(imageParam.camera.Length, ImageParam_Camera_Name_Length);
            imageParam_DLL.camera = new char[ImageParam_Camera_Name_Length];
            for (int i = 0; i < min_length; ++i)
            {
                imageParam_DLL.camera[i] = imageParam.camera[i];
            }
            imageParam_DLL.palette_index = imageParam.palette_index;
            imageParam_DLL.tmax = imageParam.tmax;
            imageParam_DLL.tmax_pos_x = imageParam.tmax_pos_x;
            imageParam_DLL.tmax_pos_y = imageParam.tmax_pos_y;
            imageParam_DLL.tmin = imageParam.tmin;
            imageParam_DLL.tmin_pos_x = imageParam.tmin_pos_x;
            imageParam_DLL.tmin_pos_y = imageParam.tmin_pos_y;
            imageParam_DLL.tavg = imageParam.tavg;
            imageParam_DLL.temp_max = imageParam.temp_max;
            imageParam_DLL.temp_min = imageParam.temp_min;
            imageParam_DLL.year = imageParam.year;
            imageParam_DLL.month = imageParam.month;
            imageParam_DLL.day = imageParam.day;
            imageParam_DLL.hour = imageParam.hour;
            imageParam_DLL.minute = imageParam.minute;
            imageParam_DLL.second = imageParam.second;
            imageParam_DLL.iso_type = imageParam.iso_type;
            imageParam_DLL.iso_hightemperature = imageParam.iso_hightemperature;
            imageParam_DLL.iso_lowtemperature = imageParam.iso_lowtemperature;

            // Adding -16777216, which is 0xFF000000 as an int, puts 0xFF in the top byte; r 255, g
            // 0, b 0 gives -16777216 + 16711680 = -65536, that is 0xFFFF0000.
            imageParam_DLL.iso_color = -16777216 + (imageParam.iso_color_r << 16) + (imageParam.iso_color_g << 8) + imageParam.iso_color_b;
            imageParam_DLL.iso_othercolor = -16777216 + (imageParam.iso_othercolor_r << 16) + (imageParam.iso_othercolor_g << 8) + imageParam.iso_othercolor_b;
            imageParam_DLL.important_level = imageParam.important_level;
            // A null note throws ArgumentNullException; a longer note is cut after 1000 bytes,
            // which can fall inside a multi-byte UTF-8 character.
            byte[] note_bytes = Encoding.UTF8.GetBytes(imageParam.file_note);
            min_length = Math.Min(note_bytes.Length, ImageParam_Note_Length);
            imageParam_DLL.file_note = new byte[ImageParam_Note_Length];
            for(int i=0; i<min_length; ++i)
            {
                imageParam_DLL.file_note[i] = note_bytes[i];
            }
            imageParam_DLL.manual_mapping = imageParam.manual_mapping;
            imageParam_DLL.tmax_mapping = imageParam.tmax_mapping;
            imageParam_DLL.tmin_mapping = imageParam.tmin_mapping;
            imageParam_DLL.fusion_type = imageParam.fusion_type;
            imageParam_DLL.fusion_width = imageParam.fusion_width;
            imageParam_DLL.fusion_height = imageParam.fusion_height;
            imageParam_DLL.fusion_ir_zoomX = imageParam.fusion_ir_zoomX;
            imageParam_DLL.fusion_ir_zoomY = imageParam.fusion_ir_zoomY;
            imageParam_DLL.fusion_ir_offsetX = imageParam.fusion_ir_offsetX;
            imageParam_DLL.fusion_ir_offsetY = imageParam.fusion_ir_offsetY;
            imageParam_DLL.fusion_ir_opacity = imageParam.fusion_ir_opacity;
            imageParam_DLL.fusion_vl_zoomX = imageParam.fusion_vl_zoomX;
            imageParam_DLL.fusion_vl_zoomY = imageParam.fusion_vl_zoomY;
            imageParam_DLL.fusion_vl_offsetX = imageParam.fusion_vl_offsetX;
            imageParam_DLL.fusion_vl_offsetY = imageParam.fusion_vl_offsetY;
            imageParam_DLL.fusion_vl_opacity = imageParam.fusion_vl_opacity;

            // The struct is passed by value, so the library gets a copy and nothing flows back
            // into imageParam.
            return setFileParamInfo_DLL(imageParam_DLL);
        }

        // 获取曲线信息
        // 曲线数组
        public short[] getFileCurveInfo()
        {
            // length counts shorts, not bytes; Marshal.Copy also counts elements, so length 256
            // copies 512 bytes.
            int length = 0;
            IntPtr pBuf = getFileCurveInfo_DLL(ref length);
            short[] curve = new short[length];
            Marshal.Copy(pBuf, curve, 0, length);
            return curve;
        }

        // 设置曲线信息
        // 曲线数组,成功？
        public int setFileCurveInfo(short[] data, int length)
        {
            return setFileCurveInfo_DLL(data, length);
        }

        // 获取Y16信息
        // Y16数组
        public short[] getFileY16Info()
        {
            // Same pattern as getFileCurveInfo: the count from the library sizes the array, then
            // the buffer is copied out.
            int length = 0;
            IntPtr pBuf = getFileY16Info_DLL(ref length);
            short[] y16 = new short[length];
            Marshal.Copy(pBuf, y16, 0, length);
            return y16;
        }

        // 设置Y16信息
        // Y16数组,成功？
        public int setFileY16Info(short[] data, int length)
        {
            return setFileY16Info_DLL(data, length);
        }

        // 获取VLMarks信息
        // VLMarks数组
        public List<byte[]> getFileVLMarksInfo()
        {
            // An empty list, not null, comes back when the count is zero or negative, and then the
            // pointer is not touched.
            List<byte[]> datas = new List<byte[]>();
            int count = 0;
            IntPtr pBuf = getFileVLMarksInfo_DLL(ref count);
            if (count > 0)
            {
                int offset = 0;
                for (int i = 0; i < count; ++i)
                {
                    // Marks lie in one contiguous array; the stride is Marshal.SizeOf(VLMark_DLL),
                    // 8 bytes in a 32-bit process and 16 in a 64-bit one after padding before the
                    // pointer.
                    VLMark_DLL buff = (VLMark_DLL)Marshal.PtrToStructure(IntPtr.Add(pBuf, offset), typeof(VLMark_DLL));
                    byte[] dataElem = new byte[buff.mark_length];
                    Marshal.Copy(buff.mark_data, dataElem, 0, dataElem.Length);
                    offset += Marshal.SizeOf(buff);
                    datas.Add(dataElem);
                }
            }
            return datas;
        }

        // 设置VLMarks信息
        // VLMarks数组,成功？
        public int setFileVLMarksInfo(List<byte[]> data)
        {
            // A null list throws; an empty list gives zero-length arrays and a call with count 0.
            VLMark_DLL[] vlmarks = new VLMark_DLL[data.Count];
            GCHandle[] pins = new GCHandle[data.Count];
            for (int i = 0; i < data.Count; ++i)
            {
                vlmarks[i].mark_length = data[i].Length;
                // Pinned for the call, as in setFileAnalysersInfo.
                pins[i] = GCHandle.Alloc(data[i], GCHandleType.Pinned);
                // Pins are freed once the call returns, so the library has to copy the bytes
                // during the call and not keep these addresses.
                vlmarks[i].mark_data = pins[i].AddrOfPinnedObject();
            }
            try
            {
                // The finally below runs after the native call returns, so all pins live through
                // the whole call.
                return setFileVLMarksInfo_DLL(vlmarks, data.Count);
            }
            finally
            {
                foreach (GCHandle pin in pins)
                {
                    pin.Free();
                }
            }
        }

        // 获取音频信息的长度
        // 音频的长度
        public int getFileAudioLength()
        {
            // Uses the audio getter only for its count; the returned pointer is discarded and
            // nothing is copied.
            int length = 0;
            getFileAudioInfo_DLL(ref length);
            return length;
        }

        // 获取音频信息
        public byte[] getFileAudioInfo()
        {
            int length = 0;
            IntPtr pBuf = getFileAudioInfo_DLL(ref length);
            // Returns null, not an empty array, when the library reports no audio.
            if (length > 0)
            {
                byte[] auido = new byte[length];
                Marshal.Copy(pBuf, auido, 0, length);
                return auido;
            }
            return null;
        }

        // 设置音频信息
        public int setFileAudioInfo(byte[] data)
        {
            // A null array throws NullReferenceException before the library is reached, since
            // data.Length is read first.
            return setFileAudioInfo_DLL(data, data.Length);
        }

        // 获取图像分析工具的数量
        // 图像分析工具的数量
        public int getFileAnalysersCount()
        {
            // Count only, by the same getter as getFileAnalysersInfo, without reading the records.
            int count = 0;
            getFileAnalysersInfo_DLL(ref count);
            return count;
        }

        // 获取图像分析工具
        // 图像分析工具数组
        public Analyser[] getFileAnalysersInfo()
        {
            int length = 0;
            IntPtr pBuf = getFileAnalysersInfo_DLL(ref length);
            if (length > 0)
            {
                int offset = 0;
                // A zero count gives null rather than an empty array, so callers must test for
                // null.
                Analyser[] analysers = new Analyser[length];
                for (int i = 0; i < length; ++i)
                {
                    Analyser_DLL buff = (Analyser_DLL)Marshal.PtrToStructure(IntPtr.Add(pBuf, offset), typeof(Analyser_DLL));
                    // The 60-byte buffer is decoded whole and its NUL padding trimmed from both
                    // ends.
                    analysers[i].name = Encoding.UTF8.GetString(buff.name).Trim('\0');

                    analysers[i].analyser_type = buff.analyser_type;
                    analysers[i].show_type = buff.show_type;
                    analysers[i].emiss = buff.emiss;
                    analysers[i].emiss_type = buff.emiss_type;
                    analysers[i].distance = buff.distance;
                    analysers[i].humidity = buff.humidity;
                    analysers[i].reflectT = buff.reflectT;
                    analysers[i].mark_type = buff.mark_type;
                    analysers[i].tmax = buff.tmax;
                    analysers[i].tavg = buff.tavg;
                    analysers[i].tmin = buff.tmin;
                    analysers[i].alarm_type = buff.alarm_type;
                    analysers[i].alarm_maxt = buff.alarm_maxt;
                    analysers[i].alarm_avgt = buff.alarm_avgt;
                    analysers[i].alarm_mint = buff.alarm_mint;
                    // Points live behind a separate address; each is read at offset dis, which
                    // grows by 8, so point 3 is read at byte 24.
                    analysers[i].points = new Point[buff.point_num];
                    int dis = 0;
                    for (int j = 0; j < buff.point_num; ++j)
                    {
                        Point point = (Point)Marshal.PtrToStructure(IntPtr.Add(buff.points, dis), typeof(Point));
                        analysers[i].points[j].x = point.x;
                        analysers[i].points[j].y = point.y;
                        dis += Marshal.SizeOf(point);
                    }
                    // The outer stride is the full marshaled size of Analyser_DLL, including its
                    // 60-byte name array.
                    offset += Marshal.SizeOf(buff);
                }
                return analysers;
            }
            return null;
        }

        // 设置图像分析工具
        // 图像分析工具数组,成功？
        public int setFileAnalysersInfo(Analyser[] data)
        {
            // A null array skips to a call with null and count 0; an empty array takes this path
            // and sends count 0 with empty arrays.
            if (null != data)
            {
                Analyser_DLL[] analysers_dll = new Analyser_DLL[data.Length];
                GCHandle[] pins = new GCHandle[data.Length];
                for (int i = 0; i < data.Length; ++i)
                {
                    // A null name throws ArgumentNullException; longer names keep their first 60
                    // UTF-8 bytes, the rest of the buffer stays zero.
                    byte[] name_bytes = Encoding.UTF8.GetBytes(data[i].name);
                    int min_length = Math.Min(name_bytes.Length, Analyser_Name_Length);
                    analysers_dll[i].name = new byte[Analyser_Name_Length];	         // 名称
                    for (int j = 0; j < min_length; ++j)
                    {
                        analysers_dll[i].name[j] = name_bytes[j];
                    }
                    analysers_dll[i].analyser_type = data[i].analyser_type;
                    analysers_dll[i].show_type = data[i].show_type;
                    analysers_dll[i].emiss = data[i].emiss;
                    analysers_dll[i].emiss_type = data[i].emiss_type;
                    analysers_dll[i].distance = data[i].distance;
                    analysers_dll[i].humidity = data[i].humidity;
                    analysers_dll[i].reflectT = data[i].reflectT;
                    analysers_dll[i].mark_type = data[i].mark_type;
                    analysers_dll[i].tmax = data[i].tmax;
                    analysers_dll[i].tavg = data[i].tavg;
                    analysers_dll[i].tmin = data[i].tmin;
                    analysers_dll[i].alarm_type = data[i].alarm_type;
                    analysers_dll[i].alarm_maxt = data[i].alarm_maxt;
                    analysers_dll[i].alarm_avgt = data[i].alarm_avgt;
                    analysers_dll[i].alarm_mint = data[i].alarm_mint;
                    analysers_dll[i].point_num = data[i].points.Length;
                    // The native struct holds only a count and an address. The Point array is
                    // pinned for the call and handed over as the address of its first element, so
                    // Point must stay two ints in x, y order.
                    pins[i] = GCHandle.Alloc(data[i].points, GCHandleType.Pinned);
                    analysers_dll[i].points = pins[i].AddrOfPinnedObject();
                }
                try
                {
                    // Returns the library's result; the finally then frees every pin made in the
                    // loop.
                    return setFileAnalysersInfo_DLL(analysers_dll, data.Length);
                }
                finally
                {
                    foreach (GCHandle pin in pins)
                    {
                        pin.Free();
                    }
                }
            }
            // Reached only when data is null.
            return setFileAnalysersInfo_DLL(null, 0);
        }

        // 获取涂鸦
        // 涂鸦数组
        public Doodle[] getFileDoodlesInfo()
        {
            int length = 0;
            // Doodles use the same contiguous layout as analysers: count from the library, records
            // stepped by Marshal.SizeOf.
            IntPtr pBuf = getFileDoodlesInfo_DLL(ref length);
            if (length > 0)
            {
                int offset = 0;
                // A zero count gives null rather than an empty array.
                Doodle[] doodles = new Doodle[length];
                for (int i = 0; i < length; ++i)
                {
                    Doodle_DLL buff = (Doodle_DLL)Marshal.PtrToStructure(IntPtr.Add(pBuf, offset), typeof(Doodle_DLL));
                    doodles[i].color = buff.color;
                    doodles[i].isErase = buff.isErase;
                    doodles[i].points = new Point[buff.point_num];
                    int dis = 0;
                    for (int j = 0; j < buff.point_num; ++j)
                    {
                        Point point = (Point)Marshal.PtrToStructure(IntPtr.Add(buff.points, dis), typeof(Point));
                        doodles[i].points[j].x = point.x;
                        doodles[i].points[j].y = point.y;
                        dis += Marshal.SizeOf(point);
                    }
                    // Advances past one whole Doodle_DLL record before reading the next.
                    offset += Marshal.SizeOf(buff);
                }
                return doodles;
            }
            return null;
        }

        // 设置涂鸦
        // 涂鸦数组,成功？
        public int setFileDoodlesInfo(Doodle[] data)
        {
            // Unlike setFileAnalysersInfo, an empty array also goes to the null and zero call at
            // the end.
            if (null != data && data.Length > 0)
            {
                Doodle_DLL[] doodles_dll = new Doodle_DLL[data.Length];
                GCHandle[] pins = new GCHandle[data.Length];
                for (int i = 0; i < data.Length; ++i)
                {
                    doodles_dll[i].color = data[i].color;
                    doodles_dll[i].isErase = data[i].isErase;
                    // A null points array throws here, before any pinning for this doodle.
                    doodles_dll[i].point_num = data[i].points.Length;
                    // As for analysers, the points are pinned for the call and only the address of
                    // the first point and the count reach the library. The Point layout is the wire
                    // format.
                    pins[i] = GCHandle.Alloc(data[i].points, GCHandleType.Pinned);
                    doodles_dll[i].points = pins[i].AddrOfPinnedObject();
                }
                try
                {
                    // Returns the library's result, and the pins are freed afterwards in finally.
                    return setFileDoodlesInfo_DLL(doodles_dll, doodles_dll.Length);
                }
                finally
                {
                    foreach (GCHandle pin in pins)
                    {
                        pin.Free();
                    }
                }
            }
            // Reached for a null or empty array.
            return setFileDoodlesInfo_DLL(null, 0);
        }

        // 关闭文件
        // 成功？
        public int closeFile()
        {
            // Forwards to the library, which holds the file opened by openFile.
            return closeFile_DLL();
        }

        // 关闭文件，并且保存测温参数
        // 成功？
        public int closeFileAndSaveMeasureParams()
        {
            // Forwards to the library's save-then-close call and returns its result.
            return closeFileAndSaveMeasureParams_DLL();
        }

        //关闭文件，并保存测温参数和Exif信息
        public int closeFileAndSaveMeasureParamsWithExifInfo(ExifParameter ExifParam)
        {
            // The caller's Exif values are passed to the library as the library call closes the
            // file.
            return closeFileAndSaveMeasureParamsWithExifInfo_DLL(ExifParam);
        }

        // 保存到另外的文件
        // 成功？
        public int saveToAnotherFile(string filename)
        {
            // The new name is marshaled as ANSI, like the name given to openFile.
            return saveToAnotherFile_DLL(filename);
        }

        //获取图像Exif参数
        // ExifParam
        public ExifParameter getExifInfo()
        {
            // The status from getFileExifInfo_DLL is not kept; the struct starts zeroed and holds
            // whatever the library wrote into it.
            ExifParameter_Dll ExifParam_Dll = new ExifParameter_Dll();
            getFileExifInfo_DLL(ref ExifParam_Dll);

            ExifParameter ExifParam = new ExifParameter();
            ExifParam.Orientation = ExifParam_Dll.Orientation;
            ExifParam.XResolution = ExifParam_Dll.XResolution;
            ExifParam.YResolution = ExifParam_Dll.YResolution;
            ExifParam.ResolutionUnit = ExifParam_Dll.ResolutionUnit;
            if (ExifParam_Dll.ImageDescription_Length > 0)
            {
                // Copies Length - 1 ANSI chars, dropping the terminator, so a Make_Length of 9
                // yields 8 characters; a zero length leaves the member null.
                ExifParam.ImageDescription = Marshal.PtrToStringAnsi(ExifParam_Dll.ImageDescription_Data, ExifParam_Dll.ImageDescription_Length - 1);
            }
            if (ExifParam_Dll.Make_Length > 0)
            {
                ExifParam.Make = Marshal.PtrToStringAnsi(ExifParam_Dll.Make_Data, ExifParam_Dll.Make_Length - 1);
            }
            if (ExifParam_Dll.Model_Length > 0)
            {
                ExifParam.Model = Marshal.PtrToStringAnsi(ExifParam_Dll.Model_Data, ExifParam_Dll.Model_Length - 1);
            }
            if (ExifParam_Dll.Software_Length > 0)
            {
                ExifParam.Software = Marshal.PtrToStringAnsi(ExifParam_Dll.Software_Data, ExifParam_Dll.Software_Length - 1);
            }
            if (ExifParam_Dll.DateTime_Length > 0)
            {
                ExifParam.DateTime = Marshal.PtrToStringAnsi(ExifParam_Dll.DateTime_Data, ExifParam_Dll.DateTime_Length - 1);
            }
            if (ExifParam_Dll.Copyright_Length > 0)
            {
                ExifParam.Copyright = Marshal.PtrToStringAnsi(ExifParam_Dll.Copyright_Data, ExifParam_Dll.Copyright_Length - 1);
            }

            // GPS信息不读取，置为0
            ExifParam_Dll.GPSInfo = 0;
            // GPSInfo was zeroed just above, so the returned GPSInfo is always 0, the block below
            // never runs, and every GPS member keeps its default value.
            ExifParam.GPSInfo = ExifParam_Dll.GPSInfo;
            if (ExifParam_Dll.GPSInfo > 0)
            {
                if (ExifParam_Dll.GPSVersion_Length > 0)
                {
                    ExifParam.GPSVersion = Marshal.PtrToStringAnsi(ExifParam_Dll.GPSVersion_Data, ExifParam_Dll.GPSVersion_Length - 1);
                }
                if (ExifParam_Dll.GPSLatitudeRef_Length > 0)
                {
                    ExifParam.GPSLatitudeRef = Marshal.PtrToStringAnsi(ExifParam_Dll.GPSLatitudeRef_Data, ExifParam_Dll.GPSLatitudeRef_Length - 1);
                    ExifParam.GPSLatitudeD = ExifParam_Dll.GPSLatitudeD;
                    ExifParam.GPSLatitudeM = ExifParam_Dll.GPSLatitudeM;
                    ExifParam.GPSLatitudeS = ExifParam_Dll.GPSLatitudeS;
                }
                if (ExifParam_Dll.GPSLongitudeRef_Length > 0)
                {
                    ExifParam.GPSLongitudeRef = Marshal.PtrToStringAnsi(ExifParam_Dll.GPSLongitudeRef_Data, ExifParam_Dll.GPSLongitudeRef_Length - 1);
                    ExifParam.GPSLongitudeD = ExifParam_Dll.GPSLongitudeD;
                    ExifParam.GPSLongitudeM = ExifParam_Dll.GPSLongitudeM;
                    ExifParam.GPSLongitudeS = ExifParam_Dll.GPSLongitudeS;
                }
                ExifParam.GPSAltitudeRef = ExifParam_Dll.GPSAltitudeRef;
                ExifParam.GPSAltitude = ExifParam_Dll.GPSAltitude;
            }
            // Returned by value; the library pointers are not kept past this method.
            return ExifParam;
        }

        #endregion
        #endregion

    }
}
