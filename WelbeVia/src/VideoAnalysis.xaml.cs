/*
 * Plays recorded thermal video and live camera streams in one panel, colours them through a
 * palette and measures user-placed analysers on every temperature frame. File frames are either
 * pulled by a DispatcherTimer or pushed by FileVideo events, and live frames come from
 * RealTimeVideoDLL callbacks; both kinds of event are moved onto the UI thread with
 * Dispatcher.BeginInvoke. Each temperature frame ends in FrameArrived, which keeps the frame,
 * re-derives analyser pixels if the frame size changed, measures the analysers and feeds the trace
 * window. Analysers live in three stores that must stay index-aligned: the shapes in
 * measureControl1, the grid rows in analyserList and the frame-pixel vertices in _analyserPixels.
 * CloseVideo runs before any new file or camera opens, resetting the timer, bitmap, mapping range
 * and environment of the previous one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using PelmeVik.MeasureControlLib;

namespace WelbeVia
{
    /// <summary>
    /// VideoAnalysis.xaml 的交互逻辑: recorded video through FileVideo and live video through
    /// RealTimeVideoDLL, shown through the palettes, measured by the analysers frame by frame.
    /// </summary>
    public partial class VideoAnalysis : UserControl
    {
        /// <summary>
        /// Palette index used at start-up, both as _paletteIndex's first value and in the
        /// constructor's SetPalette call.
        /// </summary>
        const int DefaultPaletteIndex = 1;
        /// <summary>
        /// The three curves each analyser can have in the trace window, in the order AddAnalyser
        /// and AddTracePoints walk them; a curve is only drawn while IsTraceOn reports it on.
        /// </summary>
        static readonly AnalysersTraceWindow.LineSeriesType[] TraceTypes = { AnalysersTraceWindow.LineSeriesType.Max, AnalysersTraceWindow.LineSeriesType.Min, AnalysersTraceWindow.LineSeriesType.Avg };

        /// <summary>
        /// Raised around long work (opening a camera), as ReportLayout raises them.
        /// </summary>
        public event EventHandler OnProgramPause;
        /// <summary>
        /// Raised only from CameraOpened, so each OnProgramPause from OpenCamera is matched by one
        /// resume, whether the camera answers or CloseVideo ends the wait.
        /// </summary>
        public event EventHandler OnProgramResume;

        /// <summary>
        /// FileOpen on this object decides the file path: 1 is read here frame by frame through the
        /// timer, 2 plays in the library and raises OnTP9RealDataFrameArrived, and 0 or below means
        /// no file.
        /// </summary>
        FileVideo _fileVideo = new FileVideo();
        /// <summary>
        /// Live cameras; RealTimeVideoOpen above 0 means a stream is open, and its AutoMapping,
        /// tMin and tMax are kept in step with the palette range set here.
        /// </summary>
        RealTimeVideoDLL _realTimeVideo = new RealTimeVideoDLL();
        /// <summary>
        /// One isotherm builder reused for every frame; IsothermPalette resets it before adding the
        /// bands.
        /// </summary>
        Isotherm _isotherm = new Isotherm();
        // The palette histogram is redrawn on the first frame of each one-second count.
        Counter _histogramCounter = new Counter() { Increment = 1, Timeout = 1 };
        // .irv files are pulled frame by frame at the file's rate.
        DispatcherTimer _playTimer = new DispatcherTimer();
        /// <summary>
        /// Null while no trace window is open; traceWindow_Closed sets it back to null so
        /// OpenTraceWindow can make a new one.
        /// </summary>
        AnalysersTraceWindow _traceWindow;

        /// <summary>
        /// Grid rows; row i belongs to measureControl1's analyser i and to _analyserPixels[i], so
        /// every add, delete and clear touches all three.
        /// </summary>
        ObservableCollection<AnalyserStruct> analyserList = new ObservableCollection<AnalyserStruct>();
        // Each analyser's vertices in frame pixels, so RefreshAnalysers can lay them out again.
        List<List<Point>> _analyserPixels = new List<List<Point>>();
        /// <summary>
        /// -1 means no analyser is selected; RefreshAnalysers, deleteCurrentAnalyser and
        /// ClearAnalysers reset it, selection events set it.
        /// </summary>
        int _CurrSelectedAnalyserIndex = -1;
        /// <summary>
        /// Set just before measureControl1.AddAnalyser and cleared by the next OnAnalyserLoaded, so
        /// only a freshly added analyser gets selected on load.
        /// </summary>
        bool _AddAnalyser;

        // One flag per frame source (the three live callback types and .avi): a frame arriving
        // while the previous one of its kind still waits for the UI thread is dropped.
        bool[] _frameQueued = new bool[4];
        /// <summary>
        /// Whether the timer ran when the progress arrow was pressed; releasing the arrow restarts
        /// play only in that case.
        /// </summary>
        bool _wasPlaying;
        /// <summary>
        /// True from OpenCamera until the first CameraOpened; while set, a second open request is
        /// ignored.
        /// </summary>
        bool _cameraOpening;
        int _paletteIndex = DefaultPaletteIndex;
        /// <summary>
        /// True maps each frame over its own range; false maps over _tMin.._tMax taken from the
        /// palette arrows.
        /// </summary>
        bool _autoMapping = true;
        /// <summary>
        /// Used only while _autoMapping is false; MapFileFrame hands the library copies by ref, so
        /// whatever it writes back does not change these fields.
        /// </summary>
        float _tMin = 0;
        float _tMax = 90;
        /// <summary>
        /// NaN while a threshold box is disabled or does not parse; GrayRange then matches no pixel
        /// and that band is left out.
        /// </summary>
        float _isoMaxT = float.NaN;
        float _isoMinT = float.NaN;
        /// <summary>
        /// Unit code passed to UnitTransfer; each analyser row and each trace point carries it too.
        /// </summary>
        int _currTempUnit;
        int _currDistanceUnit;
        /// <summary>
        /// Mark modes read by MeasureFrame and MeasureAnalyserT; setting either re-measures at once
        /// through its Change method.
        /// </summary>
        int _currAnalysersRemarkShowType;
        int _currImageRemarkShowType;

        /// <summary>
        /// Sized width times height when a file opens and filled in place by
        /// DLL_GetPointedADAndTemperature for each frame read through the timer.
        /// </summary>
        short[] _adArray;
        float[] _tempArray;
        /// <summary>
        /// Grey buffer reused across frames; MapFileFrame reallocates it only when the pixel count
        /// changes.
        /// </summary>
        byte[] _grayArray;
        /// <summary>
        /// The shown bitmap; set to null wherever the palette changes, so ShowFrame builds a new
        /// one with the current palette.
        /// </summary>
        WriteableBitmap _bitmap;
        // The last measured frame.
        float[] _frameTemps;
        /// <summary>
        /// Size of _frameTemps; every screen-to-pixel scale divides by these, so they must be set
        /// before analysers are converted.
        /// </summary>
        int _frameWidth;
        int _frameHeight;
        /// <summary>
        /// The current file frame, or for a live stream a count of temperature frames; it is the X
        /// value of each trace point.
        /// </summary>
        int _frameIndex;
        /// <summary>
        /// False until a frame supplies environment values; ShowEnvironment shows empty text until
        /// then.
        /// </summary>
        bool _environmentKnown;
        float _ambient;
        /// <summary>
        /// A fraction: a file header emissivity of 95 is stored as 0.95.
        /// </summary>
        float _emiss;
        float _distance;
        float _humidity;

        /// <summary>
        /// Wires every source and control event, fills the camera list and draws the palette
        /// swatches; SetPalette can run here because RedrawFrame does nothing while no frame is
        /// held.
        /// </summary>
        public VideoAnalysis()
        {
            InitializeComponent();
            _playTimer.Tick += new EventHandler(_playTimer_Tick);
            _fileVideo.OnTP9RealDataFrameArrived += new EventHandler(fileVideo_OnTP9RealDataFrameArrived);
            _realTimeVideo.OnRealDataFrameArrived += new RealTimeVideoDLL.RealDataFrameArrivedHandler(realTimeVideo_OnRealDataFrameArrived);
            _realTimeVideo.OnLiveVideoStreamStateChanged += new EventHandler(realTimeVideo_OnLiveVideoStreamStateChanged);
            _realTimeVideo.setOnGettingCurrentAnalysersEvent(new RealTimeVideoC3DLL.OnGettingCurrentAnalysersEventHandler(realTimeVideo_OnGettingCurrentAnalysers));
            progressControl1.OnValueChanged += new EventHandler(progressControl1_OnValueChanged);
            progressControl1.OnArrowDown += new EventHandler(progressControl1_OnArrowDown);
            progressControl1.OnArrowUp += new EventHandler(progressControl1_OnArrowUp);
            horiPalette1.OnCurrTChanged += new EventHandler(horiPalette1_OnCurrTChanged);
            measureControl1.OnAnalyserPositionChanged += new PositionMoveEventHander(measureControl1_OnAnalyserPositionChanged);
            measureControl1.OnAnalyserSelectionChanged += new EventHandler(measureControl1_OnAnalyserSelectionChanged);
            measureControl1.OnAnalyserLoaded += new AnalyserLoadedEventHander(measureControl1_OnAnalyserLoaded);
            // The grid is bound to analyserList itself, so rows follow every Add, RemoveAt and
            // Clear on it.
            AnalysersDataGrid.ItemsSource = analyserList;
            // The cameras RealTimeVideoDLL tells apart by name.
            foreach (string name in new string[] { "B1", "TP9", "C3" })
            {
                // DeviceName is the key passed to OpenDevice and isWifiDevice; ShowMsg is only the
                // text shown for it.
                DeviceComb.Items.Add(new VideoDevice() { DeviceName = name, ShowMsg = SkinHelper.getShowDeviceName(name) });
            }
            DeviceComb.SelectedIndex = 0;
            LoadPalette();
            SetPalette(DefaultPaletteIndex);
            // Fills the grid headers from the language resources before the panel is first shown.
            LanguageChanged();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //视频区域保持4:3
            double width = VideoShow.ColumnDefinitions[0].ActualWidth;
            double height = VideoShow.ActualHeight;
            // Fits the largest 4:3 box into the column: 800 wide by 500 high gives 2400 > 2000, so
            // the width becomes 500 * 4 / 3, about 667, and the height stays 500.
            if (width * 3 > height * 4)
            {
                width = height * 4 / 3;
            }
            else
            {
                height = width * 3 / 4;
            }
            VideoShowContainer.Width = width;
            VideoShowContainer.Height = height;
        }

        #region MainWindow的调用
        /// <summary>
        /// Stops every source, drops all analysers and closes the trace window, whose Closed
        /// handler then sets _traceWindow to null.
        /// </summary>
        public void ClosePanel()
        {
            CloseVideo();
            ClearAnalysers();
            if (_traceWindow != null)
            {
                _traceWindow.Close();
            }
        }

        /// <summary>
        /// The analysers are hidden while the window is being resized; SizeChangedOff lays them
        /// out again at the new size.
        /// </summary>
        public void SizeChangedOn()
        {
            // Collapsing both overlays keeps the analysers from being drawn at stale positions
            // until SizeChangedOff rebuilds them.
            measureControl1.Visibility = Visibility.Collapsed;
            remarkControl1.Visibility = Visibility.Collapsed;
        }

        public void SizeChangedOff()
        {
            RefreshAnalysers();
        }

        /// <summary>
        /// Rebuilds every analyser on the controls from _analyserPixels, so the frame-pixel
        /// vertices, not the old screen points, decide where analysers land at the new size.
        /// </summary>
        public void RefreshAnalysers()
        {
            measureControl1.Visibility = Visibility.Visible;
            remarkControl1.Visibility = Visibility.Visible;
            // The layout pass runs before ActualWidth and ActualHeight are read below, since the
            // control was just made visible again.
            measureControl1.UpdateLayout();
            measureControl1.ClearAllAnalysers();
            remarkControl1.ClearAllStaticLabel();
            // Clearing the analysers drops the selection, so the stored index would point at
            // nothing.
            _CurrSelectedAnalyserIndex = -1;
            if (analyserList.Count > 0)
            {
                // Pixels are scaled back to screen points: a 320 by 240 frame shown at 640 by 480
                // gives scale 2, so pixel (100, 50) becomes point (200, 100).
                double scaleX = measureControl1.ActualWidth / _frameWidth;
                double scaleY = measureControl1.ActualHeight / _frameHeight;
                List<AnalyserFormat> analysers = new List<AnalyserFormat>();
                for (int i = 0; i < analyserList.Count; i++)
                {
                    AnalyserFormat analyser = new AnalyserFormat();
                    analyser.type = (AnalyserType)analyserList[i].dwFormat;
                    analyser.description = analyserList[i].description;
                    analyser.remark_direction = analyserList[i].RemarkDirection;
                    analyser.points = new List<Point>();
                    foreach (Point p in _analyserPixels[i])
                    {
                        analyser.points.Add(new Point(p.X * scaleX, p.Y * scaleY));
                    }
                    analysers.Add(analyser);
                }
                remarkControl1.AddStaticLabels(analysers);
                measureControl1.AddAnalysers(analysers);
            }
            // The frame's max and min marks move to the new size too.
            MeasureFrame();
        }

        public void LanguageChanged()
        {
            for (int i = 0; i < AnalysersDataGrid.Columns.Count; i++)
            {
                // Column i takes the resource key ending in Item(i + 1)_Txt, so the first column
                // reads the Item1 key.
                AnalysersDataGrid.Columns[i].Header = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item" + (i + 1) + "_Txt"].ToString();
            }
        }

        public void ChangeTempUnit(int type)
        {
            // The palette scale, the isotherm unit label, every grid row and the ambient text all
            // switch to the new unit.
            _currTempUnit = type;
            verticalPalette1.ChangeTempUnit(type);
            isothermUnit.Text = "(" + UnitTransfer.GetTempUnit(type) + ")";
            for (int i = 0; i < analyserList.Count; i++)
            {
                analyserList[i].TempUnit = type;
            }
            // The ambient temperature is shown in this unit, so the environment text is rebuilt.
            ShowEnvironment();
        }

        public void ChangeDistanceUnit(int type)
        {
            _currDistanceUnit = type;
            // Only the distance text depends on this unit.
            ShowEnvironment();
        }

        public void ChangeAnalysersRemarkShowType(int type)
        {
            _currAnalysersRemarkShowType = type;
            // Re-measuring at once moves the marks without waiting for a frame, which is the only
            // redraw a paused file gets.
            MeasureFrame();
        }

        public void ChangeImageRemarkShowType(int type)
        {
            _currImageRemarkShowType = type;
            // Same as above for the frame's own max and min marks.
            MeasureFrame();
        }

        /// <summary>
        /// 拖入的视频文件
        /// </summary>
        public void OpenVideoFileAction(string path)
        {
            // The previous file or camera is closed first, so its timer, bitmap and mapping range
            // do not carry over.
            CloseVideo();
            int ret = _fileVideo.DLL_OpenRecordVideo(path);
            // A result of 1 is a file read here frame by frame; 2 skips this set-up but still
            // shows the path, since its frames arrive by event; any other value shows the failure
            // message.
            if (ret == 1)
            {
                // Buffers, progress range and timer rate are set before the first read; an nRate
                // of 25 gives a 40 ms tick, and an nRate of 0 is taken as 1, giving 1000 ms.
                int length = _fileVideo.VideoWidth * _fileVideo.VideoHeight;
                _adArray = new short[length];
                _tempArray = new float[length];
                // The progress bar runs over frame indices: 100 frames give 0 to 99, and a single
                // frame still gets a maximum of 1.
                progressControl1.MaxValue = Math.Max(_fileVideo.videoParam.totalFrames - 1, 1);
                // nRate is the recorded frames per second.
                _playTimer.Interval = TimeSpan.FromMilliseconds(1000.0 / Math.Max(_fileVideo.videoParam.nRate, 1));
                // Reading frame 0's header first gives FileEmiss this file's emissivity.
                _fileVideo.DLL_GetPointedADAndTemperature(0, _adArray, _tempArray, FileEmiss, _fileVideo.VideoHeight, _fileVideo.VideoWidth);
                // The first frame is shown at once; play then continues from it on each tick.
                ReadFileFrame(0);
                _playTimer.Start();
            }
            else if (ret != 2)
            {
                MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["VideoAnalysis_OpenFail_Msg"].ToString());
                return;
            }
            // .avi frames come through fileVideo_OnTP9RealDataFrameArrived.
            VideoPath.Text = System.IO.Path.GetFileName(path) + "  " + _fileVideo.DeviceName;
        }

        public void onKeyDown(Key key)
        {
            // Return is the only key handled; it applies the isotherm thresholds typed into the
            // boxes.
            if (key == Key.Return)
            {
                ApplyIsotherm();
            }
        }

        /// <summary>
        /// 取消手动温度范围，恢复自动映射
        /// </summary>
        public void OnCancelMaxMinMapping()
        {
            // Both the file mapping and the live camera go back to automatic ranges; live frames
            // follow by themselves, and RedrawFrame re-maps a held file frame.
            _autoMapping = true;
            _realTimeVideo.AutoMapping = true;
            horiPalette1.Reset(false);
            RedrawFrame();
        }

        /// <summary>
        /// Removes the selected analyser from the controls, the trace window and both lists at the
        /// same index, so the stores stay aligned; nothing happens when none is selected.
        /// </summary>
        public void deleteCurrentAnalyser()
        {
            int index = _CurrSelectedAnalyserIndex;
            if (index >= 0)
            {
                measureControl1.RemoveCurrentAnalyser();
                remarkControl1.RemoveStaticLabel(index);
                remarkControl1.RemoveMark(index);
                if (_traceWindow != null)
                {
                    _traceWindow.removeLineSeries(SeriesName(analyserList[index]));
                }
                // Rows are removed after the trace series, since SeriesName needs the row's
                // description.
                analyserList.RemoveAt(index);
                _analyserPixels.RemoveAt(index);
                _CurrSelectedAnalyserIndex = -1;
            }
        }
        #endregion

        #region 菜单
        /// <summary>
        /// Dispatches on the clicked button's Name; a button with any other name does nothing.
        /// </summary>
        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            string name = ((Button)sender).Name;
            if (name == "Menu_Open")
            {
                System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
                fd.Filter = Application.Current.Resources.MergedDictionaries[2]["VideoAnalysis_Open_Filter"].ToString();
                // Only an OK in the dialog opens the chosen file.
                if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    OpenVideoFileAction(fd.FileName);
                }
            }
            else if (name == "Menu_Play")
            {
                PlayPause();
            }
            else if (name == "Menu_Close")
            {
                CloseVideo();
            }
            else if (name == "Menu_Camera")
            {
                OpenCamera();
            }
            else if (name == "Menu_Snapshot")
            {
                Snapshot();
            }
            else if (name == "Menu_Spot")
            {
                AddAnalyser(AnalyserType.Spot);
            }
            else if (name == "Menu_Line")
            {
                AddAnalyser(AnalyserType.Line);
            }
            else if (name == "Menu_Rect")
            {
                AddAnalyser(AnalyserType.Rect);
            }
            else if (name == "Menu_Circle")
            {
                AddAnalyser(AnalyserType.Circle);
            }
            else if (name == "Menu_Polygon")
            {
                AddAnalyser(AnalyserType.Polygon);
            }
            else if (name == "Menu_Delta")
            {
                AddAnalyser(AnalyserType.DeltaTwo);
            }
            else if (name == "Menu_Trace")
            {
                OpenTraceWindow();
            }
        }

        /// <summary>
        /// Resets everything tied to the current video; the analysers stay and are measured again
        /// on the next video's frames.
        /// </summary>
        private void CloseVideo()
        {
            // The timer stops first so no tick reads from a file being closed.
            _playTimer.Stop();
            // Covers both file kinds, 1 and 2.
            if (_fileVideo.FileOpen > 0)
            {
                _fileVideo.DLL_CloseRecordVideo();
                // DLL_CloseRecordVideo leaves FileOpen as it was.
                _fileVideo.FileOpen = -1;
            }
            // Called whether or not a camera is open.
            _realTimeVideo.CloseDevice();
            // A camera still opening gets no answer once closed, so the pause it began ends here,
            // without the failure message.
            CameraOpened(true);
            // With no frame held, MeasureFrame, AddAnalyser, RedrawFrame and the mouse reading all
            // do nothing until a new frame arrives.
            _frameTemps = null;
            _bitmap = null;
            VideoImage.Source = null;
            _frameIndex = 0;
            progressControl1.CurrValue = 0;
            remarkControl1.ClearAllMarks();
            remarkControl1.ClearAllSpecialMarks();
            remarkControl1.SetMoveableLabelVisible(false);
            horiPalette1.Dispose();
            // A new video starts with the automatic range.
            _autoMapping = true;
            _realTimeVideo.AutoMapping = true;
            VideoPath.Text = "";
            // The environment boxes show empty text until the next frame supplies values.
            _environmentKnown = false;
            ShowEnvironment();
        }
        #endregion

        #region 文件视频
        /// <summary>
        /// A file read frame by frame toggles the timer; a file played by the library is paused
        /// there; a live camera is left alone.
        /// </summary>
        private void PlayPause()
        {
            if (_fileVideo.FileOpen == 1)
            {
                if (_playTimer.IsEnabled)
                {
                    _playTimer.Stop();
                }
                else
                {
                    // At the end, play starts again from the first frame.
                    if (_frameIndex >= _fileVideo.videoParam.totalFrames - 1)
                    {
                        ReadFileFrame(0);
                    }
                    _playTimer.Start();
                }
            }
            else if (_fileVideo.FileOpen == 2)
            {
                _fileVideo.PauseVideo();
            }
        }

        private void _playTimer_Tick(object sender, EventArgs e)
        {
            // The end check comes first, so with 100 frames the tick after frame 99 stops without
            // trying to read frame 100; a failed read stops play too.
            if (_frameIndex + 1 >= _fileVideo.videoParam.totalFrames || !ReadFileFrame(_frameIndex + 1))
            {
                _playTimer.Stop();
            }
        }

        /// <summary>
        /// The file's own emissivity (x100) once a frame header has been read; 100 before.
        /// </summary>
        private int FileEmiss
        {
            // A header emissivity of 95 is passed on as 95; 0 or below becomes 100.
            get { return _fileVideo.frameParam.emiss > 0 ? _fileVideo.frameParam.emiss : 100; }
        }

        /// <summary>
        /// Reads one frame into _adArray and _tempArray; on failure nothing changes and false tells
        /// the tick to stop.
        /// </summary>
        private bool ReadFileFrame(int index)
        {
            int width = _fileVideo.VideoWidth;
            int height = _fileVideo.VideoHeight;
            if (!_fileVideo.DLL_GetPointedADAndTemperature(index, _adArray, _tempArray, FileEmiss, height, width))
            {
                return false;
            }
            _frameIndex = index;
            progressControl1.CurrValue = index;
            // Header values are scaled here: emissivity 95 becomes 0.95 and humidity 650 becomes
            // 65, shown as 65%.
            FileVideo.FRAMEPARAMETER param = _fileVideo.frameParam;
            SetEnvironment(param.ambient, param.emiss / 100f, param.distance, param.humidity / 10f);
            MapFileFrame(_tempArray, width, height);
            // _frameTemps then refers to _tempArray itself, so the next read replaces the held
            // frame in place.
            FrameArrived(_tempArray, width, height);
            return true;
        }

        private void fileVideo_OnTP9RealDataFrameArrived(object sender, EventArgs e)
        {
            // Frames arriving while one is already queued are dropped, so a slow UI thread does
            // not fall behind the video.
            if (_frameQueued[3])
            {
                return;
            }
            _frameQueued[3] = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The flag clears before drawing, so a frame arriving during the draw is queued
                // again.
                _frameQueued[3] = false;
                // The file may have been closed between queuing and running, so its frame is only
                // used while it is still open.
                if (_fileVideo.FileOpen == 2)
                {
                    _frameIndex = _fileVideo.currFrame;
                    progressControl1.MaxValue = Math.Max(_fileVideo.totalFrame, 1);
                    progressControl1.CurrValue = _fileVideo.currFrame;
                    SetEnvironment(_fileVideo.Ambient, _fileVideo.Emiss, _fileVideo.Distance, _fileVideo.Humidity);
                    MapFileFrame(_fileVideo.TempArray, _fileVideo.VideoWidth, _fileVideo.VideoHeight);
                    FrameArrived(_fileVideo.TempArray, _fileVideo.VideoWidth, _fileVideo.VideoHeight);
                }
            }));
        }

        /// <summary>
        /// Maps the temperatures to grey through FileVideo, automatically or over the range set on
        /// the palette, and shows them.
        /// </summary>
        private void MapFileFrame(float[] temps, int width, int height)
        {
            // Reuses the grey buffer across frames of one size.
            if (_grayArray == null || _grayArray.Length != temps.Length)
            {
                _grayArray = new byte[temps.Length];
            }
            float tmin = _tMin;
            float tmax = _tMax;
            // The last argument is 1 for automatic mapping and 0 for the manual range; on success
            // tmin and tmax hold the mapped range shown on the vertical scale, and on failure the
            // shown picture stays as it was.
            if (_fileVideo.DLL_TemperatureMapping(temps, _grayArray, temps.Length, ref tmin, ref tmax, _autoMapping ? 1 : 0))
            {
                verticalPalette1.SetTemperature(tmax, tmin);
                ShowGrayFrame(_grayArray, temps, width, height);
            }
        }

        private void progressControl1_OnValueChanged(object sender, EventArgs e)
        {
            // Only files read frame by frame seek here; the library-played kind and cameras ignore
            // the bar.
            if (_fileVideo.FileOpen == 1)
            {
                ReadFileFrame(progressControl1.CurrValue);
            }
        }

        private void progressControl1_OnArrowDown(object sender, EventArgs e)
        {
            // Play pauses while the arrow is held, so ticks do not move the frame under the drag.
            _wasPlaying = _playTimer.IsEnabled;
            _playTimer.Stop();
        }

        private void progressControl1_OnArrowUp(object sender, EventArgs e)
        {
            if (_fileVideo.FileOpen == 1)
            {
                // The frame chosen by the drag is read before play resumes from it.
                ReadFileFrame(progressControl1.CurrValue);
                if (_wasPlaying)
                {
                    _playTimer.Start();
                }
            }
        }
        #endregion

        #region 实时视频
        private void DeviceComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a Wi-Fi camera takes an address.
            IPTxt.IsEnabled = _realTimeVideo.isWifiDevice(((VideoDevice)DeviceComb.SelectedItem).DeviceName) > 0;
        }

        /// <summary>
        /// Opens the selected camera on a background thread so the UI keeps running; a result above
        /// 0 is success, below 0 failure, and 0 waits for a state event.
        /// </summary>
        private void OpenCamera()
        {
            // The device is read before CloseVideo and the thread, which uses it later.
            VideoDevice device = (VideoDevice)DeviceComb.SelectedItem;
            if (_cameraOpening)
            {
                return;
            }
            CloseVideo();
            // A disabled or blank address box passes null.
            string ip = IPTxt.IsEnabled && IPTxt.Text.Trim().Length > 0 ? IPTxt.Text.Trim() : null;
            VideoPath.Text = device.ShowMsg;
            _cameraOpening = true;
            if (OnProgramPause != null)
            {
                OnProgramPause(this, null);
            }
            Thread thread = new Thread(() =>
            {
                int ret = _realTimeVideo.OpenDevice(device.DeviceName, ip);
                // C3 answers 0 and reports later through OnLiveVideoStreamStateChanged.
                if (ret != 0)
                {
                    Dispatcher.BeginInvoke(new Action(() => CameraOpened(ret > 0)));
                }
            });
            // A background thread does not keep the process alive if the panel closes while it
            // waits.
            thread.IsBackground = true;
            thread.Start();
        }

        private void realTimeVideo_OnLiveVideoStreamStateChanged(object sender, EventArgs e)
        {
            // The state event comes from the library, so it is moved to the UI thread; success is
            // read from RealTimeVideoOpen.
            Dispatcher.BeginInvoke(new Action(() => CameraOpened(_realTimeVideo.RealTimeVideoOpen > 0)));
        }

        /// <summary>
        /// Acts on the first answer only; C3 may report again, and its frames show once it opens.
        /// </summary>
        private void CameraOpened(bool ok)
        {
            // Later answers find the flag cleared and are ignored; CloseVideo passes true, which
            // ends the pause without a message.
            if (_cameraOpening)
            {
                _cameraOpening = false;
                if (OnProgramResume != null)
                {
                    OnProgramResume(this, null);
                }
                if (!ok)
                {
                    VideoPath.Text = "";
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["VideoAnalysis_CameraFail_Msg"].ToString());
                }
            }
        }

        private void realTimeVideo_OnRealDataFrameArrived(RealTimeVideoDLL.DataCallBackEnum callbackType)
        {
            // The callback type's value picks its own flag, so callbacks of different kinds do not
            // drop each other.
            int kind = (int)callbackType;
            if (_frameQueued[kind])
            {
                return;
            }
            _frameQueued[kind] = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _frameQueued[kind] = false;
                ShowLiveFrame(callbackType);
            }));
        }

        /// <summary>
        /// C3 sends RGB frames (Video) and temperatures (Measure) apart; B1 and TP9 send both at
        /// once. A frame of one byte per pixel is grey and shown through the palette.
        /// </summary>
        private void ShowLiveFrame(RealTimeVideoDLL.DataCallBackEnum callbackType)
        {
            // Size and data are read when the queued action runs, not when the callback came, so a
            // frame closed meanwhile is skipped by the next check.
            int width = _realTimeVideo.VideoWidth;
            int height = _realTimeVideo.VideoHeight;
            if (_realTimeVideo.RealTimeVideoOpen <= 0 || width <= 0 || height <= 0)
            {
                return;
            }
            // Temperatures are only used while the camera can measure; otherwise grey frames show
            // without isotherm or analysers.
            float[] temps = _realTimeVideo.CanMeasure ? _realTimeVideo.TempArray : null;
            byte[] data = _realTimeVideo.showArray;
            if (callbackType != RealTimeVideoDLL.DataCallBackEnum.Measure && data != null)
            {
                // The length decides the format: for 320 by 240, at least 230400 bytes is RGB, at
                // least 76800 is grey, anything shorter is not shown.
                if (data.Length >= width * height * 3)
                {
                    ShowFrame(data, null, width, height);
                }
                else if (data.Length >= width * height)
                {
                    // A grey frame is already mapped by the library, so the scale shows the
                    // library's range.
                    verticalPalette1.SetTemperature(_realTimeVideo.tMax, _realTimeVideo.tMin);
                    ShowGrayFrame(data, temps, width, height);
                }
            }
            if (callbackType != RealTimeVideoDLL.DataCallBackEnum.Video && temps != null)
            {
                // Counts only temperature frames, giving the trace one X step per measured frame.
                _frameIndex++;
                // The camera colours an RGB frame itself; the scale shows the frame's range.
                if (data != null && data.Length >= width * height * 3)
                {
                    // Max and Min scan the whole temperature array on each frame.
                    verticalPalette1.SetTemperature(temps.Max(), temps.Min());
                }
                SetEnvironment(_realTimeVideo.Ambient, _realTimeVideo.Emiss, _realTimeVideo.Distance, _realTimeVideo.Humidity);
                FrameArrived(temps, width, height);
            }
        }

        private void Snapshot()
        {
            // Snapshots are only taken from an open live stream; the file name is the local time
            // to the second, in App._ImageRootDir.
            if (_realTimeVideo.RealTimeVideoOpen > 0)
            {
                string file = System.IO.Path.Combine(App._ImageRootDir, DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                string msg = _realTimeVideo.DLLSaveImage(file) ? "VideoAnalysis_SnapshotSaved_Msg" : "VideoAnalysis_SnapshotFail_Msg";
                MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2][msg].ToString());
            }
        }

        /// <summary>
        /// A C3 snapshot saves the screen's analysers: readings in °C, measured with the frame's
        /// environment, and vertices in frame pixels.
        /// </summary>
        private void realTimeVideo_OnGettingCurrentAnalysers(ref RealTimeVideoC3DLL.Analyser[] analysers)
        {
            // The array is rebuilt on each request, one entry per grid row, with row i's vertices
            // from _analyserPixels[i].
            analysers = new RealTimeVideoC3DLL.Analyser[analyserList.Count];
            for (int i = 0; i < analysers.Length; i++)
            {
                AnalyserStruct analyser = analyserList[i];
                analysers[i].name = analyser.description;
                analysers[i].analyser_type = analyser.dwFormat;
                analysers[i].emiss = _emiss;
                // Tenths of a metre become metres: 25 becomes 2.5.
                analysers[i].distance = _distance / 10;
                // The fraction is dropped: 65.5 becomes 65.
                analysers[i].humidity = (int)_humidity;
                analysers[i].tmax = analyser.MaxT;
                analysers[i].tmin = analyser.MinT;
                // A delta's AvgT is a difference in the display unit.
                analysers[i].tavg = analyser.dwFormat == (ushort)AnalyserType.DeltaTwo ? analyser.MaxT - analyser.MinT : analyser.AvgT;
                analysers[i].points = new RealTimeVideoC3DLL.Point[_analyserPixels[i].Count];
                for (int j = 0; j < analysers[i].points.Length; j++)
                {
                    // Vertices are already whole pixels from ToPixels; the cast only changes the
                    // type.
                    analysers[i].points[j].x = (int)_analyserPixels[i][j].X;
                    analysers[i].points[j].y = (int)_analyserPixels[i][j].Y;
                }
            }
        }
        #endregion

        #region 帧显示与调色板
        private void ShowFrame(byte[] data, BitmapPalette palette, int width, int height)
        {
            // A null palette means an RGB frame of 3 bytes per pixel; otherwise 1 palette index
            // per pixel.
            PixelFormat format = palette == null ? PixelFormats.Rgb24 : PixelFormats.Indexed8;
            // A new bitmap is made only when size or format changes or _bitmap was set to null;
            // otherwise pixels are written into the shown one.
            if (_bitmap == null || _bitmap.PixelWidth != width || _bitmap.PixelHeight != height || _bitmap.Format != format)
            {
                _bitmap = new WriteableBitmap(width, height, 96, 96, format, palette);
                VideoImage.Source = _bitmap;
            }
            // The stride is the row length in bytes: a 320-wide frame gives 960 for Rgb24 and 320
            // for Indexed8.
            _bitmap.WritePixels(new Int32Rect(0, 0, width, height), data, width * format.BitsPerPixel / 8, 0);
        }

        /// <summary>
        /// A bitmap keeps the palette it was made with, so with an isotherm on each frame gets a new
        /// one.
        /// </summary>
        private void ShowGrayFrame(byte[] gray, float[] temps, int width, int height)
        {
            // The plain palette of the current index; an isotherm adds bands on top of it.
            BitmapPalette palette = PaletteManager.GetPalette(_paletteIndex, PaletteManager.PaletteType.Normal);
            if (IsothermComb.SelectedIndex > 0 && temps != null)
            {
                palette = IsothermPalette(palette, temps, gray);
                _bitmap = null;
            }
            ShowFrame(gray, palette, width, height);
        }

        /// <summary>
        /// Shows the current file frame again, after the palette, the range or the isotherm
        /// changed; live frames follow on their own.
        /// </summary>
        private void RedrawFrame()
        {
            // Only file frames are re-mapped; _frameTemps holds the last one, from _tempArray or
            // FileVideo's TempArray.
            if (_fileVideo.FileOpen > 0 && _frameTemps != null)
            {
                MapFileFrame(_frameTemps, _frameWidth, _frameHeight);
            }
        }

        private void LoadPalette()
        {
            // A ramp of the 256 palette indices, drawn one pixel each.
            byte[] data = new byte[256];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)i;
            }
            // Swatch i is drawn with palette i, so a swatch's child index is its palette index.
            for (int i = 0; i < Palettes.Children.Count; i++)
            {
                WriteableBitmap bitmap = new WriteableBitmap(256, 1, 96, 96, PixelFormats.Indexed8, PaletteManager.GetPalette(i, PaletteManager.PaletteType.Normal));
                bitmap.WritePixels(new Int32Rect(0, 0, 256, 1), data, 256, 0);
                ((Rectangle)Palettes.Children[i]).Fill = new ImageBrush(bitmap);
            }
        }

        private void SetPalette(int index)
        {
            // Both palette controls take the new colours, and the shown frame is rebuilt with
            // them.
            _paletteIndex = index;
            BitmapPalette palette = PaletteManager.GetPalette(index, PaletteManager.PaletteType.Normal);
            horiPalette1.SetPalette(palette, PaletteManager.GetStartColor(index, PaletteManager.PaletteType.Normal), PaletteManager.GetEndColor(index, PaletteManager.PaletteType.Normal));
            verticalPalette1.SetPalette(palette);
            // An Indexed8 bitmap keeps the palette it was built with, so the next frame needs a
            // new one.
            _bitmap = null;
            RedrawFrame();
        }

        private void Palette_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked swatch's child index is the palette index, as LoadPalette drew them.
            SetPalette(Palettes.Children.IndexOf((Rectangle)sender));
        }

        /// <summary>
        /// Dragging the palette's arrows sets a manual range for files and cameras alike.
        /// </summary>
        private void horiPalette1_OnCurrTChanged(object sender, EventArgs e)
        {
            // The same range drives both the file mapping and the live camera, so switching source
            // keeps it.
            _autoMapping = false;
            _tMin = horiPalette1.currMinT;
            _tMax = horiPalette1.currMaxT;
            _realTimeVideo.AutoMapping = false;
            _realTimeVideo.tMin = _tMin;
            _realTimeVideo.tMax = _tMax;
            RedrawFrame();
        }

        private void AutoMapping_Click(object sender, RoutedEventArgs e)
        {
            // The button does the same as cancelling the manual range from the main window.
            OnCancelMaxMinMapping();
        }
        #endregion

        #region 等温线
        private void IsothermComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised while the XAML loads, before the boxes exist.
            if (isothermMaxT_Tb != null)
            {
                // Mode 1 needs only the upper threshold, 2 only the lower, 3 and 4 both, and 0
                // neither.
                int type = IsothermComb.SelectedIndex;
                isothermMaxT_Tb.IsEnabled = type == 1 || type == 3 || type == 4;
                isothermMinT_Tb.IsEnabled = type == 2 || type == 3 || type == 4;
                // Empty boxes start at two thirds and one third of the shown range, as on the
                // image screen.
                double span = verticalPalette1.currMaxT - verticalPalette1.currMinT;
                if (isothermMaxT_Tb.IsEnabled && string.IsNullOrEmpty(isothermMaxT_Tb.Text))
                {
                    isothermMaxT_Tb.Text = UnitTransfer.TempTransferF(verticalPalette1.currMinT + span * 2 / 3, _currTempUnit).ToString("F2");
                }
                if (isothermMinT_Tb.IsEnabled && string.IsNullOrEmpty(isothermMinT_Tb.Text))
                {
                    isothermMinT_Tb.Text = UnitTransfer.TempTransferF(verticalPalette1.currMinT + span / 3, _currTempUnit).ToString("F2");
                }
                // The isotherm is applied on every mode change, including a switch back to 0,
                // which removes it.
                ApplyIsotherm();
            }
        }

        /// <summary>
        /// Reads the thresholds, shown in the current unit, into °C; a box that does not parse
        /// turns red and its band is left out.
        /// </summary>
        private void ApplyIsotherm()
        {
            // Both thresholds are re-read each time, so a box just disabled turns into NaN.
            _isoMaxT = ReadIsothermT(isothermMaxT_Tb);
            _isoMinT = ReadIsothermT(isothermMinT_Tb);
            // The next frame is drawn on a new bitmap with the new isotherm palette.
            _bitmap = null;
            RedrawFrame();
        }

        private float ReadIsothermT(TextBox box)
        {
            // A disabled box stays black and gives NaN; an enabled box turns red and gives NaN
            // only when its text does not parse.
            float t;
            bool ok = float.TryParse(box.Text, out t);
            box.Foreground = new SolidColorBrush(box.IsEnabled && !ok ? Colors.Red : Colors.Black);
            return box.IsEnabled && ok ? UnitTransfer.TempTransferToC(t, _currTempUnit) : float.NaN;
        }

        /// <summary>
        /// Turns the thresholds into grey bands of this frame, as the image screen does for a
        /// picture: 1 above maxT, 2 below minT, 3 between them, 4 above maxT and below minT (in the
        /// other colour).
        /// </summary>
        private BitmapPalette IsothermPalette(BitmapPalette palette, float[] temps, byte[] gray)
        {
            // Each band is found in grey levels, since the palette colours greys, not
            // temperatures.
            int type = IsothermComb.SelectedIndex;
            byte minGray;
            byte maxGray;
            _isotherm.reset();
            // The highest grey of pixels up to maxT starts the band: if those pixels reach grey
            // 180, greys 180 to 255 turn red.
            if ((type == 1 || type == 4) && GrayRange(temps, gray, float.MinValue, _isoMaxT, out minGray, out maxGray))
            {
                _isotherm.addIsotherm(maxGray, 255, Colors.Red);
            }
            // The lowest grey of pixels from minT up ends the band from 0; mode 4 colours it blue
            // to tell it from the upper band.
            if ((type == 2 || type == 4) && GrayRange(temps, gray, _isoMinT, float.MaxValue, out minGray, out maxGray))
            {
                _isotherm.addIsotherm(0, minGray, type == 4 ? Colors.Blue : Colors.Red);
            }
            // Mode 3 colours the grey span of the pixels between the two thresholds.
            if (type == 3 && GrayRange(temps, gray, _isoMinT, _isoMaxT, out minGray, out maxGray))
            {
                _isotherm.addIsotherm(minGray, maxGray, Colors.Red);
            }
            return _isotherm.generatePalette(palette);
        }

        /// <summary>
        /// The lowest and highest grey of the pixels whose temperature lies in [lowT, highT];
        /// false when there is none (a NaN threshold matches nothing).
        /// </summary>
        private static bool GrayRange(float[] temps, byte[] gray, float lowT, float highT, out byte minGray, out byte maxGray)
        {
            minGray = 255;
            maxGray = 0;
            bool found = false;
            // Only the pixels present in both arrays are compared.
            int length = Math.Min(temps.Length, gray.Length);
            for (int i = 0; i < length; i++)
            {
                // Both bounds are inclusive; any comparison with NaN is false, so a NaN threshold
                // matches nothing.
                if (temps[i] >= lowT && temps[i] <= highT)
                {
                    minGray = Math.Min(minGray, gray[i]);
                    maxGray = Math.Max(maxGray, gray[i]);
                    found = true;
                }
            }
            return found;
        }
        #endregion

        #region 测温分析器
        private void AddAnalyser(AnalyserType type)
        {
            // Analysers are placed in frame pixels, which need a frame's size.
            if (_frameTemps == null)
            {
                return;
            }
            // New analysers start at the centre of the measuring area.
            int x = (int)(measureControl1.ActualWidth / 2);
            int y = (int)(measureControl1.ActualHeight / 2);
            AnalyserFormat newAnalyser = new AnalyserFormat();
            newAnalyser.type = type;
            newAnalyser.remark_direction = 1;
            string prefix;
            if (type == AnalyserType.Spot)
            {
                prefix = "S";
                newAnalyser.points = new List<Point>() { new Point(x, y) };
            }
            else if (type == AnalyserType.Line || type == AnalyserType.DeltaTwo)
            {
                prefix = type == AnalyserType.Line ? "L" : "D";
                // Lines and deltas start as a vertical 60-point segment with remark direction 0.
                newAnalyser.points = new List<Point>() { new Point(x, y - 30), new Point(x, y + 30) };
                newAnalyser.remark_direction = 0;
            }
            else if (type == AnalyserType.Polygon)
            {
                prefix = "P";
                newAnalyser.points = new List<Point>() { new Point(x - 20, y + 10), new Point(x + 20, y + 10), new Point(x, y - 20) };
            }
            else
            {
                prefix = type == AnalyserType.Rect ? "R" : "C";
                // Rectangles and circles start inside a 40 by 40 box around the centre.
                newAnalyser.points = new List<Point>() { new Point(x - 20, y - 20), new Point(x + 20, y + 20) };
            }
            // The name is the type's letter and the first number no analyser uses yet.
            int number = 1;
            // With S1 and S3 in use, a new spot gets S2.
            while (FindAnalyser(prefix + number) >= 0)
            {
                number++;
            }
            newAnalyser.description = prefix + number;

            // Set before the analyser is added, so the load event it raises selects it.
            _AddAnalyser = true;
            measureControl1.AddAnalyser(newAnalyser);
            remarkControl1.AddStaticLabels(new List<AnalyserFormat>() { newAnalyser });
            // The new shape's index is analyserList.Count because its row is added only below;
            // adding the row first would read the wrong vertex.
            _analyserPixels.Add(ToPixels(measureControl1.GetAnalyserVertex(analyserList.Count)));

            AnalyserStruct analyser = new AnalyserStruct();
            analyser.dwFormat = (ushort)(int)type;
            analyser.description = newAnalyser.description;
            analyser.RemarkDirection = newAnalyser.remark_direction;
            analyser.TempUnit = _currTempUnit;
            analyserList.Add(analyser);
            // Series are added only for an open trace window and only for curves switched on; a
            // window opened later adds them through ShowTChanged.
            if (_traceWindow != null)
            {
                foreach (AnalysersTraceWindow.LineSeriesType traceType in TraceTypes)
                {
                    if (IsTraceOn(traceType))
                    {
                        _traceWindow.addLineSeries(SeriesName(analyser) + traceType, traceType);
                    }
                }
            }
            // Measured at once so the new row shows values before the next frame.
            MeasureFrame();
        }

        /// <summary>
        /// Returns the first row with this exact description, or -1.
        /// </summary>
        private int FindAnalyser(string description)
        {
            for (int i = 0; i < analyserList.Count; i++)
            {
                if (analyserList[i].description == description)
                {
                    return i;
                }
            }
            return -1;
        }

        private List<Point> ToPixels(List<Point> vertex)
        {
            // Screen points are scaled back to frame pixels and rounded: a 320-wide frame shown
            // 640 wide turns point (200, 100) into pixel (100, 50).
            double scaleX = measureControl1.ActualWidth / _frameWidth;
            double scaleY = measureControl1.ActualHeight / _frameHeight;
            List<Point> pixels = new List<Point>();
            foreach (Point p in vertex)
            {
                pixels.Add(new Point(Math.Round(p.X / scaleX), Math.Round(p.Y / scaleY)));
            }
            return pixels;
        }

        private void ClearAnalysers()
        {
            // All three stores are cleared together so no index points into an emptied one.
            measureControl1.ClearAllAnalysers();
            remarkControl1.ClearAllStaticLabel();
            analyserList.Clear();
            _analyserPixels.Clear();
            _CurrSelectedAnalyserIndex = -1;
        }

        private void measureControl1_OnAnalyserSelectionChanged(object sender, EventArgs e)
        {
            // The grid row follows the shape selected on the image.
            _CurrSelectedAnalyserIndex = measureControl1.GetSelectedAnalyserIndex();
            AnalysersDataGrid.SelectedIndex = _CurrSelectedAnalyserIndex;
        }

        private void measureControl1_OnAnalyserLoaded(object sender, int index)
        {
            // A new analyser is the last one and is selected once loaded.
            if (_AddAnalyser)
            {
                // The new analyser is the last, at count minus 1.
                measureControl1.SetAnalyserState((short)(measureControl1.GetAnalysersCount() - 1), true, true);
                _AddAnalyser = false;
            }
        }

        private void measureControl1_OnAnalyserPositionChanged(object sender, int index)
        {
            // The range check skips a shape with no stored pixels yet, as during AddAnalyser
            // before its pixels are added.
            if (index >= 0 && index < _analyserPixels.Count)
            {
                List<Point> vertex = measureControl1.GetAnalyserVertex(index);
                _analyserPixels[index] = ToPixels(vertex);
                // The label follows the moved shape, and the new pixels are measured at once.
                remarkControl1.SetStaticLabelPos(index, vertex);
                MeasureFrame();
            }
        }

        private void measureControl1_MouseMove(object sender, MouseEventArgs e)
        {
            // No reading while an analyser is being dragged or sized.
            if (_frameTemps != null && !measureControl1.IsInnerOperationOn)
            {
                Point p = e.GetPosition(measureControl1);
                // Screen to pixel: x 200 on a 640-wide area over a 320-wide frame reads pixel 100.
                int x = (int)Math.Round(p.X * _frameWidth / measureControl1.ActualWidth);
                int y = (int)Math.Round(p.Y * _frameHeight / measureControl1.ActualHeight);
                // An open camera is read live; otherwise the file is read with its own emissivity.
                float t = _realTimeVideo.RealTimeVideoOpen > 0 ? _realTimeVideo.GetTemperature(x, y) : _fileVideo.DLL_GetSinglePointTemperature(x, y, FileEmiss);
                // float.MinValue: no frame to read from.
                if (t != float.MinValue)
                {
                    remarkControl1.SetMoveableLabel(p.X, p.Y, UnitTransfer.TempTransferS(t, _currTempUnit));
                }
            }
        }

        private void measureControl1_MouseLeave(object sender, MouseEventArgs e)
        {
            remarkControl1.SetMoveableLabelVisible(false);
        }

        /// <summary>
        /// A new frame's temperatures: the analysers are measured, the trace gets its points and
        /// the palette histogram is redrawn once a second.
        /// </summary>
        private void FrameArrived(float[] temps, int width, int height)
        {
            _frameTemps = temps;
            // The frame size is only changed here, so every scale uses the size of the held frame.
            if (width != _frameWidth || height != _frameHeight)
            {
                _frameWidth = width;
                _frameHeight = height;
                // The analysers keep their place on screen; their pixels become the new frame's.
                for (int i = 0; i < _analyserPixels.Count; i++)
                {
                    // The shapes' screen points are kept and turned into pixels of the new frame
                    // size.
                    _analyserPixels[i] = ToPixels(measureControl1.GetAnalyserVertex(i));
                }
            }
            MeasureFrame();
            AddTracePoints();
            if (_histogramCounter.Count == 1)
            {
                horiPalette1.LoadData(temps);
                // New data puts the arrows on the full range; a manual range stays where it was.
                if (!_autoMapping)
                {
                    // The arrows are put back on the manual range after the new data moves them.
                    horiPalette1.UpdateArrowPos(true, _tMax, _tMin);
                }
            }
        }

        /// <summary>
        /// Measures every analyser on the last frame and marks the highs and lows as chosen in the
        /// settings, as the image screen does for a picture.
        /// </summary>
        private void MeasureFrame()
        {
            // No frame held means nothing to measure or mark.
            if (_frameTemps == null)
            {
                return;
            }
            double scaleX = measureControl1.ActualWidth / _frameWidth;
            double scaleY = measureControl1.ActualHeight / _frameHeight;
            int maxIndex = 0;
            int minIndex = 0;
            // One pass finds the hottest and coldest pixels; on ties the first index is kept.
            for (int i = 1; i < _frameWidth * _frameHeight; i++)
            {
                if (_frameTemps[i] > _frameTemps[maxIndex])
                {
                    maxIndex = i;
                }
                if (_frameTemps[i] < _frameTemps[minIndex])
                {
                    minIndex = i;
                }
            }
            // 0 marks the frame's max and min, 1 the max only, 2 the min only.
            remarkControl1.ClearAllSpecialMarks();
            if (_currImageRemarkShowType == 0 || _currImageRemarkShowType == 1)
            {
                // A pixel index becomes column and row: in a 320-wide frame index 650 is (10, 2),
                // then scaled to the screen.
                remarkControl1.AddSpecialMark(maxIndex % _frameWidth * scaleX, maxIndex / _frameWidth * scaleY, Colors.Red, 0);
            }
            if (_currImageRemarkShowType == 0 || _currImageRemarkShowType == 2)
            {
                // The last argument is 1 when the min mark is shown with the max and 0 when it is
                // shown alone.
                remarkControl1.AddSpecialMark(minIndex % _frameWidth * scaleX, minIndex / _frameWidth * scaleY, Colors.Blue, _currImageRemarkShowType == 0 ? 1 : 0);
            }
            // Analyser marks are cleared once here, since MeasureAnalyserT only adds them.
            remarkControl1.ClearAllMarks();
            for (int i = 0; i < analyserList.Count; i++)
            {
                MeasureAnalyserT(i, scaleX, scaleY);
            }
        }

        private void MeasureAnalyserT(int index, double scaleX, double scaleY)
        {
            // The region comes as screen points and is turned into frame pixels below.
            Point[] region = measureControl1.GetAnalyserRegion(index, true);
            float maxT = float.MinValue;
            float minT = float.MaxValue;
            double sumT = 0;
            int count = 0;
            int lastPixel = -1;
            Point maxP = new Point();
            Point minP = new Point();
            for (int i = 0; i < region.Length; i++)
            {
                int x = (int)Math.Round(region[i].X / scaleX);
                int y = (int)Math.Round(region[i].Y / scaleY);
                // Row-major index: pixel (10, 2) in a 320-wide frame is 650.
                int pixel = y * _frameWidth + x;
                // Neighbouring points on one pixel count once.
                if (x < 0 || y < 0 || x >= _frameWidth || y >= _frameHeight || pixel == lastPixel)
                {
                    continue;
                }
                // Only neighbouring points are compared, so a pixel reached again later counts
                // again.
                lastPixel = pixel;
                float t = _frameTemps[pixel];
                if (t > maxT)
                {
                    maxT = t;
                    maxP = region[i];
                }
                if (t < minT)
                {
                    minT = t;
                    minP = region[i];
                }
                sumT += t;
                count++;
            }
            // A region entirely outside the frame keeps its previous readings and gets no marks.
            if (count == 0)
            {
                return;
            }
            AnalyserStruct analyser = analyserList[index];
            analyser.MaxT = maxT;
            analyser.MinT = minT;
            // For a delta analyser AvgT keeps max minus min.
            analyser.AvgT = (float)(sumT / count);
            // Spots and deltas get no marks, nor any analyser in mode 3; 0 marks max and min, 1 the
            // max, 2 the min.
            if (_currAnalysersRemarkShowType != 3 && analyser.dwFormat != (ushort)AnalyserType.Spot && analyser.dwFormat != (ushort)AnalyserType.DeltaTwo)
            {
                if (_currAnalysersRemarkShowType == 0 || _currAnalysersRemarkShowType == 1)
                {
                    // Marks are placed at the screen points where the max and min were found.
                    remarkControl1.AddMark(maxP.X, maxP.Y, Colors.Red, index);
                }
                if (_currAnalysersRemarkShowType == 0 || _currAnalysersRemarkShowType == 2)
                {
                    remarkControl1.AddMark(minP.X, minP.Y, Colors.Blue, index);
                }
            }
        }
        #endregion

        #region 温度曲线
        private void OpenTraceWindow()
        {
            // Only one trace window exists; a second request brings it forward.
            if (_traceWindow != null)
            {
                _traceWindow.Activate();
                return;
            }
            _traceWindow = new AnalysersTraceWindow();
            // Owned by this panel's window, so it stays above it.
            _traceWindow.Owner = Window.GetWindow(this);
            _traceWindow.Title = Application.Current.Resources.MergedDictionaries[2]["VideoAnalysis_Trace_Txt"].ToString();
            _traceWindow.setBackgroundImage(((DeviceNameStruct)DataContext).res_background);
            // Loading the window checks its boxes, which adds the series through ShowTChanged.
            _traceWindow.ShowTChanged += new AnalysersTraceWindow.ShowTChangedHandler(traceWindow_ShowTChanged);
            _traceWindow.Closed += new EventHandler(traceWindow_Closed);
            _traceWindow.Show();
        }

        private void traceWindow_Closed(object sender, EventArgs e)
        {
            _traceWindow = null;
        }

        /// <summary>
        /// Switching a curve on or off adds or removes that curve for every analyser.
        /// </summary>
        private void traceWindow_ShowTChanged(AnalysersTraceWindow.LineSeriesType type, bool on)
        {
            for (int i = 0; i < analyserList.Count; i++)
            {
                if (on)
                {
                    // Series titles are the analyser name, a space and the curve type.
                    _traceWindow.addLineSeries(SeriesName(analyserList[i]) + type, type);
                }
                else
                {
                    _traceWindow.removeLineSeries(SeriesName(analyserList[i]), type);
                }
            }
        }

        /// <summary>
        /// The trace window finds series by the start of their title; the space keeps "S1" from
        /// matching "S10".
        /// </summary>
        private static string SeriesName(AnalyserStruct analyser)
        {
            return analyser.description + " ";
        }

        /// <summary>
        /// Reads the trace window's shared switches; any type other than Max and Min reads the
        /// average switch.
        /// </summary>
        private static bool IsTraceOn(AnalysersTraceWindow.LineSeriesType type)
        {
            if (type == AnalysersTraceWindow.LineSeriesType.Max)
            {
                return AnalysersTraceWindow.showMaxT;
            }
            else if (type == AnalysersTraceWindow.LineSeriesType.Min)
            {
                return AnalysersTraceWindow.showMinT;
            }
            return AnalysersTraceWindow.showAvgT;
        }

        /// <summary>
        /// One batch per frame: each analyser's switched-on curves get a point at X = _frameIndex,
        /// then the window starts its next round.
        /// </summary>
        private void AddTracePoints()
        {
            if (_traceWindow == null)
            {
                return;
            }
            ObservableCollection<AnalysersTraceWindow.LineSeriesPointStruct> points = new ObservableCollection<AnalysersTraceWindow.LineSeriesPointStruct>();
            for (int i = 0; i < analyserList.Count; i++)
            {
                foreach (AnalysersTraceWindow.LineSeriesType type in TraceTypes)
                {
                    if (IsTraceOn(type))
                    {
                        AnalysersTraceWindow.LineSeriesPointStruct point = new AnalysersTraceWindow.LineSeriesPointStruct();
                        point.name = SeriesName(analyserList[i]);
                        point.type = type;
                        point.point = new LineSeriesDataStruct();
                        point.point.X = _frameIndex;
                        // Y takes the row's maximum, minimum or average to match the curve.
                        point.point.Y = type == AnalysersTraceWindow.LineSeriesType.Max ? analyserList[i].MaxT : type == AnalysersTraceWindow.LineSeriesType.Min ? analyserList[i].MinT : analyserList[i].AvgT;
                        // A delta's AvgT is already a difference in the display unit; unit 0 plots it as it is.
                        point.point.TempUnit = type == AnalysersTraceWindow.LineSeriesType.Avg && analyserList[i].dwFormat == (ushort)AnalyserType.DeltaTwo ? 0 : _currTempUnit;
                        points.Add(point);
                    }
                }
            }
            _traceWindow.addLineSeriesPoint(points);
            _traceWindow.newRound();
        }
        #endregion

        #region 环境参数
        // The distance comes in tenths of a metre from every source, as DistanceTransfer takes it.
        private void SetEnvironment(float ambient, float emiss, float distance, float humidity)
        {
            // Values arrive already scaled: emissivity as a fraction and humidity in percent.
            _environmentKnown = true;
            _ambient = ambient;
            _emiss = emiss;
            _distance = distance;
            _humidity = humidity;
            ShowEnvironment();
        }

        private void ShowEnvironment()
        {
            // Empty text until a frame has supplied values, as after CloseVideo.
            EnvironmentTTxt.Text = _environmentKnown ? UnitTransfer.TempTransferS(_ambient, _currTempUnit) : "";
            // Two decimals: 0.95 shows as "0.95".
            EmissTxt.Text = _environmentKnown ? _emiss.ToString("F2") : "";
            DistanceTxt.Text = _environmentKnown ? UnitTransfer.DistanceTransfer(_distance, _currDistanceUnit) : "";
            // A humidity of 65 shows as "65%".
            HumidityTxt.Text = _environmentKnown ? _humidity + "%" : "";
        }
        #endregion
    }
}
