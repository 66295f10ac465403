/*
 * Shows a horizontal histogram of a float data set above a color bar, with two draggable arrows
 * that pick a sub-range of values. LoadData sorts the data, takes minT and maxT from its ends,
 * draws one bar per value bin into StaticPic, then places the arrows through Reset or
 * UpdateArrowPos. The middle 80% of the width maps to minT..maxT, and each 10% side margin extends
 * the value scale beyond it. The mouse handlers record in _CurrMouseDownType what is being
 * dragged, move the arrow margins, convert the positions back to currMinT and currMaxT, and raise
 * the change events. updateControls then sizes the left, middle and right panels around the
 * arrows, which SetPalette colors.
 */
using System;
using System.Linq;


using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace WelbeVia
{
    /// <summary>
    /// HoriPalette.xaml 的交互逻辑
    /// </summary>
    public partial class HoriPalette : UserControl
    {
        #region Constructor

        public HoriPalette()
        {
            InitializeComponent();

            // initial params
            minT = 0;
            // This default range is replaced by the data's minimum and maximum on the first
            // LoadData that has data.
            maxT = 90;
        }

        /// <summary>
        /// Drops the stored data and bars and moves the arrows back to the full range without
        /// raising OnCurrTChanged; a later LoadData() with no argument then takes the Reset(true)
        /// path and raises it.
        /// </summary>
        public void Dispose()
        {
            orderedData = null;
            StaticPic.Children.Clear();
            currMinT = minT;
            currMaxT = maxT;
            Reset(false);
        }
        #endregion Constructor

        #region Event Handlers

        /// <summary>
        /// Arrow margins are computed from ActualWidth, which is 0 before the first layout pass, so
        /// the arrows are placed again once the control is loaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Reset(false);
        }
        #endregion Event Handlers

        #region Private Fields
        // length of marginal interval
        private const int staticInterval = 1;
        // width of static shape
        private const int staticWidth = 2;
        // percent of static length of whole length
        private const int sidePercent = 10;

        // data to load
        private float[] orderedData;
        #endregion Private Fields

        #region External APIs
        /// <summary>
        /// 绘制静态波形
        /// </summary>
        /// <param name="data"></param>
        public void LoadData(float[] data = null)
        {
            // Old bars are removed on every call, including when data is null and the stored data
            // is simply redrawn, for example at a new size.
            StaticPic.Children.Clear();
            if (data != null)
            {
                // Sorting puts the minimum first and the maximum last; a null argument leaves the
                // previously stored array in place.
                IOrderedEnumerable<float> orderedThemes = from thm in data
                                orderby thm
                                select thm;
                // Retrieve the results from the query as an array.
                orderedData = orderedThemes.ToArray();
            }
            // minT and maxT are refreshed from the data before the guard, so the guard uses the
            // range of the current data.
            if (orderedData != null && orderedData.Length > 0)
            {
                // update min max
                minT = orderedData[0];
                maxT = orderedData[orderedData.Length - 1];
            }
            // Equal extremes (all values the same, or a single value) would give a zero range and
            // a division by zero in the bin index, so nothing is drawn then.
            if (orderedData != null && orderedData.Length > 0 && maxT != minT)
            {
                // the default lenth of interval
                double interval = 0.1;
                // Number of 0.1-wide bins; a range of 0..90 gives 900.
                int part = (int)((maxT - minT) / interval);
                if (part == 0)
                {
                    part = 1;
                }
                // 最终画图的柱子个数
                int scale = 0;
                double sWidth = 0;
                // 需要统计的数据
                int[] nSta = null;
                // 纵轴以步长10，约定width=2，interval=1，计算width
                sWidth = (StaticPic.ActualWidth * (100 - 2 * sidePercent) / 100 - (part - 1)) / part;
                // 纵轴以最小步长0.1，计算scale
                if (sWidth < staticWidth)
                {
                    // Bars that do not fit at 0.1 resolution are made 2 px wide with a 1 px gap,
                    // so the count is (400 + 1) / 3 = 133 for a 400 px drawable width, and the bin
                    // width becomes 90 / 133 ≈ 0.677.
                    scale = (int)(StaticPic.ActualWidth * (100 - 2 * sidePercent) / 100 + 1) / (staticWidth + staticInterval);
                    // 按照2width加1interval计算
                    sWidth = 2;
                    interval = (maxT - minT) / scale;
                    // One extra slot holds the maximum value, whose index (maxT - minT) / interval
                    // equals scale.
                    nSta = new int[scale + 1];
                    for (int i = 0; i < orderedData.Length; i++)
                    {
                        nSta[(int)((orderedData[i] - minT) / interval)]++;
                    }
                }
                else if (sWidth >= staticWidth)
                {
                    // Wide-bar path keeps 0.1 bins; for a range of 0..1 at ActualWidth 500, part
                    // is 10 and each bar is (400 - 9) / 10 = 39.1 px wide.
                    nSta = new int[part + 1];
                    for (int i = 0; i < orderedData.Length; i++)
                    {
                        nSta[(int)((orderedData[i] - minT) / interval)]++;
                    }
                }
                // 统计每个scale区间出现次数最多点
                int max = 0;
                // Every value adds one to some bin, so max is at least 1 and the height division
                // below has a non-zero divisor.
                for (int i = 0; i < nSta.Length; i++)
                {
                    if (nSta[i] > max)
                    {
                        max = nSta[i];
                    }
                }
                // 画点
                // 确定起始点
                double x = StaticPic.ActualWidth * sidePercent / 100;
                // Bars start at the 10% margin, the same x that Reset gives the left arrow when
                // the arrow width is small.
                for (int i = 0; i < nSta.Length; i++)
                {
                    Rectangle rec = new Rectangle();
                    rec.IsHitTestVisible = false;
                    rec.Fill = new SolidColorBrush((Color)App.Current.Resources["horiPalette_StaticColor"]);
                    rec.StrokeThickness = 0.5;
                    rec.Stroke = new SolidColorBrush(Colors.Black);
                    rec.HorizontalAlignment = HorizontalAlignment.Left;
                    rec.VerticalAlignment = VerticalAlignment.Bottom;
                    rec.Width = sWidth;
                    // Heights are scaled so the fullest bin spans the whole height of StaticPic.
                    rec.Height = StaticPic.ActualHeight * nSta[i] / max;
                    rec.Margin = new Thickness(x, 0, 0, 0);
                    // Advances by the bar width plus the 1 px gap counted in the width formulas
                    // above.
                    x += (sWidth + 1);
                    StaticPic.Children.Add(rec);
                }
            }
            // 如果没有数据，那么就重置
            if (orderedData == null)
            {
                // No data was ever loaded, so the arrows go to the default range and listeners are
                // told of it.
                Reset(true);
            }
            else
            {
                if (data != null)
                {
                    // New data moves the selection to the full new range without raising an event.
                    Reset(false);
                }
                else
                {
                    // Redraw of stored data keeps the current selection and only places the arrows
                    // again for the current width.
                    UpdateArrowPos(false);
                }
            }
        }

        /// <summary>
        /// Arrows go to 10% and 90% of (ActualWidth - arrow width), which UpdateArrowPos maps back
        /// to exactly minT and maxT; at width 520 with 20 px arrows they sit at 50 and 450.
        /// </summary>
        public void Reset(bool trigger)                                // reset when loaded
        {
            // update position
            LeftArrow.Margin = new Thickness((ActualWidth - RightArrow.Width) * sidePercent / 100, 0, 0, 0);
            RightArrow.Margin = new Thickness((ActualWidth - RightArrow.Width) * (100 - sidePercent) / 100, 0, 0, 0);
            if (currMinT != minT)
            {
                currMinT = minT;
            }
            if (currMaxT != maxT)
            {
                currMaxT = maxT;
            }
            updateControls();
            // Only Reset(true) notifies listeners; callers pass false when the change should be
            // silent.
            if (trigger == true && OnCurrTChanged != null)
            {
                OnCurrTChanged((object)this, null);
            }
        }
        /// <summary>
        /// 更新箭头位置
        /// </summary>
        /// <param name="setValue">是否更新当前的箭头值</param>
        public void UpdateArrowPos(bool setValue, float MaxT = 0, float MinT = 0)
        {
            // the min & max value in static pic
            double sMinT = minT - (maxT - minT) / (100 - 2 * sidePercent) * sidePercent;
            double sMaxT = maxT + (maxT - minT) / (100 - 2 * sidePercent) * sidePercent;
            // The scale is empty when minT equals maxT; the arrows are then left where they are to
            // avoid dividing by zero.
            if (sMinT != sMaxT)
            {
                if (setValue == true)
                {
                    // Note the parameter order: MaxT comes before MinT.
                    currMinT = MinT;
                    currMaxT = MaxT;
                }
                // update position
                double xPos = (currMinT - sMinT) * (ActualWidth - RightArrow.Width) / (sMaxT - sMinT);
                double xPos2 = (currMaxT - sMinT) * (ActualWidth - RightArrow.Width) / (sMaxT - sMinT);
                LeftArrow.Margin = new Thickness(xPos, 0, 0, 0);
                RightArrow.Margin = new Thickness(xPos2, 0, 0, 0);
                updateControls();
            }
        }
        /// <summary>
        /// 设置调色板
        /// </summary>
        /// <param name="palette"></param>
        /// <param name="start_color"></param>
        /// <param name="end_color"></param>
        public void SetPalette(BitmapPalette palette, Color start_color, Color end_color)
        {
            // 通过对调色板的索引来获取颜色。
            byte[] colorIndex = new byte[256];
            // Pixel j holds palette index j, so the 256 x 1 bitmap shows the palette entries in
            // order from left to right.
            for (int j = 0; j < colorIndex.Length; j++)
            {
                colorIndex[j] = (byte)j;
            }

            if (MiddlePanel.Background != null)
            {
                MiddlePanel.Background = null;
            }
            // 设置指定调色板和尺寸的 BitmapSource。 
            WriteableBitmap b = new WriteableBitmap(256, 1, 96, 96, PixelFormats.Indexed8, palette);

            // 从字节数组中将像素写入 Bitmap 中的指定区域。
            b.WritePixels(new Int32Rect(0, 0, b.PixelWidth, b.PixelHeight), colorIndex, b.PixelWidth, 0);

            // 获取或设置 MiddlePanel 的 Background，这是一个使用 BitmapSource 作为绘画内容的 ImageBrush。
            MiddlePanel.Background = new ImageBrush(b);

            // 获取或设置 LeftPanel 的 Background，这是一个用于绘制区域背景的刷子
            LeftPanel.Background = new SolidColorBrush(start_color);
            RightPanel.Background = new SolidColorBrush(end_color);
        }

        #endregion External APIs

        #region External Properties
        /// <summary>
        /// current min T
        /// </summary>
        public float currMinT { get; private set; }

        public float minT { get; private set; }

        /// <summary>
        /// current max T
        /// </summary>
        public float currMaxT { get; private set; }

        /// <summary>
        /// 数据上对应的最大值
        /// </summary>
        public float maxT { get; private set; }

        #endregion External Properties

        #region Events

        /// <summary>
        /// 当拖动时，在鼠标按下的时候触发的事件
        /// </summary>
        public event EventHandler OnCurrTChanged;

        /// <summary>
        /// Raised once per drag, on the first move that changes a value.
        /// </summary>
        public event EventHandler OnCurrTChangedBegin;

        /// <summary>
        /// Raised on button release or mouse leave, only if that drag changed a value.
        /// </summary>
        public event EventHandler OnCurrTChangedEnd;

        #endregion Events

        #region Private Methods

        #region Event Processing

        /// <summary>
        /// 箭头的鼠标进入事件
        /// 悬停效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Arrow_MouseEnter(object sender, MouseEventArgs e)
        {
            // 检测当前是否已经按过箭头
            if (_CurrMouseDownType == MouseDownType.None)
            {
                // Hover color is applied only when nothing is being dragged, so the pressed color
                // stays on while dragging.
                Rectangle rect = (Rectangle)sender;
                rect.Fill = new SolidColorBrush((Color)App.Current.Resources["horiPalette_ArrowHoverColor"]);
            }
        }

        /// <summary>
        /// 箭头的鼠标移出事件
        /// 恢复原来的颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Arrow_MouseLeave(object sender, MouseEventArgs e)
        {
            // double check it, avoid error 
            if (_CurrMouseDownType == MouseDownType.None)
            {
                Rectangle rect = (Rectangle)sender;
                rect.Fill = new SolidColorBrush((Color)App.Current.Resources["horiPalette_ArrowNormalColor"]);
            }
        }

        /// <summary>
        /// 按下箭头进行拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Arrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rectangle rect = (Rectangle)sender;
            rect.Fill = new SolidColorBrush((Color)App.Current.Resources["horiPalette_ArrowDownColor"]);
            // Start point for the incremental moves measured in UserControl_MouseMove.
            _InitialPos = e.GetPosition(this);
            // Any sender not named LeftArrow is treated as the right arrow.
            if (rect.Name == "LeftArrow")
            {
                _CurrMouseDownType = MouseDownType.LeftArrow;
            }
            else 
            {
                _CurrMouseDownType = MouseDownType.RightArrow;
            }
        }

        /// <summary>
        /// 箭头变化过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (_CurrMouseDownType != MouseDownType.None)
            {
                Point currPos = e.GetPosition(this);
                // Because _InitialPos is updated after each move, diff is the offset since the
                // previous event, not since the button press.
                double diff = currPos.X - _InitialPos.X;

                // Same padded value scale as in UpdateArrowPos, so that positions and values
                // convert both ways.
                double sMinT = minT - (maxT - minT) / (100 - 2 * sidePercent) * sidePercent;
                double sMaxT = maxT + (maxT - minT) / (100 - 2 * sidePercent) * sidePercent;
                double minTv = 0;
                double maxTv = 0;

                switch (_CurrMouseDownType)
                {
                    case MouseDownType.LeftArrow:
                        // The left arrow is clamped between 0 and RightArrow.Margin.Left -
                        // RightArrow.Width.
                        if (LeftArrow.Margin.Left + diff < 0)
                        {
                            LeftArrow.Margin = new Thickness(0, 0, 0, 0);
                        }
                        else if (LeftArrow.Margin.Left + diff > RightArrow.Margin.Left - RightArrow.Width)
                        {
                            LeftArrow.Margin = new Thickness(RightArrow.Margin.Left - RightArrow.Width, 0, 0, 0);
                        }
                        else
                        {
                            LeftArrow.Margin = new Thickness(LeftArrow.Margin.Left + diff, 0, 0, 0);
                        }
                        // Reverses the mapping in UpdateArrowPos: x = 150 with 500 usable pixels
                        // on a -10..90 scale gives 150 * 100 / 500 - 10 = 20.
                        minTv = (sMaxT - sMinT) / (this.ActualWidth - RightArrow.Width) * LeftArrow.Margin.Left + sMinT;
                        maxTv = currMaxT;

                        break;
                    case MouseDownType.RightArrow:
                        // The right arrow is clamped so its right edge stays inside the control
                        // and its left edge stays at or past the left arrow's right edge.
                        if (RightArrow.Margin.Left + RightArrow.Width + diff > this.ActualWidth)
                        {
                            RightArrow.Margin = new Thickness(this.ActualWidth - RightArrow.Width, 0, 0, 0);
                        }
                        else if (RightArrow.Margin.Left + diff < LeftArrow.Margin.Left + LeftArrow.Width)
                        {
                            RightArrow.Margin = new Thickness(LeftArrow.Margin.Left + LeftArrow.Width, 0, 0, 0);
                        }
                        else
                        {
                            RightArrow.Margin = new Thickness(RightArrow.Margin.Left + diff, 0, 0, 0);
                        }
                        minTv = currMinT;
                        maxTv = (sMaxT - sMinT) / (this.ActualWidth - RightArrow.Width) * RightArrow.Margin.Left + sMinT;

                        break;
                    // Dragging the middle panel moves both arrows by diff and keeps the gap
                    // between them, clamping at either end of the control.
                    default:
                        // updateControls sets MiddlePanel.Margin.Left to the left arrow's position
                        // plus its width, so this test is true when the left arrow would pass 0.
                        if (MiddlePanel.Margin.Left + diff - LeftArrow.Width < 0)
                        {
                            LeftArrow.Margin = new Thickness(0, 0, 0, 0);
                            RightArrow.Margin = new Thickness(LeftArrow.Width + MiddlePanel.Width, 0, 0, 0);
                        }
                        else if (MiddlePanel.Margin.Left + diff + MiddlePanel.Width + RightArrow.Width > this.ActualWidth)
                        {
                            LeftArrow.Margin = new Thickness(this .ActualWidth - RightArrow.Width - MiddlePanel.Width - LeftArrow.Width, 0, 0, 0);
                            RightArrow.Margin = new Thickness(this.ActualWidth - RightArrow.Width, 0, 0, 0);
                        }
                        else
                        {
                            LeftArrow.Margin = new Thickness(LeftArrow.Margin.Left + diff, 0, 0, 0);
                            RightArrow.Margin = new Thickness(RightArrow.Margin.Left + diff, 0, 0, 0);
                        }
                        minTv = (sMaxT - sMinT) / (this.ActualWidth - RightArrow.Width) * LeftArrow.Margin.Left + sMinT;
                        maxTv = (sMaxT - sMinT) / (this.ActualWidth - RightArrow.Width) * RightArrow.Margin.Left + sMinT;

                        break;
                }
                _InitialPos = currPos;
                updateControls();
                // Listeners hear only of real value changes; a move that is fully clamped raises
                // nothing.
                if (minTv != currMinT || maxTv != currMaxT)
                {
                    currMinT = (float)minTv;
                    currMaxT = (float)maxTv;
                    if (OnCurrTChanged != null)
                    {
                        OnCurrTChanged((object)this, null);
                    }
                    if (_CurrTChanged == false)
                    {
                        _CurrTChanged = true;
                        if (OnCurrTChangedBegin != null)
                        {
                            OnCurrTChangedBegin((object)this, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The left panel runs from 0 to the left arrow, the right panel from the right arrow's
        /// right edge to the end, and the middle fills what is left, with negative widths set to 0.
        /// Example: width 520, 20 px arrows at 150 and 350 give widths of 150, 150 and 180, and a
        /// middle margin of 170.
        /// </summary>
        private void updateControls()
        {
            double ratio = LeftArrow.Margin.Left;
            if (ratio >= 0)
            {
                LeftPanel.Width = LeftArrow.Margin.Left;
            }
            else
            {
                LeftPanel.Width = 0;
            }
            ratio = ActualWidth - RightArrow.Margin.Left - RightArrow.Width;
            if (ratio >= 0)
            {
                RightPanel.Width = ratio;
            }
            else
            {
                RightPanel.Width = 0;
            }
            ratio = ActualWidth - LeftPanel.Width - RightPanel.Width - LeftArrow.Width - RightArrow.Width;
            if (ratio >= 0)
            {
                MiddlePanel.Width = ratio;
            }
            else
            {
                MiddlePanel.Width = 0;
            }
            MiddlePanel.Margin = new Thickness(LeftArrow.Margin.Left + LeftArrow.Width, 0, 0, 0);
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 恢复颜色
            if (_CurrMouseDownType != MouseDownType.None)
            {
                // A middle-panel drag never changed an arrow's fill, so there is nothing to
                // restore for it.
                if (_CurrMouseDownType == MouseDownType.LeftArrow)
                {
                    LeftArrow.Fill = new SolidColorBrush((Color)App.Current.Resources["horiPalette_ArrowNormalColor"]);
                }
                else if (_CurrMouseDownType == MouseDownType.RightArrow)
                {
                    RightArrow.Fill = new SolidColorBrush((Color)App.Current.Resources["horiPalette_ArrowNormalColor"]);
                }
                // Ends the drag, so MouseMove stops moving the arrows and the hover handlers work
                // again.
                _CurrMouseDownType = MouseDownType.None;

                if (_CurrTChanged == true)
                {
                    _CurrTChanged = false;
                    if (OnCurrTChangedEnd != null)
                    {
                        OnCurrTChangedEnd((object)this, null);
                    }
                }
            }
        }

        private void MiddlePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _InitialPos = e.GetPosition(this);
            // No color change here; only the arrows use pressed colors.
            _CurrMouseDownType = MouseDownType.MiddleArrow;
        }

        /// <summary>
        /// 离开范围后停止移动 <see cref="UserControl_MouseLeftButtonUp(object, MouseButtonEventArgs)"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the control ends a drag as if the button were released; the handler does not
            // read its event arguments, so null is passed.
            UserControl_MouseLeftButtonUp(this, null);
        }
        #endregion Event Processing

        /// <summary>
        /// MiddleArrow marks a drag of the middle panel, which moves both arrows together.
        /// </summary>
        private enum MouseDownType
        {
            None,
            LeftArrow,
            RightArrow,
            MiddleArrow
        }
        /// <summary>
        /// Last mouse position seen during a drag, in the control's coordinates.
        /// </summary>
        private Point _InitialPos;

        private MouseDownType _CurrMouseDownType;

        /// <summary>
        /// Set by the first value change in a drag and cleared on release, so that Begin and End
        /// are each raised once.
        /// </summary>
        private bool _CurrTChanged;

        #endregion Private Methods
    }
}
