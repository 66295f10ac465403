/*
 * Displays analyser readings as live line series on a chart, one series per name and statistic
 * type, and exports them with Ctrl+S. Callers add series with addLineSeries, advance the round
 * counter with newRound and push batches of readings through addLineSeriesPoint, which matches
 * each reading to a series by title prefix and type. Each series carries a boxed
 * LineSeriesInformationStruct in its Tag holding the raw history and the positions of the shown
 * maximum and minimum points, so every update has to write that struct back. The Max/Min/Avg check
 * boxes are backed by static flags that outlive a window, and changes are reported through
 * ShowTChanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace WelbeVia
{
    public partial class AnalysersTraceWindow : Window
    {
        /// <summary>
        /// Special is also the value reported through ShowTChanged when a check box with an
        /// unrecognised name raises the event.
        /// </summary>
        public enum LineSeriesType
        {
            Special,
            Max,
            Min,
            Avg
        }

        /// <summary>
        /// Per-series bookkeeping stored in LineSeries.Tag; it is a value type, so any change must
        /// be assigned back to the Tag.
        /// </summary>
        private struct LineSeriesInformationStruct
        {
            public LineSeriesType type;

            /// <summary>
            /// Position in the displayed point collection of the current maximum point, or -1
            /// before the first point arrives.
            /// </summary>
            public Int32 max_index;

            public Int32 min_index;

            /// <summary>
            /// Index into mLineColorList picked when the series is created.
            /// </summary>
            public Int32 line_color_index;

            /// <summary>
            /// Every accepted X value since creation; unlike the displayed points it is never
            /// trimmed, so the text export holds the full history.
            /// </summary>
            public List<long> x_values;

            public List<double> y_values;
        }

        /// <summary>
        /// Set as the series DataContext so that styles and the point-adding code can reach the
        /// series brush.
        /// </summary>
        public struct LineColorStruct
        {
            public System.Windows.Media.Brush LineColor { get; set; }
        }

        /// <summary>
        /// One reading to plot; name is matched as a prefix of a series title, together with type.
        /// </summary>
        public struct LineSeriesPointStruct
        {
            public string name;

            public LineSeriesType type;

            public LineSeriesDataStruct point;
        }

        /// <summary>
        /// Static, so the check box choices persist between instances of the window and are
        /// restored in Window_Loaded.
        /// </summary>
        static bool _showMaxT = false;
        static bool _showMinT = false;
        static bool _showAvgT = false;
        /// <summary>
        /// The chart keeps at most this many points per series; older points are dropped from the
        /// front.
        /// </summary>
        private const int MaxSeriesLinePointCount = 200;
        /// <summary>
        /// Round counter that gates sampling and becomes the X value of every displayed point.
        /// </summary>
        private int m_x_index;
        /// <summary>
        /// Palette of 25 colours that addLineSeries chooses from by looking for an index no
        /// existing series uses.
        /// </summary>
        private static List<Color> mLineColorList = new List<Color>() 
        { 
            Color.FromRgb(255,0,0), Color.FromRgb(0,255,0), Color.FromRgb(0,0,255),
            Color.FromRgb(255,255,0), Color.FromRgb(255,0,255), Color.FromRgb(0,255,255),
            Color.FromRgb(128,128,128), Color.FromRgb(128,128,0), Color.FromRgb(128,0,128),
            Color.FromRgb(0,128,128), Color.FromRgb(128,0,0), Color.FromRgb(0,128,0),
            Color.FromRgb(0,0,128), Color.FromRgb(0,128,255), Color.FromRgb(0,255,128),
            Color.FromRgb(128,255,0), Color.FromRgb(255,128,0), Color.FromRgb(128,0,255),
            Color.FromRgb(255,0,128), Color.FromRgb(255,255,128), Color.FromRgb(128,255,255),
            Color.FromRgb(255,128,255), Color.FromRgb(128,128,255), Color.FromRgb(255,128,128),
            Color.FromRgb(128,255,128)
        };

        public static bool Initialized { get; set; }

        /// <summary>
        /// Writes the backing field only when the value changes; the read value is copied into the
        /// check box when the window loads.
        /// </summary>
        public static bool showMaxT
        {
            set
            {
                if (_showMaxT != value)
                {
                    _showMaxT = value;
                }
            }
            get
            {
                return _showMaxT;
            }
        }

        public static bool showMinT
        {
            set
            {
                if (_showMinT != value)
                {
                    _showMinT = value;
                }
            }
            get
            {
                return _showMinT;
            }
        }

        public static bool showAvgT
        {
            set
            {
                if (_showAvgT != value)
                {
                    _showAvgT = value;
                }
            }
            get
            {
                return _showAvgT;
            }
        }

        public AnalysersTraceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The brush fills the same element that GetChartImage renders, so it also shows in saved
        /// images.
        /// </summary>
        public void setBackgroundImage(Brush image)
        {
            this.layout.Background = image;
        }

        /// <summary>
        /// Resets the round counter on every load, so X values restart at 0 for each window.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ShowMaxT.IsChecked = showMaxT;
            this.ShowMinT.IsChecked = showMinT;
            this.ShowAvgT.IsChecked = showAvgT;
            this.m_x_index = 0;
        }

        /// <summary>
        /// Only even counts let addLineSeriesPoint accept data, so calling this once per round
        /// plots every second round.
        /// </summary>
        public void newRound()
        {
            m_x_index++;
        }
        
        /// <summary>
        /// Returns false when the chart was already empty, so callers can tell whether anything was
        /// removed.
        /// </summary>
        public bool removeAllLineSeries()
        {
            if (this.seriesLines.Series.Count > 0)
            {
                this.seriesLines.Series.Clear();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes every series whose title starts with name, whatever its type; an empty name
        /// matches and removes all of them.
        /// </summary>
        public bool removeLineSeries(String name)
        {
            bool bRet = false;
            for (Int32 i = 0; i < this.seriesLines.Series.Count; i++)
            {
                LineSeries line = this.seriesLines.Series[i] as LineSeries;
                if (null != line && line.Title.ToString().IndexOf(name) == 0)
                {
                    bRet = true;
                    this.seriesLines.Series.RemoveAt(i);
                    // Steps back because RemoveAt shifts the next series into slot i, which would
                    // otherwise be skipped.
                    i--;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Removes only the first series matching both prefix and type, as found by findLineSeries.
        /// </summary>
        public bool removeLineSeries(String name, LineSeriesType type)
        {
            Int32 i = findLineSeries(name, type);
            if (i >= 0)
            {
                this.seriesLines.Series.RemoveAt(i);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the index of the first series whose title begins with name and whose Tag records
        /// the given type, or -1; the Tag is unboxed, so every series must have been created by
        /// addLineSeries.
        /// </summary>
        private Int32 findLineSeries(String name, LineSeriesType type)
        {
            Int32 iRet = -1;
            for (Int32 i = 0; i < this.seriesLines.Series.Count; i++)
            {
                LineSeries line = this.seriesLines.Series[i] as LineSeries;
                if (null != line && line.Title.ToString().IndexOf(name) == 0 && ((LineSeriesInformationStruct)line.Tag).type == type)
                {
                    iRet = i;
                    break;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Returns false without changes if a series with exactly this title exists; the duplicate
        /// check compares whole titles while lookups elsewhere match prefixes.
        /// </summary>
        public bool addLineSeries(String name, LineSeriesType type)
        {      
            for (Int32 i = 0; i < this.seriesLines.Series.Count; i++)
            {
                LineSeries line = (LineSeries)this.seriesLines.Series[i];
                if (line.Title.ToString() == name)
                {
                    return false;
                }
            }
            LineSeries result = new LineSeries();
            result.Title = name;
            //下标参数传递和记录
            LineSeriesInformationStruct infoStruct = new LineSeriesInformationStruct();
            infoStruct.max_index = -1;
            infoStruct.min_index = -1;
            infoStruct.type = type;
            // For each palette index, the inner loop sets bFind only when it reaches the last
            // series with no match, so the assignment ends on the highest unused index. With no
            // series the inner loop never runs and the index stays 0; when all 25 are taken it
            // also stays 0.
            for(Int32 i = 0; i < mLineColorList.Count; i++)
            {
                Boolean bFind = false;
                for (Int32 j = 0; j < this.seriesLines.Series.Count; j++)
                {
                    LineSeries comp_line = (LineSeries)this.seriesLines.Series[j];
                    LineSeriesInformationStruct comp_info = (LineSeriesInformationStruct)comp_line.Tag;
                    if (comp_info.line_color_index == i )
                    {
                        break;
                    }
                    else if( j == this.seriesLines.Series.Count - 1 )
                    {
                        bFind = true;
                    }
                }
                if( bFind )
                {
                    infoStruct.line_color_index = i;
                }
            }
            infoStruct.x_values = new List<long>();
            infoStruct.y_values = new List<double>();
            // Both position fields start at -1, which tells addLineSeriesPoint that the first
            // point is both maximum and minimum.
            result.Tag = infoStruct;
            result.DependentValueBinding = new System.Windows.Data.Binding("YWithUnit");
            result.IndependentValueBinding = new System.Windows.Data.Binding("X");
            // Styles come from this window's resources and are expected to bind to the point
            // fields and to the LineColor of the DataContext.
            result.DataPointStyle = (Style)Resources["LineDataPointStyle"];
            result.Style = (Style)Resources["LineSeriesStyle"];
            result.LegendItemStyle = (Style)Resources["LegendItemStyle"];
            ObservableCollection<LineSeriesDataStruct> pointList = new ObservableCollection<LineSeriesDataStruct>();
            result.ItemsSource = pointList;
            //线条颜色设置
            LineColorStruct lineColor = new LineColorStruct();
            // The brush lives in the DataContext so that addLineSeriesPoint can copy it onto each
            // new point.
            lineColor.LineColor = new SolidColorBrush(mLineColorList[infoStruct.line_color_index]);
            result.DataContext = lineColor;
            this.seriesLines.Series.Add(result);      
            // The series just added is the last one, so its legend item is taken at Count - 1 and
            // given the same brush.
            this.seriesLines.LegendItems[this.seriesLines.Series.Count - 1].Background = lineColor.LineColor;
            return true;
        }

        /// <summary>
        /// Readings for unknown name and type pairs are ignored, and on odd rounds the whole batch
        /// is dropped.
        /// </summary>
        public void addLineSeriesPoint(ObservableCollection<LineSeriesPointStruct> seriesPointList)
        {
            //2个点取1个
            if (this.m_x_index % 2 == 0)
            {
                for (Int32 i = 0; i < seriesPointList.Count; i++)
                {
                    LineSeriesPointStruct pointStruct = seriesPointList[i];
                    Int32 iSeries = findLineSeries(pointStruct.name, pointStruct.type);
                    if (iSeries >= 0)
                    {
                        LineSeries series = this.seriesLines.Series[iSeries] as LineSeries;
                        ObservableCollection<LineSeriesDataStruct> values = (ObservableCollection<LineSeriesDataStruct>)series.ItemsSource;

                        LineSeriesInformationStruct infoStruct = (LineSeriesInformationStruct)series.Tag;
                        // Trimming runs before the new point is added, so a series settles at 201
                        // displayed points: it reaches 201, and the next call cuts it back to 200
                        // before appending.
                        if (values.Count > MaxSeriesLinePointCount) //x轴数量大于输出显示，去掉第一个数值同时，下标前移动
                        {
                            // Normally one point is removed, for example 201 - 200 = 1; the marked
                            // positions are then moved down by one.
                            Int32 remove_count = values.Count - MaxSeriesLinePointCount;
                            for (Int32 k = 0; k < remove_count; k++)
                            {
                                values.RemoveAt(0);
                            }
                            // A position of 0 means the marked point was the one removed, so the
                            // extreme has to be found again among the remaining points.
                            if (infoStruct.max_index != 0)
                            {
                                infoStruct.max_index = infoStruct.max_index - 1;
                            }
                            else
                            {
                                //搜索最大值
                                Double fMax = Double.MinValue;
                                // Strict comparison keeps the earliest point when several share
                                // the largest Y.
                                for (Int32 j = 0; j < values.Count; j++)
                                {
                                    if (values[j].Y > fMax)
                                    {
                                        fMax = values[j].Y;
                                        infoStruct.max_index = j;
                                    }
                                }

                                // The point found by the rescan becomes the visible maximum
                                // marker.
                                values[infoStruct.max_index].visible = System.Windows.Visibility.Visible;
                            }

                            if (infoStruct.min_index != 0)
                            {
                                infoStruct.min_index = infoStruct.min_index - 1;
                            }
                            else
                            {
                                //搜索最小值
                                Double fMin = Double.MaxValue;
                                for (Int32 j = 0; j < values.Count; j++)
                                {
                                    if (values[j].Y < fMin)
                                    {
                                        fMin = values[j].Y;
                                        infoStruct.min_index = j;
                                    }
                                }
                                values[infoStruct.min_index].visible = System.Windows.Visibility.Visible;
                            }
                        }
                        // The raw X and Y are logged before X is replaced by the round counter
                        // below.
                        Double y = pointStruct.point.Y;
                        infoStruct.x_values.Add(pointStruct.point.X);
                        infoStruct.y_values.Add(y);

                        // A new point replaces the marked maximum only when strictly greater, so
                        // ties keep the older marker.
                        if (infoStruct.max_index >= 0)
                        {
                            if (y > values[infoStruct.max_index].Y) //比记录的值大
                            {
                                // The old marker is hidden only when it does not also mark the
                                // minimum, which is the case with a single point.
                                if (infoStruct.max_index != infoStruct.min_index)
                                {
                                    LineSeriesDataStruct temp_point = values[infoStruct.max_index];
                                    temp_point.visible = System.Windows.Visibility.Collapsed;
                                    values[infoStruct.max_index] = temp_point;
                                }
                                // values.Count is the index the new point will have once it is
                                // appended after these checks.
                                infoStruct.max_index = values.Count;
                                pointStruct.point.visible = System.Windows.Visibility.Visible;
                            }
                        }
                        else
                        {
                            // First point of the series: it becomes both the maximum and the
                            // minimum and is shown.
                            infoStruct.max_index = 0;
                            pointStruct.point.visible = System.Windows.Visibility.Visible;
                        }
                        // Mirrors the maximum logic: a strictly smaller Y moves the minimum marker
                        // to the new point's future index.
                        if (infoStruct.min_index >= 0)
                        {
                            if (y < values[infoStruct.min_index].Y) //比记录的值小
                            {
                                if (infoStruct.max_index != infoStruct.min_index)
                                {
                                    LineSeriesDataStruct temp_point = values[infoStruct.min_index];
                                    temp_point.visible = System.Windows.Visibility.Collapsed;
                                    values[infoStruct.min_index] = temp_point;
                                }
                                infoStruct.min_index = values.Count;
                                pointStruct.point.visible = System.Windows.Visibility.Visible;
                            }
                        }
                        else
                        {
                            infoStruct.min_index = 0;
                            pointStruct.point.visible = System.Windows.Visibility.Visible;
                        }

                        // Writes the updated copy back; without this the positions and logs would
                        // be lost because the Tag holds a boxed struct.
                        series.Tag = infoStruct;

                        // The chart X is the round number, so on consecutive calls the points sit
                        // at 0, 2, 4 and so on.
                        pointStruct.point.X = m_x_index;

                        //线条颜色设置
                        LineColorStruct lineColor = (LineColorStruct)series.DataContext;
                        // Each point carries the series brush so the point style can colour it
                        // like its line.
                        pointStruct.point.pointColor = lineColor.LineColor;

                        values.Add(pointStruct.point);

                        // Reassigns the same collection that ItemsSource already holds.
                        series.ItemsSource = values;
                    }
                }
            }
        }

        /// <summary>
        /// Raised with the statistic type and the new check box state whenever one of the three
        /// boxes changes.
        /// </summary>
        public delegate void ShowTChangedHandler(LineSeriesType type, bool on);
        public event ShowTChangedHandler ShowTChanged;

        /// <summary>
        /// Picks the flag from the check box name; a box with another name leaves type as Special
        /// but still raises the event with true.
        /// </summary>
        private void ShowT_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            LineSeriesType type = LineSeriesType.Special;
            if (checkBox.Name == "ShowMaxT")
            {
                showMaxT = true;
                type = LineSeriesType.Max;
            }
            else if (checkBox.Name == "ShowMinT")
            {
                showMinT = true;
                type = LineSeriesType.Min;
            }
            else if (checkBox.Name == "ShowAvgT")
            {
                showAvgT = true;
                type = LineSeriesType.Avg;
            }
            if (null != ShowTChanged)
            {
                ShowTChanged(type, true);
            }
        }

        /// <summary>
        /// Same mapping as ShowT_Checked, clearing the flag and reporting false.
        /// </summary>
        private void ShowT_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            LineSeriesType type = LineSeriesType.Special;
            if (checkBox.Name == "ShowMaxT")
            {
                showMaxT = false;
                type = LineSeriesType.Max;
            }
            else if (checkBox.Name == "ShowMinT")
            {
                showMinT = false;
                type = LineSeriesType.Min;
            }
            else if (checkBox.Name == "ShowAvgT")
            {
                showAvgT = false;
                type = LineSeriesType.Avg;
            }
            if (null != ShowTChanged)
            {
                ShowTChanged(type, false);
            }
        }

        /// <summary>
        /// Ctrl+S saves the chart: a .txt name writes the logged values of every series, and any
        /// other name saves a picture of the window layout.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if ((Key.S == e.Key) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
                // The filter string is read from the third merged application resource dictionary,
                // so that dictionary must exist and contain this key.
                dlg.Filter = System.Windows.Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_SeriesSaveFile_Filter"].ToString();
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The extension is the text after the last dot; with no dot, index is -1 and
                    // the whole name is used, which is then saved as PNG.
                    Int32 index = dlg.FileName.LastIndexOf('.');
                    String ext = dlg.FileName.Substring(index + 1).ToLower();
                    if (ext == "txt")
                    {
                        // The old file is deleted first because AppendAllText would otherwise add
                        // to its contents.
                        if (System.IO.File.Exists(dlg.FileName))
                        {
                            System.IO.File.Delete(dlg.FileName);
                        }
                        StringBuilder stringBuilder = new StringBuilder();
                        for (Int32 i = 0; i < seriesLines.Series.Count; i++)
                        {
                            LineSeries line = (LineSeries)this.seriesLines.Series[i];
                            LineSeriesInformationStruct infoStruct = (LineSeriesInformationStruct)line.Tag;
                            stringBuilder.AppendLine(line.Title + ":");
                            for (Int32 j = 0; j < infoStruct.y_values.Count; j++)
                            {
                                // Each line is the raw X, a space, and Y with one decimal; lines
                                // come from the untrimmed logs, so the file can hold more points
                                // than the chart shows.
                                stringBuilder.AppendLine(infoStruct.x_values[j] + " " + infoStruct.y_values[j].ToString("F1"));
                            }
                            stringBuilder.AppendLine();
                        }
                        System.IO.File.AppendAllText(dlg.FileName, stringBuilder.ToString());
                    }
                    else
                    {
                        BitmapEncoder enc = null;
                        if (ext == "bmp")
                        {
                            enc = new BmpBitmapEncoder();
                        }
                        else if (ext == "jpg")
                        {
                            enc = new JpegBitmapEncoder();
                        }
                        else
                        {
                            // Any extension other than bmp or jpg, including jpeg, gets a PNG
                            // encoder.
                            enc = new PngBitmapEncoder();
                        }
                        enc.Frames.Add(BitmapFrame.Create(GetChartImage()));
                        // FileMode.Create replaces an existing file, so no delete is needed here.
                        using (System.IO.FileStream file = new System.IO.FileStream(dlg.FileName, System.IO.FileMode.Create))
                        {
                            enc.Save(file);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Renders the layout element at its current on-screen size into a 96 DPI bitmap by filling
        /// a rectangle of that size with a VisualBrush of the element.
        /// </summary>
        private RenderTargetBitmap GetChartImage()
        {
            var v = new DrawingVisual();
            using (DrawingContext ctx = v.RenderOpen())
            {
                // Stretch.None draws the element at its own size instead of scaling it to the
                // rectangle.
                VisualBrush brush = new VisualBrush(layout) { Stretch = Stretch.None, };
                //画一个正方形这就尺寸和控件一样，并使用画刷填充　也就是将控件画到了　正方形　然后返回正方形
                ctx.DrawRectangle(brush, null, new Rect(0, 0, layout.ActualWidth, layout.ActualHeight));
                ctx.Close();
            }
            // ActualWidth and ActualHeight are truncated to whole pixels, so a 640.6 pixel wide
            // layout gives a 640 pixel wide image.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)layout.ActualWidth, (int)layout.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(v);
            return bmp;
        }
    }
}
