/*
 * WPF user control built from XAML whose Mark element's fill colour callers can change.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace PelmeVik.MeasureControlLib {
    public partial class SpecialMark: UserControl {
        public SpecialMark() {
            InitializeComponent();
        }

        public void SetMarkColor(Color color) {
            // Each call assigns a new solid brush, replacing any earlier fill.
            Mark.Fill = new SolidColorBrush(color);
        }
    }
}
