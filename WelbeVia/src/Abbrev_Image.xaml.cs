/*
 * Presents a selectable panel with an outer Border named Layout and two inner Borders named
 * IRImage and VLImage, tracking whether nothing, the whole panel or one inner image is selected.
 * Mouse handlers shared by all three Borders branch on the sender's Name. Hovering an item that a
 * click would select draws a translucent border. Clicking changes the selection, redraws the
 * borders through RefreshLayout and raises SelectionChanged. A shared 200 ms timer turns two quick
 * clicks into OnSelectionDoubleClick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;

namespace WelbeVia
{
    public partial class Abbrev_Image : UserControl
    {
        /// <summary>
        /// Its running state marks the double-click window: it is started by the first click while
        /// something is selected and stopped either by its own first Elapsed tick or by a second
        /// click.
        /// </summary>
        Timer timer = new Timer();

        public Abbrev_Image()
        {
            InitializeComponent();
            // A second click must arrive within this many milliseconds of the first to count as a
            // double click.
            timer.Interval = 200;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
        }

        public event EventHandler OnSelectionDoubleClick;

        public event EventHandler SelectionChanged;

        public enum SelectionType
        {
            None,
            WholeSelect,
            IRSelect,
            VLSelect
        }

        SelectionType _Selection;
        /// <summary>
        /// Assigning the current value does nothing, so borders are redrawn only on a real change.
        /// </summary>
        public SelectionType Selection
        {
            get { return _Selection; }
            set
            {
                if (_Selection != value)
                {
                    _Selection = value;
                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Derives every border brush from _Selection alone. Any state other than None gives Layout
        /// the whole-select color, and at most one inner image gets the single-select color.
        /// WholeSelect leaves both inner borders empty.
        /// </summary>
        private void RefreshLayout()
        {
            if (_Selection == SelectionType.None)
            {
                Layout.BorderBrush = null;
                IRImage.BorderBrush = null;
                VLImage.BorderBrush = null;
            }
            else
            {
                Layout.BorderBrush = new SolidColorBrush((Color)Application.Current.Resources["abbrev_ImageWholeSelectColor"]);

                if (_Selection == SelectionType.IRSelect)
                {
                    IRImage.BorderBrush = new SolidColorBrush((Color)Application.Current.Resources["abbrev_ImageSingleSelectColor"]);
                    VLImage.BorderBrush = null;
                }
                else if (_Selection == SelectionType.VLSelect)
                {
                    IRImage.BorderBrush = null;
                    VLImage.BorderBrush = new SolidColorBrush((Color)Application.Current.Resources["abbrev_ImageSingleSelectColor"]);
                }
                else
                {
                    IRImage.BorderBrush = null;
                    VLImage.BorderBrush = null;
                }
            }
        }

        /// <summary>
        /// The hover preview appears only where a click would change the selection: on Layout only
        /// when nothing is selected, and on an inner image only when the panel or the other image
        /// is selected. It does not read e, which lets the click handler call it with null.
        /// </summary>
        private void Layout_MouseEnter(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            if (b.Name == "Layout")
            {
                if (_Selection == SelectionType.None)
                {
                    Color color = (Color)Application.Current.Resources["abbrev_ImageWholeSelectColor"];
                    // Alpha 150 out of 255 makes the preview a translucent version of the color
                    // used once the item is selected.
                    Layout.BorderBrush = new SolidColorBrush(Color.FromArgb(150, color.R, color.G, color.B));

                    this.Cursor = Cursors.Hand;
                }
            }
            else if (b.Name == "IRImage")
            {
                if (_Selection == SelectionType.WholeSelect || _Selection == SelectionType.VLSelect)
                {
                    Color color = (Color)Application.Current.Resources["abbrev_ImageSingleSelectColor"];
                    IRImage.BorderBrush = new SolidColorBrush(Color.FromArgb(150, color.R, color.G, color.B));

                    this.Cursor = Cursors.Hand;
                }
            }
            else if (b.Name == "VLImage")
            {
                if (_Selection == SelectionType.WholeSelect || _Selection == SelectionType.IRSelect)
                {
                    Color color = (Color)Application.Current.Resources["abbrev_ImageSingleSelectColor"];
                    VLImage.BorderBrush = new SolidColorBrush(Color.FromArgb(150, color.R, color.G, color.B));

                    this.Cursor = Cursors.Hand;
                }
            }
        }

        /// <summary>
        /// Mirrors Layout_MouseEnter with the same conditions, so a preview is removed only where
        /// one could have been drawn.
        /// </summary>
        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            if (b.Name == "Layout")
            {
                if (_Selection == SelectionType.None)
                {
                    Layout.BorderBrush = null;
                    this.Cursor = Cursors.Arrow;
                }
            }
            else if (b.Name == "IRImage")
            {
                if (_Selection == SelectionType.WholeSelect || _Selection == SelectionType.VLSelect)
                {
                    IRImage.BorderBrush = null;
                    this.Cursor = Cursors.Arrow;
                }
            }
            else if (b.Name == "VLImage")
            {
                if (_Selection == SelectionType.WholeSelect || _Selection == SelectionType.IRSelect)
                {
                    VLImage.BorderBrush = null;
                    this.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread. Stopping here ends the window, so a later
        /// click starts a new one.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Stop();
        }

        /// <summary>
        /// From None, a click on Layout selects the whole panel. From WholeSelect or the other
        /// image's selection, a click on an inner image selects that image. Clicks that change
        /// nothing still count toward a double click.
        /// </summary>
        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border b = sender as Border;
            if (b.Name == "Layout")
            {
                if (_Selection == SelectionType.None || _Selection == SelectionType.IRSelect || _Selection == SelectionType.VLSelect)
                {
                    _Selection = SelectionType.WholeSelect;
                    this.Cursor = Cursors.Arrow;
                    RefreshLayout();

                    // RefreshLayout has just cleared the inner borders, so an image already under
                    // the pointer would otherwise show no hover preview until the pointer left it
                    // and came back.
                    if (IRImage.IsMouseOver)
                    {
                        Layout_MouseEnter(IRImage, null);
                    }
                    if (VLImage.IsMouseOver)
                    {
                        Layout_MouseEnter(VLImage, null);
                    }

                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, null);
                    }
                }
            }
            else if (b.Name == "IRImage")
            {
                if (_Selection == SelectionType.WholeSelect || _Selection == SelectionType.VLSelect)
                {
                    _Selection = SelectionType.IRSelect;
                    this.Cursor = Cursors.Arrow;
                    RefreshLayout();

                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, null);
                    }
                }

                // Marking the click handled stops this bubbling routed event from reaching
                // handlers further up the tree. With no selection it stays unhandled and can
                // travel upward.
                if (_Selection != SelectionType.None)
                {
                    e.Handled = true;
                }
            }
            else if (b.Name == "VLImage")
            {
                if (_Selection == SelectionType.WholeSelect || _Selection == SelectionType.IRSelect)
                {
                    _Selection = SelectionType.VLSelect;
                    this.Cursor = Cursors.Arrow;
                    RefreshLayout();

                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, null);
                    }
                }

                if (_Selection != SelectionType.None)
                {
                    e.Handled = true;
                }
            }

            // Example: a click starts the timer. A second click 150 ms later finds it enabled,
            // stops it and raises OnSelectionDoubleClick. A second click at 250 ms finds it
            // already stopped and starts a new window.
            if (_Selection != SelectionType.None)
            {
                if (!timer.Enabled)
                {
                    timer.Start();
                }
                else
                {
                    timer.Stop();
                    if (OnSelectionDoubleClick != null)
                    {
                        OnSelectionDoubleClick(this, null);
                    }
                }
            }
        }
    }
}
