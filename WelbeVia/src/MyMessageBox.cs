/*
 * Shows a MsgWindow as a modal dialog, centred over the main window, or over the screen holding a
 * maximized main window, then returns its State and stores its Txt.
 */
using System.Windows;

namespace WelbeVia
{
    static class MyMessageBox
    {
        public static MsgWindow.WindowsState Show(MsgWindow.WindowType type, string title, string txt)
        {
            MsgWindow win = new MsgWindow();
            win.Initial(type, title, txt);
            Window window = Application.Current.MainWindow;
            if (window.WindowState != WindowState.Maximized)
            {
                win.Left = window.Left + (window.Width - win.Width) / 2;
                win.Top = window.Top + (window.Height - win.Height) / 2;
            }
            else
            {
                // Screen widths are summed left to right until the running right edge reaches
                // window.Left; e.g. two 1920-wide screens with Left at 1900 pick the first, so
                // Left is (1920 - win.Width) / 2.
                int screenCount = System.Windows.Forms.Screen.AllScreens.Length;
                double rightEdge=0;
                for (int i = 0; i < screenCount; i++)
                {
                    rightEdge += System.Windows.Forms.Screen.AllScreens[i].Bounds.Width;
                    if (rightEdge >= window.Left)
                    {
                        win.Left = rightEdge - System.Windows.Forms.Screen.AllScreens[i].Bounds.Width
                            + (System.Windows.Forms.Screen.AllScreens[i].Bounds.Width - win.Width) / 2;
                        win.Top = (System.Windows.Forms.Screen.AllScreens[i].Bounds.Height - win.Height) / 2;
                        break;
                    }
                }
            }
            win.ShowDialog();
            // Txt is set only after the dialog closes and keeps that value until the next Show.
            Txt = win.Txt;
            return win.State;
        }

        public static string Txt { get; private set; }
    }
}
