using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PrivoRo
{
    /// <summary>
    /// An arrow the user draws on a report page: a shaft from the start point to the end point
    /// and two head strokes at the end point. Points are in the coordinates of the parent panel;
    /// the canvas sits at the panel's top-left corner and only its strokes take hits.
    /// </summary>
    public class ReportArrow : Canvas, baseControl
    {
        private const double HeadLength = 15;           // 箭头两边的长度
        private const double HeadAngle = Math.PI / 6;   // 箭头两边与箭杆的夹角

        private Point _StartPoint;
        private Point _EndPoint;
        private Line _Shaft = new Line();
        private Line _LeftSide = new Line();
        private Line _RightSide = new Line();
        private bool _Selected = false;
        private double _Thickness = 2;

        public ReportArrow()
        {
            Children.Add(_Shaft);
            Children.Add(_LeftSide);
            Children.Add(_RightSide);
            SetStroke();
        }

        /// <summary>
        /// 线条粗细
        /// </summary>
        public double Thickness
        {
            get { return _Thickness; }
            set
            {
                _Thickness = value;
                SetStroke();
            }
        }

        /// <summary>
        /// 根据起点和终点重新放置并绘制箭头
        /// </summary>
        public void Refresh(Point start, Point end)
        {
            _StartPoint = start;
            _EndPoint = end;
            SetLine(_Shaft, _StartPoint, _EndPoint);
            Point[] sides = GetArrowSidePoints();
            SetLine(_LeftSide, _EndPoint, sides[0]);
            SetLine(_RightSide, _EndPoint, sides[1]);
        }

        public Point GetStartPoint()
        {
            return _StartPoint;
        }

        public Point GetEndPoint()
        {
            return _EndPoint;
        }

        /// <summary>
        /// The far ends of the two head strokes, HeadLength back from the tip and HeadAngle to
        /// either side of the shaft.
        /// </summary>
        public Point[] GetArrowSidePoints()
        {
            double angle = Math.Atan2(_StartPoint.Y - _EndPoint.Y, _StartPoint.X - _EndPoint.X);
            Point[] sides = new Point[2];
            sides[0] = new Point(_EndPoint.X + HeadLength * Math.Cos(angle + HeadAngle), _EndPoint.Y + HeadLength * Math.Sin(angle + HeadAngle));
            sides[1] = new Point(_EndPoint.X + HeadLength * Math.Cos(angle - HeadAngle), _EndPoint.Y + HeadLength * Math.Sin(angle - HeadAngle));
            return sides;
        }

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                // A selected arrow is drawn blue and raised above its siblings.
                SetStroke();
                if (value)
                    SetValue(Panel.ZIndexProperty, 1);
                else
                    SetValue(Panel.ZIndexProperty, 0);
            }
        }

        /// <summary>
        /// Moves both points by the offsets, clamped so the whole arrow stays inside the parent.
        /// </summary>
        public void MovePosition(Grid parent, double offsetX, double offsetY)
        {
            double left = Math.Min(_StartPoint.X, _EndPoint.X);
            double right = Math.Max(_StartPoint.X, _EndPoint.X);
            double top = Math.Min(_StartPoint.Y, _EndPoint.Y);
            double bottom = Math.Max(_StartPoint.Y, _EndPoint.Y);
            if (right + offsetX > parent.ActualWidth - 1)
                offsetX = parent.ActualWidth - 1 - right;
            else if (left + offsetX < 0)
                offsetX = -left;
            if (bottom + offsetY > parent.ActualHeight - 1)
                offsetY = parent.ActualHeight - 1 - bottom;
            else if (top + offsetY < 0)
                offsetY = -top;
            Refresh(new Point(_StartPoint.X + offsetX, _StartPoint.Y + offsetY), new Point(_EndPoint.X + offsetX, _EndPoint.Y + offsetY));
        }

        /// <summary>
        /// The report menu has no option for arrows.
        /// </summary>
        public ReportMenu getMenu()
        {
            return null;
        }

        private void SetStroke()
        {
            Brush brush = new SolidColorBrush(_Selected ? Colors.Blue : Colors.Red);
            foreach (Line line in new Line[] { _Shaft, _LeftSide, _RightSide })
            {
                line.Stroke = brush;
                line.StrokeThickness = _Thickness;
                line.StrokeStartLineCap = PenLineCap.Round;
                line.StrokeEndLineCap = PenLineCap.Round;
            }
        }

        private static void SetLine(Line line, Point from, Point to)
        {
            line.X1 = from.X;
            line.Y1 = from.Y;
            line.X2 = to.X;
            line.Y2 = to.Y;
        }
    }
}
