/*
 * Implements a report element that shows either an image or a page-number text, and that the user
 * can select, drag and resize inside a parent Grid. A mouse press records which part was hit in
 * _CurrMoveType. MovePosition, called with the parent and the drag offsets, then moves the whole
 * element or one corner, clamping to the parent's bounds and to a minimum size. The Selected state
 * is carried by the visibility of the four corner handles. getMenu builds one ReportMenu on first
 * use, seeds it from the current state, and its change handler routes edits back into ImagePath,
 * ImageType, FontSize and FontBold.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PrivoRo
{
    /// <summary>
    /// ReportImage.xaml 的交互逻辑
    /// </summary>
    public partial class ReportImage : UserControl, baseControl
    {
        
        /// <summary>
        /// Smallest width or height that a corner drag is meant to leave, used for both axes.
        /// </summary>
        private const int LeastWidth = 2;

        /// <summary>
        /// Drag mode chosen on mouse press: None does nothing, WholeMove shifts the margin, and
        /// each corner value resizes from that corner while the opposite corner stays where it is.
        /// </summary>
        private enum MoveType 
        {
            None = 0,
            WholeMove = 1,
            Left_Top=2,
            Left_Bottom=3,
            Right_Top=4,
            Right_Bottom=5,
        }
        public ReportImage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// path is a resource key, not a file path; SetResourceReference binds the text to that
        /// resource instead of copying its current value.
        /// </summary>
        public void SetText(string path)
        {
            Txt.SetResourceReference(TextBlock.TextProperty, path);
        }
        public void SetPage()
        {

            // Only Txt changes here; PageTxt stays hidden until SetPageIndex runs, so SetPageDone
            // is still false.
            Txt.SetResourceReference(TextBlock.TextProperty, "PrivoRo_ReportControl_Page_DefaultText");
            Txt.FontSize = 10.667;
            Txt.Foreground = new SolidColorBrush(Colors.Black);
        }
        public void SetPageIndex(string text)
        {
            PageTxt.Text = text;
            PageTxt.FontSize = 10.667;
            PageTxt.Foreground = new SolidColorBrush(Colors.Black);
            // This visibility switch is what SetPageDone and getMenu later read to treat the
            // element as a page-number field.
            PageTxt.Visibility = System.Windows.Visibility.Visible;
            Txt.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// True once SetPageIndex has run, judged only by PageTxt being visible.
        /// </summary>
        public bool SetPageDone
        {
            get
            {
                if (PageTxt.Visibility == Visibility.Visible)
                {
                    return true;
                }
                return false;
            }
        }
        public string GetPageIndex()
        {
            return PageTxt.Text;
        }
        /// <summary>
        /// Selection has no field of its own: the getter reads only the top-left handle's
        /// visibility, so the setter must keep all four handles in step.
        /// </summary>
        public bool Selected
        {
            get
            {
                if (Left_Top.Visibility == Visibility.Visible)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value == true)
                {
                    Left_Top.Visibility = Visibility.Visible;
                    Right_Top.Visibility = Visibility.Visible;
                    Left_Bottom.Visibility = Visibility.Visible;
                    Right_Bottom.Visibility = Visibility.Visible;
                    // A Z-index of 1 draws the selected element above siblings left at 0 in the
                    // same panel.
                    SetValue(Panel.ZIndexProperty, 1);
                }
                else
                {
                    Left_Top.Visibility = Visibility.Hidden;
                    Right_Top.Visibility = Visibility.Hidden;
                    Left_Bottom.Visibility = Visibility.Hidden;
                    Right_Bottom.Visibility = Visibility.Hidden;
                    SetValue(Panel.ZIndexProperty, 0);
                }
                
            }
        }
        /// <summary>
        /// Set by Layout_MouseLeftButtonDown and read by MovePosition; it starts as None, so
        /// MovePosition does nothing before the first press.
        /// </summary>
        MoveType _CurrMoveType;
        /// <summary>
        /// Applies one drag step: offsetX and offsetY are shrunk first so the element stays inside
        /// the parent's ActualWidth-1 by ActualHeight-1 area, then Margin and, for corners, Width
        /// and Height are written. Wherever Margin is written, its right and bottom become 0.
        /// </summary>
        public void MovePosition(Grid parent, double offsetX, double offsetY)
        {
            if (_CurrMoveType == MoveType.None)
            {
                return;
            }
            else if (_CurrMoveType == MoveType.WholeMove)
            {
                // Example: parent ActualWidth 500, Margin.Left 400, Width 90, offsetX 20 gives
                // 510, which exceeds 499, so offsetX becomes 499-400-90 = 9 and the right edge
                // lands on 499.
                if (Margin.Left + Width + offsetX > parent.ActualWidth - 1)
                {
                    offsetX = parent.ActualWidth - 1 - Margin.Left - Width;
                }
                else if (Margin.Left + offsetX < 0)
                {
                    offsetX = -Margin.Left;
                }


                if (Margin.Top + Height + offsetY > parent.ActualHeight - 1)
                {
                    offsetY = parent.ActualHeight - 1 - Margin.Top - Height;
                }
                else if (Margin.Top + offsetY < 0)
                {
                    offsetY = -Margin.Top;
                }
                Margin = new Thickness(Margin.Left + offsetX, Margin.Top + offsetY, 0, 0);
            }
            else if (_CurrMoveType == MoveType.Left_Top)
            {
                // Moving the left edge shrinks Width by the same amount, so the right edge stays
                // fixed; offsetX is limited so the left edge never passes 0 and Width does not
                // drop below LeastWidth.
                if (Margin.Left + offsetX < 0)
                {
                    offsetX = -Margin.Left;
                }
                else if (offsetX > Width - LeastWidth)
                {
                    offsetX = Width - LeastWidth;
                }
                else if (Width - offsetX <= LeastWidth+2)
                {
                    offsetX = 0;
                }

                // The same limits apply to the top edge: it stays at 0 or more, Height shrinks by
                // offsetY, and Height stays at least LeastWidth.
                if (Margin.Top + offsetY < 0)
                {
                    offsetY = -Margin.Top;
                }
                else if (offsetY > Height - LeastWidth)
                {
                    offsetY = Height - LeastWidth;
                }
                else if (Height - offsetY <= LeastWidth + 2)
                {
                    offsetY = 0;
                }

                Margin = new Thickness(Margin.Left + offsetX, Margin.Top + offsetY, 0, 0);
                Width = Width - offsetX;
                Height = Height - offsetY;
            }
            else if (_CurrMoveType == MoveType.Left_Bottom)
            {
                if (Margin.Left + offsetX < 0)
                {
                    offsetX = -Margin.Left;
                }
                else if (offsetX > Width - LeastWidth)
                {
                    offsetX = Width - LeastWidth;
                }
                else if (Width - offsetX <= LeastWidth + 2)
                {
                    offsetX = 0;
                }

                // The bottom edge moves with offsetY, so only Height changes on this axis, limited
                // by the parent's bottom at ActualHeight-1 and by LeastWidth. Example: Height 10
                // and offsetY -9 give 1, which is below 2, so offsetY becomes 2-10 = -8 and Height
                // ends at 2.
                if (Margin.Top + Height + offsetY > parent.ActualHeight - 1)
                {
                    offsetY = parent.ActualHeight - 1 - Margin.Top - Height;
                }
                else if (Height + offsetY < LeastWidth)
                {
                    offsetY = LeastWidth - Height;
                }
                else if (Height + offsetY <= LeastWidth + 2)
                {
                    offsetY = 0;
                }
                // Top stays put; only the left edge moves.
                Margin = new Thickness(Margin.Left + offsetX, Margin.Top , 0, 0);
                Width = Width - offsetX;
                Height = Height + offsetY;
            }
            else if (_CurrMoveType == MoveType.Right_Top)
            {
                // The right edge moves with offsetX while Margin.Left stays, so Width grows by
                // offsetX, limited by the parent's right edge and by LeastWidth.
                if (Margin.Left + Width + offsetX > parent.ActualWidth - 1)
                {
                    offsetX = parent.ActualWidth - 1 - Margin.Left - Width;
                }
                else if (Width + offsetX < LeastWidth)
                {
                    offsetX = LeastWidth - Width;
                }
                else if (Width + offsetX <= LeastWidth + 2)
                {
                    offsetX = 0;
                }

                if (Margin.Top + offsetY < 0)
                {
                    offsetY = -Margin.Top;
                }
                else if (offsetY > Height - LeastWidth)
                {
                    offsetY = Height - LeastWidth;
                }
                else if (Height - offsetY <= LeastWidth + 2)
                {
                    offsetY = 0;
                }
                Margin = new Thickness(Margin.Left, Margin.Top + offsetY, 0, 0);
                Height = Height - offsetY;
                Width = Width + offsetX;
            }
            else if (_CurrMoveType == MoveType.Right_Bottom)
            {
                // Both the right and bottom edges move, so Margin is left untouched and only Width
                // and Height change.
                if (Margin.Left + Width + offsetX > parent.ActualWidth - 1)
                {
                    offsetX = parent.ActualWidth - 1 - Margin.Left - Width;
                }
                else if (Width + offsetX < LeastWidth)
                {
                    offsetX = LeastWidth - Width;
                }
                else if (Width + offsetX <= LeastWidth + 2)
                {
                    offsetX = 0;
                }

                if (Margin.Top + Height + offsetY > parent.ActualHeight - 1)
                {
                    offsetY = parent.ActualHeight - 1 - Margin.Top - Height;
                }
                else if (Height + offsetY < LeastWidth)
                {
                    offsetY = LeastWidth - Height;
                }
                else if (Height + offsetY <= LeastWidth + 2)
                {
                    offsetY = 0;
                }

                Width = Width + offsetX;
                Height = Height + offsetY;
            }
            
        }
        ReportMenu _menu;
        /// <summary>
        /// Creates the menu on the first call and returns the same instance afterwards; its values
        /// are seeded only at that first call.
        /// </summary>
        public ReportMenu getMenu()
        {
            if (_menu == null)
            {
                
                _menu = new ReportMenu();
                _menu.OnValueChanged += new ReportMenu.OnValueChangedHandler(_menu_OnValueChanged);
                // A page-number element is offered font size and weight; any other element gets
                // the image-load option and its current ImageType.
                if (SetPageDone)
                {
                    // The size is truncated to an int, so the default 10.667 is shown as 10.
                    _menu.setOperationValue(ReportMenu.Operation.FontSize, ((int)PageTxt.FontSize).ToString());
                    if (PageTxt.FontWeight == FontWeights.Normal)
                    {
                        _menu.setOperationValue(ReportMenu.Operation.FontBold, "0");
                    }
                    else
                    {
                        _menu.setOperationValue(ReportMenu.Operation.FontBold, "1");
                    }
                }
                else
                {
                    _menu.setOperationValue(ReportMenu.Operation.LoadImage,null);
                    // ImageType starts at 0, so this passes unless a negative value was set.
                    if (ImageType >= 0)
                    {
                        _menu.setOperationValue(ReportMenu.Operation.ImageType, ImageType.ToString());
                    }
                }
            }
            return _menu;
        }

        /// <summary>
        /// value is converted with ToString and, for the numeric operations, int.Parse, so a null
        /// value throws NullReferenceException and a non-numeric one throws FormatException.
        /// </summary>
        void _menu_OnValueChanged(ReportMenu.Operation operation, object value)
        {
            if (operation == ReportMenu.Operation.LoadImage)
            {
                this.ImagePath = value.ToString();
            }
            else if (operation == ReportMenu.Operation.ImageType)
            {
                this.ImageType = int.Parse(value.ToString());
                // Only 0, 1 and 2 rename the element and switch its placeholder caption; any other
                // number is stored without changing Name or text.
                if (ImageType == 0)
                {
                    this.Name = "NormalImage";
                    SetText("PrivoRo_ReportControl_Image_Text");
                }
                else if(ImageType == 1)
                {
                    this.Name = "IRImage";
                    SetText("PrivoRo_ReportControl_IRImage_Text");
                }
                else if (ImageType == 2)
                {
                    this.Name = "VLImage";
                    SetText("PrivoRo_ReportControl_VLImage_Text");
                }
            }
            else if (operation == ReportMenu.Operation.FontSize)
            {
                this.FontSize = int.Parse(value.ToString());
            }
            else if (operation == ReportMenu.Operation.FontBold)
            {
                this.FontBold = int.Parse(value.ToString());
            }
        }

        /// <summary>
        /// Plain stored value with no change notification; getMenu seeds the menu with it only when
        /// it is 0 or more.
        /// </summary>
        public int ImageType { get; set; }
        /// <summary>
        /// Reads and writes PageTxt's size rather than the control's inherited FontSize, and
        /// truncates on read: 10.667 reads back as 10.
        /// </summary>
        public int FontSize
        {
            get
            {
                return (int)PageTxt.FontSize;
            }
            set
            {
                PageTxt.FontSize = value;
            }
        }
        /// <summary>
        /// 0 means normal weight and any other value means bold; the getter reports 1 for every
        /// weight other than Normal.
        /// </summary>
        public int FontBold
        {
            get
            {
                if (PageTxt.FontWeight == System.Windows.FontWeights.Normal)
                {
                    return 0;
                }
                return 1;
            }
            set
            {
                if (value == 0)
                {
                    PageTxt.FontWeight = System.Windows.FontWeights.Normal;
                }
                else
                {
                    PageTxt.FontWeight = System.Windows.FontWeights.Bold;
                }
            }
        }
        /// <summary>
        /// Holds the last path loaded through ImagePath, or empty.
        /// </summary>
        string mImagePath = "";
        public string ImagePath
        {
            get
            {
                return mImagePath;
            }
            set
            {
                // Setting the same value again does nothing, so the image is not reloaded; setting
                // an empty string only clears the stored path and leaves the background as it is.
                if (mImagePath != value)
                {
                    mImagePath = value;
                    if (mImagePath != "")
                    {
                        // The path must form an absolute URI, such as a full file path; a relative
                        // path makes the Uri constructor throw UriFormatException after mImagePath
                        // already holds the new value.
                        ImageBrush brush = new ImageBrush(new BitmapImage(new Uri(mImagePath.ToString(), UriKind.Absolute)));
                        setImage(brush, false);
                        mImagePath = value;
                    }

                }
            }
        }
        /// <summary>
        /// Flag recorded by setImage; loads through ImagePath pass false.
        /// </summary>
        public bool SpecialImage
        {
            get;
            set;
        }
        /// <summary>
        /// Sets the background and clears ImagePath. When called from the ImagePath setter, the
        /// setter stores its path again once this returns. A null image
        /// shows the placeholder text again; a non-null one hides it.
        /// </summary>
        public void setImage(ImageBrush image, bool specialImage)
        {
            Background = image;
            SpecialImage = specialImage;
            // Going through the ImagePath setter with an empty string only resets mImagePath; it
            // neither reloads nor touches the background.
            ImagePath = "";
            if (image != null)
            {
                TextControl.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                TextControl.Visibility = System.Windows.Visibility.Visible;
            }
            
        }
        #region You donot need to change these codes
        /// <summary>
        /// Corner handles are tested before the element itself, so a press on a handle starts a
        /// resize rather than a move; a press that hits none of them leaves the previous mode in
        /// place.
        /// </summary>
        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Left_Top.IsMouseOver == true)
            {
                _CurrMoveType = MoveType.Left_Top;
            }
            else if (Left_Bottom.IsMouseOver == true)
            {
                _CurrMoveType = MoveType.Left_Bottom;
            }
            else if (Right_Top.IsMouseOver == true)
            {
                _CurrMoveType = MoveType.Right_Top;
            }
            else if (Right_Bottom.IsMouseOver == true)
            {
                _CurrMoveType = MoveType.Right_Bottom;
            }
            else if (this.IsMouseOver == true)
            {
                _CurrMoveType = MoveType.WholeMove;
            }
            
        }

        /// <summary>
        /// Cursor feedback only while selected: top-left and bottom-right show SizeNWSE, the other
        /// two corners SizeNESW, and anywhere else Hand. When the element is not selected, the
        /// cursor keeps its last value.
        /// </summary>
        private void Layout_MouseMove(object sender, MouseEventArgs e)
        {
            if (Selected == true)
            {
                if (Left_Top.IsMouseOver == true)
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (Left_Bottom.IsMouseOver == true)
                {
                    this.Cursor = Cursors.SizeNESW;
                }
                else if (Right_Top.IsMouseOver == true)
                {
                    this.Cursor = Cursors.SizeNESW;
                }
                else if (Right_Bottom.IsMouseOver == true)
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
                else
                {
                    this.Cursor = Cursors.Hand;
                }
            }
            
        }
        #endregion
    }
}
