/*
 * Draws a temperature curve in a DataVisualization chart series, labels only its highest and
 * lowest points, and can render itself to a bitmap. addData finds the extremes on the raw Y values
 * and converts each point to the chosen unit with UnitTransfer. It then binds the list to series1
 * and fits the Y axis with a 10% margin. ItemsData reads that same list back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media.Imaging;

namespace WelbeVia
{
    /// <summary>
    /// One chart item: X, the converted Y, showTxt as the formatted temperature, and visible, which
    /// marks whether the point's label is shown.
    /// </summary>
    public struct TempSeriesDataStruct
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Visibility visible { get; set; }
        public string showTxt { get; set; }
    }
    /// <summary>
    /// Interaction logic for TempSeriesControl.xaml
    /// </summary>
    public partial class TempSeriesControl : UserControl
    {
        public TempSeriesControl()
        {
            InitializeComponent();
            this.series1.Background = new SolidColorBrush(Colors.Red);
        }
        private const double OffsetPercent = 0.1;
        public void addData(string title,Point[] data,int tempUnit)
        {
            //得到最大值和最小值，然后重置Y轴，添加Series
            YAxis.Maximum = null;
            // Both limits are cleared before the new series is bound and set again at the end from
            // the new extremes.
            YAxis.Minimum = null;
            double maxIndex = 0;
            double maxY = double.MinValue;
            double minIndex = 0;
            double minY = double.MaxValue;
            // Strict comparisons keep the first index on ties; with empty data both indices stay 0
            // and the limits keep their starting values.
            for (int i = 0; i < data.Length; i++)
            {
                var point = data[i];
                if (point.Y > maxY)
                {
                    maxY = point.Y;
                    maxIndex = i;
                }
                if (point.Y < minY)
                {
                    minY = point.Y;
                    minIndex = i;
                }
            }
            List<TempSeriesDataStruct> datas=new List<TempSeriesDataStruct>();
            for(int i=0;i<data.Length;i++)
            {
                TempSeriesDataStruct a=new TempSeriesDataStruct();
                a.X=data[i].X;
                a.Y=UnitTransfer.TempTransferF((float)data[i].Y,tempUnit);
                a.showTxt=UnitTransfer.TempTransferTempS(a.Y,tempUnit);
                // Only the extremes get a visible label; for a flat series max and min are both
                // index 0, so only the first point is labelled.
                if(i==maxIndex||i==minIndex)
                    a.visible=Visibility.Visible;
                else
                    a.visible=Visibility.Collapsed;
                datas.Add(a);
            }
            this.series1.Title = title;
            this.series1.ItemsSource = datas;
            //重置Y轴
            double offset = (maxY - minY) * OffsetPercent;
            // The margin is 10% of the raw span, added before conversion; e.g. raw 20 to 30 gives
            // offset 1, so limits of 31 and 19, each converted by TempTransferF.
            YAxis.Maximum =(double?) UnitTransfer.TempTransferF((float)(maxY + offset),tempUnit);
            YAxis.Minimum = (double?)UnitTransfer.TempTransferF((float)(minY - offset),tempUnit);
        }
        /// <summary>
        /// 获得温度图中的温度数据
        /// </summary>
        public List<TempSeriesDataStruct> ItemsData
        {
            get
            {
                // Null when no data has been added or ItemsSource holds another type.
                if (this.series1.ItemsSource is List<TempSeriesDataStruct>)
                {
                    return (this.series1.ItemsSource as List<TempSeriesDataStruct>);
                }
                return null;
            }
        }

        /// <summary>
        /// Paints the control through a VisualBrush onto a DrawingVisual, then renders that visual
        /// into a 96 DPI Pbgra32 bitmap whose size is the truncated ActualWidth by ActualHeight;
        /// returns null while DataContext is null.
        /// </summary>
        public RenderTargetBitmap GetControlImage()
        {
            if (this.DataContext != null)
            {
                DrawingVisual visual = new DrawingVisual();
                using (var context = visual.RenderOpen())
                {
                    VisualBrush vBrush = new VisualBrush(this);
                    vBrush.Stretch = Stretch.None;
                    context.DrawRectangle(vBrush, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
                    context.Close();
                }
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)this.ActualWidth,(int)this.ActualHeight,96d,96d,PixelFormats.Pbgra32);
                rtb.Render(visual);
                return rtb;
            }
            return null;
        }
    }
}
