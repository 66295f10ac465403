/*
 * Runs the picture-analysis menu bar and the saving of the open thermal image. A press on a menu
 * grid makes its brush opaque and sets _MenuDown. The release handler acts only when that flag is
 * set, drops the alpha back, and branches on the grid's Name. The branches open files, add
 * analysers, toggle panels, save, switch palettes, raise the report event and export analyser
 * data. Edits elsewhere set bits in _ParametersChanged, and the Menu_save branch turns those bits
 * into writes. Save() drives that same branch through the release handler. SaveIRThumbnail stacks
 * the image, remark and measure layers into one bitmap and writes a JPEG thumbnail.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls.DataVisualization.Charting;
using System.IO;
using PelmeVik;
using PelmeVik.MeasureControlLib;
using System.Windows.Resources;


namespace WelbeVia
{
    /// <summary>
    /// PictureAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class PictureAnalysis : UserControl
    {
        /// <summary>
        /// 菜单项的"按下"例程
        /// </summary>
        private void Menu_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Grid gridTemp = sender as Grid;
            Storyboard sbFin = (Storyboard)this.Resources["MenuOn"];
            sbFin.Stop();
            Color _target = ((System.Windows.Media.SolidColorBrush)gridTemp.Background).Color;
            // Only the alpha changes here: the RGB of the current colour is kept and the alpha is
            // set to 0xff, giving an opaque pressed look. The release handler sets the same colour
            // back to alpha 0x99.
            gridTemp.Background = new SolidColorBrush(Color.FromArgb(0xff, _target.R, _target.G, _target.B));
            // This single flag is shared by all menu grids. A press on one grid followed by a
            // release on another runs the action of the grid where the mouse was released, since
            // that grid is the sender.
            _MenuDown = true;
        }
        //退出保存函数
        public void Save()
        {
            // _ParametersChanged is a bit set: 1 for palette and temperature parameters, 2 for the
            // remark, 4 for analysers. The prompt appears only when a bit is set, and saving goes
            // ahead only when the dialog returns Confirm.
            if ((_ParametersChanged >0) && (MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_Save_Msg"].ToString()) == MsgWindow.WindowsState.Confirm))
            {
                // Without this flag the guard at the top of the release handler would skip
                // everything, because no mouse press came first.
                _MenuDown = true;
                // Passing Menu_save as the sender reuses the Menu_save branch for the real writes,
                // which then clears _ParametersChanged. It also resets that grid's alpha to 0x99.
                // The null event args are never read.
                Menu_MouseLeftButtonUp(Menu_save, null);
                //保存文件信息
                FileInfo currentFileInfo = new FileInfo(_CurrImageData.FileFullName);
                // The file size is shown in megabytes with two decimals. For example, 3,145,728
                // bytes / 1024 / 1024 = 3.00, which becomes "3.00MB".
                _CurrImageData.FileSize = (currentFileInfo.Length / 1024.0 / 1024.0).ToString("F2") + "MB";
                // This replaces the DateTime.Now that the save branch stored with the file's
                // actual last write time from disk.
                _CurrImageData.ModifyTime = currentFileInfo.LastWriteTime;
            }
        }
        /// <summary>
        /// 菜单项的"按键释放"例程
        /// </summary>
        private void Menu_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The flag is cleared first, so one press triggers at most one action.
            if (_MenuDown)
            {
                _MenuDown = false;
                Grid gridTemp = sender as Grid;
                
                Color _color = ((System.Windows.Media.SolidColorBrush)gridTemp.Background).Color;
                // 0x99 is 153 of 255, about 60% opacity, which is the idle look the press handler
                // lifts to 0xff.
                gridTemp.Background = new SolidColorBrush(Color.FromArgb(0x99, _color.R, _color.G, _color.B));
                if (gridTemp.Name == "Menu_Open")//打开文件
                {
                    System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
                    // The filter text, like every message here, comes from the resource dictionary
                    // at MergedDictionaries[2]. That dictionary must exist and hold each key, or
                    // the lookup throws.
                    fd.Filter = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_Open_Msg"].ToString();
                    if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The current file is offered for saving before its panels close and
                        // FilePath switches to the new file. Declining discards the pending
                        // changes, because the next load replaces the data.
                        Save();
                        ClosePanel();
                        FilePath = fd.FileName;
                        // Load errors are written to the console and appended to Log.txt in the
                        // application folder, then swallowed. Whether the user sees a failure is
                        // decided by OpenPicOK below, not by the exception.
                        try
                        {
                            LoadFile();
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine("OpenFile:" + ex.Message);
                            File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Log.txt", "LoadFile:" + ex.Message + Environment.NewLine);
                        }
                        // OpenPicOK equal to 0 counts as a failed open. Nonzero values are also
                        // cast to PaletteManager.PaletteType in the palette branch.
                        if (App._PictureAnalysis.OpenPicOK == 0)
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_OpenFail_Msg"].ToString());

                        }
                    }
                }
                else if (gridTemp.Name == "Menu_Spot")
                {
                    // Each add-analyser branch does nothing without a loaded file. It adds only
                    // while the main view shows the IR image; otherwise it shows the add-failure
                    // message.
                    if (FileLoaded)
                    {
                        if (_MainIRShow)
                        {
                            AddAnalyser(AnalyserType.Spot);
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AddAnalyserFail_Msg"].ToString());
                        }
                    }
                }
                else if (gridTemp.Name == "Menu_Line")
                {
                    if (FileLoaded)
                    {
                        if (_MainIRShow)
                        {
                            AddAnalyser(AnalyserType.Line);
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AddAnalyserFail_Msg"].ToString());
                        }
                    }
                }
                else if (gridTemp.Name == "Menu_Delta")
                {
                    if (FileLoaded)
                    {
                        if (_MainIRShow)
                        {
                            AddAnalyser(AnalyserType.DeltaTwo);
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AddAnalyserFail_Msg"].ToString());
                        }
                    }
                }
                else if (gridTemp.Name == "Menu_Rect")
                {
                    if (FileLoaded)
                    {
                        if (_MainIRShow)
                        {
                            AddAnalyser(AnalyserType.Rect);
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AddAnalyserFail_Msg"].ToString());
                        }
                    }
                }
                else if (gridTemp.Name == "Menu_Round")
                {
                    if (FileLoaded)
                    {
                        if (_MainIRShow)
                        {
                            AddAnalyser(AnalyserType.Circle);
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AddAnalyserFail_Msg"].ToString());
                        }
                    }
                }
                else if (gridTemp.Name == "Menu_Polygon")
                {
                    if (FileLoaded)
                    {
                        if (_MainIRShow)
                        {
                            AddAnalyser(AnalyserType.Polygon);
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AddAnalyserFail_Msg"].ToString());
                        }
                    }
                }
                
                else if (gridTemp.Name == "Menu_3D")//3D
                {
                    if (FileLoaded)
                    {
                        // The 3D panel toggles. Opening it first calls CloseAllPanels, which
                        // leaves _Show3DOn false, so the flip below turns it true.
                        if (_Show3DOn)
                        {
                            Storyboard _target = (Storyboard)this.Resources["3DShowOn"];
                            _target.Stop();
                            Show3DPanel.Visibility = System.Windows.Visibility.Collapsed;
                            // Focus returns to this control after the panel collapses.
                            this.Focus();
                        }
                        else
                        {
                            CloseAllPanels();
                            Show3DPanel.Visibility = System.Windows.Visibility.Visible;
                            Storyboard _target = (Storyboard)this.Resources["3DShowOn"];
                            _target.Begin();
                        }
                        _Show3DOn = !_Show3DOn;
                    }
                }
                else if (gridTemp.Name == "Menu_fusion")
                {
                    if (FileLoaded)
                    {
                        // Fusion opens only when VLShow is 0; any other value gets the
                        // fusion-failure message.
                        if (_CurrImageData.VLShow == 0)
                        {
                            if (_FusionOn)
                            {
                                Storyboard _target = (Storyboard)this.Resources["FusionOn"];
                                _target.Stop();
                                fusionPanel.Visibility = System.Windows.Visibility.Collapsed;
                                this.Focus();
                            }
                            else
                            {
                                // As with 3D, CloseAllPanels resets _FusionOn to false, and the
                                // flip below then marks the panel as open.
                                CloseAllPanels();
                                fusionPanel.Visibility = System.Windows.Visibility.Visible;
                                Storyboard _target = (Storyboard)this.Resources["FusionOn"];
                                _target.Begin();
                            }
                            _FusionOn = !_FusionOn;
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_FusionFail_Msg"].ToString());
                        }
                    } 
                }
                else if (gridTemp.Name == "Menu_save")
                {
                    if (FileLoaded)
                    {
                        Boolean _wasSaved = false;
                        // The flags are copied into a local before the save calls run, so the bits
                        // tested stay fixed. The field itself is cleared at the end of the branch.
                        byte _currParametersChanged = _ParametersChanged;
                        if ((_currParametersChanged & 1) == 1)
                        {
                            //保存调色光谱id
                            App._PictureAnalysis.SaveImageParameters();
                            
                            // TMax and TMin are stored in tenths, so 365 becomes 36.5 after
                            // dividing by 10.
                            _CurrImageData.MaxT = (float)App._PictureAnalysis.imageParam.TMax / (float)10.0;
                            _CurrImageData.MinT = (float)App._PictureAnalysis.imageParam.TMin / (float)10.0;
                            _wasSaved = true;

                        }
                        if ((_currParametersChanged & 2) == 2)
                        {
                            //保存备注图片
                            App._PictureAnalysis.SaveRemark(_CurrImageData.Remark);
                            _wasSaved = true;
                        }
                        if ((_currParametersChanged & 4) == 4)
                        {
                            //保存分析图
                            App._PictureAnalysis.SaveAnalysers();
                            _wasSaved = true;
                        }
                        // The thumbnail, modify time and OnFileSaved are only reached when at
                        // least one of the three parts was written. With no bits set, this branch
                        // only clears the flags.
                        if (_wasSaved)
                        {
                            if (App._PictureAnalysis.CanSaveThumbnail)
                            {
                                // Thumbnail capture uses the live controls, so it runs after the
                                // palette, remark and analyser data have been saved.
                                SaveIRThumbnail();
                            }
                            DateTime _currTime = DateTime.Now;
                            _CurrImageData.ModifyTime = _currTime;
                            // The text is built as year-month-day hour:minute, with each field
                            // after the year padded to two digits. For example, month 3 becomes
                            // "03" and minute 5 becomes "05".
                            ModifyTimeTxt.Text = _currTime.Year + "-" + _currTime.Month.ToString().PadLeft(2, '0') + "-" + _currTime.Day.ToString().PadLeft(2, '0') + " " + _currTime.Hour.ToString().PadLeft(2, '0') + ":" + _currTime.Minute.ToString().PadLeft(2, '0');
                            //刷新显示
                            if (OnFileSaved != null)
                            {
                                // Subscribers receive the updated image data, including the new
                                // ModifyTime and temperature range.
                                OnFileSaved(this, _CurrImageData);
                            }
                        }
                        // The flags are cleared even when nothing was written, so Save() will not
                        // prompt again until a new change sets a bit.
                        _ParametersChanged = 0;
                    }
                }
                else if (gridTemp.Name == "Menu_Palette")
                {
                    if (FileLoaded)
                    {
                        // Closing the palette panel stops its storyboard. The IR image is rebuilt
                        // only when the stored paletteIndex differs from MouseEnterPaletteIndex.
                        if (_paletteOn)
                        {
                            Storyboard sbFin = (Storyboard)this.Resources["PaletteOn"];
                            sbFin.Stop();
                            if (_CurrImageData.paletteIndex != MouseEnterPaletteIndex)
                            {
                                // The palette type comes from OpenPicOK, so the palette chosen
                                // depends on the kind of file that was opened.
                                BitmapPalette pt = PaletteManager.GetPalette(_CurrImageData.paletteIndex, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                                Color startC = PaletteManager.GetStartColor(_CurrImageData.paletteIndex, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                                Color endC = PaletteManager.GetEndColor(_CurrImageData.paletteIndex, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                                horiPalette1.SetPalette(pt, startC, endC);
                                verticalPalette1.SetPalette(pt);
                                App._PictureAnalysis.SetPalette(_CurrImageData.paletteIndex);

                                // The Y8Data bytes form an Indexed8 image, one byte per pixel, so
                                // the stride equals imageWidth. For example, 320 pixels wide gives
                                // a stride of 320 bytes. The palette is passed through
                                // _isotherm.generatePalette before use.
                                WriteableBitmap _newImage = new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth,
                                    App._PictureAnalysis.imageParam.imageHeight, 96, 96, System.Windows.Media.PixelFormats.Indexed8,
                                    _isotherm.generatePalette(PaletteManager.GetPalette(_CurrImageData.paletteIndex, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK)),
                                    App._PictureAnalysis.Y8Data, App._PictureAnalysis.imageParam.imageWidth));
                                _CurrImageData.irImage = new ImageBrush(_newImage);
                                _CurrImageData.irImage.Stretch = Stretch.Fill;

                                // The transition is set to NONE just before repainting, so the new
                                // palette shows without an effect. The main control's transition
                                // is set again afterwards.
                                MainTransitionShow.Transition = PelmeVik.PicTransitionLib.PicTransitionControl.TransitionTpye.NONE;
                                if (_MainIRShow)
                                {
                                    MainTransitionShow.PicTransition(new PelmeVik.PicTransitionLib.StreamPicture(_CurrImageData.irImage));
                                    MainTransitionShow.Transition = PelmeVik.PicTransitionLib.PicTransitionControl.TransitionTpye.RANDOM;
                                }
                                else
                                {
                                    // When the main view shows the visible image, the recoloured
                                    // IR image goes to SubTransitionShow, and the main control's
                                    // transition is set to FADE.
                                    SubTransitionShow.PicTransition(new PelmeVik.PicTransitionLib.StreamPicture(_CurrImageData.irImage));
                                    MainTransitionShow.Transition = PelmeVik.PicTransitionLib.PicTransitionControl.TransitionTpye.FADE;
                                }
                            }
                            // The index is reset to -1 after closing, ready for the next time the
                            // panel opens.
                            MouseEnterPaletteIndex = -1;
                        }
                        else
                        {
                            
                            Storyboard sbFin = (Storyboard)this.Resources["PaletteOn"];
                            sbFin.Begin();
                        }
                        _paletteOn = !_paletteOn;
                    }
                }
                else if (gridTemp.Name == "Menu_report")
                {
                    if (FileLoaded)
                    {
                        if (_reportOutput != null)
                        {
                            // The report event is raised with the image's full path as the sender
                            // and null event args.
                            _reportOutput(_CurrImageData.FileFullName, null);
                        }
                    }
                }
                else if (gridTemp.Name == "Menu_isotherm")
                {
                    if (FileLoaded)
                    {
                        // This branch only opens the isotherm panel; nothing here closes it.
                        Storyboard _target = (Storyboard)this.Resources["IsothermPanelOn"];
                        _target.Begin();
                    }
                }
                else if (gridTemp.Name == "Menu_erase")
                {
                    // Passing false makes an empty selection show the "choose an analyser first"
                    // message.
                    deleteCurrentAnalyser(false);
                }
                else if (gridTemp.Name == "Menu_eraseAll")
                {
                    if (FileLoaded)
                    {
                        // The on-screen analysers, remark labels and marks, and both analyser
                        // lists are cleared together, so their indexes stay in step.
                        measureControl1.ClearAllAnalysers();
                        remarkControl1.ClearAllStaticLabel();
                        remarkControl1.ClearAllMarks();
                        App._PictureAnalysis.Analysers.Clear();
                        analyserList.Clear();
                        CurrSelectedAnalyserIndex = -1;
                        // Bit 4 is set so that the next save writes the now empty analyser set.
                        _ParametersChanged |= 4;
                        RemoveAnalyserHistogram(-1);
                    }
                }
                else if (gridTemp.Name == "Menu_analyser_histogram")
                {
                    if (FileLoaded)
                    {
                        // A histogram needs a selected analyser; -1 means none is selected.
                        if (CurrSelectedAnalyserIndex != -1)
                        {
                            AddAnalyserHistogram();
                        }
                        else
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_ChooseAnalyserFirstError"].ToString());
                        } 
                    }
                }
                else if (gridTemp.Name == "Menu_analyser_tempLine")
                {
                    if (FileLoaded)
                    {
                        if (CurrSelectedAnalyserIndex != -1)
                        {
                            if (tempSeriesPanel.Visibility == System.Windows.Visibility.Collapsed)
                            {
                                // If MeasureLineTempSeries returns null, the panel stays hidden
                                // and the other panels are left open.
                                Point[] series = MeasureLineTempSeries(CurrSelectedAnalyserIndex);
                                if (series != null)
                                {
                                    // Other panels are closed only once there is data to show.
                                    CloseAllPanels();
                                    tempSeriesControl.addData(analyserList[CurrSelectedAnalyserIndex].description, series, _currTempUnit);
                                    tempSeriesPanel.Visibility = System.Windows.Visibility.Visible;
                                }
                            }
                            else
                            {
                                tempSeriesPanel.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                    }
                }
                else if (gridTemp.Name == "Menu_analyser_save")
                {
                    if (FileLoaded)
                    {
                        System.Windows.Forms.SaveFileDialog fd = new System.Windows.Forms.SaveFileDialog();
                        fd.Filter = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersSaveFile_Filter"].ToString();
                        if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The existing file is deleted before the append, so the result is a
                            // fresh file rather than added text.
                            if (System.IO.File.Exists(fd.FileName))
                            {
                                File.Delete(fd.FileName);
                            }
                            StringBuilder _builder = new StringBuilder();
                            for (int i = 0; i < analyserList.Count; i++)
                            {
                                // The header row is written only before the first analyser. Its
                                // distance and temperature columns carry the current unit names in
                                // parentheses.
                                if (i == 0)
                                {
                                    string strUnit = "(" + UnitTransfer.GetDistanceUnit(_currDistanceUnit) + ")";
                                    string strTempUnit = "(" + UnitTransfer.GetTempUnit(_currTempUnit) + ")";
                                    _builder.Append(Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item1_Txt"].ToString() + "     " + Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item2_Txt"].ToString() + "     " + Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item3_Txt"].ToString() + "     " + Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item4_Txt"].ToString() + "     "+ Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_Emiss_Txt"].ToString() + "     "+ Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_Distance_Txt"].ToString() + strUnit + "     " + Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_Humidity_Txt"].ToString() + "(%)     " + Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_ReflectT_Txt"].ToString() + strTempUnit + Environment.NewLine);
                                }
                                // Columns are separated by five spaces. Emiss is stored in
                                // hundredths and Distance and ReflectT in tenths. For example,
                                // Emiss 95 becomes 0.95 and Distance 15 becomes 1.5. Humidity is
                                // written as stored.
                                _builder.Append(analyserList[i].description + "     " + analyserList[i].MaxTShow.ToString("F1") + "     " + analyserList[i].MinTShow.ToString("F1") + "     " + analyserList[i].AvgTShow.ToString("F1") + "     " + (analyserList[i].Emiss / 100.0f).ToString("F2") + "     " + (analyserList[i].Distance / 10.0f).ToString("F1") + "     " + analyserList[i].Humidity.ToString() + "     " + (analyserList[i].ReflectT / 10.0f).ToString("F1") + Environment.NewLine);
                            }
                            // With no analysers the builder is empty, and AppendAllText still
                            // creates an empty file.
                            File.AppendAllText(fd.FileName, _builder.ToString());
                        }
                    }
                }
            }
        }

        private void SaveIRThumbnail()
        {
            // The capture reads the main control, so when it shows the visible image the IR image
            // is swapped in first with no transition. The visible image is put back at the end.
            if (!_MainIRShow)
            {
                MainTransitionShow.Transition = PelmeVik.PicTransitionLib.PicTransitionControl.TransitionTpye.NONE;
                MainTransitionShow.PicTransition(new PelmeVik.PicTransitionLib.StreamPicture(_CurrImageData.irImage));
            }

            // The DrawingVisual is reused for three layers. Each RenderOpen replaces its content,
            // and each Render paints it over what the bitmap already holds.
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // A Fill VisualBrush painted into a rectangle the size of the control copies the
                // control's current look.
                VisualBrush sourceBrush = new VisualBrush(MainTransitionShow) { Stretch = System.Windows.Media.Stretch.Fill };
                drawingContext.DrawRectangle(
                    sourceBrush, null, new Rect(0, 0, MainTransitionShow.ActualWidth, MainTransitionShow.ActualHeight));
                drawingContext.Close();
            }
            {
                // The bitmap size is the main control's ActualWidth and ActualHeight, truncated to
                // whole pixels at 96 DPI. The remark and measure layers are drawn from the origin
                // at their own sizes.
                RenderTargetBitmap source = new RenderTargetBitmap(
                   (int)MainTransitionShow.ActualWidth, (int)MainTransitionShow.ActualHeight, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
                source.Render(drawingVisual);

                // The remark layer gets a transparent background during capture so the IR layer
                // below shows through. UpdateLayout applies that before rendering, and the
                // background is set back to null afterwards.
                remarkControl1.Background = new SolidColorBrush(Colors.Transparent);
                remarkControl1.UpdateLayout();
                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    VisualBrush sourceBrush = new VisualBrush(remarkControl1) { Stretch = System.Windows.Media.Stretch.Fill };
                    drawingContext.DrawRectangle(
                       sourceBrush, null, new Rect(0, 0, remarkControl1.ActualWidth, remarkControl1.ActualHeight));
                    drawingContext.Close();
                }
                source.Render(drawingVisual);
                remarkControl1.Background = null;

                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    // The measure overlay is drawn last, so analyser shapes sit on top of the
                    // image and the remarks.
                    VisualBrush sourceBrush = new VisualBrush(measureControl1) { Stretch = System.Windows.Media.Stretch.Fill };
                    drawingContext.DrawRectangle(
                       sourceBrush, null, new Rect(0, 0, measureControl1.ActualWidth, measureControl1.ActualHeight));
                    drawingContext.Close();
                }
                source.Render(drawingVisual);

                {
                    {
                        byte[] bytes = null;
                        {
                            // The finished composite is first encoded as a JPEG in memory.
                            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(source));
                            using (MemoryStream tempStream = new MemoryStream())
                            {
                                encoder.Save(tempStream);
                                bytes = tempStream.ToArray();
                            }

                            // The bytes go to temp001.jpg in the application folder, because
                            // System.Drawing.Image.FromFile loads from a path. The file is deleted
                            // once the thumbnail is written.
                            string _imageSource0 = AppDomain.CurrentDomain.BaseDirectory + "temp001.jpg";
                            using (FileStream fileStream = new FileStream(_imageSource0, FileMode.Create))
                            {
                                fileStream.Write(bytes, 0, bytes.Length);
                            }
                            {
                                System.Drawing.Image largeImage = System.Drawing.Image.FromFile(_imageSource0);
                                {
                                    // The screen-sized composite is scaled to the image's own
                                    // pixel size. For example, a 640x480 control area becomes a
                                    // 320x240 thumbnail for a 320x240 image.
                                    System.Drawing.Image smallImage = largeImage.GetThumbnailImage(App._PictureAnalysis.imageParam.imageWidth, App._PictureAnalysis.imageParam.imageHeight,
                                        null, IntPtr.Zero);
                                    {
                                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(smallImage);
                                        {
                                            System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo = null;
                                            {
                                                // The installed encoders are searched for the one
                                                // with MIME type image/jpeg; myImageCodecInfo stays
                                                // null if none matches.
                                                System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                                                if (encoders != null && encoders.Length > 0)
                                                {
                                                    for (int j = 0; j < encoders.Length; j++)
                                                    {
                                                        if (encoders[j].MimeType == "image/jpeg")
                                                        {
                                                            myImageCodecInfo = encoders[j];
                                                            break;
                                                        }
                                                    }
                                                }
                                                String _imageSource = AppDomain.CurrentDomain.BaseDirectory + App._TempThumbnailFile;

                                                if (myImageCodecInfo != null)
                                                {
                                                    System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

                                                    // Quality 100 is requested so the thumbnail adds as
                                                    // little JPEG loss as possible on top of the first
                                                    // encoding.
                                                    myEncoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);

                                                    bitmap.Save(_imageSource, myImageCodecInfo, myEncoderParameters);
                                                    myEncoderParameters.Dispose();
                                                    myEncoderParameters = null;
                                                }
                                                else
                                                {
                                                    // Without a JPEG codec, the bitmap is saved to the
                                                    // same path with no encoder settings.
                                                    bitmap.Save(_imageSource);
                                                }
                                                // FromFile keeps the file locked until the image is
                                                // disposed, so all three images are disposed before
                                                // the temp file is deleted.
                                                largeImage.Dispose();
                                                largeImage = null;
                                                smallImage.Dispose();
                                                smallImage = null;
                                                bitmap.Dispose();
                                                bitmap = null;
                                                File.Delete(_imageSource0);

                                                if (!_MainIRShow)
                                                {
                                                    // The visible image goes back into the main view,
                                                    // and the transition changed at the start is set to
                                                    // RANDOM.
                                                    MainTransitionShow.PicTransition(new PelmeVik.PicTransitionLib.StreamPicture(_CurrImageData.vlImage));
                                                    MainTransitionShow.Transition = PelmeVik.PicTransitionLib.PicTransitionControl.TransitionTpye.RANDOM;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Closes the 3D, fusion and temperature-series panels, stops the emissivity and
        /// analyser-edit storyboards, and clears their flags. Opening one of these panels therefore
        /// leaves only it on screen. The palette and isotherm panels are not touched here.
        /// </summary>
        private void CloseAllPanels()
        {
            if (_Show3DOn)
            {
                Storyboard _target = (Storyboard)this.Resources["3DShowOn"];
                _target.Stop();
                Show3DPanel.Visibility = System.Windows.Visibility.Collapsed;
                _Show3DOn = false;
            }
            if (_FusionOn)
            {
                Storyboard _target = (Storyboard)this.Resources["FusionOn"];
                _target.Stop();
                fusionPanel.Visibility = System.Windows.Visibility.Collapsed;
                _FusionOn = false;
            }
            if (tempSeriesPanel.Visibility == System.Windows.Visibility.Visible)
            {
                tempSeriesPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (mImageInfoEditOn != 0)
            {
                Storyboard emissCircle = (Storyboard)this.Resources["EmissPanelOn"];
                emissCircle.Stop();
                mImageInfoEditOn = 0;
            }
            if (mAnalyserEditOn)
            {
                Storyboard analyserCircle = (Storyboard)this.Resources["AnalyserEditPanelOn"];
                analyserCircle.Stop();
                mAnalyserEditOn = false;
            }
        }

        /// <summary>
        /// Removes the selected analyser from the measure control, the remark labels and marks,
        /// both analyser lists and the histogram. Every step uses CurrSelectedAnalyserIndex before
        /// it is reset, so the indexed collections stay in step. When fourced is true, an empty
        /// selection is skipped silently; the menu passes false to show a message.
        /// </summary>
        public void deleteCurrentAnalyser(Boolean fourced = true)
        {
            if (FileLoaded)
            {
                if (CurrSelectedAnalyserIndex != -1)
                {
                    measureControl1.RemoveCurrentAnalyser();
                    remarkControl1.RemoveStaticLabel(CurrSelectedAnalyserIndex);
                    App._PictureAnalysis.Analysers.RemoveAt(CurrSelectedAnalyserIndex);
                    analyserList.RemoveAt(CurrSelectedAnalyserIndex);
                    remarkControl1.RemoveMark(CurrSelectedAnalyserIndex);
                    RemoveAnalyserHistogram(CurrSelectedAnalyserIndex);
                    CurrSelectedAnalyserIndex = -1;
                    _ParametersChanged |= 4;
                }
                else
                {
                    if (!fourced)
                    {
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_ChooseAnalyserFirstError"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The private delegate lets the report branch invoke subscribers directly, while outside
        /// code can only add and remove handlers through OnReportOutput.
        /// </summary>
        private EventHandler _reportOutput;

        public event EventHandler OnReportOutput
        {
            add { _reportOutput += value; }
            remove { _reportOutput -= value; }
        }

        public void SetRemarkChanged()
        {
            // Sets bit 2 so the next save writes the remark; the other bits are kept.
            _ParametersChanged |= 2;
        }

        /// <summary>
        /// After an add, _AddAnalyser marks the newest analyser, at index count minus one (count 3
        /// gives index 2), for SetAnalyserState(true, true) on its first load; the flag is then
        /// cleared. An analyser that reloads while selected gets the same state call again.
        /// </summary>
        private void measureControl1_OnAnalyserLoaded(object sender, int index)
        {
            if (_AddAnalyser || index == CurrSelectedAnalyserIndex)
            {
                if (_AddAnalyser)
                {
                    measureControl1.SetAnalyserState((short)(measureControl1.GetAnalysersCount() - 1), true, true);
                    _AddAnalyser = false;
                }
                if (index == CurrSelectedAnalyserIndex)
                {
                    measureControl1.SetAnalyserState((short)CurrSelectedAnalyserIndex, true, true);
                }
            }
        }
    }
}
