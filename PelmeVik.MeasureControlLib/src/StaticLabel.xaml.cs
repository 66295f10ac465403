/*
 * A user control that exposes the text of its inner Txt element as a string property, and only
 * writes it when the new value differs.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelmeVik.MeasureControlLib
{
    /// <summary>
    /// StaticLabel.xaml 的交互逻辑
    /// </summary>
    public partial class StaticLabel : UserControl
    {
        public StaticLabel()
        {
            // This must run first because it creates Txt, which the Text property reads and
            // writes.
            InitializeComponent();
        }

        public string Text
        {
            get
            {
                return Txt.Text;
            }
            set
            {
                if (this.Txt.Text != value)
                {
                    this.Txt.Text = value;
                }
            }
        }
    }
}
