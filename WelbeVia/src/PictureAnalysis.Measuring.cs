/*
 * Handles the interactive measuring layer over a loaded thermal image: the star-based importance
 * rating, drawing the image's analysers (spot, rectangle, circle, line, polygon, two-point delta)
 * on measureControl1 with their labels and marks on remarkControl1, and computing each analyser's
 * maximum, minimum and average temperature. Positions move between screen space and image pixel
 * space through two factors, ActualWidth/imageWidth and ActualHeight/imageHeight. analyserList
 * holds display-side copies of App._PictureAnalysis.Analysers, and the two lists, the analyser
 * indices in measureControl1 and the label and mark indices in remarkControl1 must all stay in the
 * same order. Edits set bits in _ParametersChanged: 0x01 for the importance level and 0x04 for
 * analyser geometry. Hovering shows the temperature under the pointer, and holding the right
 * button adds a magnifier built from the raw Y8 data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using PelmeVik.MeasureControlLib;

namespace WelbeVia
{
    public partial class PictureAnalysis : UserControl
    {
        /// <summary>
        /// Clicking the star at zero-based position k in ImportantLevelContainer fills stars 0..k
        /// opaque yellow, makes the rest transparent, and stores the one-based level k+1. For
        /// example, clicking the third star fills three stars and sets level 3. The event is marked
        /// handled so that handlers further up the visual tree don't also act on this click.
        /// </summary>
        private void pentacle1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (FileLoaded)
            {
                Microsoft.Expression.Shapes.RegularPolygon star = sender as Microsoft.Expression.Shapes.RegularPolygon;

                // The star's index in the container is the zero-based level, so every child of
                // ImportantLevelContainer is expected to be a RegularPolygon, in rating order.
                int currLevel = ImportantLevelContainer.Children.IndexOf(star);

                for (int i = 0; i < ImportantLevelContainer.Children.Count; i++)
                {
                    // Unlit stars keep the same yellow with alpha 0 rather than losing their fill.
                    // A transparent brush still takes hit tests, so an unlit star can still be
                    // clicked.
                    if (i <= currLevel)
                    {
                        (ImportantLevelContainer.Children[i] as Microsoft.Expression.Shapes.RegularPolygon).Fill = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0x00));
                    }
                    else
                    {
                        (ImportantLevelContainer.Children[i] as Microsoft.Expression.Shapes.RegularPolygon).Fill = new SolidColorBrush(Color.FromArgb(0x00, 0xff, 0xff, 0x00));
                    }
                }
                // The level is written back and flagged as changed only when it differs, so
                // clicking the current level again doesn't mark the parameters as modified.
                if (_CurrImageData.ImportantLevel != (currLevel + 1))
                {
                    _CurrImageData.ImportantLevel = currLevel + 1;
                    App._PictureAnalysis.SetImportantLevel(_CurrImageData.ImportantLevel);
                    _ParametersChanged |= 0x01;
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Resets the importance rating to 0 and clears every star. The stars are repainted even
        /// when the level was already 0, but the dirty flag is set only on a real change.
        /// </summary>
        private void ImportantContent_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (FileLoaded)
            {
                if (_CurrImageData.ImportantLevel != 0)
                {
                    _CurrImageData.ImportantLevel = 0;
                    App._PictureAnalysis.SetImportantLevel(_CurrImageData.ImportantLevel);
                    _ParametersChanged |= 0x01;
                }
                for (int i = 0; i < ImportantLevelContainer.Children.Count; i++)
                {
                    (ImportantLevelContainer.Children[i] as Microsoft.Expression.Shapes.RegularPolygon).Fill = new SolidColorBrush(Color.FromArgb(0x00, 0xff, 0xff, 0x00));
                }
            }
        }

        #region 测温分析器
        /// <summary>
        /// 从当前图像文件中重新获取温度分析器，并判断是否需要重新创建新的分析器
        /// </summary>
        /// <param name="created"></param>
        public void RefreshAnalysers(bool created)
        {
            // Old labels, marks and analysers are all cleared before new ones are added, so the
            // controls' indices restart at 0 and line up with analyserList.
            if (FileLoaded)
            {
                this.measureControl1.Visibility = Visibility.Visible;
                this.remarkControl1.Visibility = Visibility.Visible;

                this.remarkControl1.ClearAllStaticLabel();
                this.remarkControl1.ClearAllMarks();

                // A control that has only just been made visible can report ActualWidth and
                // ActualHeight of 0 until layout runs. UpdateLayout refreshes them before they are
                // used as scale factors.
                this.measureControl1.UpdateLayout();
                this.measureControl1.ClearAllAnalysers();

                // Image pixel to screen factor. With a 640-wide control and a 320-wide image,
                // scaleX is 2, so pixel x 10 is drawn at x 20.
                double scaleX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
                double scaleY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;

                // When created is true, analyserList is rebuilt from the image's analysers. When
                // it is false, the existing entries and their edited parameters are kept and only
                // redrawn. The geometry below is still read from App._PictureAnalysis.Analysers by
                // the same index, so the two lists must have the same length and order.
                if (created)
                {
                    this.analyserList.Clear();

                    for (int i = 0; i < App._PictureAnalysis.Analysers.Count; i++)
                    {
                        AnalyserStruct temp = new AnalyserStruct();
                        temp.dwFormat = App._PictureAnalysis.Analysers[i].dwFormat;
                        temp.Emiss = App._PictureAnalysis.Analysers[i].Emiss;
                        temp.Emiss_Index = App._PictureAnalysis.Analysers[i].Emiss_Index;
                        temp.Distance = App._PictureAnalysis.Analysers[i].Distance;
                        // Distance keeps the raw value, and DistanceWithUnit holds it converted to
                        // the current distance unit for display.
                        temp.DistanceWithUnit = UnitTransfer.DistanceTransferF(temp.Distance, _currDistanceUnit);
                        temp.Humidity=App._PictureAnalysis.Analysers[i].Humidity;
                        temp.ReflectT=App._PictureAnalysis.Analysers[i].ReflectT;
                        temp.RemarkDirection = App._PictureAnalysis.Analysers[i].RemarkDirection;
                        temp.description = App._PictureAnalysis.Analysers[i].description;
                        temp.AlarmType = App._PictureAnalysis.Analysers[i].alarm_type;
                        // The stored alarm limits are divided by 10, so a raw alarm_high of 355
                        // becomes a HighAlarmT of 35.5.
                        temp.HighAlarmT = (float)App._PictureAnalysis.Analysers[i].alarm_high / 10.0f;
                        temp.LowAlarmT = (float)App._PictureAnalysis.Analysers[i].alarm_low / 10.0f;
                        temp.TempUnit = this._currTempUnit;
                        this.analyserList.Add(temp);
                    }
                }

                List<AnalyserFormat> points = new List<AnalyserFormat>();

                for (int i = 0; i < this.analyserList.Count; i++)
                {
                    AnalyserFormat temp = new AnalyserFormat();
                    // Maps the stored integer format to AnalyserType. A value matching none of the
                    // six cases leaves type as the switch found it.
                    switch (this.analyserList[i].dwFormat)
                    {
                        case (int)AnalyserType.Spot:
                            temp.type = AnalyserType.Spot;
                            break;
                        case (int)AnalyserType.Rect:
                            temp.type = AnalyserType.Rect;
                            break;
                        case (int)AnalyserType.Circle:
                            temp.type = AnalyserType.Circle;
                            break;
                        case (int)AnalyserType.Line:
                            temp.type = AnalyserType.Line;
                            break;
                        case (int)AnalyserType.Polygon:
                            temp.type = AnalyserType.Polygon;
                            break;
                        case (int)AnalyserType.DeltaTwo:
                            temp.type = AnalyserType.DeltaTwo;
                            break;
                    }
                    List<Point> localVertextes = new List<Point>();
                    for (int j = 0; j < App._PictureAnalysis.Analysers[i].pointList.Count; j++)
                    {
                        // Vertices are kept in image pixels and scaled into control coordinates
                        // for drawing.
                        localVertextes.Add(new Point(scaleX * App._PictureAnalysis.Analysers[i].pointList[j].x, scaleY * App._PictureAnalysis.Analysers[i].pointList[j].y));
                    }
                    temp.points = localVertextes;
                    temp.remark_direction = this.analyserList[i].RemarkDirection;
                    temp.description = this.analyserList[i].description;
                    points.Add(temp);
                }

                // TempShowComb index 6 is the "no label" mode, which is why Comb_SelectionChanged
                // also clears static labels at that index.
                if (this.TempShowComb.SelectedIndex != 6)
                {
                    this.remarkControl1.AddStaticLabels(points);
                }
                // Analysers are added in analyserList order, so analyser i in measureControl1
                // corresponds to analyserList[i].
                this.measureControl1.AddAnalysers(points);
                
                // SetMark measures each analyser to place its max/min marks. It skips spots, delta
                // analysers and show type 3, which is why the next loop measures every analyser
                // again before writing label text.
                for (int i = 0; i < this.analyserList.Count; i++)
                {
                    this.SetMark(i, true);
                }

                for (int i = 0; i < this.analyserList.Count; i++)
                {
                     // MeasureAnalyserT must run before SetStaticLabelTxt, which reads the MaxT,
                     // MinT and AvgT it stores.
                     this.MeasureAnalyserT(i);
                     this.SetStaticLabelTxt(i);
                }
                // 垃圾回收
                GC.Collect();
                // Forces a full collection and waits for pending finalizers so the visuals of the
                // cleared analysers are released right away.
                GC.WaitForPendingFinalizers();
            }
        }

        // 测量分析器的最高和最低温度位置
        private Point[] MeasureAnalyserT(int index)
        {
            // Samples the analyser's region row by row. Region points (control coordinates) are
            // converted to image pixels and grouped into runs that share a row, skipping a column
            // equal to the previous one. Each run is measured when the row changes or at the last
            // point. Example with scale 2 and points (10,4),(11,4),(12,4),(10,6): the rows are
            // 2,2,2,3 and the columns are 5, Round(5.5)=6 and 6 (a duplicate, dropped), then 5.
            // That gives pixels (5,2),(6,2),(5,3) and pointCount 3. An out-of-range index returns
            // null.
            if ((index >= 0) && (index < this.analyserList.Count))
            {
                Point[] collectPoints = new Point[2];// collectPoints[0] contains the maxT point position, collectPoints[1] contains the minT point position

                double scaleX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
                double scaleY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;

                AnalyserStruct analyser = analyserList[index];

                // The region's points are in control coordinates, so they are divided by the scale
                // factors below to get pixel indices.
                Point[] region = this.measureControl1.GetAnalyserRegion(index, true);
               
                // Starting from the extreme float values means the first sampled pixel sets both
                // max and min. With an empty region they stay at these values, pointCount stays 0,
                // and AvgT becomes NaN.
                float MaxTCollect = float.MinValue;
                float MinTCollect = float.MaxValue;

                short xTemp, yTemp;
                double sumT = 0;
                int pointCount = 0;
                float tempT;

                // Each analyser is measured with its own emissivity, distance, humidity and
                // reflected temperature, not the image-wide values.
                int localEmiss=analyser.Emiss; 

                // -1 marks that no row has been started yet, so the first point opens the first
                // run.
                short currRow = -1;
                List<short> rowPoints = new List<short>();
                List<int> rowIndex = new List<int>();

                for (int i = 0; i < region.Length; i++)
                {
                    if (currRow == -1)
                    {
                        currRow = (short)Math.Round(region[i].Y / scaleY);
                        rowPoints.Add((short)Math.Round(region[i].X / scaleX));
                        rowIndex.Add(i);
                    }
                    else
                    {
                        yTemp = (short)Math.Round(region[i].Y / scaleY);
                        if (currRow == yTemp)
                        {
                            xTemp = (short)Math.Round(region[i].X / scaleX);
                            // Duplicates are checked only against the last column added. Upscaling
                            // maps several neighbouring screen points to one pixel, and this keeps
                            // that pixel from being counted twice in a row.
                            if (rowPoints[rowPoints.Count - 1] != xTemp)
                            {
                                rowPoints.Add(xTemp);
                                rowIndex.Add(i);
                            }
                        }
                        else
                        {
                            // The row has changed, so every pixel gathered for the previous row is
                            // measured before a new run starts with the current point.
                            for (int j = 0; j < rowPoints.Count; j++)
                            {
                                App._PictureAnalysis.GetTemperature(rowPoints[j], currRow, localEmiss, analyser.Distance, analyser.Humidity, analyser.ReflectT, out tempT);
                                if (tempT > MaxTCollect)
                                {
                                    MaxTCollect = tempT;
                                    // collectPoints keeps the screen-space region point, which is
                                    // used to place the mark, while MaxTPos keeps the image pixel.
                                    // The strict comparison means the first pixel reached wins a
                                    // tie.
                                    collectPoints[0] = region[rowIndex[j]];
                                    analyser.MaxTPos = new Point(rowPoints[j], currRow);
                                }
                                if (tempT < MinTCollect)
                                {
                                    MinTCollect = tempT;
                                    collectPoints[1] = region[rowIndex[j]];
                                    analyser.MinTPos = new Point(rowPoints[j], currRow);
                                }
                                sumT += tempT;
                                pointCount++;
                            }
                            // The point that ended the previous row becomes the first member of
                            // the new run.
                            currRow = yTemp;
                            rowPoints.Clear();
                            rowIndex.Clear();
                            xTemp = (short)Math.Round(region[i].X / scaleX);
                            rowPoints.Add(xTemp);
                            rowIndex.Add(i);
                        }
                    }
                    // At the last point the open run is flushed. Without this, the pixels of the
                    // final row would never be measured.
                    if (i == (region.Length - 1))
                    {
                        for (int j = 0; j < rowPoints.Count; j++)
                        {
                            App._PictureAnalysis.GetTemperature(rowPoints[j], currRow, localEmiss, analyser.Distance, analyser.Humidity, analyser.ReflectT, out tempT);
                            if (tempT > MaxTCollect)
                            {
                                MaxTCollect = tempT;
                                collectPoints[0] = region[rowIndex[j]];
                                analyser.MaxTPos = new Point(rowPoints[j], currRow);
                            }
                            if (tempT < MinTCollect)
                            {
                                MinTCollect = tempT;
                                collectPoints[1] = region[rowIndex[j]];
                                analyser.MinTPos = new Point(rowPoints[j], currRow);
                            }
                            sumT += tempT;
                            pointCount++;
                        }
                        rowPoints.Clear();
                        rowIndex.Clear();
                    }
                }

                analyser.MaxT = MaxTCollect;
                analyser.MinT = MinTCollect;

                // For a two-point delta analyser, AvgT holds the spread, max minus min, rather
                // than a mean.
                if (analyser.dwFormat == (int)AnalyserType.DeltaTwo)
                {
                    analyser.AvgT = MaxTCollect - MinTCollect;
                }
                else
                {
                    analyser.AvgT = (float)(sumT / pointCount);
                }
                // The updated analyser is stored back at its index so later label and alarm code
                // reads the new values.
                analyserList[index] = analyser;
                return collectPoints;
            }
            return null;
        }

        /// <summary>
        /// Syncs a grid selection made by the user into measureControl1. When the selection was
        /// pushed from the control (_outerTrigger set), the flag is consumed and the change is not
        /// echoed back.
        /// </summary>
        private void AnalysersDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._outerTrigger)
            {
                this._outerTrigger = false;
                return;
            }
            else
            {
                // A non-empty selection selects the same analyser in measureControl1. An emptied
                // selection is reset to the control's selection, so the grid can't be deselected
                // on its own.
                if(e.AddedItems.Count>0)
                {
                    this.measureControl1.SetAnalyserState((short)AnalysersDataGrid.SelectedIndex, true, false);
                    CurrSelectedAnalyserIndex = this.AnalysersDataGrid.SelectedIndex;
                }
                else
                {
                    this.AnalysersDataGrid.SelectedIndex = this.measureControl1.GetSelectedAnalyserIndex();//重新设置
                }
            }//不是外部改变引起
            // This is reached only for selections that did not come from the control, because the
            // outer-trigger path returns early.
            if (!_doubleClickTimer.Enabled)
            {
                _doubleClickTimer.Start();
            }
        }

        /// <summary>
        /// Selected analyser index, with -1 meaning none. When it changes, the temperature-line
        /// menu entry is shown only if the selected analyser is a Line. The -1 check keeps
        /// analyserList from being indexed with -1.
        /// </summary>
        private int CurrSelectedAnalyserIndex
        {
            get { return this._CurrSelectedAnalyserIndex; }
            set
            {
                if (this._CurrSelectedAnalyserIndex != value)
                {
                    this._CurrSelectedAnalyserIndex = value;
                    //看看是哪种分析器
                    if ((this._CurrSelectedAnalyserIndex != -1) && (analyserList[this._CurrSelectedAnalyserIndex].dwFormat == (int)AnalyserType.Line))
                    {
                        this.Menu_analyser_tempLine.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Menu_analyser_tempLine.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the user selects an analyser on the image. _outerTrigger is set before the
        /// grid's SelectedIndex changes so that AnalysersDataGrid_SelectionChanged skips sending
        /// the change back to measureControl1.
        /// </summary>
        private void measureControl1_OnAnalyserSelectionChanged(object sender, EventArgs e)
        {
            CurrSelectedAnalyserIndex = this.measureControl1.GetSelectedAnalyserIndex();
            _outerTrigger = true;
            this.AnalysersDataGrid.SelectedIndex = CurrSelectedAnalyserIndex;
        }

        //设置测温分析器的移动改变
        private void measureControl1_OnAnalyserPositionChanged(object sender, int index)
        {
            // Runs after an analyser is moved or reshaped. It measures first so the label text
            // uses the new area, then moves the label to the new vertices.
            this.MeasureAnalyserT(index);
            this.SetStaticLabelTxt(index);
            this.remarkControl1.SetStaticLabelPos(index, this.measureControl1.GetAnalyserVertex(index));
            //修改分析器列表中列表项的数据
            double scaleX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
            double scaleY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;
            // The new vertices are written back into the image's analyser data in pixel
            // coordinates, so a later RefreshAnalysers redraws the moved shape. With scale 2,
            // vertex (21,9) is stored as (Round(10.5)=10, Round(4.5)=4), using .NET's
            // round-half-to-even.
            App._PictureAnalysis.Analysers[index].pointList.Clear();
            List<Point> postPoints = this.measureControl1.GetAnalyserVertex(index);
            for (int j = 0; j < postPoints.Count; j++)
            {
                PictureAnalysisFactory.POINT tempPoint = new PictureAnalysisFactory.POINT();
                Point tempP = postPoints[j];
                tempPoint.x = (int)Math.Round(tempP.X / scaleX);
                tempPoint.y = (int)Math.Round(postPoints[j].Y / scaleY);
                App._PictureAnalysis.Analysers[index].pointList.Add(tempPoint);
            }
            // Passing false moves the existing marks for this index instead of adding new ones.
            this.SetMark(index, false);
            _ParametersChanged |= 0x04;

            this.RefreshAnalyserHistogram(index);
        }


        /// <summary>
        /// While measureControl1 reports an inner operation, every label and mark is hidden. When
        /// it ends they are shown again, and a synthetic mouse move refreshes the hover label at
        /// the current pointer position.
        /// </summary>
        private void measureControl1_OnInnerOperationStatusChanged(object sender, EventArgs e)
        {
            if (!this.measureControl1.IsInnerOperationOn)
            {
                this.measureControl1_MouseMove(this.measureControl1, new MouseEventArgs(Mouse.PrimaryDevice, 0));
                this.remarkControl1.SetAllStaticLabelVisible(true);
                this.remarkControl1.SetAllMarksVisible(true);
                this.remarkControl1.SetAllSpecialMarksVisible(true);
            }
            else
            {
                this.remarkControl1.SetMoveableLabelVisible(false);
                this.remarkControl1.SetAllStaticLabelVisible(false);
                this.remarkControl1.SetAllMarksVisible(false);
                this.remarkControl1.SetAllSpecialMarksVisible(false);
            }
        }
        ///////////////////////////
        // Points Remark On Measure Control
        private void measureControl1_MouseMove(object sender, MouseEventArgs e)
        {
            // Shows the temperature under the pointer. If the pointer is over one or more
            // analysers, the first one's parameters are used. Otherwise the image-wide emissivity,
            // distance and humidity are used with a reflected temperature of 0.
            if (FileLoaded && !this.measureControl1.IsInnerOperationOn)
            {
                double scaleX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
                double scaleY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;

                Point currP = e.GetPosition(this.measureControl1);
                
                // Converts the pointer to a pixel. With scale 2, pointer (101,40) gives x
                // Round(50.5)=50 and y 20.
                short xTemp = (short)Math.Round(currP.X / scaleX);
                short yTemp = (short)Math.Round(currP.Y / scaleY);

                String str="";
                // Rounding at the right or bottom edge can give exactly imageWidth or imageHeight,
                // one past the last pixel, so the range is checked before reading a temperature.
                if ((xTemp < App._PictureAnalysis.imageParam.imageWidth) && (yTemp < App._PictureAnalysis.imageParam.imageHeight) && (xTemp >= 0) && (yTemp >= 0))
                {
                    //获取此点温度，将字符串赋给str
                    float t=0;
                    List<int> localIndex=this.measureControl1.IsPositionOnControl(currP);
                    if(localIndex.Count>0)
                    {
                        int localEmiss=analyserList[localIndex[0]].Emiss;
                        App._PictureAnalysis.GetTemperature(xTemp, yTemp, localEmiss, analyserList[localIndex[0]].Distance, analyserList[localIndex[0]].Humidity, analyserList[localIndex[0]].ReflectT, out t);
                    }
                    else
                    {
                        App._PictureAnalysis.GetTemperature(xTemp, yTemp, App._PictureAnalysis.imageParam.emiss,
                            App._PictureAnalysis.imageParam.distance, App._PictureAnalysis.imageParam.Humidity, 0, out t);
                    }

                    str = UnitTransfer.TempTransferS(t,_currTempUnit);  
                    
                    this.remarkControl1.SetMoveableLabel(currP.X, currP.Y, str);
                }
                else
                {
                    this.remarkControl1.SetMoveableLabelVisible(false);
                }

                if (this._mouseRightButtonDown)
                {
                    // 图像放大处理
                    BitmapPalette palette = PaletteManager.GetPalette(_CurrImageData.paletteIndex,(PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                    remarkControl1.SetMoveableLabelVisible(false);

                    // 获取放大镜像素范围（数据为24位彩色图像素用于屏显）
                    int w = (int)(magnifierContainer.Width / MagnifierZoom);    // 放大倍数=控件宽度/放大镜像素宽度
                    int h = (int)(magnifierContainer.Height / MagnifierZoom);   // 放大倍数=控件高度/放大镜像素高度
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                    for (int indexH = 0; indexH < h; indexH++)
                    {
                        // The window is centred on the pointer pixel. With h 20, bitmap row 0 is
                        // image row yTemp-10. Rows and columns outside the image are skipped and
                        // left unset in the bitmap.
                        int py = indexH - h / 2 + yTemp;
                        if ((py < 0) || (py >= App._PictureAnalysis.imageParam.imageHeight)) continue;
                        for (int indexW = 0; indexW < w; indexW++)
                        {
                            int px = indexW - w / 2 + xTemp;
                            if ((px < 0) || (px >= App._PictureAnalysis.imageParam.imageWidth)) continue;

                            // 从当前原始数据提取灰度数据设置放大镜显示效果
                            Color colorTemp = palette.Colors[App._PictureAnalysis.Y8Data[py * App._PictureAnalysis.imageParam.imageWidth + px]];
                            System.Drawing.Color pixelColor = System.Drawing.Color.FromArgb(colorTemp.R, colorTemp.G, colorTemp.B);
                            bitmap.SetPixel(indexW, indexH, pixelColor);
                        }
                    }


                    // GetHbitmap allocates a GDI bitmap handle that the garbage collector doesn't
                    // free. DeleteObject releases it once the BitmapSource has been built from it.
                    IntPtr ip = bitmap.GetHbitmap();
                    ImageBrush magnifiImg = new ImageBrush(System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));
                    magnifiImg.Stretch = Stretch.Fill; 

                    magnifierContainer.Background = magnifiImg;
                    DeleteObject(ip);


                    // 获取放大镜完整显示位置
                    magnifier.Visibility = Visibility.Visible;
                    // The magnifier normally opens below and to the right of the pointer and flips
                    // left or up when it would cross the control's right or bottom edge. With a
                    // 640-wide control, a 200-wide magnifier and pointer x 500, 700 > 640, so its
                    // left edge goes to 300.
                    if (((currP.X + magnifier.Width) <= this.measureControl1.ActualWidth) &&
                        ((currP.Y + magnifier.Height) <= this.measureControl1.ActualHeight))
                    {
                        magnifier.Margin = new Thickness(currP.X, currP.Y, 0, 0);
                    }
                    else if (((currP.X + magnifier.Width) > this.measureControl1.ActualWidth)
                        && ((currP.Y + magnifier.Height) > this.measureControl1.ActualHeight))
                    {
                        magnifier.Margin = new Thickness(currP.X - magnifier.Width, currP.Y - magnifier.Height, 0, 0);
                    }
                    else if ((currP.X + magnifier.Width) > this.measureControl1.ActualWidth)
                    {
                        magnifier.Margin = new Thickness(currP.X - magnifier.Width, currP.Y, 0, 0);
                    }
                    else if ((currP.Y + magnifier.Height) > this.measureControl1.ActualHeight)
                    {
                        magnifier.Margin = new Thickness(currP.X, currP.Y - magnifier.Height, 0, 0);
                    }

                    // The magnifier caption is updated only when the pointer is over the image.
                    // Otherwise it keeps its last text.
                    if ((xTemp < App._PictureAnalysis.imageParam.imageWidth) && (yTemp < App._PictureAnalysis.imageParam.imageHeight) && (xTemp >= 0) && (yTemp >= 0))
                    {
                        magnifier_Txt.Text = str;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the hover label and, if the magnifier is open, closes it. Passing null skips the
        /// follow-up mouse move, which needs a pointer position.
        /// </summary>
        private void measureControl1_MouseLeave(object sender, MouseEventArgs e)
        {
            if (FileLoaded)
            {
                this.remarkControl1.SetMoveableLabelVisible(false);
            }
            if (this._mouseRightButtonDown)
            {
                measureControl1_MouseRightButtonUp(this.measureControl1, null);
            }
        }

        /// <summary>
        /// Sets the magnifier flag and runs the mouse-move logic at once so the magnifier appears
        /// without waiting for the pointer to move. MouseButtonEventArgs is a MouseEventArgs, so it
        /// can be passed straight through.
        /// </summary>
        private void measureControl1_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (FileLoaded && !this._mouseRightButtonDown)
            {
                this._mouseRightButtonDown = true;
                measureControl1_MouseMove(sender, e);
            }
        }

        /// <summary>
        /// Closes the magnifier and, when real event args are given, reruns the mouse-move logic to
        /// restore the hover label that the magnifier path hid.
        /// </summary>
        private void measureControl1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this._mouseRightButtonDown)
            {
                this._mouseRightButtonDown = false;
                this.magnifier.Visibility = Visibility.Collapsed;
                if (e != null)
                {
                    measureControl1_MouseMove(sender, e);
                }
            }
        }

        /// <summary>
        /// Show types as used by SetMark: 0 shows max and min marks, 1 max only, 2 min only, 3
        /// none. All marks are cleared first because SetMark with add=true only appends.
        /// </summary>
        public void ChangeAnalysersRemarkShowType(int type)
        {
            this._currAnalysersRemarkShowType = type;
            this.remarkControl1.ClearAllMarks();
            for (int i = 0; i < analyserList.Count; i++)
            {
                SetMark(i, true);
            }
        }

        public void ChangeImageRemarkShowType(int type)
        {
            this._currImageRemarkShowType = type;
            this.remarkControl1.ClearAllSpecialMarks();
            this.SetImageRemark();
        }
        /// <summary>
        /// Places whole-image hot and cold markers from imageMeasureTParam, scaled from pixels to
        /// the control. Type 0 adds red max with id 0 and blue min with id 1, type 1 adds red max
        /// only, and type 2 adds blue min only with id 0. Any other type leaves no markers.
        /// </summary>
        public void SetImageRemark()
        {
            if (FileLoaded)
            {
                double scaleX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
                double scaleY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;
                PictureAnalysisFactory.ImageMeasureTParam imageTemp = App._PictureAnalysis.imageMeasureTParam;
                remarkControl1.ClearAllSpecialMarks();
                if (_currImageRemarkShowType == 0)
                {
                    remarkControl1.AddSpecialMark(imageTemp.maxTPos.x * scaleX, imageTemp.maxTPos.y * scaleY, Colors.Red, 0);
                    remarkControl1.AddSpecialMark(imageTemp.minTPos.x * scaleX, imageTemp.minTPos.y * scaleY, Colors.Blue, 1);
                }
                else if (_currImageRemarkShowType == 1)
                {
                    remarkControl1.AddSpecialMark(imageTemp.maxTPos.x * scaleX, imageTemp.maxTPos.y * scaleY, Colors.Red, 0);
                }
                else if (_currImageRemarkShowType == 2)
                {
                    remarkControl1.AddSpecialMark(imageTemp.minTPos.x * scaleX, imageTemp.minTPos.y * scaleY, Colors.Blue, 0);
                }
            }
        }

        // Remark Checkbox Events (Analyser) , combox box
        private void Comb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the handler running before remarkControl1 exists, such as while the
            // XAML is still loading.
            if (this.remarkControl1 != null)
            {
                ComboBox comb=sender as ComboBox;
                // Only TempShowComb is handled here. Any other combo box routed to this handler
                // has no effect.
                if (comb.Name == "TempShowComb")
                {
                    //setStaticLabelTxt
                    if (this.TempShowComb.SelectedIndex == 6)
                    {
                        this.remarkControl1.ClearAllStaticLabel();
                    }
                    else
                    {
                        // Labels are rebuilt only when their count differs from the analyser
                        // count, for example after mode 6 cleared them. Otherwise the existing
                        // labels just get new text below.
                        if (this.analyserList.Count != this.remarkControl1.GetStaticLabelCount())
                        {
                            List<AnalyserFormat> points = new List<AnalyserFormat>();
                            for (int i = 0; i < this.analyserList.Count; i++)
                            {
                                AnalyserFormat temp = new AnalyserFormat();
                                switch (this.analyserList[i].dwFormat)
                                {
                                    case (int)AnalyserType.Spot:
                                        temp.type = AnalyserType.Spot;
                                        break;
                                    case (int)AnalyserType.Rect:
                                        temp.type = AnalyserType.Rect;
                                        break;
                                    case (int)AnalyserType.Circle:
                                        temp.type = AnalyserType.Circle;
                                        break;
                                    case (int)AnalyserType.Line:
                                        temp.type = AnalyserType.Line;
                                        break;
                                    case (int)AnalyserType.Polygon:
                                        temp.type = AnalyserType.Polygon;
                                        break;
                                    case (int)AnalyserType.DeltaTwo:
                                        temp.type = AnalyserType.DeltaTwo;
                                        break;
                                }
                                double scaleX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
                                double scaleY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;
                                List<Point> localVertextes = new List<Point>();
                                for (int j = 0; j < App._PictureAnalysis.Analysers[i].pointList.Count; j++)
                                {
                                    localVertextes.Add(new Point(scaleX * App._PictureAnalysis.Analysers[i].pointList[j].x, scaleY * App._PictureAnalysis.Analysers[i].pointList[j].y));
                                }
                                temp.points = localVertextes;
                                temp.description = this.analyserList[i].description;
                                points.Add(temp);
                            }
                            this.remarkControl1.AddStaticLabels(points);
                        }


                        // Rewrites every label so it matches the newly chosen display mode.
                        for (int i = 0; i < this.analyserList.Count; i++)
                        {
                            this.SetStaticLabelTxt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds (add true) or moves (add false) the max/min marks for one analyser, keyed by its
        /// index, using the screen points from MeasureAnalyserT. Spots, delta analysers and show
        /// type 3 get no marks.
        /// </summary>
        private void SetMark(int index, bool add)
        {
            if ((this._currAnalysersRemarkShowType != 3) && (analyserList[index].dwFormat != (int)AnalyserType.DeltaTwo)&&(analyserList[index].dwFormat!=(int)AnalyserType.Spot))//point no mark points
            {
                Point[] collectPoints = this.MeasureAnalyserT(index);
                if (this._currAnalysersRemarkShowType == 0)
                {
                    if (add)
                    {
                        remarkControl1.AddMark(collectPoints[0].X, collectPoints[0].Y, Colors.Red, index);
                        remarkControl1.AddMark(collectPoints[1].X, collectPoints[1].Y, Colors.Blue, index);
                    }
                    else
                    {
                        remarkControl1.ModifyMark(collectPoints[0].X, collectPoints[0].Y, Colors.Red, index);
                        remarkControl1.ModifyMark(collectPoints[1].X, collectPoints[1].Y, Colors.Blue, index);
                    }
                }
                else if (this._currAnalysersRemarkShowType == 1)
                {
                    if (add)
                    {
                        remarkControl1.AddMark(collectPoints[0].X, collectPoints[0].Y, Colors.Red, index);
                    }
                    else
                    {
                        remarkControl1.ModifyMark(collectPoints[0].X, collectPoints[0].Y, Colors.Red, index);
                    }
                }
                else if (this._currAnalysersRemarkShowType == 2)
                {
                    if (add)
                    {
                        remarkControl1.AddMark(collectPoints[1].X, collectPoints[1].Y, Colors.Blue, index);
                    }
                    else
                    {
                        remarkControl1.ModifyMark(collectPoints[1].X, collectPoints[1].Y, Colors.Blue, index);
                    }
                }
            }
        }
        /// <summary>
        /// Writes one analyser's label. First it derives alarm flags from AlarmType (1 high limit,
        /// 2 low limit, 3 both): bit 1 is set when MaxT exceeds HighAlarmT and bit 2 when MinT
        /// falls below LowAlarmT. For example, AlarmType 3 with MaxT 40, HighAlarmT 35, MinT 20 and
        /// LowAlarmT 10 gives alarmType 1.
        /// </summary>
        private void SetStaticLabelTxt(int index)
        {
            Int32 alarmType = 0;
            switch(this.analyserList[index].AlarmType)
            {
                case 1:
                    if(this.analyserList[index].MaxT>this.analyserList[index].HighAlarmT)
                    {
                        alarmType = 1;
                    }
                    break;
                case 2:
                    if (this.analyserList[index].MinT < this.analyserList[index].LowAlarmT)
                    {
                        alarmType = 2;
                    }
                    break;
                case 3:
                    if (this.analyserList[index].MaxT > this.analyserList[index].HighAlarmT)
                    {
                        alarmType = 1;
                    }
                    if (this.analyserList[index].MinT < this.analyserList[index].LowAlarmT)
                    {
                        alarmType+=2;
                    }
                    break;
                default: break;
            }

            // In alarm, the analyser is drawn in its special state and the label shows how far
            // each limit is exceeded. Both values are converted to the current unit before
            // subtracting, so the difference is in that unit's degrees.
            if (alarmType != 0)
            {
                this.measureControl1.SetSpecialState(index, true);

                string specialDescription="";

                if (alarmType == 1)
                {
                    specialDescription = "∧" + UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(this.analyserList[index].MaxT,_currTempUnit) - UnitTransfer.TempTransferF(this.analyserList[index].HighAlarmT,_currTempUnit),_currTempUnit);
                }
                else if (alarmType == 2)
                {
                    specialDescription = "∨" + UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(this.analyserList[index].LowAlarmT, _currTempUnit) - UnitTransfer.TempTransferF(this.analyserList[index].MinT, _currTempUnit), _currTempUnit);
                }
                else if (alarmType == 3)
                {
                    specialDescription = "∧" + UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(this.analyserList[index].MaxT, _currTempUnit) - UnitTransfer.TempTransferF(this.analyserList[index].HighAlarmT, _currTempUnit), _currTempUnit) + ", ∨" + UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(this.analyserList[index].LowAlarmT, _currTempUnit) - UnitTransfer.TempTransferF(this.analyserList[index].MinT, _currTempUnit), _currTempUnit);
                }
                remarkControl1.SetStaticLabelTxt(index, this.analyserList[index].description + " : " + specialDescription);
            }
            else
            {
                // Without an alarm, TempShowComb picks the text: 0 to 2 are description with max,
                // min or average, 3 to 5 are the same values without the description, 6 shows no
                // label, and 7 shows the description only.
                this.measureControl1.SetSpecialState(index, false);

                if (this.TempShowComb.SelectedIndex != 6)
                {
                    if (this.TempShowComb.SelectedIndex == 7)
                    {
                        remarkControl1.SetStaticLabelTxt(index, this.analyserList[index].description);
                    }
                    else
                    {
                        // Delta analysers always show the spread (max minus min). Modes 0 to 2
                        // prefix it with the description, and modes 3 to 5 show it alone.
                        if (this.analyserList[index].dwFormat == (int)AnalyserType.DeltaTwo)
                        {
                            if (this.TempShowComb.SelectedIndex < 3)
                            {

                                remarkControl1.SetStaticLabelTxt(index, this.analyserList[index].description + " : " + UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(this.analyserList[index].MaxT, _currTempUnit) - UnitTransfer.TempTransferF(this.analyserList[index].MinT, _currTempUnit), _currTempUnit));
                            }
                            else
                            {
                                remarkControl1.SetStaticLabelTxt(index, UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(this.analyserList[index].MaxT, _currTempUnit) - UnitTransfer.TempTransferF(this.analyserList[index].MinT, _currTempUnit), _currTempUnit));
                            }
                        }
                        else
                        {
                            if (this.TempShowComb.SelectedIndex == 0)
                            {
                                remarkControl1.SetStaticLabelTxt(index, this.analyserList[index].description + " : " + UnitTransfer.TempTransferS(this.analyserList[index].MaxT, _currTempUnit));
                            }
                            else if (this.TempShowComb.SelectedIndex == 1)
                            {
                                remarkControl1.SetStaticLabelTxt(index, this.analyserList[index].description + " : " + UnitTransfer.TempTransferS(this.analyserList[index].MinT, _currTempUnit));
                            }
                            else if (this.TempShowComb.SelectedIndex == 2)
                            {
                                remarkControl1.SetStaticLabelTxt(index, this.analyserList[index].description + " : " + UnitTransfer.TempTransferS(this.analyserList[index].AvgT, _currTempUnit));
                            }
                            else if (this.TempShowComb.SelectedIndex == 3)
                            {
                                remarkControl1.SetStaticLabelTxt(index, UnitTransfer.TempTransferS(this.analyserList[index].MaxT, _currTempUnit));
                            }
                            else if (this.TempShowComb.SelectedIndex == 4)
                            {
                                remarkControl1.SetStaticLabelTxt(index, UnitTransfer.TempTransferS(this.analyserList[index].MinT, _currTempUnit));
                            }
                            else if (this.TempShowComb.SelectedIndex == 5)
                            {
                                remarkControl1.SetStaticLabelTxt(index, UnitTransfer.TempTransferS(this.analyserList[index].AvgT, _currTempUnit));
                            }
                        }
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Points the first animation of the shared MenuOn storyboard at the hovered grid by name
        /// and starts it. Because the storyboard is shared, only one menu item is animated at a
        /// time.
        /// </summary>
        private void Menu_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid current = sender as Grid;
            (((Storyboard)this.Resources["MenuOn"]).Children[0] as System.Windows.Media.Animation.ColorAnimationUsingKeyFrames).SetValue(Storyboard.TargetNameProperty, current.Name);
            ((Storyboard)this.Resources["MenuOn"]).Begin();
            this.Cursor = System.Windows.Input.Cursors.Hand;//设置光标
        }
        private void Menu_MouseLeave(object sender, MouseEventArgs e)
        {
            // Stopping the storyboard ends the animation. The background is then set to the same
            // colour with alpha 0, which needs Background to be a SolidColorBrush.
            Grid current = sender as Grid;
            ((Storyboard)this.Resources["MenuOn"]).Stop();
            Color bkC = (current.Background as SolidColorBrush).Color;
            current.Background = new SolidColorBrush(Color.FromArgb(0x00, bkC.R, bkC.G, bkC.B));
            this.Cursor = System.Windows.Input.Cursors.Arrow;//设置光标
        }
    }
}
