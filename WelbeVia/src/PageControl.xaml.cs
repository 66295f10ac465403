/*
 * Shows a row of page dots and animates the selection as it moves between them. Setting PagesCount
 * rebuilds the dots in PagesContainer with the first one selected. Setting CurrPage or clicking a
 * dot recolors the old and new dots, and points the four animations of the PageChanged storyboard
 * at them: children 0 and 1 at the old dot, 2 and 3 at the new one. It then starts the storyboard.
 * OnPageChanged is raised from the storyboard's Completed event, so listeners hear of a change
 * only after the animation ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;
namespace WelbeVia
{
    /// <summary>
    /// PageControl.xaml 的交互逻辑
    /// </summary>
    public partial class PageControl : UserControl
    {

        /// <summary>
        /// Starts at 1, the count for which no dots are shown.
        /// </summary>
        private int _PagesCount = 1;

        public PageControl()
        {
            InitializeComponent();
        }

        public event EventHandler OnPageChanged;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //加载页码完成，注册页码转换完成事件
            Storyboard PageChanged = (Storyboard)this.Resources["PageChanged"];
            // Removing the handler before adding it keeps a single subscription even when Loaded
            // fires more than once. Otherwise OnPageChanged would be raised more than once per
            // change.
            PageChanged.Completed -= new EventHandler(PageControl_Completed);
            PageChanged.Completed += new EventHandler(PageControl_Completed);
            // The dots are rebuilt for the count already set, so a count set before loading is kept.
            int pagesCount = _PagesCount;
            PagesContainer.Children.Clear();
            // Resetting to 1 makes the setter below see a change and rebuild. For example, a count
            // of 5 set earlier is saved, reset to 1, then set back to 5, which builds five dots. A
            // saved count of 1 leaves the collapsed state set here.
            _PagesCount = 1;
            _CurrPage = 0;
            PagesContainer.Visibility = Visibility.Collapsed;
            PagesCount = pagesCount;
        }

        public int PagesCount
        {
            get { return _PagesCount; }
            set
            {
                // Setting the same count does nothing, so the dots and selection survive. Any new
                // count clears the dots and selects page 0 without starting the animation or
                // raising OnPageChanged.
                if (_PagesCount != value)
                {
                    _PagesCount = value;
                    PagesContainer.Children.Clear();
                    _CurrPage = 0;
                    if (_PagesCount == 1)
                    {//只有一页不显示
                        PagesContainer.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        //加载页码
                        PagesContainer.Visibility = Visibility.Visible;
                        // Dot 0 is drawn selected at 14 by 14 with full opacity. The rest are 10
                        // by 10 at half opacity, with a 20-unit left gap. A count of 0 reaches
                        // this loop with nothing to add, leaving the container visible but empty.
                        for (int i = 0; i < _PagesCount; i++)
                        {
                            Border border = new Border();

                            if (i == 0)
                            {
                                border.Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageSelectionColor"]);
                                border.Width = 14;
                                border.Height = 14;
                            }
                            else
                            {
                                border.Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageUnselectionColor"]);
                                border.Width = 10;
                                border.Height = 10;
                                border.Margin = new Thickness(20, 0, 0, 0);
                                border.Opacity = 0.5;
                            }
                            border.MouseEnter += new MouseEventHandler(border_MouseEnter);
                            border.MouseLeave += new MouseEventHandler(border_MouseLeave);
                            border.MouseDown += new MouseButtonEventHandler(border_MouseDown);
                            PagesContainer.Children.Add(border);
                        }
                        // Runs after all dots exist, so the measured width includes them.
                        updateLayout();
                    }
                }
            }
        }

        public void updateLayout()
        {
            // Forces a layout pass so the ActualWidth values below reflect the current dots.
            UpdateLayout();
            // The row is centered when the control is wider than it; otherwise it is left-aligned,
            // starting from the first dot.
            if (ActualWidth > PagesContainer.ActualWidth)
            {
                PagesContainer.HorizontalAlignment = HorizontalAlignment.Center;
            }
            else
            {
                PagesContainer.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }

        private void border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            // Clicking the selected dot does nothing. Any other dot goes through the same steps as
            // the CurrPage setter, using the clicked dot's index.
            if (PagesContainer.Children.IndexOf(border) != _CurrPage)
            {
                //把之前的border置为unsel编辑
                (PagesContainer.Children[_CurrPage] as Border).Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageUnselectionColor"]);
                //获取页面转换动画
                Storyboard PageChanged = (Storyboard)this.Resources["PageChanged"];
                (PageChanged.Children[0] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                (PageChanged.Children[1] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                //设置动画结束属性状态
                (PagesContainer.Children[_CurrPage] as Border).Opacity = 0.5;
                _CurrPage = PagesContainer.Children.IndexOf(border);
                (PagesContainer.Children[_CurrPage] as Border).Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageSelectionColor"]);
                (PageChanged.Children[2] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                (PageChanged.Children[3] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                (PagesContainer.Children[_CurrPage] as Border).Opacity = 1;
                // The clicked dot is now the selected one, and the hover handlers skip the
                // selected dot, so the cursor is reset here instead.
                Cursor = Cursors.Arrow;
                PageChanged.Begin();
            }
        }

        private void border_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            // Hover colors apply only to unselected dots, so the selection color is never
            // replaced.
            if (PagesContainer.Children.IndexOf(border) != _CurrPage)
            {
                Cursor = Cursors.Hand;
                border.Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageUnselectionColor"]);
            }
        }

        private void border_MouseEnter(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            // Same rule as in MouseLeave: the selected dot keeps its color while hovered.
            if (PagesContainer.Children.IndexOf(border) != _CurrPage)
            {
                Cursor = Cursors.Hand;
                border.Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageHoverColor"]);
            }
        }
        private int _CurrPage;
        public int CurrPage
        {
            get { return _CurrPage; }
            set
            {
                // Out-of-range values are ignored. With 3 pages, -1 or 3 leaves the selection
                // unchanged.
                if (value >= 0 && value < _PagesCount)
                {
                    if (_CurrPage != value)
                    {
                        //把之前的border置为unsel编辑
                        (PagesContainer.Children[_CurrPage] as Border).Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageUnselectionColor"]);
                        //获取页面转换动画
                        Storyboard PageChanged = (Storyboard)this.Resources["PageChanged"];
                        (PageChanged.Children[0] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                        (PageChanged.Children[1] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                        //设置动画结束属性状态
                        (PagesContainer.Children[_CurrPage] as Border).Opacity = 0.5;
                        _CurrPage = value;
                        (PagesContainer.Children[_CurrPage] as Border).Background = new SolidColorBrush((Color)Application.Current.Resources["pageControl_PageSelectionColor"]);
                        (PageChanged.Children[2] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                        (PageChanged.Children[3] as DoubleAnimationUsingKeyFrames).SetValue(Storyboard.TargetProperty, (Border)PagesContainer.Children[_CurrPage]);
                        (PagesContainer.Children[_CurrPage] as Border).Opacity = 1;
                        PageChanged.Begin();
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each PageChanged animation, by which time CurrPage already holds the new
        /// index. The event carries no args.
        /// </summary>
        private void PageControl_Completed(object sender, EventArgs e)
        {
            if (OnPageChanged != null)
            {
                OnPageChanged(this, null);
            }
        }
    }
}
