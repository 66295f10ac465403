using System.Windows.Controls;
using System.Windows.Media;

namespace PelmeVik.MeasureControlLib
{
    /// <summary>
    /// A temporary line segment that AnalyserLine grows or shrinks while it adds or deletes a
    /// point. It fills the parent grid, so its coordinates are the parent's.
    /// </summary>
    public partial class MoveLineControl : UserControl
    {
        internal MoveLineControl()
        {
            InitializeComponent();
            line.Stroke = new SolidColorBrush(AnalyserGlobal.lineColor);
        }

        /// <summary>
        /// Places the line; it scales around its start point and starts at scale 0.
        /// </summary>
        public void SetPoint(double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
            scale.CenterX = x1;
            scale.CenterY = y1;
        }

        /// <summary>
        /// Shows the line at full length.
        /// </summary>
        public void SetNormalScale()
        {
            scale.ScaleX = 1;
            scale.ScaleY = 1;
        }
    }
}
