using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrivoRo
{
    /// <summary>
    /// The horizontal rule a template places (node Line): it fills its width and height, so its
    /// height is the line's thickness. Export reads only its Margin and ActualWidth.
    /// </summary>
    public class ReportLine : Grid, baseControl
    {
        private bool _Selected = false;

        public ReportLine()
        {
            // One pixel thick unless the template gives a Height.
            Height = 1;
            Background = new SolidColorBrush(Colors.Black);
        }

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                // A selected line is drawn blue and raised above its siblings.
                if (value)
                {
                    Background = new SolidColorBrush(Colors.Blue);
                    SetValue(Panel.ZIndexProperty, 1);
                }
                else
                {
                    Background = new SolidColorBrush(Colors.Black);
                    SetValue(Panel.ZIndexProperty, 0);
                }
            }
        }

        /// <summary>
        /// Moves the whole line, clamped inside the parent like the other elements.
        /// </summary>
        public void MovePosition(Grid parent, double offsetX, double offsetY)
        {
            if (Margin.Left + ActualWidth + offsetX > parent.ActualWidth - 1)
                offsetX = parent.ActualWidth - 1 - Margin.Left - ActualWidth;
            else if (Margin.Left + offsetX < 0)
                offsetX = -Margin.Left;
            if (Margin.Top + ActualHeight + offsetY > parent.ActualHeight - 1)
                offsetY = parent.ActualHeight - 1 - Margin.Top - ActualHeight;
            else if (Margin.Top + offsetY < 0)
                offsetY = -Margin.Top;
            Margin = new Thickness(Margin.Left + offsetX, Margin.Top + offsetY, 0, 0);
        }

        /// <summary>
        /// The report menu has no option for lines.
        /// </summary>
        public ReportMenu getMenu()
        {
            return null;
        }
    }
}
