/*
 * Loads thermal image files through one of two native readers and keeps the loaded file's
 * parameters, pixel buffers, temperatures, visible-image bytes, audio and analysers in one
 * instance. Each Open method tries mExifJpgFile first and mOlderJpgFile second, and records which
 * one succeeded in OpenPicOK: 2 for the first, 1 for the second, 0 for neither. It then copies
 * that reader's metadata into the private ImageParametersStruct. Most public methods branch on
 * OpenPicOK so they talk to the reader that holds the file, and they return false or null, or do
 * nothing, while it is 0. Opening a new file first closes the current one, and ClosePicture writes
 * pending changes back and clears the buffers. The three Open methods differ in how much they
 * load: metadata only, metadata plus image data, or everything including audio and analysers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace WelbeVia
{
    /// <summary>
    /// Holds at most one open picture at a time; the Open methods and ClosePicture change which
    /// reader owns it, and the other members read or edit that picture.
    /// </summary>
    public class PictureAnalysisFactory
    {
        /// <summary>
        /// Reader tried first by every Open method; a return of 2 from its openFile puts the
        /// instance in state OpenPicOK == 2. It then holds the file until closeFile,
        /// closeFileAndSaveMeasureParams or the thumbnail path in ClosePicture releases it.
        /// </summary>
        private PictureAnalysisNewDLL mExifJpgFile = new PictureAnalysisNewDLL();
        /// <summary>
        /// Fallback reader, used only when mExifJpgFile.openFile does not return 2; its openImage
        /// returning 1 puts the instance in state OpenPicOK == 1. In that state temperatures,
        /// mapping and analyser buffers all go through this object instead.
        /// </summary>
        private PictureAnalysisDLL mOlderJpgFile = new PictureAnalysisDLL();

        /// <summary>
        /// Values compared with imageParam.vlFormat. Only the RGB value triggers the row reversal
        /// in the mOlderJpgFile branches. The mExifJpgFile branches always set vlFormat to
        /// vlJPGFormat, so vlData then holds the companion file's raw bytes.
        /// </summary>
        public const int vlRGBDataFormat = 0;
        public const int vlJPGFormat = 1;

        /// <summary>
        /// Holds the loaded file's parameters. Every successful Open branch replaces it with a
        /// fresh struct before filling it, so fields a reader does not supply stay zero, false or
        /// null instead of keeping the previous file's values. The Set methods edit it in place.
        /// </summary>
        private ImageParametersStruct param = new ImageParametersStruct();
        private string _Device;

        /// <summary>
        /// Flat union of what both readers report. Mapping and isotherm temperatures are in degrees
        /// after division by 10, and fusion zooms are ratios after division by 1000. TMax and TMin
        /// are tenths of a degree once GetTempMaxMin has run, and fields the older reader lacks are
        /// left at their defaults.
        /// </summary>
        public struct ImageParametersStruct
        {
            //用于打开图像文件的参数
            public int distance;
            public int emiss;
            public int emiss_index;
            public int ImportantLevel;
            public int palette_idx;
            public int TRangeMin;
            public int TRangeMax;
            /// <summary>
            /// Copied as integers from the file. GetTempMaxMin overwrites both with the current
            /// TempData extremes times 10, truncated, just before SaveImageParameters writes them
            /// back.
            /// </summary>
            public int TMin;
            public int TMax;
            public int Ambient;
            public int Humidity;
            public int ReflectT;
            public int year;
            public int month;
            public int day;
            public int hour;
            public int minute;
            public int second;
            /// <summary>
            /// Row stride for Y16Data, TempData and Y8Data: pixel (x, y) lives at index imageWidth
            /// * y + x, and the temperature and raw arrays are allocated as imageWidth *
            /// imageHeight.
            /// </summary>
            public int imageWidth;
            public int imageHeight;
            public int vlWidth;
            public int vlHeight;
            /// <summary>
            /// Byte length of the visible image. For mExifJpgFile it is the companion file's size,
            /// and for mOlderJpgFile it is the size the reader reports. Zero means no vlData is
            /// loaded.
            /// </summary>
            public int vlBuffer;
            public int vlFormat;
            public string cameraName;
            public string snVersion;
            public string remark;
            /// <summary>
            /// When mExifJpgFile opened the file, audioTime is a 0 or 1 presence flag derived from
            /// audioBufferSize. For mOlderJpgFile it is passed unchanged to that reader's
            /// GetAudioData. Either way, zero means no audio is read.
            /// </summary>
            public int audioBufferSize;
            public int audioTime;
            /// <summary>
            /// AnalyserCount bounds the analyser loops in OpenPicture. AnalysersBuffer is filled
            /// only by mOlderJpgFile and gives the byte size of the packed analyser block that is
            /// read before parsing.
            /// </summary>
            public int AnalyserCount;
            public int AnalysersBuffer;
            public bool GPSOn;
            /// <summary>
            /// When mExifJpgFile opened the file, these are signed decimal degrees built from
            /// degree, minute and second parts, negative for south or west. mOlderJpgFile values
            /// are copied as reported, and altitude is filled only by that reader.
            /// </summary>
            public double GPSLatitude;
            public double GPSLongitude;
            public double GPSAltitude;

            //更多参数
            public bool manual_mapping; //是否使用手动映射
            /// <summary>
            /// Stored in the file as integer tenths and divided by 10 on load, so 355 becomes 35.5;
            /// SaveImageParameters multiplies by 10 and rounds on the way back.
            /// </summary>
            public float tmax_mapping; //映射时的最高温
            public float tmin_mapping; //映射时的最低温

            public int iso_type; //等温线模式 0：关 1：高温 2：低温 3：区间
            public float iso_tmax; //等温高温
            public float iso_tmin; //等温低温
            public byte iso_color_r; //等温线颜色
            public byte iso_color_g;
            public byte iso_color_b;
            public byte iso_othercolor_r; //等温线外颜色
            public byte iso_othercolor_g;
            public byte iso_othercolor_b;

            public int fusion_type; //融合类型
            public int fusion_width; //融合宽
            public int fusion_height; //融合高
            /// <summary>
            /// Loaded from integer thousandths, so a stored 1500 becomes 1.5. In
            /// OpenPictureForParam and OpenPicture the opacities below are divided by 100, so 80
            /// becomes 0.8.
            /// </summary>
            public float fusion_ir_zoomX; //红外整体横向拉伸比例
            public float fusion_ir_zoomY; //红外整体纵向拉伸比例
            public int fusion_ir_offsetX; //红外整体横向偏移量
            public int fusion_ir_offsetY; //红外整体纵向偏移量
            public float fusion_ir_opacity; //红外整体不透明度
            public float fusion_vl_zoomX; //可见整体横向拉伸比例
            public float fusion_vl_zoomY; //可见整体纵向拉伸比例
            public int fusion_vl_offsetX; //可见整体横向偏移量
            public int fusion_vl_offsetY; //可见整体纵向偏移量
            public float fusion_vl_opacity; //可见整体不透明度
        }

        /// <summary>
        /// Reader-independent form of one measurement analyser. OpenPicture fills it from either
        /// reader's analyser records, and SaveAnalysers converts it back. Numeric values are
        /// narrowed by cast to ushort, and ReflectT to short.
        /// </summary>
        public struct AnalyserStruct_External
        {
            public ushort dwFormat;
            public ushort Emiss;
            public ushort Emiss_Index;
            public ushort Distance;
            public ushort Humidity;
            public short ReflectT;
            public ushort RemarkDirection; //文本显示方向 0：右侧显示 1：上方显示 2：下方显示 3：坐标显示 4：无 不显示 
            public ushort alarm_type; //0:无报警 1：高温报警 2：低温报警 3：高温低温报警
            public ushort alarm_high; //高报温度
            public ushort alarm_low; //低报温度
            public string description;
            /// <summary>
            /// Vertices of the analyser's shape in image pixels. SaveAnalysers writes exactly
            /// pointList.Count points and reads Count directly, so the list must not be null when
            /// saving.
            /// </summary>
            public List<POINT> pointList;
        }

        /// <summary>
        /// Two ints with the default sequential layout, so Marshal.SizeOf gives 8 bytes; the older
        /// analyser buffer is parsed and written as consecutive 8-byte POINT records.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Hottest and coldest value of the temperature frame with their pixel coordinates,
        /// produced by CalcImageMeasureParam.
        /// </summary>
        public struct ImageMeasureTParam
        {
            public POINT maxTPos;
            public POINT minTPos;
            public float maxT;
            public float minT;
        }

        /// <summary>
        /// Holds the camera name after SkinHelper.getShowDeviceName has processed it, while
        /// imageParam.cameraName keeps the name as the reader returned it. Only the Open methods
        /// set it.
        /// </summary>
        public string Device
        {
            get
            {
                return _Device;
            }
            private set
            {
                _Device = SkinHelper.getShowDeviceName(value);
            }
        }

        /*获取瞬间图像文件的参数*/

        public bool IsPictureValid(string file)
        {
            // Checks whether either reader can open file without loading anything. Any open
            // picture is closed first, the probe closes the file again right away, and in every
            // path OpenPicOK ends at 0. The state-1 close goes through ClosePicture, so its
            // measurement is stopped and the buffers are cleared.
            if (OpenPicOK == 1)
            {
                ClosePicture();
            }
            else if (OpenPicOK == 2)
            {
                // A state-2 file is closed directly here rather than through ClosePicture. Neither
                // the thumbnail replacement nor closeFileAndSaveMeasureParams runs, and the
                // buffers other than audioData keep their contents.
                mExifJpgFile.closeFile();
                // The file is closed, so it no longer counts as open, and its audio goes with it.
                audioData = null;
                OpenPicOK = 0;
            }
            // The newer reader is probed first, and mOlderJpgFile is tried only if openFile does
            // not return 2, so a file both readers accept is always reported through the newer
            // one.
            if (mExifJpgFile.openFile(file) == 2)
            {
                mExifJpgFile.closeFile();
                return true;
            }
            else if (mOlderJpgFile.openImage(file) == 1)
            {
                mOlderJpgFile.closeImage();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads only the header parameters into imageParam, without Y16Data, TempData, Y8Data,
        /// vlData, audio or analysers. Returns the new OpenPicOK: 2 for the newer reader, 1 for the
        /// older, 0 if neither opened it. The file stays open afterwards, so the next Open call or
        /// ClosePicture has to release it.
        /// </summary>
        public int OpenPictureForParam(string file)
        {
            if (OpenPicOK == 1)
            {
                ClosePicture();
            }
            else if (OpenPicOK == 2)
            {
                // As in IsPictureValid, this bypasses ClosePicture, so nothing is saved through
                // closeFileAndSaveMeasureParams. OpenPicOK is not reset here because every path
                // below assigns it.
                mExifJpgFile.closeFile();
                // This open reads no audio, so GetAudioData must not return the old file's.
                audioData = null;
            }
            if (mExifJpgFile.openFile(file) == 2)
            {
                // Starting from a new struct discards every field of the previous file, including
                // the mapping, isotherm and fusion settings that only this reader supplies.
                param = new ImageParametersStruct();
                // exif supplies only the GPS values below; all other fields come from fileParams,
                // which getFileParamInfo fills through the ref argument.
                PictureAnalysisNewDLL.ExifParameter exif = mExifJpgFile.getExifInfo();
                PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                mExifJpgFile.getFileParamInfo(ref fileParams);
                param.cameraName = fileParams.camera;
                param.distance = fileParams.distance;
                param.emiss = fileParams.emiss;
                param.emiss_index = fileParams.emiss_type;
                param.ImportantLevel = fileParams.important_level;
                param.palette_idx = fileParams.palette_index;
                param.TRangeMax = fileParams.temp_max;
                param.TRangeMin = fileParams.temp_min;
                param.TMin = fileParams.tmin;
                param.TMax = fileParams.tmax;
                param.Ambient = fileParams.ambient;
                param.Humidity = fileParams.rel_humidity;
                param.ReflectT = fileParams.reflectT;
                param.year = fileParams.year;
                param.month = fileParams.month;
                param.day = fileParams.day;
                param.hour = fileParams.hour;
                param.minute = fileParams.minute;
                param.second = fileParams.second;
                param.imageWidth = fileParams.image_width;
                param.imageHeight = fileParams.image_height;
                param.remark = fileParams.file_note;
                // The stored mapping limits are taken only when the file says manual mapping is
                // on. Otherwise tmax_mapping and tmin_mapping stay at zero here, unlike
                // OpenPictureForImage and OpenPicture, which always load them.
                if (fileParams.manual_mapping == 1)
                {
                    param.manual_mapping = true;
                    param.tmax_mapping = fileParams.tmax_mapping / 10.0f;
                    param.tmin_mapping = fileParams.tmin_mapping / 10.0f;
                }
                else
                {
                    param.manual_mapping = false;
                }
                // Isotherm limits are stored as tenths, so 1235 loads as 123.5; iso_type follows
                // the 0 to 3 meaning given on the struct field.
                param.iso_type = fileParams.iso_type;
                param.iso_tmax = fileParams.iso_hightemperature / 10.0f;
                param.iso_tmin = fileParams.iso_lowtemperature / 10.0f;
                param.iso_color_r = fileParams.iso_color_r;
                param.iso_color_g = fileParams.iso_color_g;
                param.iso_color_b = fileParams.iso_color_b;
                param.iso_othercolor_r = fileParams.iso_othercolor_r;
                param.iso_othercolor_g = fileParams.iso_othercolor_g;
                param.iso_othercolor_b = fileParams.iso_othercolor_b;
                param.fusion_type = fileParams.fusion_type;
                param.fusion_width = fileParams.fusion_width;
                param.fusion_height = fileParams.fusion_height;
                // Zoom factors are stored in thousandths and opacities in hundredths, so 1250
                // gives 1.25 and 75 gives 0.75. Offsets and sizes are copied unscaled.
                param.fusion_ir_zoomX = fileParams.fusion_ir_zoomX / 1000.0f;
                param.fusion_ir_zoomY = fileParams.fusion_ir_zoomY / 1000.0f;
                param.fusion_ir_offsetX = fileParams.fusion_ir_offsetX;
                param.fusion_ir_offsetY = fileParams.fusion_ir_offsetY;
                param.fusion_ir_opacity = fileParams.fusion_ir_opacity / 100.0f;
                param.fusion_vl_zoomX = fileParams.fusion_vl_zoomX / 1000.0f;
                param.fusion_vl_zoomY = fileParams.fusion_vl_zoomY / 1000.0f;
                param.fusion_vl_offsetX = fileParams.fusion_vl_offsetX;
                param.fusion_vl_offsetY = fileParams.fusion_vl_offsetY;
                param.fusion_vl_opacity = fileParams.fusion_vl_opacity / 100.0f;

                // For this reader the visible image is always treated as JPEG bytes, so the RGB
                // row reversal used for the older reader never applies.
                param.vlFormat = 1;
                // The visible picture is a separate file. Its path is the thermal path with every
                // IRI replaced by VIS, so IRI_0001.jpg becomes VIS_0001.jpg; Replace is
                // case-sensitive.
                string photo_vl_path = file.Replace("IRI", "VIS");
                if (File.Exists(photo_vl_path))
                {
                    // The Bitmap is created only to read the pixel size and is disposed right
                    // after. vlBuffer is the file length on disk, cast to int, and it later sizes
                    // vlData in the methods that read the bytes.
                    Bitmap bit = new Bitmap(photo_vl_path);
                    param.vlWidth = bit.Width;
                    param.vlHeight = bit.Height;
                    FileInfo fInfo = new FileInfo(photo_vl_path);
                    param.vlBuffer = (int)fInfo.Length;
                    bit.Dispose();
                }
                else
                {
                    // Without the companion file all three values are zero, which makes the
                    // vlBuffer > 0 checks in the loading methods skip reading visible data.
                    param.vlBuffer = 0;
                    param.vlWidth = 0;
                    param.vlHeight = 0;
                }
                // This reader reports audio only as a byte length. audioTime is reduced to a
                // presence flag, 1 when any audio bytes exist, and GetAudioData later tests it
                // before fetching the audio lazily.
                param.audioBufferSize = mExifJpgFile.getFileAudioLength();
                if (param.audioBufferSize > 0)
                {
                    param.audioTime = 1;
                }
                else
                {
                    param.audioTime = 0;
                }
                // Only the count is read here; OpenPicture fetches the analyser records
                // themselves.
                param.AnalyserCount = mExifJpgFile.getFileAnalysersCount();
                // GPSInfo greater than zero means position data exists; otherwise GPSOn is false
                // and the coordinates stay at zero from the new struct.
                if (exif.GPSInfo > 0)
                {
                    param.GPSOn = true;
                    // Degrees, minutes and seconds are combined into decimal degrees: 31, 12 and
                    // 36 give 31 + 0.2 + 0.01 = 31.21.
                    param.GPSLatitude = exif.GPSLatitudeD + exif.GPSLatitudeM / 60.0f + exif.GPSLatitudeS / 3600.0;
                    // The reference letter decides the sign, so 31.21 with reference S becomes
                    // -31.21; longitude does the same with W.
                    if (exif.GPSLatitudeRef.Contains("S"))
                    {
                        param.GPSLatitude *= -1;
                    }
                    param.GPSLongitude = exif.GPSLongitudeD + exif.GPSLongitudeM / 60.0f + exif.GPSLongitudeS / 3600.0;
                    if (exif.GPSLongitudeRef.Contains("W"))
                    {
                        param.GPSLongitude *= -1;
                    }
                }
                else
                {
                    param.GPSOn = false;
                }
                // Device is assigned from the raw camera name through its setter, which applies
                // SkinHelper.getShowDeviceName.
                Device = fileParams.camera;
                OpenPicOK = 2;
            }
            else if (mOlderJpgFile.openImage(file) == 1)
            {
                // The older reader fills one IMAGEPARAMETER struct, and most fields map one to
                // one. emiss_index and ReflectT are set to 0, and the mapping, isotherm and fusion
                // fields keep their defaults from the new struct.
                param = new ImageParametersStruct();
                PictureAnalysisDLL.IMAGEPARAMETER p = new PictureAnalysisDLL.IMAGEPARAMETER();
                mOlderJpgFile.GetImageParam(ref p);
                Device = p.cameraName;
                param.distance = p.distance;
                param.emiss = p.emiss;
                param.emiss_index = 0;
                param.ImportantLevel = p.ImportantLevel;
                param.palette_idx = p.palette_idx;
                param.TRangeMin = p.TRangeMin;
                param.TRangeMax = p.TRangeMax;
                param.TMin = p.TMin;
                param.TMax = p.TMax;
                param.Ambient = p.Ambient;
                param.Humidity = p.Humidity;
                param.ReflectT = 0;
                param.year = p.year;
                param.month = p.month;
                param.day = p.day;
                param.hour = p.hour;
                param.minute = p.minute;
                param.second = p.second;
                param.imageWidth = p.imageWidth;
                param.imageHeight = p.imageHeight;
                param.vlWidth = p.vlWidth;
                param.vlHeight = p.vlHeight;
                param.vlBuffer = p.vlBuffer;
                param.vlFormat = p.vlFormat;
                param.cameraName = p.cameraName;
                param.snVersion = p.snVersion;
                param.remark = p.remark;
                param.audioBufferSize = p.audioBufferSize;
                param.audioTime = p.audioTime;
                param.AnalyserCount = p.AnalyserCount;
                param.AnalysersBuffer = p.AnalysersBuffer;
                param.GPSOn = p.GPSOn;
                param.GPSLatitude = p.GPSLatitude;
                param.GPSLongitude = p.GPSLongitude;
                param.GPSAltitude = p.GPSAltitude;

                // State 1 routes every later call through mOlderJpgFile.
                OpenPicOK = 1;
            }
            else
            {
                // Neither reader accepted the file. The previous picture is already closed, so
                // nothing is open, but param still holds the last values loaded into it.
                OpenPicOK = 0;
            }
            return OpenPicOK;
        }

        /*获取静态截图图像文件的参数*/

        public int OpenPictureForImage(string file)
        {
            // Loads the parameters plus the image data: Y16Data, TempData, the 8-bit mapped Y8Data
            // and the visible bytes. It does not load audio, analysers or the hottest and coldest
            // pixels. Returns OpenPicOK with the same 2, 1, 0 meaning as OpenPictureForParam, and
            // the file stays open for Mapping, GetTemperature and the save methods.
            if (OpenPicOK == 1)
            {
                ClosePicture();
            }
            else if (OpenPicOK == 2)
            {
                // Bypasses ClosePicture like OpenPictureForParam; the buffers assigned below
                // replace the old ones only in the branch that succeeds.
                mExifJpgFile.closeFile();
                // This open reads no audio, so GetAudioData must not return the old file's.
                audioData = null;
            }
            if (mExifJpgFile.openFile(file) == 2)
            {
                param = new ImageParametersStruct();
                PictureAnalysisNewDLL.ExifParameter exif = mExifJpgFile.getExifInfo();
                PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                mExifJpgFile.getFileParamInfo(ref fileParams);
                param.cameraName = fileParams.camera;
                param.distance = fileParams.distance;
                param.emiss = fileParams.emiss;
                param.ImportantLevel = fileParams.important_level;
                param.palette_idx = fileParams.palette_index;
                param.TRangeMax = fileParams.temp_max;
                param.TRangeMin = fileParams.temp_min;
                param.TMin = fileParams.tmin;
                param.TMax = fileParams.tmax;
                param.Ambient = fileParams.ambient;
                param.Humidity = fileParams.rel_humidity;
                param.year = fileParams.year;
                param.month = fileParams.month;
                param.day = fileParams.day;
                param.hour = fileParams.hour;
                param.minute = fileParams.minute;
                param.second = fileParams.second;
                param.imageWidth = fileParams.image_width;
                param.imageHeight = fileParams.image_height;
                param.remark = fileParams.file_note;
                if (fileParams.manual_mapping == 1)
                {
                    param.manual_mapping = true;
                }
                else
                {
                    param.manual_mapping = false;
                }
                // Both mapping limits are loaded from tenths whether or not manual mapping is on.
                // In automatic mode the range imageMapping returns overwrites them below.
                param.tmax_mapping = fileParams.tmax_mapping / 10.0f;
                param.tmin_mapping = fileParams.tmin_mapping / 10.0f;
                param.iso_type = fileParams.iso_type;
                param.iso_tmax = fileParams.iso_hightemperature / 10.0f;
                param.iso_tmin = fileParams.iso_lowtemperature / 10.0f;
                param.iso_color_r = fileParams.iso_color_r;
                param.iso_color_g = fileParams.iso_color_g;
                param.iso_color_b = fileParams.iso_color_b;
                param.iso_othercolor_r = fileParams.iso_othercolor_r;
                param.iso_othercolor_g = fileParams.iso_othercolor_g;
                param.iso_othercolor_b = fileParams.iso_othercolor_b;
                param.fusion_type = fileParams.fusion_type;
                param.fusion_width = fileParams.fusion_width;
                param.fusion_height = fileParams.fusion_height;
                param.fusion_ir_zoomX = fileParams.fusion_ir_zoomX / 1000.0f;
                param.fusion_ir_zoomY = fileParams.fusion_ir_zoomY / 1000.0f;
                param.fusion_ir_offsetX = fileParams.fusion_ir_offsetX;
                param.fusion_ir_offsetY = fileParams.fusion_ir_offsetY;
                param.fusion_ir_opacity = fileParams.fusion_ir_opacity / 100;
                param.fusion_vl_zoomX = fileParams.fusion_vl_zoomX / 1000.0f;
                param.fusion_vl_zoomY = fileParams.fusion_vl_zoomY / 1000.0f;
                param.fusion_vl_offsetX = fileParams.fusion_vl_offsetX;
                param.fusion_vl_offsetY = fileParams.fusion_vl_offsetY;
                param.fusion_vl_opacity = fileParams.fusion_vl_opacity;
                param.fusion_type = fileParams.fusion_type;
                param.fusion_width = fileParams.fusion_width;
                param.fusion_height = fileParams.fusion_height;
                param.fusion_ir_zoomX = fileParams.fusion_ir_zoomX / 1000.0f;
                param.fusion_ir_zoomY = fileParams.fusion_ir_zoomY / 1000.0f;
                param.fusion_ir_offsetX = fileParams.fusion_ir_offsetX;
                param.fusion_ir_offsetY = fileParams.fusion_ir_offsetY;
                param.fusion_ir_opacity = fileParams.fusion_ir_opacity / 100;
                param.fusion_vl_zoomX = fileParams.fusion_vl_zoomX / 1000.0f;
                param.fusion_vl_zoomY = fileParams.fusion_vl_zoomY / 1000.0f;
                param.fusion_vl_offsetX = fileParams.fusion_vl_offsetX;
                param.fusion_vl_offsetY = fileParams.fusion_vl_offsetY;
                param.fusion_vl_opacity = fileParams.fusion_vl_opacity;
                param.vlFormat = 1;
                string photo_vl_path = file.Replace("IRI", "VIS");
                if (File.Exists(photo_vl_path))
                {
                    Bitmap bit = new Bitmap(photo_vl_path);
                    param.vlWidth = bit.Width;
                    param.vlHeight = bit.Height;
                    FileInfo fInfo = new FileInfo(photo_vl_path);
                    param.vlBuffer = (int)fInfo.Length;
                    bit.Dispose();
                }
                else
                {
                    param.vlBuffer = 0;
                    param.vlWidth = 0;
                    param.vlHeight = 0;
                }
                param.audioBufferSize = mExifJpgFile.getFileAudioLength();
                if (param.audioBufferSize > 0)
                {
                    param.audioTime = 1;
                }
                else
                {
                    param.audioTime = 0;
                }
                param.AnalyserCount = mExifJpgFile.getFileAnalysersCount();
                if (exif.GPSInfo > 0)
                {
                    param.GPSOn = true;
                    param.GPSLatitude = exif.GPSLatitudeD + exif.GPSLatitudeM / 60.0f + exif.GPSLatitudeS / 3600.0;
                    if (exif.GPSLatitudeRef.Contains("S"))
                    {
                        param.GPSLatitude *= -1;
                    }
                    param.GPSLongitude = exif.GPSLongitudeD + exif.GPSLongitudeM / 60.0f + exif.GPSLongitudeS / 3600.0;
                    if (exif.GPSLongitudeRef.Contains("W"))
                    {
                        param.GPSLongitude *= -1;
                    }
                }
                else
                {
                    param.GPSOn = false;
                }
                Device = fileParams.camera;
                // Y16Data comes straight from the reader, and its length sets Y8Data to one byte
                // per pixel.
                Y16Data = mExifJpgFile.getFileY16Info();
                Y8Data = new byte[Y16Data.Length];
                // startMeasure is called before imageMapping and getImageTemperature, here and in
                // OpenPicture; ClosePicture pairs it with stopMeasure.
                mExifJpgFile.startMeasure();
                // With manual mapping the stored limits are handed in as fixed bounds. In
                // automatic mode 0 and 100 are only starting values: the reader writes the range
                // it chose back through the ref arguments, and param then stores it.
                if (param.manual_mapping)
                {
                    float tMin = param.tmin_mapping;
                    float tMax = param.tmax_mapping;
                    // imageMapping takes tMax before tMin, the reverse of TemperatureMapping on
                    // mOlderJpgFile, so the two ref arguments must keep their positions when
                    // either call is edited.
                    mExifJpgFile.imageMapping(Y8Data, ref tMax, ref tMin, false);
                }
                else
                {
                    float tMin = 0;
                    float tMax = 100;
                    mExifJpgFile.imageMapping(Y8Data, ref tMax, ref tMin, true);
                    param.tmin_mapping = tMin;
                    param.tmax_mapping = tMax;
                }
                // TempData is sized from the header dimensions, one float per pixel, and
                // getImageTemperature fills it in place.
                TempData = new float[param.imageWidth * param.imageHeight];
                mExifJpgFile.getImageTemperature(TempData);
                // vlData receives the companion file's bytes as they are on disk. A single Read
                // call fills the buffer, which is sized from the length measured earlier.
                if (param.vlBuffer > 0)
                {
                    vlData = new byte[param.vlBuffer];
                    using (FileStream outfs = new FileStream(photo_vl_path, FileMode.Open))
                    {
                        outfs.Read(vlData, 0, vlData.Length);
                    }
                }
                OpenPicOK = 2;
            }
            else if (mOlderJpgFile.openImage(file) == 1)
            {
                param = new ImageParametersStruct();
                PictureAnalysisDLL.IMAGEPARAMETER p = new PictureAnalysisDLL.IMAGEPARAMETER();
                mOlderJpgFile.GetImageParam(ref p);
                Device = p.cameraName;
                param.distance = p.distance;
                param.emiss = p.emiss;
                param.emiss_index = 0;
                param.ImportantLevel = p.ImportantLevel;
                param.palette_idx = p.palette_idx;
                param.TRangeMin = p.TRangeMin;
                param.TRangeMax = p.TRangeMax;
                param.TMin = p.TMin;
                param.TMax = p.TMax;
                param.Ambient = p.Ambient;
                param.Humidity = p.Humidity;
                param.ReflectT = 0;
                param.year = p.year;
                param.month = p.month;
                param.day = p.day;
                param.hour = p.hour;
                param.minute = p.minute;
                param.second = p.second;
                param.imageWidth = p.imageWidth;
                param.imageHeight = p.imageHeight;
                param.vlWidth = p.vlWidth;
                param.vlHeight = p.vlHeight;
                param.vlBuffer = p.vlBuffer;
                param.vlFormat = p.vlFormat;
                param.cameraName = p.cameraName;
                param.snVersion = p.snVersion;
                param.remark = p.remark;
                param.audioBufferSize = p.audioBufferSize;
                param.audioTime = p.audioTime;
                param.AnalyserCount = p.AnalyserCount;
                param.AnalysersBuffer = p.AnalysersBuffer;
                param.GPSOn = p.GPSOn;
                param.GPSLatitude = p.GPSLatitude;
                param.GPSLongitude = p.GPSLongitude;
                param.GPSAltitude = p.GPSAltitude;

                // The older reader fills caller-allocated buffers, so all three are sized
                // imageWidth * imageHeight before the calls. GetTemperature uses the emiss and
                // distance just loaded into param.
                Y16Data = new short[param.imageWidth * param.imageHeight];
                TempData = new float[param.imageWidth * param.imageHeight];
                Y8Data = new byte[Y16Data.Length];
                mOlderJpgFile.GetImageAdArray(Y16Data);
                mOlderJpgFile.GetTemperature(TempData, param.emiss, param.distance);
                float tMin = 0;
                float tMax = 100;
                // Automatic mapping (last argument 1) from TempData into Y8Data, with 0 and 100 as
                // starting values. The range the reader settles on is stored in param, and
                // manual_mapping is cleared.
                mOlderJpgFile.TemperatureMapping(TempData, Y8Data, ref tMin, ref tMax, 1);
                param.manual_mapping = false;
                param.tmax_mapping = tMax;
                param.tmin_mapping = tMin;

                if (param.vlBuffer > 0)
                {
                    vlData = new byte[param.vlBuffer];
                    mOlderJpgFile.GetVisualImageData(vlData);
                    // For raw RGB data the rows are swapped top to bottom in place, three bytes
                    // per pixel per row, with vlTemp holding one row during each swap. With
                    // vlHeight 5 the loop swaps rows 0 and 4, then 1 and 3, and leaves row 2.
                    if (param.vlFormat == vlRGBDataFormat)
                    {
                        byte[] vlTemp = new byte[param.vlWidth * 3];
                        for (int i = 0; i < param.vlHeight / 2; i++)
                        {
                            System.Buffer.BlockCopy(vlData, i * vlTemp.Length, vlTemp, 0, vlTemp.Length);
                            System.Buffer.BlockCopy(vlData, (param.vlHeight - 1 - i) * vlTemp.Length, vlData, i * vlTemp.Length, vlTemp.Length);
                            System.Buffer.BlockCopy(vlTemp, 0, vlData, (param.vlHeight - 1 - i) * vlTemp.Length, vlTemp.Length);
                        }
                    }
                }
                OpenPicOK = 1;
            }
            else
            {
                OpenPicOK = 0;
            }
            return OpenPicOK;
        }

        /*获取CS动态图像文件的参数*/

        public int OpenPicture(string file)
        {
            // Full load for working on a file: everything OpenPictureForImage reads, plus
            // FilePath, the hottest and coldest pixels, audio and the analyser list. For the older
            // reader it also starts temperature measurement. Returns the new OpenPicOK: 2, 1 or 0.
            if (OpenPicOK == 1)
            {
                ClosePicture();
            }
            else if (OpenPicOK == 2)
            {
                // Unlike the other Open methods, audioData is not cleared here; both successful
                // branches assign it.
                mExifJpgFile.closeFile();
            }
            if (mExifJpgFile.openFile(file) == 2)
            {
                // Only this method sets FilePath, so a file is replaced on disk with a
                // thumbnail-carrying copy in ClosePicture only if it was opened here.
                FilePath = file;
                param = new ImageParametersStruct();
                PictureAnalysisNewDLL.ExifParameter exif = mExifJpgFile.getExifInfo();
                PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                mExifJpgFile.getFileParamInfo(ref fileParams);
                param.cameraName = fileParams.camera;
                param.distance = fileParams.distance;
                param.emiss = fileParams.emiss;
                param.emiss_index = fileParams.emiss_type;
                param.ImportantLevel = fileParams.important_level;
                param.palette_idx = fileParams.palette_index;
                param.TRangeMax = fileParams.temp_max;
                param.TRangeMin = fileParams.temp_min;
                param.TMin = fileParams.tmin;
                param.TMax = fileParams.tmax;
                param.Ambient = fileParams.ambient;
                param.Humidity = fileParams.rel_humidity;
                param.year = fileParams.year;
                param.month = fileParams.month;
                param.day = fileParams.day;
                param.hour = fileParams.hour;
                param.minute = fileParams.minute;
                param.second = fileParams.second;
                param.imageWidth = fileParams.image_width;
                param.imageHeight = fileParams.image_height;
                param.remark = fileParams.file_note;
                if (fileParams.manual_mapping == 1)
                {
                    param.manual_mapping = true;
                }
                else
                {
                    param.manual_mapping = false;
                }
                param.tmax_mapping = fileParams.tmax_mapping / 10.0f;
                param.tmin_mapping = fileParams.tmin_mapping / 10.0f;
                param.iso_type = fileParams.iso_type;
                param.iso_tmax = fileParams.iso_hightemperature / 10.0f;
                param.iso_tmin = fileParams.iso_lowtemperature / 10.0f;
                param.iso_color_r = fileParams.iso_color_r;
                param.iso_color_g = fileParams.iso_color_g;
                param.iso_color_b = fileParams.iso_color_b;
                param.iso_othercolor_r = fileParams.iso_othercolor_r;
                param.iso_othercolor_g = fileParams.iso_othercolor_g;
                param.iso_othercolor_b = fileParams.iso_othercolor_b;
                param.fusion_type = fileParams.fusion_type;
                param.fusion_width = fileParams.fusion_width;
                param.fusion_height = fileParams.fusion_height;
                param.fusion_ir_zoomX = fileParams.fusion_ir_zoomX / 1000.0f;
                param.fusion_ir_zoomY = fileParams.fusion_ir_zoomY / 1000.0f;
                param.fusion_ir_offsetX = fileParams.fusion_ir_offsetX;
                param.fusion_ir_offsetY = fileParams.fusion_ir_offsetY;
                param.fusion_ir_opacity = fileParams.fusion_ir_opacity / 100.0f;
                param.fusion_vl_zoomX = fileParams.fusion_vl_zoomX / 1000.0f;
                param.fusion_vl_zoomY = fileParams.fusion_vl_zoomY / 1000.0f;
                param.fusion_vl_offsetX = fileParams.fusion_vl_offsetX;
                param.fusion_vl_offsetY = fileParams.fusion_vl_offsetY;
                param.fusion_vl_opacity = fileParams.fusion_vl_opacity / 100.0f;
                param.vlFormat = 1;
                string photo_vl_path = file.Replace("IRI", "VIS");
                if (File.Exists(photo_vl_path))
                {
                    Bitmap bit = new Bitmap(photo_vl_path);
                    param.vlWidth = bit.Width;
                    param.vlHeight = bit.Height;
                    FileInfo fInfo = new FileInfo(photo_vl_path);
                    param.vlBuffer = (int)fInfo.Length;
                    bit.Dispose();
                }
                else
                {
                    param.vlBuffer = 0;
                    param.vlWidth = 0;
                    param.vlHeight = 0;
                }
                param.audioBufferSize = mExifJpgFile.getFileAudioLength();
                if (param.audioBufferSize > 0)
                {
                    param.audioTime = 1;
                }
                else
                {
                    param.audioTime = 0;
                }
                param.AnalyserCount = mExifJpgFile.getFileAnalysersCount();
                if (exif.GPSInfo > 0)
                {
                    param.GPSOn = true;
                    param.GPSLatitude = exif.GPSLatitudeD + exif.GPSLatitudeM / 60.0f + exif.GPSLatitudeS / 3600.0;
                    if (exif.GPSLatitudeRef.Contains("S"))
                    {
                        param.GPSLatitude *= -1;
                    }
                    param.GPSLongitude = exif.GPSLongitudeD + exif.GPSLongitudeM / 60.0f + exif.GPSLongitudeS / 3600.0;
                    if (exif.GPSLongitudeRef.Contains("W"))
                    {
                        param.GPSLongitude *= -1;
                    }
                }
                else
                {
                    param.GPSOn = false;
                }
                Device = fileParams.camera;
                Y16Data = mExifJpgFile.getFileY16Info();
                Y8Data = new byte[Y16Data.Length];
                mExifJpgFile.startMeasure();
                if (param.manual_mapping)
                {
                    float tMin = param.tmin_mapping;
                    float tMax = param.tmax_mapping;
                    mExifJpgFile.imageMapping(Y8Data, ref tMax, ref tMin, false);
                }
                else
                {
                    float tMin = 0;
                    float tMax = 100;
                    mExifJpgFile.imageMapping(Y8Data, ref tMax, ref tMin, true);
                    param.tmin_mapping = tMin;
                    param.tmax_mapping = tMax;
                }
                TempData = new float[param.imageWidth * param.imageHeight];
                mExifJpgFile.getImageTemperature(TempData);
                // The hottest and coldest pixels are computed after TempData is filled and before
                // visible data, audio and analysers are read.
                CalcImageMeasureParam();
                if (param.vlBuffer > 0)
                {
                    vlData = new byte[param.vlBuffer];
                    using (FileStream outfs = new FileStream(photo_vl_path, FileMode.Open))
                    {
                        outfs.Read(vlData, 0, vlData.Length);
                    }
                }
                // Audio is read eagerly here, which the other Open methods never do, so
                // GetAudioData just returns this buffer; a zero audioTime sets it to null.
                if (param.audioTime != 0)
                {
                    audioData = mExifJpgFile.getFileAudioInfo();
                }
                else
                {
                    audioData = null;
                }
                // The list object is kept between files and cleared, so callers holding a
                // reference to Analysers see the new file's entries.
                if (Analysers == null)
                {
                    Analysers = new List<AnalyserStruct_External>();
                }
                else
                {
                    Analysers.Clear();
                }
                if (param.AnalyserCount > 0)
                {
                    // The loop indexes analyserInfos directly up to AnalyserCount, so the returned
                    // array has to hold at least that many entries.
                    PictureAnalysisNewDLL.Analyser[] analyserInfos = mExifJpgFile.getFileAnalysersInfo();
                    for (int i = 0; i < param.AnalyserCount; i++)
                    {
                        AnalyserStruct_External temp = new AnalyserStruct_External();
                        temp.dwFormat = (ushort)analyserInfos[i].analyser_type;
                        temp.description = analyserInfos[i].name;
                        temp.Distance = (ushort)analyserInfos[i].distance;
                        temp.Emiss = (ushort)analyserInfos[i].emiss;
                        temp.Emiss_Index = (ushort)analyserInfos[i].emiss_type;
                        temp.Humidity = (ushort)analyserInfos[i].humidity;
                        temp.ReflectT = (short)analyserInfos[i].reflectT;
                        // A show_type from 0 to 4 is used as stored; any other value falls back to
                        // a default chosen by analyser type. Spot, rectangle, circle and polygon
                        // get 1 (text above), while line, delta and unknown types get 0 (text to
                        // the right). SaveAnalysers writes RemarkDirection back as show_type, so
                        // the default replaces the stored value on the next save.
                        if (analyserInfos[i].show_type >= 0 && analyserInfos[i].show_type < 5)
                        {
                            temp.RemarkDirection = (ushort)analyserInfos[i].show_type;
                        }
                        else
                        {
                            switch (temp.dwFormat)
                            {
                                case (int)PictureAnalysisDLL.AnalyserType.Spot:
                                    temp.RemarkDirection = 1;
                                    break;
                                case (int)PictureAnalysisDLL.AnalyserType.Rect:
                                    temp.RemarkDirection = 1;
                                    break;
                                case (int)PictureAnalysisDLL.AnalyserType.Circle:
                                    temp.RemarkDirection = 1;
                                    break;
                                case (int)PictureAnalysisDLL.AnalyserType.Line:
                                    temp.RemarkDirection = 0;
                                    break;
                                case (int)PictureAnalysisDLL.AnalyserType.Polygon:
                                    temp.RemarkDirection = 1;
                                    break;
                                case (int)PictureAnalysisDLL.AnalyserType.Delta:
                                    temp.RemarkDirection = 0;
                                    break;
                                default:
                                    temp.RemarkDirection = 0;
                                    break;
                            }
                        }
                        // Alarm values are cast to ushort as read; the older branch below sets
                        // them all to 0.
                        temp.alarm_type = (ushort)analyserInfos[i].alarm_type;
                        temp.alarm_high = (ushort)analyserInfos[i].alarm_maxt;
                        temp.alarm_low = (ushort)analyserInfos[i].alarm_mint;
                        List<POINT> list = new List<POINT>();
                        // Each reader point is copied into the local POINT type, so the list does
                        // not depend on the reader's own Point struct.
                        for (int j = 0; j < analyserInfos[i].points.Length; j++)
                        {
                            POINT p = new POINT();
                            p.x = analyserInfos[i].points[j].x;
                            p.y = analyserInfos[i].points[j].y;
                            list.Add(p);
                        }
                        temp.pointList = list;
                        Analysers.Add(temp);
                    }
                }
                OpenPicOK = 2;
            }
            else if (mOlderJpgFile.openImage(file) == 1)
            {
                // The header copy is the same as in OpenPictureForImage; the older reader's packed
                // analyser buffer and its audio are read after it.
                FilePath = file;
                param = new ImageParametersStruct();
                PictureAnalysisDLL.IMAGEPARAMETER p = new PictureAnalysisDLL.IMAGEPARAMETER();
                mOlderJpgFile.GetImageParam(ref p);
                Device = p.cameraName;
                param.distance = p.distance;
                param.emiss = p.emiss;
                param.emiss_index = 0;
                param.ImportantLevel = p.ImportantLevel;
                param.palette_idx = p.palette_idx;
                param.TRangeMin = p.TRangeMin;
                param.TRangeMax = p.TRangeMax;
                param.TMin = p.TMin;
                param.TMax = p.TMax;
                param.Ambient = p.Ambient;
                param.Humidity = p.Humidity;
                param.ReflectT = 0;
                param.year = p.year;
                param.month = p.month;
                param.day = p.day;
                param.hour = p.hour;
                param.minute = p.minute;
                param.second = p.second;
                param.imageWidth = p.imageWidth;
                param.imageHeight = p.imageHeight;
                param.vlWidth = p.vlWidth;
                param.vlHeight = p.vlHeight;
                param.vlBuffer = p.vlBuffer;
                param.vlFormat = p.vlFormat;
                param.cameraName = p.cameraName;
                param.snVersion = p.snVersion;
                param.remark = p.remark;
                param.audioBufferSize = p.audioBufferSize;
                param.audioTime = p.audioTime;
                param.AnalyserCount = p.AnalyserCount;
                param.AnalysersBuffer = p.AnalysersBuffer;
                param.GPSOn = p.GPSOn;
                param.GPSLatitude = p.GPSLatitude;
                param.GPSLongitude = p.GPSLongitude;
                param.GPSAltitude = p.GPSAltitude;
                // A zero distance is replaced by 18 before it is passed to GetTemperature. The
                // replaced value stays in param, so SaveImageParameters writes 18 back.
                if (param.distance == 0)
                {
                    param.distance = 18;
                }
                Y16Data = new short[param.imageWidth * param.imageHeight];
                TempData = new float[param.imageWidth * param.imageHeight];
                Y8Data = new byte[Y16Data.Length];
                mOlderJpgFile.GetImageAdArray(Y16Data);
                mOlderJpgFile.GetTemperature(TempData, param.emiss, param.distance);
                // In this branch the extremes are computed before mapping, right after
                // GetTemperature fills TempData.
                CalcImageMeasureParam();
                float tMin = 0;
                float tMax = 100;
                mOlderJpgFile.TemperatureMapping(TempData, Y8Data, ref tMin, ref tMax, 1);
                param.manual_mapping = false;
                param.tmax_mapping = tMax;
                param.tmin_mapping = tMin;

                if (param.vlBuffer > 0)
                {
                    vlData = new byte[param.vlBuffer];
                    mOlderJpgFile.GetVisualImageData(vlData);
                    if (param.vlFormat == vlRGBDataFormat)
                    {
                        byte[] vlTemp = new byte[param.vlWidth * 3];
                        for (int i = 0; i < param.vlHeight / 2; i++)
                        {
                            System.Buffer.BlockCopy(vlData, i * vlTemp.Length, vlTemp, 0, vlTemp.Length);
                            System.Buffer.BlockCopy(vlData, (param.vlHeight - 1 - i) * vlTemp.Length, vlData, i * vlTemp.Length, vlTemp.Length);
                            System.Buffer.BlockCopy(vlTemp, 0, vlData, (param.vlHeight - 1 - i) * vlTemp.Length, vlTemp.Length);
                        }
                    }
                }
                // Audio for this reader goes into a buffer of audioBufferSize bytes, with
                // audioTime passed through as the reader's second argument.
                if (param.audioTime != 0)
                {
                    audioData = new byte[param.audioBufferSize];
                    mOlderJpgFile.GetAudioData(audioData, param.audioTime);
                }
                else
                {
                    audioData = null;
                }
                if (Analysers == null)
                {
                    Analysers = new List<AnalyserStruct_External>();
                }
                else
                {
                    Analysers.Clear();
                }
                // The older reader returns all analysers as one byte block: each ANALYSEROUTPUT
                // record is followed directly by its pointCount POINT records. With two analysers
                // of 1 and 4 points the block is two records plus five 8-byte points, and the walk
                // below reads them in that order.
                if (param.AnalysersBuffer > 0)
                {
                    byte[] vlTemp = new byte[param.AnalysersBuffer];
                    mOlderJpgFile.GetAnalysers(vlTemp);
                    PictureAnalysisDLL.ANALYSEROUTPUT tempAnalyser;
                    POINT tempPoint;
                    int analyserSize = Marshal.SizeOf(typeof(PictureAnalysisDLL.ANALYSEROUTPUT));
                    int pointSize = Marshal.SizeOf(typeof(POINT));
                    int offset = 0;
                    // The array is pinned so the pointer stays valid while PtrToStructure reads
                    // through it; finally releases the pin even if a record fails to marshal.
                    GCHandle handle = GCHandle.Alloc(vlTemp, GCHandleType.Pinned);
                    try
                    {
                        IntPtr pt = handle.AddrOfPinnedObject();
                        List<byte> charList = new List<byte>();
                        for (int i = 0; i < param.AnalyserCount; i++)
                        {
                            // offset counts the bytes consumed. When less than one full record
                            // remains, the loop stops, so a short buffer yields fewer analysers
                            // than AnalyserCount instead of reading past the array.
                            if (vlTemp.Length - offset < analyserSize)
                            {
                                break;
                            }
                            tempAnalyser = (PictureAnalysisDLL.ANALYSEROUTPUT)Marshal.PtrToStructure(pt, typeof(PictureAnalysisDLL.ANALYSEROUTPUT));
                            pt = IntPtr.Add(pt, analyserSize);
                            offset += analyserSize;
                            AnalyserStruct_External temp = new AnalyserStruct_External();
                            temp.dwFormat = tempAnalyser.dwFormat;
                            // description is a fixed byte array. Bytes up to the first zero are
                            // decoded as UTF-8, and a name that fills the whole array without a
                            // zero is decoded in full.
                            charList.Clear();
                            int j = 0;
                            for (j = 0; j < tempAnalyser.description.Length; j++)
                            {
                                if (tempAnalyser.description[j] == 0)
                                {
                                    break;
                                }
                                charList.Add(tempAnalyser.description[j]);
                            }
                            temp.description = Encoding.UTF8.GetString(charList.ToArray());
                            temp.Distance = tempAnalyser.Distance;
                            temp.Emiss = tempAnalyser.Emiss;
                            temp.Emiss_Index = 0;
                            // Fields this record does not carry are filled from the image humidity
                            // or with zero.
                            temp.Humidity = (ushort)param.Humidity;
                            temp.ReflectT = 0;
                            temp.RemarkDirection = tempAnalyser.RemarkDirection;

                            temp.alarm_type = 0; //0:无报警 1：高温报警 2：低温报警 3：高温低温报警
                            temp.alarm_high = 0; //高报温度
                            temp.alarm_low = 0; //低报温度
                            List<POINT> list = new List<POINT>();
                            // Points are read while both pointCount and the remaining bytes allow,
                            // so a truncated block ends the point list early without an error.
                            for (j = 0; j < tempAnalyser.pointCount && vlTemp.Length - offset >= pointSize; j++)
                            {
                                tempPoint = (POINT)Marshal.PtrToStructure(pt, typeof(POINT));
                                pt = IntPtr.Add(pt, pointSize);
                                offset += pointSize;
                                list.Add(tempPoint);
                            }
                            temp.pointList = list;
                            Analysers.Add(temp);
                        }
                    }
                    finally
                    {
                        handle.Free();
                    }
                }
                // Temperature measurement is started only after all data is loaded; ClosePicture
                // stops it before closing.
                mOlderJpgFile.StartMeasureTemperature();
                OpenPicOK = 1;
            }
            else
            {
                OpenPicOK = 0;
            }
            return OpenPicOK;
        }

        /// <summary>
        /// Releases the open file through the reader that opened it, empties the loaded buffers,
        /// and returns false when nothing was open. For state 2 it also persists changes, either by
        /// swapping in a copy with a thumbnail or through closeFileAndSaveMeasureParams.
        /// </summary>
        public bool ClosePicture()
        {
            if (OpenPicOK > 0)
            {
                if (OpenPicOK == 1)
                {
                    mOlderJpgFile.StopMeasureTemperature();
                    mOlderJpgFile.closeImage();
                }
                else
                {
                    mExifJpgFile.stopMeasure();
                    // The temporary file name is App._TempThumbnailFile joined to the application
                    // base directory.
                    string tempThumbnailFile = AppDomain.CurrentDomain.BaseDirectory + App._TempThumbnailFile;
                    // The replacement path needs both a FilePath, which only OpenPicture sets, and
                    // an existing temporary file. Otherwise the file is closed with its
                    // measurement parameters saved in place.
                    if (FilePath != null && File.Exists(tempThumbnailFile))
                    {
                        //综合分析文件时不打开图像，很快地关闭文件。但可能缩略图还没生成。所以此时只在临时文件中生成缩略图，再处理生成。
                        mExifJpgFile.saveToAnotherFile(tempThumbnailFile); //缩略图若存在则每次都生成临时文件，若只变更了备注内容则生成的缩略图并不会生成新的缩略图。这里不作删除文件的处理。
                        // closeFile runs before the original is deleted and the temporary copy
                        // moved onto its path, so the reader no longer has the file open when it
                        // is replaced. The delete comes first because File.Move throws when the
                        // target path already exists.
                        mExifJpgFile.closeFile();
                        File.Delete(FilePath);
                        File.Move(tempThumbnailFile, FilePath);
                    }
                    else
                    {
                        mExifJpgFile.closeFileAndSaveMeasureParams();
                    }
                }
                // Buffers are dropped and the analyser list is cleared but kept. OpenPicOK returns
                // to 0, so the guarded methods return false or null.
                FilePath = null;
                Y16Data = null;
                TempData = null;
                Y8Data = null;
                vlData = null;
                audioData = null;
                if (Analysers != null)
                {
                    Analysers.Clear();
                }
                OpenPicOK = 0;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Set by OpenPicture and cleared by ClosePicture.
        /// </summary>
        public string FilePath { get; private set; }
        /// <summary>
        /// 0 means nothing open, 1 means opened by mOlderJpgFile, 2 means opened by mExifJpgFile;
        /// every reader branch in this class keys on these values.
        /// </summary>
        public int OpenPicOK { get; private set; }
        /// <summary>
        /// True only while mExifJpgFile holds the file.
        /// </summary>
        public bool CanSaveThumbnail
        {
            get
            {
                if (OpenPicOK == 1)
                {
                    return false;
                }
                else if (OpenPicOK == 2)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Raw 16-bit value per pixel in row-major order; not loaded by OpenPictureForParam and set
        /// to null by ClosePicture.
        /// </summary>
        public short[] Y16Data { get; private set; }
        public float[] TempData { get; private set; }
        /// <summary>
        /// Null until loaded. OpenPicture fills it eagerly, and the other Open methods leave it
        /// null, so GetAudioData reads it on first request.
        /// </summary>
        public byte[] audioData { get; private set; }
        /// <summary>
        /// Returns a copy of the struct, so changing a field on the result does not touch the
        /// stored parameters; the Set methods are the way to change them.
        /// </summary>
        public ImageParametersStruct imageParam
        {
            get
            {
                return param;
            }
        }
        /// <summary>
        /// Filled only by OpenPicture; the same list instance is reused and cleared between files.
        /// </summary>
        public List<AnalyserStruct_External> Analysers { get; private set; }
        /// <summary>
        /// Mapped 8-bit image, one byte per pixel, rewritten in place by Mapping and
        /// ChangeTemperatureParams.
        /// </summary>
        public byte[] Y8Data { get; private set; }
        /// <summary>
        /// Visible image bytes: encoded file content for the newer reader, and reader-provided data
        /// for the older one, with rows flipped when vlFormat is RGB.
        /// </summary>
        public byte[] vlData { get; private set; }
        /// <summary>
        /// Set by CalcImageMeasureParam in OpenPicture and ChangeTemperatureParams; ClosePicture
        /// leaves it as it was.
        /// </summary>
        public ImageMeasureTParam imageMeasureTParam { get; private set; }
        /// <summary>
        /// Returns the open file's audio. On the first call it loads the audio when audioTime says
        /// audio exists and caches it in audioData. Returns null when nothing is open or there is
        /// no audio.
        /// </summary>
        public byte[] GetAudioData()
        {
            if (OpenPicOK > 0)
            {
                if (audioData == null && imageParam.audioTime > 0)
                {
                    if (OpenPicOK == 1)
                    {
                        System.Console.WriteLine("读原始图");
                        audioData = new byte[imageParam.audioBufferSize];
                        mOlderJpgFile.GetAudioData(audioData, imageParam.audioTime);
                    }
                    else if (OpenPicOK == 2)
                    {
                        audioData = mExifJpgFile.getFileAudioInfo();
                    }
                }
                return audioData;
            }
            return null;
        }

        /// <summary>
        /// Reads the raw 16-bit value at (x, y) from Y16Data with row-major indexing; for width
        /// 384, pixel (10, 2) is index 778. It needs Y16Data, which only OpenPictureForImage and
        /// OpenPicture load.
        /// </summary>
        public bool GetSinglePointAD(int x, int y, out int ad)
        {
            ad = 0;
            if (OpenPicOK > 0)
            {
                ad = Y16Data[imageParam.imageWidth * y + x];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputes TempData after emissivity or distance changed, remaps Y8Data automatically
        /// and refreshes the hottest and coldest pixels. Any manual mapping is dropped and replaced
        /// by the automatic range.
        /// </summary>
        public void ChangeTemperatureParams()
        {
            if (OpenPicOK > 0)
            {
                if (OpenPicOK == 1)
                {
                    // The older reader receives emiss and distance as arguments, so values set
                    // through SetEmissAndIndex and SetDistance take effect here.
                    mOlderJpgFile.GetTemperature(TempData, param.emiss, param.distance);
                    float tMin = 0;
                    float tMax = 100;
                    mOlderJpgFile.TemperatureMapping(TempData, Y8Data, ref tMin, ref tMax, 1);
                    param.manual_mapping = false;
                    param.tmin_mapping = tMin;
                    param.tmax_mapping = tMax;
                }
                else if (OpenPicOK == 2)
                {
                    // getImageTemperature receives no emissivity or distance. For this reader,
                    // SetEmissAndIndex and SetDistance also write their values into the file with
                    // setFileParamInfo.
                    mExifJpgFile.getImageTemperature(TempData);
                    float tMin = 0;
                    float tMax = 100;
                    mExifJpgFile.imageMapping(Y8Data, ref tMax, ref tMin, true);
                    param.manual_mapping = false;
                    param.tmin_mapping = tMin;
                    param.tmax_mapping = tMax;
                }
                CalcImageMeasureParam();
            }
        }

        /// <summary>
        /// Scans the temperature array once for the maximum and minimum and their pixel positions.
        /// Strict comparisons keep the first pixel on ties. An empty array leaves maxT at
        /// float.MinValue, minT at float.MaxValue and both positions at (0, 0).
        /// </summary>
        private void CalcImageMeasureParam()
        {
            ImageMeasureTParam data = new ImageMeasureTParam();
            data.maxT = float.MinValue;
            data.minT = float.MaxValue;
            // The array scanned is App._PictureAnalysis.TempData, while positions are derived from
            // this instance's imageWidth.
            for (int i = 0; i < App._PictureAnalysis.TempData.Length; i++)
            {
                if (App._PictureAnalysis.TempData[i] > data.maxT)
                {
                    data.maxT = App._PictureAnalysis.TempData[i];
                    // Index to coordinates: with width 320, index 650 gives x = 10 and y = 2.
                    data.maxTPos.x = i % imageParam.imageWidth;
                    data.maxTPos.y = i / imageParam.imageWidth;
                }
                if (App._PictureAnalysis.TempData[i] < data.minT)
                {
                    data.minT = App._PictureAnalysis.TempData[i];
                    data.minTPos.x = i % imageParam.imageWidth;
                    data.minTPos.y = i / imageParam.imageWidth;
                }
            }
            imageMeasureTParam = data;
        }

        /// <summary>
        /// Refills Y8Data in place from the current temperatures and returns that same array. tmin
        /// and tmax are the manual bounds on input; in automatic mode they receive the range the
        /// reader chose. The older reader gets autoMapping as an int unchanged.
        /// </summary>
        public byte[] Mapping(int autoMapping, ref float tmin, ref float tmax)
        {
            if (OpenPicOK > 0)
            {
                if (OpenPicOK == 1)
                {
                    mOlderJpgFile.TemperatureMapping(TempData, Y8Data, ref tmin, ref tmax, autoMapping);
                }
                else if (OpenPicOK == 2)
                {
                    // For the newer reader any positive autoMapping selects automatic mapping;
                    // zero or negative uses tmin and tmax as given.
                    if (autoMapping > 0)
                    {
                        mExifJpgFile.imageMapping(Y8Data, ref tmax, ref tmin, true); //自动映射
                    }
                    else
                    {
                        mExifJpgFile.imageMapping(Y8Data, ref tmax, ref tmin, false); //手动自定义映射
                    }
                }
                return Y8Data;
            }
            return null;
        }

        /// <summary>
        /// Writes the remark into the open file's metadata. The newer reader gets a
        /// read-modify-write of its whole parameter block, so all other stored fields keep their
        /// values.
        /// </summary>
        public bool SaveRemark(string remark)
        {
            if (OpenPicOK > 0)
            {
                if (OpenPicOK == 1)
                {
                    mOlderJpgFile.SaveFileRemark(remark);
                }
                else if (OpenPicOK == 2)
                {
                    PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                    mExifJpgFile.getFileParamInfo(ref fileParams);
                    fileParams.file_note = remark;
                    mExifJpgFile.setFileParamInfo(fileParams);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the Analysers property through the overload below.
        /// </summary>
        public bool SaveAnalysers()
        {
            if (OpenPicOK > 0)
            {
                SaveAnalysers(Analysers);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the given list into the open file, replacing its analysers; an empty list clears
        /// them. The parameter shadows the Analysers property, so this overload saves whatever list
        /// is passed.
        /// </summary>
        public bool SaveAnalysers(List<AnalyserStruct_External> Analysers)
        {
            if (OpenPicOK > 0)
            {
                if (Analysers.Count > 0)
                {
                    if (OpenPicOK == 1)
                    {
                        // The older format is rebuilt as the same packed block OpenPicture parses:
                        // each analyser is marshalled into one record of vlTemp's size, followed
                        // by its points at 8 bytes each.
                        List<byte> list = new List<byte>();
                        byte[] vlTemp = new byte[Marshal.SizeOf(typeof(PictureAnalysisDLL.ANALYSEROUTPUT))];
                        byte[] rectTemp = new byte[Marshal.SizeOf(typeof(POINT))];
                        PictureAnalysisDLL.ANALYSEROUTPUT tempAnalyser = new PictureAnalysisDLL.ANALYSEROUTPUT();
                        // Unmanaged scratch memory for one record and one point, reused across the
                        // whole loop and freed after it.
                        IntPtr pt = Marshal.AllocHGlobal(vlTemp.Length);
                        IntPtr rectPtr = Marshal.AllocHGlobal(rectTemp.Length);
                        for (int i = 0; i < Analysers.Count; i++)
                        {
                            AnalyserStruct_External a = Analysers[i];
                            // The name is limited to 20 UTF-8 bytes, and copying stops at the
                            // first zero byte. A seven-character Chinese name is 21 bytes, so only
                            // 20 are kept and the last character is cut to two of its three bytes.
                            tempAnalyser.description = new byte[20];
                            byte[] tempDesc = Encoding.UTF8.GetBytes(a.description);
                            for (int j = 0, ll = Math.Min(20, tempDesc.Length); j < ll; j++)
                            {
                                if (tempDesc[j] == 0)
                                {
                                    break;
                                }
                                tempAnalyser.description[j] = tempDesc[j];
                            }
                            tempAnalyser.Emiss = a.Emiss;
                            tempAnalyser.dwFormat = a.dwFormat;
                            tempAnalyser.Distance = a.Distance;
                            tempAnalyser.RemarkDirection = a.RemarkDirection;
                            // pointCount comes from the list, and exactly that many points follow
                            // the record; OpenPicture uses this count to find the next record.
                            tempAnalyser.pointCount = a.pointList.Count;
                            Marshal.StructureToPtr(tempAnalyser, pt, true);
                            Marshal.Copy(pt, vlTemp, 0, vlTemp.Length);
                            list.AddRange(vlTemp);
                            for (int j = 0; j < tempAnalyser.pointCount; j++)
                            {
                                POINT p = a.pointList[j];
                                Marshal.StructureToPtr(p, rectPtr, true);
                                Marshal.Copy(rectPtr, rectTemp, 0, rectTemp.Length);
                                list.AddRange(rectTemp);
                            }
                        }
                        Marshal.FreeHGlobal(pt);
                        Marshal.FreeHGlobal(rectPtr);
                        mOlderJpgFile.SaveAnalyser(list.ToArray(), (uint)list.Count); //参数 lpBuffer 为NULL 则 nBufferSize=0 为清除所有规则命令
                        list.Clear();
                    }
                    else if (OpenPicOK == 2)
                    {
                        // The newer reader takes a fresh array built from the list. Fields map one
                        // to one, with RemarkDirection written as show_type and description as
                        // name.
                        PictureAnalysisNewDLL.Analyser[] analyserInfos = new PictureAnalysisNewDLL.Analyser[Analysers.Count];
                        for (int i = 0; i < Analysers.Count; i++)
                        {
                            analyserInfos[i].analyser_type = Analysers[i].dwFormat;
                            analyserInfos[i].emiss = Analysers[i].Emiss;
                            analyserInfos[i].emiss_type = Analysers[i].Emiss_Index;
                            analyserInfos[i].distance = Analysers[i].Distance;
                            analyserInfos[i].humidity = Analysers[i].Humidity;
                            analyserInfos[i].reflectT = Analysers[i].ReflectT;
                            analyserInfos[i].show_type = Analysers[i].RemarkDirection;
                            analyserInfos[i].alarm_type = Analysers[i].alarm_type;
                            analyserInfos[i].alarm_maxt = Analysers[i].alarm_high;
                            analyserInfos[i].alarm_mint = Analysers[i].alarm_low;
                            analyserInfos[i].name = Analysers[i].description;
                            analyserInfos[i].points = new PictureAnalysisNewDLL.Point[Analysers[i].pointList.Count];
                            for (int j = 0; j < Analysers[i].pointList.Count; j++)
                            {
                                analyserInfos[i].points[j].x = Analysers[i].pointList[j].x;
                                analyserInfos[i].points[j].y = Analysers[i].pointList[j].y;
                            }
                        }
                        mExifJpgFile.setFileAnalysersInfo(analyserInfos);
                    }
                }
                else
                {
                    if (OpenPicOK == 1)
                    {
                        mOlderJpgFile.SaveAnalyser(null, 0);
                    }
                    else if (OpenPicOK == 2)
                    {
                        // The newer reader is handed a null array to clear its analysers.
                        mExifJpgFile.setFileAnalysersInfo(null);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only updates param in memory. SaveImageParameters persists the mapping for the newer
        /// reader, while the older reader's SaveImageParam receives no mapping values.
        /// </summary>
        public bool SetMappingData(bool manual_mapping, float tmax, float tmin)
        {
            if (OpenPicOK > 0)
            {
                param.manual_mapping = manual_mapping;
                param.tmax_mapping = tmax;
                param.tmin_mapping = tmin;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the in-memory parameters into the open file. TMax and TMin are first recomputed
        /// from TempData, so TempData has to be loaded, as OpenPictureForImage and OpenPicture do.
        /// </summary>
        public bool SaveImageParameters()
        {
            if (OpenPicOK > 0)
            {
                GetTempMaxMin();
                if (OpenPicOK == 1)
                {
                    // The older reader stores only importance, emissivity, distance, the two
                    // extremes and the palette; isotherm and mapping settings are not passed.
                    mOlderJpgFile.SaveImageParam(param.ImportantLevel, param.emiss, param.distance, param.TMax, param.TMin, param.palette_idx);
                }
                else if (OpenPicOK == 2)
                {
                    // Read-modify-write: the block is read back first, so fields not set here,
                    // such as the remark and fusion values, keep what the file holds.
                    PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                    mExifJpgFile.getFileParamInfo(ref fileParams);
                    fileParams.important_level = param.ImportantLevel;
                    fileParams.emiss = param.emiss;
                    fileParams.emiss_type = param.emiss_index;
                    fileParams.distance = param.distance;
                    fileParams.tmax = param.TMax; //保存时自动计算
                    // The extreme positions are written as -1 rather than taken from
                    // imageMeasureTParam.
                    fileParams.tmax_pos_x = -1;
                    fileParams.tmax_pos_y = -1;
                    fileParams.tmin = param.TMin; //保存时自动计算
                    fileParams.tmin_pos_x = -1;
                    fileParams.tmin_pos_y = -1;
                    fileParams.palette_index = param.palette_idx;
                    if (param.manual_mapping)
                    {
                        fileParams.manual_mapping = 1;
                        // Degrees are stored as rounded tenths, so 35.46 becomes 355. Math.Round
                        // rounds halves to even, so 35.25 becomes 352. In automatic mode the
                        // stored limits are left as they are in the file.
                        fileParams.tmax_mapping = (int)Math.Round(param.tmax_mapping * 10);
                        fileParams.tmin_mapping = (int)Math.Round(param.tmin_mapping * 10);
                    }
                    else
                    {
                        fileParams.manual_mapping = 0;
                    }
                    fileParams.iso_type = param.iso_type;
                    // Isotherm limits use the same tenths encoding, so 80.5 is stored as 805.
                    fileParams.iso_hightemperature = (int)Math.Round(param.iso_tmax * 10);
                    fileParams.iso_lowtemperature = (int)Math.Round(param.iso_tmin * 10);
                    fileParams.iso_color_r = param.iso_color_r;
                    fileParams.iso_color_g = param.iso_color_g;
                    fileParams.iso_color_b = param.iso_color_b;
                    fileParams.iso_othercolor_r = param.iso_othercolor_r;
                    fileParams.iso_othercolor_g = param.iso_othercolor_g;
                    fileParams.iso_othercolor_b = param.iso_othercolor_b;
                    mExifJpgFile.setFileParamInfo(fileParams);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the extremes of this instance's TempData in param as tenths of a degree,
        /// truncated toward zero by the int cast: 35.27 gives 352 and -12.37 gives -123.
        /// </summary>
        private void GetTempMaxMin()
        {
            float tMax = float.MinValue;
            float tMin = float.MaxValue;
            for (int i = 0; i < TempData.Length; i++)
            {
                if (TempData[i] > tMax)
                {
                    tMax = TempData[i];
                }
                if (TempData[i] < tMin)
                {
                    tMin = TempData[i];
                }
            }
            param.TMax = (int)(tMax * 10);
            param.TMin = (int)(tMin * 10);
        }

        /// <summary>
        /// Returns the temperature at one pixel for the given parameters, clamping the coordinates
        /// into the image first. The integer parameters are scaled only for the newer reader, and
        /// the older reader does not receive Humidity or ReflectT.
        /// </summary>
        public bool GetTemperature(short x, short y, int Emiss, int Distance, int Humidity, int ReflectT, out float temp)
        {
            temp = 0;
            if (OpenPicOK > 0)
            {
                // Clamping: with width 384, x = 400 becomes 383 and x = -5 becomes 0; y is clamped
                // the same way against imageHeight.
                if (x >= param.imageWidth)
                {
                    x = (short)(param.imageWidth - 1);
                }
                else if (x < 0)
                {
                    x = 0;
                }
                if (y >= param.imageHeight)
                {
                    y = (short)(param.imageHeight - 1);
                }
                else if (y < 0)
                {
                    y = 0;
                }
                if (OpenPicOK == 1)
                {
                    temp = mOlderJpgFile.GetPointTemperature(x, y, Emiss, Distance);
                }
                else if (OpenPicOK == 2)
                {
                    // Here Emiss is in hundredths, and Distance and ReflectT are in tenths: Emiss
                    // 95 gives 0.95, Distance 20 gives 2.0 and ReflectT 250 gives 25.0. Humidity
                    // goes through unscaled.
                    temp = mExifJpgFile.getAdvancedPointTemperature(x, y, Emiss / 100.0f, Distance / 10.0f, Humidity, ReflectT / 10.0f);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only updates the isotherm fields of param. Nothing reaches the file until
        /// SaveImageParameters, and the older reader never receives them.
        /// </summary>
        public bool SetIsoData(int type, float tmax, float tmin, byte color_r, byte color_g, byte color_b, byte othercolor_r, byte othercolor_g, byte othercolor_b)
        {
            if (OpenPicOK > 0)
            {
                param.iso_type = type;
                param.iso_tmax = tmax;
                param.iso_tmin = tmin;
                param.iso_color_r = color_r;
                param.iso_color_g = color_g;
                param.iso_color_b = color_b;
                param.iso_othercolor_r = othercolor_r;
                param.iso_othercolor_g = othercolor_g;
                param.iso_othercolor_b = othercolor_b;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only updates param; SaveImageParameters writes palette_idx for both readers.
        /// </summary>
        public bool SetPalette(int index)
        {
            if (OpenPicOK > 0)
            {
                param.palette_idx = index;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets emissivity in param. For the newer reader it also writes the values into the file
        /// at once, by read-modify-write of the parameter block. For the older reader they stay in
        /// param until ChangeTemperatureParams or SaveImageParameters passes them on.
        /// </summary>
        public bool SetEmissAndIndex(int emiss, int emiss_index)
        {
            if (OpenPicOK > 0)
            {
                param.emiss = emiss;
                param.emiss_index = emiss_index;
                if (OpenPicOK == 2)
                {
                    PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                    mExifJpgFile.getFileParamInfo(ref fileParams);
                    fileParams.emiss = emiss;
                    fileParams.emiss_type = emiss_index;
                    mExifJpgFile.setFileParamInfo(fileParams);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as SetEmissAndIndex, applied to the distance value.
        /// </summary>
        public bool SetDistance(int distance)
        {
            if (OpenPicOK > 0)
            {
                param.distance = distance;
                if (OpenPicOK == 2)
                {
                    PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                    mExifJpgFile.getFileParamInfo(ref fileParams);
                    fileParams.distance = distance;
                    mExifJpgFile.setFileParamInfo(fileParams);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern again, for the importance level; SaveImageParameters also writes it for the
        /// older reader.
        /// </summary>
        public bool SetImportantLevel(int level)
        {
            if (OpenPicOK > 0)
            {
                param.ImportantLevel = level;
                if (OpenPicOK == 2)
                {
                    PictureAnalysisNewDLL.ImageParam fileParams = new PictureAnalysisNewDLL.ImageParam();
                    mExifJpgFile.getFileParamInfo(ref fileParams);
                    fileParams.important_level = level;
                    mExifJpgFile.setFileParamInfo(fileParams);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Dumps the loaded buffers into the application base directory: Y8.raw with one byte per
        /// pixel, Y16.raw with two bytes per sample, and Temp.txt with one temperature per line.
        /// Each part runs only if its buffer is not null, and OpenPicOK is not checked.
        /// </summary>
        public void Save()
        {
            if (Y8Data != null)
            {
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Y8.raw", FileMode.OpenOrCreate);
                fs.Write(Y8Data, 0, Y8Data.Length);
                fs.Close();
            }
            if(Y16Data!=null)
            {
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Y16.raw", FileMode.OpenOrCreate);
                // BlockCopy copies the memory of the shorts, so Y16.raw is in the machine's native
                // byte order; a 384 by 288 frame gives 221184 bytes.
                byte[] buffer = new byte[Y16Data.Length * 2];
                System.Buffer.BlockCopy(Y16Data, 0, buffer, 0, buffer.Length);
                fs.Write(buffer, 0, buffer.Length);
                fs.Close();
            }
            if (TempData != null)
            {
                StringBuilder sb = new StringBuilder();
                for(int i = 0; i < TempData.Length; i++)
                {
                    // Values are formatted with the current culture and appended to Temp.txt, so
                    // repeated calls add another block of lines to the same file.
                    sb.Append(TempData[i] + System.Environment.NewLine);
                }
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Temp.txt", sb.ToString());
            }
        }
    }
}
