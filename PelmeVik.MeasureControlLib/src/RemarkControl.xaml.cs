/*
 * Draws three layers of annotations over a measurement view: one floating label that follows a
 * point, a set of static text labels anchored to analysis shapes, and two sets of point marks. The
 * static labels live in two parallel sequences: the AnalyserFormat records in _AnalyserControlList
 * and the StaticLabel elements in StaticLabelPanel.Children. The label methods address a label by
 * its shared position in both. A label's Margin is computed from its shape's points, type and
 * remark_direction. AddStaticLabels computes it first, and the private SetStaticLabelPos
 * recomputes it whenever points, direction or text change. Marks are ImportantMark or SpecialMark
 * elements identified by an integer kept in Tag, and removing ImportantMarks renumbers the tags of
 * the marks that follow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib
{
    /// <summary>
    /// Interaction logic for RemarkControl.xaml
    /// </summary>
    public partial class RemarkControl : UserControl
    {
        /// <summary>
        /// Holds the format record of each static label, in the same order as
        /// StaticLabelPanel.Children, so record i describes child i. Additions and removals must
        /// touch both sequences together or every later index points at the wrong label. The
        /// records are kept so placement can be recomputed later from their stored points, type and
        /// remark_direction.
        /// </summary>
        private List<AnalyserFormat> _AnalyserControlList = new List<AnalyserFormat>();

        public RemarkControl()
        {
            // Builds the XAML-defined tree; the named elements used below (MoveableLabel,
            // LabelText, measureText and the three panels) are null until this has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Places the floating label beside point (x, y) in this control's coordinates and sets its
        /// text. By default it sits 5 units right of and below the point. It flips to the left of
        /// or above the point when it would otherwise cross this control's right or bottom edge.
        /// </summary>
        public void SetMoveableLabel(double x, double y, string label)
        {
            // This method only ever shows the label; hiding is done through
            // SetMoveableLabelVisible, so any position update makes the label visible again.
            if (MoveableLabel.Visibility != System.Windows.Visibility.Visible)
            {
                MoveableLabel.Visibility = System.Windows.Visibility.Visible;
            }
           
            double newMarginX, newMarginY;
            // The fit test allows 10 units of slack while the placement offset is 5. Example:
            // ActualWidth 400, label Width 100, x 320 gives 320+10+100 = 430, which is not below
            // 400, so the label goes left with its left edge at 320-5-100 = 215.
            if (x + 10 + MoveableLabel.Width < this.ActualWidth)
            {
                newMarginX = x + 5;
            }
            else
            {
                newMarginX = x - 5 - MoveableLabel.Width;
            }
            
            // Same rule vertically: with ActualHeight 300, Height 30 and y 150, 150+10+30 = 190
            // fits, so the label's top edge is placed at 155.
            if (y + 10 + MoveableLabel.Height < this.ActualHeight)
            {
                newMarginY = y + 5;
            }
            else
            {
                newMarginY = y - 5 - MoveableLabel.Height;
            }
            // The arithmetic above reads MoveableLabel.Width and Height, so both must be explicit
            // numbers; an unset WPF size is NaN and would turn the whole margin into NaN.
            MoveableLabel.Margin = new System.Windows.Thickness(newMarginX, newMarginY, 0, 0);
            LabelText.Text = label;
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the label's layout space reserved. Position and text
        /// are left as they were, so showing it again restores the last placement.
        /// </summary>
        public void SetMoveableLabelVisible(bool visible)
        {
            if (visible)
            {
                MoveableLabel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MoveableLabel.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Creates one StaticLabel per format, sizes it to its text, positions it from the shape's
        /// points, and appends it to both StaticLabelPanel and _AnalyserControlList. Existing
        /// labels keep their indexes and the new ones take the next free indexes in list order. An
        /// empty list adds nothing.
        /// </summary>
        public void AddStaticLabels(List<AnalyserFormat> list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                AnalyserFormat analyserFormat = list[i];
                StaticLabel staticLabel = new StaticLabel();
                staticLabel.Text = analyserFormat.description;
                //计算控件字符串长度
                measureText.Text = analyserFormat.description;
                // measureText is a shared measuring element; UpdateLayout forces a synchronous
                // layout pass so ActualWidth reflects the text just assigned rather than the
                // previous one.
                measureText.UpdateLayout();
                // The label width is the measured text width plus 20 units of padding, e.g. text
                // measuring 48 gives a 68-wide label. Height is never set here, so it comes from
                // StaticLabel itself and must be a number for the centring arithmetic below.
                staticLabel.Width = measureText.ActualWidth + 20;

                // Each case maps remark_direction to a side of the shape, and which codes fall
                // into the final else differs by type. A type with no case here keeps its default
                // zero Margin but is still added and recorded.
                switch (analyserFormat.type)
                {
                    // A spot uses only points[0] and keeps a 12-unit gap, wider than the 2 used by
                    // the other shapes. Code 0 centres on the point, 2 is below, 3 left, 4 right,
                    // and 1 or any other code puts the label above.
                    case AnalyserType.Spot:
                        if (analyserFormat.remark_direction==0)
                        {//中
                            // Centred on the point: with point (100,50), Width 68 and Height 20
                            // the margin is (66,40).
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 2)
                        {//下
                            // The label's top edge is 12 below the point, horizontally centred on
                            // it.
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y + 12, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 3)
                        {//左
                            // The label's right edge ends 12 left of the point, vertically centred
                            // on it.
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width - 12, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 4)
                        {//右
                            // The label's left edge starts 12 right of the point.
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X + 12, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else
                        {//上
                            // The label's bottom edge ends 12 above the point; with the example
                            // above the top margin is 50-12-20 = 18.
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y - 12 - staticLabel.Height, 0, 0);
                        }
                        break;
                    // points[0] and points[1] are opposite corners in either order. Min and Max
                    // pick the real edges, so a rectangle drawn up-left places its labels the same
                    // as one drawn down-right.
                    case AnalyserType.Rect:
                        if (analyserFormat.remark_direction == 0)
                        {//中
                            // Example: corners (10,20) and (110,80), Width 60, Height 20 give
                            // ((10+110-60)/2, (20+80-20)/2) = (30,40), centring the label on the
                            // box.
                            staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 2)
                        {//下
                            // Y grows downward in WPF, so the larger Y is the bottom edge; the
                            // label's top goes 2 below it, 82 in the example above.
                            staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Max(analyserFormat.points[0].Y, analyserFormat.points[1].Y) + 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 3)
                        {//左
                            // Left: the label's right edge ends 2 left of the smaller X,
                            // vertically centred on the box.
                            staticLabel.Margin = new Thickness(Math.Min(analyserFormat.points[0].X, analyserFormat.points[1].X) - 2 - staticLabel.Width, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 4)
                        {//右
                            // Right: the label starts 2 right of the larger X, 112 in the example.
                            staticLabel.Margin = new Thickness(Math.Max(analyserFormat.points[0].X, analyserFormat.points[1].X) + 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        else
                        {//上
                            // Above: the top margin is the smaller Y minus the label height minus
                            // 2, so the label's bottom sits 2 above the box; in the example that
                            // is 20-20-2 = -2.
                            staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Min(analyserFormat.points[0].Y, analyserFormat.points[1].Y) - staticLabel.Height - 2, 0, 0);
                        }
                        break;
                    // Circle placement uses exactly the Rect formulas, treating the two points as
                    // opposite corners of a box.
                    case AnalyserType.Circle:
                        if (analyserFormat.remark_direction == 0)
                        {//中
                            staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 2)
                        {//下
                            staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Max(analyserFormat.points[0].Y, analyserFormat.points[1].Y) + 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 3)
                        {//左
                            staticLabel.Margin = new Thickness(Math.Min(analyserFormat.points[0].X, analyserFormat.points[1].X) - 2 - staticLabel.Width, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 4)
                        {//右
                            staticLabel.Margin = new Thickness(Math.Max(analyserFormat.points[0].X, analyserFormat.points[1].X) + 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        else
                        {//上
                            staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Min(analyserFormat.points[0].Y, analyserFormat.points[1].Y) - staticLabel.Height - 2, 0, 0);
                        }
                        break;
                    // For a polyline the codes are 1 above, 2 below, 3 left and 4 right of the
                    // extreme vertex. Any other code, 0 included, centres the label on one
                    // segment.
                    case AnalyserType.Line:
                        //找y最小的那个点的一下
                        if (analyserFormat.remark_direction == 1)
                        {
                            // Scans for the smallest Y, which is the topmost vertex on screen; the
                            // strict comparison keeps the first of equal vertices. Index starts at
                            // 0, so at least one point is required.
                            double min = double.MaxValue;
                            int index=0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double y = analyserFormat.points[j].Y;
                                if (y < min)
                                {
                                    min = y;
                                    index = j;
                                }
                            }
                            // Horizontally centred on that vertex, with the label's bottom 2 units
                            // above it.
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X - staticLabel.Width / 2, analyserFormat.points[index].Y - 2 - staticLabel.Height, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 2)
                        {
                            // The largest Y is the lowest vertex on screen; the label hangs 2
                            // below it.
                            double max = double.MinValue;
                            int index = 0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double y = analyserFormat.points[j].Y;
                                if (y > max)
                                {
                                    max = y;
                                    index = j;
                                }
                            }
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X - staticLabel.Width / 2, analyserFormat.points[index].Y + 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 3)
                        {
                            // Leftmost vertex; the label's right edge ends 2 left of it,
                            // vertically centred on it.
                            double min = double.MaxValue;
                            int index = 0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double x = analyserFormat.points[j].X;
                                if (x < min)
                                {
                                    min = x;
                                    index = j;
                                }
                            }
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X - 2 - staticLabel.Width, analyserFormat.points[index].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 4)
                        {
                            // Rightmost vertex; the label starts 2 to its right.
                            double max = double.MinValue;
                            int index = 0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double x = analyserFormat.points[j].X;
                                if (x > max)
                                {
                                    max = x;
                                    index = j;
                                }
                            }
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X + 2, analyserFormat.points[index].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else
                        {
                            //找y最大相差的那条线的中点
                            int mid = 0;
                            // Picks the segment from j to j+1 with the greatest vertical change
                            // and centres the label on its midpoint. Example: points
                            // (0,0),(10,50),(20,60) give changes 50 and 10, so mid is 0 and the
                            // centre is (5,25). At least two points are needed, since
                            // points[mid+1] is read even when the loop does not run.
                            double maxabs = double.MinValue;
                            for (int j = 0; j < analyserFormat.points.Count - 1; ++j)
                            {
                                double y = Math.Abs(analyserFormat.points[j].Y - analyserFormat.points[j + 1].Y);
                                if (y > maxabs)
                                {
                                    maxabs = y;
                                    mid = j;
                                }
                            }
                            staticLabel.Margin = new Thickness((analyserFormat.points[mid].X + analyserFormat.points[mid+1].X - staticLabel.Width) / 2, (analyserFormat.points[mid].Y + analyserFormat.points[mid+1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        break;
                    // For a polygon, code 0 centres the label on the bounding box of the vertices.
                    // Codes 2, 3 and 4 place it below, left or right of the extreme vertex, and
                    // any other code, 1 included, puts it above the topmost vertex.
                    case AnalyserType.Polygon:
                        if (analyserFormat.remark_direction == 0)
                        {
                            double maxx = double.MinValue;
                            int idmaxx = 0;
                            double minx = double.MaxValue;
                            int idminx = 0;
                            double maxy = double.MinValue;
                            int idmaxy = 0;
                            double miny = double.MaxValue;
                            int idminy = 0;
                            // One pass records the indexes of the vertices with extreme X and Y.
                            // Equal values keep the first vertex found, which does not change the
                            // resulting coordinates.
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double tempx = analyserFormat.points[j].X;
                                if(tempx>maxx)
                                {
                                    maxx = tempx;
                                    idmaxx = j;
                                }
                                if(tempx<minx)
                                {
                                    minx = tempx;
                                    idminx = j;
                                }
                                double tempy = analyserFormat.points[j].Y;
                                if (tempy > maxy)
                                {
                                    maxy = tempy;
                                    idmaxy = j;
                                }
                                if (tempy < miny)
                                {
                                    miny = tempy;
                                    idminy = j;
                                }
                            }
                            // Centre of the span of extreme coordinates: X from 0 to 40 and Y from
                            // 10 to 30 with a 60x20 label give ((0+40-60)/2, (10+30-20)/2) =
                            // (-10,10).
                            staticLabel.Margin = new Thickness((analyserFormat.points[idminx].X + analyserFormat.points[idmaxx].X - staticLabel.Width) / 2, (analyserFormat.points[idminy].Y + analyserFormat.points[idmaxy].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 2)
                        {
                            // Below: centred under the vertex with the largest Y, 2 units down.
                            double max = double.MinValue;
                            int index = 0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double y = analyserFormat.points[j].Y;
                                if (y > max)
                                {
                                    max = y;
                                    index = j;
                                }
                            }
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X - staticLabel.Width / 2, analyserFormat.points[index].Y + 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 3)
                        {
                            // Left of the vertex with the smallest X.
                            double min = double.MaxValue;
                            int index = 0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double x = analyserFormat.points[j].X;
                                if (x < min)
                                {
                                    min = x;
                                    index = j;
                                }
                            }
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X - 2 - staticLabel.Width, analyserFormat.points[index].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else if (analyserFormat.remark_direction == 4)
                        {
                            // Right of the vertex with the largest X.
                            double max = double.MinValue;
                            int index = 0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double x = analyserFormat.points[j].X;
                                if (x > max)
                                {
                                    max = x;
                                    index = j;
                                }
                            }
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X + 2, analyserFormat.points[index].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else
                        {
                            // Fallback: above the vertex with the smallest Y, the same rule Line
                            // uses for code 1.
                            double min = double.MaxValue;
                            int index = 0;
                            for (int j = 0; j < analyserFormat.points.Count; ++j)
                            {
                                double y = analyserFormat.points[j].Y;
                                if (y < min)
                                {
                                    min = y;
                                    index = j;
                                }
                            }
                            staticLabel.Margin = new Thickness(analyserFormat.points[index].X - staticLabel.Width / 2, analyserFormat.points[index].Y - 2 - staticLabel.Height, 0, 0);
                        }
                        break;
                    // A two-point measurement: codes 1 to 4 place the label beyond whichever point
                    // lies furthest in that direction, and any other code, 0 included, centres it
                    // on the midpoint of the two points.
                    case AnalyserType.DeltaTwo:
                        if (analyserFormat.remark_direction == 1)
                        {
                            // Above the higher point on screen, the one with the smaller Y; on a
                            // tie points[0] wins.
                            if (analyserFormat.points[0].Y <= analyserFormat.points[1].Y)
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y - 2 - staticLabel.Height, 0, 0);
                            }
                            else
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[1].X - staticLabel.Width / 2, analyserFormat.points[1].Y - 2 - staticLabel.Height, 0, 0);
                            }
                        }
                        else if (analyserFormat.remark_direction == 2)
                        {
                            // Below the lower point, the one with the larger Y; ties again go to
                            // points[0].
                            if (analyserFormat.points[0].Y >= analyserFormat.points[1].Y)
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y + 2, 0, 0);
                            }
                            else
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[1].X - staticLabel.Width / 2, analyserFormat.points[1].Y + 2, 0, 0);
                            }
                        }
                        else if (analyserFormat.remark_direction == 3)
                        {
                            // Left of the point with the smaller X.
                            if (analyserFormat.points[0].X <= analyserFormat.points[1].X)
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[0].X - 2 - staticLabel.Width, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                            }
                            else
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[1].X - 2 - staticLabel.Width, analyserFormat.points[1].Y - staticLabel.Height / 2, 0, 0);
                            }
                        }
                        else if (analyserFormat.remark_direction == 4)
                        {
                            // Right of the point with the larger X.
                            if (analyserFormat.points[0].X >= analyserFormat.points[1].X)
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[0].X + 2, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                            }
                            else
                            {
                                staticLabel.Margin = new Thickness(analyserFormat.points[1].X + 2, analyserFormat.points[1].Y - staticLabel.Height / 2, 0, 0);
                            }
                        }
                        else
                        {
                            // Midpoint: points (0,0) and (40,20) with a 60x20 label give a margin
                            // of (-10,0).
                            staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                        }
                        break;
                }

                // Both additions happen in the same iteration, so the new child's index equals its
                // record's index.
                StaticLabelPanel.Children.Add(staticLabel);
                _AnalyserControlList.Add(analyserFormat);
            }
        }

        /// <summary>
        /// Removes label index from both sequences and ignores out-of-range indexes. Every later
        /// label shifts down by one, so indexes held by callers for those labels change.
        /// </summary>
        public void RemoveStaticLabel(int index)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                StaticLabelPanel.Children.RemoveAt(index);
                _AnalyserControlList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Empties both sequences together, keeping their counts equal.
        /// </summary>
        public void ClearAllStaticLabel()
        {
            StaticLabelPanel.Children.Clear();
            _AnalyserControlList.Clear();
        }

        /// <summary>
        /// Recomputes the Margin of an existing label from its stored record, using the same rules
        /// as AddStaticLabels, so a change to the placement rules has to be made in both. It does
        /// not check index; the public methods below that call it check the range first.
        /// </summary>
        void SetStaticLabelPos(int index)
        {
            AnalyserFormat analyserFormat = _AnalyserControlList[index];
            // as yields null for a child that is not a StaticLabel; in this code StaticLabelPanel
            // is filled by AddStaticLabels, which adds StaticLabel objects.
            StaticLabel staticLabel = StaticLabelPanel.Children[index] as StaticLabel;

            switch (analyserFormat.type)
            {
                // Spot: the 12-unit gap around points[0], the same as at creation.
                case AnalyserType.Spot:
                    if (analyserFormat.remark_direction == 0)
                    {//中
                        staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 2)
                    {//下
                        // Below the spot, its top 12 under the point.
                        staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y + 12, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 3)
                    {//左
                        // Left of the spot, its right edge 12 before the point.
                        staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width - 12, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 4)
                    {//右
                        staticLabel.Margin = new Thickness(analyserFormat.points[0].X + 12, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                    }
                    else
                    {//上
                        staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y - 12 - staticLabel.Height, 0, 0);
                    }
                    break;
                case AnalyserType.Rect:
                    if (analyserFormat.remark_direction == 0)
                    {//中
                        // Centre of the box spanned by the two corners.
                        staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 2)
                    {//下
                        staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Max(analyserFormat.points[0].Y, analyserFormat.points[1].Y) + 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 3)
                    {//左
                        // Left of the box, using the smaller X whichever corner holds it.
                        staticLabel.Margin = new Thickness(Math.Min(analyserFormat.points[0].X, analyserFormat.points[1].X) - 2 - staticLabel.Width, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 4)
                    {//右
                        staticLabel.Margin = new Thickness(Math.Max(analyserFormat.points[0].X, analyserFormat.points[1].X) + 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    else
                    {//上
                        staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Min(analyserFormat.points[0].Y, analyserFormat.points[1].Y) - staticLabel.Height - 2, 0, 0);
                    }
                    break;
                case AnalyserType.Circle:
                    if (analyserFormat.remark_direction == 0)
                    {//中
                        staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 2)
                    {//下
                        // Circle repeats the Rect branches unchanged.
                        staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Max(analyserFormat.points[0].Y, analyserFormat.points[1].Y) + 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 3)
                    {//左
                        staticLabel.Margin = new Thickness(Math.Min(analyserFormat.points[0].X, analyserFormat.points[1].X) - 2 - staticLabel.Width, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 4)
                    {//右
                        staticLabel.Margin = new Thickness(Math.Max(analyserFormat.points[0].X, analyserFormat.points[1].X) + 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    else
                    {//上
                        staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, Math.Min(analyserFormat.points[0].Y, analyserFormat.points[1].Y) - staticLabel.Height - 2, 0, 0);
                    }
                    break;
                // Line: the same code meanings as at creation; only the local variable names
                // differ.
                case AnalyserType.Line:
                    //找y最小的那个点的一下
                    if (analyserFormat.remark_direction == 1)
                    {
                        double min = double.MaxValue;
                        int minindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double y = analyserFormat.points[j].Y;
                            if (y < min)
                            {
                                min = y;
                                minindex = j;
                            }
                        }
                        // Above the topmost vertex, its bottom 2 above it.
                        staticLabel.Margin = new Thickness(analyserFormat.points[minindex].X - staticLabel.Width / 2, analyserFormat.points[minindex].Y - 2 - staticLabel.Height, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 2)
                    {
                        double max = double.MinValue;
                        int maxindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double y = analyserFormat.points[j].Y;
                            if (y > max)
                            {
                                max = y;
                                maxindex = j;
                            }
                        }
                        // Below the lowest vertex.
                        staticLabel.Margin = new Thickness(analyserFormat.points[maxindex].X - staticLabel.Width / 2, analyserFormat.points[maxindex].Y + 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 3)
                    {
                        double min = double.MaxValue;
                        int minindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double x = analyserFormat.points[j].X;
                            if (x < min)
                            {
                                min = x;
                                minindex = j;
                            }
                        }
                        staticLabel.Margin = new Thickness(analyserFormat.points[minindex].X - 2 - staticLabel.Width, analyserFormat.points[minindex].Y - staticLabel.Height / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 4)
                    {
                        double max = double.MinValue;
                        int maxindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double x = analyserFormat.points[j].X;
                            if (x > max)
                            {
                                max = x;
                                maxindex = j;
                            }
                        }
                        staticLabel.Margin = new Thickness(analyserFormat.points[maxindex].X + 2, analyserFormat.points[maxindex].Y - staticLabel.Height / 2, 0, 0);
                    }
                    else
                    {
                        //找y最大相差的那条线的中点
                        int mid = 0;
                        // The largest vertical change between consecutive points; ties keep the
                        // earlier segment.
                        double maxabs = double.MinValue;
                        for (int j = 0; j < analyserFormat.points.Count - 1; ++j)
                        {
                            double y = Math.Abs(analyserFormat.points[j].Y - analyserFormat.points[j + 1].Y);
                            if (y > maxabs)
                            {
                                maxabs = y;
                                mid = j;
                            }
                        }
                        // Midpoint of segment mid, label centred on it.
                        staticLabel.Margin = new Thickness((analyserFormat.points[mid].X + analyserFormat.points[mid + 1].X - staticLabel.Width) / 2, (analyserFormat.points[mid].Y + analyserFormat.points[mid + 1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    break;
                case AnalyserType.Polygon:
                    // Polygon: code 0 centres on the bounding box of all vertices.
                    if (analyserFormat.remark_direction == 0)
                    {
                        double maxx = double.MinValue;
                        int idmaxx = 0;
                        double minx = double.MaxValue;
                        int idminx = 0;
                        double maxy = double.MinValue;
                        int idmaxy = 0;
                        double miny = double.MaxValue;
                        int idminy = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double tempx = analyserFormat.points[j].X;
                            if (tempx > maxx)
                            {
                                maxx = tempx;
                                idmaxx = j;
                            }
                            if (tempx < minx)
                            {
                                minx = tempx;
                                idminx = j;
                            }
                            double tempy = analyserFormat.points[j].Y;
                            if (tempy > maxy)
                            {
                                maxy = tempy;
                                idmaxy = j;
                            }
                            if (tempy < miny)
                            {
                                miny = tempy;
                                idminy = j;
                            }
                        }
                        // Same box-centre formula as in AddStaticLabels.
                        staticLabel.Margin = new Thickness((analyserFormat.points[idminx].X + analyserFormat.points[idmaxx].X - staticLabel.Width) / 2, (analyserFormat.points[idminy].Y + analyserFormat.points[idmaxy].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 2)
                    {
                        double max = double.MinValue;
                        int maxindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double y = analyserFormat.points[j].Y;
                            if (y > max)
                            {
                                max = y;
                                maxindex = j;
                            }
                        }
                        // Below the lowest vertex.
                        staticLabel.Margin = new Thickness(analyserFormat.points[maxindex].X - staticLabel.Width / 2, analyserFormat.points[maxindex].Y + 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 3)
                    {
                        double min = double.MaxValue;
                        int minindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double x = analyserFormat.points[j].X;
                            if (x < min)
                            {
                                min = x;
                                minindex = j;
                            }
                        }
                        staticLabel.Margin = new Thickness(analyserFormat.points[minindex].X - 2 - staticLabel.Width, analyserFormat.points[minindex].Y - staticLabel.Height / 2, 0, 0);
                    }
                    else if (analyserFormat.remark_direction == 4)
                    {
                        double max = double.MinValue;
                        int maxindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double x = analyserFormat.points[j].X;
                            if (x > max)
                            {
                                max = x;
                                maxindex = j;
                            }
                        }
                        staticLabel.Margin = new Thickness(analyserFormat.points[maxindex].X + 2, analyserFormat.points[maxindex].Y - staticLabel.Height / 2, 0, 0);
                    }
                    else
                    {
                        double min = double.MaxValue;
                        int minindex = 0;
                        for (int j = 0; j < analyserFormat.points.Count; ++j)
                        {
                            double y = analyserFormat.points[j].Y;
                            if (y < min)
                            {
                                min = y;
                                minindex = j;
                            }
                        }
                        // Fallback above the topmost vertex.
                        staticLabel.Margin = new Thickness(analyserFormat.points[minindex].X - staticLabel.Width / 2, analyserFormat.points[minindex].Y - 2 - staticLabel.Height, 0, 0);
                    }
                    break;
                // DeltaTwo: the two points compared directly, with ties going to points[0].
                case AnalyserType.DeltaTwo:
                    if (analyserFormat.remark_direction == 1)
                    {
                        if (analyserFormat.points[0].Y <= analyserFormat.points[1].Y)
                        {
                            // Above points[0] when it is higher on screen or level with points[1].
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y - 2 - staticLabel.Height, 0, 0);
                        }
                        else
                        {
                            staticLabel.Margin = new Thickness(analyserFormat.points[1].X - staticLabel.Width / 2, analyserFormat.points[1].Y - 2 - staticLabel.Height, 0, 0);
                        }
                    }
                    else if (analyserFormat.remark_direction == 2)
                    {
                        if (analyserFormat.points[0].Y >= analyserFormat.points[1].Y)
                        {
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X - staticLabel.Width / 2, analyserFormat.points[0].Y + 2, 0, 0);
                        }
                        else
                        {
                            staticLabel.Margin = new Thickness(analyserFormat.points[1].X - staticLabel.Width / 2, analyserFormat.points[1].Y + 2, 0, 0);
                        }
                    }
                    else if (analyserFormat.remark_direction == 3)
                    {
                        if (analyserFormat.points[0].X <= analyserFormat.points[1].X)
                        {
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X - 2 - staticLabel.Width, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else
                        {
                            staticLabel.Margin = new Thickness(analyserFormat.points[1].X - 2 - staticLabel.Width, analyserFormat.points[1].Y - staticLabel.Height / 2, 0, 0);
                        }
                    }
                    else if (analyserFormat.remark_direction == 4)
                    {
                        if (analyserFormat.points[0].X >= analyserFormat.points[1].X)
                        {
                            staticLabel.Margin = new Thickness(analyserFormat.points[0].X + 2, analyserFormat.points[0].Y - staticLabel.Height / 2, 0, 0);
                        }
                        else
                        {
                            staticLabel.Margin = new Thickness(analyserFormat.points[1].X + 2, analyserFormat.points[1].Y - staticLabel.Height / 2, 0, 0);
                        }
                    }
                    else
                    {
                        // Midpoint of the two points.
                        staticLabel.Margin = new Thickness((analyserFormat.points[0].X + analyserFormat.points[1].X - staticLabel.Width) / 2, (analyserFormat.points[0].Y + analyserFormat.points[1].Y - staticLabel.Height) / 2, 0, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Replaces the stored points of label index with the elements of list and repositions the
        /// label. The points collection is cleared and refilled in place rather than replaced, so
        /// anything else holding that collection sees the new points. Text and width are unchanged.
        /// </summary>
        public void SetStaticLabelPos(int index, List<Point> list)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                AnalyserFormat analyserFormat = _AnalyserControlList[index];
                analyserFormat.points.Clear();
                for (int i = 0; i < list.Count; ++i)
                {
                    analyserFormat.points.Add(list[i]);
                }

                // list must meet the point count the label's type reads, e.g. at least two for
                // Rect, Circle, Line and DeltaTwo.
                SetStaticLabelPos(index);
            }
        }

        /// <summary>
        /// Stores a new direction code for label index and repositions the label. The int is cast
        /// to ushort, so -1 becomes 65535 and lands in each type's final else branch.
        /// </summary>
        public void SetStaticLabelPosRemarkDirection(int index, int remarkDirection)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                AnalyserFormat analyserFormat = _AnalyserControlList[index];
                analyserFormat.remark_direction = (ushort)remarkDirection;
                // Writing the local back matters if AnalyserFormat is a struct, where the local is
                // a copy; for a class it is the same object.
                _AnalyserControlList[index] = analyserFormat;

                SetStaticLabelPos(index);
            }
        }

        /// <summary>
        /// Changes the text of label index, re-measures it the same way AddStaticLabels does, then
        /// repositions it, since centred placements depend on the new width.
        /// </summary>
        public void SetStaticLabelTxt(int index, string description)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                AnalyserFormat analyserFormat = _AnalyserControlList[index];
                StaticLabel staticLabel = StaticLabelPanel.Children[index] as StaticLabel;
                analyserFormat.description = description;
                staticLabel.Text = description;
                //计算控件字符串长度
                measureText.Text = analyserFormat.description;
                measureText.UpdateLayout();
                // Width must be set before SetStaticLabelPos runs, because the margin formulas
                // read it.
                staticLabel.Width = measureText.ActualWidth+20;

                SetStaticLabelPos(index);
            }
        }

        /// <summary>
        /// Shows or hides every static label with Visible or Hidden. Neither sequence changes, so
        /// indexes stay valid.
        /// </summary>
        public void SetAllStaticLabelVisible(bool visible)
        {
            if (visible)
            {
                for(int i=0;i<StaticLabelPanel.Children.Count;++i)
                {
                    StaticLabelPanel.Children[i].Visibility = System.Windows.Visibility.Visible;
                }
            }else
            {
                for (int i = 0; i < StaticLabelPanel.Children.Count; ++i)
                {
                    StaticLabelPanel.Children[i].Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The number of stored records, which equals the number of static label children while
        /// both are changed together.
        /// </summary>
        public int GetStaticLabelCount()
        {
            return _AnalyserControlList.Count;
        }

        /// <summary>
        /// Adds an ImportantMark centred on (posX, posY), with the given colour and index stored in
        /// Tag as a boxed int. Marks are appended in call order, and duplicate indexes are
        /// accepted.
        /// </summary>
        public void AddMark(double posX, double posY, System.Windows.Media.Color color, int index)
        {
            ImportantMark mark = new ImportantMark();
            // Centring reads mark.Width and Height right after construction, so ImportantMark must
            // give them numeric values.
            mark.Margin = new Thickness(posX - mark.Width / 2, posY - mark.Height / 2, 0, 0);
            mark.SetMarkColor(color);
            mark.Tag = index;

            MarksPanel.Children.Add(mark);
        }

        /// <summary>
        /// Moves the first mark whose Tag and colour both match and returns true. It returns false
        /// with nothing changed when none matches. Tags are compared as strings, so an int Tag of 3
        /// matches index 3.
        /// </summary>
        public bool ModifyMark(double posX, double posY, Color color, int index)
        {
            for (int i = 0; i < MarksPanel.Children.Count; ++i)
            {
                // as gives null for a child that is not an ImportantMark; in this code MarksPanel
                // is filled by AddMark.
                ImportantMark mark = MarksPanel.Children[i] as ImportantMark;
                if(mark.Tag.ToString() == index.ToString() && mark.GetMarkColor() == color)
                {
                    mark.Margin = new Thickness(posX - mark.Width / 2, posY - mark.Height / 2, 0, 0);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes every ImportantMark without renumbering, since nothing remains.
        /// </summary>
        public void ClearAllMarks()
        {
            MarksPanel.Children.Clear();
        }

        /// <summary>
        /// Removes every mark whose Tag equals index, then decrements the Tag of each mark that
        /// comes after the first removed one in panel order. Example: tags 0,1,1,2,3 with index 1
        /// leave 0,1,2. The shift follows panel order, not tag value, so a lower-tagged mark placed
        /// after a removed one is decremented too.
        /// </summary>
        public void RemoveMark(int index)
        {
            bool remove = false;
            int count = 0;
            for (int i = 0; i < MarksPanel.Children.Count; ++i)
            {
                if ((MarksPanel.Children[i] as ImportantMark).Tag.ToString() == index.ToString())
                {
                    MarksPanel.Children.RemoveAt(i);
                    // Stepping back re-examines the slot the next mark has just moved into, so
                    // adjacent duplicates are all removed.
                    --i;
                    remove = true;
                }else if (remove)
                {
                    // The cast unboxes Tag, so it must hold an int, as AddMark stores.
                    count = (int)(MarksPanel.Children[i] as ImportantMark).Tag;
                    (MarksPanel.Children[i] as ImportantMark).Tag = --count;
                }
            }
        }

        /// <summary>
        /// Writes each mark's panel position and Tag to the console, e.g. "0:3" for a first mark
        /// tagged 3.
        /// </summary>
        public void ShowAllMarkInfo()
        {
            for (int i = 0; i < MarksPanel.Children.Count; ++i)
            {
                Console.WriteLine(i+":"+(MarksPanel.Children[i] as ImportantMark).Tag);
            }
        }

        /// <summary>
        /// Visible or Hidden for every ImportantMark; the marks and their tags are kept.
        /// </summary>
        public void SetAllMarksVisible(bool visible)
        {
            if(visible)
            {
                for(int i=0;i<MarksPanel.Children.Count;++i)
                {
                    MarksPanel.Children[i].Visibility = System.Windows.Visibility.Visible;
                }
            }else
            {
                for (int i = 0; i < MarksPanel.Children.Count; ++i)
                {
                    MarksPanel.Children[i].Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Like AddMark, but for SpecialMark elements in their own panel, so special and important
        /// marks may share index values without affecting each other.
        /// </summary>
        public void AddSpecialMark(double posX, double posY, System.Windows.Media.Color color, int index)
        {
            SpecialMark mark = new SpecialMark();
            mark.Margin = new Thickness(posX - mark.Width / 2, posY - mark.Height / 2, 0, 0);
            mark.SetMarkColor(color);
            mark.Tag = index;

            SpecialPanel.Children.Add(mark);
        }

        /// <summary>
        /// Removes every SpecialMark; ImportantMarks are untouched.
        /// </summary>
        public void ClearAllSpecialMarks()
        {
            SpecialPanel.Children.Clear();
        }

        /// <summary>
        /// Removes all special marks with a matching Tag, compared as strings. Unlike RemoveMark,
        /// the remaining tags are not renumbered.
        /// </summary>
        public void RemoveSpecialMark(int index)
        {
            for (int i = 0; i < SpecialPanel.Children.Count; ++i)
            {
                if ((SpecialPanel.Children[i] as SpecialMark).Tag.ToString() == index.ToString())
                {
                    SpecialPanel.Children.RemoveAt(i);
                    // Step back so the mark that shifted into this slot is checked as well.
                    --i;
                }
            }
        }

        /// <summary>
        /// Visible or Hidden for every SpecialMark, leaving their tags and positions as they are.
        /// </summary>
        public void SetAllSpecialMarksVisible(bool visible)
        {
            if (visible)
            {
                for (int i = 0; i < SpecialPanel.Children.Count; ++i)
                {
                    SpecialPanel.Children[i].Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                for (int i = 0; i < SpecialPanel.Children.Count; ++i)
                {
                    SpecialPanel.Children[i].Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

    }
}
