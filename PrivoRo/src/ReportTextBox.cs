/*
 * A WPF text box for a report layout that shows DefaultText in italics as a placeholder while it
 * is empty, and that can be selected, dragged and resized inside a parent Grid. The italic font
 * style is the shared flag: Text, the focus handlers and the property callbacks all treat italic
 * as meaning that only the placeholder is shown. Layout_MouseLeftButtonDown records which corner
 * handle or the body was pressed, and MovePosition then applies mouse offsets for that choice,
 * clamped to the parent's bounds and to a minimum size. A lazily built ReportMenu edits font size,
 * boldness and TextType through _menu_OnValueChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrivoRo
{
    /// <summary>
    /// ReportTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class ReportTextBox : UserControl, baseControl
    {
        /// <summary>
        /// Bindings and SetValue reach this property's callback, Text_PropertyChanged, without
        /// going through the CLR setter below, so the callback repeats the placeholder handling
        /// itself.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ReportTextBox), new UIPropertyMetadata("", Text_PropertyChanged));
        /// <summary>
        /// True once Text has been assigned through its setter while TextType is 1; changing
        /// TextType clears it.
        /// </summary>
        public bool RemarkLoaded { get; set; }
        public string Text
        {
            // Reads the inner box rather than GetValue, and reports "" while the italic
            // placeholder is shown, so DefaultText is never returned as content.
            get
            {
                if (this.Txt.FontStyle == FontStyles.Italic) return "";
                else return this.Txt.Text;
            }
            set
            {
                // The style is set before SetValue because Txt_LostFocus judges emptiness by it:
                // with "" the box turns italic and then shows DefaultText.
                if (value == "")
                    this.Txt.FontStyle = System.Windows.FontStyles.Italic;
                else
                    this.Txt.FontStyle = System.Windows.FontStyles.Normal;

                SetValue(TextProperty, value);
                // If value equals the stored value, SetValue raises no change callback, so this
                // call still refreshes the placeholder state.
                Txt_LostFocus(this, null);
                // Only assignments through this setter mark a remark as loaded; SetValue from a
                // binding does not reach here.
                if (this.TextType == 1)
                    RemarkLoaded = true;
            }
        }
        /// <summary>
        /// False when the box is empty or shows exactly DefaultText, which covers the placeholder
        /// state and also typed text that equals the placeholder text.
        /// </summary>
        public bool isInputValid
        {
            get
            {
                if (this.Txt.Text == "" || this.Txt.Text == this.DefaultText) return false;
                else return true;
            }
        }

        /// <summary>
        /// Runs for every change of TextProperty, bindings included; a null value becomes "", which
        /// turns the box italic so Txt_LostFocus then fills in DefaultText.
        /// </summary>
        static void Text_PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((ReportTextBox)source).Txt.Text = (string)e.NewValue ?? "";
            ((ReportTextBox)source).Txt.FontStyle = ((ReportTextBox)source).Txt.Text == "" ? FontStyles.Italic : FontStyles.Normal;
            ((ReportTextBox)source).Txt_LostFocus(((ReportTextBox)source).Txt, null);
        }
        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText", typeof(string), typeof(ReportTextBox), new UIPropertyMetadata("", DefaultText_PropertyChanged));
        /// <summary>
        /// Only swaps the visible text while the placeholder is shown; typed text is left alone.
        /// </summary>
        static void DefaultText_PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            //修改后立即应用
            if (((ReportTextBox)source).Txt.FontStyle == FontStyles.Italic)
                ((ReportTextBox)source).Txt.Text = e.NewValue.ToString();
        }
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        /// <summary>
        /// Smallest width and height a corner resize can leave; MovePosition drops resizes that
        /// would end within 2 of this value.
        /// </summary>
        private const int LeastWidth = 2;
        public ReportTextBox()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the placeholder once loaded, so a box with no Text shows DefaultText before
            // it ever gains or loses focus.
            Txt_LostFocus(this, null);
        }

        private void Txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the placeholder so typing starts from an empty, upright box; real text in
            // normal style is left untouched.
            if (Txt.FontStyle == FontStyles.Italic)
            {
                Txt.Text = "";
                Txt.FontStyle = FontStyles.Normal;
            }
        }

        /// <summary>
        /// Also called from the Text setter, the property callback and Loaded; it re-reads
        /// DefaultText each time, so a changed default is picked up here.
        /// </summary>
        private void Txt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.Text == "")
            {
                Txt.Text = DefaultText;
                Txt.FontStyle = FontStyles.Italic;
            }
            else
                Txt.FontStyle = FontStyles.Normal;
        }

        /// <summary>
        /// Which part of the box a press grabbed; each value selects one branch of MovePosition,
        /// and None makes it do nothing.
        /// </summary>
        private enum MoveType
        {
            None,
            WholeMove,        //整体移动对象
            Left_Top,         //左上
            Left_Bottom,      //左下
            Right_Top,        //右上 
            Right_Bottom      //右下
        }
        /// <summary>
        /// Created on the first getMenu call and reused afterwards.
        /// </summary>
        private ReportMenu _menu;
        public bool Selected
        {
            get
            {
                // Only Left_Top is checked; the setter always changes all four handles together.
                if (this.Left_Top.Visibility == Visibility.Visible) return true;
                else return false;
            }
            set
            {
                if (value)
                {
                    Left_Top.Visibility = Visibility.Visible;
                    Right_Top.Visibility = Visibility.Visible;
                    Left_Bottom.Visibility = Visibility.Visible;
                    Right_Bottom.Visibility = Visibility.Visible;
                    // While selected, the inner box takes clicks and editing, and ZIndex 1 lifts
                    // the box above unselected siblings in the same panel.
                    this.Txt.IsHitTestVisible = true;
                    SetValue(Panel.ZIndexProperty, 1);
                }
                else
                {
                    // Hidden rather than Collapsed keeps the handles' layout space, so the box
                    // does not shift when deselected; with hit testing off, clicks pass through
                    // Txt to the elements around it.
                    Left_Top.Visibility = Visibility.Hidden;
                    Right_Top.Visibility = Visibility.Hidden;
                    Left_Bottom.Visibility = Visibility.Hidden;
                    Right_Bottom.Visibility = Visibility.Hidden;
                    this.Txt.IsHitTestVisible = false;
                    SetValue(Panel.ZIndexProperty, 0);
                }
            }
        }
        
        /// <summary>
        /// Applies one mouse delta according to _CurrMoveType. Position lives in Margin.Left and
        /// Margin.Top, and the box is kept within 0 to parent.ActualWidth - 1 and 0 to
        /// parent.ActualHeight - 1; offsets are clamped before anything changes, and right and
        /// bottom margins are reset to 0.
        /// </summary>
        public void MovePosition(Grid parent, double offsetX, double offsetY)
        {
            if (_CurrMoveType != MoveType.None)
            {
                if (_CurrMoveType == MoveType.WholeMove)	//整体移动文本框
                {
                    // Parent 500 wide, Margin.Left 400, Width 90, offsetX 20: 510 exceeds 499, so
                    // offsetX becomes 9 and the right edge lands at 499. A move past the left side
                    // is cut to -Margin.Left.
                    if (this.Margin.Left + this.Width + offsetX > parent.ActualWidth - 1)
                        offsetX = parent.ActualWidth - 1 - this.Margin.Left - this.Width;

                    else if (this.Margin.Left + offsetX < 0)
                        offsetX = -Margin.Left;

                    if (this.Margin.Top + this.Height + offsetY > parent.ActualHeight - 1)
                        offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
                    else if (this.Margin.Top + offsetY < 0)
                        offsetY = -Margin.Top;

                    this.Margin = new Thickness(this.Margin.Left + offsetX, this.Margin.Top + offsetY, 0, 0);
                }
                else if (_CurrMoveType == MoveType.Left_Top)		//左上
                {
                    // Left-edge rules: a move past the parent's left stops at 0, a shrink past
                    // LeastWidth is clamped to leave width 2, and a shrink that would leave 3 or 4
                    // is dropped. With Width 10, offsetX 9 becomes 8 (width 2) and offsetX 7
                    // becomes 0 (width stays 10).
                    if (this.Margin.Left + offsetX < 0) //移动到左边框
                        offsetX = -Margin.Left;
                    else if (offsetX > Width - LeastWidth)//最小宽度为LeastWidth
                        offsetX = Width - LeastWidth;
                    else if (Width - offsetX <= LeastWidth + 2) //让鼠标稍微靠近边框时自动对齐
                        offsetX = 0;


                    if (this.Margin.Top + offsetY < 0)
                        offsetY = -Margin.Top;
                    else if (offsetY > Height - LeastWidth)
                        offsetY = Height - LeastWidth;
                    else if (Height - offsetY <= LeastWidth + 2)
                        offsetY = 0;
                    // Shifting the margin and shrinking the size by the same amount keeps the
                    // right and bottom edges fixed.
                    this.Margin = new Thickness(this.Margin.Left + offsetX, this.Margin.Top + offsetY, 0, 0);
                    this.Width -= offsetX;
                    this.Height -= offsetY;
                }
                else if (_CurrMoveType == MoveType.Left_Bottom)     //左下
                {
                    if (this.Margin.Left + offsetX < 0)
                        offsetX = -Margin.Left;
                    else if (offsetX > Width - LeastWidth)
                        offsetX = Width - LeastWidth;
                    else if (Width - offsetX <= LeastWidth + 2)
                        offsetX = 0;

                    // The bottom edge moves by changing Height, clamped to the parent's bottom.
                    // With Height 10, offsetY -9 becomes -8 (height 2) and offsetY -7 would leave
                    // 3, so it becomes 0.
                    if (this.Margin.Top + Height + offsetY > (parent.ActualHeight - 1))
                        offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
                    else if (Height + offsetY < LeastWidth)
                        offsetY = LeastWidth - Height;
                    else if (Height + offsetY <= LeastWidth + 2)
                        offsetY = 0;
                    // Margin.Top is kept because the top edge is fixed, while Height grows by
                    // offsetY.
                    this.Margin = new Thickness(this.Margin.Left + offsetX, this.Margin.Top, 0, 0);
                    this.Width -= offsetX;
                    this.Height += offsetY;
                }
                else if (_CurrMoveType == MoveType.Right_Top)     //右上
                {
                    // The right edge moves by changing Width, with the same parent and
                    // minimum-size clamps as the bottom edge in Left_Bottom.
                    if (this.Margin.Left + this.Width + offsetX > (parent.ActualWidth - 1))
                        offsetX = parent.ActualWidth - 1 - this.Margin.Left - Width;
                    else if (Width + offsetX < LeastWidth)
                        offsetX = LeastWidth - Width;
                    else if (Width + offsetX <= LeastWidth + 2)
                        offsetX = 0;

                    if (this.Margin.Top + offsetY < 0)
                        offsetY = -Margin.Top;
                    else if (offsetY > Height - LeastWidth)
                        offsetY = Height - LeastWidth;
                    else if (Height - offsetY <= LeastWidth + 2)
                        offsetY = 0;
                    // The top edge moves with the margin while Height shrinks by the same amount;
                    // Margin.Left is kept because the left edge is fixed.
                    this.Margin = new Thickness(this.Margin.Left, this.Margin.Top + offsetY, 0, 0);
                    this.Height -= offsetY;
                    this.Width += offsetX;
                }
                else if (_CurrMoveType == MoveType.Right_Bottom)    //右下
                {
                    if (this.Margin.Left + this.Width + offsetX > (parent.ActualWidth - 1))
                        offsetX = parent.ActualWidth - 1 - this.Margin.Left - Width;
                    else if (Width + offsetX < LeastWidth)
                        offsetX = LeastWidth - Width;
                    else if (Width + offsetX <= LeastWidth + 2)
                        offsetX = 0;

                    if (this.Margin.Top + this.Height + offsetY > (parent.ActualHeight - 1))
                        offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
                    else if (Height + offsetY < LeastWidth)
                        offsetY = LeastWidth - Height;
                    else if (Height + offsetY <= LeastWidth + 2)
                        offsetY = 0;
                    // Only the size changes, so the top-left corner stays anchored by the
                    // unchanged Margin.
                    this.Width += offsetX;
                    this.Height += offsetY;
                }
            }
        }

        /// <summary>
        /// Seeds a new menu with the font size truncated to int, the bold flag as "0" or "1", and
        /// the type when TextType is 0 or above. Later calls return the same instance without
        /// reseeding, so values later set directly on this control are not pushed to the menu.
        /// </summary>
        public ReportMenu getMenu()
        {
            if (this._menu == null)
            {
                this._menu = new ReportMenu();
                this._menu.OnValueChanged += new ReportMenu.OnValueChangedHandler(_menu_OnValueChanged);
                this._menu.setOperationValue(ReportMenu.Operation.FontSize, ((int)Txt.FontSize).ToString());
                if (Txt.FontWeight == FontWeights.Normal)
                    this._menu.setOperationValue(ReportMenu.Operation.FontBold, "0");
                else
                    this._menu.setOperationValue(ReportMenu.Operation.FontBold, "1");

                if(TextType >=0)
                    this._menu.setOperationValue(ReportMenu.Operation.TextType, this.TextType);
            }
            return _menu;
        }

        /// <summary>
        /// Each value arrives as object and is parsed with int.Parse on its text, so a non-numeric
        /// value throws FormatException.
        /// </summary>
        void _menu_OnValueChanged(ReportMenu.Operation operation, object value)
        {
            if (operation == ReportMenu.Operation.FontSize)
                FontSize = int.Parse(value.ToString());
            else if (operation == ReportMenu.Operation.FontBold)
                FontBold = int.Parse(value.ToString());
            else if (operation == ReportMenu.Operation.TextType)
                TextType = int.Parse(value.ToString());
        }
        private int _TextType;
        public int TextType
        {
            get { return _TextType; }
            set
            {
                // Acts only on a real change; because _TextType starts at 0, assigning 0 to a new
                // control leaves Name unchanged.
                if (_TextType != value)
                {
                    _TextType = value;
                    // 0 names the control "Description" and 1 "Remark"; -1 (header and footer
                    // text) keeps the name the template gave.
                    if (_TextType == 0)
                        Name = "Description";
                    else if (_TextType == 1)
                        Name = "Remark";
                    // Clearing the flag limits RemarkLoaded to text assigned since the box took
                    // its current type.
                    RemarkLoaded = false;
                }
            }
        }
        public int FontSize
        {
            // Truncates, so a font size of 12.5 reads as 12.
            get { return (int)Txt.FontSize; }
            set { this.Txt.FontSize = value; }
        }
        public int FontBold
        {
            get
            {
                // Any weight other than Normal, such as SemiBold, reads as 1.
                if (this.Txt.FontWeight == FontWeights.Normal) return 0;
                else return 1;
            }
            set
            {
                // Only 0 means normal; every other value, negatives included, sets Bold.
                if (value == 0)
                    this.Txt.FontWeight = FontWeights.Normal;
                else
                    this.Txt.FontWeight = FontWeights.Bold;
            }
        }
        /// <summary>
        /// Chosen on a left-button press over Layout and read by MovePosition; it is None, the
        /// default, until the first press.
        /// </summary>
        private MoveType _CurrMoveType;
        private void Layout_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Handles are tested before the body because IsMouseOver is also true for this control
            // when the pointer is over one of its child handles. If nothing matches, the previous
            // value is kept.
            if (((System.Windows.Shapes.Polyline)Layout.FindName("Left_Top")).IsMouseOver)
                _CurrMoveType=MoveType.Left_Top;
            else if (((System.Windows.Shapes.Polyline)Layout.FindName("Left_Bottom")).IsMouseOver)
                _CurrMoveType=MoveType.Left_Bottom;
            else if (((System.Windows.Shapes.Polyline)Layout.FindName("Right_Top")).IsMouseOver)
                _CurrMoveType=MoveType.Right_Top;
            else if (((System.Windows.Shapes.Polyline)Layout.FindName("Right_Bottom")).IsMouseOver)
                _CurrMoveType=MoveType.Right_Bottom;
            else if (this.IsMouseOver)
                _CurrMoveType= MoveType.WholeMove;
        }

        private void Layout_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Cursor feedback is given only while selected and follows each corner's diagonal:
            // top-left and bottom-right use NWSE, the other two NESW, and the body shows a hand.
            if (this.Selected)
            {
                if (((System.Windows.Shapes.Polyline)Layout.FindName("Left_Top")).IsMouseOver)
                    this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
                else if (((System.Windows.Shapes.Polyline)Layout.FindName("Left_Bottom")).IsMouseOver)
                    this.Cursor = System.Windows.Input.Cursors.SizeNESW;
                else if (((System.Windows.Shapes.Polyline)Layout.FindName("Right_Top")).IsMouseOver)
                    this.Cursor = System.Windows.Input.Cursors.SizeNESW;
                else if (((System.Windows.Shapes.Polyline)Layout.FindName("Right_Bottom")).IsMouseOver)
                    this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
                else
                    this.Cursor = System.Windows.Input.Cursors.Hand;
            }
        }
    }
}
