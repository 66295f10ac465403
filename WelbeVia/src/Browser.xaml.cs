/*
 * Presents the picture library under App._ImageRootDir. Initial builds a directory tree up to
 * three levels deep, and TreatXML reconciles the XML cache with the files on disk into
 * App._ALLImages. Choosing a node runs DirChanged, which filters App._ALLImages into
 * _CurrShowImages for that folder and its subfolders, sorts it with DataSort and pages it into
 * either the thumbnail grid or the text list; both views share _CurrPageImagesCount. Thumbnails
 * are built one at a time in idle-priority dispatcher callbacks, each of which opens, reads and
 * closes a picture through the shared App._PictureAnalysis. Initial must run before DirChanged
 * because it sets _CurrDir, and UserControl_Loaded wires the page-control, storyboard and
 * import-panel handlers that the rest of the class relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Input;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;

namespace WelbeVia
{
    public partial class Browser : UserControl
    {
        /// <summary>
        /// The version check below reads importControl and its tab control, so InitializeComponent
        /// must run first to create them from the XAML.
        /// </summary>
        public Browser()
        {
            this.InitializeComponent();
            // Any version other than Standred hides the first FTP tab, selects the second one and
            // shows the IP address field.
            if (App._SoftwareVersion != VersionType.Standred)
            {
                (this.importControl.ftp_tabControl.Items[0] as TabItem).Visibility = System.Windows.Visibility.Collapsed;
                this.importControl.ftp_tabControl.SelectedIndex = 1;
                this.importControl.ftp_ipaddress.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #region About analyser
        /// <summary>
        /// RefreshShowImages raises OnHittestOff before it queues a non-empty page of thumbnails.
        /// It raises OnHittestOn from the callback queued last. That callback raises it even when
        /// its own picture fails to open or its rebuild is out of date, because the check on last1
        /// sits outside the ret test.
        /// </summary>
        public event EventHandler OnHittestOn = null;
        public event EventHandler OnHittestOff = null;
        #endregion
        #region
        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap returns for a visible-light thumbnail, once
        /// a BitmapSource has been made from it.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        #endregion
        #region filed object
        /// <summary>
        /// Records which splitter button was pressed between mouse down and mouse up, so that
        /// Layout_MouseLeave knows which button's colour to reset if the pointer leaves the layout
        /// mid-press.
        /// </summary>
        private enum DragType
        {
            None,
            LeftMove,
            RightMove
        }
        /// <summary>
        /// The member order must match the item order of SortShow, because
        /// SortShow_SelectionChanged casts SelectedIndex straight to this enum. Reordering either
        /// side makes the selection sort by the wrong key.
        /// </summary>
        private enum SortType
        {
            Name,
            FileSize,
            ModifyTime,
            SlapTime,
            Device,
            ImportantLevel
        }
        /// <summary>
        /// This is the 300 ms double-click window for the text list. The timer runs while a first
        /// click is pending. Elapsed fires on a pool thread and only stops the timer.
        /// </summary>
        private System.Timers.Timer _doubleClickTimer = new System.Timers.Timer();
        /// <summary>
        /// Holds the records of the selected folder in display order, and both views page through
        /// it. DataSort replaces it with a new list, while DirChanged clears and refills it in
        /// place.
        /// </summary>
        private List<ImageFileDataTemplate> _CurrShowImages = new List<ImageFileDataTemplate>();
        /// <summary>
        /// Holds the tree node whose files are shown. It stays null until Initial assigns the root.
        /// DirChanged rebuilds the folder path from its Level, Parent, DirTxt and the root's Tag.
        /// </summary>
        private DirDataTemplate _CurrDir = null;
        /// <summary>
        /// Items per page for whichever view was paged last. ListPageChanged and ImagePageChanged
        /// both overwrite it, so RefreshShowList and RefreshShowImages rely on the matching
        /// PageChanged having run since the view was last switched.
        /// </summary>
        private int _CurrPageImagesCount = 0;
        /// <summary>
        /// Raised on every thumbnail rebuild, so callbacks queued for an earlier page can tell
        /// they are out of date.
        /// </summary>
        private int _showImagesVersion = 0;
        /// <summary>
        /// These panel flags flip on mouse up, before the storyboard finishes. The Completed
        /// handlers read them to choose BrowserPanel's margins.
        /// </summary>
        private bool LeftOpen = true;
        private bool RightOpen = true;
        private SortType _SortIndex = SortType.Name;
        /// <summary>
        /// Holds the selected import menu entry, or -1 for none. Entry n is importMenu.Children[n +
        /// 3].
        /// </summary>
        private int _currImportMenu = -1;
        private DragType _DragType = DragType.None;
        /// <summary>
        /// True while the import panel is open. It is toggled only at the end of
        /// import_MouseLeftButtonDown.
        /// </summary>
        private bool _importOn = false;
        #endregion
        #region Event
        /// <summary>
        /// OnSelectionChanged passes the chosen ImageFileDataTemplate as sender.
        /// OnSelectionAnalysis passes the file's full path string. Both pass null event args.
        /// </summary>
        public event EventHandler OnSelectionChanged;
        public event EventHandler OnSelectionAnalysis;
        #endregion
        #region Property
        /// <summary>
        /// Builds a fresh list on each read. The list holds only the records of the current folder
        /// whose GPSOn is true, in the current sort order, and skips null entries. Changing the
        /// returned list does not change the view.
        /// </summary>
        public List<ImageFileDataTemplate> CurrShowImages
        {
            get
            {
                List<ImageFileDataTemplate> templist = new List<ImageFileDataTemplate>();
                for (int i = 0; i < _CurrShowImages.Count; i++)
                {
                    ImageFileDataTemplate imageData = _CurrShowImages[i];
                    if (imageData == null)
                    {
                        continue;
                    }
                    if (imageData.GPSOn == true)
                    {
                        templist.Add(imageData);
                    }
                }
                return templist;
            }
        }
        #endregion
        #region common
        /// <summary>
        /// Registers the double-click timer, the completion handlers of the panel and import
        /// storyboards, the two page controls, the info panel and the import control. The
        /// storyboards must exist in Resources under these keys, or the cast yields null and the
        /// subscription throws.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this._doubleClickTimer.Interval = 300;
            this._doubleClickTimer.Elapsed += new System.Timers.ElapsedEventHandler(_doubleClickTimer_Elapsed);
            (this.Resources["LeftClose"] as Storyboard).Completed += new EventHandler(LeftClose_Completed);
            (this.Resources["LeftOpen"] as Storyboard).Completed += new EventHandler(LeftOpen_Completed);
            (this.Resources["RightClose"] as Storyboard).Completed += new EventHandler(RightClose_Completed);
            (this.Resources["RightOpen"] as Storyboard).Completed += new EventHandler(RightOpen_Completed);
            (this.Resources["importOff"] as Storyboard).Completed += new EventHandler(importOff_Completed);
            (this.Resources["importControlOn"] as Storyboard).Completed += new EventHandler(importControlOn_Completed);
            (this.Resources["importControlOff"] as Storyboard).Completed += new EventHandler(importControlOff_Completed);
            imagePageControl.OnPageChanged += new EventHandler(pageControl_OnPageChanged);
            listPageControl.OnPageChanged += new EventHandler(listPageControl_OnPageChanged);
            ImageIfo.OnControlChanged += new ControlChangedHandler(ImageIfo_OnControlChanged);
            this.importControl.OnDownloadCompleted += new EventHandler(importControl_OnDownloadCompleted);
            this.importControl.onControlExit += new EventHandler(importControl_onControlExit);
        }
        /// <summary>
        /// Re-sorts and re-pages whichever view is visible. It does nothing while the catalogue is
        /// empty. Both PageChanged paths recompute the page size from the current layout, so a
        /// resize made while the panel was hidden is picked up here.
        /// </summary>
        public void OpenPanel()
        {
            DirList.Focus();
            if (App._ALLImages != null && App._ALLImages.Count != 0)
            {
                DataSort(_SortIndex);
                if (ImagesContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    ImagePageChanged();
                }
                else
                {
                    ListPageChanged();
                }
            }
        }
        /// <summary>
        /// Tears the view down when the panel is left. It stops the pending double click, releases
        /// every thumbnail's images, empties both views and the info panel, resets the import menu
        /// highlight, closes an open import panel and raises OnStateClear.
        /// </summary>
        public void ClosePanel()
        {
            if (this._doubleClickTimer.Enabled == true)
            {
                this._doubleClickTimer.Stop();
            }

            ImageIfo.Dispose();

            ShowList.ItemsSource = null;
            if (ImagesContainer.Children.Count > 0)
            {
                for (int i = 0; i < ImagesContainer.Children.Count; i++)
                {
                    // The cast assumes the container holds only Abbrev_Image tiles, which is all
                    // RefreshShowImages adds.
                    ImageFileDataTemplate fileData = (ImagesContainer.Children[i] as Abbrev_Image).DataContext as ImageFileDataTemplate;
                    if (fileData != null)
                        fileData.ImagesDispose();
                }
                ImagesContainer.Children.Clear();
            }

            ImageIfo.ClearAllData();
            ImageIfo.Data = null;
            if (_currImportMenu != -1)
            {
                (importMenu.Children[_currImportMenu + 3] as Border).Background = App.Current.Resources["res_button_normalC"] as SolidColorBrush;
                _currImportMenu = -1;
            }
            if (_importOn == true)
            {
                // A null event argument is passed here, which the closing branch of
                // import_MouseLeftButtonDown tolerates because it never reads e. The _importOn
                // guard makes sure that is the branch taken.
                import_MouseLeftButtonDown(import, null);
            }
            if (OnStateClear != null)
            {
                OnStateClear(this, null);
            }
        }
        #endregion
        #region UI function
        /// <summary>
        /// Shows one page of _CurrShowImages in the list. Example: 47 items, 10 per page, page 4
        /// gives start 40; 50 &lt; 47 fails, so count is 7. Page 2 gives start 20 and count 10. A
        /// start beyond the end yields a count of zero or less, and the list stays empty.
        /// </summary>
        private void RefreshShowList()
        {
            int CurrPage = this.listPageControl.CurrPage;
            int start = _CurrPageImagesCount * CurrPage;
            int count = 0;
            if (start + _CurrPageImagesCount < _CurrShowImages.Count)
            {
                count = _CurrPageImagesCount;
            }
            else
            {
                count = _CurrShowImages.Count - start;
            }
            // The old bound collection is emptied before a new one replaces it, so nothing still
            // holding the old collection keeps showing the previous page.
            if (this.ShowList.ItemsSource != null)
            {
                (this.ShowList.ItemsSource as System.Collections.ObjectModel.ObservableCollection<ImageFileDataTemplate>).Clear();
            }
            System.Collections.ObjectModel.ObservableCollection<ImageFileDataTemplate> list = new System.Collections.ObjectModel.ObservableCollection<ImageFileDataTemplate>();
            for (int i = 0; i < count; i++)
            {
                list.Add(_CurrShowImages[start + i]);
            }  
            this.ShowList.ItemsSource = list;
        }
        /// <summary>
        /// Computes the ceiling of Count / imagesPerPage, with a minimum of 1. For example, 47
        /// items at 10 per page gives 5 pages, 40 gives 4, and an empty folder still reports 1 page
        /// so the page control has a page 0.
        /// </summary>
        private int CalcListPagesCount(int imagesPerPage)
        {
            if (_CurrShowImages.Count == 0)
            {
                return 1;
            }
            else if (_CurrShowImages.Count % imagesPerPage == 0)
            {
                return _CurrShowImages.Count / imagesPerPage;
            }
            return _CurrShowImages.Count / imagesPerPage + 1;
        }
        /// <summary>
        /// Subtracts 35 pixels from the list's height and divides by a 25-pixel row, truncating. A
        /// height of 300 gives 265 / 25 = 10 rows. It reads ActualHeight, so it only reflects the
        /// current layout after a layout pass.
        /// </summary>
        private int CalcListControlsCount()
        {
            double height = this.ShowList.ActualHeight - 35;
            return (int)(height / 25);
        }
        /// <summary>
        /// Ends the double-click window, so the next click after 300 ms starts a new one.
        /// </summary>
        void _doubleClickTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _doubleClickTimer.Stop();
        }
        /// <summary>
        /// Recomputes the rows per page and the page count, keeps the current page if it still
        /// exists, and then redraws the list.
        /// </summary>
        private void ListPageChanged()
        {
            _CurrPageImagesCount = CalcListControlsCount();
            int CurrPage = this.listPageControl.CurrPage;
            this.listPageControl.PagesCount = CalcListPagesCount(_CurrPageImagesCount);
            // If the current page no longer exists under the new page size, the page is derived
            // from the first item still shown, rounding down. For example, first item 20 at 10 per
            // page gives page 2, and 25 gives page 2 as well. With nothing shown, the view goes back to
            // page 0.
            if (CurrPage >= this.listPageControl.PagesCount)
            {
                if (this.ShowList.ItemsSource == null || (this.ShowList.ItemsSource as System.Collections.ObjectModel.ObservableCollection<ImageFileDataTemplate>).Count == 0)
                {
                    this.listPageControl.CurrPage = 0;
                }
                else
                {
                    // IndexOf finds the first shown record in the re-sorted list. Its page under
                    // the new size is index / _CurrPageImagesCount.
                    int index = _CurrShowImages.IndexOf((this.ShowList.ItemsSource as System.Collections.ObjectModel.ObservableCollection<ImageFileDataTemplate>)[0]);
                    this.listPageControl.CurrPage = index / _CurrPageImagesCount;
                }
            }
            else
            {
                this.listPageControl.CurrPage = CurrPage;
            }
            RefreshShowList();
        }
        void listPageControl_OnPageChanged(object sender, EventArgs e)
        {
            ListPageChanged();
        }

        /// <summary>
        /// Releases the images of every tile before clearing the grid. The two collect-and-wait
        /// rounds run finalizers and then collect the objects those finalizers let go, before the
        /// next page allocates new bitmaps.
        /// </summary>
        private void ClearShowImages()
        {
            if (this.ImagesContainer.Children.Count > 0)
            {
                for (int i = 0; i < this.ImagesContainer.Children.Count; i++)
                {
                    ImageFileDataTemplate fileData = (this.ImagesContainer.Children[i] as Abbrev_Image).DataContext as ImageFileDataTemplate;
                    if (fileData != null)
                        fileData.ImagesDispose();
                }
                this.ImagesContainer.Children.Clear();
            }
            GC.Collect();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Rebuilds the thumbnail grid for the current page. The slice arithmetic is the same as in
        /// RefreshShowList. Each tile is queued as its own dispatcher callback at ApplicationIdle,
        /// so tiles appear one by one after pending input and rendering. Every callback compares
        /// the version taken here with the field, so a rebuild started later makes the earlier
        /// callbacks inert.
        /// </summary>
        private void RefreshShowImages()
        {
            int CurrPage = this.imagePageControl.CurrPage;
            ClearShowImages();
            int version = ++_showImagesVersion;
            int start = _CurrPageImagesCount * CurrPage;
            int count = 0;
            if (start + _CurrPageImagesCount < _CurrShowImages.Count)
            {
                count = _CurrPageImagesCount;
            }
            else
            {
                count = _CurrShowImages.Count - start;
            }
            if (count > 0 && OnHittestOff != null)
            {
                OnHittestOff(this, null);
            }
            // The record and the last flag are passed as BeginInvoke arguments, not captured. Each
            // callback therefore receives the values from queueing time, even if the loop moves on
            // or _CurrShowImages is replaced by a sort.
            bool last = false;
            for (int i = 0; i < count; i++)
            {
                if (i == count - 1)
                {
                    last = true;
                }
                Action<ImageFileDataTemplate, bool> createAction = delegate(ImageFileDataTemplate fileData, bool last1)
                {
                            // All callbacks share App._PictureAnalysis, which holds one open
                            // picture at a time. The open, the reads of imageParam, Y8Data and
                            // vlData, and ClosePicture must all happen inside the same callback.
                            // They do not interleave, because dispatcher callbacks run one after
                            // another on the UI thread.
                            // A callback from an earlier rebuild builds nothing.
                            int ret = version == _showImagesVersion ? App._PictureAnalysis.OpenPictureForImage(fileData.FileFullName) : 0;
                            if (ret > 0)
                            {
                                // The infrared image is an Indexed8 bitmap built from Y8Data, with
                                // one byte per pixel, so its stride equals imageWidth. Its palette
                                // comes from PaletteManager, selected by palette_idx and by
                                // OpenPicOK cast to PaletteType.
                                fileData.irImage = new ImageBrush(new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth,
                                                                                      App._PictureAnalysis.imageParam.imageHeight,
                                                                                      96, 96,
                                                                                      System.Windows.Media.PixelFormats.Indexed8,
                                                                                      PaletteManager.GetPalette(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK), App._PictureAnalysis.Y8Data,
                                                                                      App._PictureAnalysis.imageParam.imageWidth)));
                                fileData.irImage.Stretch = Stretch.Fill;


                                // A positive vlBuffer means the picture carries a visible-light
                                // image, which is shrunk to a fixed 160 × 120 thumbnail.
                                if (App._PictureAnalysis.imageParam.vlBuffer > 0)
                                {
                                    //整图统一缩放到160*120
                                    int width = 160;
                                    int height = 120;

                                    // Raw RGB data is scaled by nearest-neighbour sampling. With a
                                    // 640 × 480 source, ScaleX and ScaleY are both 4, and output
                                    // pixel (10, 5) reads source offset (int)(4 × 5 × 640) + 40 =
                                    // 12840, times 3 bytes. The three bytes are copied unchanged
                                    // and read as Bgr24.
                                    if (App._PictureAnalysis.imageParam.vlFormat == PictureAnalysisFactory.vlRGBDataFormat)
                                    {
                                        byte[] data = new byte[width * height * 3];
                                        float ScaleX = (float)App._PictureAnalysis.imageParam.vlWidth / width;
                                        float ScaleY = (float)App._PictureAnalysis.imageParam.vlHeight / height;
                                        byte[] bData = App._PictureAnalysis.vlData;
                                        for (int y = 0; y < height; y++)
                                        {
                                            for (int x = 0; x < width; x++)
                                            {
                                                int index = (y * width + x) * 3;
                                                int tempIndex = ((int)(ScaleY * y * App._PictureAnalysis.imageParam.vlWidth) + (int)(x * ScaleX)) * 3;
                                                data[index] = bData[tempIndex];
                                                data[index + 1] = bData[tempIndex + 1];
                                                data[index + 2] = bData[tempIndex + 2];
                                            }
                                        }
                                        WriteableBitmap vlbitmap = new WriteableBitmap(BitmapSource.Create(width,
                                                                                      height,
                                                                                      96, 96,
                                                                                      System.Windows.Media.PixelFormats.Bgr24,
                                                                                      null, data,
                                                                                      width * 3));
                                        fileData.vlImage = new ImageBrush(vlbitmap);
                                        fileData.vlImage.Stretch = Stretch.Fill;
                                        data = null;
                                    }
                                    else
                                    {
                                        // Any other format is decoded by System.Drawing from the
                                        // vlData bytes and shrunk with GetThumbnailImage. It is
                                        // then turned into a WPF source through a GDI bitmap
                                        // handle, which DeleteObject releases right after.
                                        using (MemoryStream stream = new MemoryStream(App._PictureAnalysis.vlData))
                                        {
                                            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream);
                                            System.Drawing.Bitmap obj = (System.Drawing.Bitmap)bitmap.GetThumbnailImage(width, height, null, IntPtr.Zero);
                                            IntPtr imagePtr = obj.GetHbitmap();
                                            fileData.vlImage = new ImageBrush(Imaging.CreateBitmapSourceFromHBitmap(imagePtr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()));
                                            fileData.vlImage.Stretch = Stretch.Fill;
                                            DeleteObject(imagePtr);
                                        }
                                    }
                                }

                                // A tile is created only when the picture opened, so a page with
                                // unreadable files shows fewer tiles than its count.
                                Abbrev_Image image = new Abbrev_Image();
                                image.Margin = new Thickness(10, 10, 10, 10);
                                image.SelectionChanged += new EventHandler(image_SelectionChanged);
                                image.OnSelectionDoubleClick += new EventHandler(image_OnSelectionDoubleClick);
                                image.DataContext = fileData;
                                this.ImagesContainer.Children.Add(image);
                                // Closing here, after the last read of App._PictureAnalysis, frees
                                // the shared analyser for the next queued callback.
                                App._PictureAnalysis.ClosePicture();
                            }
                    if (last1 && OnHittestOn != null)
                    {
                                OnHittestOn(this, null);
                    }
                };
                // ApplicationIdle runs each callback only after higher-priority dispatcher work. A
                // page of many tiles therefore doesn't block input while it fills.
                this.Dispatcher.BeginInvoke((Delegate)createAction, System.Windows.Threading.DispatcherPriority.ApplicationIdle, _CurrShowImages[start + i], last);
            }
            
        }
        #region data function
        /// <summary>
        /// Reconciles the cached records with the folder tree. Only a root node (Level 0) is
        /// scanned: its own files, its children's and its grandchildren's. For any other level the
        /// disk list stays empty and every cached record is dropped. Example: cache holds A and B,
        /// disk has B and C, so A is removed and C is parsed and added if it opens, giving [B, C].
        /// </summary>
        private void TreatXML(DirDataTemplate data)
        {
            //相册中文件集合
            List<ImageFileDataTemplate> tempList = this.LoadImagesXML();
            //图片目录下所有的文件
            List<string> tempFilesList = new List<string>();
            string parentdir = "";
            if (data.Level == 0)
            {
                parentdir = (data.Tag as string);
                string[] files = Directory.GetFiles(parentdir);
                for (int i = 0; i < files.Length; i++)
                {
                    tempFilesList.Add(files[i]);
                }
                for (int i = 0; i < data.Children.Count; i++)
                {
                    // Child paths are built from the root's Tag and the node names joined with a
                    // backslash, because child nodes carry no Tag of their own.
                    string subdir = parentdir + "\\" + data.Children[i].DirTxt;
                    files = Directory.GetFiles(subdir);
                    for (int j = 0; j < files.Length; j++)
                    {
                        tempFilesList.Add(files[j]);
                    }
                    for (int j = 0; j < data.Children[i].Children.Count; j++)
                    {
                        string subsubdir = subdir + "\\" + data.Children[i].Children[j].DirTxt;
                        files = Directory.GetFiles(subsubdir);
                        for (int k = 0; k < files.Length; k++)
                        {
                            tempFilesList.Add(files[k]);
                        }
                    }
                }
            }
            //去掉图片目录下文件列表中不存在的图片记录
            bool flag = true;
            // Matching uses exact, case-sensitive string equality of full paths, so a path cached
            // with different casing counts as missing and is parsed again.
            for (int i = 0; i < tempList.Count; i++)
            {
                flag = true;
                for (int j = 0; j < tempFilesList.Count; j++)
                {
                    if (tempList[i].FileFullName == tempFilesList[j])
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag == true)
                {
                    // Stepping i back after RemoveAt keeps the element that slid into slot i from
                    // being skipped.
                    tempList.RemoveAt(i);
                    i--;
                }
            }
            //检查tempFilesList中是否有不在tempList中的文件记录
            flag = true;
            for (int i = 0; i < tempFilesList.Count; i++)
            {
                flag = true;
                for (int j = 0; j < tempList.Count; j++)
                {
                    if (tempList[j].FileFullName == tempFilesList[i])
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                {
                    // A file that AddNewFileData cannot open gets no record, so non-picture files
                    // in the folders never reach App._ALLImages.
                    ImageFileDataTemplate fileData = AddNewFileData(tempFilesList[i] as string);
                    if (fileData != null)
                    {
                        tempList.Add(fileData);
                    }
                }
            }
            // The merged list replaces the whole catalogue, including records for any folders
            // outside the scanned tree.
            App._ALLImages = tempList;
            tempFilesList.Clear();
            parentdir = null;
        }
        /// <summary>
        /// Opens the picture header through OpenPictureForParam, where a result above zero means
        /// success, and copies its fields into a new record. It returns null when the open fails.
        /// ClosePicture is only reached on success, so the shared analyser is freed before
        /// returning.
        /// </summary>
        private ImageFileDataTemplate AddNewFileData(string filename)
        {
            int ret = App._PictureAnalysis.OpenPictureForParam(filename);
            if (ret > 0)
            {
                FileInfo info = new FileInfo(filename);
                ImageFileDataTemplate fileData = new ImageFileDataTemplate();
                // The name is the text before the first dot. For example, "IR_0001.jpg" gives
                // "IR_0001", and "a.b.jpg" gives "a".
                fileData.FileName = info.Name.Split(new Char[] { '.' })[0];
                fileData.FileFullName = filename;
                // The size is in MiB with two decimals: 3,145,728 bytes becomes "3.00MB". Sorting
                // by FileSize compares the number in this text.
                fileData.FileSize = (info.Length / 1024.0 / 1024.0).ToString("F2") + "MB";
                fileData.irDeviceSize = App._PictureAnalysis.imageParam.imageWidth + "*" + App._PictureAnalysis.imageParam.imageHeight;
                fileData.ModifyTime = info.LastWriteTime;
                // The header fields go straight into DateTime. A field out of range, such as month
                // 0, throws ArgumentOutOfRangeException, and the capture time keeps its default.
                try
                {
                    fileData.CreateTime = new System.DateTime(App._PictureAnalysis.imageParam.year,
                                                             App._PictureAnalysis.imageParam.month,
                                                             App._PictureAnalysis.imageParam.day,
                                                             App._PictureAnalysis.imageParam.hour,
                                                             App._PictureAnalysis.imageParam.minute,
                                                             App._PictureAnalysis.imageParam.second);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                fileData.Device = App._PictureAnalysis.Device;
                fileData.ImportantLevel = App._PictureAnalysis.imageParam.ImportantLevel;
                fileData.vlDeviceSize = App._PictureAnalysis.imageParam.vlWidth + "*" + App._PictureAnalysis.imageParam.vlHeight;
                fileData.Distance = App._PictureAnalysis.imageParam.distance;
                // The header's TMax and TMin are divided by 10. A stored 365 becomes 36.5.
                fileData.MaxT = App._PictureAnalysis.imageParam.TMax / 10.0f;
                fileData.MinT = App._PictureAnalysis.imageParam.TMin / 10.0f;
                fileData.Ambient = App._PictureAnalysis.imageParam.Ambient;
                fileData.Humidity = App._PictureAnalysis.imageParam.Humidity;
                fileData.Emiss = App._PictureAnalysis.imageParam.emiss;
                fileData.FusionType = App._PictureAnalysis.imageParam.fusion_type;
                // Fusion offsets, zooms and opacities are copied only when FusionType is positive.
                // Otherwise they keep their defaults.
                if (fileData.FusionType > 0)
                {
                    fileData.FusionIROffsetX = App._PictureAnalysis.imageParam.fusion_ir_offsetX;
                    fileData.FusionIROffsetY = App._PictureAnalysis.imageParam.fusion_ir_offsetY;
                    fileData.FusionIRZoomX = App._PictureAnalysis.imageParam.fusion_ir_zoomX;
                    fileData.FusionIRZoomY = App._PictureAnalysis.imageParam.fusion_ir_zoomY;
                    fileData.FusionIROpacity = App._PictureAnalysis.imageParam.fusion_ir_opacity;
                    fileData.FusionVLOffsetX = App._PictureAnalysis.imageParam.fusion_vl_offsetX;
                    fileData.FusionVLOffsetY = App._PictureAnalysis.imageParam.fusion_vl_offsetY;
                    fileData.FusionVLZoomX = App._PictureAnalysis.imageParam.fusion_vl_zoomX;
                    fileData.FusionVLZoomY = App._PictureAnalysis.imageParam.fusion_vl_zoomY;
                    fileData.FusionVLOpacity = App._PictureAnalysis.imageParam.fusion_vl_opacity;
                }
                fileData.GPSOn = App._PictureAnalysis.imageParam.GPSOn;
                if (fileData.GPSOn == true)
                {
                    // The GPS text is "latitude,longitude", formatted with the invariant culture.
                    fileData.GPSTxt = App._PictureAnalysis.imageParam.GPSLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + App._PictureAnalysis.imageParam.GPSLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                fileData.Remark = App._PictureAnalysis.imageParam.remark;
                // Any positive audioTime marks the record as having audio. Zero or negative clears
                // it.
                if (App._PictureAnalysis.imageParam.audioTime > 0)
                {
                    fileData.audioOn = true;
                }
                else
                {
                    fileData.audioOn = false;
                }
                App._PictureAnalysis.ClosePicture();
                return fileData;
            }
            return null;
        }

        /// <summary>
        /// Reads the cache file from the application folder. Each child of the root element becomes
        /// one record, and its child elements are matched by name. Unknown elements are ignored,
        /// and missing ones leave the default. Dates and numbers are parsed with the current
        /// culture, matching how WriteImagesXML writes them. Malformed text throws to the caller,
        /// which in Initial is logged. A missing file gives an empty list.
        /// </summary>
        private List<ImageFileDataTemplate> LoadImagesXML()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + App._ImagesName))
            {
                List<ImageFileDataTemplate> list = new List<ImageFileDataTemplate>();
                XmlDocument xDoc = new XmlDocument();
                // A null resolver stops the loader from fetching any external resource the
                // document references.
                xDoc.XmlResolver = null;
                xDoc.Load(AppDomain.CurrentDomain.BaseDirectory + App._ImagesName);
                XmlElement xRoot = xDoc.DocumentElement;
                for (int i = 0; i < xRoot.ChildNodes.Count; i++)
                {
                    ImageFileDataTemplate fileData = new ImageFileDataTemplate();
                    XmlNode node = xRoot.ChildNodes[i];
                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        if (node.ChildNodes[j].Name == "FileName")
                        {
                            fileData.FileName = node.ChildNodes[j].InnerText;
                        }
                        if (node.ChildNodes[j].Name == "FileFullName")
                        {
                            fileData.FileFullName = node.ChildNodes[j].InnerText;
                        }
                        if (node.ChildNodes[j].Name == "ModifyTime")
                        {
                            fileData.ModifyTime = DateTime.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "CreateTime")
                        {
                            fileData.CreateTime = DateTime.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "Device")
                        {
                            fileData.Device = node.ChildNodes[j].InnerText;
                        }
                        if (node.ChildNodes[j].Name == "ImportantLevel")
                        {
                            fileData.ImportantLevel = int.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "FileSize")
                        {
                            fileData.FileSize = node.ChildNodes[j].InnerText;
                        }
                        if (node.ChildNodes[j].Name == "irDeviceSize")
                        {
                            fileData.irDeviceSize = node.ChildNodes[j].InnerText;
                        }
                        if (node.ChildNodes[j].Name == "MaxT")
                        {
                            fileData.MaxT = float.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "MinT")
                        {
                            fileData.MinT = float.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "Ambient")
                        {
                            fileData.Ambient = int.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "Humidity")
                        {
                            fileData.Humidity = int.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "Emiss")
                        {
                            fileData.Emiss = int.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "Distance")
                        {
                            fileData.Distance = int.Parse(node.ChildNodes[j].InnerText);
                        }
                        if (node.ChildNodes[j].Name == "vlDeviceSize")
                        {
                            fileData.vlDeviceSize = node.ChildNodes[j].InnerText;
                        }
                        if (node.ChildNodes[j].Name == "Remark")
                        {
                            fileData.Remark = node.ChildNodes[j].InnerText;
                        }
                        if (node.ChildNodes[j].Name == "audioOn")
                        {
                            if (node.ChildNodes[j].InnerText == "1")
                            {
                                fileData.audioOn = true;
                            }
                            else
                            {
                                fileData.audioOn = false;
                            }
                        }
                        if (node.ChildNodes[j].Name == "GPSOn")
                        {
                            if (node.ChildNodes[j].InnerText == "1")
                            {
                                fileData.GPSOn = true;
                            }
                            else
                            {
                                fileData.GPSOn = false;
                            }
                        }
                        if (node.ChildNodes[j].Name == "GPSTxt")
                        {
                            fileData.GPSTxt = node.ChildNodes[j].InnerText;
                        }
                    }
                    list.Add(fileData);
                }
                return list;
            }
            return new List<ImageFileDataTemplate>();
        }
        /// <summary>
        /// Deletes the cache first and writes a new one only when the catalogue has records, so an
        /// empty catalogue leaves no file and LoadImagesXML later returns an empty list. Fusion
        /// settings and paletteIndex are not written, so records restored from the cache carry
        /// defaults for them until their file is parsed again.
        /// </summary>
        public void WriteImagesXML()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + App._ImagesName))
            {
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + App._ImagesName);
            }
            if (App._ALLImages != null && App._ALLImages.Count > 0)
            {
                XmlDocument xDoc = new XmlDocument();
                XmlElement xRoot = xDoc.CreateElement("Images");
                xDoc.AppendChild(xRoot);
                for (int i = 0; i < App._ALLImages.Count; i++)
                {
                    XmlNode node = xDoc.CreateNode(XmlNodeType.Element, "Image", null);
                    XmlNode node1 = xDoc.CreateNode(XmlNodeType.Element, "FileName", null);
                    node1.InnerText = App._ALLImages[i].FileName;
                    node.AppendChild(node1);
                    XmlNode node2 = xDoc.CreateNode(XmlNodeType.Element, "FileFullName", null);
                    node2.InnerText = App._ALLImages[i].FileFullName;
                    node.AppendChild(node2);
                    XmlNode node3 = xDoc.CreateNode(XmlNodeType.Element, "ModifyTime", null);
                    // ModifyTime and CreateTime are written with the current culture's default
                    // format, which LoadImagesXML's DateTime.Parse reads back under the same
                    // culture.
                    node3.InnerText = App._ALLImages[i].ModifyTime.ToString();
                    node.AppendChild(node3);
                    XmlNode node4 = xDoc.CreateNode(XmlNodeType.Element, "CreateTime", null);
                    node4.InnerText = App._ALLImages[i].CreateTime.ToString();
                    node.AppendChild(node4);
                    XmlNode node5 = xDoc.CreateNode(XmlNodeType.Element, "Device", null);
                    node5.InnerText = App._ALLImages[i].Device;
                    node.AppendChild(node5);
                    XmlNode node6 = xDoc.CreateNode(XmlNodeType.Element, "ImportantLevel", null);
                    node6.InnerText = App._ALLImages[i].ImportantLevel.ToString();
                    node.AppendChild(node6);
                    XmlNode node7 = xDoc.CreateNode(XmlNodeType.Element, "FileSize", null);
                    node7.InnerText = App._ALLImages[i].FileSize;
                    node.AppendChild(node7);
                    XmlNode node9 = xDoc.CreateNode(XmlNodeType.Element, "irDeviceSize", null);
                    node9.InnerText = App._ALLImages[i].irDeviceSize;
                    node.AppendChild(node9);
                    XmlNode node10 = xDoc.CreateNode(XmlNodeType.Element, "MaxT", null);
                    node10.InnerText = App._ALLImages[i].MaxT.ToString();
                    node.AppendChild(node10);
                    XmlNode node11 = xDoc.CreateNode(XmlNodeType.Element, "MinT", null);
                    node11.InnerText = App._ALLImages[i].MinT.ToString();
                    node.AppendChild(node11);
                    XmlNode node12 = xDoc.CreateNode(XmlNodeType.Element, "Ambient", null);
                    node12.InnerText = App._ALLImages[i].Ambient.ToString();
                    node.AppendChild(node12);
                    XmlNode node13 = xDoc.CreateNode(XmlNodeType.Element, "Humidity", null);
                    node13.InnerText = App._ALLImages[i].Humidity.ToString();
                    node.AppendChild(node13);
                    XmlNode node14 = xDoc.CreateNode(XmlNodeType.Element, "Emiss", null);
                    node14.InnerText = App._ALLImages[i].Emiss.ToString();
                    node.AppendChild(node14);
                    XmlNode node15 = xDoc.CreateNode(XmlNodeType.Element, "Distance", null);
                    node15.InnerText = App._ALLImages[i].Distance.ToString();
                    node.AppendChild(node15);
                    XmlNode node16 = xDoc.CreateNode(XmlNodeType.Element, "vlDeviceSize", null);
                    node16.InnerText = App._ALLImages[i].vlDeviceSize;
                    node.AppendChild(node16);
                    XmlNode node17 = xDoc.CreateNode(XmlNodeType.Element, "Remark", null);
                    node17.InnerText = App._ALLImages[i].Remark;
                    node.AppendChild(node17);
                    XmlNode node18 = xDoc.CreateNode(XmlNodeType.Element, "audioOn", null);
                    // Booleans are stored as "1" or "0". LoadImagesXML treats any text other than
                    // "1" as false.
                    if (App._ALLImages[i].audioOn == true)
                    {
                        node18.InnerText = "1";
                    }
                    else
                    {
                        node18.InnerText = "0";
                    }
                    node.AppendChild(node18);
                    XmlNode nodeGPSOn = xDoc.CreateNode(XmlNodeType.Element, "GPSOn", null);
                    if (App._ALLImages[i].GPSOn == true)
                    {
                        nodeGPSOn.InnerText = "1";
                    }
                    else
                    {
                        nodeGPSOn.InnerText = "0";
                    }
                    node.AppendChild(nodeGPSOn);
                    XmlNode nodeGPSTxt = xDoc.CreateNode(XmlNodeType.Element, "GPSTxt", null);
                    nodeGPSTxt.InnerText = App._ALLImages[i].GPSTxt;
                    node.AppendChild(nodeGPSTxt);
                    xRoot.AppendChild(node);
                }
                xDoc.Save(AppDomain.CurrentDomain.BaseDirectory + App._ImagesName);
            }
        }
        /// <summary>
        /// Prepares the importer and builds the tree. When the root folder is missing, it creates
        /// the folder, shows a bare root and skips TreatXML. Otherwise it adds one node per
        /// subfolder and per sub-subfolder and reconciles the cache. Any exception is written to
        /// Log.txt and makes the result false. The finally block guarantees App._ALLImages is
        /// non-null either way.
        /// </summary>
        public bool Initial()
        {
            bool ret = true;
            try
            {
                this.importControl.AsyncInitial();
                if (!Directory.Exists(App._ImageRootDir))
                {
                    Directory.CreateDirectory(App._ImageRootDir);
                    DirDataTemplate root = new DirDataTemplate();
                    root.Parent = null;
                    root.Level = 0;
                    root.Tag = App._ImageRootDir;
                    // The display name is the last path segment: a root of "D:\Pictures\Album" is
                    // shown as "Album".
                    root.DirTxt = App._ImageRootDir.Substring(App._ImageRootDir.LastIndexOf('\\') + 1);
                    root.AddOn = System.Windows.Visibility.Visible;
                    root.DelOn = System.Windows.Visibility.Collapsed;
                    // Selected is a string flag, with "1" for the chosen node and "0" elsewhere.
                    // The root starts out chosen, matching _CurrDir.
                    root.Selected = "1";
                    Action<DirDataTemplate> showAction = delegate(DirDataTemplate dirData)
                    {
                        this.DirList.ItemsSource = new List<DirDataTemplate>() { dirData };
                        this.DirList.Focus();
                    };
                    // Binding the tree goes through the dispatcher so that it runs on the
                    // control's thread, after the current work.
                    this.Dispatcher.BeginInvoke((Delegate)showAction, root);
                    _CurrDir = root;
                }
                else
                {
                    string[] dirs = Directory.GetDirectories(App._ImageRootDir);
                    DirDataTemplate root = new DirDataTemplate();
                    root.Parent = null;
                    root.Level = 0;
                    root.Tag = App._ImageRootDir;
                    root.DirTxt = App._ImageRootDir.Substring(App._ImageRootDir.LastIndexOf('\\') + 1);
                    root.AddOn = System.Windows.Visibility.Visible;
                    root.DelOn = System.Windows.Visibility.Collapsed;
                    root.Selected = "1";
                    // Level 1 nodes get both add and delete buttons. Level 2 nodes get only
                    // delete, which keeps the tree at three levels to match the three cases
                    // DirChanged handles.
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        DirDataTemplate child = new DirDataTemplate();
                        child.Parent = root;
                        child.Level = 1;
                        child.DirTxt = dirs[i].Substring(dirs[i].LastIndexOf('\\') + 1);
                        child.AddOn = System.Windows.Visibility.Visible;
                        child.DelOn = System.Windows.Visibility.Visible;
                        root.AddChildren(child);
                        string[] subdirs = Directory.GetDirectories(dirs[i]);
                        for (int j = 0; j < subdirs.Length; j++)
                        {
                            DirDataTemplate subChild = new DirDataTemplate();
                            subChild.Parent = child;
                            subChild.Level = 2;
                            subChild.DirTxt = subdirs[j].Substring(subdirs[j].LastIndexOf('\\') + 1);
                            subChild.AddOn = System.Windows.Visibility.Collapsed;
                            subChild.DelOn = System.Windows.Visibility.Visible;
                            child.AddChildren(subChild);
                        }
                    }
                    Action<DirDataTemplate> showAction = delegate(DirDataTemplate dirData)
                    {
                        this.DirList.ItemsSource = new List<DirDataTemplate>() { dirData };
                        this.DirList.Focus();
                    };
                    this.Dispatcher.BeginInvoke((Delegate)showAction, root);
                    TreatXML(root);
                    _CurrDir = root;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message);
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Log.txt", "LoadDirFiles:" + ex.Message + Environment.NewLine);
                ret = false;
            }
            finally
            {
                if (App._ALLImages == null)
                {
                    App._ALLImages = new List<ImageFileDataTemplate>();
                }
            }
            return ret;
        }
        /// <summary>
        /// sender carries the full paths of the files just downloaded. For each path, the first
        /// record with that path is removed and the file is parsed again. A file that re-parses is
        /// appended; one that fails is simply removed. The folder view is then rebuilt once.
        /// </summary>
        private void importControl_OnDownloadCompleted(object sender, EventArgs e)
        {
            List<string> files = sender as List<string>;
            if (files != null && files.Count > 0)
            {
                for (int i = 0; i < files.Count; i++)
                {
                    for (int j = 0; j < App._ALLImages.Count; j++)
                    {
                        if (App._ALLImages[j].FileFullName == files[i])
                        {
                            App._ALLImages.RemoveAt(j);
                            break;
                        }
                    }
                    ImageFileDataTemplate fileData = AddNewFileData(files[i]);
                    if (fileData != null)
                    {
                        App._ALLImages.Add(fileData);
                    }
                }
                DirChanged();
            }
        }
        #endregion

        #region  图片分页中页面选择更改调用刷新函数
        /// <summary>
        /// The new modifier hides the inherited SizeChanged event with this method. It repages only
        /// when the first shown record or the number shown differs from what the current layout
        /// expects. Example: 3 × 2 tiles on page 1 expect start 6 and 6 tiles. If shrinking to 2 ×
        /// 2 makes the expected start 4, the page is rebuilt.
        /// </summary>
        public new void SizeChanged()
        {
            if (ImagesContainer.Visibility == System.Windows.Visibility.Visible)
            {
                int pageCount = CalcImageControlsCount();
                int start = pageCount * this.imagePageControl.CurrPage;
                int count = 0;
                if (start + pageCount <= _CurrShowImages.Count)
                {
                    count = pageCount;
                }
                else
                {
                    count = _CurrShowImages.Count - start;
                }
                int showCount = ImagesContainer.Children.Count;
                int firstIndex = 0;
                if (showCount > 0)
                {
                    // IndexOf returns -1 if the first tile's record has left the list, which never
                    // equals start and so forces a repage.
                    firstIndex = _CurrShowImages.IndexOf((ImagesContainer.Children[0] as Abbrev_Image).DataContext as ImageFileDataTemplate);
                }
                if (firstIndex != start || showCount != count)
                {
                    ImagePageChanged();
                }
            }
            else
            {
                int pageCount = CalcListControlsCount();
                int start = pageCount * this.listPageControl.CurrPage;
                int count = 0;
                if (start + pageCount <= _CurrShowImages.Count)
                {
                    count = pageCount;
                }
                else
                {
                    count = _CurrShowImages.Count - start;
                }
                int showCount = 0;
                if (this.ShowList.ItemsSource != null)
                {
                    showCount = (this.ShowList.ItemsSource as System.Collections.ObjectModel.ObservableCollection<ImageFileDataTemplate>).Count;
                }
                int firstIndex = 0;
                if (showCount > 0)
                {
                    firstIndex = _CurrShowImages.IndexOf((this.ShowList.ItemsSource as System.Collections.ObjectModel.ObservableCollection<ImageFileDataTemplate>)[0]);
                }
                if (firstIndex != start || showCount != count)
                {
                    ListPageChanged();
                }
            }
        }
        void pageControl_OnPageChanged(object sender, EventArgs e)
        {
            ImagePageChanged();
        }
        /// <summary>
        /// Computes the same ceiling as CalcListPagesCount, with a minimum of 1: 47 thumbnails at
        /// 16 per page gives 3 pages.
        /// </summary>
        private int CalcImagePagesCount(int imagesPerPage)
        {
            if (_CurrShowImages.Count == 0)
            {
                return 1;
            }
            else if (_CurrShowImages.Count % imagesPerPage == 0)
            {
                return _CurrShowImages.Count / imagesPerPage;
            }
            return _CurrShowImages.Count / imagesPerPage + 1;
        }
        /// <summary>
        /// Each tile cell takes 214 × 103 pixels of the browser panel, after the heights of the
        /// view-type and paging bars are subtracted. An area of 900 × 500 gives 4 columns (4.2
        /// truncated) × 4 rows (4.85 truncated) = 16 tiles.
        /// </summary>
        private int CalcImageControlsCount()
        {
            double width = this.BrowserPanel.ActualWidth;
            double height = this.BrowserPanel.ActualHeight - this.ImageShowTypePanel.Height - this.ImagePagesPanel.Height;

            int countWidth = (int)(width / 214);
            int countHeight = (int)(height / 103);

            return countWidth * countHeight;
        }
        /// <summary>
        /// This is the thumbnail counterpart of ListPageChanged. It recomputes tiles per page and
        /// the page count, keeps or re-derives the current page, and rebuilds the grid.
        /// </summary>
        private void ImagePageChanged()
        {
            _CurrPageImagesCount = CalcImageControlsCount();
            int CurrPage = this.imagePageControl.CurrPage;
            this.imagePageControl.PagesCount = CalcImagePagesCount(_CurrPageImagesCount);
            // Same rule as in ListPageChanged: an out-of-range page is replaced by the page of the
            // first visible thumbnail, rounded down, or by 0 when none is shown.
            if (CurrPage >= this.imagePageControl.PagesCount)
            {
                if (ImagesContainer.Children.Count == 0)
                {
                    this.imagePageControl.CurrPage = 0;
                }
                else
                {
                    int index = _CurrShowImages.IndexOf(((ImagesContainer.Children[0] as Abbrev_Image).DataContext as ImageFileDataTemplate));
                    this.imagePageControl.CurrPage = index / _CurrPageImagesCount;
                }
            }
            else
            {
                this.imagePageControl.CurrPage = CurrPage;
            }
            RefreshShowImages();
        }
        #endregion

        /// <summary>
        /// Sorts only _CurrShowImages, by replacing it with a new ordered list. Name and Device
        /// sort ascending with the default string comparer, and FileSize sorts ascending by its
        /// parsed number. ModifyTime, SlapTime (CreateTime) and ImportantLevel sort descending,
        /// newest or highest first. OrderBy is stable, so ties keep their earlier order.
        /// </summary>
        private void DataSort(SortType sortType)
        {
            if (App._ALLImages != null && App._ALLImages.Count > 0)
            {
                if (sortType == SortType.Name)
                {
                    IOrderedEnumerable<ImageFileDataTemplate> query = _CurrShowImages.OrderBy(delegate(ImageFileDataTemplate data)
                    {
                        return data.FileName;
                    });
                    _CurrShowImages = query.ToList<ImageFileDataTemplate>();
                }
                else if (sortType == SortType.FileSize)
                {
                    IOrderedEnumerable<ImageFileDataTemplate> query = _CurrShowImages.OrderBy(delegate(ImageFileDataTemplate data)
                    {
                        return FileSizeValue(data.FileSize);
                    });
                    _CurrShowImages = query.ToList<ImageFileDataTemplate>();
                }
                else if (sortType == SortType.ModifyTime)
                {
                    IOrderedEnumerable<ImageFileDataTemplate> query = _CurrShowImages.OrderByDescending(delegate(ImageFileDataTemplate data)
                    {
                        return data.ModifyTime;
                    });
                    _CurrShowImages = query.ToList<ImageFileDataTemplate>();
                }
                else if (sortType == SortType.SlapTime)
                {
                    IOrderedEnumerable<ImageFileDataTemplate> query = _CurrShowImages.OrderByDescending(delegate(ImageFileDataTemplate data)
                    {
                        return data.CreateTime;
                    });
                    _CurrShowImages = query.ToList<ImageFileDataTemplate>();
                }
                else if (sortType == SortType.Device)
                {
                    IOrderedEnumerable<ImageFileDataTemplate> query = _CurrShowImages.OrderBy(delegate(ImageFileDataTemplate data)
                    {
                        return data.Device;
                    });
                    _CurrShowImages = query.ToList<ImageFileDataTemplate>();
                }
                else if (sortType == SortType.ImportantLevel)
                {
                    IOrderedEnumerable<ImageFileDataTemplate> query = _CurrShowImages.OrderByDescending(delegate(ImageFileDataTemplate data)
                    {
                        return data.ImportantLevel;
                    });
                    _CurrShowImages = query.ToList<ImageFileDataTemplate>();
                }
            }
        }

        /// <summary>
        /// Strips the "MB" suffix and parses the rest with the current culture, the same culture
        /// that produced the text, so "3.00MB" gives 3.0. Null or unparsable text gives 0 and sorts
        /// first.
        /// </summary>
        internal static double FileSizeValue(string fileSize)
        {
            double value;
            if (fileSize != null && double.TryParse(fileSize.Replace("MB", ""), out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Sorting keeps the item count, so the page count stays valid and the current page is
        /// redrawn without recomputing the page size.
        /// </summary>
        private void SortShow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (App._ALLImages != null && App._ALLImages.Count != 0)
            {
                _SortIndex = (SortType)this.SortShow.SelectedIndex;
                DataSort(_SortIndex);
                if (ImagesContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    RefreshShowImages();
                }
                else
                {
                    RefreshShowList();
                }
            }
        }
        #endregion

        #region Selection Change
        /// <summary>
        /// Detects a double click on the list. The first press opens the 300 ms window. A second
        /// press inside it closes the window and raises OnSelectionAnalysis with the selected
        /// record's path. ShowList_SelectionChanged also opens the window, so a press that changes
        /// the selection counts as a first click.
        /// </summary>
        private void root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_doubleClickTimer.Enabled == false)
            {
                _doubleClickTimer.Start();
                return;
            }
            else
            {
                _doubleClickTimer.Stop();
                if (this.OnSelectionAnalysis != null)
                {
                    ImageFileDataTemplate fileData = this.ShowList.SelectedItem as ImageFileDataTemplate;
                    this.OnSelectionAnalysis(fileData.FileFullName, null);
                }
            }
        }
        /// <summary>
        /// Only the first added item is reported. Clearing the selection adds nothing and raises no
        /// event.
        /// </summary>
        private void ShowList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.OnSelectionChanged != null && e.AddedItems.Count > 0)
            {
                ImageFileDataTemplate selectedImage = e.AddedItems[0] as ImageFileDataTemplate;
                OnSelectionChanged(selectedImage, null);
                if (_doubleClickTimer.Enabled == false)
                {
                    _doubleClickTimer.Start();
                }
            }
        }

        /// <summary>
        /// Holds the one thumbnail tile currently selected, or null. ClearAllState resets it.
        /// </summary>
        private Abbrev_Image _SelectionImage = null;
        private void image_OnSelectionDoubleClick(object sender, EventArgs e)
        {
            if (OnSelectionAnalysis != null && _SelectionImage != null && _SelectionImage.DataContext != null)
            {
                ImageFileDataTemplate fileData = _SelectionImage.DataContext as ImageFileDataTemplate;
                this.OnSelectionAnalysis(fileData.FileFullName, null);
            }
        }
        /// <summary>
        /// A click on a different tile deselects the previous one, loads the new record into the
        /// info panel in the combined infrared and visible mode, and raises OnSelectionChanged. A
        /// repeat click on the same tile only switches the panel's mode to match the part of the
        /// tile that is now selected.
        /// </summary>
        private void image_SelectionChanged(object sender, EventArgs e)
        {
            Abbrev_Image image = sender as Abbrev_Image;
            if (image != _SelectionImage)
            {
                if (_SelectionImage != null)
                {
                    _SelectionImage.Selection = Abbrev_Image.SelectionType.None;
                }
                _SelectionImage = image;
                ImageFileDataTemplate fileData = _SelectionImage.DataContext as ImageFileDataTemplate;
                ImageIfo.Data = fileData;
                ImageIfo.ShowImages(PictureIfoControl.ShowMode.IrAndVl, true);
                if (OnSelectionChanged != null)
                {
                    OnSelectionChanged(fileData, null);
                }
            }
            else
            {
                if (_SelectionImage.Selection == Abbrev_Image.SelectionType.IRSelect)
                {
                    ImageIfo.ShowImages(PictureIfoControl.ShowMode.IrOnly, false);
                }
                else if (_SelectionImage.Selection == Abbrev_Image.SelectionType.VLSelect)
                {
                    ImageIfo.ShowImages(PictureIfoControl.ShowMode.VlOnly, false);
                }
                else if (_SelectionImage.Selection == Abbrev_Image.SelectionType.WholeSelect)
                {
                    ImageIfo.ShowImages(PictureIfoControl.ShowMode.IrAndVl, false);
                }
            }
        }
        #endregion
        #region Change dir
        /// <summary>
        /// Lists the files of _CurrDir by its depth. Level 0 takes the root, its children and its
        /// grandchildren; level 1 takes itself and its children; level 2 takes only itself. A
        /// folder missing on disk is created and shows nothing. Only files already in
        /// App._ALLImages are shown, in disk order before sorting. The repaging is queued at
        /// ApplicationIdle, and the method returns true on every path that completes.
        /// </summary>
        public bool DirChanged()
        {
            List<string> tempFilesList = new List<string>();
            string parentdir = "";
            //获得当前目录下所有文件名
            if (_CurrDir.Level == 0)//根目录下
            {
                parentdir = (_CurrDir.Tag as string);
                if (Directory.Exists(parentdir))
                {
                    string[] files = Directory.GetFiles(parentdir);
                    for (int i = 0; i < files.Length; i++)
                    {
                        tempFilesList.Add(files[i]);
                    }
                    for (int i = 0; i < _CurrDir.Children.Count; i++)
                    {
                        string subdir = parentdir + "\\" + _CurrDir.Children[i].DirTxt;
                        files = Directory.GetFiles(subdir);
                        for (int j = 0; j < files.Length; j++)
                        {
                            tempFilesList.Add(files[j]);
                        }
                        for (int j = 0; j < _CurrDir.Children[i].Children.Count; j++)
                        {
                            string subsubdir = subdir + "\\" + _CurrDir.Children[i].Children[j].DirTxt;
                            files = Directory.GetFiles(subsubdir);
                            for (int k = 0; k < files.Length; k++)
                            {
                                tempFilesList.Add(files[k]);
                            }
                        }
                    }
                }
                else
                {
                    Directory.CreateDirectory(parentdir);
                }
            }
            else if (_CurrDir.Level == 1)//二级目录
            {
                parentdir = (_CurrDir.Parent.Tag as string) + "\\" + _CurrDir.DirTxt;
                if (Directory.Exists(parentdir))
                {
                    string[] files = Directory.GetFiles(parentdir);
                    for (int i = 0; i < files.Length; i++)
                    {
                        tempFilesList.Add(files[i]);
                    }
                    for (int i = 0; i < _CurrDir.Children.Count; i++)
                    {
                        string subdir = parentdir + "\\" + _CurrDir.Children[i].DirTxt;
                        files = Directory.GetFiles(subdir);
                        for (int j = 0; j < files.Length; j++)
                        {
                            tempFilesList.Add(files[j]);
                        }
                    }
                }
                else
                {
                    Directory.CreateDirectory(parentdir);
                }
            }
            else if (_CurrDir.Level == 2)//三级目录
            {
                parentdir = (_CurrDir.Parent.Parent.Tag as string) + "\\" + _CurrDir.Parent.DirTxt + "\\" + _CurrDir.DirTxt;
                if (Directory.Exists(parentdir))
                {
                    string[] files = Directory.GetFiles(parentdir);
                    for (int i = 0; i < files.Length; i++)
                    {
                        tempFilesList.Add(files[i]);
                    }
                }
                else
                {
                    Directory.CreateDirectory(parentdir);
                }
            }
            // The import control gets the folder path, so downloads land in the folder being
            // shown.
            this.importControl.CurrDIR = parentdir;
              
            // Clear empties the existing list object in place. Any other holder of that object,
            // such as App._CurrDIRImages from an earlier call when DataSort had not replaced the
            // list, sees it emptied too.
            _CurrShowImages.Clear();
            for (int i = 0; i < tempFilesList.Count; i++)
            {
                for (int j = 0; j < App._ALLImages.Count; j++)
                {
                    if (App._ALLImages[j].FileFullName == tempFilesList[i])
                    {
                        _CurrShowImages.Add(App._ALLImages[j]);
                        break;
                    }
                }
            }
            // App._CurrDIRImages is assigned before DataSort replaces _CurrShowImages, so it keeps
            // the same records in disk order rather than display order.
            App._CurrDIRImages = _CurrShowImages;
            tempFilesList.Clear();
            parentdir = null;
            DataSort(_SortIndex);
            Action createAction = delegate()
            {
                if (ImagesContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    ImagePageChanged();
                }
                else
                {
                    ListPageChanged();
                }
            };
            this.Dispatcher.BeginInvoke(createAction, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            return true;
        }
        #endregion

        #region DirList Ifo panel
        /// <summary>
        /// Hover colouring applies only to nodes that are not selected, so the selected node keeps
        /// its look.
        /// </summary>
        private void DirPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            StackPanel panel = sender as StackPanel;
            DirDataTemplate data = panel.DataContext as DirDataTemplate;
            if (data.Selected != "1")
            {
                panel.Background = new SolidColorBrush((Color)App.Current.Resources["browser_DirControlBKHoverColor"]);
                this.Cursor = Cursors.Hand;
            }
        }

        private void DirPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            StackPanel panel = sender as StackPanel;
            DirDataTemplate data = panel.DataContext as DirDataTemplate;
            if (data.Selected != "1")
            {
                panel.Background = new SolidColorBrush((Color)App.Current.Resources["browser_DirControlBKSelectColor"]);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Selecting a node clears Selected on every node of the three levels, marks this one,
        /// makes it _CurrDir and reloads the view. Clicking the already selected node does nothing.
        /// </summary>
        private void DirPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StackPanel panel = sender as StackPanel;
            DirDataTemplate data = panel.DataContext as DirDataTemplate;
            if (data.Selected != "1")
            {
                panel.Background = new SolidColorBrush((Color)App.Current.Resources["browser_DirControlBKSelectColor"]);
                this.Cursor = Cursors.Arrow;
                List<DirDataTemplate> list = this.DirList.ItemsSource as List<DirDataTemplate>;
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Selected = "0";
                    for (int j = 0; j < list[i].Children.Count; j++)
                    {
                        list[i].Children[j].Selected = "0";
                        for (int k = 0; k < list[i].Children[j].Children.Count; k++)
                        {
                            list[i].Children[j].Children[k].Selected = "0";
                        }
                    }
                }
                data.Selected = "1";
                _CurrDir = data;
                DirChanged();
            }
        }
        #endregion

        #region Add & Del dir
        /// <summary>
        /// Each add or delete button is a Grid whose first two children are Paths: the first fades
        /// by opacity and the second changes fill.
        /// </summary>
        private void DirOperation_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            ((Path)grid.Children[0]).Opacity = (double)this.Resources["DirControlHoverOpacity"];
            ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_DirControlHoverColor"]);
            this.Cursor = Cursors.Hand;
        }

        private void DirOperation_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            ((Path)grid.Children[0]).Opacity = (double)this.Resources["DirControlNormalOpacity"];
            ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_DirControlNormalColor"]);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The press is marked handled so that it stops bubbling to the enclosing elements.
        /// </summary>
        private void DirOperation_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            ((Path)grid.Children[0]).Opacity = (double)this.Resources["DirControlDownOpacity"];
            ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_DirControlDownColor"]);
            e.Handled = true;
        }

        /// <summary>
        /// Handles the add and delete buttons of a tree node on release. Add asks for a name and
        /// rejects a blank name or an existing folder. Otherwise it adds the node first and then
        /// creates the folder. Delete asks for confirmation, removes the node from the tree,
        /// deletes the folder recursively if it exists, and then shows the root.
        /// </summary>
        private void DirOperation_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            DirDataTemplate data = grid.DataContext as DirDataTemplate;
            ((Path)grid.Children[0]).Opacity = (double)this.Resources["DirControlHoverOpacity"];
            ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_DirControlHoverColor"]);
            if (grid.Name == "AddDir")
            {
                if (MyMessageBox.Show(MsgWindow.WindowType.NewDir, App.Current.Resources.MergedDictionaries[2]["Browser_CreateDir_Msg"].ToString(), "") == MsgWindow.WindowsState.Confirm)
                {
                    // Only the emptiness test trims. The name is used as typed for both the node
                    // and the folder.
                    if (MyMessageBox.Txt.Trim() != "")
                    {
                        DirDataTemplate newData = new DirDataTemplate();
                        newData.Parent = data;
                        newData.Level = data.Level + 1;
                        newData.DirTxt = MyMessageBox.Txt;
                        string newDir = "";
                        if (data.Level == 0)
                        {
                            newData.AddOn = Visibility.Visible;
                            newData.DelOn = Visibility.Visible;
                            newDir = (data.Tag as string) + "\\" + newData.DirTxt;
                        }
                        else
                        {
                            newData.AddOn = Visibility.Collapsed;
                            newData.DelOn = Visibility.Visible;
                            // Only level 0 and level 1 nodes show an add button, so a non-root
                            // parent is always at level 1 and the path is root, parent name, new
                            // name.
                            newDir = ((this.DirList.ItemsSource as List<DirDataTemplate>)[0].Tag as string) + "\\" + data.DirTxt + "\\" + newData.DirTxt;
                        }
                        if (Directory.Exists(newDir))
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, App.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), App.Current.Resources.MergedDictionaries[2]["Browser_CreateDir_ErrorMsg"].ToString());
                        }
                        else
                        {
                            data.AddChildren(newData);
                            Directory.CreateDirectory(newDir);
                            newDir = null;
                        }
                    }
                    else
                    {
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, App.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), App.Current.Resources.MergedDictionaries[2]["Browser_CreateDir_ErrorMsg"].ToString());
                    }
                }
            }
            else if (grid.Name == "DelDir")
            {
                if (MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm, App.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), App.Current.Resources.MergedDictionaries[2]["Browser_DeleteDir_Msg"].ToString()) == MsgWindow.WindowsState.Confirm)
                {
                    string newDir = "";
                    if (data.Level == 1)
                    {
                        newDir = (data.Parent.Tag as string) + "\\" + data.DirTxt;
                    }
                    else
                    {
                        newDir = (data.Parent.Parent.Tag as string) + "\\" + data.Parent.DirTxt + "\\" + data.DirTxt;
                    }
                    data.Parent.RemoveChildren(data);
                    if (Directory.Exists(newDir))
                    {
                        DelDir(newDir);
                    }
                    DirDataTemplate root = (this.DirList.ItemsSource as List<DirDataTemplate>)[0];
                    this._CurrDir = root;
                    DirChanged();
                }
            }
        }
        /// <summary>
        /// Deletes every file, then every subfolder through recursion, and only then the emptied
        /// folder itself, since Directory.Delete without the recursive flag needs an empty folder.
        /// </summary>
        private void DelDir(string path)
        {
            string[] path1 = Directory.GetFiles(path);
            foreach (string p in path1)//删除文件
                File.Delete(p);
            string[] path2 = Directory.GetDirectories(path);
            //递归删除子文件夹
            for(int i =0 ; i < path2.Length; i++)
                DelDir(path2[i]);
            System.Threading.Thread.Sleep(100);//必须的，否则删除文件夹出错
            Directory.Delete(path);
        }
        #endregion

        #region 手柄操作
        /// <summary>
        /// The splitter buttons are Paths whose fill follows hover, press and normal colours from
        /// the application resources.
        /// </summary>
        private void Close_MouseEnter(object sender, MouseEventArgs e)
        {
            Path p = sender as Path;
            p.Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseHoverColor"]);
            this.Cursor = Cursors.Hand;
        }

        private void Close_MouseLeave(object sender, MouseEventArgs e)
        {
            Path p = sender as Path;
            p.Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseNormalColor"]);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The name of the pressed Path decides which panel's drag state is recorded.
        /// </summary>
        private void Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Path p = sender as Path;
            p.Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseDownColor"]);
            if (p.Name == "LeftClose")
            {
                _DragType = DragType.LeftMove;
            }
            else if (p.Name == "RightClose")
            {
                _DragType = DragType.RightMove;
            }
        }

        /// <summary>
        /// Toggles the left or right side panel. Before starting the storyboard, it sets the target
        /// margin of the first key frame of the storyboard's second child from the other panel's
        /// state: 180 on the left when that panel is open or 60 when closed, and
        /// RightPanel.MaxWidth on the right or 60. The open flag flips immediately. The view-switch
        /// code calls this with null args, which is harmless because e is not read.
        /// </summary>
        private void Close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Path p = sender as Path;
            p.Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseHoverColor"]);
            if (p.Name == "LeftClose")
            {
                if (LeftOpen)
                {
                    if (RightOpen)
                    {
                        ((((this.Resources["LeftClose"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(60, 0, RightPanel.MaxWidth, 0);
                    }
                    else
                    {
                        ((((this.Resources["LeftClose"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(60, 0, 60, 0);
                    }
                    (this.Resources["LeftClose"] as Storyboard).Begin();
                }
                else
                {
                    if (RightOpen)
                    {
                        ((((this.Resources["LeftOpen"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(180, 0, RightPanel.MaxWidth, 0);
                    }
                    else
                    {
                        ((((this.Resources["LeftOpen"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(180, 0, 60, 0);
                    }

                    (this.Resources["LeftOpen"] as Storyboard).Begin();
                }
                LeftOpen = !LeftOpen;
            }
            else if (p.Name == "RightClose")
            {
                if (RightOpen)
                {
                    if (LeftOpen)
                    {
                        ((((this.Resources["RightClose"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(180, 0, 60, 0);
                    }
                    else
                    {
                        ((((this.Resources["RightClose"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(60, 0, 60, 0);
                    }
                    (this.Resources["RightClose"] as Storyboard).Begin();
                }
                else
                {
                    if (LeftOpen)
                    {
                        ((((this.Resources["RightOpen"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(180, 0, RightPanel.MaxWidth, 0);
                    }
                    else
                    {
                        ((((this.Resources["RightOpen"] as Storyboard).Children[1] as ThicknessAnimationUsingKeyFrames).KeyFrames[0] as EasingThicknessKeyFrame)).Value = new Thickness(60, 0, RightPanel.MaxWidth, 0);
                    }
                    (this.Resources["RightOpen"] as Storyboard).Begin();
                }
                RightOpen = !RightOpen;
            }
            _DragType = DragType.None;
        }

        private void Layout_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Leaving the layout during a press resets that button to its normal colour and cancels
        /// the drag.
        /// </summary>
        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_DragType != DragType.None)
            {
                if (_DragType == DragType.LeftMove)
                {
                    LeftClose.Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseNormalColor"]);

                }
                else if (_DragType == DragType.RightMove)
                {
                    RightClose.Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseNormalColor"]);
                }
                _DragType = DragType.None;
            }
        }

        /// <summary>
        /// Stopping the storyboard removes its animated values, so the width and margin set next
        /// take effect. The arrow is mirrored with ScaleX -1, and SizeChanged repages for the wider
        /// browser area. The three other Completed handlers follow the same pattern.
        /// </summary>
        private void LeftClose_Completed(object sender, EventArgs e)
        {
            (this.Resources["LeftClose"] as Storyboard).Stop();
            LeftPanel.Width = LeftPanel.MinWidth;
            (((this.LeftClose.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX = -1;
            if (RightOpen)
            {
                BrowserPanel.Margin = new Thickness(60, 0, RightPanel.MaxWidth, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(60, 0, 60, 0);
            }
            SizeChanged(); ;
        }

        /// <summary>
        /// Restores the full left width and an unmirrored arrow. The left margin of 180 matches the
        /// target that Close_MouseLeftButtonUp gave the LeftOpen animation.
        /// </summary>
        private void LeftOpen_Completed(object sender, EventArgs e)
        {
            (this.Resources["LeftOpen"] as Storyboard).Stop();
            LeftPanel.Width = LeftPanel.MaxWidth;
            (((this.LeftClose.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX = 1;
            if (RightOpen)
            {
                BrowserPanel.Margin = new Thickness(180, 0, RightPanel.MaxWidth, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(180, 0, 60, 0);
            }
            SizeChanged();
        }

        /// <summary>
        /// The right panel narrows to MinWidth and the margin leaves 60 on the right, matching the
        /// RightClose animation's target.
        /// </summary>
        private void RightClose_Completed(object sender, EventArgs e)
        {
            (this.Resources["RightClose"] as Storyboard).Stop();
            RightPanel.Width = RightPanel.MinWidth;
            (((this.RightClose.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX = -1;
            if (LeftOpen)
            {
                BrowserPanel.Margin = new Thickness(180, 0, 60, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(60, 0, 60, 0);
            }
            SizeChanged();
        }

        /// <summary>
        /// The right panel returns to MaxWidth, and BrowserPanel's right margin becomes that width
        /// so the grid does not run under the panel.
        /// </summary>
        private void RightOpen_Completed(object sender, EventArgs e)
        {
            (this.Resources["RightOpen"] as Storyboard).Stop();
            RightPanel.Width = RightPanel.MaxWidth;
            (((this.RightClose.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX = 1;
            if (LeftOpen)
            {
                BrowserPanel.Margin = new Thickness(180, 0, RightPanel.MaxWidth, 0);
            }
            else
            {
                BrowserPanel.Margin = new Thickness(60, 0, RightPanel.MaxWidth, 0);
            }
            SizeChanged();
        }

        #endregion

        #region 显示来源操作
        /// <summary>
        /// Only the button of the view that is not shown reacts to hover, since clicking the active
        /// view's button does nothing.
        /// </summary>
        private void ListShow_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid.Name == "ImagesListShow")
            {
                if (TxtContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    this.Cursor = Cursors.Hand;
                    ((Path)grid.Children[0]).Stroke = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowHoverColor"]);
                    ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowHoverColor"]);
                }
            }
            else if (grid.Name == "TxtListShow")
            {
                if (ImagesContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    this.Cursor = Cursors.Hand;
                    ((Path)grid.Children[0]).Stroke = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowHoverColor"]);
                    ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowHoverColor"]);
                }
            }
        }

        private void ListShow_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid.Name == "ImagesListShow")
            {
                if (TxtContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    this.Cursor = Cursors.Arrow;
                    ((Path)grid.Children[0]).Stroke = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                    ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                }
            }
            else if (grid.Name == "TxtListShow")
            {
                if (ImagesContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    this.Cursor = Cursors.Arrow;
                    ((Path)grid.Children[0]).Stroke = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                    ((Path)grid.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                }
            }
        }
        /// <summary>
        /// Raised with this control as sender when ClosePanel or ClearAllState resets the selection
        /// state.
        /// </summary>
        public event EventHandler OnStateClear;
        /// <summary>
        /// Deselects the current tile and the list row and empties the info panel before a view
        /// switch, so no selection carries across views.
        /// </summary>
        private void ClearAllState()
        {
            if (_SelectionImage != null)
            {
                _SelectionImage.Selection = Abbrev_Image.SelectionType.None;
                _SelectionImage = null;
            }
            if (this.ShowList.SelectedIndex != -1)
            {
                this.ShowList.SelectedIndex = -1;
            }
            ImageIfo.ClearAllData();
            if (OnStateClear != null)
            {
                OnStateClear(this, null);
            }
        }
        /// <summary>
        /// Switches between the thumbnail and text views. Hidden keeps the inactive container in
        /// layout. The thumbnail view needs the right panel open and the list view needs it closed.
        /// If the panel is already in the right state, UpdateLayout refreshes the actual sizes the
        /// page-size calculation reads before repaging. Otherwise the panel is toggled, and its
        /// Completed handler repages through SizeChanged.
        /// </summary>
        private void ListShow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid.Name == "ImagesListShow")
            {
                if (TxtContainer.Visibility == System.Windows.Visibility.Visible)
                {
                    //reset
                    ClearAllState();
                    TxtContainer.Visibility = System.Windows.Visibility.Hidden;
                    ImagesContainer.Visibility = System.Windows.Visibility.Visible;
                    ImagePagesPanel.Visibility = System.Windows.Visibility.Visible;
                    TxtPagesPanel.Visibility = System.Windows.Visibility.Hidden;
                    ImagesListShow.Background = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowSelectionColor"]);
                    TxtListShow.Background = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowUnselectionColor"]);
                    ((Path)ImagesListShow.Children[0]).Stroke = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                    ((Path)ImagesListShow.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                    this.Cursor = Cursors.Arrow;

                    if (RightOpen)
                    {
                        this.UpdateLayout();
                        ImagePageChanged();
                    }
                    else
                    {
                        Close_MouseLeftButtonUp(RightClose, null);
                    }
                }
            }
            else if (grid.Name == "TxtListShow")
            {
                if (ImagesContainer.Visibility == Visibility.Visible)
                {
                    //reset 
                    ClearAllState();
                    ImagesContainer.Visibility = System.Windows.Visibility.Hidden;
                    TxtContainer.Visibility = System.Windows.Visibility.Visible;
                    ImagePagesPanel.Visibility = System.Windows.Visibility.Hidden;
                    TxtPagesPanel.Visibility = System.Windows.Visibility.Visible;
                    TxtListShow.Background = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowSelectionColor"]);
                    ImagesListShow.Background = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowUnselectionColor"]);
                    ((Path)TxtListShow.Children[0]).Stroke = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                    ((Path)TxtListShow.Children[1]).Fill = new SolidColorBrush((Color)App.Current.Resources["browser_ListShowNormalColor"]);
                    this.Cursor = Cursors.Arrow;
                    if (!RightOpen)
                    {
                        this.UpdateLayout();
                        ListPageChanged();
                    }
                    else
                    {
                        Close_MouseLeftButtonUp(RightClose, null);
                    }

                }
            }
        }
        #endregion
        #region OnControlChanged
        /// <summary>
        /// Forwards the info panel's notifications with this control as sender, so outside
        /// listeners only need to subscribe here.
        /// </summary>
        public event ControlChangedHandler OnControlChanged = null;
        private void ImageIfo_OnControlChanged(object sender, ControlType type, ImageFileDataTemplate param)
        {
            if (OnControlChanged != null)
            {
                OnControlChanged(this, type, param);
            }
        }
        /// <summary>
        /// Copies the fields an analysis can change into the first catalogue record with the same
        /// path, re-reads the file size from disk and sets ModifyTime to now. Fusion fields are
        /// copied only when FusionType is positive, and GPSTxt only when GPSOn is true. A path not
        /// in the catalogue changes nothing. The cache file is updated only by a later
        /// WriteImagesXML.
        /// </summary>
        public void RefreshAnalyserData(ImageFileDataTemplate data)
        {
            string FullName = data.FileFullName;
            if (App._ALLImages != null)
            {
                for (int i = 0; i < App._ALLImages.Count; i++)
                {
                    if (App._ALLImages[i].FileFullName == FullName)
                    {
                        App._ALLImages[i].Emiss = data.Emiss;
                        FileInfo info = new FileInfo(FullName);
                        App._ALLImages[i].FileSize = (info.Length / 1024.0 / 1024.0).ToString("F2") + "MB";
                        App._ALLImages[i].FusionType = data.FusionType;
                        if (App._ALLImages[i].FusionType > 0)
                        {
                            App._ALLImages[i].FusionIROffsetX = data.FusionIROffsetX;
                            App._ALLImages[i].FusionIROffsetY = data.FusionIROffsetY;
                            App._ALLImages[i].FusionIRZoomX = data.FusionIRZoomX;
                            App._ALLImages[i].FusionIRZoomY = data.FusionIRZoomY;
                            App._ALLImages[i].FusionIROpacity = data.FusionIROpacity;
                            App._ALLImages[i].FusionVLOffsetX = data.FusionVLOffsetX;
                            App._ALLImages[i].FusionVLOffsetY = data.FusionVLOffsetY;
                            App._ALLImages[i].FusionVLZoomX = data.FusionVLZoomX;
                            App._ALLImages[i].FusionVLZoomY = data.FusionVLZoomY;
                            App._ALLImages[i].FusionVLOpacity = data.FusionVLOpacity;
                        }

                        App._ALLImages[i].GPSOn = data.GPSOn;
                        if (App._ALLImages[i].GPSOn == true)
                        {
                            App._ALLImages[i].GPSTxt = data.GPSTxt;
                        }
                        App._ALLImages[i].ImportantLevel = data.ImportantLevel;
                        App._ALLImages[i].MaxT = data.MaxT;
                        App._ALLImages[i].MinT = data.MinT;
                        App._ALLImages[i].ModifyTime = DateTime.Now;
                        App._ALLImages[i].paletteIndex = data.paletteIndex;
                        App._ALLImages[i].Remark = data.Remark;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Unit changes are passed straight to the info panel, which owns the displayed values.
        /// </summary>
        public void ChangeTempUnit(int type)
        {
            ImageIfo.ChangeTempUnit(type);
        }
        public void ChangeDistanceUnit(int type)
        {
            ImageIfo.ChangeDistanceUnit(type);
        }
        #endregion
        #region import operation
        /// <summary>
        /// Hover colouring applies only while the import panel is closed, because the open state
        /// uses its own colour.
        /// </summary>
        private void import_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_importOn == false)
            {
                Grid grid = sender as Grid;
                for (int i = 0; i < grid.Children.Count; i++)
                {
                    (grid.Children[i] as Path).Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseHoverColor"]);
                }
            }
        }
        private void import_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_importOn == false)
            {
                Grid grid = sender as Grid;
                for (int i = 0; i < grid.Children.Count; i++)
                {
                    (grid.Children[i] as Path).Fill = new SolidColorBrush(Colors.White);
                }
            }
        }
        /// <summary>
        /// Toggles the import panel. Opening colours the icon, starts the importOn storyboard and
        /// marks the press handled, so this branch needs a real event argument. Closing never reads
        /// e, which is why ClosePanel and the Escape key may pass null. It also picks the icon
        /// colour from whether the pointer is over it. If the import control is showing, it runs
        /// importControlOff first, whose Completed handler then starts importOff.
        /// </summary>
        private void import_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            if (_importOn == false)
            {

                for (int i = 0; i < grid.Children.Count; i++)
                {
                    (grid.Children[i] as Path).Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseNormalColor"]);
                }
                (this.Resources["importOn"] as Storyboard).Begin();
                App.Current.MainWindow.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_PreviewMouseLeftButtonDown);
                e.Handled = true;
            }
            else
            {
                App.Current.MainWindow.MouseLeftButtonDown -= MainWindow_PreviewMouseLeftButtonDown;
                if(import.IsMouseOver)
                {
                    for (int i = 0; i < grid.Children.Count; i++)
                    {
                        (grid.Children[i] as Path).Fill = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseHoverColor"]);
                    }
                }
                else
                {
                    for (int i = 0; i < grid.Children.Count; i++)
                    {
                        (grid.Children[i] as Path).Fill = new SolidColorBrush(Colors.White);
                    }               
                }
                if (this.importControl.Visibility == System.Windows.Visibility.Collapsed)
                {
                    (this.Resources["importOff"] as Storyboard).Begin();
                }
                else
                {
                    (this.Resources["importControlOff"] as Storyboard).Begin();
                }
            }
            _importOn = !_importOn;
        }

        /// <summary>
        /// The import control's exit request goes through the same toggle as a click, so the state
        /// flag and the animations stay in step.
        /// </summary>
        private void importControl_onControlExit(object sender, EventArgs e)
        {
            import_MouseLeftButtonDown(import, null);
        }

        void MainWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Stopping both storyboards removes their animated values once the menu is gone. The
        /// highlighted entry, if any, is reset and no entry remains selected.
        /// </summary>
        private void importOff_Completed(object sender, EventArgs e)
        {
            (this.Resources["importOn"] as Storyboard).Stop();
            (this.Resources["importOff"] as Storyboard).Stop();
            if (_currImportMenu != -1)
            {
                (importMenu.Children[_currImportMenu + 3] as Border).Background = App.Current.Resources["res_button_normalC"] as SolidColorBrush;
            }
            _currImportMenu = -1;
        }

        /// <summary>
        /// Menu entries are importMenu children from index 3 on, so index - 3 is the entry number
        /// compared with _currImportMenu. The selected entry keeps its pressed colour through
        /// hover.
        /// </summary>
        private void MsgNo_MouseEnter(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            int index = importMenu.Children.IndexOf(border);
            if (index - 3 != _currImportMenu)
            {
                border.Background = App.Current.Resources["res_button_hoverC"] as SolidColorBrush;
                this.Cursor = Cursors.Hand;
            }
        }

        private void MsgNo_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            int index = importMenu.Children.IndexOf(border);
            if (index - 3 != _currImportMenu)
            {
                border.Background = App.Current.Resources["res_button_normalC"] as SolidColorBrush;
            }
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// A click on a new entry moves the highlight, shows the import control, opens the page for
        /// that entry and slides it in. Clicking the selected entry again does nothing.
        /// </summary>
        private void MsgNo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            int index = importMenu.Children.IndexOf(border);
            if (index - 3 != _currImportMenu)
            {
                if (_currImportMenu != -1)
                {
                    (importMenu.Children[_currImportMenu + 3] as Border).Background = App.Current.Resources["res_button_normalC"] as SolidColorBrush;
                }
                border.Background = new SolidColorBrush((Color)App.Current.Resources["splitter_CloseDownColor"]);
                _currImportMenu = index - 3;
                this.importControl.Visibility = Visibility.Visible;

                this.importControl.OpenPage(_currImportMenu);
                (this.Resources["importControlOn"] as Storyboard).Begin();
            }
        }

        private void importControlOn_Completed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hides the control once it has slid out, then runs the menu's own closing animation,
        /// which completes the two-stage close started in import_MouseLeftButtonDown.
        /// </summary>
        private void importControlOff_Completed(object sender, EventArgs e)
        {
            this.importControl.Visibility = Visibility.Hidden;
            (this.Resources["importOff"] as Storyboard).Begin();
        }

        #endregion

        #region Language
        /// <summary>
        /// Reloads the nine list column headers from the third merged resource dictionary and lets
        /// the import control do the same. ShowList must therefore have at least nine columns.
        /// </summary>
        public void LanguageChanged()
        {
            ShowList.Columns[0].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item1_Txt"].ToString();
            ShowList.Columns[1].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item2_Txt"].ToString();
            ShowList.Columns[2].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item3_Txt"].ToString();
            ShowList.Columns[3].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item4_Txt"].ToString();
            ShowList.Columns[4].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item5_Txt"].ToString();
            ShowList.Columns[5].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item6_Txt"].ToString();
            ShowList.Columns[6].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item7_Txt"].ToString();
            ShowList.Columns[7].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item8_Txt"].ToString();
            ShowList.Columns[8].Header = App.Current.Resources.MergedDictionaries[2]["Browser_ShowList_item9_Txt"].ToString();
            this.importControl.LanguageChanged();
        }

        #endregion

        #region OnKeyDown
        /// <summary>
        /// A preview (tunnelling) handler sees Escape before any focused child control can handle
        /// it, so Escape closes an open import panel wherever focus is.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (_importOn == true)
                {
                    import_MouseLeftButtonDown(import, null);
                }
            }
        }
        #endregion
    }
}
