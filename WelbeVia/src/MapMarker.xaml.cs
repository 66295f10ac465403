/*
 * User control for a map marker; its constructor loads the XAML layout, then shows the given title
 * as the hover tooltip.
 */
using System.Windows;
using System.Windows.Controls;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace WelbeVia
{
    public partial class MapMarker : UserControl
    {
        public MapMarker(string title)
        {
            this.InitializeComponent();
            this.ToolTip = title;
        }
    }
}
