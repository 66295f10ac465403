using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib.analyserTemplate
{
    /// <summary>
    /// A closed polygon through three or more vertices; it covers the pixels inside or on its
    /// outline.
    /// </summary>
    public class AnalyserPolygon : AnalyserShape
    {
        private Path _Polygon;

        internal AnalyserPolygon()
        {
            _Polygon = AddPath(Brushes.Transparent);
        }

        protected override void Draw()
        {
            PathFigure figure = new PathFigure(_pointList[0], new PathSegment[] { new PolyLineSegment(_pointList.Skip(1), true) }, true);
            _Polygon.Data = new PathGeometry(new PathFigure[] { figure });
        }

        protected override bool IsInside(Point point, Rect bounds)
        {
            // Even-odd crossing count along a ray to the right; a pixel within half a pixel of an
            // edge counts as inside.
            bool inside = false;
            for (int i = 0, j = _pointList.Count - 1; i < _pointList.Count; j = i++)
            {
                Point a = _pointList[i];
                Point b = _pointList[j];
                Vector ab = b - a;
                double t = ab.LengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, ((point - a) * ab) / ab.LengthSquared));
                if ((point - (a + t * ab)).Length <= 0.5)
                {
                    return true;
                }
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < a.X + ab.X * (point.Y - a.Y) / ab.Y)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
