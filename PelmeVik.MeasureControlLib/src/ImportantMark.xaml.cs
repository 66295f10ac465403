/*
 * Lets callers set and read the fill colour of the control's Mark element as a solid colour.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace PelmeVik.MeasureControlLib
{
    public partial class ImportantMark : UserControl
    {
        public ImportantMark()
        {
            InitializeComponent();
        }

        public void SetMarkColor(Color color)
        {
            this.Mark.Fill = new SolidColorBrush(color);
        }

        public Color GetMarkColor()
        {
            // Assumes Mark.Fill holds a SolidColorBrush; any other brush makes the cast throw.
            return ((SolidColorBrush)this.Mark.Fill).Color;
        }
    }
}
