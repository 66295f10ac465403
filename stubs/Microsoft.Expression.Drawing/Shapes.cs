// Stands in for the Blend SDK drawing shapes (Microsoft.Expression.Drawing.dll): RegularPolygon, Arc
// and BlockArrow, each drawing its geometry from the size it is given.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Drawing
{
    /// <summary>
    /// Only Left and Right exist here; the Blend SDK's ArrowOrientation also has Up and Down.
    /// </summary>
    public enum ArrowOrientation
    {
        Left,
        Right
    }
}

namespace Microsoft.Expression.Shapes
{
    using Microsoft.Expression.Drawing;

    /// <summary>
    /// A shape whose geometry is worked out from its arranged size (less half the stroke).
    /// </summary>
    public abstract class SizedShape : Shape
    {
        protected abstract Geometry MakeGeometry(Rect box);

        protected override Geometry DefiningGeometry
        {
            get
            {
                double inset = (Stroke == null) ? 0 : StrokeThickness / 2;
                double w = Math.Max(0, RenderSize.Width - 2 * inset);
                double h = Math.Max(0, RenderSize.Height - 2 * inset);
                return MakeGeometry(new Rect(inset, inset, w, h));
            }
        }

        // The shape asks for no room of its own: it takes its Width and Height, or what it is given.
        protected override Size MeasureOverride(Size constraint)
        {
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen pen = (Stroke == null) ? null : new Pen(Stroke, StrokeThickness);
            drawingContext.DrawGeometry(Fill, pen, DefiningGeometry);
        }

        protected static Geometry Polygon(Point[] points)
        {
            StreamGeometry g = new StreamGeometry();
            using (StreamGeometryContext ctx = g.Open())
            {
                ctx.BeginFigure(points[0], true, true);
                for (int i = 1; i < points.Length; i++)
                {
                    ctx.LineTo(points[i], true, false);
                }
            }
            g.Freeze();
            return g;
        }
    }

    /// <summary>
    /// A polygon of PointCount corners, the first at the top; InnerRadius below 1 makes it a star.
    /// </summary>
    public class RegularPolygon : SizedShape
    {
        public static readonly DependencyProperty PointCountProperty = DependencyProperty.Register("PointCount", typeof(double), typeof(RegularPolygon),
            new FrameworkPropertyMetadata(5.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty InnerRadiusProperty = DependencyProperty.Register("InnerRadius", typeof(double), typeof(RegularPolygon),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double PointCount
        {
            get { return (double)GetValue(PointCountProperty); }
            set { SetValue(PointCountProperty, value); }
        }

        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        protected override Geometry MakeGeometry(Rect box)
        {
            int n = Math.Max(3, (int)Math.Round(PointCount));
            bool star = InnerRadius < 1;
            Point[] pts = new Point[star ? 2 * n : n];
            for (int i = 0; i < pts.Length; i++)
            {
                double a = Math.PI * 2 * i / pts.Length;
                double r = (star && (i % 2 == 1)) ? InnerRadius : 1;
                pts[i] = new Point(r * Math.Sin(a), -r * Math.Cos(a));
            }

            // Without stretch the corners lie on the ellipse of the box; otherwise their bounds fill it.
            double minX = -1, maxX = 1, minY = -1, maxY = 1;
            if (Stretch != Stretch.None)
            {
                minX = minY = double.MaxValue;
                maxX = maxY = double.MinValue;
                foreach (Point p in pts)
                {
                    minX = Math.Min(minX, p.X);
                    maxX = Math.Max(maxX, p.X);
                    minY = Math.Min(minY, p.Y);
                    maxY = Math.Max(maxY, p.Y);
                }
            }
            double sx = box.Width / (maxX - minX);
            double sy = box.Height / (maxY - minY);
            if (Stretch == Stretch.Uniform)
            {
                sx = sy = Math.Min(sx, sy);
            }
            else if (Stretch == Stretch.UniformToFill)
            {
                sx = sy = Math.Max(sx, sy);
            }
            double cx = box.X + box.Width / 2 - sx * (minX + maxX) / 2;
            double cy = box.Y + box.Height / 2 - sy * (minY + maxY) / 2;
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = new Point(cx + sx * pts[i].X, cy + sy * pts[i].Y);
            }
            return Polygon(pts);
        }
    }

    /// <summary>
    /// A band ArcThickness wide along the ellipse of the box, from StartAngle to EndAngle
    /// (degrees, 0 at the top, clockwise).
    /// </summary>
    public class Arc : SizedShape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// ArcThickness is always read as a length in the arranged box's units here, unlike the
        /// Blend SDK's Arc, which also has ArcThicknessUnit so that the thickness can be given as a
        /// fraction of the radius.
        /// </summary>
        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register("ArcThickness", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        protected override Geometry MakeGeometry(Rect box)
        {
            Point c = new Point(box.X + box.Width / 2, box.Y + box.Height / 2);
            double rx = box.Width / 2, ry = box.Height / 2;
            double t = Math.Min(ArcThickness, Math.Min(rx, ry));
            double sweep = EndAngle - StartAngle;
            if (Math.Abs(sweep) >= 360)
            {
                return new CombinedGeometry(GeometryCombineMode.Exclude,
                    new EllipseGeometry(c, rx, ry), new EllipseGeometry(c, rx - t, ry - t));
            }

            bool large = Math.Abs(sweep) > 180;
            SweepDirection outward = (sweep >= 0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            SweepDirection back = (sweep >= 0) ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;
            StreamGeometry g = new StreamGeometry();
            using (StreamGeometryContext ctx = g.Open())
            {
                ctx.BeginFigure(At(c, rx, ry, StartAngle), true, true);
                ctx.ArcTo(At(c, rx, ry, EndAngle), new Size(rx, ry), 0, large, outward, true, false);
                ctx.LineTo(At(c, rx - t, ry - t, EndAngle), true, false);
                ctx.ArcTo(At(c, rx - t, ry - t, StartAngle), new Size(rx - t, ry - t), 0, large, back, true, false);
            }
            g.Freeze();
            return g;
        }

        private static Point At(Point c, double rx, double ry, double degrees)
        {
            double a = degrees * Math.PI / 180;
            return new Point(c.X + rx * Math.Sin(a), c.Y - ry * Math.Cos(a));
        }
    }

    /// <summary>
    /// An arrow filling the box and pointing to Orientation: a shaft half the box high and a head.
    /// </summary>
    public class BlockArrow : SizedShape
    {
        /// <summary>
        /// This stub has no ArrowheadAngle or ArrowBodySize, which the Blend SDK's BlockArrow has.
        /// The shaft is always half the box high, and the head is min(width, height) / 2 long and
        /// as high as the box. For a 200 by 100 box that gives a 50 long head, that is a 90 degree
        /// point.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(ArrowOrientation), typeof(BlockArrow),
            new FrameworkPropertyMetadata(ArrowOrientation.Right, FrameworkPropertyMetadataOptions.AffectsRender));

        public ArrowOrientation Orientation
        {
            get { return (ArrowOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override Geometry MakeGeometry(Rect box)
        {
            double w = box.Width, h = box.Height;
            double head = Math.Min(w, h) / 2;
            Point[] pts =
            {
                new Point(0, h / 4), new Point(w - head, h / 4), new Point(w - head, 0), new Point(w, h / 2),
                new Point(w - head, h), new Point(w - head, h * 3 / 4), new Point(0, h * 3 / 4)
            };
            for (int i = 0; i < pts.Length; i++)
            {
                double x = (Orientation == ArrowOrientation.Left) ? w - pts[i].X : pts[i].X;
                pts[i] = new Point(box.X + x, box.Y + pts[i].Y);
            }
            return Polygon(pts);
        }
    }
}
