/*
 * Burns temperature analysis markings into an image file on disk. Each RedrawImage overload loads
 * the file fully into memory, draws crosses, shapes and text labels with GDI+, then saves the
 * result over the same path. The first overload marks one hottest and one coldest point with red
 * and blue crosses and value labels. The second walks an array of analysers together with a
 * parallel array of point lists, drawing each analyser's outline and a label whose text depends on
 * showType. Point labels go through SelectPosition, which flips a label to the other side of its
 * point where it would cross the right or bottom edge, and all drawing shares the static colours,
 * font and sizes declared at the top of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WelbeVia
{
    public class ImageRedrawWithAnalysers
    {
        /// <summary>
        /// Line colour for every shape in the analyser overload; the max/min overload ignores it
        /// and uses fixed red and blue pens.
        /// </summary>
        public static Color AnalyserLineColor { set; get; }
        /// <summary>
        /// Black with alpha 153 of 255, so the box behind each label darkens the image while
        /// leaving it partly visible.
        /// </summary>
        static Color TextBackgroundColor = Color.FromArgb(153, 0, 0, 0);
        static Color TextColor = Color.White;
        /// <summary>
        /// Pen width used only by the max/min overload; the analyser overload passes a literal 2
        /// instead of reading this.
        /// </summary>
        static int AnalyserLineWidth = 2;
        /// <summary>
        /// Serves three purposes: the arm length of each cross (a cross at (50,50) spans 46 to 54
        /// on both axes), the gap between a point and its label in SelectPosition, and the diameter
        /// of the endpoint circles of a Delta analyser.
        /// </summary>
        static int PositionInterval = 4;

        /// <summary>
        /// Text is measured with this field but drawn through TextFont, which returns the same
        /// object, so a font set through TextFont keeps the measured box and the drawn text in
        /// step.
        /// </summary>
        private static Font mTextFont = new Font("Microsoft YaHei", 12);

        public static Font TextFont
        {
            set
            {
                if (mTextFont != value)
                {
                    mTextFont = value;
                }
            }

            get
            {
                return mTextFont;
            }
        }

        /// <summary>
        /// Marks the maximum and minimum temperature positions on the image at imgPath and
        /// overwrites the file. tempUnit goes to UnitTransfer.TempTransferS to turn each value into
        /// label text. The file must already exist and be readable and writable, since it is opened
        /// with FileMode.Open and ReadWrite access.
        /// </summary>
        public static void RedrawImage(string imgPath, float maxT, Point maxTPos, float minT, Point minTPos, int tempUnit)
        {
            Image img = null;
            // The file is copied into memory and closed before drawing starts, so the edited image
            // can be saved back to imgPath.
            using (FileStream fileStream = new FileStream(imgPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                MemoryStream memoryStream = new MemoryStream();
                fileStream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                img = Image.FromStream(memoryStream);
            }

            Graphics g = Graphics.FromImage(img);
            // Red pen for the maximum point; a blue pen replaces it before the minimum is drawn.
            Pen pen = new Pen(Color.Red, AnalyserLineWidth);

            //最高温
            g.DrawLine(pen, new Point(maxTPos.X - PositionInterval, maxTPos.Y), new Point(maxTPos.X + PositionInterval, maxTPos.Y));
            g.DrawLine(pen, new Point(maxTPos.X, maxTPos.Y - PositionInterval), new Point(maxTPos.X, maxTPos.Y + PositionInterval));
            string content = UnitTransfer.TempTransferS(maxT, tempUnit);
            // The measurement is limited to the image width, so a value wider than the image wraps
            // and its measured height grows; the background box below uses this size.
            SizeF contentSizeF = g.MeasureString(content, mTextFont, img.Width);
            Point pos = SelectPosition(maxTPos, contentSizeF, img.Width, img.Height);
            // The box is filled before the text is drawn so the text sits on top of the dark
            // background.
            g.FillRectangle(new SolidBrush(TextBackgroundColor), pos.X, pos.Y, contentSizeF.Width, contentSizeF.Height);
            g.DrawString(content, TextFont, new SolidBrush(TextColor), pos);

            //最低温
            pen = new Pen(Color.Blue, AnalyserLineWidth);
            // The same cross of arm length PositionInterval, now drawn in blue around the minimum
            // position.
            g.DrawLine(pen, new Point(minTPos.X - PositionInterval, minTPos.Y), new Point(minTPos.X + PositionInterval, minTPos.Y));
            g.DrawLine(pen, new Point(minTPos.X, minTPos.Y - PositionInterval), new Point(minTPos.X, minTPos.Y + PositionInterval));
            content = UnitTransfer.TempTransferS(minT, tempUnit);
            contentSizeF = g.MeasureString(content, mTextFont, img.Width);
            pos = SelectPosition(minTPos, contentSizeF, img.Width, img.Height);
            g.FillRectangle(new SolidBrush(TextBackgroundColor), pos.X, pos.Y, contentSizeF.Width, contentSizeF.Height);
            g.DrawString(content, TextFont, new SolidBrush(TextColor), pos);

            // The Graphics is released before saving so all drawing is complete in img.
            g.Dispose();
            img.Save(imgPath);
        }

        /// <summary>
        /// For each analyser i, draws its shape from analysers_points[i] and, unless the chosen
        /// text is empty, a label on a dark box, then overwrites imgPath. The two arrays are read
        /// by the same index, so analysers_points needs at least as many lists as analysers, each
        /// holding the points its shape type reads. showType picks the text: 0–2 prefix the
        /// description to the Max, Min or Avg value, 3–5 give the value alone, 7 gives only the
        /// description, and 6 or any other value gives no label.
        /// </summary>
        public static void RedrawImage(string imgPath, AnalyserStruct[] analysers, List<System.Windows.Point>[] analysers_points,
            int showType)
      {
            Image img = null;
            using (FileStream fileStream = new FileStream(imgPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                MemoryStream memoryStream = new MemoryStream();
                fileStream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                img = Image.FromStream(memoryStream);
            }
            Graphics g = Graphics.FromImage(img);
            // Anti-aliasing for the ellipses and slanted lines drawn below.
            g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            // A single pen serves every analyser; the Delta case changes its dash style and then
            // sets it back.
            Pen pen = new Pen(AnalyserLineColor, 2);

            string content = "";
            for (int i = 0; i < analysers.Length; i++)
            {
                //分析文字
                if (analysers[i].dwFormat != (int)PictureAnalysisDLL.AnalyserType.Delta)
                {
                    switch (showType)
                    {
                        case 0:
                            content = analysers[i].description + ":Max " +
                                UnitTransfer.TempTransferS(analysers[i].MaxT, analysers[i].TempUnit);
                            break;
                        case 1:
                            content = analysers[i].description + ":Min " +
                                UnitTransfer.TempTransferS(analysers[i].MinT, analysers[i].TempUnit);
                            break;
                        case 2:
                            content = analysers[i].description + ":Avg " +
                                UnitTransfer.TempTransferS(analysers[i].AvgT, analysers[i].TempUnit);
                            break;
                        case 3:
                            content = "Max:" + UnitTransfer.TempTransferS(analysers[i].MaxT, analysers[i].TempUnit);
                            break;
                        case 4:
                            content = "Min:" + UnitTransfer.TempTransferS(analysers[i].MinT, analysers[i].TempUnit);
                            break;
                        case 5:
                            content = "Avg:" + UnitTransfer.TempTransferS(analysers[i].AvgT, analysers[i].TempUnit);
                            break;
                        case 6:
                            content = "";
                            break;
                        case 7:
                            content = analysers[i].description;
                            break;
                        default:
                            content = "";
                            break;
                    }

                }
                else
                {
                    // A Delta analyser shows one value: MaxT minus MinT, each first passed through
                    // UnitTransfer.TempTransferF with the analyser's unit, with the result
                    // formatted by TempTransferTempS. showType 0–2 all give the described form and
                    // 3–5 the bare form.
                    switch (showType)
                    {
                        case 0:
                        case 1:
                        case 2:
                            content = analysers[i].description + ":Delta " +
                                UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(analysers[i].MaxT, analysers[i].TempUnit) -
                                UnitTransfer.TempTransferF(analysers[i].MinT, analysers[i].TempUnit), analysers[i].TempUnit);
                            break;
                        case 3:
                        case 4:
                        case 5:
                            content = "Delta:" + UnitTransfer.TempTransferTempS(UnitTransfer.TempTransferF(analysers[i].MaxT, analysers[i].TempUnit) -
                                UnitTransfer.TempTransferF(analysers[i].MinT, analysers[i].TempUnit), analysers[i].TempUnit);
                            break;
                        case 6:
                            content = "";
                            break;
                        case 7:
                            content = analysers[i].description;
                            break;
                        default:
                            content = "";
                            break;
                    }
                }

                //分析线
                switch (analysers[i].dwFormat)
                {
                    // Spot draws a cross around the first point only.
                    case (int)PictureAnalysisDLL.AnalyserType.Spot:
                        //点
                        Point p0 = new Point((int)analysers_points[i][0].X, (int)analysers_points[i][0].Y);
                        g.DrawLine(pen, new Point(p0.X - PositionInterval, p0.Y), new Point(p0.X + PositionInterval, p0.Y));
                        g.DrawLine(pen, new Point(p0.X, p0.Y - PositionInterval), new Point(p0.X, p0.Y + PositionInterval));
                        break;
                    // Rect and Circle both take the first two points as opposite corners of a
                    // bounding box, and Min and Abs accept the corners in any order. For example,
                    // (110,70) and (10,20) give x=10, y=20, width 100, height 50.
                    case (int)PictureAnalysisDLL.AnalyserType.Rect:
                        //矩形
                        g.DrawRectangle(pen, (int)Math.Min(analysers_points[i][0].X,analysers_points[i][1].X),
                             (int)Math.Min(analysers_points[i][0].Y, analysers_points[i][1].Y),
                             (int)Math.Abs(analysers_points[i][0].X - analysers_points[i][1].X),
                             (int)Math.Abs(analysers_points[i][0].Y - analysers_points[i][1].Y));
                        break;
                    case (int)PictureAnalysisDLL.AnalyserType.Circle:
                        //椭圆
                        g.DrawEllipse(pen, (int)Math.Min(analysers_points[i][0].X, analysers_points[i][1].X),
                            (int)Math.Min(analysers_points[i][0].Y, analysers_points[i][1].Y),
                            (int)Math.Abs(analysers_points[i][0].X - analysers_points[i][1].X),
                            (int)Math.Abs(analysers_points[i][0].Y - analysers_points[i][1].Y));
                        break;
                    // Line joins consecutive points into an open polyline; with fewer than two
                    // points nothing is drawn.
                    case (int)PictureAnalysisDLL.AnalyserType.Line:
                        //线
                        List<System.Windows.Point> linePointList = analysers_points[i];
                        for (int j = 1; j < linePointList.Count; j++)
                        {
                            g.DrawLine(pen, new Point((int)(linePointList[j - 1].X), (int)(linePointList[j - 1].Y)),
                                new Point((int)(linePointList[j].X), (int)(linePointList[j].Y)));
                        }
                        break;
                    // Delta draws a dashed segment between the first two points and a small
                    // circle, PositionInterval across, centred on each end.
                    case (int)PictureAnalysisDLL.AnalyserType.Delta:
                        //测平面
                        int halfInterval = PositionInterval / 2;
                        pen.DashStyle = DashStyle.Dash;
                        g.DrawLine(pen, (int)(analysers_points[i][0].X), (int)(analysers_points[i][0].Y),
                            (int)(analysers_points[i][1].X), (int)(analysers_points[i][1].Y));
                        // Restored to solid so the endpoint circles and every later analyser drawn
                        // with this shared pen are not dashed.
                        pen.DashStyle = DashStyle.Solid;
                        g.DrawEllipse(pen, (int)(analysers_points[i][0].X) - halfInterval, (int)(analysers_points[i][0].Y) - halfInterval,
                            PositionInterval, PositionInterval);
                        g.DrawEllipse(pen, (int)(analysers_points[i][1].X) - halfInterval, (int)(analysers_points[i][1].Y) - halfInterval,
                            PositionInterval, PositionInterval);
                        break;
                    // Polygon draws the same polyline as Line, then closes it with a segment from
                    // the last point back to the first. It reads point 0, so the list needs at
                    // least one point.
                    case (int)PictureAnalysisDLL.AnalyserType.Polygon:
                        //任意面
                        List<System.Windows.Point> polyLinePointList = analysers_points[i];
                        for (int j = 1; j < polyLinePointList.Count; j++)
                        {
                            g.DrawLine(pen, new Point((int)(polyLinePointList[j - 1].X), (int)(polyLinePointList[j - 1].Y)),
                                new Point((int)(polyLinePointList[j].X), (int)(polyLinePointList[j].Y)));
                        }
                        g.DrawLine(pen, new Point((int)(polyLinePointList[0].X), (int)(polyLinePointList[0].Y)),
                            new Point((int)(polyLinePointList[polyLinePointList.Count - 1].X), (int)(polyLinePointList[polyLinePointList.Count - 1].Y)));
                        break;
                }

                // Empty content skips both label placement and drawing, so showType 6 or an
                // unknown value leaves only the shapes.
                if (content != "")
                {
                    // Measured without a width limit, unlike the max/min overload, so a long label
                    // stays on one line.
                    SizeF contentSize = g.MeasureString(content, mTextFont);

                    Point contentPos;
                    switch (analysers[i].dwFormat)
                    {
                        // Only Spot labels go through SelectPosition; the other shapes centre the
                        // label on part of the shape without checking the image edges.
                        case (int)PictureAnalysisDLL.AnalyserType.Spot:
                            //点
                            Point p0 = new Point((int)analysers_points[i][0].X, (int)analysers_points[i][0].Y);
                            contentPos = SelectPosition(p0, contentSize, img.Width, img.Height);
                            break;
                        // Centres the label on the bounding box. With corners (10,20) and (110,70)
                        // and a 40×20 label, X = 10 + (100−40)/2 = 40 and Y = 20 + (50−20)/2 = 35.
                        // A label larger than the box gets a negative offset and spills past its
                        // edges.
                        case (int)PictureAnalysisDLL.AnalyserType.Rect:
                            //矩形
                            contentPos = new Point((int)Math.Min(analysers_points[i][0].X, analysers_points[i][1].X) +
                                ((int)(Math.Abs(analysers_points[i][0].X - analysers_points[i][1].X) - contentSize.Width) / 2),
                                (int)Math.Min(analysers_points[i][0].Y, analysers_points[i][1].Y) +
                                ((int)(Math.Abs(analysers_points[i][0].Y - analysers_points[i][1].Y) - contentSize.Height) / 2));
                            break;
                        case (int)PictureAnalysisDLL.AnalyserType.Circle:
                            //椭圆
                            contentPos = new Point((int)Math.Min(analysers_points[i][0].X, analysers_points[i][1].X) +
                                ((int)(Math.Abs(analysers_points[i][0].X - analysers_points[i][1].X) - contentSize.Width) / 2),
                                (int)Math.Min(analysers_points[i][0].Y, analysers_points[i][1].Y) +
                                ((int)(Math.Abs(analysers_points[i][0].Y - analysers_points[i][1].Y) - contentSize.Height) / 2));
                            break;
                        // The label goes at the midpoint of the segment with the greatest absolute
                        // Y difference between its ends. For points (0,0), (100,10), (110,60) the
                        // differences are 10 and 50, so segment 1 wins, and a 40×20 label starts
                        // at ((100+110−40)/2, (10+60−20)/2) = (85, 25). Index maxDeltaXIdx+1 is
                        // read, so at least two points are required.
                        case (int)PictureAnalysisDLL.AnalyserType.Line:
                            //线:最长的直线中间
                            int maxDeltaXIdx = 0;
                            // Starts below any possible difference so the first segment is always
                            // taken first; the strict comparison keeps the earlier segment on
                            // ties.
                            double maxDeltaX = Double.MinValue;
                            for (int j = 0; j < analysers_points[i].Count - 1; j++)
                            {
                                double deltaX = Math.Abs(analysers_points[i][j].Y - analysers_points[i][j + 1].Y);
                                if (deltaX > maxDeltaX)
                                {
                                    maxDeltaX = deltaX;
                                    maxDeltaXIdx = j;
                                }
                            }

                            contentPos = new Point((int)(analysers_points[i][maxDeltaXIdx].X + analysers_points[i][maxDeltaXIdx + 1].X
                                - contentSize.Width) / 2, (int)(analysers_points[i][maxDeltaXIdx].Y + analysers_points[i][maxDeltaXIdx + 1].Y
                                - contentSize.Height) / 2);
                            break;
                        // Centres the label on the midpoint of the first two points, the ends of
                        // the dashed segment.
                        case (int)PictureAnalysisDLL.AnalyserType.Delta:
                            //直线中央
                            contentPos = new Point((int)(analysers_points[i][0].X + analysers_points[i][1].X
                                - contentSize.Width) / 2, (int)(analysers_points[i][0].Y + analysers_points[i][1].Y
                                - contentSize.Height) / 2);
                            break;
                        // Centres the label on the bounding box of all points rather than on the
                        // polygon itself, so with a concave shape it can land outside the enclosed
                        // area. For example, points (0,0), (100,0), (50,80) and a 40×20 label give
                        // (30,30).
                        case (int)PictureAnalysisDLL.AnalyserType.Polygon:
                            //区域中央
                            double pointX_Min = Double.MaxValue, pointX_Max = Double.MinValue, pointY_Min = Double.MaxValue, pointY_Max = Double.MinValue;
                            for (int j = 0; j < analysers_points[i].Count; j++)
                            {
                                if (analysers_points[i][j].X < pointX_Min)
                                    pointX_Min = analysers_points[i][j].X;
                                if (analysers_points[i][j].X > pointX_Max)
                                    pointX_Max = analysers_points[i][j].X;
                                if (analysers_points[i][j].Y < pointY_Min)
                                    pointY_Min = analysers_points[i][j].Y;
                                if (analysers_points[i][j].Y > pointY_Max)
                                    pointY_Max = analysers_points[i][j].Y;
                            }
                            contentPos = new Point((int)((pointX_Min + pointX_Max - contentSize.Width) / 2),
                                (int)((pointY_Min + pointY_Max - contentSize.Height) / 2));
                            break;
                        // Shape types not handled above get their label at the image's top-left
                        // corner.
                        default:
                            contentPos = new Point(0, 0);
                            break;
                    }

                    // Background first, then text on top, both at contentPos and with the measured
                    // size.
                    g.FillRectangle(new SolidBrush(TextBackgroundColor), contentPos.X, contentPos.Y, contentSize.Width, contentSize.Height);
                    g.DrawString(content, TextFont, new SolidBrush(TextColor), contentPos);
                }
            }

            // The Graphics is released before the file is written.
            g.Dispose();
            img.Save(imgPath);
        }

        /// <summary>
        /// Returns the label's top-left corner, placed PositionInterval right of and below the
        /// point. On an axis where the label would pass the image edge, it ends PositionInterval
        /// left of or above the point instead. For example, with width 320, X=300 and a label 40
        /// wide, 300+4+40 &gt; 320, so X becomes 300-4-40 = 256.
        /// </summary>
        private static Point SelectPosition(Point contentPos, SizeF contentSize, int imageWidth, int imageHeight)
        {
            if (contentPos.X + PositionInterval + contentSize.Width <= imageWidth)
            {
                if (contentPos.Y + PositionInterval + contentSize.Height <= imageHeight)
                {
                    return new Point(contentPos.X + PositionInterval, contentPos.Y + PositionInterval);
                }
                else
                {
                    // Flipped above the point without checking the top edge. For Y=10 and a label
                    // 20 high, Y becomes 10−4−20 = −14, so the label is partly cut off.
                    return new Point(contentPos.X + PositionInterval, (int)(contentPos.Y - PositionInterval - contentSize.Height));
                }
            }
            else
            {
                if (contentPos.Y + PositionInterval + contentSize.Height <= imageHeight)
                {
                    // Flipped left of the point without checking the left edge, so a label wider
                    // than the space left of the point gets a negative X.
                    return new Point((int)(contentPos.X - PositionInterval - contentSize.Width), contentPos.Y + PositionInterval);
                }
                else
                {
                    return new Point((int)(contentPos.X - PositionInterval - contentSize.Width), (int)(contentPos.Y - PositionInterval - contentSize.Height));
                }
            }
        }
    }
}
