/*
 * Drives one template slot in WPF: it is either empty, showing the Add shape, or filled with an
 * image, showing an optional Reduce shape. Setting Image switches between the two states, and
 * Selected draws a solid stroke for the selected look or a dashed one otherwise. Clicks are passed
 * to the host through three events, each raised with null arguments. Colours come from application
 * resources by key, and text for the delete prompt comes from merged dictionary slot 2.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WelbeVia
{
    /// <summary>
    /// Template.xaml 的交互逻辑
    /// </summary>
    public partial class Template : UserControl
    {
        private bool _Selected = false;
        /// <summary>
        /// Read only when Image is set, so set CanDelete before Image; a later change does not show
        /// or hide Reduce.
        /// </summary>
        public bool _CanDelete = true;
        public Template()
        {
            InitializeComponent();
        }

        public ImageBrush Image
        {
            get
            {
                // Any fill that is not an ImageBrush counts as empty.
                if (templete.Fill is ImageBrush)
                {
                    return templete.Fill as ImageBrush;
                }
                return null;
            }
            set
            {
                templete.Fill = value;
                if (templete.Fill != null)
                {
                    Add.Visibility = System.Windows.Visibility.Hidden;

                    if (_CanDelete)
                    {
                        Reduce.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        Reduce.Visibility = System.Windows.Visibility.Hidden;
                    }
                    
                }
                else
                {
                    Add.Visibility = System.Windows.Visibility.Visible;
                    Reduce.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        public bool CanDelete
        {
            set
            {
                if (_CanDelete != value)
                {
                    _CanDelete = value;
                }
            }
            get { return _CanDelete; }
        }

        public bool Selected
        {
            get
            {
                return _Selected;
            }
            set
            {
                // Ignored while the slot has no image, and when the value is unchanged, so the
                // stroke is only redrawn on a real change.
                if (Image != null && _Selected != value)
                {
                    _Selected = value;
                    if (_Selected)
                    {
                        // A dash of 1 with gap 0 draws a solid line; 2 and 1 below draw a dashed
                        // one.
                        templete.StrokeDashArray = new DoubleCollection() { 1, 0 };
                        // The resource must exist and be a Color, or the cast throws.
                        templete.Stroke = new SolidColorBrush((Color)Application.Current.Resources["templete_SelectionColor"]);
                    }
                    else
                    {
                        templete.StrokeDashArray = new DoubleCollection() { 2, 1 };
                        templete.Stroke = new SolidColorBrush((Color)Application.Current.Resources["templete_UnselectionColor"]);
                    }
                }
            }
        }

        public event EventHandler OnTemplateSelected;
        public event EventHandler OnTemplateAdd;
        public event EventHandler OnTemplateDel;

        private void templete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Image != null)
            {
                // A click only selects; clicking a selected template does nothing, and the event
                // is not raised again.
                if (!Selected)
                {
                    Selected = true;
                    if (OnTemplateSelected != null)
                    {
                        OnTemplateSelected(this, null);
                    }
                }
            }
            else
            {
                // Resets the hover colour before the host handles the add.
                Add.Fill = new SolidColorBrush((Color)Application.Current.Resources["templete_MouseNormalColor"]);
                if (OnTemplateAdd != null)
                {
                    OnTemplateAdd(this, null);
                }
            }
            
        }

        private void Reduce_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OnTemplateDel is raised only after the user confirms; the control does not clear its
            // own image.
            if (MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm,
                   Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                   Application.Current.Resources.MergedDictionaries[2]["Template_Delele_Confirm"].ToString())
                   == MsgWindow.WindowsState.Confirm)
            {
                if (OnTemplateDel != null)
                {
                    OnTemplateDel(this, null);
                }
            }
            // Marked handled whether or not the user confirmed, so the routed click stops here and
            // does not reach the elements above Reduce.
            e.Handled = true;
        }

        private void Layout_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover colouring applies only in the empty state, while Add is shown.
            if (Add.Visibility == System.Windows.Visibility.Visible)
            {
                Add.Fill = new SolidColorBrush((Color)Application.Current.Resources["templete_MouseHoverColor"]);
            }
        }

        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Add.Visibility == System.Windows.Visibility.Visible)
            {
                Add.Fill = new SolidColorBrush((Color)Application.Current.Resources["templete_MouseNormalColor"]);
            }
        }
    }
}
