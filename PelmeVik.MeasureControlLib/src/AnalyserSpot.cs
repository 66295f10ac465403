using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib.analyserTemplate
{
    /// <summary>
    /// A spot: a cross on its one point, which is the only pixel it covers.
    /// </summary>
    public class AnalyserSpot : AnalyserShape
    {
        private Path _Cross;

        internal AnalyserSpot()
        {
            _Cross = AddPath(null);
        }

        protected override void Draw()
        {
            Point p = _pointList[0];
            GeometryGroup cross = new GeometryGroup();
            cross.Children.Add(new LineGeometry(new Point(p.X - 8, p.Y), new Point(p.X + 8, p.Y)));
            cross.Children.Add(new LineGeometry(new Point(p.X, p.Y - 8), new Point(p.X, p.Y + 8)));
            _Cross.Data = cross;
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
