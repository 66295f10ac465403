/*
 * Frames a composite image that can be selected. Hovering shows a translucent border in the
 * application resource color abbrev_ImageWholeSelectColor and a hand cursor. A left click selects
 * the image: it shows an opaque border and the Delete element, then raises SelectionChanged. The
 * _Selected flag gates the hover handlers, so a selected border is never altered by hovering. The
 * Selected setter lets an owner clear the selection without raising any event, and clicking Delete
 * raises OnItemDeleted, leaving removal to subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WelbeVia
{  
    /// <summary>
    /// 组合图像的控件
    /// </summary>
    public partial class WordReportImageControl
    {
        /// <summary>
        /// 如果该控件被选中了，则这里选中事件就会被出发
        /// </summary>
        public event EventHandler SelectionChanged;


        /// <summary>
        /// 是否被选中
        /// </summary>
        private bool _Selected = false;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public WordReportImageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当鼠标移入时显示出范围
        /// </summary>
        private void Layout_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!this.Selected)
            {
                // The resource must be a Color or the unboxing cast throws. An alpha of 150 out of
                // 255 keeps the hue but shows lighter than the full-opacity selected border.
                Color col = (Color)Application.Current.Resources["abbrev_ImageWholeSelectColor"];

                //显示出范围
                Layout.BorderBrush = new SolidColorBrush(Color.FromArgb(150, col.R, col.G, col.B));

                #region 设置当前鼠标指针的形态是可以点击的形态
                this.Cursor = Cursors.Hand;
                #endregion
            }
        }

        /// <summary>
        /// 当鼠标移走时取消掉显示
        /// </summary>
        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            // A selected control keeps its border when the mouse leaves, because only the Selected
            // setter clears it.
            if (!this.Selected)
            {
                //取消掉显示
                Layout.BorderBrush = null;

                #region 设置当前鼠标指针的形态是正常形态
                this.Cursor = Cursors.Arrow;
                #endregion
            }
        }

        /// <summary>
        /// 当该组合图像被选中时，进入此事件
        /// </summary>
        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking an already selected control does nothing and leaves the event unhandled, so
            // the click keeps bubbling.
            if (this._Selected == false)
            {
                this._Selected = true;

                //显示出当前选中的状态
                Layout.BorderBrush = new System.Windows.Media.SolidColorBrush((Color)Application.Current.Resources["abbrev_ImageWholeSelectColor"]);

                #region 设置辅助用的控件的显示
                //显示出删除按钮
                this.Delete.Visibility = Visibility.Visible;
                #endregion

                #region 设置当前鼠标指针的形态是正常形态
                // The cursor is reset here because hovering set it to a hand, and the leave
                // handler skips selected controls.
                this.Cursor = Cursors.Arrow;
                #endregion

                //触发相应的事件
                if (this.SelectionChanged != null)
                    this.SelectionChanged.Invoke(this, null);

                // Marking the click handled keeps ancestors listening on the same bubbling event
                // from receiving it. SelectionChanged is invoked with null event arguments.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 是否已经被选中
        /// </summary>
        public bool Selected
        {
            get { return this._Selected; }
            set
            {
                // Visuals change only on a real change, and setting true here raises no
                // SelectionChanged, unlike a click.
                if (this._Selected != value)
                {
                    this._Selected = value;
                    if (this._Selected == true)
                    {
                        //显示出当前选中的状态
                        Layout.BorderBrush = new SolidColorBrush((Color)Application.Current.Resources["abbrev_ImageWholeSelectColor"]);

                        #region 设置辅助用的控件的显示
                        //显示出删除按钮
                        this.Delete.Visibility = Visibility.Visible;
                        #endregion
                    }
                    else
                    {
                        //取消掉选中的状态
                        Layout.BorderBrush = null;

                        #region 设置辅助用的控件的显示
                        //隐藏删除按钮
                        this.Delete.Visibility = Visibility.Collapsed;
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// 当前的图像组合被删除时触发
        /// </summary>
        public event EventHandler OnItemDeleted;

        /// <summary>
        /// 删除当前的图像组合
        /// </summary>
        private void Delete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e){

            // The control does not remove itself. Subscribers receive it as the sender, with null
            // event arguments.
            if (this.OnItemDeleted != null){
                this.OnItemDeleted(this, null);
            }
        }
    }
}
