using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib.analyserTemplate
{
    /// <summary>
    /// What the spot, rectangle, circle, polygon and delta analysers share, after AnalyserLine:
    /// the control fills the parent grid, so vertices are parent pixels; each vertex has a handle
    /// shown while selected; a press on a handle drags that vertex, elsewhere the whole shape.
    /// </summary>
    public abstract class AnalyserShape : UserControl, baseAnalyser
    {
        protected List<Point> _pointList = new List<Point>();
        // Covered pixels sorted row by row (Y, then X), as the callers read them for max/min/average
        private List<Point> _InnerPointList = new List<Point>();
        private List<Path> _Paths = new List<Path>();
        private List<MovePointControl> _Handles = new List<MovePointControl>();
        private Grid Layout = new Grid();
        // -1 drags the whole shape, otherwise the vertex with this index
        private int _MovePointIndex = -1;
        private bool _Selected;
        private object _Data;
        private bool mSpecialStateOn;

        public bool PositionChanged { get; set; }

        public event EventHandler OnAnalyserLoaded;
        public event EventHandler OnAnalyserPositionChanged;
        public event EventHandler OnInnerOperationStatusChanged;

        protected AnalyserShape()
        {
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            this.Cursor = Cursors.Hand;
            this.Content = Layout;
            Layout.MouseLeftButtonDown += new MouseButtonEventHandler(Layout_MouseLeftButtonDown);
            this.Loaded += new RoutedEventHandler(AnalyserShape_Loaded);
        }

        /// <summary>
        /// Adds a path drawn in the analyser colour; a transparent fill makes its inside grabbable.
        /// </summary>
        protected Path AddPath(Brush fill)
        {
            Path path = new Path();
            path.StrokeThickness = 2;
            path.Fill = fill;
            path.Stroke = new SolidColorBrush(AnalyserGlobal.lineColor);
            _Paths.Add(path);
            Layout.Children.Add(path);
            return path;
        }

        /// <summary>
        /// Redraws the paths from _pointList.
        /// </summary>
        protected abstract void Draw();

        /// <summary>
        /// The covered pixels: by default each pixel of the vertices' bounding box that IsInside
        /// accepts, row by row.
        /// </summary>
        protected virtual List<Point> GetPixels()
        {
            Rect bounds = GetBounds();
            List<Point> result = new List<Point>();
            for (double y = bounds.Top; y <= bounds.Bottom; y++)
            {
                for (double x = bounds.Left; x <= bounds.Right; x++)
                {
                    Point point = new Point(x, y);
                    if (IsInside(point, bounds))
                    {
                        result.Add(point);
                    }
                }
            }
            return result;
        }

        protected virtual bool IsInside(Point point, Rect bounds)
        {
            return true;
        }

        protected Rect GetBounds()
        {
            return new Rect(new Point(_pointList.Min(c => c.X), _pointList.Min(c => c.Y)), new Point(_pointList.Max(c => c.X), _pointList.Max(c => c.Y)));
        }

        private void AnalyserShape_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.OnAnalyserLoaded != null)
            {
                this.OnAnalyserLoaded(this, null);
            }
        }

        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _MovePointIndex = -1;
            for (int i = 0; i < _Handles.Count; i++)
            {
                if (_Handles[i].IsMouseOver)
                {
                    _MovePointIndex = i;
                }
            }
        }

        private void PlaceHandles()
        {
            for (int i = 0; i < _Handles.Count; i++)
            {
                _Handles[i].Margin = new Thickness(_pointList[i].X - _Handles[i].Width / 2, _pointList[i].Y - _Handles[i].Height / 2, 0, 0);
            }
        }

        /// <summary>
        /// Keeps the moved points within 0..size-1, as AnalyserLine.MovePosition does.
        /// </summary>
        private static int ClampOffset(int offset, double min, double max, double size)
        {
            if (offset > 0 && max + offset > size - 1)
            {
                return (int)(size - 1 - max);
            }
            if (offset < 0 && min + offset < 0)
            {
                return (int)-min;
            }
            return offset;
        }

        #region baseAnalyser

        public bool IsMouseOnControl
        {
            get { return this.IsMouseOver; }
        }

        // The shapes run no inner operation of their own.
        public bool IsInnerOperationOn
        {
            get { return false; }
        }

        public void SetSelected(bool selected)
        {
            if (_Selected != selected)
            {
                _Selected = selected;
                this.SetValue(Panel.ZIndexProperty, selected ? 10 : 0);
                for (int i = 0; i < _Handles.Count; i++)
                {
                    _Handles[i].Visibility = selected ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        public bool GetSelected()
        {
            return _Selected;
        }

        public void SetData(object data)
        {
            _Data = data;
        }

        public object GetData()
        {
            return _Data;
        }

        public void AddAnalyser(Grid parent, List<Point> pointList)
        {
            _pointList.AddRange(pointList);
            EndMoveAnalyser();
            this.Width = parent.ActualWidth;
            this.Height = parent.ActualHeight;
            this.Margin = new Thickness(0, 0, 0, 0);
            Draw();
            for (int i = 0; i < _pointList.Count; i++)
            {
                MovePointControl handle = new MovePointControl();
                handle.Visibility = Visibility.Hidden;
                handle.Cursor = Cursors.SizeAll;
                _Handles.Add(handle);
                Layout.Children.Add(handle);
            }
            PlaceHandles();
            parent.Children.Add(this);
        }

        public void RemoveAnalyser(Grid parent)
        {
            parent.Children.Remove(this);
        }

        public void MovePosition(Grid parent, int offsetX, int offsetY)
        {
            List<Point> moved = _MovePointIndex == -1 ? _pointList : new List<Point>() { _pointList[_MovePointIndex] };
            offsetX = ClampOffset(offsetX, moved.Min(c => c.X), moved.Max(c => c.X), parent.ActualWidth);
            offsetY = ClampOffset(offsetY, moved.Min(c => c.Y), moved.Max(c => c.Y), parent.ActualHeight);
            if (offsetX == 0 && offsetY == 0)
            {
                return;
            }
            for (int i = 0; i < _pointList.Count; i++)
            {
                if (_MovePointIndex == -1 || _MovePointIndex == i)
                {
                    _pointList[i] = new Point(_pointList[i].X + offsetX, _pointList[i].Y + offsetY);
                }
            }
            Draw();
            PlaceHandles();
            PositionChanged = true;
        }

        /// <summary>
        /// Tests the point against the shape itself: inside the vertices' bounding box where
        /// IsInside accepts it.
        /// </summary>
        public virtual bool IsPositionOnControl(Point point)
        {
            Rect bounds = GetBounds();
            return bounds.Contains(point) && IsInside(point, bounds);
        }

        public Point[] GetAnalyserOrderPixels()
        {
            return _InnerPointList.ToArray();
        }

        public Point[] GetAnalyserPixelsWithoutOrder()
        {
            return GetPixels().ToArray();
        }

        /// <summary>
        /// Rebuilds the covered pixels and reports a finished move, as AnalyserLine does.
        /// </summary>
        public void EndMoveAnalyser()
        {
            _InnerPointList = GetPixels().OrderBy(c => c.Y).ThenBy(c => c.X).ToList();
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
            return _pointList;
        }

        /// <summary>
        /// Blinks the shape while on; only a change starts or stops it.
        /// </summary>
        public void setSpecialState(bool on)
        {
            if (on != mSpecialStateOn)
            {
                mSpecialStateOn = on;
                DoubleAnimation alarm = null;
                if (on)
                {
                    alarm = new DoubleAnimation(1, 0.2, new Duration(TimeSpan.FromMilliseconds(500)));
                    alarm.AutoReverse = true;
                    alarm.RepeatBehavior = RepeatBehavior.Forever;
                }
                for (int i = 0; i < _Paths.Count; i++)
                {
                    _Paths[i].BeginAnimation(UIElement.OpacityProperty, alarm);
                }
            }
        }

        public void SetLineColor()
        {
            for (int i = 0; i < _Paths.Count; i++)
            {
                _Paths[i].Stroke = new SolidColorBrush(AnalyserGlobal.lineColor);
            }
        }

        #endregion
    }
}
