/*
 * A horizontal progress bar whose Arrow thumb and FillControl track an integer value from 0 to
 * MaxValue. The thumb's left margin is (ActualWidth − Arrow.Width) × CurrValue / MaxValue, and
 * FillControl's width follows that margin. Clicking the bar jumps the value there and raises
 * OnValueChanged when it changes. Pressing the thumb starts a drag and raises OnArrowDown; mouse
 * moves on the main window then update the value. A button release or mouse leave on the main
 * window ends the drag and raises OnArrowUp. Loading and resizing re-place the thumb from the
 * stored value.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace WelbeVia
{
    /// <summary>
    /// ½ÚÄ¿ÐÅÏ¢¡¢Ê±¼ä¡¢ÆÚÊý¢¢×ÜÊ±³¤½ø¶ÈÌõ
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        #region ÊôÐÔ--MaxValue

        /// <summary>
        /// The setter only stores the value; the thumb does not move until CurrValue changes or the
        /// control loads or resizes.
        /// </summary>
        private int _MaxValue = 100;


        /// <summary>
        /// ÏÔÊ¾ÊÓÆµ×ÜÊ±³¤
        /// </summary>
        public int MaxValue
        {
            set
            {
                if (_MaxValue != value)
                {
                    _MaxValue = value;
                }
            }
            get { return _MaxValue; }

        }

        #endregion

        private int _CurrValue = 0;

        /// <summary>
        /// ÏÔÊ¾ÊÓÆµµ±Ç°²¥·ÅÊ±³¤
        /// </summary>
        public int CurrValue
        {
            set
            {
                // Values above MaxValue are ignored, and setting a value moves the thumb but
                // raises no OnValueChanged. For example, width 200, arrow 20, MaxValue 100 and
                // value 50 give a margin of 180 × 0.5 = 90.
                if (value <= MaxValue && _CurrValue != value)
                {
                    _CurrValue = value;
                    Arrow.Margin = new Thickness((this.ActualWidth - Arrow.Width) * (double)_CurrValue / (double)MaxValue, 0, 0, 0);
                    FillControl.Width = Arrow.Margin.Left;
                }
            }
            get { return _CurrValue; }
        }

        #region ÊôÐÔ--OnValueChanged

        /// <summary>
        /// ½ø¶ÈÌõÖµ·¢ÉúÁË±ä»¯
        /// </summary>
        public event EventHandler OnValueChanged;

        #endregion

        #region ÊÂ¼þÏìÓ¦--MouseLeftButtonDown

        /// <summary>
        /// ¿Ø¼þÊó±ê×ó¼ü°´ÏÂÊ±µÄÊÂ¼þ¡£
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(this);
            int newValue;

            // A click within half an arrow width of either end snaps to that end. Otherwise the
            // arrow is centred on the pointer: with width 200, arrow 20 and MaxValue 100, a click
            // at x 100 gives margin 90 and value 90 / 180 × 100 = 50.
            if (position.X >= this.ActualWidth - Arrow.Width / 2)
            {
                newValue = _MaxValue;
                Arrow.Margin = new Thickness(this.ActualWidth - Arrow.Width, 0, 0, 0);
            }
            else if (position.X <= Arrow.Width / 2)
            {
                newValue = 0;
                Arrow.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // The cast truncates, so a click at x 60 gives 50 / 180 × 100 = 27.7, stored as
                // 27.
                newValue = (int)((position.X - Arrow.Width / 2) / (this.ActualWidth - Arrow.Width) * MaxValue);
                Arrow.Margin = new Thickness(position.X - Arrow.Width / 2, 0, 0, 0);
            }
            FillControl.Width = Arrow.Margin.Left;


            //ÈçÐÂÖµºÍ¾ÉÖµ²»Í¬£¬ÔòÒÔÏÂÇé¿öÒªÏûÏ¢ ÌáÊ¾¸¸¿Ø¼þ
            if (newValue != _CurrValue)
            {

                // Only a changed value raises OnValueChanged; the thumb and fill have already
                // moved either way.
                _CurrValue = newValue;

                if (OnValueChanged != null)
                {
                    OnValueChanged.Invoke(this, null);
                }
            }

        }

        #endregion

        #region ÊôÐÔ--OnArrowDown
        /// <summary>
        /// Èç¹ûÁý×ñý°´ÏÂµÄÊ±ºòÍâÖÃ¿Ø¼þÐèÒªÒì¶¯£¬¾ÍµÃ×¢²á¸Ã²½Ö¶¤
        /// </summary>
        public event EventHandler OnArrowDown;

        #endregion

        #region ÊôÐÔ--OnArrowUp
        /// <summary>
        /// Èç¹û×¢²áÁËOnArrowDown¾ÍÒªÐ´¸Ã´úÂëÑé»Ø×¢²áµÄÌåÏÖ
        /// </summary>
        public event EventHandler OnArrowUp;

        #endregion

        #region ÊÂ¼þÏìÓ¦--Arrow_MouseLeftButtonDown

        /// <summary>
        /// Èç¹ûÁý×ñý°´ÏÂµÄ»°¾Í½«ÊôÐÔ¡°_dragDown¡±ÉèÎªTrue
        /// </summary>
        private void Arrow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Starts the drag and keeps the pointer position, so later moves can be applied as
            // deltas from it.
            _dragDown = true;
            _initialPos = e.GetPosition(this);

            Arrow.Background = new SolidColorBrush((Color)Application.Current.Resources["progressControl_ArrowDownColor"]);

            if (OnArrowDown != null)
            {
                OnArrowDown.Invoke(this, null);
            }

            // Marking the press handled stops it bubbling further, so a click handler on the bar
            // does not also jump the value to the pointer.
            e.Handled = true;
        }

        #endregion

        #region ÊôÐÔ--_initialPos
        /// <summary>
        /// Set by a thumb press and cleared by a release or mouse leave on the main window. Moves
        /// drag the thumb only while it is set.
        /// </summary>
        bool _dragDown;

        /// <summary>
        /// ÓÃÓÚ±£´æÊó±êÏÂÏÂÈ¥µÄÎ»ÖÃ¡£
        /// </summary>
        Point _initialPos;

        #endregion

        #region ÊÂ¼þÏìÓ¦--Window_OnMouseLeftButtonUp
        /// <summary>
        /// µ±Êó±ê×ó¼ü°´ÏÂºóµÄÊÂ¼þ¡£
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The thumb's background is reset on every release anywhere in the main window, to a
            // brighter fill if the pointer is still over it.
            if (Arrow.IsMouseOver)
            {
                Arrow.Background = new SolidColorBrush(Color.FromArgb(0xCC, 0xFF, 0xFF, 0xFF));
            }
            else
            {
                Arrow.Background = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));
            }

            // OnArrowUp answers every OnArrowDown, so a press without a move ends as a drag does.
            if (_dragDown)
            {
                _dragDown = false;

                if (OnArrowUp != null)
                {
                    OnArrowUp.Invoke(this, null);
                }
            }
        }

        #endregion

        #region ÊÂ¼þÏìÓ¦--Window_MouseMove

        /// <summary>
        /// µ±Êó±êÒÆ¶¯µÄÊ±¼äÌáÊ¾Îª_dragDownËùÊÇµÄ·ù¶ÈÀ´ÒÆ¶¯Ð¡*°´Å¥£¬ºÃ¹ÊÊÂ¡£
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_dragDown)
            {
                Point position = e.GetPosition(this);

                // Moves are applied as deltas clamped so the margin stays between 0 and
                // ActualWidth − Arrow.Width. For example, with a margin of 170 out of a maximum of
                // 180, a delta of +25 is cut to +10.
                double delt = position.X - _initialPos.X;

                if (Arrow.Margin.Left + delt < 0)
                {
                    delt = -Arrow.Margin.Left;
                }
                else if (Arrow.Margin.Left + delt > this.ActualWidth - Arrow.Width)
                {
                    delt = this.ActualWidth - Arrow.Width - Arrow.Margin.Left;
                }

                // The reference point advances even when the delta was clamped, so after
                // overshooting an end the thumb moves back as soon as the pointer turns.
                _initialPos = position;

                if (delt != 0)
                {
                    Arrow.Margin = new Thickness(Arrow.Margin.Left + delt, 0, 0, 0);
                    FillControl.Width = Arrow.Margin.Left;

                    // Dragging sets the value from the margin without raising OnValueChanged;
                    // listeners learn the drag has ended through OnArrowUp. Truncation example:
                    // margin 100 of 180 with MaxValue 100 gives 55.5, stored as 55.
                    _CurrValue = (int)(Arrow.Margin.Left / (this.ActualWidth - Arrow.Width) * MaxValue);
                }
            }

        }

        #endregion

        #region ÊÂ¼þÏìÓ¦--Window_MouseLeave

        /// <summary>
        /// ´ÓWindow_OnMouseLeftButtonUp·½·¨·ÖÀë³öÀ´
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the main window ends a drag just as a release does. Null arguments are
            // passed because that handler never reads them.
            MainWindow_MouseLeftButtonUp(sender, null);
        }

        #endregion

        /// <summary>
        /// ¹¹ÔìÊý¾Ý·Ö²¼²Ù×÷Ãæ°å
        /// </summary>
        public ProgressControl()
        {
            InitializeComponent();

            // Drag tracking listens on the main window so the pointer may leave the thin bar
            // mid-drag. If there is no main window at construction, moves and releases are not
            // observed.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.MouseMove += new MouseEventHandler(MainWindow_MouseMove);
                Application.Current.MainWindow.MouseLeftButtonUp += new MouseButtonEventHandler(MainWindow_MouseLeftButtonUp);
                Application.Current.MainWindow.MouseLeave += new System.Windows.Input.MouseEventHandler(MainWindow_MouseLeave);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading places the arrow from the current value and maximum, so anything set
            // before the control was loaded is kept.
            Arrow.Margin = new Thickness((this.ActualWidth - Arrow.Width) * (double)_CurrValue / (double)MaxValue, 0, 0, 0);
            FillControl.Width = Arrow.Margin.Left;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing recomputes the thumb from the stored value, so the value keeps the same
            // proportion of the track.
            Arrow.Margin = new Thickness((this.ActualWidth - Arrow.Width) * (double)_CurrValue / (double)MaxValue, 0, 0, 0);
            FillControl.Width = Arrow.Margin.Left;
        }
    }
}
