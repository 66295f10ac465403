/*
 * Sets up an image analysis panel: it wires the child controls' events, fills the nine palette
 * swatches and the humidity list, and keeps the picture area at 4:3 on resize. A palette is
 * previewed while the pointer is over a swatch with the chooser open, and committed on click. Both
 * paths rebuild the displayed brush from the 8-bit pixel bytes and image size held in
 * App._PictureAnalysis, and color them with the chosen palette passed through _isotherm.
 * Committing also hands the index to App._PictureAnalysis and records the change in
 * _ParametersChanged. The palette type always comes from App._PictureAnalysis.OpenPicOK, so that
 * object must exist before the constructor runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Timers;
using PelmeVik.PicTransitionLib;
using PelmeVik.MeasureControlLib;
using PelmeVik.Pic3DShowControlLib;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Windows.Controls.DataVisualization.Charting;
using System.Media;
using System.Security.Policy;

namespace WelbeVia
{
    /// <summary>
    /// PictureAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class PictureAnalysis : UserControl
    {
        const int MagnifierZoom = 4;
        //温度曲线分析文件
        const String tempSeriesDataFile = "tempSeriesData.txt";
        /// <summary>
        /// Index of the swatch last previewed on hover; starting at -1 makes the first hover over
        /// any swatch rebuild the image.
        /// </summary>
        private int MouseEnterPaletteIndex = -1;
        public event EventHandler OnHittestOn;
        public event EventHandler OnHittestOff;

        //双击事件防止
        System.Timers.Timer _doubleClickTimer = new System.Timers.Timer();
        /// <summary>
        /// Read by the hover handler to decide whether to preview a palette; the click handler
        /// clears it once a new palette is committed.
        /// </summary>
        private bool _paletteOn;

        // State shared by the partial files.
        private ImageFileDataTemplate _CurrImageData = new ImageFileDataTemplate();
        private ObservableCollection<AnalyserStruct> analyserList = new ObservableCollection<AnalyserStruct>();
        private Isotherm _isotherm = new Isotherm();
        /// <summary>
        /// Bit flags; bit 0x01 is set when a different palette is committed.
        /// </summary>
        private byte _ParametersChanged;
        private int _currTempUnit;
        private int _currDistanceUnit;
        private int _currAnalysersRemarkShowType;
        private int _currImageRemarkShowType;
        private int mImageInfoEditOn;
        /// <summary>
        /// Starts at -1, which is outside any valid list position.
        /// </summary>
        private int _CurrSelectedAnalyserIndex = -1;
        private bool _MainIRShow = true;
        private bool _Show3DOn;
        private bool _FusionOn;
        private bool _MenuDown;
        private bool _AddAnalyser;
        private bool _outerTrigger;
        private bool _mouseRightButtonDown;
        private bool mAnalyserEditOn;
        private Border _isothermType;
        private Border _selectColor;
        private Border _selectOtherColor;
        private SoundPlayer player;
        /// <summary>
        /// Starts as an empty array rather than null, so code can read its Length before anything
        /// is assigned.
        /// </summary>
        private string[] besideName = new string[0];
        private AnalysersHistogram analysersHistogramWindow;
        private List<AnalysersHistogramStruct> _analysersHistogram = new List<AnalysersHistogramStruct>();

        /// <summary>
        /// Win32 call that releases a GDI object handle; any handle obtained from GDI must be
        /// passed here once, or the handle leaks.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        public PictureAnalysis()
        {
            // Must run first, because the storyboards in Resources and the named child controls
            // used below only exist after it.
            InitializeComponent();
            ((Storyboard)this.Resources["3DShowOn"]).Completed += new EventHandler(Show3DOn_Completed);
            ((Storyboard)this.Resources["FusionOn"]).Completed += new EventHandler(FusionOn_Completed);
            ((Storyboard)this.Resources["isothermColorChange"]).Completed += new EventHandler(isothermColorChange_Completed);
            ((Storyboard)this.Resources["isothermOtherColorChange"]).Completed += new EventHandler(isothermOtherColorChange_Completed);
            // The interval is in milliseconds; Elapsed is raised on a thread-pool thread, so its
            // handler must go through the dispatcher before touching WPF elements.
            _doubleClickTimer.Interval = 300;
            _doubleClickTimer.Elapsed += new ElapsedEventHandler(_doubleClickTimer_Elapsed);
            //初始化图片切换控件
            MainTransitionShow.OnTransitionEnded += new EventHandler(MainTransitionShow_OnTransitionEnded);
            // Both views start with no transition, so the first picture appears without animation.
            MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.NO_TRANSITION;
            SubTransitionShow.Transition = PicTransitionControl.TransitionTpye.NO_TRANSITION;
            //初始化调色板控件
            BitmapPalette palette = PaletteManager.GetPalette(1, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
            Color colorStart = PaletteManager.GetStartColor(1, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
            Color colorEnd = PaletteManager.GetEndColor(1, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
            //垂直调色板初始化
            verticalPalette1.SetTemperature(90, 0);
            verticalPalette1.SetPalette(palette);
            // The horizontal palette takes the start and end colors as well as the palette; the
            // vertical one takes only the palette.
            horiPalette1.SetPalette(palette, colorStart, colorEnd);

           
            horiPalette1.OnCurrTChanged += new EventHandler(horiPalette1_OnCurrTChanged);
            horiPalette1.OnCurrTChangedBegin += new EventHandler(horiPalette1_OnCurrTChangedBegin);
            horiPalette1.OnCurrTChangedEnd += new EventHandler(horiPalette1_OnCurrTChangedEnd);
            //三维显示控件变量初始化
            pic3DShowControl1.CurrPosChanged += new EventHandler(pic3DShowControl1_CurrPosChanged);
            //MeasureControl控件事件初始化
            measureControl1.OnAnalyserPositionChanged += new PositionMoveEventHander(measureControl1_OnAnalyserPositionChanged);
            measureControl1.OnInnerOperationStatusChanged += new EventHandler(measureControl1_OnInnerOperationStatusChanged);
            measureControl1.OnAnalyserSelectionChanged += new EventHandler(measureControl1_OnAnalyserSelectionChanged);
            measureControl1.OnAnalyserLoaded += new AnalyserLoadedEventHander(measureControl1_OnAnalyserLoaded);
            tempSeriesPanel.IsVisibleChanged += new DependencyPropertyChangedEventHandler(tempSeriesPanel_IsVisibleChanged);
            //分析器列表绑定数据
            AnalysersDataGrid.ItemsSource = analyserList;
            //初始化等温线颜色
            _selectColor = (Border)Palette.Children[0];
            // Both defaults are picked by child position, so the XAML must keep at least one child
            // in Palette and two in isothermType.
            _isothermType = (Border)isothermType.Children[1];
            // False draws every swatch with the Normal palette type rather than the type of the
            // opened picture.
            LoadPalette(false);
            //初始化湿度的下拉列表
            ComboBoxItem cbi;
            // Clearing first prevents duplicate entries if items were already present.
            AnalyserHumidityEdit.Items.Clear();
            // The loop is inclusive, giving 101 items, so an item's index equals its percentage;
            // index 45 shows "45%".
            for (int i = 0; i <= 100; i++)
            {
                cbi = new ComboBoxItem();
                cbi.Content = i.ToString() + "%";
                AnalyserHumidityEdit.Items.Add(cbi);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            closeAnalysersHistogramWindow();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            horiPalette1.LoadData(null);
            UpdatescrollViewer();
            //图片区域保持4:3
            if (PicShow.ActualWidth * 3 > PicShow.ActualHeight * 4)
            {
                // The area is wider than 4:3, so height limits it; for 800×500, 2400 > 2000 gives
                // width 500·4/3 ≈ 666.7 and height 500.
                PicShowContainer.Width = PicShow.ActualHeight * 4 / 3;
                PicShowContainer.Height = PicShow.ActualHeight;
            }
            else if (PicShow.ActualWidth * 3 < PicShow.ActualHeight * 4)
            {
                // The area is taller than 4:3, so width limits it; for 600×600, 1800 < 2400 gives
                // width 600 and height 450.
                PicShowContainer.Width = PicShow.ActualWidth;
                PicShowContainer.Height = PicShow.ActualWidth * 3 / 4;
            }
            else
            {
                PicShowContainer.Width = PicShow.ActualWidth;
                PicShowContainer.Height = PicShow.ActualHeight;
            }
            measureControl1.Visibility = Visibility.Collapsed;
            remarkControl1.Visibility = Visibility.Collapsed;
        }

        public void OpenPanel()
        {
        }
        public void ClosePanel()
        {
            // Resources are released only when a file is loaded; the histogram window is closed
            // either way.
            if (FileLoaded)
            {
                Dispose();
                EmptyResource();
            }
            closeAnalysersHistogramWindow();
        }

        private void UpdatescrollViewer()
        {
            // The list gets the height left after subtracting the info panel margins and the
            // heights and top margins of the path label, sub view and remarks, plus a fixed 16.
            scrollViewer.Height = this.ActualHeight
                                    - IfoPanel.Margin.Top
                                    - IfoPanel.Margin.Bottom
                                    - PicPath.ActualHeight
                                    - SubTransitionShow.Margin.Top
                                    - SubTransitionShow.ActualHeight
                                    - Remarks.ActualHeight
                                    - Remarks.Margin.Top
                                    - scrollViewer.Margin.Top
                                    - 16;
        }

        private void LoadPalette(bool confirmImageType)
        {
            BitmapPalette palette = null;
            // Ramp 0..255: pixel row y holds value y, so each swatch shows all 256 palette entries
            // from top to bottom.
            Byte[] data = new Byte[256];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (Byte)i;
            }
            for (int i = 0; i < 9; i++)
            {
                // True uses the palette type of the opened picture; false, as in the constructor,
                // uses Normal.
                if (confirmImageType)
                {
                    palette = PaletteManager.GetPalette(i, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                }
                else
                {
                    palette = PaletteManager.GetPalette(i, PaletteManager.PaletteType.Normal);
                }
                // One pixel wide and 256 tall, so each byte in data is a whole row.
                WriteableBitmap Rectangle8Image = new WriteableBitmap(1, 256, 96, 96, System.Windows.Media.PixelFormats.Indexed8, palette);
                // The stride equals PixelWidth because Indexed8 uses one byte per pixel; here that
                // is 1 byte per row.
                Rectangle8Image.WritePixels(new Int32Rect(0, 0, Rectangle8Image.PixelWidth, Rectangle8Image.PixelHeight), data, Rectangle8Image.PixelWidth, 0);
                // Swatches are looked up by the names rectangle0 to rectangle8 in the Palettes
                // name scope, so all nine must exist or the Fill assignment fails.
                Rectangle rectangle = Palettes.FindName("rectangle" + i) as System.Windows.Shapes.Rectangle;
                rectangle.Fill = new ImageBrush(Rectangle8Image);
            }
        }

        private void rectangle8_MouseEnter(object sender, MouseEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            Color tmpColor = (rect.Stroke as SolidColorBrush).Color;
            // Only the stroke alpha changes, to 255, so the outline appears in its own color;
            // MouseLeave sets it back to 0.
            rect.Stroke = new SolidColorBrush(Color.FromArgb(255, tmpColor.R, tmpColor.G, tmpColor.B));
            this.Cursor = Cursors.Hand;
            if (_paletteOn)
            {
                // Palettes.Children has one extra child before the swatches, so child position 3
                // maps to palette index 2.
                int index = Palettes.Children.IndexOf(rect) - 1;
                // Re-entering the swatch already previewed skips the rebuild.
                if (index != MouseEnterPaletteIndex)
                {
                    MouseEnterPaletteIndex = index;
                    BitmapPalette palette = PaletteManager.GetPalette(index, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                    Color colorStart = PaletteManager.GetStartColor(index, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                    Color colorEnd = PaletteManager.GetEndColor(index, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                    horiPalette1.SetPalette(palette, colorStart, colorEnd);
                    verticalPalette1.SetPalette(palette);
                    //刷新图片Image
                    WriteableBitmap wf = new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth, App._PictureAnalysis.imageParam.imageHeight,
                                                96, 96, PixelFormats.Indexed8, _isotherm.generatePalette(PaletteManager.GetPalette(index, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK)),
                                                (App._PictureAnalysis.Y8Data), App._PictureAnalysis.imageParam.imageWidth));
                    // The brush wraps a bitmap built from Y8Data with stride imageWidth, one byte
                    // per pixel, colored by the hovered palette after _isotherm.generatePalette;
                    // Y8Data must hold at least imageWidth × imageHeight bytes.
                    _CurrImageData.irImage = new ImageBrush(wf);
                    _CurrImageData.irImage.Stretch = Stretch.Fill;
                    // Turning transitions off before the swap makes the preview switch at once;
                    // PK_FADE is set afterwards, so only later changes fade.
                    MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.NO_TRANSITION;
                    if (_MainIRShow)
                    {
                        MainTransitionShow.PicTransition(new StreamPicture(_CurrImageData.irImage));
                        MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.PK_FADE;
                    }
                    else
                    {
                        SubTransitionShow.PicTransition(new StreamPicture(_CurrImageData.irImage));
                        // With the IR picture in the sub view, the main view is set to STATIC.
                        MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.STATIC;
                    }
                }
            }
        }

        private void rectangle8_MouseLeave(object sender, MouseEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            Color tmpColor = (rect.Stroke as SolidColorBrush).Color;
            // Alpha 0 hides the outline but keeps its RGB, so MouseEnter can bring back the same
            // color.
            rect.Stroke = new SolidColorBrush(Color.FromArgb(0, tmpColor.R, tmpColor.G, tmpColor.B));
            this.Cursor = Cursors.Arrow;
        }

        private void rectangle8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            // Same child-position-minus-one mapping as on hover.
            int index = Palettes.Children.IndexOf(rect) - 1;
            //更改调色板颜色    
            if (index != _CurrImageData.paletteIndex)
            {
                // Clicking the palette already in use does nothing, and the chooser stays open.
                BitmapPalette palette = PaletteManager.GetPalette(index, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                Color colorStart = PaletteManager.GetStartColor(index, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                Color colorEnd = PaletteManager.GetEndColor(index, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK);
                horiPalette1.SetPalette(palette, colorStart, colorEnd);
                verticalPalette1.SetPalette(palette);
                _CurrImageData.paletteIndex = index;

                //刷新图片Image
                App._PictureAnalysis.SetPalette(index);
                // The rebuild reads imageParam.palette_idx after SetPalette(index) rather than
                // index itself, so it follows whatever index App._PictureAnalysis stored.
                WriteableBitmap wf = new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth, App._PictureAnalysis.imageParam.imageHeight,
                                                96, 96, PixelFormats.Indexed8, _isotherm.generatePalette(PaletteManager.GetPalette(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK)),
                                                (App._PictureAnalysis.Y8Data), App._PictureAnalysis.imageParam.imageWidth));
                _CurrImageData.irImage = new ImageBrush(wf);
                _CurrImageData.irImage.Stretch = Stretch.Fill;
                MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.NO_TRANSITION;
                if (_MainIRShow)
                {
                    MainTransitionShow.PicTransition(new StreamPicture(_CurrImageData.irImage));
                    MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.PK_FADE;
                }
                else
                {
                    SubTransitionShow.PicTransition(new StreamPicture(_CurrImageData.irImage));
                    MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.STATIC;
                }
                ((Storyboard)this.Resources["PaletteOff"]).Begin();
                // Clearing this stops hover previews once the chooser closes.
                _paletteOn = false;
                // OR keeps any other flag bits already set.
                _ParametersChanged |= 0x01;
            }
        }
    }
}
