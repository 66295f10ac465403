/*
 * Lets the user sketch measurement shapes on a canvas and reports each finished shape as a list of
 * canvas points. A caller picks a shape with AddDraw, which sets the mode and the cursor. The
 * left-press, move, release, right-press and leave handlers then grow a shared point list and draw
 * a purple preview shape. When a shape completes, they raise AddDrawFinishedEvent with the
 * matching AnalyserType, clear the canvas children and return the mode to Normal; AbandonDraw does
 * the same reset without raising anything. Spot takes a single press, DeltaTwo, Rect and Circle
 * take one press-drag-release, and Line and Polygon collect several vertices across presses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

// 测量控制库命名空间
namespace PelmeVik.MeasureControlLib
{
    /// <summary>
    /// 绘图类型枚举
    /// </summary>
    public enum DrawType
    {
        /// <summary>
        /// Idle state: a left press draws nothing, and every finished or abandoned drawing sets the
        /// mode back to this value.
        /// </summary>
        Normal,

        Spot,       // 热点

        Rect,       // 矩形

        Line,       // 线

        Polygon,    // 多边形

        Circle,     // 圆形

        /// <summary>
        /// Two points joined by a straight preview line, taken from one press-drag-release gesture.
        /// </summary>
        DeltaTwo    // delta点
    }

    /// <summary>
    /// DrawControl.xaml 的交互逻辑
    /// </summary>
    public partial class DrawControl : UserControl
    {
        // 绘图类型
        public DrawType m_type = DrawType.Normal;

        //委托
        public delegate void AddDrawFinishedDelegate(object sender, AnalyserType type, List<Point> plist);

        /// <summary>
        /// Raised with the sender, the shape kind and the collected points whenever a drawing
        /// completes. It is invoked directly, so a handler must be attached before any drawing
        /// finishes.
        /// </summary>
        public event AddDrawFinishedDelegate AddDrawFinishedEvent; //分析者添加热点事件

        // 绘制前保留坐标的数组
        private List<Point> plist;
        /// <summary>
        /// Preview segment being stretched by the mouse in Line, Polygon and DeltaTwo modes; it is
        /// null at the start of a drawing until a second point exists.
        /// </summary>
        private Line line;
        /// <summary>
        /// Preview outline for Rect mode; it is created on the first move away from the anchor and
        /// is null before that.
        /// </summary>
        private Rectangle rect;
        /// <summary>
        /// Preview outline for Circle mode, created and sized like rect.
        /// </summary>
        private Ellipse circle;
        /// <summary>
        /// True from the press that starts a shape until the shape is reported or dropped. The
        /// move, release, right-press and leave handlers do nothing while it is false.
        /// </summary>
        private bool IsWrawing;
        /// <summary>
        /// Number of points placed in Line and Polygon modes, kept in step with plist.Count so that
        /// plist[plistcount - 1] is the vertex that follows the mouse. It is reset to 0 whenever
        /// such a drawing ends.
        /// </summary>
        private int plistcount;

        public DrawControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Arms the control for the chosen shape by storing it in m_type and setting the canvas
        /// cursor: Rect and Circle get the pen cursor, the point-based shapes get the cross. Normal
        /// matches no case and leaves the cursor as it is. Nothing else is reset, so a drawing
        /// already in progress keeps its points and state.
        /// </summary>
        public void AddDraw(DrawType type)
        {
            // 添加绘图类型，鼠标样式为井
            m_type = type;
            switch (m_type)
            {
                case DrawType.Spot:

                    canvas.Cursor = Cursors.Cross;
                    break;

                case DrawType.Line:

                    canvas.Cursor = Cursors.Cross;
                    break;

                case DrawType.Rect:

                    canvas.Cursor = Cursors.Pen;
                    break;

                case DrawType.Circle:

                    canvas.Cursor = Cursors.Pen;
                    break;

                case DrawType.Polygon:

                    canvas.Cursor = Cursors.Cross;
                    break;
                    
                case DrawType.DeltaTwo:

                    canvas.Cursor = Cursors.Cross;
                    break;
            }
        }

        /// <summary>
        /// A left press either starts a shape or, in Line and Polygon modes while a drawing is
        /// active, appends a vertex.
        /// </summary>
        private void canvas_LeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            switch (m_type)
            {
                case DrawType.Spot:
                    // A spot needs no drag: the single press point is reported at once, and the
                    // control goes back to Normal with the arrow cursor.
                    Point p = e.GetPosition(canvas);
                    // 热点添加一个坐标
                    plist = new List<Point>();
                    plist.Add(p);
                    AddDrawFinishedEvent(this, AnalyserType.Spot, plist);
                    m_type = DrawType.Normal;
                    // A fresh list is assigned after raising, so the list handed to subscribers is
                    // no longer held by the control.
                    plist = new List<Point>();
                    canvas.Cursor = Cursors.Arrow;
                    break;

                case DrawType.Line:
                    // While a line is active, a press adds a vertex only once a second point
                    // exists, that is after the first drag; a press before that changes nothing.
                    if (IsWrawing)
                    {
                        if (plist.Count > 1)
                        {
                            Point end = e.GetPosition(canvas);
                            // A press at exactly the last vertex adds nothing, so a press never
                            // creates a zero-length segment.
                            if (end != plist[plist.Count - 1])
                            {
                                // Example: with vertices A and B and plistcount 2, a press at C
                                // appends C, raises plistcount to 3 and draws the segment B–C.
                                // Later moves with the button held drag C by overwriting plist[2].
                                plist.Add(end);
                                plistcount++;
                                line = new Line();
                                line.Stroke = Brushes.Purple;
                                canvas.Children.Add(line);
                                line.X1 = plist[plist.Count - 2].X;
                                line.Y1 = plist[plist.Count - 2].Y;
                                line.X2 = end.X;
                                line.Y2 = end.Y;
                                // plistcount - 1 indexes the point just added, which is the slot
                                // later moves overwrite.
                                plist[plistcount - 1] = end;
                            }
                        }
                    }
                    else
                    {
                        // Starting a line: the press point becomes the first vertex, and line is
                        // cleared so that the first move creates the first preview segment.
                        plist = new List<Point>();
                        Point p1 = e.GetPosition(canvas);
                        plist.Add(p1);
                        plistcount++;
                        IsWrawing = true;
                        line = null;
                        canvas.Cursor = Cursors.Cross;
                    }
                    break;
                
                // DeltaTwo restarts from the press point on every press; the second point appears
                // on the first move away from it.
                case DrawType.DeltaTwo:
                    plist = new List<Point>();
                    Point deltaStart = e.GetPosition(canvas);
                    plist.Add(deltaStart);
                    IsWrawing = true;
                    line = null;
                    canvas.Cursor = Cursors.Cross;
                    break;

                // Rect and Circle record only the anchor corner here. The opposite corner is added
                // and updated by moves and reported on release.
                case DrawType.Rect:
                    Point rectStart = e.GetPosition(canvas);
                    plist = new List<Point>();
                    plist.Add(rectStart);
                    IsWrawing = true;
                    rect = null;
                    break;

                case DrawType.Circle:
                    Point circleStart = e.GetPosition(canvas);
                    plist = new List<Point>();
                    plist.Add(circleStart);
                    IsWrawing = true;
                    circle = null;
                    break;

                // Same vertex logic as Line; only the AnalyserType reported on completion differs.
                case DrawType.Polygon:
                    if (IsWrawing)
                    {
                        if (plist.Count > 1)
                        {
                            Point vertex = e.GetPosition(canvas);
                            if (vertex != plist[plist.Count - 1])
                            {
                                plist.Add(vertex);
                                plistcount++;
                                line = new Line();
                                line.Stroke = Brushes.Purple;
                                canvas.Children.Add(line);
                                line.X1 = plist[plist.Count - 2].X;
                                line.Y1 = plist[plist.Count - 2].Y;
                                line.X2 = vertex.X;
                                line.Y2 = vertex.Y;
                                plist[plistcount - 1] = vertex;
                            }
                        }
                    }
                    else
                    {
                        plist = new List<Point>();
                        Point p2 = e.GetPosition(canvas);
                        plist.Add(p2);
                        plistcount++;
                        IsWrawing = true;
                        line = null;
                        canvas.Cursor = Cursors.Cross;
                    }
                    break;
                    
            }
        }

        /// <summary>
        /// Moves act only while the left button is held and a drawing is active. Each one stretches
        /// the preview from the previous point to the mouse and writes the mouse position into the
        /// last list slot.
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            switch (m_type)
            {
                case DrawType.DeltaTwo:
                    if ((e.LeftButton == MouseButtonState.Pressed) && IsWrawing)
                    {
                        Point deltaEnd = e.GetPosition(canvas);
                        // The second point is added once, on the first move that leaves the start
                        // point; until then line stays null and the move is ignored.
                        if (plist.Count == 1 && deltaEnd != plist[0] && line == null)
                        {
                            plist.Add(deltaEnd);
                            line = new Line();
                            line.Stroke = Brushes.Purple;
                            canvas.Children.Add(line);
                        }
                        if (line == null)
                        {
                            break;
                        }

                        line.X1 = plist[plist.Count - 2].X;
                        line.Y1 = plist[plist.Count - 2].Y;
                        line.X2 = deltaEnd.X;
                        line.Y2 = deltaEnd.Y;

                        // plist holds just the start and the latest end, so index 1 is overwritten
                        // on every move.
                        plist[1] = deltaEnd;
                    }
                    break;

                case DrawType.Line:
                    if ((e.LeftButton == MouseButtonState.Pressed) && IsWrawing)
                    {
                        Point ps = e.GetPosition(canvas);
                        // Only before the second vertex exists can a move create the first
                        // segment.
                        if (plist.Count == 1)
                        {
                            // A move reported at exactly the start point, before any second
                            // vertex, abandons the line and returns to Normal without raising the
                            // event.
                            if (ps == plist[plist.Count - 1])
                            {
                                m_type = DrawType.Normal;
                                plist = new List<Point>();
                                IsWrawing = false;
                                plistcount = 0;
                                canvas.Cursor = Cursors.Arrow;
                                break;
                            }
                            else if (ps != plist[plist.Count - 1] && line == null)
                            {
                                plist.Add(ps);
                                plistcount++;
                                line = new Line();
                                line.Stroke = Brushes.Purple;
                                canvas.Children.Add(line);
                            }
                        }

                        // With two or more points, line is the newest segment, so it starts at the
                        // vertex before the moving one.
                        line.X1 = plist[plist.Count - 2].X;
                        line.Y1 = plist[plist.Count - 2].Y;
                        line.X2 = ps.X;
                        line.Y2 = ps.Y;

                        plist[plistcount - 1] = ps;
                    }
                break;

                case DrawType.Rect:
                    if ((e.LeftButton == MouseButtonState.Pressed) && IsWrawing)
                    {
                        Point rectCorner = e.GetPosition(canvas);
                        if (plist.Count == 1 && rectCorner != plist[0] && rect == null)
                        {
                            plist.Add(rectCorner);
                            rect = new Rectangle();
                            rect.Stroke = Brushes.Purple;
                            canvas.Children.Add(rect);
                        }
                        if (rect == null)
                        {
                            break;
                        }
                        // Example: anchor (10,20) and mouse (4,50) give width 6, height 30 and
                        // top-left (4,20), so a drag in any direction yields a non-negative size.
                        rect.Width = Math.Abs(rectCorner.X - plist[0].X);
                        rect.Height = Math.Abs(rectCorner.Y - plist[0].Y);
                        Canvas.SetLeft(rect, Math.Min(rectCorner.X, plist[0].X));
                        Canvas.SetTop(rect, Math.Min(rectCorner.Y, plist[0].Y));

                        plist[1] = rectCorner;
                    }
                    break;

                case DrawType.Circle:
                    if (e.LeftButton == MouseButtonState.Pressed && IsWrawing)
                    {
                        Point circleCorner = e.GetPosition(canvas);
                        if (plist.Count == 1 && circleCorner != plist[0] && circle == null)
                        {
                            plist.Add(circleCorner);
                            circle = new Ellipse();
                            circle.Stroke = Brushes.Purple;
                            canvas.Children.Add(circle);
                        }
                        if (circle == null)
                        {
                            break;
                        }
                        // The ellipse fills the same bounding box as Rect, so plist[0] and
                        // plist[1] are opposite corners of that box rather than a centre and an
                        // edge point.
                        circle.Width = Math.Abs(circleCorner.X - plist[0].X);
                        circle.Height = Math.Abs(circleCorner.Y - plist[0].Y);
                        Canvas.SetLeft(circle, Math.Min(circleCorner.X, plist[0].X));
                        Canvas.SetTop(circle, Math.Min(circleCorner.Y, plist[0].Y));
                        plist[1] = circleCorner;
                    }
                break;

                case DrawType.Polygon:
                    if ((e.LeftButton == MouseButtonState.Pressed) && IsWrawing)
                    {
                        Point polygonEnd = e.GetPosition(canvas);
                        // Same as Line: a move at the start point before a second vertex abandons
                        // the drawing; otherwise the last vertex follows the mouse.
                        if (plist.Count == 1)
                        {
                            if (polygonEnd == plist[plist.Count - 1])
                            {
                                m_type = DrawType.Normal;
                                plist = new List<Point>();
                                IsWrawing = false;
                                plistcount = 0;
                                canvas.Cursor = Cursors.Arrow;
                                break;
                            }
                            else if (polygonEnd != plist[plist.Count - 1] && line == null)
                            {
                                plist.Add(polygonEnd);
                                plistcount++;
                                line = new Line();
                                line.Stroke = Brushes.Purple;
                                canvas.Children.Add(line);
                            }
                        }

                        line.X1 = plist[plist.Count - 2].X;
                        line.Y1 = plist[plist.Count - 2].Y;
                        line.X2 = polygonEnd.X;
                        line.Y2 = polygonEnd.Y;

                        plist[plistcount - 1] = polygonEnd;
                    }
                break;
            }
        }

        /// <summary>
        /// Leaving the canvas finishes any active drawing with the points collected so far, then
        /// clears the previews and returns to Normal.
        /// </summary>
        private void canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsWrawing)
            {
                switch (m_type)
                {
                    case DrawType.Line:
                        // Line is reported with whatever plist holds, which is a single point if
                        // the pointer leaves before the first drag.
                        AddDrawFinishedEvent(this, AnalyserType.Line, plist);
                        plistcount = 0;
                        break;
                        
                    case DrawType.DeltaTwo:
                        // DeltaTwo, Rect and Circle are reported with one point if the pointer
                        // left before any move added the second.
                        AddDrawFinishedEvent(this, AnalyserType.DeltaTwo, plist);
                        break;

                    case DrawType.Rect:
                        AddDrawFinishedEvent(this, AnalyserType.Rect, plist);
                        break;

                    case DrawType.Circle:
                        AddDrawFinishedEvent(this, AnalyserType.Circle, plist);
                        break;

                    case DrawType.Polygon:
                        // A two-point polygon is reported as a Line, and a single point is dropped
                        // without an event.
                        if (plist.Count == 2)
                        {
                            AddDrawFinishedEvent(this, AnalyserType.Line, plist);
                            plistcount = 0;
                        }
                        if (plist.Count > 2)
                        {
                            AddDrawFinishedEvent(this, AnalyserType.Polygon, plist);
                            plistcount = 0;
                        }
                        break;
                }
                // This reset runs for every mode, whether or not an event was raised.
                plistcount = 0;
                canvas.Children.Clear();
                canvas.Cursor = Cursors.Arrow;
                IsWrawing = false;
                plist = new List<Point>();
                m_type = DrawType.Normal;
            }
        }

        /// <summary>
        /// A release completes the single-gesture shapes. For Line and Polygon it only ends a press
        /// that never dragged, leaving m_type armed so the next press starts over.
        /// </summary>
        private void canvas_LeftMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsWrawing)
            {
                switch (m_type)
                {
                    case DrawType.Line:
                        // A count of 1 means no move added a second point. Clearing IsWrawing
                        // sends the next press through the start-a-line branch again, while the
                        // mode and cross cursor stay.
                        if (plist.Count == 1)
                        {
                            plistcount = 0;
                            IsWrawing = false;
                        }
                        break;
                    
                    case DrawType.DeltaTwo:
                        
                        // If no move left the start point, plist still holds only that point and
                        // is reported as it is.
                        AddDrawFinishedEvent(this, AnalyserType.DeltaTwo, plist);
                        canvas.Children.Clear();
                        canvas.Cursor = Cursors.Arrow;
                        IsWrawing = false;
                        plist = new List<Point>();
                        m_type = DrawType.Normal;
                        break;

                    case DrawType.Rect:
                        AddDrawFinishedEvent(this, AnalyserType.Rect, plist);
                        canvas.Children.Clear();
                        canvas.Cursor = Cursors.Arrow;
                        IsWrawing = false;
                        plist = new List<Point>();
                        m_type = DrawType.Normal;
                        break;

                    case DrawType.Circle:
                        AddDrawFinishedEvent(this, AnalyserType.Circle, plist);
                        canvas.Children.Clear();
                        canvas.Cursor = Cursors.Arrow;
                        IsWrawing = false;
                        plist = new List<Point>();
                        m_type = DrawType.Normal;
                        break;

                    case DrawType.Polygon:
                        if (plist.Count == 1)
                        {
                            plistcount = 0;
                            IsWrawing = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A right press finishes a multi-vertex Line or Polygon without leaving the canvas; other
        /// modes ignore it.
        /// </summary>
        private void canvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsWrawing)
            {
                switch (m_type)
                {
                    case DrawType.Line:
                        // Abandon line if point.Count == 1
                        // Add line if point.Count > 1
                        if (plist.Count > 1)
                        {
                            AddDrawFinishedEvent(this, AnalyserType.Line, plist);
                            plistcount = 0;
                            canvas.Children.Clear();
                            canvas.Cursor = Cursors.Arrow;
                            IsWrawing = false;
                            plist = new List<Point>();
                            m_type = DrawType.Normal;
                        }
                        else
                        {
                            plistcount = 0;
                            canvas.Children.Clear();
                            canvas.Cursor = Cursors.Arrow;
                            IsWrawing = false;
                            plist = new List<Point>();
                            m_type = DrawType.Normal;
                        }
                        break;

                    case DrawType.Polygon:
                        // Abandon line if point.Count == 1
                        // Add line if point.Count == 2
                        // Add polygon if point.Count > 2
                        if (plist.Count == 2)
                        {
                            AddDrawFinishedEvent(this, AnalyserType.Line, plist);
                            plistcount = 0;
                        }
                        if (plist.Count > 2)
                        {
                            AddDrawFinishedEvent(this, AnalyserType.Polygon, plist);
                            plistcount = 0;
                        }
                        // State is reset whether or not anything was reported, so a one-point
                        // polygon is simply discarded.
                        plistcount = 0;
                        canvas.Children.Clear();
                        canvas.Cursor = Cursors.Arrow;
                        IsWrawing = false;
                        plist = new List<Point>();
                        m_type = DrawType.Normal;
                        break;
                }
            }
        }

        /// <summary>
        /// Cancels any drawing from outside: drops the collected points and previews without
        /// raising AddDrawFinishedEvent and returns to Normal with the arrow cursor.
        /// </summary>
        public void AbandonDraw()
        {
            // Clear removes every child of canvas; while a drawing is active these are the preview
            // shapes added by the handlers above.
            canvas.Children.Clear();
            canvas.Cursor = Cursors.Arrow;
            plistcount = 0;
            IsWrawing = false;
            plist = new List<Point>();
            m_type = DrawType.Normal;
        }
    }
}
