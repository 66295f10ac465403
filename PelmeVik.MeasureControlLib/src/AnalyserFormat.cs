using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace PelmeVik.MeasureControlLib
{
    /// <summary>
    /// Analyser kinds, numbered as the image files store an analyser's dwFormat.
    /// </summary>
    public enum AnalyserType
    {
        Spot = 1,
        Rect = 2,
        Circle = 3,
        Line = 4,
        Polygon = 5,
        DeltaTwo = 6,
    }

    /// <summary>
    /// One analyser as MeasureControl and RemarkControl take it. A class, so RemarkControl keeps
    /// the changes it makes to the entries it holds.
    /// </summary>
    public class AnalyserFormat
    {
        public AnalyserType type;
        public List<Point> points;
        public string description;
        // 0 centre, 1 above, 2 below, 3 left, 4 right
        public ushort remark_direction;
    }

    public delegate void PositionMoveEventHander(object sender, int index);

    public delegate void AnalyserLoadedEventHander(object sender, int index);

    public static class AnalyserGlobal
    {
        // White is the first colour of the program's analyser colour panel; MainWindow sets the
        // chosen one through MeasureControl.ChangeLineColor.
        public static Color lineColor = Colors.White;
    }
}
