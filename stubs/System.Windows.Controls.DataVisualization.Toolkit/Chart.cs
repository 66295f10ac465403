// Stands in for the WPF Toolkit charting library (System.Windows.Controls.DataVisualization.Toolkit):
// a small line chart that draws each LineSeries as a polyline scaled to its axes.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// Draws each series as a plain polyline on a Canvas, with one legend row and five tick
    /// intervals per axis. After any change, a full redraw is queued on the dispatcher. The
    /// toolkit's Chart is a templated Control instead.
    /// </summary>
    public enum AxisOrientation
    {
        X,
        Y
    }

    public class LinearAxis : FrameworkElement
    {
        private double? minimum;
        private double? maximum;

        internal Chart Owner;

        public AxisOrientation Orientation { get; set; }

        public bool ShowGridLines { get; set; }

        public double? Minimum
        {
            get { return minimum; }
            set { minimum = value; Owner?.Invalidate(); }
        }

        public double? Maximum
        {
            get { return maximum; }
            set { maximum = value; Owner?.Invalidate(); }
        }
    }

    /// <summary>
    /// One marker per item, placed on the line; it shows whatever DataPointStyle's template gives it.
    /// </summary>
    public class LineDataPoint : Control
    {
    }

    /// <summary>
    /// The legend entry of one series: its Title as content.
    /// </summary>
    public class LegendItem : ContentControl
    {
        internal LineSeries Series;
    }

    /// <summary>
    /// A line through the items of ItemsSource, read through the two bindings' paths, drawn in
    /// Background with PolylineStyle.
    /// </summary>
    public class LineSeries : Control
    {
        public static readonly DependencyProperty PolylineStyleProperty = DependencyProperty.Register("PolylineStyle", typeof(Style), typeof(LineSeries));

        private object title;
        private IEnumerable itemsSource;

        internal Chart Owner;

        public Style PolylineStyle
        {
            get { return (Style)GetValue(PolylineStyleProperty); }
            set { SetValue(PolylineStyleProperty, value); }
        }

        public Style DataPointStyle { get; set; }

        public Style LegendItemStyle { get; set; }

        public Binding IndependentValueBinding { get; set; }

        public Binding DependentValueBinding { get; set; }

        public object Title
        {
            get { return title; }
            set { title = value; Owner?.Invalidate(); }
        }

        /// <summary>
        /// This is a plain property here, unlike the toolkit's dependency property, so it can be
        /// set but not bound. An observable collection queues a redraw on each change.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged -= Items_CollectionChanged;
                }
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged += Items_CollectionChanged;
                }
                Owner?.Invalidate();
            }
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Owner?.Invalidate();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == BackgroundProperty || e.Property == PolylineStyleProperty)
            {
                Owner?.Invalidate();
            }
        }

        /// <summary>
        /// Reads, by reflection, only the single public property that the path names, and ignores
        /// the rest of the binding. The toolkit evaluates the whole binding, so nested paths and
        /// converters work there but not here. An item without that property throws here.
        /// </summary>
        internal static double Value(Binding binding, object item)
        {
            return Convert.ToDouble(item.GetType().GetProperty(binding.Path.Path).GetValue(item));
        }
    }

    [ContentProperty("Series")]
    public class Chart : Canvas
    {
        private const double Left = 45, Top = 22, Right = 10, Bottom = 20, Ticks = 5;

        private readonly StackPanel legend = new StackPanel() { Orientation = Orientation.Horizontal };
        private bool pending;

        public ObservableCollection<LinearAxis> Axes { get; } = new ObservableCollection<LinearAxis>();

        public ObservableCollection<LineSeries> Series { get; } = new ObservableCollection<LineSeries>();

        /// <summary>
        /// One per series, in the order of Series, kept as long as their series.
        /// </summary>
        public List<LegendItem> LegendItems { get; } = new List<LegendItem>();

        public Chart()
        {
            Axes.CollectionChanged += Axes_CollectionChanged;
            Series.CollectionChanged += Series_CollectionChanged;
            SizeChanged += (s, e) => Invalidate();
        }

        private void Axes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (LinearAxis axis in Axes)
            {
                axis.Owner = this;
            }
            Invalidate();
        }

        private void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            List<LegendItem> items = new List<LegendItem>();
            foreach (LineSeries series in Series)
            {
                series.Owner = this;
                LegendItem item = LegendItems.Find(l => l.Series == series) ?? new LegendItem() { Series = series };
                items.Add(item);
            }
            LegendItems.Clear();
            LegendItems.AddRange(items);
            legend.Children.Clear();
            foreach (LegendItem item in items)
            {
                item.Margin = new Thickness(0, 0, 8, 0);
                legend.Children.Add(item);
            }
            Invalidate();
        }

        /// <summary>
        /// Redraws once, after the changes now under way.
        /// </summary>
        internal void Invalidate()
        {
            if (!pending)
            {
                pending = true;
                Dispatcher.BeginInvoke(new Action(Redraw), DispatcherPriority.Render);
            }
        }

        private void Redraw()
        {
            pending = false;
            Children.Clear();
            foreach (LegendItem item in LegendItems)
            {
                item.Content = item.Series.Title;
                item.Style = item.Series.LegendItemStyle;
            }
            SetLeft(legend, Left);
            Children.Add(legend);

            Rect plot = new Rect(Left, Top, Math.Max(0, ActualWidth - Left - Right), Math.Max(0, ActualHeight - Top - Bottom));
            if (plot.Width == 0 || plot.Height == 0)
            {
                return;
            }

            List<Point[]> lines = new List<Point[]>();
            List<object[]> lineItems = new List<object[]>();
            double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
            foreach (LineSeries series in Series)
            {
                List<Point> points = new List<Point>();
                List<object> items = new List<object>();
                if (series.ItemsSource != null)
                {
                    foreach (object item in series.ItemsSource)
                    {
                        Point p = new Point(LineSeries.Value(series.IndependentValueBinding, item), LineSeries.Value(series.DependentValueBinding, item));
                        minX = Math.Min(minX, p.X);
                        maxX = Math.Max(maxX, p.X);
                        minY = Math.Min(minY, p.Y);
                        maxY = Math.Max(maxY, p.Y);
                        points.Add(p);
                        items.Add(item);
                    }
                }
                lines.Add(points.ToArray());
                lineItems.Add(items.ToArray());
            }

            LinearAxis xAxis = FindAxis(AxisOrientation.X), yAxis = FindAxis(AxisOrientation.Y);
            AxisRange(xAxis, ref minX, ref maxX);
            AxisRange(yAxis, ref minY, ref maxY);
            Func<Point, Point> toPlot = p => new Point(plot.Left + (p.X - minX) / (maxX - minX) * plot.Width,
                                                       plot.Bottom - (p.Y - minY) / (maxY - minY) * plot.Height);

            // Always draws six evenly spaced labels from minimum to maximum; for example, 0 to 1
            // gives 0, 0.2, 0.4, 0.6, 0.8 and 1. The toolkit picks rounded intervals instead.
            for (int i = 0; i <= Ticks; i++)
            {
                double x = plot.Left + plot.Width * i / Ticks, y = plot.Bottom - plot.Height * i / Ticks;
                if (xAxis != null && xAxis.ShowGridLines)
                {
                    AddLine(x, plot.Top, x, plot.Bottom, Brushes.LightGray);
                }
                if (yAxis != null && yAxis.ShowGridLines)
                {
                    AddLine(plot.Left, y, plot.Right, y, Brushes.LightGray);
                }
                AddLabel(minX + (maxX - minX) * i / Ticks, x - 20, plot.Bottom + 2, TextAlignment.Center);
                AddLabel(minY + (maxY - minY) * i / Ticks, 0, y - 8, TextAlignment.Right);
            }
            AddLine(plot.Left, plot.Top, plot.Left, plot.Bottom, Brushes.Gray);
            AddLine(plot.Left, plot.Bottom, plot.Right, plot.Bottom, Brushes.Gray);

            for (int s = 0; s < Series.Count; s++)
            {
                LineSeries series = Series[s];
                Polyline line = new Polyline() { Style = series.PolylineStyle, Stroke = series.Background };
                foreach (Point p in lines[s])
                {
                    line.Points.Add(toPlot(p));
                }
                line.Clip = new RectangleGeometry(new Rect(plot.Left, plot.Top, plot.Width, plot.Height));
                Children.Add(line);

                if (series.DataPointStyle != null)
                {
                    for (int i = 0; i < lines[s].Length; i++)
                    {
                        LineDataPoint point = new LineDataPoint() { Style = series.DataPointStyle, DataContext = lineItems[s][i] };
                        Children.Add(point);
                        point.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        Point at = toPlot(lines[s][i]);
                        SetLeft(point, at.X - point.DesiredSize.Width / 2);
                        SetTop(point, at.Y - point.DesiredSize.Height / 2);
                    }
                }
            }
        }

        private LinearAxis FindAxis(AxisOrientation orientation)
        {
            foreach (LinearAxis axis in Axes)
            {
                if (axis.Orientation == orientation)
                {
                    return axis;
                }
            }
            return null;
        }

        /// <summary>
        /// The axis' own Minimum and Maximum where set, else the data's; never an empty range.
        /// </summary>
        private static void AxisRange(LinearAxis axis, ref double min, ref double max)
        {
            if (min > max)
            {
                min = 0;
                max = 1;
            }
            if (axis != null)
            {
                min = axis.Minimum ?? min;
                max = axis.Maximum ?? max;
            }
            if (max <= min)
            {
                max = min + 1;
            }
        }

        private void AddLine(double x1, double y1, double x2, double y2, Brush brush)
        {
            Children.Add(new Line() { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = brush, StrokeThickness = 1 });
        }

        private void AddLabel(double value, double left, double top, TextAlignment alignment)
        {
            TextBlock label = new TextBlock() { Text = value.ToString("0.##"), Width = 40, FontSize = 10, TextAlignment = alignment };
            SetLeft(label, left);
            SetTop(label, top);
            Children.Add(label);
        }
    }
}
