/*
 * Drives a settings panel for one report element, where each setting has its own sub-panel and all
 * of them start hidden. The host calls setOperationValue once per setting it wants shown; this
 * writes the current value into that setting's field and reveals its panel. Clicking an arrow
 * shape steps a count or size within fixed limits, flips a two-state choice, or cycles a
 * three-state choice, then raises OnValueChanged with the operation and the new int. The only
 * stored state is each field's Text (counts and sizes) or Tag string (choices), so the arrow
 * handlers rely on setOperationValue having filled these first. The image button raises the same
 * event with a file path instead of an int.
 */
namespace PrivoRo
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// 报表菜单选项控件。
    /// </summary>
    public partial class ReportMenu : UserControl
    {
        /// <summary>
        /// 值改变委托。
        /// </summary>
        /// <param name="operation">操作事件。</param>
        /// <param name="value">值。</param>
        public delegate void OnValueChangedHandler(Operation operation, object value);

        /// <summary>
        /// Identifies which setting a call or event refers to; setOperationValue and the click
        /// handlers each use a separate branch per member, and None matches no branch, so passing
        /// it changes nothing.
        /// </summary>
        public enum Operation
        {
            /// <summary>
            /// 未知。 
            /// </summary>
            None,
            /// <summary>
            /// 加载图片。 
            /// </summary>
            LoadImage,
            /// <summary>
            /// 表格行数。 
            /// </summary>
            TableRow,
            /// <summary>
            /// 表格列数。 
            /// </summary>
            TableColumn,
            /// <summary>
            /// 大标题字体大小。 
            /// </summary>
            TitleFontSize,
            /// <summary>
            /// 大标题粗体。 
            /// </summary>
            TitleFontBold,
            /// <summary>
            /// 普通字体大小。 
            /// </summary>
            FontSize,
            /// <summary>
            /// 普通粗体。 
            /// </summary>
            FontBold,
            /// <summary>
            /// 表格类型。 
            /// </summary>
            TableType,
            /// <summary>
            /// 图片类型。 
            /// </summary>
            ImageType,
            /// <summary>
            /// 文字类型。 
            /// </summary>
            TextType
        }

        /// <summary>
        /// Backing delegate for OnValueChanged; it stays null until a handler subscribes, which is
        /// why every raise site checks it for null first.
        /// </summary>
        private OnValueChangedHandler onValueChangedHandler = null;

        /// <summary>
        /// Builds the control from its markup and then hides every setting panel, so only settings
        /// later passed to setOperationValue become visible.
        /// </summary>
        public ReportMenu()
        {
            this.InitializeComponent();

            // These ten panels match the ten Operation members other than None; a new Operation
            // member needs its own panel collapsed here and revealed in setOperationValue.
            this.LoadImagePanel.Visibility = System.Windows.Visibility.Collapsed;
            this.TableRowPanel.Visibility = System.Windows.Visibility.Collapsed;
            this.TableColumnPanel.Visibility = System.Windows.Visibility.Collapsed;
            this.TitleFontSizePanel.Visibility = System.Windows.Visibility.Collapsed;
            this.TitleFontBoldPanel.Visibility = System.Windows.Visibility.Collapsed;
            this.FontSizePanel.Visibility = System.Windows.Visibility.Collapsed;
            this.FontBoldPanel.Visibility = System.Windows.Visibility.Collapsed;
            this.TableTypePanel.Visibility = System.Windows.Visibility.Collapsed;
            this.ImageTypePanel.Visibility = System.Windows.Visibility.Collapsed;
            this.TextTypePanel.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 进入箭头区域光标。  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Arrow_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover feedback for arrow shapes: the shape under the mouse is dimmed to 70% opacity
            // and the cursor of the whole control becomes a hand; Arrow_MouseLeave reverses both.
            Microsoft.Expression.Shapes.RegularPolygon arrow = sender as Microsoft.Expression.Shapes.RegularPolygon;

            arrow.Opacity = 0.7;
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// 移除箭头区域光标。  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Arrow_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores full opacity on the arrow and resets the cursor of the whole control to the
            // standard arrow, undoing Arrow_MouseEnter.
            Microsoft.Expression.Shapes.RegularPolygon arrow = sender as Microsoft.Expression.Shapes.RegularPolygon;

            arrow.Opacity = 1.0;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 值改变事件。  
        /// </summary>
        public event OnValueChangedHandler OnValueChanged
        {
            // Explicit accessors store subscribers in the private delegate field, so handlers run
            // synchronously on the UI thread in subscription order whenever a setting changes.
            add
            {
                // Delegate.Combine returns the new handler alone when the field is still null, so
                // the first subscription needs no special case.
                this.onValueChangedHandler = (OnValueChangedHandler)OnValueChangedHandler.Combine(this.onValueChangedHandler, value);
            }

            remove
            {
                // Delegate.Remove leaves the list unchanged if the handler was never added, and
                // sets the field back to null once the last handler is gone.
                this.onValueChangedHandler = (OnValueChangedHandler)OnValueChangedHandler.Remove(this.onValueChangedHandler, value);
            }
        }

        /// <summary>
        /// 设置当前控件数值。
        /// </summary>
        /// <param name="operation">操作事件。</param>
        /// <param name="value">值。</param>
        public void setOperationValue(Operation operation, object value)
        {
            // Sets the starting value of one setting and makes its panel visible, without raising
            // OnValueChanged. Counts and sizes are shown as value.ToString() with no range check,
            // so a value outside the arrow limits is displayed as given. Choice settings parse
            // value as an int, so a non-numeric value makes int.Parse throw and leaves that panel
            // hidden.
            if (operation == Operation.LoadImage)
            {
                // The image setting has no stored value; value is ignored and the panel is only
                // revealed.
                this.LoadImagePanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.TableRow)
            {
                // The arrow handler later reads the current count back from this Text with
                // int.Parse, so the value given here must format as a plain integer.
                this.TableRow.Text = value.ToString();
                this.TableRowPanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.TableColumn)
            {
                this.TableColumn.Text = value.ToString();
                this.TableColumnPanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.TitleFontSize)
            {
                this.TitleFontSize.Text = value.ToString();
                this.TitleFontSizePanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.TitleFontBold)
            {
                // Bold choices keep the raw number in Tag as a string, which the arrow handler
                // reads back, while Text holds the localized label. Zero maps to the normal label
                // and any other number maps to bold, so 1 and 5 both display as bold, but the Tag
                // keeps the original digits.
                int index = int.Parse(value.ToString());
                this.TitleFontBold.Tag = value.ToString();
                // Label strings come from the application's third merged resource dictionary by
                // key; if that dictionary or key is absent, the lookup fails rather than falling
                // back to another label.
                if (index == 0)
                {
                    this.TitleFontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Normal"].ToString();
                }
                else
                {
                    this.TitleFontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Bold"].ToString();
                }
                this.TitleFontBoldPanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.FontSize)
            {
                // Normal font size is stored the same way as the title size, but the arrow handler
                // later limits it to 8 through 12 instead of 12 through 20.
                this.FontSize.Text = value.ToString();
                this.FontSizePanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.FontBold)
            {
                int index = int.Parse(value.ToString());
                this.FontBold.Tag = value.ToString();
                if (index == 0)
                {
                    this.FontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Normal"].ToString();
                }
                else
                {
                    this.FontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Bold"].ToString();
                }
                this.FontBoldPanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.TableType)
            {
                // Table type has three labels for 0, 1 and 2; any other number is still stored in
                // Tag and the panel shown, but Text keeps whatever it held before.
                int index = int.Parse(value.ToString());
                this.TableType.Tag = value.ToString();
                if (index == 0)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem0"].ToString();
                }
                else if (index == 1)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem1"].ToString();
                }
                else if (index == 2)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem2"].ToString();
                }
                this.TableTypePanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.ImageType)
            {
                // Image type follows the same three-label pattern as table type, with the same
                // handling of numbers outside 0 to 2.
                int index = int.Parse(value.ToString());
                this.ImageType.Tag = value.ToString();
                if (index == 0)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem0"].ToString();
                }
                else if (index == 1)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem1"].ToString();
                }
                else if (index == 2)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem2"].ToString();
                }
                this.ImageTypePanel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (operation == Operation.TextType)
            {
                // Text type has labels only for 0 and 1; other numbers are stored in Tag without
                // changing Text, and the arrow handler then treats them like 1 when toggling.
                int index = int.Parse(value.ToString());
                this.TextType.Tag = value.ToString();
                if (index == 0)
                {
                    this.TextType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TextTypeItem0"].ToString();
                }
                else if (index == 1)
                {
                    this.TextType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TextTypeItem1"].ToString();
                }
                this.TextTypePanel.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 箭头源鼠标左击。  
        /// </summary>
        /// <param name="sender">源。</param>
        /// <param name="e">事件参数。</param>
        private void Arrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handles a click on any arrow by comparing the sender with each named arrow shape. A
            // change updates the displayed field and then raises OnValueChanged with the new int.
            // A click that would leave a count or size outside its range does nothing and raises
            // no event.
            int value = 0;
            Microsoft.Expression.Shapes.RegularPolygon arrow = sender as Microsoft.Expression.Shapes.RegularPolygon;

            if (arrow == this.TableRowReduce)
            {
                // Rows are limited to 1 through 20; for example, at 1 a reduce click tests 0 >= 1,
                // fails, and leaves the row count at 1 with no event.
                value = int.Parse(this.TableRow.Text);
                if (value - 1 >= 1)
                {
                    value--;
                    this.TableRow.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.TableRow, value);
                    }
                }
            }
            else if (arrow == this.TableRowAdd)
            {
                value = int.Parse(this.TableRow.Text);
                // At 20 rows, 21 <= 20 fails, so the count stays at 20. A starting value above 20
                // set through setOperationValue can still be reduced one step at a time.
                if (value + 1 <= 20)
                {
                    value++;
                    this.TableRow.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.TableRow, value);
                    }
                }
            }
            else if (arrow == this.TableColumnReduce)
            {
                value = int.Parse(this.TableColumn.Text);
                if (value - 1 >= 1)
                {
                    value--;
                    this.TableColumn.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.TableColumn, value);
                    }
                }
            }
            else if (arrow == this.TableColumnAdd)
            {
                // Columns have a tighter upper limit of 5, while the lower limit of 1 comes from
                // the reduce branch above.
                value = int.Parse(this.TableColumn.Text);
                if (value + 1 <= 5)
                {
                    value++;
                    this.TableColumn.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.TableColumn, value);
                    }
                }
            }
            else if (arrow == this.TitleFontSizeReduce)
            {
                // Title font size stays between 12 and 20; at 12 a reduce click tests 11 >= 12 and
                // does nothing.
                value = int.Parse(this.TitleFontSize.Text);
                if (value - 1 >= 12)
                {
                    value--;
                    this.TitleFontSize.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.TitleFontSize, value);
                    }
                }
            }
            else if (arrow == this.TitleFontSizeAdd)
            {
                value = int.Parse(this.TitleFontSize.Text);
                if (value + 1 <= 20)
                {
                    value++;
                    this.TitleFontSize.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.TitleFontSize, value);
                    }
                }
            }
            else if (arrow == this.TitleFontBoldReduce || arrow == this.TitleFontBoldAdd)
            {
                // Both arrows of a two-state setting flip it: a Tag of "0" becomes 1 with the bold
                // label, and any other Tag becomes 0 with the normal label. Tag must already be
                // set by setOperationValue, since a null Tag makes the ToString call throw.
                value = int.Parse(this.TitleFontBold.Tag.ToString());
                if (value == 0)
                {
                    value = 1;
                    this.TitleFontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Bold"].ToString();
                }
                else
                {
                    value = 0;
                    this.TitleFontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Normal"].ToString();
                }
                // The Tag is rewritten as the new digit so that the next click flips from the
                // updated state.
                this.TitleFontBold.Tag = value.ToString();
                if (this.onValueChangedHandler != null)
                {
                    this.onValueChangedHandler(Operation.TitleFontBold, value);
                }
            }
            else if (arrow == this.FontSizeReduce)
            {
                // Normal font size stays between 8 and 12, so with the title range of 12 to 20 the
                // two settings overlap only at 12.
                value = int.Parse(this.FontSize.Text);
                if (value - 1 >= 8)
                {
                    value--;
                    this.FontSize.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.FontSize, value);
                    }
                }
            }
            else if (arrow == this.FontSizeAdd)
            {
                value = int.Parse(this.FontSize.Text);
                if (value + 1 <= 12)
                {
                    value++;
                    this.FontSize.Text = value.ToString();
                    if (this.onValueChangedHandler != null)
                    {
                        this.onValueChangedHandler(Operation.FontSize, value);
                    }
                }
            }
            else if (arrow == this.FontBoldReduce || arrow == this.FontBoldAdd)
            {
                // Same flip as the title bold setting, but it acts on the normal-font field and
                // raises FontBold.
                value = int.Parse(this.FontBold.Tag.ToString());
                if (value == 0)
                {
                    value = 1;
                    this.FontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Bold"].ToString();
                }
                else
                {
                    value = 0;
                    this.FontBold.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Font_Normal"].ToString();
                }
                this.FontBold.Tag = value.ToString();
                if (this.onValueChangedHandler != null)
                {
                    this.onValueChangedHandler(Operation.FontBold, value);
                }
            }
            else if (arrow == this.TableTypeReduce)
            {
                // Three-state choices wrap around the values 0, 1 and 2 using the number in Tag.
                // Reducing from 0 gives 0 + 2 = 2; otherwise the value drops by one, so 2 becomes
                // 1 and 1 becomes 0.
                value = int.Parse(this.TableType.Tag.ToString());
                if (value - 1 < 0)
                {
                    value += 2;
                }
                else
                {
                    value--;
                }
                // Tag is updated before the label so that the stored number and the displayed text
                // agree for the next click.
                this.TableType.Tag = value.ToString();
                if (value == 0)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem0"].ToString();
                }
                else if (value == 1)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem1"].ToString();
                }
                else if (value == 2)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem2"].ToString();
                }
                if (this.onValueChangedHandler != null)
                {
                    this.onValueChangedHandler(Operation.TableType, value);
                }
            }
            else if (arrow == this.TableTypeAdd)
            {
                value = int.Parse(this.TableType.Tag.ToString());
                // Adding from 2 gives 2 - 2 = 0; otherwise the value rises by one, so the cycle
                // runs 0, 1, 2, 0.
                if (value + 1 > 2)
                {
                    value -= 2;
                }
                else
                {
                    value++;
                }
                this.TableType.Tag = value.ToString();
                if (value == 0)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem0"].ToString();
                }
                else if (value == 1)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem1"].ToString();
                }
                else if (value == 2)
                {
                    this.TableType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TableItem2"].ToString();
                }
                if (this.onValueChangedHandler != null)
                {
                    this.onValueChangedHandler(Operation.TableType, value);
                }
            }
            else if (arrow == this.ImageTypeReduce)
            {
                // Image type wraps over 0 to 2 in the same way as table type. For example, a
                // reduce click at 0 moves to 2 and shows the third label.
                value = int.Parse(this.ImageType.Tag.ToString());
                if (value - 1 < 0)
                {
                    value += 2;
                }
                else
                {
                    value--;
                }
                this.ImageType.Tag = value.ToString();
                if (value == 0)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem0"].ToString();
                }
                else if (value == 1)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem1"].ToString();
                }
                else if (value == 2)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem2"].ToString();
                }
                if (this.onValueChangedHandler != null)
                {
                    this.onValueChangedHandler(Operation.ImageType, value);
                }
            }
            else if (arrow == this.ImageTypeAdd)
            {
                // Adding from 2 wraps back to 0 and shows the first image-type label.
                value = int.Parse(this.ImageType.Tag.ToString());
                if (value + 1 > 2)
                {
                    value -= 2;
                }
                else
                {
                    value++;
                }
                this.ImageType.Tag = value.ToString();
                if (value == 0)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem0"].ToString();
                }
                else if (value == 1)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem1"].ToString();
                }
                else if (value == 2)
                {
                    this.ImageType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_ImageTypeItem2"].ToString();
                }
                if (this.onValueChangedHandler != null)
                {
                    this.onValueChangedHandler(Operation.ImageType, value);
                }
            }
            else if (arrow == this.TextTypeReduce || arrow == this.TextTypeAdd)
            {
                // Text type has two states, so both arrows flip it like the bold settings: 0
                // becomes 1, and any other number becomes 0.
                value = int.Parse(this.TextType.Tag.ToString());
                if (value == 0)
                {
                    value = 1;
                    this.TextType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TextTypeItem1"].ToString();
                }
                else
                {
                    value = 0;
                    this.TextType.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportControl_Menu_TextTypeItem0"].ToString();
                }
                this.TextType.Tag = value.ToString();
                if (this.onValueChangedHandler != null)
                {
                    this.onValueChangedHandler(Operation.TextType, value);
                }
            }
        }

        /// <summary>
        /// 按钮区域光标事件。  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover feedback for border buttons, matching the arrow handlers: 70% opacity on the
            // button and a hand cursor on the control.
            Border button = sender as Border;

            button.Opacity = 0.7;
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// 按钮区域光标事件。  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the button's full opacity and the control's normal cursor when the mouse
            // leaves.
            Border button = sender as Border;

            button.Opacity = 1.0;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 按钮源鼠标左击。  
        /// </summary>
        /// <param name="sender">源。</param>
        /// <param name="e">事件参数。</param>
        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the image button is handled here; a click on any other border that uses this
            // handler does nothing.
            Border button = sender as Border;

            if (button == this.LoadImage)
            {
                // A Windows Forms file dialog is used from this WPF control; its file-type filter
                // string comes from the same resource dictionary as the labels.
                System.Windows.Forms.OpenFileDialog file = new System.Windows.Forms.OpenFileDialog();
                file.Filter = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportImage_ImageopenFile_Filter"].ToString();
                // Only a confirmed choice raises the event; if the user cancels, nothing happens
                // and no event is raised.
                if (file.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (this.onValueChangedHandler != null)
                    {
                        // For this operation the event value is the full path string of the
                        // selected file rather than an int, so subscribers must check the
                        // operation before casting the value.
                        this.onValueChangedHandler(Operation.LoadImage, file.FileName);
                    }
                }
            }
        }
    }
}
