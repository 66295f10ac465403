/*
 * A dialog window with three layouts: a prompt for a new directory name, an information message
 * and a yes/no confirmation. The caller creates it, calls Initial to choose a layout and fill in
 * its title and message, shows it, and after it closes reads State, plus Txt for the directory
 * prompt. State starts at Cancel and changes only when a named Border is clicked or Enter is
 * pressed; both handlers then close the window. The hover handlers switch a Border's background
 * between two brushes from the application resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WelbeVia
{
    /// <summary>
    /// 对话框窗口
    /// </summary>
    public partial class MsgWindow : Window
    {
        /// <summary>
        /// 对话框类型
        /// </summary>
        public enum WindowType
        {
            /// <summary>
            /// Only this layout takes typed text, which comes back through Txt.
            /// </summary>
            NewDir,
            MsgIfo,
            MsgConfirm
        }

        /// <summary>
        /// 对话框响应状态
        /// </summary>
        public enum WindowsState
        {
            /// <summary>
            /// The window starts at Cancel, so a dialog closed without its buttons or Enter
            /// (the title-bar X, Alt+F4) reads Cancel.
            /// </summary>
            Confirm,
            Cancel
        }

        /// <summary>
        /// 窗口的状态
        /// </summary>
        public WindowsState State { get; private set; }

        /// <summary>
        /// newdir中返回的文字信息
        /// </summary>
        public string Txt { get; private set; }

        /// <summary>
        /// 当前窗口的类型
        /// </summary>
        private WindowType _currWindowType = WindowType.MsgConfirm;

        /// <summary>
        /// 设置包含窗口
        /// </summary>
        public MsgWindow()
        {
            InitializeComponent();
            State = WindowsState.Cancel;
        }

        /// <summary>
        /// 初始化窗口，并进行类型设置
        /// </summary>
        /// <param name="type">窗口类型</param>
        /// <param name="title">标题</param>
        /// <param name="msg">信息</param>
        public void Initial(WindowType type, string title, string msg)
        {
            // The type is kept so that window_KeyUp, which runs later, knows whether Enter must
            // also copy DirTxt into Txt.
            _currWindowType = type;
            if (_currWindowType == WindowType.NewDir)
            {
                NewDir.Visibility = Visibility.Visible;
                DirTitle.Text = title;
                // The text box gets focus, so the user can type a name and press Enter without
                // clicking first.
                DirTxt.Focus();
            }
            else if (_currWindowType == WindowType.MsgIfo)
            {
                MsgIfo.Visibility = Visibility.Visible;
                MsgIfoTitle.Text = title;
                MsgIfoTxt.Text = msg;
            }
            else if (_currWindowType == WindowType.MsgConfirm)
            {
                MsgConfirm.Visibility = Visibility.Visible;
                MsgConfirmTitle.Text = title;
                MsgConfirmTxt.Text = msg;
            }
        }

        /// <summary>
        /// 按钮进入相应时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MsgNo_MouseEnter(object sender, MouseEventArgs e)
        {
            Border c = sender as Border;
            // The brush is looked up by key in the application resources; if that key is missing
            // or holds something other than a SolidColorBrush, "as" gives null and the background
            // is cleared.
            c.Background = Application.Current.Resources["res_button_hoverC"] as SolidColorBrush;
        }

        /// <summary>
        /// 按钮离开相应时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MsgNo_MouseLeave(object sender, MouseEventArgs e)
        {
            Border c = sender as Border;
            // Puts back the normal brush, undoing the hover handler.
            c.Background = Application.Current.Resources["res_button_normalC"] as SolidColorBrush;
        }

        /// <summary>
        /// 按钮响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MsgNo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            Border c = sender as Border;
            // Each button is told apart by its Name. DirConfirm also copies DirTxt.Text into Txt,
            // and that is the only button that sets Txt.
            if (c.Name == "DirConfirm")
            {
                Txt = DirTxt.Text;
                State = WindowsState.Confirm;
            }
            else if (c.Name == "DirCancel")
            {
                State = WindowsState.Cancel;
            }
            else if (c.Name == "MsgIfoConfirm")
            {
                State = WindowsState.Confirm;
            }
            else if (c.Name == "MsgYes")
            {
                State = WindowsState.Confirm;
            }
            else if (c.Name == "MsgNo")
            {
                State = WindowsState.Cancel;
            }
            // Close runs after any click, even on a Border whose name matches no branch; State
            // then keeps its earlier value, which is Cancel unless something set it before.
            Close();
        }

        /// <summary>
        /// 键盘响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void window_KeyUp(object sender, KeyEventArgs e)
        {
            // Keys other than Return do nothing, and the dialog stays open.
            if (e.Key == Key.Return)
            {
                // Enter counts as Confirm in every layout, including the yes/no prompt where the
                // MsgNo button would give Cancel.
                if (_currWindowType == WindowType.NewDir)
                {
                    Txt = DirTxt.Text;
                    State = WindowsState.Confirm;
                }
                else if (_currWindowType == WindowType.MsgIfo)
                {
                    State = WindowsState.Confirm;
                }
                else if (_currWindowType == WindowType.MsgConfirm)
                {
                    State = WindowsState.Confirm;
                }
                // The window closes only on Return.
                Close();
            }
        }
    }
}
