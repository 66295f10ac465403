using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib.analyserTemplate
{
    /// <summary>
    /// A two-point delta: a dashed line between two small circles; it covers its two points only.
    /// </summary>
    public class AnalyserDelta : AnalyserShape
    {
        private Path _Line;
        private Path _Ends;

        internal AnalyserDelta()
        {
            _Line = AddPath(null);
            _Line.StrokeDashArray = new DoubleCollection() { 2, 2 };
            _Ends = AddPath(Brushes.Transparent);
        }

        protected override void Draw()
        {
            _Line.Data = new LineGeometry(_pointList[0], _pointList[_pointList.Count - 1]);
            GeometryGroup ends = new GeometryGroup();
            for (int i = 0; i < _pointList.Count; i++)
            {
                ends.Children.Add(new EllipseGeometry(_pointList[i], 4, 4));
            }
            _Ends.Data = ends;
        }

        protected override List<Point> GetPixels()
        {
            return new List<Point>(_pointList);
        }

        // A point counts within half a pixel of a vertex, on the vertex's own pixel.
        public override bool IsPositionOnControl(Point point)
        {
            return _pointList.Exists(c => new Rect(c.X - 0.5, c.Y - 0.5, 1, 1).Contains(point));
        }
    }
}
