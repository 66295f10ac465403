using System.Windows.Media;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib.analyserTemplate
{
    /// <summary>
    /// A rectangle between two opposite corners, in either order; it covers every pixel inside.
    /// </summary>
    public class AnalyserRect : AnalyserShape
    {
        private Path _Rect;

        internal AnalyserRect()
        {
            _Rect = AddPath(Brushes.Transparent);
        }

        protected override void Draw()
        {
            _Rect.Data = new RectangleGeometry(GetBounds());
        }
    }
}
