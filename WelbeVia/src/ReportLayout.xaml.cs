/*
 * Implements the report editor panel as a WPF control, in two modes. In PDF mode a browser list
 * shows thumbnails of the pictures in App._CurrDIRImages, and a chosen picture is loaded into the
 * selected page. Each page is a thumbnail Border in PagesContainer plus a ReportControl in
 * ReportContainer at the same index, and _CurrReportPage picks the one visible pair. In Word mode
 * the chosen pictures are collected in _wordReportImagesList, and a second thread exports them
 * through WordReportGenerater. Thumbnails come from a background thread that takes files from a
 * locked queue and posts each decode to the UI thread. Both load paths open the picture in the
 * shared App._PictureAnalysis decoder, rebuild and measure analysers through RefreshAnalysers and
 * MeasureAnalyserT, render them over the infrared image and close the picture again; OpenPanel
 * runs when the panel is shown and ClosePanel stops loading and releases images when it is hidden.
 */
using WelbeVia;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using WinForms = System.Windows.Forms;
using Path = System.Windows.Shapes.Path;
using PrivoRo;
using PelmeVik.MeasureControlLib;

namespace WelbeVia
{
    /// <summary>
    /// Interaction logic for ReportLayout.xaml
    /// </summary>
    public partial class ReportLayout : UserControl
    {
        /// <summary>
        /// Frees a GDI object handle. The picture loaders call it on the HBITMAP returned by
        /// System.Drawing.Bitmap.GetHbitmap once CreateBitmapSourceFromHBitmap has built the WPF
        /// image, because the caller owns that handle.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Handed to scrollList in the constructor as its MinLoadedCount, with the next constant as
        /// MaxLoadedCount; this class itself only reads the list's resulting LoadCount.
        /// </summary>
        private const int MinLoadedCount = 42;
        private const int MaxLoadedCount = 400;
        /// <summary>
        /// Spacing added below the template strip in UpdateTemplatePanelHeight. It is also the
        /// multiplier on the maximum temperature in the DeltaTwo rows of LoadPDFReportFile, where
        /// the minimum uses a literal 10, so changing it changes those report values too.
        /// </summary>
        private const int Min_Interval = 10;

        /// <summary>
        /// Raised on the UI thread just before the Word export thread starts. OnProgramResume is
        /// posted through the dispatcher once that thread has finished, whether the export
        /// succeeded or not.
        /// </summary>
        public event EventHandler OnProgramPause;
        public event EventHandler OnProgramResume;

        /// <summary>
        /// Remembers which splitter button took the mouse press. It is reset to None on release,
        /// and also when the mouse leaves the layout, which restores that button's colour as well.
        /// </summary>
        private enum DragType
        {
            None,
            LeftMove,
            RightMove
        }

       /// <summary>
       /// Chooses the report mode. PDF edits pages of ReportControl fed from the browser list,
       /// while Word collects pictures into a list for export through a Word template. switchReport
       /// changes the mode and swaps the visible panels.
       /// </summary>
       public enum OutputReportType
        {
            PDF,
            Word
        }

        /// <summary>
        /// Gives the 400 ms window in which a second mouse-down on the same browser item counts as
        /// a double-click; scrollList_OnItemMouseDown reads Enabled to tell a first click from a
        /// second. Elapsed comes on a thread-pool thread because no SynchronizingObject is set, so
        /// its handler only stops the timer.
        /// </summary>
        private System.Timers.Timer _doubleClickTimer = new System.Timers.Timer();

        /// <summary>
        /// Files waiting for their thumbnails to be decoded. The UI thread enqueues them in
        /// scrollList_OnDataLoaded and the loader thread dequeues them in ProcessFile, both holding
        /// a lock on this queue object.
        /// </summary>
        private Queue<ImageFileDataTemplate> _openFileList = new Queue<ImageFileDataTemplate>();
        /// <summary>
        /// Set by the loader thread in its abort path. ClosePanel blocks on it when files were
        /// still queued, and OpenPanel resets it so that a stale signal cannot release the next
        /// ClosePanel early.
        /// </summary>
        private AutoResetEvent _AutoReset = new AutoResetEvent(false);
        /// <summary>
        /// Signalled by scrollList_OnDataLoaded when it queues files. The loader thread waits on
        /// it when idle, since .NET does not support Thread.Suspend.
        /// </summary>
        private AutoResetEvent _LoadResume = new AutoResetEvent(false);
        /// <summary>
        /// Guards the one-time template setup in OpenPanel.
        /// </summary>
        private bool _Loaded = false;
        /// <summary>
        /// Whether the browser list has been filled since the panel last opened. OpenPanel leaves
        /// it false while the left panel is closed, and LeftOpen_Completed fills the list once that
        /// panel has opened.
        /// </summary>
        private bool _imagesLoaded = false;
        /// <summary>
        /// Logical open state of the side panels. It flips when the open or close animation starts,
        /// so the Completed handlers and a second toggle during the animation already see the new
        /// state.
        /// </summary>
        private bool LeftOpen = true;
        private bool RightOpen = true;
        /// <summary>
        /// Set by ClosePanel and cleared by OpenPanel. The loader thread and every posted decode
        /// delegate test it, so no thumbnails are decoded after the panel closes.
        /// </summary>
        private bool Aborted = false;
        /// <summary>
        /// Header and footer text for every page. They are stored even when empty, but only
        /// non-empty values are pushed to pages, here, in AddOnePage and in LoadPDFReportFile.
        /// </summary>
        private string _headerTxt = "";
        private string _footerTxt = "";
        /// <summary>
        /// The single loader thread running ProcessFile. It is created unstarted in
        /// UserControl_Loaded and, once started, parks on _LoadResume between batches.
        /// </summary>
        private Thread openFileThread = null;
        /// <summary>
        /// Progress counters for a fresh load: how many files the first batch queued and how many
        /// have been decoded. Example: with 42 queued and 21 decoded, the overlay reads 21 * 100 /
        /// 42 = 50%.
        /// </summary>
        private int _LoadFileCount = 0;
        private int _CurrLoadFile = 0;
        private DragType _DragType = DragType.None;
        private WordReportGenerater WordReport = new WordReportGenerater();
        /// <summary>
        /// Output file and template path for the Word export. They are copied from the dialogs on
        /// the UI thread before the export thread starts, so that thread reads neither the dialog
        /// nor the text box.
        /// </summary>
        private string _wordReportFile = null;
        private string _wordReportTemplate = null;
        /// <summary>
        /// When true, a finished report is opened through the shell after export.
        /// </summary>
        private bool _ReportAutoOpen = false;
        /// <summary>
        /// Index of the selected page in both PagesContainer and ReportContainer, which hold one
        /// thumbnail border and one ReportControl per page at the same position. A value of -1
        /// means no page is selected.
        /// </summary>
        private int _CurrReportPage = -1;
        /// <summary>
        /// The active insert tool, as set in Control_MouseLeftButtonDown and cleared by
        /// ClearStatus: 0 none, 1 text, 2 remark list, 3 arrow, 4 table, 5 image.
        /// </summary>
        private int _currOperation = 0;
        /// <summary>
        /// Unit and marker settings set through the Change methods and read only when a picture is
        /// loaded. RefreshAnalysers reads the show types as follows: 0 draws both the maximum and
        /// minimum marks, 1 only the maximum, 2 only the minimum. An analyser value of 3, or an
        /// image value outside 0 to 2, draws none.
        /// </summary>
        private int _currTempUnit = 0;
        private int _currDistanceUnit = 0;
        private int _currAnalysersRemarkShowType = 0;
        private int _currImageRemarkShowType = 0;

        /// <summary>
        /// Whether the template strip is shown. TemplateSelect_MouseLeftButtonDown toggles it, and
        /// the click hook on the main window exists only while it is true.
        /// </summary>
        private bool _TemplateSelectOpen = false;
        /// <summary>
        /// Template file used for pages that AddOnePage creates later; null selects the built-in
        /// template. Pages that already exist keep the template they were built with.
        /// </summary>
        private string _TemplatePath = null;

        /// <summary>
        /// Zoom applied to every page. The mouse wheel changes it in steps of 0.1 within about 0.5
        /// to 3, while the fit buttons set it from the viewer size without limits.
        /// </summary>
        private double Scale = 1;
        /// <summary>
        /// Factor from picture pixels to PictureAnalysisPanel coordinates. RefreshAnalysers
        /// multiplies analyser points by it and MeasureAnalyserT divides by it, so both must use
        /// the same value. This class never reassigns it.
        /// </summary>
        private double ratio = 1.0;
        /// <summary>
        /// Analyser settings copied from the open picture by RefreshAnalysers. MeasureAnalyserT
        /// fills in the measured MaxT, MinT, AvgT and positions, and the analyser rows of both
        /// report types are built from this list.
        /// </summary>
        private List<AnalyserStruct> analyserList = new List<AnalyserStruct>();

        /// <summary>
        /// Browser item under the first click of a possible double-click, or -1 when there is none.
        /// </summary>
        private int _CurrDragOnImageIndex = -1;

        /// <summary>
        /// Entries collected for the Word report. Each entry has one WordReportImageControl in
        /// WordReportImagesContainer; they are added together in LoadWordReportFileForImage and
        /// removed together in item_OnItemDeleted and WordReportImagesReset. The export follows the
        /// list order.
        /// </summary>
        private List<WordReportDataTempalte> _wordReportImagesList = new List<WordReportDataTempalte>();
        /// <summary>
        /// The single selected Word item, or null.
        /// </summary>
        private WordReportImageControl _selectedWordReportImageControl = null;
        public OutputReportType _OutputReportType = OutputReportType.PDF;
        
        /// <summary>
        /// Hooks the four panel storyboards to their Completed handlers, which set the final widths
        /// and margins. It also configures the browser list, whose OnDataLoaded event drives the
        /// thumbnail loader.
        /// </summary>
        public ReportLayout()
        {
            InitializeComponent();

            ((Storyboard)Resources["LeftClose"]).Completed += new EventHandler(LeftClose_Completed);
            ((Storyboard)Resources["LeftOpen"]).Completed += new EventHandler(LeftOpen_Completed);
            ((Storyboard)Resources["RightClose"]).Completed += new EventHandler(RightClose_Completed);
            ((Storyboard)Resources["RightOpen"]).Completed += new EventHandler(RightOpen_Completed);
            scrollList.SelectedColor = (Color)(System.Windows.Application.Current.Resources["listView_selectedColor"]);
            scrollList.MinLoadedCount = MinLoadedCount;
            scrollList.MaxLoadedCount = MaxLoadedCount;
            scrollList.OnDataLoaded += new PelmeVik.ScrollListControlLib.ScrollListControl.DataLoadedEventHandler(scrollList_OnDataLoaded);
        }

        /// <summary>
        /// Runs once the control is loaded. It wires the first page thumbnail, the template strip
        /// and the list events, creates the loader thread, loads the first page, and applies the
        /// logo, header and footer that were chosen before loading.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ((Border)PagesContainer.Children[0]).MouseEnter += new MouseEventHandler(ReportLayout_MouseEnter);
            ((Border)PagesContainer.Children[0]).MouseLeave += new MouseEventHandler(ReportLayout_MouseLeave);
            ((Border)PagesContainer.Children[0]).MouseLeftButtonDown += new MouseButtonEventHandler(ReportLayout_MouseLeftButtonDown);
            // Selects that page, so the tools and a picture sent here have a current page.
            ReportLayout_MouseLeftButtonDown(PagesContainer.Children[0], null);

            TemplateSelection.OnTemplateAdd += new EventHandler(TemplateSelection_OnTemplateAdd);
            TemplateSelection.OnTemplateSelected += new EventHandler(TemplateSelection_OnTemplateSelected);
            TemplateSelection.OnTemplateDel += new EventHandler(TemplateSelection_OnTemplateDel);

            // A background thread, so a loader parked on _LoadResume does not keep the process
            // alive at exit.
            openFileThread = new Thread(new ThreadStart(ProcessFile));
            LanguageHelper.SetLanguageInThread(openFileThread);
            openFileThread.IsBackground = true;

            // Loads the page defined in the markup, then numbers every page in ReportContainer.
            reportControl1.LoadReport();
            RefreshPageIndex();

            // Sizes the scroll content to the first page at zoom 1; the wheel and fit handlers
            // resize it later.
            ReportViewer.Width = reportControl1.Width;
            ReportViewer.Height = reportControl1.Height;

            reportControl1.OnAddControlCompletedEvent += new EventHandler(reportControl_OnAddControlCompletedEvent);
            reportControl1.OnSelectedItemChanged += new EventHandler(reportControl1_OnSelectedItemChanged);
            scrollList.OnItemMouseDown += new EventHandler(scrollList_OnItemMouseDown);

            _doubleClickTimer.Interval = 400;
            _doubleClickTimer.Elapsed += new System.Timers.ElapsedEventHandler(_doubleClickTimer_Elapsed);

            // Runs the default-logo branch of the toolbar handler. It applies LogoPanel.Tag, or
            // the skin's default logo when that is null, to the preview and to every page, and
            // clears browser.Tag.
            MsgNo_MouseLeftButtonDown(defaultLogo, null);
            // The header and footer set before this page was loaded are applied the same way.
            ChangeReportTxt(_headerTxt, _footerTxt);
            ReportContainer.DataContext = null;
           
        }

        /// <summary>
        /// Fills the template strip. Slot 0 gets the built-in template, and each saved file named
        /// Template&lt;N&gt;.xml in the Templates folder under the program directory gets slot N. A
        /// non-zero defaultTemplate is then selected and the pages are rebuilt, and finally the
        /// strip height is fitted.
        /// </summary>
        public void InitialTemplates(int defaultTemplate)
        {
             TemplateSelection.SetTemplateImage(0,((ReportControl)ReportContainer.Children[0]).GetTemplateImage(""),null);
             TemplateSelection.SetSelectIndex(0);

             if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Templates"))
             {
                 string[] fileNameList = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Templates");
                 foreach (string fileName in fileNameList)
                 {
                     FileInfo info = new FileInfo(fileName);
                     // Only names that start with Template and end in exactly .xml are read; the
                     // extension comparison is case-sensitive.
                     if (info.Name.IndexOf("Template") == 0 &&info.Extension == ".xml")
                     {
                         int index = 0;
                         // Cuts off the 8 characters of Template and the 4 of .xml. For
                         // Template3.xml (13 characters), Substring(8, 1) gives 3, which becomes
                         // slot 3. Names whose middle part is not an integer are skipped.
                         string temp = info.Name.Substring(8, info.Name.Length - 12);
                         if (int.TryParse(temp, out index))
                         {
                             // A file that cannot be turned into a preview is skipped without a
                             // message.
                             try
                             {
                                 TemplateSelection.SetTemplateImage(index, ((ReportControl)ReportContainer.Children[0]).GetTemplateImage(info.FullName),info.FullName);
                             }
                             catch { }
                         }
                     }
                 }
             }
             // Slot 0 is the built-in template and is already selected above. For any other slot,
             // Reset discards the pages and creates a fresh first page through AddOnePage, which
             // reads _TemplatePath.
             if (defaultTemplate != 0)
             {
                 TemplateSelection.SetSelectIndex(defaultTemplate);
                 Reset();
             }
             UpdateTemplatePanelHeight();
        }

        /// <summary>
        /// Keeps the template panel 20 units narrower than the browser panel and refits its height.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TemplatePanel.Width = BrowserPanel.ActualWidth - 20;
            UpdateTemplatePanelHeight();
        }

        /// <summary>
        /// Fits the strip's height to its slots. Also called after slots are added.
        /// </summary>
        private void UpdateTemplatePanelHeight()
        {
            // updateLayout returns the height the strip needs. A result of zero or less, or one
            // that gives the current height, leaves the panel alone. Example: 150 gives a panel
            // height of 160 and a bottom margin of -160.
            int templateSelectHeight = TemplateSelection.updateLayout();
            if (templateSelectHeight > 0 && TemplatePanel.Height != templateSelectHeight+Min_Interval)
            {
                TemplatePanel.Height = templateSelectHeight + Min_Interval;
                TemplatePanel.Margin = new Thickness(TemplatePanel.Margin.Left, TemplatePanel.Margin.Top, TemplatePanel.Margin.Right, -TemplatePanel.Height);
            }
        }

        /// <summary>
        /// Template slot to select on the first OpenPanel. It follows the strip's selection
        /// whenever a template is selected or deleted.
        /// </summary>
        public int defaultTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Called each time the panel is shown. Builds the template list on the first call only,
        /// puts the current FileName into the report, and reloads the browser list if the left
        /// panel is open.
        /// </summary>
        public void OpenPanel()
        {
            if (!_Loaded)
            {
                _Loaded = true;
                // The saved template's Reset clears FileName, so the picture sent here is kept.
                string fileName = FileName;
                InitialTemplates(defaultTemplate);
                FileName = fileName;
            }
            // Puts the current FileName into the report: into the selected page in PDF mode, or as
            // a new entry in Word mode. An empty FileName does nothing in either mode.
            if (_OutputReportType == OutputReportType.PDF)
                LoadPDFReportFile();
            else if (_OutputReportType == OutputReportType.Word)
                LoadWordReportFileForImage();
            
            // Cleared before DataSort below queues any files, so the loader treats them as live
            // work.
            Aborted = false;
            _AutoReset.Reset();
            if (LeftOpen)
            {
                // With no directory listing there is nothing to sort, but the list still counts as
                // loaded.
                if (App._CurrDIRImages != null)
                {
                    DataSort((SortType)SortShow.SelectedIndex);
                }
                _imagesLoaded = true;
            }
            else
            {
                // The list is filled later, by LeftOpen_Completed, when the panel is opened.
                _imagesLoaded = false;
            }
        }

        /// <summary>
        /// Opens or closes the left panel with an animation. The key frame value is the final
        /// BrowserPanel margin: 180 on the left when open and 60 when closed, with
        /// RightPanel.MaxWidth or 60 on the right depending on the right panel. The Completed
        /// handler then sets the same margin. Setting the current value does nothing.
        /// </summary>
        public bool LeftPanelOpen
        {
            get { return LeftOpen; }
            set
            {
                if (LeftOpen != value)
                {
                    if (LeftOpen)
                    {
                        if (RightOpen)
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, RightPanel.MaxWidth, 0);
                        }
                        else
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, 60, 0);
                        }
                        ((Storyboard)Resources["LeftClose"]).Begin();
                    }
                    else
                    {
                        if (RightOpen)
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, RightPanel.MaxWidth, 0);
                        }
                        else
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, 60, 0);
                        }
                        ((Storyboard)Resources["LeftOpen"]).Begin();
                    }
                    // Flipped as the animation starts, so the Completed handler and RightPanelOpen
                    // already see the new state.
                    LeftOpen = !LeftOpen;
                }
            }
        }

        /// <summary>
        /// Mirror of LeftPanelOpen for the right panel. The right margin becomes
        /// RightPanel.MaxWidth when opening and 60 when closing, and the left margin is 180 or 60
        /// depending on the left panel.
        /// </summary>
        public bool RightPanelOpen
        {
            get { return RightOpen; }
            set
            {
                if (RightOpen != value)
                {
                    if (RightOpen)
                    {
                        if (LeftOpen)
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, 60, 0);
                        }
                        else
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, 60, 0);
                        }
                        ((Storyboard)Resources["RightClose"]).Begin();
                    }
                    else
                    {
                        if (LeftOpen)
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, RightPanel.MaxWidth, 0);
                        }
                        else
                        {
                            ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, RightPanel.MaxWidth, 0);
                        }
                        ((Storyboard)Resources["RightOpen"]).Begin();
                    }
                    RightOpen = !RightOpen;
                }
            }
        }

        /// <summary>
        /// Stops thumbnail loading and releases the browser images when the panel is hidden, then
        /// empties the Word list and closes the template strip. When files were still pending, it
        /// blocks the UI thread until the loader acknowledges the abort.
        /// </summary>
        public void ClosePanel()
        {
            // Read by the worker and by the queued load delegates, so no further pictures are
            // decoded. Set under the queue's lock, where the worker takes each file, so the worker
            // ends in the abort path exactly when files were still queued here.
            bool idle;
            lock (_openFileList)
            {
                Aborted = true;
                idle = _openFileList.Count == 0;
            }
            // With nothing queued, the loader is either parked or was never started, so the images
            // can be released at once.
            if (idle)
            {
                DisposeResource();
            }
            else
            {
                // Released by the loader's abort path. Decode delegates already posted to the
                // dispatcher run after this method returns and find Aborted set, so they never
                // reach the decoder.
                _AutoReset.WaitOne();
                DisposeResource();

                // The loader's abort path skips Finish, so the loading overlay and its animation
                // are hidden here instead.
                scrollList.IsHitTestVisible = true;
                ProcessPanel.Visibility = System.Windows.Visibility.Collapsed;
                ((Storyboard)Resources["loading"]).Stop();
            }

            WordReportImagesReset();

            // Passing null arguments is fine here, because an open strip takes the closing branch,
            // which does not read them.
            if (_TemplateSelectOpen)
            {
                TemplateSelect_MouseLeftButtonDown(TemplateSelect, null);
            }
        }

        /// <summary>
        /// Releases the images of the loaded list items, empties the list, then releases the images
        /// of every file in App._CurrDIRImages. When the list is already empty neither set of
        /// images is touched, but the pending queue is cleared either way.
        /// </summary>
        private void DisposeResource()
        {
            if (scrollList.itemsCount > 0)
            {
                for (int i = 0; i < scrollList.itemsCount; i++)
                {
                    ((ImageFileDataTemplate)scrollList.GetItem(i)).ImagesDispose();
                }
                scrollList.Reset();
                for (int i = 0; i < App._CurrDIRImages.Count; i++)
                {
                    App._CurrDIRImages[i].ImagesDispose();
                }
            }
            _openFileList.Clear();
        }

        /// <summary>
        /// Sorts only when a previous selection was replaced, not on the first selection.
        /// </summary>
        private void SortShow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                DataSort((SortType)SortShow.SelectedIndex);
            }
        }

        /// <summary>
        /// The order must match the items of the SortShow combo box, because DataSort receives
        /// SelectedIndex cast to this enum.
        /// </summary>
        enum SortType
        {
            Name,
            FileSize,
            ModifyTime,
            SlapTime,
            Device,
            ImportantLevel
        }

        /// <summary>
        /// Rebuilds the browser list in the chosen order and queues thumbnails for its first
        /// window. Name, FileSize and Device sort ascending, while ModifyTime, SlapTime and
        /// ImportantLevel sort descending. An empty directory leaves the current list untouched.
        /// </summary>
        private void DataSort(SortType sortType)
        {
            if (App._CurrDIRImages.Count > 0)
            {
                // The images of the items about to be dropped are released before the list is
                // reset.
                for (int i = 0; i < scrollList.itemsCount; i++)
                {
                    ((ImageFileDataTemplate)scrollList.GetItem(i)).ImagesDispose();
                }
                scrollList.Reset();

                List<ImageFileDataTemplate> _sortList = null;

                if (sortType == SortType.Name)
                {
                    var op = from data in App._CurrDIRImages
                             orderby data.FileName
                             select data;
                    _sortList = op.ToList();
                }
                else if (sortType == SortType.FileSize)
                {
                    // Sorted on Browser.FileSizeValue of FileSize rather than on the FileSize
                    // value itself.
                    var op = from data in App._CurrDIRImages
                             orderby Browser.FileSizeValue(data.FileSize)
                             select data;
                    _sortList = op.ToList();
                }
                else if (sortType == SortType.ModifyTime)
                {
                    var op = from data in App._CurrDIRImages
                             orderby data.ModifyTime descending
                             select data;
                    _sortList = op.ToList();
                }
                else if (sortType == SortType.SlapTime)
                {
                    var op = from data in App._CurrDIRImages
                             orderby data.CreateTime descending
                             select data;
                    _sortList = op.ToList();
                }
                else if (sortType == SortType.Device)
                {
                    var op = from data in App._CurrDIRImages
                             orderby data.Device
                             select data;
                    _sortList = op.ToList();
                }
                else if (sortType == SortType.ImportantLevel)
                {
                    var op = from data in App._CurrDIRImages
                             orderby data.ImportantLevel descending
                             select data;
                    _sortList = op.ToList();
                }
                // LoadItems takes a list of object, so the sorted items are copied into one.
                List<object> dataList = new List<object>();
                for (int i = 0; i < _sortList.Count; i++)
                {
                    dataList.Add(_sortList[i]);
                }
                scrollList.LoadItems(dataList);
                // Queues the first window with oriIndex -1, which marks a fresh load and shows the
                // blocking progress overlay. Example: with LoadCount 42, 30 files queue all 30 and
                // 100 files queue 42.
                if (scrollList.itemsCount < scrollList.LoadCount)
                {
                    scrollList_OnDataLoaded(scrollList, -1, 0, scrollList.itemsCount);
                }
                else
                {
                    scrollList_OnDataLoaded(scrollList, -1, 0, scrollList.LoadCount);
                }
                scrollList.Refresh();
            }
        }

        /// <summary>
        /// Worker loop for the file browser. It only dequeues and schedules work. Each picture is
        /// decoded on the UI thread at ApplicationIdle priority, because the brushes and the
        /// progress text belong to the dispatcher and App._PictureAnalysis is one shared decoder.
        /// The thread waits on _LoadResume when the queue is empty, and scrollList_OnDataLoaded
        /// signals it.
        /// </summary>
        private void ProcessFile()
        {
            // Both delegates are built once per thread and reused. LoadImages takes the file as an
            // argument, so it captures no per-file state.
            Action<ImageFileDataTemplate> LoadImages = null;
            Action Finish = null;
            while (_openFileList.Count > 0)
            {
                ImageFileDataTemplate fileData;
                // Whether ClosePanel had already run when this file was taken. Then ClosePanel saw
                // it queued and waits, so the loop must end in the abort path.
                bool abortedAtTake;
                lock (_openFileList)
                {
                    fileData = _openFileList.Dequeue();
                    abortedAtTake = Aborted;
                }
                // Read again outside the lock; if ClosePanel has set it since the take, this file
                // is dropped rather than posted.
                if (!Aborted)
                {
                    if (LoadImages == null)
                    {
                        LoadImages = delegate(ImageFileDataTemplate data)
                        {
                            // Tested again on the UI thread, because the delegate may run after
                            // ClosePanel has aborted loading.
                            if (!Aborted)
                            {
                                // A result above zero means the picture opened. A file that fails
                                // to open is not counted, so the percentage may stay below 100.
                                if (App._PictureAnalysis.OpenPictureForImage(data.FileFullName) > 0)
                                {
                                    _CurrLoadFile++;
                                    // Builds the infrared thumbnail at the picture's full size. It
                                    // uses one byte per pixel, so the stride equals the width, and
                                    // the palette is chosen from the picture's palette index.
                                    WriteableBitmap bm =
                                                    new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth,
                                                        App._PictureAnalysis.imageParam.imageHeight,
                                                        96, 96, PixelFormats.Indexed8,
                                                        PaletteManager.GetPalette(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK),
                                                        App._PictureAnalysis.Y8Data,
                                                        App._PictureAnalysis.imageParam.imageWidth));
                                    data.irImage = new ImageBrush(bm);
                                    data.irImage.Stretch = Stretch.Fill;

                                    // A visible-light image is present. It is reduced to a 160 x
                                    // 120 thumbnail whatever its size or aspect ratio.
                                    if (App._PictureAnalysis.imageParam.vlBuffer > 0)
                                    {
                                        int width = 160;
                                        int height = 120;
                                        // Raw BGR data, three bytes per pixel with rows packed at
                                        // vlWidth * 3, is sampled by nearest neighbour.
                                        if (App._PictureAnalysis.imageParam.vlFormat == PictureAnalysisFactory.vlRGBDataFormat)
                                        {
                                            byte[] thumbData = new byte[width * height * 3];
                                            // Example: for a 640 x 480 source both steps are 4, so
                                            // thumbnail pixel (10, 5) reads source pixel 5 * 4 *
                                            // 640 + 10 * 4 = 12840, at byte offset 38520.
                                            float stepX = (float)App._PictureAnalysis.imageParam.vlWidth / width;
                                            float stepY = (float)App._PictureAnalysis.imageParam.vlHeight / height;
                                            byte[] sourceData = App._PictureAnalysis.vlData;
                                            int index, index0;
                                            for (int y = 0; y < height; y++)
                                            {
                                                for (int x = 0; x < width; x++)
                                                {
                                                    index = (y * width + x) * 3;
                                                    index0 = ((int)(stepY * y * App._PictureAnalysis.imageParam.vlWidth) + (int)(x * stepX)) * 3;
                                                    thumbData[index] = sourceData[index0];
                                                    thumbData[index + 1] = sourceData[index0 + 1];
                                                    thumbData[index + 2] = sourceData[index0 + 2];
                                                }
                                            }
                                            WriteableBitmap wbm = new WriteableBitmap(BitmapSource.Create(width,
                                                        height,
                                                        96, 96, PixelFormats.Bgr24,
                                                        null,
                                                        thumbData,
                                                        width * 3));
                                            data.vlImage = new ImageBrush(wbm);
                                            data.vlImage.Stretch = Stretch.Fill;
                                            thumbData = null;
                                        }
                                        else
                                        {
                                            // Other formats are decoded by System.Drawing from the
                                            // byte buffer and scaled to the thumbnail size with
                                            // GetThumbnailImage.
                                            using (MemoryStream ms = new MemoryStream(App._PictureAnalysis.vlData))
                                            {
                                                System.Drawing.Bitmap img = new System.Drawing.Bitmap(ms);
                                                System.Drawing.Bitmap thumbnail = (System.Drawing.Bitmap)img.GetThumbnailImage(width, height, null, System.IntPtr.Zero);

                                                IntPtr ptr = thumbnail.GetHbitmap(); //obtain the Hbitmap
                                                data.vlImage = new ImageBrush(System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                                                                                                            ptr,
                                                                                                                            IntPtr.Zero,
                                                                                                                            Int32Rect.Empty,
                                                                                                                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));
                                                data.vlImage.Stretch = Stretch.Fill;
                                                // Releases the GDI bitmap once the WPF bitmap has
                                                // been created from it.
                                                DeleteObject(ptr);
                                            }
                                        }
                                    }
                                    // Integer percentage against the size of the first batch; for
                                    // example, 7 of 42 shows 16%.
                                    progressTxt.Text = (_CurrLoadFile * 100 / _LoadFileCount).ToString() + "%";

                                    // Closes the shared decoder so the next posted delegate can
                                    // open its own file.
                                    App._PictureAnalysis.ClosePicture();
                                }
                            }
                        };
                    }
                    // Posted asynchronously, so the worker goes on dequeuing while decodes wait on
                    // the dispatcher; each one tests Aborted again when it runs.
                    this.Dispatcher.BeginInvoke(LoadImages, System.Windows.Threading.DispatcherPriority.ApplicationIdle, fileData);
                }
                // Reached when the queue has drained or an abort has been seen; otherwise the loop
                // takes the next file at once.
                if (_openFileList.Count == 0 || Aborted)
                {
                    // Taken only when the batch has drained and there was no abort at the time of
                    // the take. If ClosePanel ran meanwhile, it found the queue empty and did not
                    // block, so the synchronous Invoke below can complete.
                    if (_openFileList.Count == 0 && !abortedAtTake)
                    {
                        if (Finish == null)
                        {
                            Finish = () =>
                            {
                                // Re-enables the list and hides the overlay and animation that
                                // scrollList_OnDataLoaded showed.
                                scrollList.IsHitTestVisible = true;
                                ProcessPanel.Visibility = System.Windows.Visibility.Collapsed;

                                ((Storyboard)Resources["loading"]).Stop();
                            };
                        }
                        // Synchronous, so the overlay is hidden before the thread decides whether
                        // to wait.
                        this.Dispatcher.Invoke(Finish, System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                        // Checked again because the UI thread may have queued more files while
                        // Finish ran. In that case the loop keeps going instead of waiting. A signal
                        // left from files the loop already took is passed over.
                        while (_openFileList.Count == 0)
                        {
                            _LoadResume.WaitOne();
                        }
                    }
                    else
                    {
                        // Releases ClosePanel, which blocks the UI thread in WaitOne. This path
                        // makes no dispatcher call, since a dispatcher call could not complete
                        // while that thread is blocked. No load can signal before that, so an old
                        // signal is dropped first.
                        _LoadResume.Reset();
                        _AutoReset.Set();
                        // Parked until scrollList_OnDataLoaded queues files again. OpenPanel
                        // clears Aborted before DataSort queues them, so the loop goes back to
                        // scheduling decodes.
                        _LoadResume.WaitOne();
                    }
                }
            }
        }

        /// <summary>
        /// Called by the browser list when its window of loaded items moves, and by DataSort with
        /// oriIndex -1 for a fresh load. It releases the images of items leaving the window, queues
        /// count items from startIndex for decoding, shows the loading overlay, and starts or wakes
        /// the loader thread. A count of zero does nothing.
        /// </summary>
        private void scrollList_OnDataLoaded(object sender, int oriIndex, int startIndex, int count)
        {
            if (count > 0)
            {
                if (oriIndex >= 0)
                {
                    // Moving forward drops the first count items of the old window, and moving
                    // back drops its last count items. Example of the backward case: oriIndex 10,
                    // LoadCount 42 and count 3 release items 51, 50 and 49.
                    if (startIndex > oriIndex)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            ImageFileDataTemplate data = scrollList.GetItem(oriIndex + i) as ImageFileDataTemplate;
                            data.ImagesDispose();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            ImageFileDataTemplate data = scrollList.GetItem(oriIndex + scrollList.LoadCount - 1 - i) as ImageFileDataTemplate;
                            data.ImagesDispose();
                        }
                    }
                }
                for (int i = 0; i < count; i++)
                {
                    ImageFileDataTemplate data = scrollList.GetItem(startIndex + i) as ImageFileDataTemplate;

                    // Keeps the pending queue to about one window. The oldest entries are dropped
                    // so the worker spends its time on items near the view. Locked, because the
                    // worker dequeues from the same queue.
                    lock (_openFileList)
                    {
                        if (_openFileList.Count > scrollList.LoadCount)
                        {
                            _openFileList.Dequeue();
                        }
                        _openFileList.Enqueue(data);
                    }
                }

                // A fresh load resets the progress counters and shows a semi-transparent overlay
                // with a percentage that blocks the list. A scroll load shows only the animation,
                // on a transparent inset overlay, and leaves the list's hit testing as it is.
                if (oriIndex < 0)
                {
                    _LoadFileCount = count;
                    _CurrLoadFile = 0;

                    scrollList.IsHitTestVisible = false;
                    ProcessPanel.Margin = new Thickness(0, 0, 0, 0);
                    ProcessPanel.Visibility = System.Windows.Visibility.Visible;
                    ProcessPanel.Background = new SolidColorBrush(Color.FromArgb(76, 69, 69, 69));


                    progress.Visibility = System.Windows.Visibility.Visible;
                    progressTxt.Visibility = System.Windows.Visibility.Visible;
                    ((Storyboard)Resources["loading"]).Begin();
                    progressTxt.Text = "0%";
                }
                else
                {
                    ProcessPanel.Margin = new Thickness(0, 30, 27, 20);
                    ProcessPanel.Visibility = System.Windows.Visibility.Visible;
                    ProcessPanel.Background = new SolidColorBrush(Color.FromArgb(0, 69, 69, 69));

                    progress.Visibility = System.Windows.Visibility.Collapsed;
                    progressTxt.Visibility = System.Windows.Visibility.Collapsed;
                    ((Storyboard)Resources["loading"]).Begin();
                }
                // The thread is created unstarted in UserControl_Loaded and started on the first
                // load. After that it is only woken from the wait it puts itself in.
                if ((openFileThread.ThreadState & ThreadState.Unstarted) == ThreadState.Unstarted)
                {
                    openFileThread.Start();
                }
                else
                {
                    _LoadResume.Set();
                }
            }
        }

        private void Close_MouseEnter(object sender, MouseEventArgs e)
        {
            Path path = sender as Path;
            path.Fill = new SolidColorBrush((Color)(Application.Current.Resources["splitter_CloseHoverColor"]));
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void Close_MouseLeave(object sender, MouseEventArgs e)
        {
            Path path = sender as Path;
            path.Fill = new SolidColorBrush((Color)(Application.Current.Resources["splitter_CloseNormalColor"]));
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Only records which splitter was pressed and shows the pressed colour; the toggle itself
        /// happens on release.
        /// </summary>
        private void Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Path path = sender as Path;
            path.Fill = new SolidColorBrush((Color)(Application.Current.Resources["splitter_CloseDownColor"]));
            if (path.Name == "LeftClose")
            {
                _DragType = DragType.LeftMove;
            }
            else if (path.Name == "RightClose")
            {
                _DragType = DragType.RightMove;
            }
        }

        /// <summary>
        /// Toggles the panel whose button was released, with the same margins as the LeftPanelOpen
        /// and RightPanelOpen setters. It does not check which button was pressed, and it clears
        /// the drag state at the end.
        /// </summary>
        private void Close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Path path = sender as Path;
            path.Fill = new SolidColorBrush((Color)(Application.Current.Resources["splitter_CloseHoverColor"]));
            if (path.Name == "LeftClose")
            {
                if (LeftOpen)
                {
                    if (RightOpen)
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, RightPanel.MaxWidth, 0);
                    }
                    else
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, 60, 0);
                    }
                    ((Storyboard)Resources["LeftClose"]).Begin();
                }
                else
                {
                    if (RightOpen)
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, RightPanel.MaxWidth, 0);
                    }
                    else
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["LeftOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, 60, 0);
                    }
                    ((Storyboard)Resources["LeftOpen"]).Begin();
                }
                LeftOpen = !LeftOpen;
            }
            else if (path.Name == "RightClose")
            {
                if (RightOpen)
                {
                    if (LeftOpen)
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, 60, 0);
                    }
                    else
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightClose"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, 60, 0);
                    }
                    ((Storyboard)Resources["RightClose"]).Begin();
                }
                else
                {
                    if (LeftOpen)
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(180, 0, RightPanel.MaxWidth, 0);
                    }
                    else
                    {
                        ((EasingThicknessKeyFrame)((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["RightOpen"]).Children[1]).KeyFrames[0]).Value = new Thickness(60, 0, RightPanel.MaxWidth, 0);
                    }
                    ((Storyboard)Resources["RightOpen"]).Begin();
                }
                RightOpen = !RightOpen;
            }
            _DragType = DragType.None;
        }

        private void Layout_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Restores the pressed button's normal colour when the mouse leaves before release, and
        /// forgets the press.
        /// </summary>
        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_DragType != DragType.None)
            {
                if (_DragType == DragType.LeftMove)
                {
                    LeftClose.Fill = new SolidColorBrush((Color)(Application.Current.Resources["splitter_CloseNormalColor"]));
                }
                else if (_DragType == DragType.RightMove)
                {
                    RightClose.Fill = new SolidColorBrush((Color)(Application.Current.Resources["splitter_CloseNormalColor"]));
                }
                _DragType = DragType.None;
            }
        }

        /// <summary>
        /// Stopping the storyboard releases its animated values, so the width and margin set next
        /// take effect. The panel is left at its minimum width, the arrow is mirrored, and the
        /// margin matches the key frame chosen when the animation began.
        /// </summary>
        private void LeftClose_Completed(object sender, EventArgs e)
        {
            ((Storyboard)Resources["LeftClose"]).Stop();
            LeftPanel.Width = LeftPanel.MinWidth;
            ((ScaleTransform)((TransformGroup)LeftClose.RenderTransform).Children[0]).ScaleX = -1;
            if (RightOpen)
            {
                BrowserPanel.Margin = new Thickness(60, 0, RightPanel.MaxWidth, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(60, 0, 60, 0);
            }
        }
        /// <summary>
        /// Same as LeftClose_Completed, but for opening. It also fills the browser list if
        /// OpenPanel deferred that while the panel was closed.
        /// </summary>
        private void LeftOpen_Completed(object sender, EventArgs e)
        {
            ((Storyboard)Resources["LeftOpen"]).Stop();
            LeftPanel.Width = LeftPanel.MaxWidth;
            ((ScaleTransform)((TransformGroup)LeftClose.RenderTransform).Children[0]).ScaleX = 1;
            if (RightOpen)
            {
                BrowserPanel.Margin = new Thickness(180, 0, RightPanel.MaxWidth, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(180, 0, 60, 0);
            }
            if (!_imagesLoaded)
            {
                _imagesLoaded = true;
                if (App._CurrDIRImages != null)
                {
                    DataSort((SortType)SortShow.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Right-panel counterpart: it stops the storyboard, sets the final width, mirrors the
        /// arrow, and sets the BrowserPanel margin from the left panel's state.
        /// </summary>
        private void RightClose_Completed(object sender, EventArgs e)
        {
            ((Storyboard)Resources["RightClose"]).Stop();
            RightPanel.Width = RightPanel.MinWidth;
            ((ScaleTransform)((TransformGroup)RightClose.RenderTransform).Children[0]).ScaleX = -1;
            if (LeftOpen)
            {
                BrowserPanel.Margin = new Thickness(180, 0, 60, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(60, 0, 60, 0);
            }
        }
        private void RightOpen_Completed(object sender, EventArgs e)
        {
            ((Storyboard)Resources["RightOpen"]).Stop();
            RightPanel.Width = RightPanel.MaxWidth;
            ((ScaleTransform)((TransformGroup)RightClose.RenderTransform).Children[0]).ScaleX = 1;
            if (LeftOpen)
            {
                BrowserPanel.Margin = new Thickness(180, 0, RightPanel.MaxWidth, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(60, 0, RightPanel.MaxWidth, 0);
            }
        }

        /// <summary>
        /// Stores the header and footer and applies each non-empty one to every page. Passing an
        /// empty string leaves the old text on existing pages, and pages added later get no text
        /// for that part.
        /// </summary>
        public void ChangeReportTxt(string headerTxt, string footerTxt)
        {
            _headerTxt = headerTxt;
            _footerTxt = footerTxt;
            if (!string.IsNullOrEmpty(_headerTxt))
            {
                for (int i = 0; i < ReportContainer.Children.Count; i++)
                {
                    ((ReportControl)ReportContainer.Children[i]).SetHeadDesctiption(_headerTxt);
                }
            }

            if (!string.IsNullOrEmpty(_footerTxt))
            {
                for (int i = 0; i < ReportContainer.Children.Count; i++)
                {
                    ((ReportControl)ReportContainer.Children[i]).SetFootDescription(_footerTxt);
                }
            }
        }

        /// <summary>
        /// Records the logo file in LogoPanel.Tag, where null means the skin default. It then
        /// applies the logo to the preview and to every page through the default-logo branch of
        /// MsgNo_MouseLeftButtonDown.
        /// </summary>
        public void ChangeLogo(string filename)
        {
            if (filename != null)
            {
                LogoPanel.Tag = filename;
            }
            else
            {
                LogoPanel.Tag = null;
            }
            MsgNo_MouseLeftButtonDown(defaultLogo, null);
        }

        private void MsgNo_MouseEnter(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            border.Background = ((SolidColorBrush)Application.Current.Resources["res_button_hoverC"]);
        }

        private void MsgNo_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            border.Background = ((SolidColorBrush)Application.Current.Resources["res_button_normalC"]);
        }

        /// <summary>
        /// Click handler shared by the toolbar borders, dispatched on the border's Name. For the
        /// logo, defaultLogo applies LogoPanel.Tag or the default logo, while browser picks a file
        /// for this session only. AddOnePage prefers browser.Tag, then LogoPanel.Tag, then the
        /// default.
        /// </summary>
        private void MsgNo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;

            if (border.Name == "defaultLogo")
            {
                if (LogoPanel.Tag == null)
                {
                    ((ImageBrush)LogoPanel.Background).ImageSource = SkinHelper.getDefaultLogo();
                    for (int i = 0; i < ReportContainer.Children.Count; i++)
                    {
                        ((ReportControl)ReportContainer.Children[i]).SetTitleImage(new ImageBrush(SkinHelper.getDefaultLogo()));
                    }
                }
                else
                {
                    ((ImageBrush)LogoPanel.Background).ImageSource = new BitmapImage(new Uri((LogoPanel.Tag as string), UriKind.Absolute));
                    for (int i = 0; i < ReportContainer.Children.Count; i++)
                    {
                        ((ReportControl)ReportContainer.Children[i]).SetTitleImage(new ImageBrush(new BitmapImage(new Uri((LogoPanel.Tag as string), UriKind.Absolute))));
                    }
                }
                // Clearing browser.Tag makes new pages follow LogoPanel.Tag again.
                browser.Tag = null;
            }
            else if (border.Name == "browser")
            {
                WinForms.OpenFileDialog FileOpenFile = new WinForms.OpenFileDialog();
                // Localized texts come from the third merged dictionary, so this code depends on
                // the order of Application.Current.Resources.MergedDictionaries.
                FileOpenFile.Filter = (string)Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ImageopenFile_Filter"];
                if (FileOpenFile.ShowDialog() == WinForms.DialogResult.OK)
                {
                    try
                    {
                        ((ImageBrush)LogoPanel.Background).ImageSource = new BitmapImage(new Uri(FileOpenFile.FileName, UriKind.Absolute));
                        for (int i = 0; i < ReportContainer.Children.Count; i++)
                        {
                            ((ReportControl)ReportContainer.Children[i]).SetTitleImage(new ImageBrush(new BitmapImage(new Uri(FileOpenFile.FileName, UriKind.Absolute))));
                        }
                        // Stored only after the image has loaded into the preview and every page.
                        // On an exception the message goes to the console and browser.Tag keeps
                        // its old value.
                        browser.Tag = FileOpenFile.FileName;
                    }
                    catch (Exception err)
                    {
                        System.Console.WriteLine("OpenFile:" + err.Message);
                    }
                }
            }
            else if (border.Name == "reportReset")
            {
                Reset();
            }
            else if (border.Name == "reportOutput")
            {
                // Exports every page to the chosen file, in the format given by the extension.
                if (ReportContainer.Children.Count > 0)
                {
                    WinForms.SaveFileDialog saveFileDialog1 = new WinForms.SaveFileDialog();
                    saveFileDialog1.Filter = (string)Application.Current.Resources.MergedDictionaries[2]["ReportLayout_saveFileDialog_Filter"];
                    if (saveFileDialog1.ShowDialog() == WinForms.DialogResult.OK)
                    {
                        // Collapsed pages are made visible and laid out first, so that every page
                        // has a size when it is exported.
                        for (int i = 0; i < ReportContainer.Children.Count; i++)
                        {
                            ReportContainer.Children[i].Visibility = Visibility.Visible;
                        }
                        ReportContainer.UpdateLayout();

                        bool pdfCreateOk = false;
                        string filename = saveFileDialog1.FileName;
                        // The format is the text after the last dot, compared case-sensitively.
                        // report.pdf exports PDF, while report.PDF, or a name without a dot,
                        // matches nothing and ends in the create-error message.
                        string[] temp = filename.Split('.');
                        try
                        {
                            if (temp[temp.Length - 1] == "pdf")
                            {
                                pdfCreateOk = ReportControl.ExportReport(filename, ReportContainer, ReportControl.ExportType.PDF);
                            }
                            else if (temp[temp.Length - 1] == "doc")
                            {
                                pdfCreateOk = ReportControl.ExportReport(filename, ReportContainer, ReportControl.ExportType.Word);
                            }
                            else if (temp[temp.Length - 1] == "xls")
                            {
                                pdfCreateOk = ReportControl.ExportReport(filename, ReportContainer, ReportControl.ExportType.Excel);
                            }

                        }
                        catch (Exception ex)
                        {
                            // The exception is shown and appended to Log.txt in the program
                            // directory. pdfCreateOk stays false, so the create-error message
                            // follows as well.
                            MessageBox.Show("3:" + ex.Message);

                            File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Log.txt", "OutputReport:" + ex.Message + Environment.NewLine);
                        }
                        finally
                        {
                            // Collapses every page except the selected one again, whatever the
                            // export result.
                            for (int i = 0; i < ReportContainer.Children.Count; i++)
                            {
                                if (i != _CurrReportPage)
                                {
                                    ReportContainer.Children[i].Visibility = Visibility.Collapsed;
                                }
                            }
                            if (pdfCreateOk)
                            {
                                if (_ReportAutoOpen)
                                {
                                    try
                                    {
                                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filename) { UseShellExecute = true });
                                    }
                                    catch (Exception)
                                    {
                                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ReportViewerError_Msg"].ToString());
                                    }
                                }
                            }
                            else
                            {
                                MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_CreateReportError_Msg"].ToString());
                            }
                        }
                    }
                }
            }
            else if (border.Name == "reportPrint")
            {
                if (ReportContainer.Children.Count > 0)
                {
                    try
                    {
                        // Print failures are appended to Log.txt and reported to the user; with no
                        // pages nothing is printed.
                        ReportControl.PrintReport(ReportContainer);
                    }
                    catch (Exception err)
                    {
                        File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Log.txt", "printReport:" + err.Message + Environment.NewLine);
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_PrintReportError_Msg"].ToString());
                    }
                }
            }
            else if (border.Name == "WordReportTemplateBrowser")
            {
                WinForms.OpenFileDialog FileOpenFile = new WinForms.OpenFileDialog();
                FileOpenFile.Filter = (string)Application.Current.Resources.MergedDictionaries[2]["ReportLayout_TemplateOpenFile_Filter"];
                if (FileOpenFile.ShowDialog() == WinForms.DialogResult.OK)
                {
                    // Only the path is taken here; the file is checked when it is edited or
                    // exported.
                    WordReportTemplateFile.Text = FileOpenFile.FileName;
                }
            }
            else if (border.Name == "WordReportTemplateEdit")
            {
                // The template is opened through the shell, but only when the path names an
                // existing file.
                if (string.IsNullOrEmpty(WordReportTemplateFile.Text) || !File.Exists(WordReportTemplateFile.Text))
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ImageError"].ToString());
                    return;
                }
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(WordReportTemplateFile.Text) { UseShellExecute = true });
                }
                catch (Exception)
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                             Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                             Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ReportViewerError_Msg"].ToString());
                }
            }
            else if (border.Name == "WordReportImagesBrowser")
            {
                WinForms.OpenFileDialog FileOpenFile = new WinForms.OpenFileDialog();
                FileOpenFile.Filter = (string)Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ImageopenFile_Filter"];
                if (FileOpenFile.ShowDialog() == WinForms.DialogResult.OK)
                {
                    // FileName is set before the load, so it stays at the chosen file even if the
                    // load fails.
                    FileName = FileOpenFile.FileName;
                    if (!LoadWordReportFileForImage())
                    {
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                            Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                            Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ImageError"].ToString());
                        return;
                    }


                }
            }
            else if (border.Name == "WordReportReset")
            {
                WordReportImagesReset();
            }
            else if (border.Name == "WordReportExport")
            {
                // The template file must exist before export. The image list may be empty and is
                // passed on as it is.
                if (string.IsNullOrEmpty(WordReportTemplateFile.Text) || !File.Exists(WordReportTemplateFile.Text))
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                     Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                     Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ImageError"].ToString());
                    return;
                }
                WinForms.SaveFileDialog saveFileDialog1 = new WinForms.SaveFileDialog();
                saveFileDialog1.Filter = (string)Application.Current.Resources.MergedDictionaries[2]["ReportLayout_saveWordFileDialog_Filter"];//导出的文档类型
                if (saveFileDialog1.ShowDialog() == WinForms.DialogResult.OK)
                {
                    _wordReportFile = saveFileDialog1.FileName;
                    _wordReportTemplate = WordReportTemplateFile.Text;
                    // Paused before the thread starts; generateWordReport posts the matching
                    // resume when it finishes.
                    if (OnProgramPause != null)
                        OnProgramPause(this, null);
                    // Generation runs on a background thread so the UI dispatcher remains free for
                    // the encoding and messages that thread sends back.
                    Thread openWordThread = new Thread(new ThreadStart(generateWordReport));
                    openWordThread.IsBackground = true;
                    openWordThread.Start();
                }
            }
        }

        /// <summary>
        /// Runs on the export thread. For each Word entry it reads the picture's metadata and
        /// audio, then writes the entry's brushes to JPEG files on the UI thread. It then passes
        /// the list to WordReportGenerater, deletes the temporary folders, and reports the result
        /// through the dispatcher.
        /// </summary>
        private void generateWordReport()
        {
            bool result = true;

            string path = AppDomain.CurrentDomain.BaseDirectory + "TempImages\\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            Action updataUI = null;
            for (int i = 0; i < _wordReportImagesList.Count; i++)
            {
                // Reads the metadata and audio on this thread, through the shared
                // App._PictureAnalysis decoder.
                LoadWordReportFileForInformation(i);

                if (updataUI == null)
                {
                    // Built once and reused. It reads the loop variable i each time it runs, and
                    // gets the current entry only because Dispatcher.Invoke below waits for it;
                    // with BeginInvoke, i would already have moved on.
                    updataUI = delegate()
                    {
                        // The brushes were created on the UI thread and belong to its dispatcher,
                        // which is why the encoding runs there. The files are named IR-<i>.jpg and
                        // VL-<i>.jpg after the list position.
                        ImageBrush irImage = _wordReportImagesList[i].irImage;
                        JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create((BitmapSource)irImage.ImageSource));
                        string irImagePath = AppDomain.CurrentDomain.BaseDirectory + "TempImages\\IR-" + i + ".jpg";
                        using (FileStream stream = new FileStream(irImagePath, FileMode.Create))
                        {
                            encoder.Save(stream);
                        }
                        _wordReportImagesList[i].irImagePath = irImagePath;

                        // The visible image is optional; an entry without one keeps vlImagePath
                        // unset.
                        irImage = _wordReportImagesList[i].vlImage;
                        if (irImage != null)
                        {
                            encoder = new JpegBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)irImage.ImageSource));
                            string vlImagePath = AppDomain.CurrentDomain.BaseDirectory + "TempImages\\VL-" + i + ".jpg";
                            using (FileStream stream = new FileStream(vlImagePath, FileMode.Create))
                            {
                                encoder.Save(stream);
                            }
                            _wordReportImagesList[i].vlImagePath = vlImagePath;
                        }
                    };
                }
                this.Dispatcher.Invoke(updataUI);
               
            }
            result = WordReport.GenerateWord(_wordReportFile, _wordReportTemplate, _wordReportImagesList);

            // Both temporary folders are removed after generation, whether it succeeded or not.
            // TempAudio holds the .wav files written by LoadWordReportFileForInformation.
            string audioPath = AppDomain.CurrentDomain.BaseDirectory + "TempAudio\\";
            if (Directory.Exists(audioPath))
            {
                Directory.Delete(audioPath, true);
            }

            Directory.Delete(path, true);

            // On success the report is opened only when auto-open is set, and a failure to start
            // the viewer is shown on the UI thread.
            if (result)
            {
                if (_ReportAutoOpen)
                {
                    try
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(_wordReportFile) { UseShellExecute = true });
                    }
                    catch (Exception)
                    {
                        Action finishFail = () =>
                            {
                                MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ReportViewerError_Msg"].ToString());
                            };
                        this.Dispatcher.Invoke(finishFail);
                    }
                }
            }
            // The resume is posted whatever the result.
            Action FinishUI = () =>
            {
                if (OnProgramResume != null)
                    OnProgramResume(this, null);
            };
            this.Dispatcher.BeginInvoke(FinishUI);
            // Cleared for the next export; _wordReportTemplate keeps its last value.
            _wordReportFile = null;
            if (!result)
            {
                Action gotFail = () =>
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                     Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                     Application.Current.Resources.MergedDictionaries[2]["ReportLayout_ReportGenerateError_Msg"].ToString());
                };
                this.Dispatcher.Invoke(gotFail);
            }
        }

        public void ChangeReportAutoOpen(bool autoOpen)
        {
            if (_ReportAutoOpen != autoOpen)
            {
                _ReportAutoOpen = autoOpen;
            }
        }

        /// <summary>
        /// Drops every page and starts again with one page built from the current template and
        /// logo. _CurrReportPage is set to -1 first, so AddOnePage neither cancels an insert on a
        /// removed page nor tries to collapse one.
        /// </summary>
        private void Reset()
        {
            _CurrReportPage = -1;
            PagesContainer.Children.Clear();
            ReportContainer.Children.Clear();
            
            AddOnePage();

            // Cleared afterwards, because selecting the new page inside AddOnePage sets FileName
            // from that page.
            FileName = null;
        }

        /// <summary>
        /// Switches the visible report page. Only one page is visible at a time; the others are
        /// collapsed. AddOnePage and UserControl_Loaded also call this directly with e null.
        /// </summary>
        private void ReportLayout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            // The sender must be a border in PagesContainer; its index is also the index of its
            // ReportControl.
            int currIndex = PagesContainer.Children.IndexOf(border);
            if (currIndex != _CurrReportPage)
            {
                Color color = (Color)Application.Current.Resources["reportLayout_PageAbbreColor"];
                // The previous page loses its highlight (alpha 0) and is collapsed, so only one
                // page is shown at a time.
                if (_CurrReportPage >= 0)
                {
                    ((Border)PagesContainer.Children[_CurrReportPage]).BorderBrush = new SolidColorBrush(Color.FromArgb(0, color.R, color.G, color.B));
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).Visibility = Visibility.Collapsed;
                }
                border.BorderBrush = new SolidColorBrush(Color.FromArgb(255, color.R, color.G, color.B));
                this.Cursor = System.Windows.Input.Cursors.Arrow;

                _CurrReportPage = currIndex;
                ((ReportControl)ReportContainer.Children[_CurrReportPage]).Visibility = Visibility.Visible;
                // FileName follows the page. LoadPDFReportFile stores the picture path in the
                // page's DataContext, and a page without one clears FileName.
                if (((ReportControl)ReportContainer.Children[_CurrReportPage]).DataContext != null)
                {
                    FileName = ((ReportControl)ReportContainer.Children[_CurrReportPage]).DataContext.ToString();
                }
                else
                {
                    FileName = null;
                }
            }
        }

        /// <summary>
        /// Hover feedback on thumbnails of pages that are not selected: alpha 128 on enter and 0 on
        /// leave. The selected page keeps full alpha.
        /// </summary>
        private void ReportLayout_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            int currIndex = PagesContainer.Children.IndexOf(border);
            if (currIndex != _CurrReportPage)
            {
                Color color = (Color)Application.Current.Resources["reportLayout_PageAbbreColor"];
                border.BorderBrush = new SolidColorBrush(Color.FromArgb(0, color.R, color.G, color.B));
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void ReportLayout_MouseEnter(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            int currIndex = PagesContainer.Children.IndexOf(border);
            if (currIndex != _CurrReportPage)
            {
                Color color = (Color)Application.Current.Resources["reportLayout_PageAbbreColor"];
                border.BorderBrush = new SolidColorBrush(Color.FromArgb(128, color.R, color.G, color.B));
                this.Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        /// <summary>
        /// Each thumbnail is 20 wide with a left margin of 5, so n pages take about n * 25 - 5.
        /// Example: 8 pages take 195, and a ninth is allowed only if 220 fits within the
        /// container's width; otherwise a maximum-pages message is shown.
        /// </summary>
        private void AddPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double width = PagesContainer.Children.Count * 25 - 5;
            if (width + 25 <= PagesContainer.ActualWidth)
            {
                AddOnePage();

                ((Storyboard)Resources["AddPage"]).Begin();
            }
            else
            {
                MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_MaxPage_Msg"].ToString());
            }
        }

        /// <summary>
        /// Gives each page its 1-based number and the page total; it is called after every change
        /// in the page count.
        /// </summary>
        private void RefreshPageIndex()
        {
            for (int i = 0; i < ReportContainer.Children.Count; i++)
            {
                ((ReportControl)ReportContainer.Children[i]).SetPage(i + 1, ReportContainer.Children.Count);
            }
        }

        /// <summary>
        /// Creates a page thumbnail and its ReportControl and loads the page from the current
        /// template. It then applies the logo, header and footer, cancels any pending insert on the
        /// old page, and selects the new page.
        /// </summary>
        private void AddOnePage()
        {
            Border border = new Border();
            Color color = (Color)Application.Current.Resources["reportLayout_PageAbbreColor"];
            border.BorderBrush = new SolidColorBrush(Color.FromArgb(0, color.R, color.G, color.B));
            border.BorderThickness = new Thickness(1, 1, 1, 1);
            border.Margin = new Thickness(5, 0, 0, 0);
            border.Width = 20;
            border.Height = 20;
            border.Background = new SolidColorBrush(Colors.White);
            border.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            border.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            TransformGroup group = new TransformGroup();
            group.Children.Add(new ScaleTransform());
            group.Children.Add(new SkewTransform());
            group.Children.Add(new RotateTransform());
            group.Children.Add(new TranslateTransform());
            border.RenderTransform = group;
            border.MouseEnter += new MouseEventHandler(ReportLayout_MouseEnter);
            border.MouseLeave += new MouseEventHandler(ReportLayout_MouseLeave);
            border.MouseLeftButtonDown += new MouseButtonEventHandler(ReportLayout_MouseLeftButtonDown);

            TextBlock pageNumTxt = new TextBlock();
            pageNumTxt.Margin = new Thickness(0, 0, 0, 0);
            pageNumTxt.TextWrapping = TextWrapping.Wrap;
            // Numbered before the border is added, so the text is the new page's 1-based position.
            pageNumTxt.Text = (PagesContainer.Children.Count + 1).ToString();
            pageNumTxt.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            pageNumTxt.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            pageNumTxt.IsHitTestVisible = false;
            border.Child = pageNumTxt;

            PagesContainer.Children.Add(border);

            ((DoubleAnimationUsingKeyFrames)((Storyboard)Resources["AddPage"]).Children[0]).SetValue(Storyboard.TargetProperty, border);
            ((DoubleAnimationUsingKeyFrames)((Storyboard)Resources["AddPage"]).Children[1]).SetValue(Storyboard.TargetProperty, border);

            ReportControl report = new ReportControl();
            report.Width = 832;
            report.Height = 292;
            report.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            report.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            report.OnAddControlCompletedEvent += new EventHandler(reportControl_OnAddControlCompletedEvent);
            report.OnSelectedItemChanged += new EventHandler(reportControl1_OnSelectedItemChanged);

            // A missing template file falls back to null, the built-in template; an existing path
            // is used as it is.
            if (_TemplatePath == null)
            {
                report.TemplatePath = _TemplatePath;
            }
            else if (!File.Exists(_TemplatePath))
            {
                report.TemplatePath = null;
            }else {
                report.TemplatePath = _TemplatePath;
            }
            // The page is added to ReportContainer and selected only when LoadReport reports
            // success.
            if (report.LoadReport())
            {
                ReportContainer.Children.Add(report);

                // Logo order: a file picked with browser during this session, then LogoPanel.Tag,
                // then the skin default.
                if (browser.Tag != null)
                {
                    report.SetTitleImage(new ImageBrush(new BitmapImage(new Uri(browser.Tag as string, UriKind.Absolute))));
                }
                else if (LogoPanel.Tag == null)
                {
                    report.SetTitleImage(new ImageBrush(SkinHelper.getDefaultLogo()));
                }
                else
                {
                    report.SetTitleImage(new ImageBrush(new BitmapImage(new Uri((string)LogoPanel.Tag, UriKind.Absolute))));
                }

                // Renumbers every page, since the total has changed.
                RefreshPageIndex();
                if (!string.IsNullOrEmpty(_headerTxt))
                {
                    report.SetHeadDesctiption(_headerTxt);
                }

                if (!string.IsNullOrEmpty(_footerTxt))
                {
                    report.SetFootDescription(_footerTxt);
                }
                // Resets the toolbar and ends any pending insert on the page being left, before
                // the new page is selected with null event arguments.
                ClearStatus();
                if (_CurrReportPage >= 0)
                {
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).CancelAdd();
                }

                ReportLayout_MouseLeftButtonDown(border, null);
            }
        }
        
        /// <summary>
        /// Deletes the selected page after confirmation; at least one page must remain. The
        /// thumbnail and the ReportControl at the same index are removed together, and the pages
        /// after them are renumbered.
        /// </summary>
        private void DelPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_CurrReportPage >= 0 && PagesContainer.Children.Count - 1 > 0)
            {
                if (MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm,
                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_DelReport_Msg"].ToString()) == MsgWindow.WindowsState.Confirm)
                {
                    ClearStatus();

                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).CancelAdd();
                    PagesContainer.Children.RemoveAt(_CurrReportPage);
                    ReportContainer.Children.RemoveAt(_CurrReportPage);

                    RefreshPageIndex();
                    // Only thumbnails from the removed index onward change number.
                    for (int i = _CurrReportPage; i < PagesContainer.Children.Count; i++)
                    {
                        ((TextBlock)((Border)PagesContainer.Children[i]).Child).Text = (i + 1).ToString();
                    }

                    // Deleting the last page selects the new last one. Example: with 3 pages,
                    // deleting index 2 leaves 2 and selects index 1. Deleting index 0 of 3 selects
                    // the page that moved into index 0.
                    if (PagesContainer.Children.Count <= _CurrReportPage)
                    {
                        _CurrReportPage = PagesContainer.Children.Count - 1;
                    }
                    Color color = (Color)Application.Current.Resources["reportLayout_PageAbbreColor"];
                    ((Border)PagesContainer.Children[_CurrReportPage]).BorderBrush = new SolidColorBrush(Color.FromArgb(255, color.R, color.G, color.B));
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).Visibility = Visibility.Visible;
                }
            }
            else
            {
                MyMessageBox.Show(MsgWindow.WindowType.MsgIfo,
                                 Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                 Application.Current.Resources.MergedDictionaries[2]["ReportLayout_PageDel_Msg"].ToString());
            }
        }

        /// <summary>
        /// Zooms every page by 0.1 per wheel event. The bound is checked before the step, so from
        /// 2.95 (reachable after a fit) one step up gives 3.05. Handled keeps the scroll viewer
        /// from also scrolling.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                if (Scale < 3)
                {
                    Scale += 0.1;
                    // The viewer size is ReportContainer's unscaled size times the new scale.
                    ReportViewer.Width = ReportContainer.ActualWidth * Scale;
                    ReportViewer.Height = ReportContainer.ActualHeight * Scale;
                    for (int i = 0; i < ReportContainer.Children.Count; i++)
                    {
                        ((ReportControl)ReportContainer.Children[i]).Zoom = Scale;
                    }
                }
            }
            else
            {
                if (Scale > 0.5)
                {
                    Scale -= 0.1;
                    ReportViewer.Width = ReportContainer.ActualWidth * Scale;
                    ReportViewer.Height = ReportContainer.ActualHeight * Scale;
                    for (int i = 0; i < ReportContainer.Children.Count; i++)
                    {
                        ((ReportControl)ReportContainer.Children[i]).Zoom = Scale;
                    }
                }
            }
            e.Handled = true;
        }

        private void ReportScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// A finished insert on any page switches the tool buttons off.
        /// </summary>
        private void reportControl_OnAddControlCompletedEvent(object sender, EventArgs e)
        {
            ClearStatus();
        }

        /// <summary>
        /// Switches the insert tool off and paints every tool icon in the normal colour. Only a
        /// stroke or fill that already exists is repainted, so outline-only or fill-only parts stay
        /// that way. Every child of the tool canvases must be a Path.
        /// </summary>
        private void ClearStatus()
        {
            _currOperation = 0;
            for (int i = 0; i < TextControl.Children.Count; i++)
            {
                if (((Path)TextControl.Children[i]).Stroke != null)
                {
                    ((Path)TextControl.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
                if (((Path)TextControl.Children[i]).Fill != null)
                {
                    ((Path)TextControl.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
            }
            for (int i = 0; i < RemarkControl.Children.Count; i++)
            {
                if (((Path)RemarkControl.Children[i]).Stroke != null)
                {
                    ((Path)RemarkControl.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
                if (((Path)RemarkControl.Children[i]).Fill != null)
                {
                    ((Path)RemarkControl.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
            }
            for (int i = 0; i < ArrowControl.Children.Count; i++)
            {
                if (((Path)ArrowControl.Children[i]).Stroke != null)
                {
                    ((Path)ArrowControl.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
                if (((Path)ArrowControl.Children[i]).Fill != null)
                {
                    ((Path)ArrowControl.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
            }
            for (int i = 0; i < TableControl.Children.Count; i++)
            {
                if (((Path)TableControl.Children[i]).Stroke != null)
                {
                    ((Path)TableControl.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
                if (((Path)TableControl.Children[i]).Fill != null)
                {
                    ((Path)TableControl.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
            }
            for (int i = 0; i < ImageControl.Children.Count; i++)
            {
                if (((Path)ImageControl.Children[i]).Stroke != null)
                {
                    ((Path)ImageControl.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
                if (((Path)ImageControl.Children[i]).Fill != null)
                {
                    ((Path)ImageControl.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                }
            }
        }

        /// <summary>
        /// Shows the hover colour on a tool that is not active; the active tool keeps its pressed
        /// colour.
        /// </summary>
        private void Control_MouseEnter(object sender, MouseEventArgs e)
        {
            Canvas canvas = sender as Canvas;
            bool isSelected = false;
            if (canvas.Name == "TextControl")
            {
                if (_currOperation == 1)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "RemarkControl")
            {
                if (_currOperation == 2)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "ArrowControl")
            {
                if (_currOperation == 3)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "TableControl")
            {
                if (_currOperation == 4)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "ImageControl")
            {
                if (_currOperation == 5)
                {
                    isSelected = true;
                }
            }

            if (!isSelected)
            {
                for (int i = 0; i < canvas.Children.Count; i++)
                {
                    if (((Path)canvas.Children[i]).Stroke != null)
                    {
                        ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                    }
                    if (((Path)canvas.Children[i]).Fill != null)
                    {
                        ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                    }
                }
            }
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// Restores the normal colour on a tool that is not active, leaving the active tool in its
        /// pressed colour.
        /// </summary>
        private void Control_MouseLeave(object sender, MouseEventArgs e)
        {
            Canvas canvas = sender as Canvas;
            bool isSelected = false;
            if (canvas.Name == "TextControl")
            {
                if (_currOperation == 1)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "RemarkControl")
            {
                if (_currOperation == 2)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "ArrowControl")
            {
                if (_currOperation == 3)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "TableControl")
            {
                if (_currOperation == 4)
                {
                    isSelected = true;
                }
            }
            else if (canvas.Name == "ImageControl")
            {
                if (_currOperation == 5)
                {
                    isSelected = true;
                }
            }

            if (!isSelected)
            {
                for (int i = 0; i < canvas.Children.Count; i++)
                {
                    if (((Path)canvas.Children[i]).Stroke != null)
                    {
                        ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                    }
                    if (((Path)canvas.Children[i]).Fill != null)
                    {
                        ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingNormalColor"]);
                    }
                }
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// The tool buttons toggle an insert mode on the selected page, and the fit buttons size
        /// the view. Clicking the active tool switches it off, shows the hover colour and stops the
        /// tooltip, without calling CancelAdd on the page. Clicking another tool cancels any
        /// pending insert, resets all icons, activates this one, starts the insert on the page and
        /// shows the tooltip.
        /// </summary>
        private void Control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Canvas canvas = sender as Canvas;
            if (canvas.Name == "TextControl")
            {
                if (_currOperation == 1)
                {
                    _currOperation = 0;
                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                    }
                    ((Storyboard)Resources["tooltipOn"]).Stop();
                }
                else
                {
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).CancelAdd();
                    // ClearStatus runs after CancelAdd and before the new operation is set,
                    // because it resets _currOperation to 0.
                    ClearStatus();
                    _currOperation = 1;

                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                    }
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).AddText();
                    ((Storyboard)Resources["tooltipOn"]).Begin();
                }
            }
            else if (canvas.Name == "ArrowControl")
            {
                if (_currOperation == 3)
                {
                    _currOperation = 0;
                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                    }
                    ((Storyboard)Resources["tooltipOn"]).Stop();
                }
                else
                {
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).CancelAdd();
                    ClearStatus();
                    _currOperation = 3;

                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                    }
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).AddArrow();
                    ((Storyboard)Resources["tooltipOn"]).Begin();
                }
            }
            else if (canvas.Name == "RemarkControl")
            {
                if (_currOperation == 2)
                {
                    _currOperation = 0;
                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                    }
                    ((Storyboard)Resources["tooltipOn"]).Stop();
                }
                else
                {
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).CancelAdd();
                    ClearStatus();
                    _currOperation = 2;

                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                    }
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).AddList();
                    ((Storyboard)Resources["tooltipOn"]).Begin();
                }
            }
            else if (canvas.Name == "TableControl")
            {
                if (_currOperation == 4)
                {
                    _currOperation = 0;
                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                    }
                    ((Storyboard)Resources["tooltipOn"]).Stop();
                }
                else
                {
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).CancelAdd();
                    ClearStatus();
                    _currOperation = 4;

                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                    }
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).AddTable();
                    ((Storyboard)Resources["tooltipOn"]).Begin();
                }
            }
            else if (canvas.Name == "ImageControl")
            {
                if (_currOperation == 5)
                {
                    _currOperation = 0;
                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingHoverColor"]);
                        }
                    }
                    ((Storyboard)Resources["tooltipOn"]).Stop();
                }
                else
                {
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).CancelAdd();
                    ClearStatus();
                    _currOperation = 5;

                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        if (((Path)canvas.Children[i]).Stroke != null)
                        {
                            ((Path)canvas.Children[i]).Stroke = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                        if (((Path)canvas.Children[i]).Fill != null)
                        {
                            ((Path)canvas.Children[i]).Fill = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SettingDownColor"]);
                        }
                    }
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).AddImage();
                    ((Storyboard)Resources["tooltipOn"]).Begin();
                }
            }
            else if (canvas.Name == "LeftRightFitControl")
            {
                // Fits the page width: the viewer takes the scroll viewer's width less 21, and the
                // scale follows from reportControl1. Example: a 437-wide scroll viewer and an
                // 832-wide reportControl1 give a width of 416 and a scale of 0.5. The height is
                // scaled to match, and the scale is not clamped.
                ReportViewer.Width = ReportScrollViewer.ActualWidth - 21;
                Scale = ReportViewer.Width / reportControl1.Width;
                ReportViewer.Height = reportControl1.Height * Scale;
                for (int i = 0; i < ReportContainer.Children.Count; i++)
                {
                    ((ReportControl)ReportContainer.Children[i]).Zoom = Scale;
                }
            }
            else if (canvas.Name == "TopDownFitControl")
            {
                // Same fit, by height, with the width scaled to match.
                ReportViewer.Height = ReportScrollViewer.ActualHeight - 21;
                Scale = ReportViewer.Height / reportControl1.Height;
                ReportViewer.Width = reportControl1.Width * Scale;
                for (int i = 0; i < ReportContainer.Children.Count; i++)
                {
                    ((ReportControl)ReportContainer.Children[i]).Zoom = Scale;
                }
            }
        }

        /// <summary>
        /// Path of the picture for the next load. It is set by a double-click, by LoadSelectImage
        /// or by the Word image dialog, and restored from a page's DataContext when pages switch.
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        #region Content
        /// <summary>
        /// Loads FileName into the selected page. It opens the file in the shared decoder and draws
        /// analysers and markers on a hidden copy of the infrared image. It then fills the page's
        /// images, parameter table, analyser table and remark, and stores FileName in the page's
        /// DataContext. Nothing happens when FileName is empty or the picture fails to open.
        /// </summary>
        public void LoadPDFReportFile()
        {
            if (!string.IsNullOrEmpty(FileName))
            {
                if (App._PictureAnalysis.OpenPicture(FileName) > 0)
                {
                    // The off-screen analysis panel takes the picture size times ratio and is
                    // shifted left by its width plus 50. UpdateLayout gives its controls their
                    // actual sizes, which RefreshAnalysers and GrabIRImageWithAnalysers read.
                    PictureAnalysisPanel.Width = App._PictureAnalysis.imageParam.imageWidth * ratio;
                    PictureAnalysisPanel.Height = App._PictureAnalysis.imageParam.imageHeight * ratio;
                    PictureAnalysisPanel.Margin = new Thickness(-PictureAnalysisPanel.Width - 50, 0, 0, 0);
                    PictureAnalysisPanel.UpdateLayout();

                    // Marks and analysers of the previous picture are removed before new ones are
                    // added.
                    remarkControl1.ClearAllStaticLabel();
                    remarkControl1.ClearAllMarks();
                    remarkControl1.ClearAllSpecialMarks();
                    measureControl1.ClearAllAnalysers();
                    analyserList.Clear();

                    ImageBrush vlImage = null;
                    // Full-size visible image: either raw BGR data with rows of vlWidth * 3 bytes,
                    // or another format decoded by System.Drawing. It stays null when the picture
                    // has no visible image.
                    if (App._PictureAnalysis.imageParam.vlBuffer > 0)
                    {
                        if (App._PictureAnalysis.imageParam.vlFormat == PictureAnalysisFactory.vlRGBDataFormat)
                        {
                            byte[] srcData = App._PictureAnalysis.vlData;
                            vlImage = new ImageBrush(new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.vlWidth,
                                                                                        App._PictureAnalysis.imageParam.vlHeight,
                                                                                        96, 96, PixelFormats.Bgr24,
                                                                                        null,
                                                                                        srcData,
                                                                                        App._PictureAnalysis.imageParam.vlWidth * 3)));
                            vlImage.Stretch = Stretch.Fill;
                        }
                        else
                        {
                            using (MemoryStream ms = new MemoryStream(App._PictureAnalysis.vlData))
                            {
                                System.Drawing.Bitmap img = new System.Drawing.Bitmap(ms);
                                IntPtr ptr = img.GetHbitmap(); //obtain the Hbitmap
                                vlImage = new ImageBrush(System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                                                                                            ptr,
                                                                                                            IntPtr.Zero,
                                                                                                            Int32Rect.Empty,
                                                                                                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));
                                vlImage.Stretch = Stretch.Fill;
                                DeleteObject(ptr);
                            }
                        }


                    }

                    WriteableBitmap bm =
                               new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth,
                                   App._PictureAnalysis.imageParam.imageHeight,
                                   96, 96, PixelFormats.Indexed8,
                                   PaletteManager.GetPalette(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK),
                                   App._PictureAnalysis.Y8Data,
                                   App._PictureAnalysis.imageParam.imageWidth));
                    ImageBrush irImage = new ImageBrush(bm);
                    irImage.Stretch = Stretch.Fill;

                    // When analysers or extreme markers were drawn, the page gets a rendering of
                    // the IR image with those overlays; otherwise it gets the plain IR image.
                    if (RefreshAnalysers())
                    {
                        // The background must be set and both controls laid out before the grab,
                        // because the grab renders them as they currently are.
                        measureControl1.Background = irImage;
                        measureControl1.UpdateLayout();
                        remarkControl1.UpdateLayout();
                        ImageBrush grabedIrImage = GrabIRImageWithAnalysers();
                        ((ReportControl)ReportContainer.Children[_CurrReportPage]).SetIRandVLImage(grabedIrImage, vlImage);
                    }
                    else
                    {
                        ((ReportControl)ReportContainer.Children[_CurrReportPage]).SetIRandVLImage(irImage, vlImage);
                    }

                    // reportDataList collects the temperature-valued rows, with paramIndex 0 for
                    // rows of the parameter list and 1 for rows of the analyser list, and is
                    // stored in the page's Tag. dataList holds the label and text of each
                    // parameter row.
                    List<reportDataStruct> reportDataList = new List<reportDataStruct>();

                    List<KeyValuePair<string, string>> dataList = new List<KeyValuePair<string, string>>();
                    // The report date is written as year/month/day without zero padding.
                    DateTime d = DateTime.Now;
                    KeyValuePair<string, string> paramData = new KeyValuePair<string, string>(
                                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Time_Msg"].ToString(),
                                        d.Year + "/" + d.Month + "/" + d.Day);
                    dataList.Add(paramData);
                    // Emissivity is stored in hundredths, so 95 shows as 0.95.
                    paramData = new KeyValuePair<string, string>(
                                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Emiss_Msg"].ToString(),
                                        (App._PictureAnalysis.imageParam.emiss / 100.0).ToString("F2"));
                    dataList.Add(paramData);

                    reportDataStruct rd = new reportDataStruct();
                    rd.paramIndex = 0;
                    rd.menuIndex = 3;
                    // Ambient is stored in tenths of a degree: 235 becomes 23.5, which is then
                    // formatted in the current unit.
                    rd.Temperature = App._PictureAnalysis.imageParam.Ambient / 10f;
                    reportDataList.Add(rd);
                    paramData = new KeyValuePair<string, string>(
                                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Ambient_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(rd.Temperature, _currTempUnit));
                    dataList.Add(paramData);
                    paramData = new KeyValuePair<string, string>(
                                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Humidity_Msg"].ToString(),
                                        App._PictureAnalysis.imageParam.Humidity + "%");
                    dataList.Add(paramData);

                    paramData = new KeyValuePair<string, string>(
                                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Distance_Msg"].ToString(),
                                        UnitTransfer.DistanceTransfer(App._PictureAnalysis.imageParam.distance, _currDistanceUnit));
                    dataList.Add(paramData);
                    // Scans all pixel temperatures for the extremes; if TempData is empty they
                    // stay at float.MinValue and float.MaxValue.
                    float maxT = float.MinValue;
                    float minT = float.MaxValue;
                    for (int i = 0; i < App._PictureAnalysis.TempData.Length; i++)
                    {
                        if (App._PictureAnalysis.TempData[i] > maxT)
                        {
                            maxT = App._PictureAnalysis.TempData[i];
                        }
                        if (App._PictureAnalysis.TempData[i] < minT)
                        {
                            minT = App._PictureAnalysis.TempData[i];
                        }
                    }
                    rd = new reportDataStruct();
                    rd.paramIndex = 0;
                    rd.menuIndex = 4;
                    rd.Temperature = maxT;
                    reportDataList.Add(rd);
                    paramData = new KeyValuePair<string, string>(
                                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MaxT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(rd.Temperature, _currTempUnit));
                    dataList.Add(paramData);
                    rd = new reportDataStruct();
                    rd.paramIndex = 0;
                    rd.menuIndex = 5;
                    rd.Temperature = minT;
                    reportDataList.Add(rd);
                    paramData = new KeyValuePair<string, string>(
                                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MinT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(rd.Temperature, _currTempUnit));
                    dataList.Add(paramData);

                    List<KeyValuePair<string, string>> analyserDataList = new List<KeyValuePair<string, string>>();
                    // Analyser rows are numbered from 1 in the order they are added; a spot adds
                    // one row and any other analyser three. Example: a spot followed by a
                    // rectangle gives menu index 1 for the spot, then 2, 3 and 4.
                    int analyserMenuIndex = 1;
                    for (int i = 0; i < analyserList.Count; i++)
                    {
                        switch (analyserList[i].dwFormat)
                        {
                            case (int)AnalyserType.Spot:
                                rd = new reportDataStruct();
                                rd.paramIndex = 1;
                                rd.menuIndex = analyserMenuIndex;
                                rd.Temperature = analyserList[i].MaxT;
                                reportDataList.Add(rd);
                                paramData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Temp_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(rd.Temperature, _currTempUnit));
                                analyserDataList.Add(paramData);
                                analyserMenuIndex++;
                                break;
                            // The DeltaTwo values are converted to the current unit and truncated
                            // to one decimal before subtracting, so unlike the other rows their
                            // Temperature already holds a value in the display unit. Example:
                            // 36.47 and 30.12 give 36.4 - 30.1 = 6.3.
                            case (int)AnalyserType.DeltaTwo:
                                rd = new reportDataStruct();
                                rd.paramIndex = 1;
                                rd.menuIndex = analyserMenuIndex;
                                rd.Temperature = (int)(UnitTransfer.TempTransferF(analyserList[i].MaxT, _currTempUnit) * Min_Interval) / 10.0f - (int)(UnitTransfer.TempTransferF(analyserList[i].MinT, _currTempUnit) * 10) / 10.0f;
                                reportDataList.Add(rd);
                                paramData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Delta_Msg"].ToString(),
                                        rd.Temperature.ToString("F1") + UnitTransfer.GetTempUnit(_currTempUnit));
                                analyserDataList.Add(paramData);
                                analyserMenuIndex++;

                                rd = new reportDataStruct();
                                rd.paramIndex = 1;
                                rd.menuIndex = analyserMenuIndex;
                                rd.Temperature = (int)(UnitTransfer.TempTransferF(analyserList[i].MaxT, _currTempUnit) * Min_Interval) / 10.0f;
                                reportDataList.Add(rd);
                                paramData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MaxT_Msg"].ToString(),
                                        rd.Temperature.ToString("F1") + UnitTransfer.GetTempUnit(_currTempUnit));
                                analyserDataList.Add(paramData);
                                analyserMenuIndex++;

                                rd = new reportDataStruct();
                                rd.paramIndex = 1;
                                rd.menuIndex = analyserMenuIndex;
                                rd.Temperature = (int)(UnitTransfer.TempTransferF(analyserList[i].MinT, _currTempUnit) * Min_Interval) / 10.0f;
                                reportDataList.Add(rd);
                                paramData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MinT_Msg"].ToString(),
                                        rd.Temperature.ToString("F1") + UnitTransfer.GetTempUnit(_currTempUnit));
                                analyserDataList.Add(paramData);
                                analyserMenuIndex++;
                                break;
                            // Region analysers report maximum, minimum and average.
                            default:
                                rd = new reportDataStruct();
                                rd.paramIndex = 1;
                                rd.menuIndex = analyserMenuIndex;
                                rd.Temperature = analyserList[i].MaxT;
                                reportDataList.Add(rd);
                                paramData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MaxT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(rd.Temperature, _currTempUnit));
                                analyserDataList.Add(paramData);
                                analyserMenuIndex++;

                                rd = new reportDataStruct();
                                rd.paramIndex = 1;
                                rd.menuIndex = analyserMenuIndex;
                                rd.Temperature = analyserList[i].MinT;
                                reportDataList.Add(rd);
                                paramData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MinT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(rd.Temperature, _currTempUnit));
                                analyserDataList.Add(paramData);
                                analyserMenuIndex++;

                                rd = new reportDataStruct();
                                rd.paramIndex = 1;
                                rd.menuIndex = analyserMenuIndex;
                                rd.Temperature = analyserList[i].AvgT;
                                reportDataList.Add(rd);
                                paramData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_AvgT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(rd.Temperature, _currTempUnit));
                                analyserDataList.Add(paramData);
                                analyserMenuIndex++;
                                break;
                        }
                    }
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).DataContext = FileName;
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).Tag = reportDataList;
                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).SetParamData(
                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Param_Msg"].ToString(),
                        dataList);

                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).SetAnalyserData(
                        Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_obj_Msg"].ToString(),
                        analyserDataList);

                    ((ReportControl)ReportContainer.Children[_CurrReportPage]).SetRemark(App._PictureAnalysis.imageParam.remark);

                    // The header and footer are applied again to the loaded page when they are not
                    // empty.
                    if (!string.IsNullOrEmpty(_headerTxt))
                    {
                        ((ReportControl)ReportContainer.Children[_CurrReportPage]).SetHeadDesctiption(_headerTxt);
                    }

                    if (!string.IsNullOrEmpty(_footerTxt))
                    {
                        ((ReportControl)ReportContainer.Children[_CurrReportPage]).SetFootDescription(_footerTxt);
                    }

                    // Releases the shared decoder for the next caller.
                    App._PictureAnalysis.ClosePicture();
                }
            }
        }

        /// <summary>
        /// Flattens the analysis view into one bitmap. measureControl1, with the IR background and
        /// analyser shapes, is rendered first, and remarkControl1 is rendered over it into the same
        /// bitmap at the origin, so the two controls must line up. The bitmap takes
        /// measureControl1's actual size, truncated to whole pixels.
        /// </summary>
        private ImageBrush GrabIRImageWithAnalysers()
        {
            DrawingVisual dv = new DrawingVisual();
            //获取图形上下文，把图形信息放入其中


            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(measureControl1);

                vb.Stretch = Stretch.None;
                dc.DrawRectangle(vb, null, new Rect(0, 0, measureControl1.ActualWidth, measureControl1.ActualHeight));
                dc.Close();
            }

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)measureControl1.ActualWidth, (int)measureControl1.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            renderBitmap.Render(dv);

            // RenderOpen replaces the visual's previous drawing, and Render draws it over what the
            // bitmap already holds.
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(remarkControl1);
                vb.Stretch = Stretch.None;
                dc.DrawRectangle(vb, null, new Rect(0, 0, remarkControl1.ActualWidth, remarkControl1.ActualHeight));
                dc.Close();

            }

            renderBitmap.Render(dv);
            return new ImageBrush(renderBitmap) { Stretch = Stretch.Fill };
        }

        /// <summary>
        /// Rebuilds the analysers of the open picture on measureControl1 and remarkControl1 and
        /// measures their temperatures into analyserList. It labels them and adds their max/min
        /// marks, then adds the hottest- and coldest-pixel markers. Returns true when anything was
        /// drawn.
        /// </summary>
        private bool RefreshAnalysers()
        {
            bool refresh = false;
            analyserList.Clear();
            if (App._PictureAnalysis.Analysers.Count > 0)
            {
                for (int i = 0; i < App._PictureAnalysis.Analysers.Count; i++)
                {
                    // Copies each analyser's settings; MeasureAnalyserT fills in the measured
                    // values later.
                    AnalyserStruct analyser = new AnalyserStruct();
                    analyser.dwFormat = App._PictureAnalysis.Analysers[i].dwFormat;
                    analyser.Emiss = App._PictureAnalysis.Analysers[i].Emiss;
                    analyser.Distance = App._PictureAnalysis.Analysers[i].Distance;
                    analyser.Emiss_Index = App._PictureAnalysis.Analysers[i].Emiss_Index;
                    analyser.Humidity = App._PictureAnalysis.Analysers[i].Humidity;
                    analyser.ReflectT = App._PictureAnalysis.Analysers[i].ReflectT;
                    analyser.RemarkDirection = App._PictureAnalysis.Analysers[i].RemarkDirection;
                    analyser.description = App._PictureAnalysis.Analysers[i].description;
                    analyserList.Add(analyser);
                }

                List<AnalyserFormat> analyserFormats = new List<AnalyserFormat>();
                for (int i = 0; i < analyserList.Count; i++)
                {
                    AnalyserFormat analyserFormat = new AnalyserFormat();
                    switch (analyserList[i].dwFormat)
                    {
                        // Format 0 leaves analyserFormat.type at its default value.
                        case 0:
                            break;
                        case (int)AnalyserType.Spot:
                            analyserFormat.type = AnalyserType.Spot;
                            break;
                        case (int)AnalyserType.Rect:
                            analyserFormat.type = AnalyserType.Rect;
                            break;
                        case (int)AnalyserType.Circle:
                            analyserFormat.type = AnalyserType.Circle;
                            break;
                        case (int)AnalyserType.Line:
                            analyserFormat.type = AnalyserType.Line;
                            break;
                        case (int)AnalyserType.Polygon:
                            analyserFormat.type = AnalyserType.Polygon;
                            break;
                        case (int)AnalyserType.DeltaTwo:
                            analyserFormat.type = AnalyserType.DeltaTwo;
                            break;

                    }
                    // Analyser points are scaled from picture pixels to panel coordinates.
                    List<Point> ptList = new List<Point>();
                    for (int j = 0; j < App._PictureAnalysis.Analysers[i].pointList.Count; j++)
                    {
                        ptList.Add(new Point(ratio * App._PictureAnalysis.Analysers[i].pointList[j].x, ratio * App._PictureAnalysis.Analysers[i].pointList[j].y));
                    }
                    analyserFormat.points = ptList;
                    analyserFormat.remark_direction = analyserList[i].RemarkDirection;
                    analyserFormat.description = analyserList[i].description;
                    analyserFormats.Add(analyserFormat);
                }
                // Shapes and labels are added before measuring, because MeasureAnalyserT asks
                // measureControl1 for each analyser's region.
                this.measureControl1.AddAnalysers(analyserFormats);
                this.remarkControl1.AddStaticLabels(analyserFormats);
                for (int i = 0; i < analyserList.Count; i++)
                {
                    MeasureAnalyserT(i);
                    if (analyserList[i].dwFormat == (int)AnalyserType.DeltaTwo)
                    {
                        // A DeltaTwo label shows the difference of the unit-converted, truncated
                        // maximum and minimum; every other label shows the maximum.
                        this.remarkControl1.SetStaticLabelTxt(i, analyserList[i].description + ":" + (((int)(UnitTransfer.TempTransferF(analyserList[i].MaxT, _currTempUnit) * 10) / 10.0f - (int)(UnitTransfer.TempTransferF(analyserList[i].MinT, _currTempUnit) * 10) / 10.0f).ToString("F1") + UnitTransfer.GetTempUnit(_currTempUnit)));
                    }
                    else
                    {
                        this.remarkControl1.SetStaticLabelTxt(i, analyserList[i].description + ":" + UnitTransfer.TempTransferS(analyserList[i].MaxT, _currTempUnit));
                    }
                }
                for (int i = 0; i < analyserList.Count; i++)
                {
                    // Spots and DeltaTwo analysers get no marks. pt[0] is the hottest point and
                    // pt[1] the coldest, and MeasureAnalyserT runs a second time here to obtain
                    // them.
                    if (_currAnalysersRemarkShowType != 3 && analyserList[i].dwFormat != (int)AnalyserType.DeltaTwo && analyserList[i].dwFormat != (int)AnalyserType.Spot)
                    {
                        Point[] pt = MeasureAnalyserT(i);
                        if (_currAnalysersRemarkShowType == 0)
                        {
                            this.remarkControl1.AddMark(pt[0].X, pt[0].Y, Colors.Red, i);
                            this.remarkControl1.AddMark(pt[1].X, pt[1].Y, Colors.Blue, i);
                        }
                        else if (_currAnalysersRemarkShowType == 1)
                        {
                            this.remarkControl1.AddMark(pt[0].X, pt[0].Y, Colors.Red, i);
                        }
                        else if (_currAnalysersRemarkShowType == 2)
                        {
                            this.remarkControl1.AddMark(pt[1].X, pt[1].Y, Colors.Blue, i);
                        }
                    }
                }
                refresh = true;
            }

            // Markers for the hottest and coldest pixel of the whole image, scaled from pixels to
            // the control's size.
            if (_currImageRemarkShowType == 0 || _currImageRemarkShowType == 1 || _currImageRemarkShowType == 2)
            {
                float maxT = float.MinValue;
                float minT = float.MaxValue;
                Point highPos = new Point(0, 0);
                Point lowPos = new Point(0, 0);
                double xStep = measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
                double yStep = measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;
                for (int i = 0; i < App._PictureAnalysis.TempData.Length; i++)
                {
                    if (App._PictureAnalysis.TempData[i] > maxT)
                    {
                        maxT = App._PictureAnalysis.TempData[i];
                        // Converts the pixel index to column and row: with a width of 320, index
                        // 650 is (10, 2). Ties keep the first pixel found.
                        highPos = new Point(i % App._PictureAnalysis.imageParam.imageWidth, i / App._PictureAnalysis.imageParam.imageWidth);
                    }
                    if (App._PictureAnalysis.TempData[i] < minT)
                    {
                        minT = App._PictureAnalysis.TempData[i];
                        lowPos = new Point(i % App._PictureAnalysis.imageParam.imageWidth, i / App._PictureAnalysis.imageParam.imageWidth);
                    }
                }
                if (_currImageRemarkShowType == 0)
                {
                    this.remarkControl1.AddSpecialMark(highPos.X * xStep, highPos.Y * yStep, Colors.Red, 0);
                    this.remarkControl1.AddSpecialMark(lowPos.X * xStep, lowPos.Y * yStep, Colors.Blue, 1);
                }
                else if (_currImageRemarkShowType == 1)
                {
                    this.remarkControl1.AddSpecialMark(highPos.X * xStep, highPos.Y * yStep, Colors.Red, 0);
                }
                else if (_currImageRemarkShowType == 2)
                {
                    // When shown alone, the cold marker takes id 0.
                    this.remarkControl1.AddSpecialMark(lowPos.X * xStep, lowPos.Y * yStep, Colors.Blue, 0);
                }
                refresh = true;
            }
            return refresh;
        }

        /// <summary>
        /// Measures analyser index over the pixels of its region and stores MaxT, MinT, AvgT and
        /// the extreme positions in analyserList. Returns the region points at the maximum and
        /// minimum, or null for an index out of range.
        /// </summary>
        private Point[] MeasureAnalyserT(int index)
        {
            if (index >= 0 && index < analyserList.Count)
            {
                Point[] tPt = new Point[2];
                AnalyserStruct analyser = analyserList[index];
                // Region points come in panel coordinates and are read as rows: consecutive points
                // with the same rounded y form one run, which is measured when y changes and after
                // the last point.
                Point[] pt = measureControl1.GetAnalyserRegion(index, true);

                float maxT = float.MinValue;
                float minT = float.MaxValue;
                short x;
                double avgT = 0;
                int count = 0;
                float t;
                int emiss = analyser.Emiss;
                short y = -1;
                List<short> list = new List<short>();
                List<int> tempIndex = new List<int>();
                for (int i = 0; i < pt.Length; i++)
                {
                    if (y == -1)
                    {
                        y = (short)Math.Round(pt[i].Y / ratio);
                        list.Add((short)Math.Round(pt[i].X / ratio));
                        tempIndex.Add(i);
                    }
                    else
                    {
                        short currY = (short)Math.Round(pt[i].Y / ratio);
                        if (y == currY)
                        {
                            x = (short)Math.Round(pt[i].X / ratio);
                            // Only a repeat of the previous x is skipped. Example with ratio 1:
                            // (3,5), (4,5), (4,5), (3,6) measure (3,5) and (4,5) when the row
                            // changes, then (3,6) at the end.
                            if (list[list.Count - 1] != x)
                            {
                                list.Add(x);
                                tempIndex.Add(i);
                            }

                        }
                        else
                        {
                            for (int j = 0; j < list.Count; j++)
                            {
                                // Pixels beyond the right or bottom edge are skipped. Every other
                                // pixel is measured with the analyser's own emissivity, distance,
                                // humidity and reflected temperature.
                                if (list[j] < App._PictureAnalysis.imageParam.imageWidth && y < App._PictureAnalysis.imageParam.imageHeight)
                                {
                                    App._PictureAnalysis.GetTemperature(list[j], y, emiss, analyser.Distance, analyser.Humidity, analyser.ReflectT, out t);
                                    // Only a strictly higher or lower value replaces the current
                                    // extreme, so ties keep the earliest pixel.
                                    if (t > maxT)
                                    {
                                        maxT = t;
                                        tPt[0] = pt[tempIndex[j]];
                                        analyser.MaxTPos = new Point(list[j], y);
                                    }
                                    if (t < minT)
                                    {
                                        minT = t;
                                        tPt[1] = pt[tempIndex[j]];
                                        analyser.MinTPos = new Point(list[j], y);
                                    }
                                    avgT += t;
                                    count++;
                                }
                            }
                            y = currY;
                            list.Clear();
                            tempIndex.Clear();

                            x = (short)Math.Round(pt[i].X / ratio);
                            list.Add(x);
                            tempIndex.Add(i);
                        }
                    }

                    if (i == pt.Length - 1)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list[j] < App._PictureAnalysis.imageParam.imageWidth && y < App._PictureAnalysis.imageParam.imageHeight)
                            {
                                App._PictureAnalysis.GetTemperature(list[j], y, emiss, analyser.Distance, analyser.Humidity, analyser.ReflectT, out t);
                                if (t > maxT)
                                {
                                    maxT = t;
                                    tPt[0] = pt[tempIndex[j]];
                                    analyser.MaxTPos = new Point(list[j], y);
                                }
                                if (t < minT)
                                {
                                    minT = t;
                                    tPt[1] = pt[tempIndex[j]];
                                    analyser.MinTPos = new Point(list[j], y);
                                }
                                avgT += t;
                                count++;
                            }
                        }
                        list.Clear();
                        tempIndex.Clear();
                    }
                }

                analyser.MaxT = maxT;
                analyser.MinT = minT;
                // For DeltaTwo the AvgT field holds the spread, the maximum minus the minimum.
                if (analyser.dwFormat == (int)AnalyserType.DeltaTwo)
                {
                    analyser.AvgT = maxT - minT;
                }
                else
                {
                    // If no pixel was in range, count is 0 and this gives NaN, while MaxT and MinT
                    // keep their starting values.
                    analyser.AvgT = (float)(avgT / count);
                }
                // Written back so that later readers of analyserList see the results.
                analyserList[index] = analyser;
                return tPt;
            }
            return null;
        }

        private void ReportScrollViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Every left-button release clears the remembered first click. Outside the report view,
        /// focus moves to SortShow, whose key handler swallows keys; this control's PreviewKeyDown
        /// still sees Delete and Escape first.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _CurrDragOnImageIndex = -1;
            if (!ReportScrollViewer.IsMouseOver)
            {
                SortShow.Focus();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; stopping the timer ends the double-click window.
        /// </summary>
        private void _doubleClickTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _doubleClickTimer.Stop();
        }

        /// <summary>
        /// A first click starts the window and remembers the item. A second click on the same item
        /// while the timer runs loads that file into the report. A click on another item only
        /// becomes the new candidate, and the window is not restarted.
        /// </summary>
        private void scrollList_OnItemMouseDown(object sender, EventArgs e)
        {
            if (!_doubleClickTimer.Enabled)
            {
                _doubleClickTimer.Start();
                _CurrDragOnImageIndex = scrollList.SelectIndex;
            }
            else
            {
                if (scrollList.SelectIndex == _CurrDragOnImageIndex)
                {
                    FileName = (scrollList.GetItem(_CurrDragOnImageIndex) as ImageFileDataTemplate).FileFullName;
                    if (_OutputReportType == OutputReportType.PDF)
                        LoadPDFReportFile();
                    else if (_OutputReportType == OutputReportType.Word)
                        LoadWordReportFileForImage();
                    _CurrDragOnImageIndex = -1;
                }
                else
                {
                    _CurrDragOnImageIndex = scrollList.SelectIndex;
                }
            }
            SortShow.Focus();
        }


        /// <summary>
        /// Stored only; pages already filled keep their text until a picture is loaded again.
        /// </summary>
        public void ChangeTempUnit(int type)
        {
            _currTempUnit = type;
        }

        public void ChangeDistanceUnit(int type)
        {
            _currDistanceUnit = type;
        }

        public void ChangeAnalysersRemarkShowType(int type)
        {
            _currAnalysersRemarkShowType = type;
        }

        public void ChangeImageRemarkShowType(int type)
        {
            _currImageRemarkShowType = type;
        }

        /// <summary>
        /// One temperature-valued report row: paramIndex is 0 for the parameter list and 1 for the
        /// analyser list, menuIndex is its number there, and Temperature is the value. A list of
        /// these goes into the page's Tag.
        /// </summary>
        struct reportDataStruct
        {
            public int paramIndex;
            public int menuIndex;
            public float Temperature;
        }

        /// <summary>
        /// Toggles the template strip. Opening hooks the main window's preview click, so that a
        /// click outside closes the strip. The hook is added during this click, after the main
        /// window's preview stage has passed, so the same click does not close it again. Callers
        /// that pass null do so only while the strip is open, which takes the branch that does not
        /// touch e.
        /// </summary>
        private void TemplateSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!_TemplateSelectOpen)
            {
                ((Storyboard)Resources["TemplateOn"]).Begin();
                Application.Current.MainWindow.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_PreviewMouseLeftButtonDown);
                e.Handled = true;
            }
            else
            {
                // A new delegate for the same method and target removes the one added on opening.
                Application.Current.MainWindow.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(MainWindow_PreviewMouseLeftButtonDown);
                ((Storyboard)Resources["TemplateOn"]).Stop();
            }
            _TemplateSelectOpen = !_TemplateSelectOpen;
        }

        /// <summary>
        /// Closes the strip on any click outside the template panel.
        /// </summary>
        void MainWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_TemplateSelectOpen && !TemplatePanel.IsMouseOver)
            {
                TemplateSelect_MouseLeftButtonDown(this.TemplateSelect, null);
            }
        }

        /// <summary>
        /// Selecting a slot sets the template for pages created afterwards; a slot without a file
        /// means the built-in template. Existing pages are not rebuilt.
        /// </summary>
        private void TemplateSelection_OnTemplateSelected(object sender, EventArgs e)
        {
            Template temp = sender as Template;
            if (temp.Tag == null)
            {
                _TemplatePath = null;
            }
            else
            {
                _TemplatePath = temp.Tag.ToString();
            }
            defaultTemplate = TemplateSelection.GetSelectIndex();
        }

        /// <summary>
        /// Deletes the slot's saved file if it exists, then refreshes defaultTemplate from the
        /// strip's selection.
        /// </summary>
        private void TemplateSelection_OnTemplateDel(object sender, EventArgs e)
        {
            Template temp = sender as Template;
            if (File.Exists(temp.Tag.ToString()))
            {
                File.Delete(temp.Tag.ToString());
            }
            defaultTemplate = TemplateSelection.GetSelectIndex();
        }

        /// <summary>
        /// Saves the selected page as Template&lt;slot&gt;.xml in the Templates folder, the name
        /// InitialTemplates parses on the next setup. It then shows the preview in the slot and
        /// refits the strip.
        /// </summary>
        private void TemplateSelection_OnTemplateAdd(object sender, EventArgs e)
        {
            Template temp = sender as Template;
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Templates"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Templates");
            }

            ((ReportControl)ReportContainer.Children[_CurrReportPage]).WriteReportTemplate(AppDomain.CurrentDomain.BaseDirectory + "Templates//Template" + TemplateSelection.GetIndexOfTemplate(temp) + ".xml");
            TemplateSelection.SetTemplateImage(
                TemplateSelection.GetIndexOfTemplate(temp),
                ((ReportControl)ReportContainer.Children[_CurrReportPage]).GetTemplateImage(AppDomain.CurrentDomain.BaseDirectory + "Templates//Template" + TemplateSelection.GetIndexOfTemplate(temp) + ".xml"),
                AppDomain.CurrentDomain.BaseDirectory + "Templates//Template" + TemplateSelection.GetIndexOfTemplate(temp) + ".xml");
            UpdateTemplatePanelHeight();
        }

        /// <summary>
        /// Shows the menu of the selected element of the current page, or nothing. Every page
        /// raises this event, but the menu is always taken from the selected page.
        /// </summary>
        private void reportControl1_OnSelectedItemChanged(object sender, EventArgs e)
        {
            reportControlMenu.Children.Clear();
            var empty = ((ReportControl)ReportContainer.Children[_CurrReportPage]).getCurrReportItemMenu();
            if (empty != null)
            {
                empty.VerticalAlignment = VerticalAlignment.Center;
                reportControlMenu.Children.Add(empty);
            }
        }


        /// <summary>
        /// Loads the selected browser item unless it is already the current FileName. Selecting the
        /// same file again therefore neither reloads the page nor adds a duplicate Word entry.
        /// </summary>
        public void LoadSelectImage()
        {
            if (scrollList.SelectIndex != -1)
            {
                string tempPath = (scrollList.GetItem(scrollList.SelectIndex) as ImageFileDataTemplate).FileFullName;
                if (FileName != tempPath)
                {
                    FileName = tempPath;
                    if (_OutputReportType == OutputReportType.PDF)
                        LoadPDFReportFile();
                    else if (_OutputReportType == OutputReportType.Word)
                        LoadWordReportFileForImage();
                }
            }
        }

        /// <summary>
        /// Delete removes the selected element from the current page, and Escape closes the
        /// template strip.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                ((ReportControl)ReportContainer.Children[_CurrReportPage]).DeleteCurrElement();
            }
            else if (e.Key == Key.Escape)
            {
                if (_TemplateSelectOpen)
                {
                    TemplateSelect_MouseLeftButtonDown(this.TemplateSelect, null);
                }
            }
        }

        /// <summary>
        /// Swallows every key, so the sort combo box, which takes focus after clicks, cannot change
        /// the sort order from the keyboard.
        /// </summary>
        private void SortShow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Drops all Word entries and their controls; an empty list is left as it is.
        /// </summary>
        public void WordReportImagesReset()
        {
            if (_wordReportImagesList.Count > 0)
            {
                for (int i = 0; i < _wordReportImagesList.Count; i++)
                {
                    _wordReportImagesList[i].irImage = null;
                    _wordReportImagesList[i].vlImage = null;
                }
                _wordReportImagesList.Clear();
                WordReportImagesContainer.Children.Clear();
            }
        }

        /// <summary>
        /// Reopens the file of Word entry index and fills in its date, time, emissivity, humidity,
        /// distance, ambient, extremes, remark and audio. If the file fails to open, the entry
        /// keeps only what was set when it was added.
        /// </summary>
        public void LoadWordReportFileForInformation(int index)
        {
            WordReportDataTempalte wordReportData = _wordReportImagesList[index];
            if (App._PictureAnalysis.OpenPicture(wordReportData.filePath) > 0)
            {
                // Month, day and time parts are padded to two digits; for example, month 3 becomes
                // 03.
                wordReportData.createDate = App._PictureAnalysis.imageParam.year + "/" + App._PictureAnalysis.imageParam.month.ToString().PadLeft(2, '0') + "/" + App._PictureAnalysis.imageParam.day.ToString().PadLeft(2, '0');
                wordReportData.createTime = App._PictureAnalysis.imageParam.hour.ToString().PadLeft(2, '0') + ":" + App._PictureAnalysis.imageParam.minute.ToString().PadLeft(2, '0') + ":" + App._PictureAnalysis.imageParam.second.ToString().PadLeft(2, '0');
                wordReportData.emiss = (App._PictureAnalysis.imageParam.emiss / 100.0).ToString("F2");
                wordReportData.humidity = App._PictureAnalysis.imageParam.Humidity + "%";
                wordReportData.distance = UnitTransfer.DistanceTransfer(App._PictureAnalysis.imageParam.distance, _currDistanceUnit);
                wordReportData.environmentT = UnitTransfer.TempTransferS((double)App._PictureAnalysis.imageParam.Ambient / 10, _currTempUnit);
                float maxT = float.MinValue;
                float minT = float.MaxValue;
                for (int i = 0; i < App._PictureAnalysis.TempData.Length; i++)
                {
                    if (App._PictureAnalysis.TempData[i] > maxT)
                    {
                        maxT = App._PictureAnalysis.TempData[i];
                    }
                    if (App._PictureAnalysis.TempData[i] < minT)
                    {
                        minT = App._PictureAnalysis.TempData[i];
                    }
                }
                wordReportData.maxT = UnitTransfer.TempTransferS(maxT, _currTempUnit);
                wordReportData.minT = UnitTransfer.TempTransferS(minT, _currTempUnit);

                wordReportData.comment = App._PictureAnalysis.imageParam.remark;

                // Audio, when present, is written to TempAudio\<index>.wav. An older file of that
                // name is deleted first, because CreateNew fails on an existing file.
                byte[] buf = App._PictureAnalysis.GetAudioData();
                if (buf != null)
                {
                    string path = AppDomain.CurrentDomain.BaseDirectory + "TempAudio\\";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    string file = path + index + ".wav";
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                    using (FileStream rstream = new FileStream(file, FileMode.CreateNew))
                    {
                        rstream.Write(buf, 0, buf.Length);
                    }
                    wordReportData.audioFilePath = file;
                }
                App._PictureAnalysis.ClosePicture();
            }
        }

        /// <summary>
        /// Opens FileName and renders the IR image with analysers, as LoadPDFReportFile does. It
        /// builds the analyser rows and appends a new Word entry with its control. Returns false
        /// and adds nothing when FileName is empty or the picture fails to open. The metadata is
        /// filled in later by LoadWordReportFileForInformation.
        /// </summary>
        public bool LoadWordReportFileForImage()
        {
            if (!string.IsNullOrEmpty(FileName))
            {
                if (App._PictureAnalysis.OpenPicture(FileName) > 0)
                {
                    WordReportDataTempalte wordReportData = new WordReportDataTempalte();
                    wordReportData.filePath = FileName;

                    PictureAnalysisPanel.Width = App._PictureAnalysis.imageParam.imageWidth * ratio;
                    PictureAnalysisPanel.Height = App._PictureAnalysis.imageParam.imageHeight * ratio;
                    PictureAnalysisPanel.Margin = new Thickness(-PictureAnalysisPanel.Width - 50, 0, 0, 0);
                    PictureAnalysisPanel.UpdateLayout();

                    remarkControl1.ClearAllStaticLabel();
                    remarkControl1.ClearAllMarks();
                    remarkControl1.ClearAllSpecialMarks();
                    measureControl1.ClearAllAnalysers();
                    analyserList.Clear();

                    ImageBrush vlImage = null;
                    if (App._PictureAnalysis.imageParam.vlBuffer > 0)
                    {
                        if (App._PictureAnalysis.imageParam.vlFormat == PictureAnalysisFactory.vlRGBDataFormat)
                        {
                            byte[] srcData = App._PictureAnalysis.vlData;
                            vlImage = new ImageBrush(new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.vlWidth,
                                                                                        App._PictureAnalysis.imageParam.vlHeight,
                                                                                        96, 96, PixelFormats.Bgr24,
                                                                                        null,
                                                                                        srcData,
                                                                                        App._PictureAnalysis.imageParam.vlWidth * 3)));
                            vlImage.Stretch = Stretch.Fill;
                        }
                        else
                        {
                            using (MemoryStream ms = new MemoryStream(App._PictureAnalysis.vlData))
                            {
                                System.Drawing.Bitmap img = new System.Drawing.Bitmap(ms);
                                IntPtr ptr = img.GetHbitmap(); //obtain the Hbitmap
                                vlImage = new ImageBrush(System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                                                                                            ptr,
                                                                                                            IntPtr.Zero,
                                                                                                            Int32Rect.Empty,
                                                                                                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));
                                vlImage.Stretch = Stretch.Fill;
                                DeleteObject(ptr);
                            }
                        }


                    }
                    wordReportData.vlImage = vlImage;


                    WriteableBitmap bm =
                               new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth,
                                   App._PictureAnalysis.imageParam.imageHeight,
                                   96, 96, PixelFormats.Indexed8,
                                   PaletteManager.GetPalette(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK),
                                   App._PictureAnalysis.Y8Data,
                                   App._PictureAnalysis.imageParam.imageWidth));
                    ImageBrush irImage = new ImageBrush(bm);
                    irImage.Stretch = Stretch.Fill;

                    if (RefreshAnalysers())
                    {
                        measureControl1.Background = irImage;
                        measureControl1.UpdateLayout();
                        remarkControl1.UpdateLayout();
                        ImageBrush grabedIrImage = GrabIRImageWithAnalysers();
                        wordReportData.irImage = grabedIrImage;

                    }
                    else
                    {
                        wordReportData.irImage = irImage;
                    }

                    // The same rows as the PDF analyser table, but without the reportDataList
                    // records; here the DeltaTwo values use a literal 10 for both the maximum and
                    // the minimum.
                    List<KeyValuePair<string, string>> analyserDataList = new List<KeyValuePair<string, string>>();
                    for (int i = 0; i < analyserList.Count; i++)
                    {
                        switch (analyserList[i].dwFormat)
                        {
                            case (int)AnalyserType.Spot:
                                KeyValuePair<string, string> analyserData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Temp_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(analyserList[i].MaxT, _currTempUnit));
                                analyserDataList.Add(analyserData);

                                break;
                            case (int)AnalyserType.DeltaTwo:
                                analyserData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Delta_Msg"].ToString(),
                                        (((int)(UnitTransfer.TempTransferF(analyserList[i].MaxT, _currTempUnit) * 10) / 10.0f - (int)(UnitTransfer.TempTransferF(analyserList[i].MinT, _currTempUnit) * 10) / 10.0f).ToString("F1") + UnitTransfer.GetTempUnit(_currTempUnit)));
                                analyserDataList.Add(analyserData);

                                analyserData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MaxT_Msg"].ToString(),
                                        (((int)(UnitTransfer.TempTransferF(analyserList[i].MaxT, _currTempUnit) * 10) / 10.0f).ToString("F1") + UnitTransfer.GetTempUnit(_currTempUnit)));
                                analyserDataList.Add(analyserData);


                                analyserData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MinT_Msg"].ToString(),
                                        (((int)(UnitTransfer.TempTransferF(analyserList[i].MinT, _currTempUnit) * 10) / 10.0f).ToString("F1") + UnitTransfer.GetTempUnit(_currTempUnit)));
                                analyserDataList.Add(analyserData);
                                break;
                            default:
                                analyserData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MaxT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(analyserList[i].MaxT, _currTempUnit));
                                analyserDataList.Add(analyserData);


                                analyserData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_MinT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(analyserList[i].MinT, _currTempUnit));
                                analyserDataList.Add(analyserData);


                                analyserData = new KeyValuePair<string, string>(
                                        analyserList[i].description + Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_AvgT_Msg"].ToString(),
                                        UnitTransfer.TempTransferS(analyserList[i].AvgT, _currTempUnit));
                                analyserDataList.Add(analyserData);
                                break;
                        }
                    }
                    wordReportData.Analysers = analyserDataList;

                    // The decoder is closed before the entry and its control are added.
                    App._PictureAnalysis.ClosePicture();

                    _wordReportImagesList.Add(wordReportData);

                    WordReportImageControl item = new WordReportImageControl();
                    item.SelectionChanged += new EventHandler(item_SelectionChanged);
                    item.OnItemDeleted += new EventHandler(item_OnItemDeleted);
                    item.DataContext = wordReportData;
                    item.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    item.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    WordReportImagesContainer.Children.Add(item);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the control and its entry together and clears the selection.
        /// </summary>
        void item_OnItemDeleted(object sender, EventArgs e)
        {
            WordReportImageControl item = sender as WordReportImageControl;
            WordReportImagesContainer.Children.Remove(item);
            _wordReportImagesList.Remove(item.DataContext as WordReportDataTempalte);
            _selectedWordReportImageControl = null;
        }

        /// <summary>
        /// Keeps a single selected item by deselecting the previous one.
        /// </summary>
        void item_SelectionChanged(object sender, EventArgs e)
        {
            WordReportImageControl item = sender as WordReportImageControl;
            if (_selectedWordReportImageControl != item)
            {
                if (_selectedWordReportImageControl != null)
                {
                    _selectedWordReportImageControl.Selected = false;
                }
                _selectedWordReportImageControl = item;
            }
        }

        /// <summary>
        /// A click that reaches the container clears the selection.
        /// </summary>
        private void WordReportImagesContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_selectedWordReportImageControl != null)
            {
                _selectedWordReportImageControl.Selected = false;
                _selectedWordReportImageControl = null;
            }
        }

        /// <summary>
        /// Lays out the Word items in a grid through their margins, using the first item's size for
        /// all of them. Columns = (view width - 10) / (item width + 10), with a minimum of 1. Item
        /// i sits in row i / columns and column i % columns, 10 units from the edges and from each
        /// other. Example: a width of 500 and items 110 wide give 4 columns, so item 5 sits at x =
        /// 130 in row 1.
        /// </summary>
        private void WordReportImagesContainer_LayoutUpdated(object sender, EventArgs e)
        {
            int num = WordReportImagesContainer.Children.Count;
            if (num > 0)
            {
                double itemWidth = (WordReportImagesContainer.Children[0] as WordReportImageControl).ActualWidth;
                double itemHeight = (WordReportImagesContainer.Children[0] as WordReportImageControl).ActualHeight;
                double width = WordReportImagesView.ActualWidth;

                int cp = (int)((width - 10) / (10 + itemWidth));
                if (cp < 1)
                {
                    cp = 1;
                }
                int row = -1, col = -1;
                double x = 0, y = 0;
                for (int i = 0; i < num; i++)
                {
                    WordReportImageControl item = WordReportImagesContainer.Children[i] as WordReportImageControl;
                    int currRow = i / cp;
                    col = i % cp;
                    x = 10 + (itemWidth + 10) * col;
                    if (row != currRow)
                    {
                        row = currRow;
                        y = 10 + (10 + itemHeight) * row;
                    }
                    item.Margin = new Thickness(x, y, 0, 0);
                }
            }
        }

        /// <summary>
        /// Switches between PDF and Word modes. Both side panels are opened, the panels of the
        /// other mode are hidden, and the data of the mode being left is discarded: the Word
        /// entries when going to PDF, the pages when going to Word. Choosing the current mode does
        /// nothing.
        /// </summary>
        public void switchReport(OutputReportType reportType)
        {
            if (reportType != _OutputReportType)
            {
                _OutputReportType = reportType;
                if (!LeftPanelOpen)
                {
                    LeftPanelOpen = true;
                }
                if (!RightPanelOpen)
                {
                    RightPanelOpen = true;
                }
                if (_OutputReportType == OutputReportType.PDF)
                {
                    RightPanel.Visibility = System.Windows.Visibility.Visible;
                    BrowserPanel.Visibility = System.Windows.Visibility.Visible;
                    WordPanel.Visibility = System.Windows.Visibility.Collapsed;
                    LeftClose.Visibility = System.Windows.Visibility.Visible;
                    WordReportImagesReset();
                }
                else if (_OutputReportType == OutputReportType.Word)
                {
                    // Hidden rather than Collapsed, so these panels keep their layout space in
                    // Word mode.
                    RightPanel.Visibility = System.Windows.Visibility.Hidden;
                    BrowserPanel.Visibility = System.Windows.Visibility.Hidden;
                    WordPanel.Visibility = System.Windows.Visibility.Visible;
                    LeftClose.Visibility = System.Windows.Visibility.Hidden;
                    Reset();
                }
            }
        }
    }
}
