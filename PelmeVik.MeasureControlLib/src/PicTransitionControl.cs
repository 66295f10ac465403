using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PelmeVik.PicTransitionLib
{
    /// <summary>
    /// Shows one picture and changes to the next with a short transition: the new picture is
    /// drawn over the old one and revealed by its opacity, clip or opacity mask.
    /// </summary>
    public class PicTransitionControl : UserControl
    {
        /// <summary>
        /// The callers use several names for the same effect; those share one value.
        /// </summary>
        public enum TransitionTpye
        {
            NO_TRANSITION,
            NONE = NO_TRANSITION,
            FADE,
            PK_FADE = FADE,
            Fade = FADE,
            RANDOM,
            Random = RANDOM,
            BannerReveal,
            WindowBlinds,
            Center,
            LEFT_RIGHT,
            STATIC
        }

        /// <summary>
        /// RANDOM picks from these effects only, never NO_TRANSITION or RANDOM itself.
        /// </summary>
        private static readonly TransitionTpye[] Effects =
        {
            TransitionTpye.FADE, TransitionTpye.BannerReveal, TransitionTpye.WindowBlinds,
            TransitionTpye.Center, TransitionTpye.LEFT_RIGHT, TransitionTpye.STATIC
        };

        private static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(
            "Progress", typeof(double), typeof(PicTransitionControl), new PropertyMetadata(0.0, OnProgressChanged));

        private const int StaticColumns = 16;
        private const int StaticRows = 12;

        private readonly Rectangle _old = new Rectangle();
        private readonly Rectangle _new = new Rectangle();
        private readonly System.Random _random = new System.Random();
        private TransitionTpye _running = TransitionTpye.NO_TRANSITION;
        private int _serial;
        private LinearGradientBrush _blinds;
        private WriteableBitmap _staticMask;
        private int[] _staticOrder;
        private int _staticShown;

        public PicTransitionControl()
        {
            Grid grid = new Grid();
            grid.Children.Add(_old);
            grid.Children.Add(_new);
            Content = grid;
        }

        /// <summary>
        /// The transition the next PicTransition call uses.
        /// </summary>
        public TransitionTpye Transition { get; set; }

        /// <summary>
        /// Raised when the new picture is fully shown (at once for NO_TRANSITION).
        /// </summary>
        public event EventHandler OnTransitionEnded;

        public void PicTransition(Picture picture)
        {
            TransitionTpye type = Transition;
            if (type == TransitionTpye.RANDOM)
            {
                type = Effects[_random.Next(Effects.Length)];
            }

            // A transition still running is cut short; its picture becomes the old one.
            int serial = ++_serial;
            // Stopping first makes the cut-short picture whole before it becomes the old one;
            // otherwise its clip or mask would stay on the new picture.
            StopEffect();
            _old.Fill = _new.Fill;
            _new.Fill = picture.Brush;
            // MeasureOverride sizes the control from the new picture.
            InvalidateMeasure();
            if (type == TransitionTpye.NO_TRANSITION)
            {
                End();
                return;
            }

            _running = type;
            if (type == TransitionTpye.WindowBlinds)
            {
                // Ten stripes; the black part of each grows from its top.
                _blinds = new LinearGradientBrush();
                _blinds.EndPoint = new Point(0, 0.1);
                _blinds.SpreadMethod = GradientSpreadMethod.Repeat;
                _blinds.GradientStops.Add(new GradientStop(Colors.Black, 0));
                // Stops 1 and 2 share the moving offset, which gives a hard edge. Black parts of
                // the mask show the new picture and transparent parts hide it.
                _blinds.GradientStops.Add(new GradientStop(Colors.Black, 0));
                _blinds.GradientStops.Add(new GradientStop(Colors.Transparent, 0));
                _blinds.GradientStops.Add(new GradientStop(Colors.Transparent, 1));
                _new.OpacityMask = _blinds;
            }
            else if (type == TransitionTpye.STATIC)
            {
                // Cells of the new picture appear in random order, like snow.
                _staticMask = new WriteableBitmap(StaticColumns, StaticRows, 96, 96, PixelFormats.Bgra32, null);
                // Sorting on random keys shuffles the cells, so each cell appears exactly once.
                _staticOrder = Enumerable.Range(0, StaticColumns * StaticRows).OrderBy(i => _random.Next()).ToArray();
                _staticShown = 0;
                ImageBrush mask = new ImageBrush(_staticMask);
                // Nearest-neighbour scaling keeps each cell a hard-edged block instead of a blur
                // across its neighbours.
                RenderOptions.SetBitmapScalingMode(mask, BitmapScalingMode.NearestNeighbor);
                _new.OpacityMask = mask;
            }
            // The starting state is set before the first frame, so the new picture does not flash
            // at full size.
            Apply(0);

            DoubleAnimation animation = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(600));
            animation.Completed += delegate
            {
                // A Completed from an animation that a later call replaced must not end the newer
                // transition.
                if (serial == _serial)
                {
                    StopEffect();
                    End();
                }
            };
            BeginAnimation(ProgressProperty, animation);
        }

        /// <summary>
        /// Asks for the picture's own proportions within the space given, so a host that sets no
        /// height does not squeeze it.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = base.MeasureOverride(constraint);
            ImageBrush brush = _new.Fill as ImageBrush;
            if (brush == null || brush.ImageSource == null)
            {
                return size;
            }
            // The scale fits the image inside the constraint. For an 800 x 600 image in 400 x
            // infinity, Min picks 0.5, giving 400 x 300. Only an unbounded constraint in both
            // directions gives infinity.
            double scale = Math.Min(constraint.Width / brush.ImageSource.Width, constraint.Height / brush.ImageSource.Height);
            if (double.IsInfinity(scale))
            {
                scale = 1;
            }
            return new Size(brush.ImageSource.Width * scale, brush.ImageSource.Height * scale);
        }

        private static void OnProgressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PicTransitionControl)d).Apply((double)e.NewValue);
        }

        private void Apply(double t)
        {
            // The size is read on every step, so a resize during a transition applies from the
            // next step.
            double w = ActualWidth;
            double h = ActualHeight;
            switch (_running)
            {
                case TransitionTpye.FADE:
                    _new.Opacity = t;
                    break;
                case TransitionTpye.BannerReveal:
                    _new.Clip = new RectangleGeometry(new Rect(0, 0, w, h * t));
                    break;
                case TransitionTpye.LEFT_RIGHT:
                    _new.Clip = new RectangleGeometry(new Rect(0, 0, w * t, h));
                    break;
                case TransitionTpye.Center:
                    _new.Clip = new RectangleGeometry(new Rect(w * (1 - t) / 2, h * (1 - t) / 2, w * t, h * t));
                    break;
                case TransitionTpye.WindowBlinds:
                    _blinds.GradientStops[1].Offset = t;
                    _blinds.GradientStops[2].Offset = t;
                    break;
                case TransitionTpye.STATIC:
                    // The bytes are in Bgra32 order, so only alpha is set.
                    byte[] opaque = { 0, 0, 0, 255 };
                    // Only the cells between the last shown one and the target are written. At t =
                    // 1 the target is 16 * 12 = 192, which is every cell.
                    for (int target = (int)(t * _staticOrder.Length); _staticShown < target; _staticShown++)
                    {
                        int cell = _staticOrder[_staticShown];
                        _staticMask.WritePixels(new Int32Rect(cell % StaticColumns, cell / StaticColumns, 1, 1), opaque, 4, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops the animation and shows the new picture whole.
        /// </summary>
        private void StopEffect()
        {
            // This must come before the animation is removed. Removing it returns Progress to 0,
            // which calls Apply, and NO_TRANSITION makes that call do nothing.
            _running = TransitionTpye.NO_TRANSITION;
            BeginAnimation(ProgressProperty, null);
            _new.Opacity = 1;
            _new.Clip = null;
            _new.OpacityMask = null;
        }

        private void End()
        {
            // Dropping the old fill releases its image once the new one covers it.
            _old.Fill = null;
            if (OnTransitionEnded != null)
            {
                OnTransitionEnded(this, EventArgs.Empty);
            }
        }
    }
}
