/*
 * Shows message images one at a time and lets the user step through them. LoadMessages fills
 * _messageList with the files in the Messages folder under the application's base directory,
 * sorted by path in descending order. It shows the first file with a left-to-right transition,
 * then switches the transition to random for later steps. Clicking the picture or a non-left arrow
 * moves forward and the left arrow moves back, both wrapping at the ends. These steps share
 * _currMessageIndex and act only when more than one message is loaded. The close button raises
 * OnMessageClosed, and hover handlers recolor the exit, no-button and arrow shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Media;
using System.Windows;
using System.Diagnostics;

using Microsoft.Expression.Shapes;
using PelmeVik.PicTransitionLib;

namespace WelbeVia
{
    public partial class MessageControl : UserControl
    {
        /// <summary>
        /// Holds full file paths in descending order. It is cleared and refilled only when
        /// LoadMessages finds the folder, so a missing folder leaves the previous list in place.
        /// </summary>
        private List<string> _messageList = new List<string>();
        public MessageControl()
        {
            this.InitializeComponent();
        }

        private void website_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
            // UseShellExecute passes the web address to the shell, which opens the default
            // browser.
            Process.Start(new ProcessStartInfo("http://www.vendor.example/default.aspx") { UseShellExecute = true });

        }

        private void Exit_MouseEnter(object sender, MouseEventArgs e)
        {
            // Expects the canvas's first child to be a Shape; its hover and normal colors are
            // looked up by key in the application resources on each event.
            Canvas canvas = sender as Canvas;
            (canvas.Children[0] as System.Windows.Shapes.Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlHoverColor"]);
        }

        private void Exit_MouseLeave(object sender, MouseEventArgs e)
        {
            Canvas canvas = sender as Canvas;
            (canvas.Children[0] as System.Windows.Shapes.Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlNormalColor"]);
        }

        private void MsgNo_MouseEnter(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            border.Background = (SolidColorBrush)Application.Current.Resources["res_button_hoverC"];
        }

        private void MsgNo_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            border.Background = (SolidColorBrush)Application.Current.Resources["res_button_normalC"];
        }

        /// <summary>
        /// ¹Ø±ÕÏûÏ¢°æ
        /// </summary>
        public event EventHandler OnMessageClosed;

        /// <summary>
        /// ¹Ø±ÕÏûÏ¢°æ
        /// </summary>
        private void MessageExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event is raised with null event arguments, so handlers must not read them.
            if (OnMessageClosed != null)
            {
                OnMessageClosed.Invoke(this, null);
            }
        }
  
        /// <summary>
        /// Êó±ê×ó¼üÏÂÂäÊ±¡£
        /// Ã¿°²×°Ò»´Î°æ±¾¶¼»áÀÛ»ýÒ»´ÎÏûÏ¢£¬·ÀÖ¹Ïû¶ªÐÅÏ¢£¬¿ÉÒÔÏÈËùÏàÓ¦Ä¿Â¼ÏÂ¶ÁÈ¡ÐÅÏ¢£¬Ã¿ 
        /// </summary>
        public void LoadMessages()
        {
            // Nothing happens when the folder is missing. When the folder exists but holds no
            // files, the list is cleared while the shown picture and the index stay as they were.
            if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Messages"))
            {
                _messageList.Clear();

                string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Messages");

                // Sorting descending by full path: files a.png, b.png and c.png give c, b, a, so
                // the last name in order is shown first.
                var list = from file in files orderby file descending select file;
                files = list.ToArray();
                
                if (files.Length > 0)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        _messageList.Add(files[i]);
                    }

                    // Only this first image enters left-to-right; switching to RANDOM afterwards
                    // gives every later step a random transition.
                    picTransition.Transition = PicTransitionControl.TransitionTpye.LEFT_RIGHT;
                    picTransition.PicTransition(new Picture(_messageList[0]));
                    picTransition.Transition = PicTransitionControl.TransitionTpye.RANDOM;
                    // Resets the index so forward and back steps count from the message just
                    // shown.
                    _currMessageIndex = 0;
                }
            }
        }

        private void picTransition_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hand cursor is offered only when a click can change the picture.
            if (_messageList.Count > 1)
            {
                this.Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        private void picTransition_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_messageList.Count > 1)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private int _currMessageIndex;

        private void picTransition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_messageList.Count > 1)
            {
                // Forward step with wraparound: with 3 messages the index goes 0, 1, 2, 0.
                _currMessageIndex += 1;

                if (_currMessageIndex >= _messageList.Count)
                {
                    _currMessageIndex = 0;
                }

                picTransition.PicTransition(new Picture(_messageList[_currMessageIndex]));
            }
        }

        private void LeftArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_messageList.Count > 1)
            {
                BlockArrow arrow = sender as BlockArrow;
                // Hover, normal and pressed fills are fixed ARGB colors. Hover and normal are half
                // transparent with alpha 0x80, while pressed is opaque.
                arrow.Fill = new SolidColorBrush(Color.FromArgb(0x80, 0x19, 0xA5, 0xFC));

                this.Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        private void LeftArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_messageList.Count > 1)
            {
                BlockArrow arrow = sender as BlockArrow;
                arrow.Fill = new SolidColorBrush(Color.FromArgb(0x80, 0x30, 0x93, 0xD1));

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void LeftArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_messageList.Count > 1)
            {
                BlockArrow arrow = sender as BlockArrow;
                arrow.Fill = new SolidColorBrush(Color.FromArgb(0xFF, 0x3B, 0xB3, 0xFF));
            }
        }

        private void LeftArrow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_messageList.Count > 1)
            {
                BlockArrow arrow = sender as BlockArrow;
                // Release restores the hover fill, since the pointer is still over the arrow.
                arrow.Fill = new SolidColorBrush(Color.FromArgb(0x80, 0x19, 0xA5, 0xFC));

                // Both arrows share these handlers and are told apart by name; any arrow not named
                // LeftArrow steps forward.
                if (arrow.Name == "LeftArrow")
                {
                    // Backward step with wraparound: with 3 messages, stepping back from index 0
                    // goes to 2.
                    _currMessageIndex -= 1;

                    if (_currMessageIndex < 0)
                    {
                        _currMessageIndex = _messageList.Count - 1;
                    }

                    picTransition.PicTransition(new Picture(_messageList[_currMessageIndex]));

                }
                else
                {
                    // Reuses the picture's click handler for the forward step; that handler reads
                    // no event arguments, so null is passed.
                    picTransition_MouseLeftButtonDown(picTransition, null);
                }
            }
        }
    }
}
