/*
 * Draws a vertical color scale with temperature labels beside it. Loaded fills the Palette
 * element's background from palette 1 of PaletteManager and sets the range to 90 down to 0.
 * Resizing recomputes the gaps between the Remarks rectangles and between the Txts labels.
 * SetTemperature stores the range and then calls ChangeTempUnit, so _currTempUnit, _currMaxT and
 * _currMinT together drive every label rewrite.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WelbeVia
{
    /// <summary>
    /// 垂直的调色板控件
    /// </summary>
    public partial class VerticalPalette : UserControl
    {
        //当前文字单位是摄氏度作为默认值
        int _currTempUnit = 0;
        
        //最高温度
        double _currMaxT = 0;

        //最低温度
        double _currMinT = 0;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public VerticalPalette()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets the label range to 90 down to 0 through SetTemperature, which also rewrites the
        /// labels in the current unit.
        /// </summary>
        public void Dispose()
        {
            SetTemperature(90, 0);
        }

        /// <summary>
        /// 加载函数
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //设置温度
            SetTemperature(90, 0);

            //默认显示颜色方案的第一种
            System.Windows.Media.Imaging.BitmapPalette palette = PaletteManager.GetPalette(1, PaletteManager.PaletteType.Normal);

            // With no palette returned, the Palette element keeps whatever background it already
            // has.
            if (palette != null)
            {
                this.SetPalette(palette);             
            }
        }

        /// <summary>
        /// 当尺寸发生变化时，自动调节此控件
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //段落二的总高度
            double remarksActualHeight = e.NewSize.Height;
            //段落二中的每个矩形的间距
            double margin = (remarksActualHeight - Remarks.Margin.Top - Remarks.Margin.Bottom - Remarks.Children.Count) / 45;
            //由于heigc此时很可能已经不是Actualheight了
            Rectangle rect;
            // Starting at index 1 leaves the first rectangle's margin as set in markup, and every
            // child must be a Rectangle or the cast throws. The gap is the height minus the
            // vertical margins and one unit per child, divided by 45: height 500, margins 5 and 5
            // and 10 children give (500-10-10)/45 ≈ 10.67.
            for (int i = 1; i < Remarks.Children.Count; i++)
            {
                rect = (Rectangle)Remarks.Children[i];
                rect.Margin = new System.Windows.Thickness(0, margin, 0, 0);
            }


            //段落四的总高度
            double txtsActualHeight = e.NewSize.Height;
            //段落四中文字间的空白高度
            double textHeight = ((TextBlock)Txts.Children[0]).ActualHeight;
            // Txts needs at least one child, and the first label's ActualHeight may still be 0
            // before its first layout. For example, height 400, no margins and 10 labels 16 high
            // give (400-160)/9 ≈ 26.67 as the top margin of each label after the first.
            double textMargin = (txtsActualHeight - Txts.Margin.Top - Txts.Margin.Bottom - Txts.Children.Count * textHeight) / 9;
            TextBlock txt;
            for (int i = 1; i < Txts.Children.Count; i++)
            {
                txt = (TextBlock)Txts.Children[i];
                txt.Margin = new Thickness(0, textMargin, 0, 0);
            }           
        }

        /// <summary>
        /// 切换单位
        /// </summary>
        /// <param name="type">温度单位类型</param>
        public void ChangeTempUnit(int type)
        {
            _currTempUnit = type;

            //控件需在此处刷新，下面如果没有设置新值就不会刷新
            //下半部分的段落四，根据Type的不同显示不同的值
            double smallMargin = (_currMaxT - _currMinT) / 9;
            // The step is (max-min)/9 and label i shows max - i*step, so 90 and 0 give 90, 80, 70
            // and so on. The last label takes _currMinT directly instead of a computed value, and
            // every value is formatted by UnitTransfer.TempTransferS with the stored unit code.
            for (int i = 0; i < Txts.Children.Count; i++)
            {
                if (i != Txts.Children.Count - 1)
                {
                    ((TextBlock)Txts.Children[i]).Text = UnitTransfer.TempTransferS(_currMaxT - i * smallMargin, _currTempUnit);
                }
                else
                {
                    ((TextBlock)Txts.Children[i]).Text = UnitTransfer.TempTransferS(_currMinT, _currTempUnit);
                }
            }
        }

        /// <summary>
        /// 当前显示的最高温度
        /// </summary>
        public double currMaxT
        {
            get { return _currMaxT; }
        }

        /// <summary>
        /// 当前显示的最低温度
        /// </summary>
        public double currMinT
        {
            get { return _currMinT; }
        }

        /// <summary>
        /// 设置温度
        /// </summary>
        /// <param name="maxT">最大温度</param>
        /// <param name="minT">最小温度</param>
        public void SetTemperature(double maxT, double minT)
        {
            _currMaxT = maxT;
            _currMinT = minT;

            // Both fields must be stored first, because calling ChangeTempUnit with the unchanged
            // unit is what rewrites the labels for the new range.
            this.ChangeTempUnit(_currTempUnit);
        }

        /// <summary>
        /// 设置调色板
        /// </summary>
        /// <param name="palette">要设置的调色板</param>
        public void SetPalette(System.Windows.Media.Imaging.BitmapPalette palette)
        {
            // Indices run from 255 down to 0, so the top pixel of the 1×256 column uses palette
            // entry 255 and the bottom pixel uses entry 0.
            byte[] bytes = new byte[256];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(255 - i);
            }

            if (Palette.Background != null)
            {
                Palette.Background = null;
            }

            System.Windows.Media.Imaging.WriteableBitmap writeableBitmap =
                new System.Windows.Media.Imaging.WriteableBitmap(1, 256, 96, 96, System.Windows.Media.PixelFormats.Indexed8, palette);
            // The stride equals PixelWidth because Indexed8 uses one byte per pixel, so the 256
            // bytes fill the 1×256 bitmap exactly.
            writeableBitmap.WritePixels(new System.Windows.Int32Rect(0, 0, writeableBitmap.PixelWidth, writeableBitmap.PixelHeight), bytes, writeableBitmap.PixelWidth, 0);

            //设置为调色板段落的背景
            Palette.Background = new System.Windows.Media.ImageBrush(writeableBitmap);
        }
    }
}
