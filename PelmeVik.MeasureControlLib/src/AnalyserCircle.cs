using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib.analyserTemplate
{
    /// <summary>
    /// An ellipse inside the box of two opposite corners; it covers the pixels inside the ellipse.
    /// </summary>
    public class AnalyserCircle : AnalyserShape
    {
        private Path _Ellipse;

        internal AnalyserCircle()
        {
            _Ellipse = AddPath(Brushes.Transparent);
        }

        protected override void Draw()
        {
            _Ellipse.Data = new EllipseGeometry(GetBounds());
        }

        protected override bool IsInside(Point point, Rect bounds)
        {
            double a = bounds.Width / 2;
            double b = bounds.Height / 2;
            // A flat box draws a line, which covers its whole box.
            if (a == 0 || b == 0)
            {
                return true;
            }
            double dx = (point.X - bounds.Left - a) / a;
            double dy = (point.Y - bounds.Top - b) / b;
            return dx * dx + dy * dy <= 1;
        }
    }
}
