/*
 * Defines a WPF user control that only code in this assembly can construct.
 */
using System.Windows.Controls;

namespace PelmeVik.MeasureControlLib
{
    public partial class MovePointControl : UserControl
    {
        internal MovePointControl()
        {
            InitializeComponent();
        }
    }
}
