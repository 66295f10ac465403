/*
 * A WPF control that draws an editable polyline track on top of a parent Grid and turns it into
 * integer pixel points. The vertex list _pointList is the single source: polyline1 and one
 * MovePointControl handle per vertex mirror it, and EndMoveAnalyser rebuilds _InnerPointList, the
 * sorted pixel set that hit tests read. Every change to the vertices has to be followed by
 * EndMoveAnalyser, which also raises OnAnalyserPositionChanged once when PositionChanged was set.
 * Left clicks pick a whole-track or single-vertex drag, a double click starts adding points, and a
 * right click deletes a vertex. Adding and deleting run storyboards whose targets are found by
 * registered names; _AnimationOn blocks mouse input until the Completed handler commits the
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace PelmeVik.MeasureControlLib
{
    /// <summary>
    /// AnalyserLine.xaml 的交互逻辑
    /// </summary>
    public partial class AnalyserLine : UserControl, baseAnalyser
    {
        /// <summary>
        /// Resets _doubleClick 200 ms after a click, so two left clicks count as a double click
        /// only if the second comes before the first tick.
        /// </summary>
        private DispatcherTimer _doubleClickTimer = new DispatcherTimer();
        /// <summary>
        /// Each entry is one vertex of the track, in drawing order. polyline1.Points and the
        /// MovePointControl handles in Layout are kept in step with this list at the same
        /// positions.
        /// </summary>
        private List<Point> _pointList = new List<Point>();                 //外部操作时的点列表
        /// <summary>
        /// The rasterised track: every pixel that lies on a segment, rebuilt by EndMoveAnalyser and
        /// sorted by Y, then by X. It goes stale after a drag until EndMoveAnalyser runs again.
        /// </summary>
        private List<Point> _InnerPointList = new List<Point>();            //内部操作点列表
        /// <summary>
        /// Computed as the handle's index in Layout.Children minus one, because one child comes
        /// before the first handle. Set to -1 when the whole track is dragged.
        /// </summary>
        private int _MovePointIndex = -1;                                   //保存需要鼠标拖动到的点的索引
        /// <summary>
        /// Mirrors whether the "Alarm" storyboard is running, so setSpecialState restarts or stops
        /// it only when the state changes.
        /// </summary>
        private Boolean mSpecialStateOn = false;

        #region Private
        /// <summary>
        /// Set by a left click and read by MovePosition. While it is None, MovePosition ignores
        /// every offset.
        /// </summary>
        enum MoveType
        {
            None = 0,
            WholeMove = 1,
            PointMove = 2,
        }

        /// <summary>
        /// Records which delete animation is running, so the single LineDisappear_Completed handler
        /// knows whether the vertex is already gone (LineCap) or still has to be removed
        /// (LineJoin).
        /// </summary>
        enum DelType
        {
            LineCap = 0,
            LineJoin = 1,
        }
        private bool _Selected;                                             //标记该实例是否已被选取
        private Object _Data;                                               //用于存储绑定数据对象
        #endregion

        #region 公有属性

        /// <summary>
        /// 标记该轨迹是否有过位置改变
        /// </summary>
        public bool PositionChanged { get; set; }

        #endregion

        #region 私有成员

        /// <summary>
        /// 指示是否正添加新的轨迹点
        /// </summary>
        private bool _AddPointAction = false;
        /// <summary>
        /// Counts left clicks within the timer window. A value of 2 or more means a double click.
        /// </summary>
        private int _doubleClick = 0;
        private MoveType _CurrMoveType = MoveType.None;
        private DelType _DelType = DelType.LineCap;
        /// <summary>
        /// The handle found by the right-click hit test. It is kept until the delete animation
        /// ends, because LineDisappear_Completed removes it and reads its centre.
        /// </summary>
        private MovePointControl _DelMovePointControl;

        /// <summary>
        /// 标记轨迹的部分动画是否正在进行
        /// </summary>
        private bool _AnimationOn = false;
        #endregion

        #region 构造函数
        /// <summary>
        /// Only code in this assembly can create the control. After construction, AddAnalyser has
        /// to be called to give it vertices and a parent. Both disappear storyboards share one
        /// Completed handler, which branches on _DelType.
        /// </summary>
        internal AnalyserLine()
        {
            InitializeComponent();
            polyline1.Stroke = new SolidColorBrush(AnalyserGlobal.lineColor);
            _doubleClickTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            _doubleClickTimer.Tick += new EventHandler(_doubleClickTimer_Tick);
            ((Storyboard)this.Resources["AddPointAnimation"]).Completed += new EventHandler(AddPointAnimation_Completed);
            ((Storyboard)this.Resources["LineCapDisappear"]).Completed += new EventHandler(LineDisappear_Completed);
            ((Storyboard)this.Resources["LineJoinDisappear"]).Completed += new EventHandler(LineDisappear_Completed);
            ((Storyboard)this.Resources["Loaded"]).Completed += new EventHandler(Loaded_Completed);
        }
        /// <summary>
        /// Forwards the end of the "Loaded" storyboard to OnAnalyserLoaded, passing null as the
        /// event args.
        /// </summary>
        private void Loaded_Completed(object sender, EventArgs e)
        {
            if (this.OnAnalyserLoaded != null)
            {
                this.OnAnalyserLoaded(this, null);
            }
        }
        /// <summary>
        /// Begin or Stop is called only when the requested state differs from the stored one, so
        /// repeated calls with the same value do nothing.
        /// </summary>
        public void setSpecialState(bool on)
        {
            if (on != mSpecialStateOn)
            {
                mSpecialStateOn = on;
                if (mSpecialStateOn == true)
                {
                    ((Storyboard)this.Resources["Alarm"]).Begin();
                }
                else
                {
                    ((Storyboard)this.Resources["Alarm"]).Stop();
                }
            }
        }
        /// <summary>
        /// Builds a new brush from AnalyserGlobal.lineColor, so a global colour change appears on
        /// this track only after this call.
        /// </summary>
        public void SetLineColor()
        {
            polyline1.Stroke = new SolidColorBrush(AnalyserGlobal.lineColor);
        }
        #endregion


        #region 公有属性

        /// <summary>
        /// 当轨迹加载完成时引发的事件
        /// </summary>
        public event EventHandler OnAnalyserLoaded;

        /// <summary>
        /// 当轨迹位置改变结束时引发的事件
        /// </summary>
        public event EventHandler OnAnalyserPositionChanged;

        /// <summary>
        /// 当轨迹内部动画状态改变时发生
        /// </summary>
        public event EventHandler OnInnerOperationStatusChanged;

        #endregion
 
        #region baseAnalyser成员
        /// <summary>
        /// 设置轨迹是否处于被选取状态
        /// </summary>
        /// <param name="selected">轨迹是否处于被选取状态</param>
        public void SetSelected(bool selected)
        {
            // Nothing happens when the state does not change. Selecting raises the control's
            // ZIndex and shows every vertex handle. Deselecting lowers it back to 0 and hides
            // them.
            if (_Selected != selected)
            {
                _Selected = selected;
                if (_Selected == true)
                {
                    // A ZIndex of 10 draws the selected track above sibling tracks, which sit at
                    // 0.
                    this.SetValue(Canvas.ZIndexProperty, 10);
                    for (int i = 0; i < Layout.Children.Count; i++)
                    {
                        if (Layout.Children[i] is MovePointControl)
                        {
                            Layout.Children[i].Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    this.SetValue(Canvas.ZIndexProperty, 0);
                    for (int i = 0; i < Layout.Children.Count; i++)
                    {
                        if (Layout.Children[i] is MovePointControl)
                        {
                            Layout.Children[i].Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取轨迹是否处于被选取状态
        /// </summary>
        /// <returns>轨迹是处于被选取状态</returns>
        public bool GetSelected()
        {
            return _Selected;
        }

        /// <summary>
        /// 设置用于绑定数据对象
        /// </summary>
        /// <param name="data">用于绑定数据对象</param>
        public void SetData(object data)
        {
            _Data = data;
        }

        /// <summary>
        /// 获取绑定的数据对象
        /// </summary>
        /// <returns>绑定的数据对象</returns>
        public object GetData()
        {
            return _Data;
        }

        /// <summary>
        /// 返回控件是否接收到鼠标
        /// </summary>
        public bool IsMouseOnControl
        {
            // Reports WPF's IsMouseOver for the whole control, handles included, not the pixel
            // test in IsPositionOnControl.
            get { return this.IsMouseOver; }
        }

        /// <summary>
        /// 给轨迹添加一个实例
        /// </summary>
        /// <param name="parent">容纳该实例的父容器</param>
        /// <param name="pointList">给轨迹添加的实例的轨迹点列表</param>
        public void AddAnalyser(Grid parent, List<Point> pointList)
        {
            // The points are copied into _pointList, so later changes to the caller's list do not
            // reach the track. The list must hold at least one point, because EndMoveAnalyser
            // reads _pointList[0].
            for (int i = 0; i < pointList.Count; i++)
            {
                _pointList.Add(pointList[i]);
            }
            // Builds the pixel set right away, so IsPositionOnControl works before any drag.
            // PositionChanged starts false, so no event is raised here.
            EndMoveAnalyser();
            // The control takes the parent's full size, so vertex coordinates are parent pixels,
            // and MovePosition clamps against the same ActualWidth and ActualHeight.
            this.Width = parent.ActualWidth;
            this.Height = parent.ActualHeight;
            this.Margin = new Thickness(0, 0, 0, 0);

            polyline1.Points = new PointCollection(_pointList);
            for (int i = 0; i < _pointList.Count; i++)
            {
                // One handle per vertex, appended in vertex order after the existing children.
                // This order is what lets child index minus one stand for the vertex index.
                // Handles stay hidden until SetSelected(true).
                MovePointControl control = new MovePointControl();
                control.Visibility = Visibility.Hidden;
                // The margin puts the handle's centre on the vertex. DeletePoint and the
                // completion handlers later reverse this to get the vertex back from the handle.
                control.Margin = new Thickness(_pointList[i].X - control.Width / 2, _pointList[i].Y - control.Height / 2, 0, 0);
                Layout.Children.Add(control);
            }
            parent.Children.Add(this);
        }

        /// <summary>
        /// 对轨迹中的一个已添加的实例进行移除对象操作
        /// </summary>
        /// <param name="parent">容纳该实例的父容器</param>
        public void RemoveAnalyser(Grid parent)
        {
            // Only detaches the control from the parent. Vertices, handles and event subscribers
            // stay as they are.
            parent.Children.Remove(this);
        }

        /// <summary>
        /// 对轨迹中的一个已添加的实例进行移位操作
        /// </summary>
        /// <param name="parent">容纳该实例的父容器</param>
        /// <param name="offsetX">移位的偏移量</param>
        public void MovePosition(Grid parent, int offsetX, int offsetY)
        {
            // Moves the track by the given pixel offset according to _CurrMoveType, clamping so no
            // moved vertex leaves 0..ActualWidth-1 or 0..ActualHeight-1. It does not rebuild
            // _InnerPointList; that happens when EndMoveAnalyser is called afterwards.
            if (_CurrMoveType != MoveType.None)
            {
                if (_CurrMoveType == MoveType.WholeMove)
                {
                    int compareOffsetX, compareOffsetY;
                    // The sentinel MaxValue or MinValue means "no vertex would cross the edge".
                    // The loop below keeps the tightest limit among the vertices that would cross
                    // it. A zero offset takes the negative branch.
                    if (offsetX > 0)
                    {
                        compareOffsetX = int.MaxValue;
                    }
                    else
                    {
                        compareOffsetX = int.MinValue;
                    }
                    if (offsetY > 0)
                    {
                        compareOffsetY = int.MaxValue;
                    }
                    else
                    {
                        compareOffsetY = int.MinValue;
                    }
                    // Example: width 100, vertices at X 90 and 95, offsetX 10. 90+10 exceeds 99,
                    // so the limit becomes 9. Then 95+10 exceeds 99 and 4 is tighter, so the track
                    // moves only 4.
                    for (int i = 0; i < _pointList.Count; i++)
                    {
                        //调整X左右移动到极限位置
                        if (offsetX > 0)
                        {
                            if (_pointList[i].X + offsetX > parent.ActualWidth - 1)
                            {
                                if (compareOffsetX > parent.ActualWidth - 1 - _pointList[i].X)
                                {
                                    compareOffsetX = (int)(parent.ActualWidth - 1 - _pointList[i].X);
                                }
                            }
                        }
                        else
                        {
                            if (_pointList[i].X + offsetX < 0)
                            {
                                if (compareOffsetX < -_pointList[i].X)
                                {
                                    compareOffsetX = (int)-_pointList[i].X;
                                }
                            }
                        }
                        //调整Y上下移动到极限
                        if (offsetY > 0)
                        {
                            if (_pointList[i].Y + offsetY > parent.ActualHeight - 1)
                            {
                                if (compareOffsetY > parent.ActualHeight - 1 - _pointList[i].Y)
                                {
                                    compareOffsetY = (int)(parent.ActualHeight - 1 - _pointList[i].Y);
                                }
                            }
                        }
                        else
                        {
                            if (_pointList[i].Y + offsetY < 0)
                            {
                                if (compareOffsetY < -_pointList[i].Y)
                                {
                                    compareOffsetY = (int)-_pointList[i].Y;
                                }
                            }
                        }
                    }

                    //根据边界检测，调整移位距离使其不造成越界
                    if ((offsetX > 0 && compareOffsetX != Int32.MaxValue) || (offsetX < 0 && compareOffsetX != Int32.MinValue))
                    {
                        // Only replaces the offset when some vertex actually hit the edge.
                        // Otherwise the sentinel would be used as a real offset.
                        offsetX = compareOffsetX;
                    }
                    if ((offsetY > 0 && compareOffsetY != Int32.MaxValue) || (offsetY < 0 && compareOffsetY != Int32.MinValue))
                    {
                        offsetY = compareOffsetY;
                    }
                    // With both offsets clamped to zero, nothing is touched and PositionChanged
                    // stays as it was.
                    if (offsetX == 0 && offsetY == 0)
                    {
                        return;
                    }
                    // The vertices, the polyline and every handle are shifted by the same clamped
                    // amounts, so handle centres still equal their vertices exactly.
                    for (int i = 0; i < _pointList.Count; i++)
                    {
                        _pointList[i] = new Point(_pointList[i].X + offsetX, _pointList[i].Y + offsetY);
                    } 
                    polyline1.Points = new PointCollection(_pointList);
                    for (int i = 0; i < Layout.Children.Count; i++)
                    {
                        if (Layout.Children[i] is MovePointControl)
                        {
                            MovePointControl item = Layout.Children[i] as MovePointControl;
                            item.Margin = new Thickness(item.Margin.Left + offsetX, item.Margin.Top + offsetY, 0, 0);
                        }
                    }
                    // The flag is consumed by the next EndMoveAnalyser, which raises
                    // OnAnalyserPositionChanged once.
                    PositionChanged = true;

                }
                else if (_CurrMoveType == MoveType.PointMove)
                {
                    // Each axis is clamped on its own for the dragged vertex only. Example: width
                    // 100, X 95, offsetX 10 gives offsetX 4.
                    if (_pointList[_MovePointIndex].X + offsetX > parent.ActualWidth - 1)
                    {
                        offsetX = (int)(parent.ActualWidth - 1 - _pointList[_MovePointIndex].X);
                    }
                    else if (_pointList[_MovePointIndex].X + offsetX < 0)
                    {
                        offsetX = (int)-_pointList[_MovePointIndex].X;
                    }
                    if (_pointList[_MovePointIndex].Y + offsetY > parent.ActualHeight - 1)
                    {
                        offsetY = (int)(parent.ActualHeight - 1 - _pointList[_MovePointIndex].Y);
                    }
                    else if (_pointList[_MovePointIndex].Y + offsetY < 0)
                    {
                        offsetY = (int)-_pointList[_MovePointIndex].Y;
                    }
                    _pointList[_MovePointIndex] = new Point(_pointList[_MovePointIndex].X + offsetX, _pointList[_MovePointIndex].Y + offsetY);
                    // Changes the one point in place instead of rebuilding the whole
                    // PointCollection as the whole-track move does.
                    polyline1.Points[_MovePointIndex] = _pointList[_MovePointIndex];
                    // Index plus one undoes the minus one applied when the drag started, which
                    // finds this vertex's handle.
                    MovePointControl item = Layout.Children[_MovePointIndex + 1] as MovePointControl;
                    item.Margin = new Thickness(item.Margin.Left + offsetX, item.Margin.Top + offsetY, 0, 0);
                    if (!(offsetX == 0 && offsetY == 0))
                    {
                        PositionChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// 判断传入的坐标点是否落在该轨迹实例在屏幕上的位置
        /// </summary>
        /// <param name="point">需要判断是否经过的坐标点</param>
        /// <returns>传入的坐标点是否落在该轨迹实例在屏幕上的位置</returns>
        public bool IsPositionOnControl(Point point)
        {
            // An exact Point comparison against the rasterised pixels by linear search. Only
            // coordinates that equal a stored pixel exactly match, so fractional positions do not.
            return _InnerPointList.Contains(point);
        }

        /// <summary>
        /// 获取轨迹实例经过的所有坐标点（已经排序，从左上到右下）
        /// </summary>
        /// <returns>轨迹实例经过的所有坐标点</returns>
        public Point[] GetAnalyserOrderPixels()
        {
            // Returns a new array in the Y-then-X order set by EndMoveAnalyser. It reflects the
            // state as of the last EndMoveAnalyser call.
            return _InnerPointList.ToArray();
        }

        /// <summary>
        /// 获取轨迹实例经过的所有坐标点（原始顺序，尽最大可能模拟轨迹画线顺序）
        /// </summary>
        /// <returns>轨迹实例经过的所有坐标点</returns>
        public Point[] GetAnalyserPixelsWithoutOrder()
        {
            // Runs the same rasterisation as EndMoveAnalyser but fills a local list and skips the
            // sort, so the pixels follow the drawing direction segment by segment. It throws if
            // the track has no vertices.
            List<Point> result = new List<Point>();
            int count = _pointList.Count;
            #region 获取结果pointList
            Point tempBegin, tempEnd;
            double beginX, endX;
            double beginY, endY;
            double k = 0, b = 0;
            int len = 1;
            double tempX;
            int intX;

            // The first vertex is added once. Each segment then starts one step past its start
            // vertex, so a shared vertex is not listed twice.
            tempBegin = _pointList[0];
            result.Add(tempBegin);
            for (int i = 1; i < count; i++)
            {
                tempEnd = _pointList[i];
                beginX = tempBegin.X;
                endX = tempEnd.X;
                beginY = tempBegin.Y;
                endY = tempEnd.Y;

                // Vertical segment: one pixel per row. When both ends are the same point, the loop
                // adds nothing.
                if (beginX == endX)
                {
                    if (beginY <= endY)
                    {
                        for (double j = beginY + 1; j <= endY; j++)
                        {
                            result.Add(new Point(beginX, j));
                        }
                    }
                    else
                    {
                        for (double j = beginY - 1; j >= endY; j--)
                        {
                            result.Add(new Point(beginX, j));
                        }
                    }
                    len = 1;
                }
                else
                {
                    // Slope and intercept of y = kx + b through both ends, with b = beginY -
                    // k*beginX written as one fraction. The horizontal branch below never divides
                    // by k, so k = 0 is harmless there.
                    k = (endY - beginY) / (endX - beginX);
                    b = (endX * beginY - beginX * endY) / (endX - beginX);
                    if (beginY < endY)
                    {
                        for (double j = beginY + 1; j <= endY; j++)
                        {
                            // The X where the line crosses row j. For a rising row step, k > 0
                            // means X increases and k < 0 means it decreases.
                            tempX = (j - b) / k;

                            //补点，使起点连线后的点按次序
                            if (len != 0)
                            {
                                if (k > 0)
                                {
                                    // Fills the horizontal run between the previous pixel and this
                                    // row's crossing, so shallow segments stay connected. Example:
                                    // (0,0) to (3,1) gives k = 1/3 and tempX = 3 at row 1, so
                                    // (1,1) and (2,1) are filled before (3,1).
                                    for (double w = result[result.Count - 1].X + 1; w < tempX; w++)
                                    {
                                        result.Add(new Point(w, j));
                                    }
                                }
                                else
                                {
                                    // Going left, the last pixel is the right one of a pair when
                                    // len is 2. Stepping back by len starts one past the pair's
                                    // left pixel, which was already added.
                                    for (double w = result[result.Count - 1].X - len; w > tempX; w--)
                                    {
                                        result.Add(new Point(w, j));
                                    }
                                }
                            }

                            // An exact crossing takes one pixel. A fractional one takes both
                            // neighbouring columns, and len records that two were added. Example:
                            // (0,0) to (1,2) gives tempX = 0.5 at row 1, so (0,1) and (1,1) are
                            // added.
                            if (tempX % 1 == 0)
                            {
                                result.Add(new Point(tempX, j));
                                len = 1;
                            }
                            else
                            {
                                // The cast truncates toward zero, so for non-negative X this is
                                // the column to the left of the crossing.
                                intX = (int)tempX;
                                result.Add(new Point(intX, j));
                                result.Add(new Point(intX + 1, j));
                                len = 2;
                            }
                        }
                    }
                    else if (beginY > endY)
                    {
                        for (double j = beginY - 1; j >= endY; j--)
                        {
                            tempX = (j - b) / k;

                            //补点，使起点连线后的点按次序
                            if (len != 0)
                            {
                                if (k > 0)
                                {
                                    // Falling rows with k > 0 move left, so this uses the same
                                    // step-back-by-len rule as the rising case with k < 0.
                                    for (double w = result[result.Count - 1].X - len; w > tempX; w--)
                                    {
                                        result.Add(new Point(w, j));
                                    }
                                }
                                else
                                {
                                    for (double w = result[result.Count - 1].X + 1; w < tempX; w++)
                                    {
                                        result.Add(new Point(w, j));
                                    }
                                }
                            }

                            if (tempX % 1 == 0)
                            {
                                result.Add(new Point(tempX, j));
                                len = 1;
                            }
                            else
                            {
                                intX = (int)tempX;
                                result.Add(new Point(intX, j));
                                result.Add(new Point(intX + 1, j));
                                len = 2;
                            }
                        }
                    }
                    else
                    {
                        // Horizontal segment (beginY == endY with different X): one pixel per
                        // column in the direction of travel.
                        if (beginX < endX)
                        {
                            for (double j = beginX + 1; j <= endX; j++)
                            {
                                result.Add(new Point(j, beginY));
                            }
                        }
                        else
                        {
                            for (double j = beginX - 1; j >= endX; j--)
                            {
                                result.Add(new Point(j, beginY));
                            }
                        }
                        len = 1;
                    }
                }
                tempBegin = tempEnd;
            }

            
            #endregion
            return result.ToArray();
        }

        /// <summary>
        /// 结束移动Analyser，该方法用于将必要的内部操作如排序求总集等方法集中调用
        /// </summary>
        public void EndMoveAnalyser()
        {
            // Rebuilds the full pixel set from the current vertices, sorts it, then raises
            // OnAnalyserPositionChanged if a move set PositionChanged. AddAnalyser and both
            // animation completion handlers call it after changing vertices. It throws if the
            // track has no vertices.
            _InnerPointList.Clear();
            int count = _pointList.Count;
            #region 获取结果pointList
            Point tempBegin, tempEnd;
            double beginX, endX;
            double beginY, endY;
            double k = 0, b = 0;
            int len = 1;
            double tempX;
            int intX;

            // Same walk as GetAnalyserPixelsWithoutOrder: the start vertex once, then each segment
            // from one step past its start to its end inclusive.
            tempBegin = _pointList[0];
            _InnerPointList.Add(tempBegin);
            for (int i = 1; i < count; i++) 
            {
                tempEnd = _pointList[i];
                beginX = tempBegin.X;
                endX = tempEnd.X;
                beginY = tempBegin.Y;
                endY = tempEnd.Y;

                if (beginX == endX) 
                {
                    if (beginY <= endY)
                    {
                        for (double j = beginY + 1; j <= endY; j++)
                        {
                            _InnerPointList.Add(new Point(beginX, j));
                        }
                    }
                    else
                    {
                        for (double j = beginY - 1; j >= endY; j--)
                        {
                            _InnerPointList.Add(new Point(beginX, j));
                        }
                    }
                    // A vertical segment ends on a single pixel too.
                    len = 1;
                }
                else
                {
                    // The line through the two vertices as y = kx + b. This branch only divides by
                    // k when beginY differs from endY, which guarantees k is not zero.
                    k = (endY - beginY) / (endX - beginX);
                    b = (endX * beginY - beginX * endY) / (endX - beginX);
                    if (beginY < endY)
                    {
                        for (double j = beginY + 1; j <= endY; j++)
                        {
                            // Column where the segment crosses integer row j, which may be
                            // fractional.
                            tempX = (j - b) / k;
                            
                            //补点，使起点连线后的点按次序
                            if (len != 0)
                            {
                                if (k > 0)
                                {
                                    // Closes the gap along row j from the previous pixel up to the
                                    // crossing. The previous pixel is the right one of a pair, so
                                    // +1 never repeats it.
                                    for (double w = _InnerPointList[_InnerPointList.Count - 1].X + 1; w < tempX; w++)
                                    {
                                        _InnerPointList.Add(new Point(w, j));
                                    }
                                }
                                else
                                { 
                                    // Moving left, the step back by len (1 or 2) skips the pixel
                                    // or pair just added on the previous row.
                                    for (double w = _InnerPointList[_InnerPointList.Count - 1].X - len; w > tempX; w--)
                                    {
                                        _InnerPointList.Add(new Point(w, j));
                                    }
                                }
                            }

                            // Integer crossing: one pixel. Fractional crossing: the two columns on
                            // either side, with len = 2 telling the next row's fill how far back
                            // the pair reaches.
                            if (tempX % 1 == 0)
                            {
                                _InnerPointList.Add(new Point(tempX, j));
                                len = 1;
                            }
                            else
                            {
                                intX = (int) tempX;
                                _InnerPointList.Add(new Point(intX, j));
                                _InnerPointList.Add(new Point(intX + 1, j));
                                len = 2;
                            }
                        }
                    }
                    else if (beginY > endY)
                    {
                        // Mirror of the rising case: rows step down toward endY, and k decides
                        // whether X moves left or right.
                        for (double j = beginY - 1; j >= endY; j--)
                        {
                            tempX = (j - b) / k;

                            //补点，使起点连线后的点按次序
                            if (len != 0)
                            {
                                if (k > 0)
                                {
                                    // With k > 0 and falling rows, X decreases, so the fill runs
                                    // leftward from just past the previous pair.
                                    for (double w = _InnerPointList[_InnerPointList.Count - 1].X - len; w > tempX; w--)
                                    {
                                        _InnerPointList.Add(new Point(w, j));
                                    }
                                }
                                else
                                {
                                    for (double w = _InnerPointList[_InnerPointList.Count - 1].X + 1; w < tempX; w++)
                                    {
                                        _InnerPointList.Add(new Point(w, j));
                                    }
                                }
                            }
                        
                            if (tempX % 1 == 0)
                            {
                                _InnerPointList.Add(new Point(tempX, j));
                                len = 1;
                            }
                            else
                            {
                                intX = (int)tempX;
                                _InnerPointList.Add(new Point(intX, j));
                                _InnerPointList.Add(new Point(intX + 1, j));
                                len = 2;
                            }
                        }
                    }
                    else
                    {
                        if (beginX < endX)
                        {
                            for (double j = beginX + 1; j <= endX; j++) 
                            {
                                _InnerPointList.Add(new Point(j, beginY));
                            }
                        }
                        else
                        {
                            for (double j = beginX - 1; j >= endX; j--)
                            {
                                _InnerPointList.Add(new Point(j, beginY));
                            }
                        }
                        // A flat segment ends on a single pixel, so the next segment's first row
                        // fills from it.
                        len = 1;
                    }
                }
                tempBegin = tempEnd;
            }

            // OrderBy and ThenBy are stable sorts, giving a top-to-bottom, left-to-right list.
            // Duplicate pixels from crossing segments are kept.
            var enumable = _InnerPointList.OrderBy(c => c.Y).ThenBy(c => c.X);
            _InnerPointList = enumable.ToList();
            #endregion
            // The flag is cleared before the event is raised, so a handler that calls
            // EndMoveAnalyser again does not raise it twice.
            if (PositionChanged)
            {
                PositionChanged = false;
                if (this.OnAnalyserPositionChanged != null)
                {
                    this.OnAnalyserPositionChanged(this, null);
                }
            }
        }

        public List<Point> GetAnalyserPosition()
        {
            // Returns the internal list itself, not a copy. Changes made through it bypass
            // polyline1, the handles and the pixel set.
            return _pointList;             
        }

        /// <summary>
        /// 判断轨迹是否有动画正在进行
        /// </summary>
        public bool IsInnerOperationOn
        {
            get
            {
                // True while an add or delete animation runs, and for the whole add-point mode
                // even between animations.
                if (_AnimationOn || _AddPointAction)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion
        /// <summary>
        /// The click window has closed: the count resets and the timer stops until the next click.
        /// </summary>
        private void _doubleClickTimer_Tick(object sender, EventArgs e)
        {
            _doubleClick = 0;
            _doubleClickTimer.Stop();
        }

        #region MouseEvent

        /// <summary>
        /// Left click. While an animation runs it is ignored. In add-point mode each click appends
        /// a vertex. Otherwise it counts clicks toward a double click and picks the drag type for
        /// MovePosition.
        /// </summary>
        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_AnimationOn)
            {
                return;
            }
            // In add-point mode no drag type is chosen, so a drag still uses the previous
            // _CurrMoveType.
            if (_AddPointAction)
            {
                Point point = e.GetPosition(Layout);
                AddNewPoint(point);
            }
            else
            {
                // Each click restarts the count window. The first click of a double click also
                // takes the drag branch below.
                _doubleClick++;
                _doubleClickTimer.Start();
                if (_doubleClick >= 2) //双击后进入添加轨迹点状态
                {
                    _AddPointAction = true;
                    // The last child is the last vertex's handle here, which then pulses to show
                    // where the next segment will start.
                    MovePointControl item = Layout.Children[Layout.Children.Count - 1] as MovePointControl;
                    ((Storyboard)item.Resources["Amplify"]).Begin();
                    // A Transparent brush is hit-testable while a null background is not, so
                    // clicks on empty parts of Layout reach this handler while adding points.
                    Layout.Background = new SolidColorBrush(Colors.Transparent);
                    this.Cursor = Cursors.ArrowCD;
                }
                else //编辑轨迹
                {
                    // A click on a handle drags only that vertex. A click anywhere else drags the
                    // whole track.
                    for (int i = 0; i < Layout.Children.Count; i++) 
                    {
                        if ((Layout.Children[i] is MovePointControl) && Layout.Children[i].IsMouseOver)
                        {
                            _CurrMoveType = MoveType.PointMove;
                            // Child index i maps to vertex i - 1 because one child sits before the
                            // handles in Layout.
                            _MovePointIndex = i - 1;                             
                            return;
                        }
                    }
                    // No handle under the mouse, so the whole track is dragged.
                    _MovePointIndex = -1; 
                    _CurrMoveType = MoveType.WholeMove;
                }
            }
        }

        /// <summary>
        /// Only sets the cursor: crosshair-style in add-point mode, a move cursor over a handle of
        /// a selected track, and a hand everywhere else. It does nothing during animations.
        /// </summary>
        private void Layout_MouseMove(object sender, MouseEventArgs e)
        {
            if (_AnimationOn)
            {
                return;
            }
            if (_Selected)
            {
                if (_AddPointAction)
                {
                    this.Cursor = Cursors.ArrowCD;
                }
                else
                {
                    for (int i = 0; i < Layout.Children.Count; i++)
                    {
                        if ((Layout.Children[i] is MovePointControl) && Layout.Children[i].IsMouseOver)
                        {                            
                            this.Cursor = Cursors.SizeAll;                           
                            return;
                        }
                    }
                    this.Cursor = Cursors.Hand;
                }
            }
            else
            {
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Right click. In add-point mode it leaves that mode. Otherwise it deletes the vertex
        /// whose handle is under the mouse, starting one of the two delete animations.
        /// </summary>
        private void Layout_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_AnimationOn)
            {
                return;
            }
            Point point = e.GetPosition(Layout);
            if (_AddPointAction)
            {
                CancelNewPoint();
            }
            else
            {
                #region 删除轨迹点
                // Deletion is allowed only with at least three vertices, so at least two remain
                // and the track stays a line.
                if (_pointList.Count >= 3)
                {
                    bool flag = false;
                    // The filter stores the first visual whose exact type is MovePointControl,
                    // since GetType() does not match subclasses, and stops the walk there.
                    VisualTreeHelper.HitTest(
                        this,
                        f =>
                        {
                            // _DelMovePointControl is set here and read later by DeletePoint and
                            // LineDisappear_Completed.
                            if (f.GetType() == typeof(MovePointControl))
                            {
                                flag = true;
                                _DelMovePointControl = (MovePointControl)f;
                                return HitTestFilterBehavior.Stop;
                            }
                            return HitTestFilterBehavior.Continue;
                        },
                        h => HitTestResultBehavior.Stop,
                        new PointHitTestParameters(point)
                        );

                    // When no handle was hit, the click does nothing.
                    if (flag)
                    {
                        DeletePoint();
                    }
                }
                #endregion
            }
        }
        
        #endregion


        #region MovePoint, AddPoint and DelPoint
        
        /// <summary>
        /// Starts the add animation: a temporary handle at the click and a temporary line from the
        /// last vertex to it. The vertex is not added to _pointList until
        /// AddPointAnimation_Completed runs.
        /// </summary>
        private void AddNewPoint(Point point)
        {
            // The previous end handle stops pulsing, because the new handle becomes the end.
            MovePointControl item = Layout.Children[Layout.Children.Count - 1] as MovePointControl;
            ((Storyboard)item.Resources["Amplify"]).Stop();
            
            MovePointControl newPoint = new MovePointControl();
            // The new controls take the target names that the AddPointAnimation storyboard
            // children expect, so the storyboard animates them once the names are registered
            // below.
            newPoint.Name = ((Storyboard)this.Resources["AddPointAnimation"]).Children[0].GetValue(Storyboard.TargetNameProperty).ToString();
            newPoint.Margin = new Thickness(point.X - newPoint.Width / 2, point.Y - newPoint.Height / 2, 0, 0);
            Layout.Children.Add(newPoint);

            MoveLineControl newLine = new MoveLineControl();
            // A ZIndex of -1 keeps the temporary line under the handles.
            newLine.SetValue(Canvas.ZIndexProperty, -1);
            newLine.Name = ((Storyboard)this.Resources["AddPointAnimation"]).Children[2].GetValue(Storyboard.TargetNameProperty).ToString();
            newLine.SetPoint(
                _pointList[_pointList.Count - 1].X, 
                _pointList[_pointList.Count - 1].Y, 
                point.X, 
                point.Y
            );
            Layout.Children.Add(newLine);
            // RegisterName throws if a name is already registered. The completion handler
            // unregisters both names so the next added point can reuse them.
            this.RegisterName(newPoint.Name, newPoint);
            this.RegisterName(newLine.Name, newLine);

            // Blocks mouse input until the animation finishes and the vertex is committed.
            _AnimationOn = true;
            ((Storyboard)this.Resources["AddPointAnimation"]).Begin();
            this.Cursor = Cursors.None;
        }

        /// <summary>
        /// Leaves add-point mode and stops the end handle's pulse. The cursor is reset by the next
        /// MouseMove.
        /// </summary>
        private void CancelNewPoint()
        {
            _AddPointAction = false;
            MovePointControl item = Layout.Children[Layout.Children.Count - 1] as MovePointControl;
            ((Storyboard)item.Resources["Amplify"]).Stop();

            // With a null background, empty parts of Layout stop catching clicks.
            Layout.Background = null;
        }

        /// <summary>
        /// Commits an added point. The temporary line (last child) is removed, the new handle is
        /// kept but unregistered, and its centre becomes the new vertex. Add-point mode stays on,
        /// so the next click extends the track again.
        /// </summary>
        private void AddPointAnimation_Completed(object sender, EventArgs e)
        {
            // The line was added after the handle, so it is the last child. Once it is removed,
            // the handle becomes the last child.
            this.UnregisterName(((MoveLineControl)Layout.Children[Layout.Children.Count - 1]).Name);
            Layout.Children.RemoveAt(Layout.Children.Count - 1);
            this.UnregisterName(((MovePointControl)Layout.Children[Layout.Children.Count - 1]).Name);
            MovePointControl item = Layout.Children[Layout.Children.Count - 1] as MovePointControl;
            // The vertex comes from the handle's centre, the reverse of the margin formula used
            // when placing it.
            Point point = new Point(item.Margin.Left + item.Width / 2, item.Margin.Top + item.Height / 2);
            _pointList.Add(point);
            polyline1.Points.Add(point);

            ((Storyboard)this.Resources["AddPointAnimation"]).Stop();
            
            ((Storyboard)item.Resources["Amplify"]).Begin();
            // Rebuilds the pixel set to include the new segment before input is allowed again.
            EndMoveAnalyser();
            _AnimationOn = false;
            if (OnInnerOperationStatusChanged != null)
            {
                OnInnerOperationStatusChanged(this, null);
            }
        }

        /// <summary>
        /// Finishes a delete. For LineCap the vertex was already removed, so only the temporary
        /// line and the handle go. For LineJoin the vertex, the handle and every temporary segment
        /// line are removed and polyline1 is shown again.
        /// </summary>
        private void LineDisappear_Completed(object sender, EventArgs e)
        {
            if (_DelType == DelType.LineCap)
            {
                // In the LineCap case the temporary line was the last child added.
                this.UnregisterName(((MoveLineControl)Layout.Children[Layout.Children.Count - 1]).Name);
                Layout.Children.RemoveAt(Layout.Children.Count - 1);
                this.UnregisterName(_DelMovePointControl.Name);
                Layout.Children.Remove(_DelMovePointControl);                
                ((Storyboard)this.Resources["LineCapDisappear"]).Stop();
            }
            else
            {
                // The vertex is found again from the handle's centre. Removal is by value, so the
                // first vertex equal to that centre is taken out.
                Point point = new Point(_DelMovePointControl.Margin.Left + _DelMovePointControl.Width / 2, _DelMovePointControl.Margin.Top + _DelMovePointControl.Height / 2);
                this.UnregisterName(_DelMovePointControl.Name);
                Layout.Children.Remove(_DelMovePointControl);  
                // The inner vertex is removed only now, because DeletePoint built its segment
                // lines from the list that still held it.
                _pointList.Remove(point);
                polyline1.Points.Remove(point);
                // Frees the three line names registered in DeletePoint, so the next delete can
                // register them again.
                this.UnregisterName(((Storyboard)this.Resources["LineJoinDisappear"]).Children[2].GetValue(Storyboard.TargetNameProperty).ToString());
                this.UnregisterName(((Storyboard)this.Resources["LineJoinDisappear"]).Children[4].GetValue(Storyboard.TargetNameProperty).ToString());
                this.UnregisterName(((Storyboard)this.Resources["LineJoinDisappear"]).Children[6].GetValue(Storyboard.TargetNameProperty).ToString());
                // Removes every MoveLineControl; i-- makes up for the shift after each removal so
                // no child is skipped.
                for (int i = 0; i < Layout.Children.Count; i++)
                {
                    if (Layout.Children[i] is MoveLineControl)
                    {
                        Layout.Children.Remove(Layout.Children[i]);
                        i--;
                    }
                }
                ((Storyboard)this.Resources["LineJoinDisappear"]).Stop();

                // polyline1 was hidden while the separate lines animated, and now shows the
                // shortened track.
                polyline1.Visibility = Visibility.Visible;
            }
            _AnimationOn = false;
            Layout.Background = null;
            EndMoveAnalyser();
            if (OnInnerOperationStatusChanged != null)
            {
                OnInnerOperationStatusChanged(this, null);
            }

        }

        /// <summary>
        /// Starts deleting the vertex under _DelMovePointControl. An end vertex uses the LineCap
        /// animation on one temporary line. An inner vertex uses LineJoin, which swaps the polyline
        /// for one line per segment plus a bridging line. Either way input is blocked until
        /// LineDisappear_Completed.
        /// </summary>
        private void DeletePoint()
        {  
            // Finds the vertex from the handle's centre. This works because handles and vertices
            // are always moved by the same offsets.
            Point point = new Point(_DelMovePointControl.Margin.Left + _DelMovePointControl.Width / 2, _DelMovePointControl.Margin.Top + _DelMovePointControl.Height / 2);
            int index = _pointList.IndexOf(point);
            // The first or last vertex has only one neighbouring segment, so removing it just
            // shortens the track.
            if (index == 0 || index == _pointList.Count - 1)
            {
                _DelType = DelType.LineCap;

                // The end vertex is removed before the animation. Only the temporary line from the
                // new end to the old point stays visible while it disappears.
                _pointList.Remove(point);
                polyline1.Points.Remove(point);

                // Each control takes the target name the LineCapDisappear storyboard expects, and
                // its name is registered so the storyboard can find it.
                MoveLineControl newLine = new MoveLineControl();
                newLine.Name = ((Storyboard)this.Resources["LineCapDisappear"]).Children[2].GetValue(Storyboard.TargetNameProperty).ToString();
                this.RegisterName(newLine.Name, newLine);
                // Example: with vertices A, B, C and index 0, the line runs from B to the removed
                // A. With index 2 it runs from B to C.
                if (index == 0)
                {
                    newLine.SetPoint(
                        _pointList[0].X,
                        _pointList[0].Y,
                        point.X,
                        point.Y
                    );
                }
                else
                {
                    newLine.SetPoint(
                        _pointList[_pointList.Count - 1].X,
                        _pointList[_pointList.Count - 1].Y,
                        point.X,
                        point.Y
                    );
                }
                newLine.SetNormalScale();
                newLine.SetValue(Canvas.ZIndexProperty, -1);
                Layout.Children.Add(newLine);
                // The handle is renamed to the storyboard's target name so it fades along with the
                // line.
                _DelMovePointControl.Name = ((Storyboard)this.Resources["LineCapDisappear"]).Children[0].GetValue(Storyboard.TargetNameProperty).ToString();
                this.RegisterName(_DelMovePointControl.Name, _DelMovePointControl);

                _AnimationOn = true;
                ((Storyboard)this.Resources["LineCapDisappear"]).Begin();
            }
            else
            {
                // For an inner vertex the handle and three lines are animated, and polyline1 is
                // hidden while it runs.
                _DelType = DelType.LineJoin;
                _DelMovePointControl.Name = ((Storyboard)this.Resources["LineJoinDisappear"]).Children[0].GetValue(Storyboard.TargetNameProperty).ToString();
                this.RegisterName(_DelMovePointControl.Name, _DelMovePointControl);

                // One MoveLineControl per current segment draws the track while polyline1 is
                // hidden.
                for (int i = 0; i < _pointList.Count - 1; i++)
                {
                    MoveLineControl newLine = new MoveLineControl();
                    newLine.SetPoint(
                        _pointList[i].X,
                        _pointList[i].Y,
                        _pointList[i + 1].X,
                        _pointList[i + 1].Y
                    );
                    newLine.SetNormalScale();
                    newLine.SetValue(Canvas.ZIndexProperty, -1);
                    // The two segments that meet at the deleted vertex (index-1 and index) get the
                    // storyboard's target names so they can be animated away.
                    if (i == index - 1 || i == index)
                    {
                        if (i == index - 1)
                        {
                            newLine.Name = ((Storyboard)this.Resources["LineJoinDisappear"]).Children[2].GetValue(Storyboard.TargetNameProperty).ToString();
                            this.RegisterName(newLine.Name, newLine);
                            
                        }
                        else
                        {
                            newLine.Name = ((Storyboard)this.Resources["LineJoinDisappear"]).Children[4].GetValue(Storyboard.TargetNameProperty).ToString();
                            this.RegisterName(newLine.Name, newLine);
                            
                        }
                    }
                    Layout.Children.Add(newLine);
                }

                // The bridging line from the previous to the next vertex is the segment that
                // remains once the vertex is gone.
                MoveLineControl newLastLine = new MoveLineControl();
                newLastLine.Name = ((Storyboard)this.Resources["LineJoinDisappear"]).Children[6].GetValue(Storyboard.TargetNameProperty).ToString();
                this.RegisterName(newLastLine.Name, newLastLine);
                newLastLine.SetPoint(
                    _pointList[index - 1].X,
                    _pointList[index - 1].Y,
                    _pointList[index + 1].X,
                    _pointList[index + 1].Y
                    );
                newLastLine.SetValue(Canvas.ZIndexProperty, -1);
                Layout.Children.Add(newLastLine);

                // Hiding the polyline leaves the MoveLineControls as the only visible track during
                // the animation.
                polyline1.Visibility = Visibility.Hidden;

                _AnimationOn = true;
                ((Storyboard)this.Resources["LineJoinDisappear"]).Begin();
            }
            // The transparent background keeps Layout hit-testable and the hidden cursor stays
            // until the animation ends. LineDisappear_Completed resets the background to null.
            Layout.Background = new SolidColorBrush(Colors.Transparent);
            this.Cursor = Cursors.None;
        }

        #endregion

    }
}
