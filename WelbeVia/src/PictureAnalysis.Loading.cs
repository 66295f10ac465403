/*
 * Opens an infrared picture file, fills this control's image views and info panels from it, and
 * clears them again. AsyncLoadFile starts LoadFile on a background thread. LoadFile asks
 * App._PictureAnalysis to open FilePath, copies the parsed parameters into _CurrImageData, and
 * then hands three actions to the dispatcher in turn: building the image brushes (waited on),
 * filling text fields, palettes and isotherm settings, and lastly loading the palette curve,
 * setting FileLoaded and raising OnHittestOn. EmptyResource undoes this by clearing panels,
 * brushes and flags. The palette and auto-mapping handlers rewrite the shown infrared bitmap in
 * place, while the other handlers swap the infrared and visible views, play embedded audio and
 * pass remark and position requests on through OnControlChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media.Animation;
using PelmeVik.PicTransitionLib;
using GMap.NET.WindowsPresentation;
using GMap.NET;
using System.Windows.Interop;
using System.Threading;
using WelbeVia;
using System.Media;
using Microsoft.Expression.Shapes;

namespace WelbeVia
{
    /// <summary>
    /// PictureAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class PictureAnalysis : UserControl
    {
        /// <summary>
        /// Returns the control to its no-file state. It clears analysers, labels and marks, closes
        /// the picture in App._PictureAnalysis, disposes the current images and both palettes,
        /// blanks every info field and stops the panel storyboards. Optional panels (sound,
        /// position, GPS, visible size, fusion, side view) are made visible here, so the empty
        /// layout shows everything; showParametersAction collapses the ones a loaded file has no
        /// data for.
        /// </summary>
        private void EmptyResource()
        {
            // -1 means no analyser is selected, matching the -1 passed to SetAnalyserState on the
            // next lines.
            CurrSelectedAnalyserIndex = -1;
            tempSeriesPanel.Visibility = Visibility.Collapsed;
            measureControl1.Visibility = Visibility.Collapsed;
            measureControl1.SetAnalyserState(-1, false, false);
            MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.Random;
            SubTransitionShow.Transition = PicTransitionControl.TransitionTpye.Random;
            // A StreamPicture holding null blanks both views, using the random transitions set
            // just above.
            MainTransitionShow.PicTransition(new StreamPicture(null));
            SubTransitionShow.PicTransition(new StreamPicture(null));
            measureControl1.ClearAllAnalysers();
            remarkControl1.SetMoveableLabelVisible(false);
            remarkControl1.ClearAllStaticLabel();
            remarkControl1.ClearAllMarks();
            remarkControl1.ClearAllSpecialMarks();
            App._PictureAnalysis.ClosePicture();
            _CurrImageData.ImagesDispose();
            verticalPalette1.Dispose();
            horiPalette1.Dispose();
            PicPath.Text = "";
            SubTransitionShow.Visibility = Visibility.Visible;
            UpdatescrollViewer();
            Sound.Visibility = Visibility.Visible;
            Position.Visibility = Visibility.Visible;
            CreateDeviceTxt.Text = "";
            // Each child is cast with as, so this loop expects every child of
            // ImportantLevelContainer to be a RegularPolygon.
            for (int i = 0; i < ImportantLevelContainer.Children.Count; i++)
            {
                RegularPolygon rp = ImportantLevelContainer.Children[i] as RegularPolygon;
                // All stars return to plain yellow. showParametersAction later sets the unlit ones
                // to fully transparent yellow.
                rp.Fill = new SolidColorBrush(IxdaTecColor.Yellow);
            }
            FileSizeTxt.Text = "";
            CreateTimeTxt.Text = "";
            ModifyTimeTxt.Text = "";
            irDeviceSizeTxt.Text = "";
            vlDeviceSizeContent.Visibility = Visibility.Visible;
            vlDeviceSizeTxt.Text = "";

            GPSContent.Visibility = Visibility.Visible;
            GPSIfoTxt.Text = "";
            analyserList.Clear();

            EnvironmentTTxt.Text = "";
            HumidityTxt.Text = "";
            EmissTxt.Text = "";
            DistanceTxt.Text = "";

            FusionParams.Visibility = Visibility.Visible;
            FusionIROffsetXTxt.Text = "";
            FusionIROffsetYTxt.Text = "";
            FusionIRZoomXTxt.Text = "";
            FusionIRZoomYTxt.Text = "";
            FusionVLOffsetXTxt.Text = "";
            FusionVLOffsetYTxt.Text = "";
            FusionVLZoomXTxt.Text = "";
            FusionVLZoomYTxt.Text = "";
            ((Storyboard)Resources["EmissPanelOn"]).Stop();
            ((Storyboard)Resources["3DShowOn"]).Stop();
            fusionControl1.Reset();
            Show3DPanel.Visibility = Visibility.Collapsed;
            pic3DShowControl1.Reset();
            ((Storyboard)Resources["FusionOn"]).Stop();
            fusionPanel.Visibility = Visibility.Collapsed;
            ((Storyboard)Resources["PaletteOn"]).Stop();
            ((Storyboard)Resources["PaletteOff"]).Stop();
            ((Storyboard)Resources["IsothermPanelOn"]).Stop();
            ((Storyboard)Resources["IsothermPanelOff"]).Stop();
            // These flags are cleared together with the storyboards stopped above, so the palette,
            // 3D and fusion toggles start from their closed state.
            _paletteOn = false;
            _Show3DOn = false;
            _FusionOn = false;
            _ParametersChanged = 0;
            // With FileLoaded false, the palette, auto-mapping, sound/remark/position and
            // star-hover handlers do nothing until the next load finishes.
            FileLoaded = false;
        }

        /// <summary>
        /// Stops audio only when a player exists. It does the same steps as the stop branch in
        /// Position_MouseLeftButtonDown, so Controller goes back to None and the next Sound click
        /// starts playback again. It also stops the double-click timer if it is running.
        /// </summary>
        private void Dispose()
        {
            if (player != null)
            {
                Controller = ControlType.None;
                ((Storyboard)Resources["SoundOn"]).Stop();
                player.Stop();
                player.Dispose();
                player = null;
            }

            if (_doubleClickTimer.Enabled)
            {
                _doubleClickTimer.Stop();
            }
        }

        /// <summary>
        /// LoadFile reads this path. AsyncLoadFile overwrites it only for a non-empty argument, so
        /// AsyncLoadFile() with no argument loads the last path again.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Set to true only at the end of paletteCurveAction on the UI thread, and back to false by
        /// EmptyResource.
        /// </summary>
        public bool FileLoaded { get; private set; }

        /// <summary>
        /// 异步加载红外文件，加载完毕之后通过OnFileOpened通知文件已加载
        /// </summary>
        /// <param name="path">文件路径</param>
        public void AsyncLoadFile(string path = null)
        {
            // Raised on the calling thread before the loader starts. Both the success and failure
            // paths of LoadFile end by raising OnHittestOn, so the two events bracket every load.
            if (OnHittestOff != null)
            {
                OnHittestOff(this, null);
            }

            if (!string.IsNullOrEmpty(path))
            {
                FilePath = path;
            }

            // The call returns at once, and all results reach the UI through the dispatcher
            // actions queued in LoadFile.
            Thread thread = new Thread(LoadFile);
            LanguageHelper.SetLanguageInThread(thread);
            // A background thread does not keep the process alive if the application exits during
            // a load.
            thread.IsBackground = true;
            thread.Start();
        }

        public event SaveEventHander OnFileSaved;

        /// <summary>
        /// 加载红外文件
        /// <para>加载前务必将FilePath设置为要加载的文件的路径</para>
        /// <para>使用此方法建议另开线程</para>
        /// <para>加载时会触发清除资源，要谨慎使用</para>
        /// </summary>
        public void LoadFile()
        {
            // Only a result above zero counts as success. Otherwise FileLoaded keeps its old value
            // and only OnHittestOn is raised, to give the window back the input that
            // AsyncLoadFile took.
            if (App._PictureAnalysis.OpenPicture(FilePath) > 0)//加载成功
            {
                // The previous file's brushes are disposed before new ones are built into the same
                // _CurrImageData.
                _CurrImageData.ImagesDispose();
                FileInfo file = new FileInfo(FilePath);
                _CurrImageData.paletteIndex = App._PictureAnalysis.imageParam.palette_idx;
                // Keeps the text before the first dot only, so "a.b.jpg" gives "a".
                _CurrImageData.FileName = file.Name.Split('.')[0];
                _CurrImageData.FileFullName = FilePath;
                // Bytes are divided by 1024 twice and formatted with two decimals in the current
                // culture, e.g. 3145728 bytes gives "3.00MB".
                _CurrImageData.FileSize = (file.Length / 1024.0 / 1024.0).ToString("F2") + "MB";
                // Stored as width*height text, e.g. a 384 by 288 image gives "384*288".
                _CurrImageData.irDeviceSize = App._PictureAnalysis.imageParam.imageWidth + "*" + App._PictureAnalysis.imageParam.imageHeight;

                _CurrImageData.ModifyTime = file.LastWriteTime;
                // The DateTime constructor throws when any component is out of range, such as
                // month 0. In that case the time of loading is used instead.
                try
                {
                    _CurrImageData.CreateTime = new DateTime(App._PictureAnalysis.imageParam.year, App._PictureAnalysis.imageParam.month,
                                                                                  App._PictureAnalysis.imageParam.day, App._PictureAnalysis.imageParam.hour,
                                                                                  App._PictureAnalysis.imageParam.minute, App._PictureAnalysis.imageParam.second);
                }
                catch (Exception)
                {
                    _CurrImageData.CreateTime = DateTime.Now;
                }
                _CurrImageData.Device = App._PictureAnalysis.Device;
                _CurrImageData.ImportantLevel = App._PictureAnalysis.imageParam.ImportantLevel;
                _CurrImageData.vlDeviceSize = App._PictureAnalysis.imageParam.vlWidth + "*" + App._PictureAnalysis.imageParam.vlHeight;
                _CurrImageData.Distance = App._PictureAnalysis.imageParam.distance;
                _CurrImageData.DistanceWithUnit = UnitTransfer.DistanceTransferF(_CurrImageData.Distance, _currDistanceUnit);
                // The temperatures are divided by ten, so a stored 235 becomes 23.5.
                _CurrImageData.MaxT = App._PictureAnalysis.imageParam.TMax / 10f;
                _CurrImageData.MinT = App._PictureAnalysis.imageParam.TMin / 10f;
                _CurrImageData.Ambient = App._PictureAnalysis.imageParam.Ambient;
                _CurrImageData.Humidity = App._PictureAnalysis.imageParam.Humidity;
                _CurrImageData.Emiss = App._PictureAnalysis.imageParam.emiss;
                _CurrImageData.FusionType = App._PictureAnalysis.imageParam.fusion_type;
                // Fusion values are copied only for a positive FusionType. For other files the
                // fields keep the previous file's values, but showParametersAction shows them only
                // when FusionType is positive.
                if (_CurrImageData.FusionType > 0)
                {
                    _CurrImageData.FusionIROffsetX = App._PictureAnalysis.imageParam.fusion_ir_offsetX;
                    _CurrImageData.FusionIROffsetY = App._PictureAnalysis.imageParam.fusion_ir_offsetY;
                    _CurrImageData.FusionIRZoomX = App._PictureAnalysis.imageParam.fusion_ir_zoomX;
                    _CurrImageData.FusionIRZoomY = App._PictureAnalysis.imageParam.fusion_ir_zoomY;
                    _CurrImageData.FusionIROpacity = App._PictureAnalysis.imageParam.fusion_ir_opacity;


                    _CurrImageData.FusionVLOffsetX = App._PictureAnalysis.imageParam.fusion_vl_offsetX;
                    _CurrImageData.FusionVLOffsetY = App._PictureAnalysis.imageParam.fusion_vl_offsetY;
                    _CurrImageData.FusionVLZoomX = App._PictureAnalysis.imageParam.fusion_vl_zoomX;
                    _CurrImageData.FusionVLZoomY = App._PictureAnalysis.imageParam.fusion_vl_zoomY;
                    _CurrImageData.FusionVLOpacity = App._PictureAnalysis.imageParam.fusion_vl_opacity;
                }
                _CurrImageData.GPSOn = App._PictureAnalysis.imageParam.GPSOn;
                if (_CurrImageData.GPSOn)
                {
                    // InvariantCulture keeps a dot as the decimal mark, so the comma between
                    // latitude and longitude stays unambiguous, e.g. "31.2,121.5".
                    _CurrImageData.GPSTxt = App._PictureAnalysis.imageParam.GPSLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + App._PictureAnalysis.imageParam.GPSLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                _CurrImageData.Remark = App._PictureAnalysis.imageParam.remark;
                // Audio counts as present only when audioTime is positive. The Sound button and
                // the Sound click handler both depend on audioOn.
                if (App._PictureAnalysis.imageParam.audioTime > 0)
                {
                    _CurrImageData.audioOn = true;
                }
                else
                {
                    _CurrImageData.audioOn = false;
                }
#region CreateImages 显示图像

                // Builds the infrared brush from the one-byte-per-pixel index data in Y8Data. The
                // stride equals imageWidth, and the palette comes from palette_idx with OpenPicOK
                // cast to the palette type. It also builds the visible-light brush when the file
                // holds one.
                Action createImagesAction = () =>
                {
                    LoadPalette(true);
                    measureControl1.Visibility = Visibility.Visible;

                    WriteableBitmap bitmap = new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth,
                                                                                                        App._PictureAnalysis.imageParam.imageHeight,
                                                                                                        96d, 96d, PixelFormats.Indexed8,
                                                        PaletteManager.GetPalette(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK),
                                                                                      App._PictureAnalysis.Y8Data, App._PictureAnalysis.imageParam.imageWidth));
                    _CurrImageData.irImage = new ImageBrush(bitmap);
                    _CurrImageData.irImage.Stretch = Stretch.Fill;
                    // A positive vlBuffer means the file carries a visible image. vlFormat 0 is
                    // raw Bgr24 with 3 bytes per pixel, so the stride for a 640-pixel width is
                    // 1920. Any other format is decoded by System.Drawing.Bitmap as an image file.
                    if (App._PictureAnalysis.imageParam.vlBuffer > 0)
                    {
                        if (App._PictureAnalysis.imageParam.vlFormat == 0)
                        {
                            byte[] _vlData = App._PictureAnalysis.vlData;
                            BitmapSource vlSource = BitmapSource.Create(App._PictureAnalysis.imageParam.vlWidth,
                                                                                                        App._PictureAnalysis.imageParam.vlHeight,
                                                                                                        96d, 96d, PixelFormats.Bgr24, null, _vlData, App._PictureAnalysis.imageParam.vlWidth * 3);
                            WriteableBitmap vlMap = new WriteableBitmap(vlSource);
                            _CurrImageData.vlImage = new ImageBrush(vlMap);
                            _CurrImageData.vlImage.Stretch = Stretch.Fill;
                        }
                        else
                        {
                            using (MemoryStream ms = new MemoryStream(App._PictureAnalysis.vlData))
                            {
                                System.Drawing.Bitmap vlPicture = new System.Drawing.Bitmap(ms);
                                // GetHbitmap creates a GDI handle that the garbage collector does
                                // not free. DeleteObject releases it once the BitmapSource has
                                // been created from it.
                                IntPtr ip = vlPicture.GetHbitmap();
                                BitmapSource bitSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, (IntPtr)0, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                                _CurrImageData.vlImage = new ImageBrush(bitSource);
                                _CurrImageData.vlImage.Stretch = Stretch.Fill;
                                DeleteObject(ip);
                            }
                        }
                    }
                    else
                    {
                        // A null brush makes the views show nothing for the visible image, instead
                        // of the previous file's picture.
                        _CurrImageData.vlImage = null;
                    }
                };
                // Invoke blocks the loader thread until this action has run on the UI thread.
                // showParametersAction and paletteCurveAction read irImage and vlImage, so both
                // brushes must exist before those actions are queued. The WriteableBitmap is built
                // here rather than on the loader thread because it belongs to the thread that
                // creates it.
                this.Dispatcher.Invoke(createImagesAction, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
#endregion
#region ShowParameters 读取参数

                // Queued with BeginInvoke, so the loader thread goes on to the sleep without
                // waiting. It fills text fields, the star rating, optional panels, both palettes
                // and the isotherm from _CurrImageData and imageParam.
                Action showParametersAction = () =>
                {
                    // Takes the text after the last backslash, i.e. the file name with its
                    // extension.
                    PicPath.Text = _CurrImageData.FileFullName.Substring(_CurrImageData.FileFullName.LastIndexOf('\\') + 1);
                    CreateDeviceTxt.Text = _CurrImageData.Device;
                    for (int i = 0; i < ImportantLevelContainer.Children.Count; i++)
                    {
                        RegularPolygon rp = ImportantLevelContainer.Children[i] as RegularPolygon;
                        // The first ImportantLevel stars are lit. A level of 3 lights i = 0, 1 and
                        // 2 in opaque yellow, and the rest get alpha 0. A level of 0 or below
                        // lights none.
                        if (i <= _CurrImageData.ImportantLevel - 1)
                        {
                            rp.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 0));
                        }
                        else
                        {
                            rp.Fill = new SolidColorBrush(Color.FromArgb(0, 255, 255, 0));
                        }
                    }

                    FileSizeTxt.Text = _CurrImageData.FileSize;
                    // Shown as year-month-day hour:minute, with each part after the year padded to
                    // two digits; seconds are dropped.
                    CreateTimeTxt.Text = _CurrImageData.CreateTime.Year + "-" +
                                                    _CurrImageData.CreateTime.Month.ToString().PadLeft(2, '0') + "-" +
                                                    _CurrImageData.CreateTime.Day.ToString().PadLeft(2, '0') + " " +
                                                    _CurrImageData.CreateTime.Hour.ToString().PadLeft(2, '0') + ":" +
                                                    _CurrImageData.CreateTime.Minute.ToString().PadLeft(2, '0');
                    ModifyTimeTxt.Text = _CurrImageData.ModifyTime.Year + "-" +
                                                    _CurrImageData.ModifyTime.Month.ToString().PadLeft(2, '0') + "-" +
                                                    _CurrImageData.ModifyTime.Day.ToString().PadLeft(2, '0') + " " +
                                                    _CurrImageData.ModifyTime.Hour.ToString().PadLeft(2, '0') + ":" +
                                                    _CurrImageData.ModifyTime.Minute.ToString().PadLeft(2, '0');
                    irDeviceSizeTxt.Text = _CurrImageData.irDeviceSize;
                    ChangeDistanceUnit(_currDistanceUnit);
                    // When VLShow is Visible, the side view shows the visible image. Otherwise the
                    // side view and its size field are collapsed and the layout is updated without
                    // it.
                    if (_CurrImageData.VLShow == Visibility.Visible)
                    {
                        vlDeviceSizeTxt.Text = _CurrImageData.vlDeviceSize;
                        vlDeviceSizeContent.Visibility = Visibility.Visible;

                        SubTransitionShow.Visibility = Visibility.Visible;

                        UpdatescrollViewer();
                        SubTransitionShow.PicTransition(new StreamPicture(_CurrImageData.vlImage));
                        SubTransitionShow.Transition = PicTransitionControl.TransitionTpye.Random;
                    }
                    else
                    {
                        vlDeviceSizeTxt.Text = "";
                        vlDeviceSizeContent.Visibility = Visibility.Collapsed;

                        SubTransitionShow.Visibility = Visibility.Collapsed;

                        UpdatescrollViewer();
                    }
                    if ((_CurrImageData.audioOn))
                    {
                        Sound.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Sound.Visibility = Visibility.Collapsed;
                    }
                    if (_CurrImageData.GPSOn == true)
                    {
                        GPSIfoTxt.Text = _CurrImageData.GPSTxt;
                        GPSContent.Visibility = Visibility.Visible;
                        Position.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        GPSIfoTxt.Text = "";
                        GPSContent.Visibility = Visibility.Collapsed;
                        Position.Visibility = Visibility.Collapsed;
                    }
                    ChangeTempUnit(_currTempUnit);
                    ChangeDistanceUnit(_currDistanceUnit);
                    HumidityTxt.Text = _CurrImageData.Humidity + "%";
                    EmissTxt.Text = _CurrImageData.EmissTxt;
                    // Offsets get a "pixel" suffix and zoom factors two decimals, so a zoom of 1.5
                    // shows as "1.50".
                    if (_CurrImageData.FusionType > 0)
                    {
                        FusionParams.Visibility = Visibility.Visible;
                        FusionIROffsetXTxt.Text = _CurrImageData.FusionIROffsetX.ToString() + "pixel";
                        FusionIROffsetYTxt.Text = _CurrImageData.FusionIROffsetY.ToString() + "pixel";
                        FusionIRZoomXTxt.Text = _CurrImageData.FusionIRZoomX.ToString("F2");
                        FusionIRZoomYTxt.Text = _CurrImageData.FusionIRZoomY.ToString("F2"); ;
                        FusionVLOffsetXTxt.Text = _CurrImageData.FusionVLOffsetX.ToString() + "pixel";
                        FusionVLOffsetYTxt.Text = _CurrImageData.FusionVLOffsetY.ToString() + "pixel";
                        FusionVLZoomXTxt.Text = _CurrImageData.FusionVLZoomX.ToString("F2");
                        FusionVLZoomYTxt.Text = _CurrImageData.FusionVLZoomY.ToString("F2");
                    }
                    else
                    {
                        FusionParams.Visibility = Visibility.Collapsed;
                        FusionIROffsetXTxt.Text = "";
                        FusionIROffsetYTxt.Text = "";
                        FusionIRZoomXTxt.Text = "";
                        FusionIRZoomYTxt.Text = "";
                        FusionVLOffsetXTxt.Text = "";
                        FusionVLOffsetYTxt.Text = "";
                        FusionVLZoomXTxt.Text = "";
                        FusionVLZoomYTxt.Text = "";
                    }
                    // The palette type comes from OpenPicOK, just as in createImagesAction, so the
                    // scale bars use the same colours as the image.
                    BitmapPalette bp = PaletteManager.GetPalette(_CurrImageData.paletteIndex, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                    Color startColor = PaletteManager.GetStartColor(_CurrImageData.paletteIndex, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                    Color endColor = PaletteManager.GetEndColor(_CurrImageData.paletteIndex, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                    // The horizontal bar gets the palette with its start and end colours. The
                    // vertical bar gets only the palette and then the mapped range, with the
                    // maximum first.
                    horiPalette1.SetPalette(bp, startColor, endColor);
                    verticalPalette1.SetPalette(bp);
                    verticalPalette1.SetTemperature(App._PictureAnalysis.imageParam.tmax_mapping,
                                                                          App._PictureAnalysis.imageParam.tmin_mapping);

                    // The infrared image always starts as the main view after a load, so the first
                    // click on the side view swaps in the visible image.
                    _MainIRShow = true;
                    MainTransitionShow.PicTransition(new StreamPicture(_CurrImageData.irImage));
                    MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.BannerReveal;
                    _ParametersChanged = 0;//曲线显示的参数置为初始状态

                    // An iso_type of zero clears any isotherm. Any other value is passed to
                    // setIsotherm with the stored main and other colours.
                    if (App._PictureAnalysis.imageParam.iso_type == 0)
                    {
                        isothermReset();
                    }
                    else
                    {
                        // refreshIsotherm reads the limits from these boxes, in the current unit.
                        isothermMaxT_Tb.Text = UnitTransfer.TempTransferF(App._PictureAnalysis.imageParam.iso_tmax, _currTempUnit).ToString("F2");
                        isothermMinT_Tb.Text = UnitTransfer.TempTransferF(App._PictureAnalysis.imageParam.iso_tmin, _currTempUnit).ToString("F2");
                        setIsotherm(App._PictureAnalysis.imageParam.iso_type,
                                    Color.FromRgb(App._PictureAnalysis.imageParam.iso_color_r, App._PictureAnalysis.imageParam.iso_color_g, App._PictureAnalysis.imageParam.iso_color_b),
                                    Color.FromRgb(App._PictureAnalysis.imageParam.iso_othercolor_r, App._PictureAnalysis.imageParam.iso_othercolor_g, App._PictureAnalysis.imageParam.iso_othercolor_b));
                    }
                };
                this.Dispatcher.BeginInvoke(showParametersAction, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);

#endregion
                // paletteCurveAction is queued 400 ms after showParametersAction. Both use
                // ApplicationIdle priority, so the dispatcher runs them in the order they were
                // queued.
                Thread.Sleep(400);

#region PaletteCurve 调色板曲线
                // Runs last, so FileLoaded turns true only after the palette curve, analysers,
                // remarks and temperature labels are in place. Raising OnHittestOn at the end
                // returns input to the window.
                Action paletteCurveAction = () =>
                {
                    horiPalette1.LoadData(App._PictureAnalysis.TempData);
                    horiPalette1.UpdateArrowPos(true, App._PictureAnalysis.imageParam.tmax_mapping,
                                                                            App._PictureAnalysis.imageParam.tmin_mapping);
                    FileLoaded = true;
                    RefreshAnalysers(true);
                    SetImageRemark();
                    ShowImageTemperature();

                    if (OnHittestOn != null)
                    {
                        OnHittestOn(this, null);
                    }
                };

                this.Dispatcher.BeginInvoke(paletteCurveAction, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
#endregion
            }
            else if (OnHittestOn != null)
            {
                // On failure the handler is still invoked through the dispatcher, so it runs on
                // the UI thread like the success path.
                this.Dispatcher.BeginInvoke(OnHittestOn, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 显示图像温度数据
        /// </summary>
        private void ShowImageTemperature()
        {
            // Formats the picture's measured maximum and minimum in the current temperature unit.
            PictureAnalysisFactory.ImageMeasureTParam param = App._PictureAnalysis.imageMeasureTParam;
            PicMaxTempTxt.Text = UnitTransfer.TempTransferS(param.maxT, _currTempUnit);
            PicMinTempTxt.Text = UnitTransfer.TempTransferS(param.minT, _currTempUnit);
        }

        /// <summary>
        /// Remaps the infrared image while the horizontal palette range is being dragged. Mapping
        /// mode 0 takes the slider's limits by ref and returns a full frame of palette indices,
        /// written with a stride of PixelWidth because each pixel is one byte. The limits it hands
        /// back are the ones used for the vertical bar and SetMappingData.
        /// </summary>
        private void horiPalette1_OnCurrTChanged(object sender, EventArgs e)
        {
            if (FileLoaded)
            {
                // createImagesAction always stores a WriteableBitmap in irImage, so WritePixels
                // can update the shown image in place.
                WriteableBitmap writeBitmap = _CurrImageData.irImage.ImageSource as WriteableBitmap;
                float minT = horiPalette1.currMinT;
                float maxT = horiPalette1.currMaxT;
                byte[] buffer = App._PictureAnalysis.Mapping(0, ref minT, ref maxT);
                writeBitmap.WritePixels(new Int32Rect(0, 0, writeBitmap.PixelWidth, writeBitmap.PixelHeight), buffer, writeBitmap.PixelWidth, 0);
                verticalPalette1.SetTemperature(maxT, minT);
                App._PictureAnalysis.SetMappingData(true, maxT, minT);
                // Bit 0 of _ParametersChanged marks a mapping change; showParametersAction resets
                // the field to 0 on load.
                _ParametersChanged |= 1;
                // The fusion view is refreshed on every step of the drag. The 3D view waits for
                // the drag to end in horiPalette1_OnCurrTChangedEnd.
                if (fusionPanel.Visibility == Visibility.Visible)
                {
                    WriteableBitmap writeBitmapCurr = GetCurrFusionIR();
                    fusionControl1.RefreshIRImage(new ImageBrush(writeBitmapCurr));
                }
            }
        }

        private void horiPalette1_OnCurrTChangedEnd(object sender, EventArgs e)
        {
            // The 3D view is rebuilt once, after the drag ends, rather than on each step.
            if (Show3DPanel.Visibility == Visibility.Visible)
            {
                Refresh3DShow();
            }
        }

        private void horiPalette1_OnCurrTChangedBegin(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 执行自动匹配
        /// </summary>
        private void AutoMapping_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs only when the current mapping is manual. Mapping mode 1 overwrites the seed
            // values 0 and 1 through ref with the range it chose, and those values move the arrows
            // and the vertical bar. SetMappingData then receives false, where the slider handler
            // passes true.
            if (FileLoaded && App._PictureAnalysis.imageParam.manual_mapping)
            {
                float minT = 0f;
                float maxT = 1f;
                byte[] buffer = App._PictureAnalysis.Mapping(1, ref minT, ref maxT);
                WriteableBitmap writeBitmap = _CurrImageData.irImage.ImageSource as WriteableBitmap;
                writeBitmap.WritePixels(new Int32Rect(0, 0, writeBitmap.PixelWidth, writeBitmap.PixelHeight),
                                                                        buffer, writeBitmap.PixelWidth, 0);
                horiPalette1.UpdateArrowPos(true, maxT, minT);
                verticalPalette1.SetTemperature(maxT, minT);
                App._PictureAnalysis.SetMappingData(false, maxT, minT);
                _ParametersChanged |= 1;
                if (Show3DPanel.Visibility == Visibility.Visible)
                {
                    Refresh3DShow();
                }
                if (fusionPanel.Visibility == Visibility.Visible)
                {
                    WriteableBitmap writeBitmapCurr = GetCurrFusionIR();
                    fusionControl1.RefreshIRImage(new ImageBrush(writeBitmapCurr));
                }
            }
        }

        #region 播放音频，显示备注，GPS定位信息

        /// <summary>
        /// 当控制类型改变的时候触发
        /// </summary>
        public event ControlChangedHandler OnControlChanged;

        /// <summary>
        /// 当前的控制类型
        /// </summary>
        public ControlType Controller { get; private set; }

        /// <summary>
        /// Shared click handler for the Sound, Remark and Position grids, told apart by their Name.
        /// Sound toggles looping playback of the embedded audio without raising OnControlChanged.
        /// Remark always raises it, and Position raises it only when the file has GPS data.
        /// </summary>
        private void Position_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (FileLoaded)
            {
                Grid gridSender = sender as Grid;
                if (gridSender.Name == "Sound")
                {
                    if (_CurrImageData.audioOn)
                    {
                        if (player == null)//开始播放
                        {
                            // Controller is set before playback starts, so Dispose can see that
                            // sound is active and stop it.
                            Controller = ControlType.Sound;
                            ((Storyboard)Resources["SoundOn"]).Begin();
                            byte[] audioData = App._PictureAnalysis.GetAudioData();
                            using (MemoryStream stream = new MemoryStream(audioData))
                            {
                                player = new SoundPlayer(stream);
                                player.PlayLooping();
                            }
                        }
                        else//停止播放
                        {
                            Controller = ControlType.None;
                            ((Storyboard)Resources["SoundOn"]).Stop();
                            player.Stop();
                            player.Dispose();
                            player = null;
                        }
                    }
                }
                else if (gridSender.Name == "Remark")
                {
                    Controller = ControlType.Remark;
                    if (OnControlChanged != null)
                    {
                        OnControlChanged(this, Controller, _CurrImageData);
                    }
                }
                else if (gridSender.Name == "Position" && _CurrImageData.GPSOn == true)
                {
                    Controller = ControlType.Position;
                    if (OnControlChanged != null)
                    {
                        OnControlChanged(this, Controller, _CurrImageData);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Swaps the infrared and visible images between the main and side views. When infrared
        /// leaves the main view, the remark and measure overlays are hidden at once. They come back
        /// only in MainTransitionShow_OnTransitionEnded, after infrared has returned.
        /// </summary>
        private void SubTransitionShow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _MainIRShow = !_MainIRShow;
            if (_MainIRShow)
            {
                MainTransitionShow.PicTransition(new StreamPicture(_CurrImageData.irImage));
                SubTransitionShow.PicTransition(new StreamPicture(_CurrImageData.vlImage));
            }
            else
            {
                remarkControl1.Visibility = Visibility.Collapsed;
                measureControl1.Visibility = Visibility.Collapsed;
                MainTransitionShow.PicTransition(new StreamPicture(_CurrImageData.vlImage));
                SubTransitionShow.PicTransition(new StreamPicture(_CurrImageData.irImage));

            }
        }

        private void MainTransitionShow_OnTransitionEnded(object sender, EventArgs e)
        {
            // Checking _MainIRShow keeps the overlays hidden when the transition that just ended
            // put the visible image in front.
            if (_MainIRShow)
            {
                remarkControl1.Visibility = Visibility.Visible;
                measureControl1.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// One storyboard serves every star. Its first animation is pointed at the hovered polygon
        /// by name before Begin, so each star needs a Name that the storyboard can resolve.
        /// </summary>
        private void pentacle1_MouseEnter(object sender, MouseEventArgs e)
        {
            if (FileLoaded)
            {
                this.Cursor = Cursors.Hand;//定义鼠标状态
                RegularPolygon rp = sender as RegularPolygon;
                ColorAnimationUsingKeyFrames colorAnimation = ((Storyboard)Resources["pentacleMouseEnter"]).Children[0] as ColorAnimationUsingKeyFrames;
                colorAnimation.SetValue(Storyboard.TargetNameProperty, rp.Name);
                ((Storyboard)Resources["pentacleMouseEnter"]).Begin();
            }
        }

        /// <summary>
        /// Stopping the storyboard removes the hover colour, so the star shows the Fill set by
        /// showParametersAction or EmptyResource again.
        /// </summary>
        private void pentacle1_MouseLeave(object sender, MouseEventArgs e)
        {
            if (FileLoaded)
            {
                this.Cursor = Cursors.Arrow;
                ((Storyboard)Resources["pentacleMouseEnter"]).Stop();
            }
        }
    }
}
