/*
 * Runs the import screen, which copies pictures from three kinds of sources (an ezShare Wi‑Fi
 * card, a remote or on-device FTP server, and a USB-attached device or removable disk) into the
 * folder in CurrDIR. One mouse handler reads the clicked Border's name and either changes row
 * selections directly or starts a background thread that lists or downloads files. Each worker
 * reads the grids through the Dispatcher, posts progress text and overlay changes back to it, and
 * raises OnDownloadCompleted with the list of saved paths as the sender. Per-source flags such as
 * _WIFIDownload and _FTPDownload are set before a worker starts and cleared when it ends. While a
 * flag is set, a second list or download for that source is refused.
 */
namespace WelbeVia
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;

    public partial class importControl : UserControl
    {
        /// <summary>
        /// Manipulators of the ezShare and FTP.
        /// </summary>
        private ezShareImport _ezShareImport;
        private FTPImport _ftpImport;
        // <summary>
        // Local save file directory.
        // </summary>
        public string CurrDIR { get; set; }

        // <summary>
        // Indexed USB disk of the start and end.
        // </summary>
        private int usbEndIndex;
        private int usbStartIndex;

        // <summary>
        // According Event variables to identify whether the download function is being performed. 
        // Guarantee that can not repeat the download.
        // </summary>
        private bool mUSB_DiskSearching;
        private bool mUSB_DiskDownload;
        /// <summary>
        /// Raised from worker threads once a batch ends; the sender is a List&lt;string&gt; of
        /// local file paths and the event args are null, so handlers must cast the sender and
        /// marshal to the UI thread themselves.
        /// </summary>
        public event EventHandler OnDownloadCompleted;

        /// <summary>
        /// Asynchronous parts of the object initialization.
        /// </summary>
        public void AsyncInitial()
        {
            // The Wi‑Fi handlers call into this object, so they depend on this method having been
            // called first.
            _ezShareImport = new ezShareImport();
        }

        /// <summary>
        /// Initialize UserControl components.
        /// </summary>
        public importControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load the basic user control.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MsgNo_MouseEnter(object sender, MouseEventArgs e)
        {
            Border item = sender as Border;
            // The hover and normal brushes come from application resources, so a theme change
            // alters the button colours without touching this code.
            item.Background = (SolidColorBrush)(Application.Current.Resources["res_button_hoverC"]);
        }

        private void MsgNo_MouseLeave(object sender, MouseEventArgs e)
        {
            Border item = sender as Border;
            item.Background = (SolidColorBrush)(Application.Current.Resources["res_button_normalC"]);
        }

        /// <summary>
        /// Button Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MsgNo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Every button on the page shares this handler, and the branch is chosen by the
            // Border's Name; a name with no branch does nothing.
            Border item = sender as Border;

            if (item.Name == "wifi_SelectAll")
            {
                // Wifi Search "select all"
                ObservableCollection<DataTemplate> tempList = wifi_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                // A null ItemsSource means no listing has filled the grid yet, so select all and
                // deselect all do nothing.
                if (tempList != null)
                {
                    for (int i = 0; i < tempList.Count; i++)
                        tempList[i].Selected = true;
                }
            }
            else if (item.Name == "wifi_unSelectAll")
            {
                // Wifi Search "deselect all"
                ObservableCollection<DataTemplate> tempList = wifi_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                if (tempList != null)
                {
                    for (int i = 0; i < tempList.Count; i++)
                        tempList[i].Selected = false;
                }
            }
            else if (item.Name == "wifi_download")
            {
                // Wifi download the select picture.
                //Judge whether there are still being analyzed pictures.
                if (_WIFIDownload)
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_downloading_msg"].ToString());
                    return;
                }
                
                ObservableCollection<DataTemplate> tempList = wifi_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                if (tempList != null)
                {
                    // The flag was false on entry, so the loop sets it at the first selected row
                    // and stops; with no selected row it stays false and no thread starts.
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        if (tempList[i].Selected && !_WIFIDownload)
                        {
                            _WIFIDownload = true;
                            break;
                        }
                    }
                    if (_WIFIDownload)
                    {
                        // Start the progress bar
                        importPanel_wifi.IsHitTestVisible = false;
                        progressFrame.Visibility = Visibility.Visible;
                        (Resources["progressOn"] as Storyboard).Begin();
                        // The thread is a background thread with the UI language copied in, so
                        // closing the app does not wait for it and the texts it shows match the
                        // UI.
                        Thread t = new Thread(new ThreadStart(WIFIDownload));
                        LanguageHelper.SetLanguageInThread(t);
                        t.IsBackground = true;
                        t.Start();
                    }
                }
            }
            else if (item.Name == "wifi_refresh")
            {
                // Refresh wifi
                if (!_WIFIDownload)
                {
                    _WIFIDownload = true;
                    Thread t = new Thread(new ThreadStart(TreatWIFI));
                    LanguageHelper.SetLanguageInThread(t);
                    t.IsBackground = true;
                    t.Start();
                }
            }
            else if (item.Name == "ftp_refresh")
            {
                // Refresh ftp
                if (!_FTPDownload)
                {
                    // Refresh and download share _FTPDownload, and TreatFTP clears it in its
                    // finally block, so a failed listing still frees the FTP buttons.
                    _FTPDownload = true;
                    Thread t = new Thread(new ThreadStart(TreatFTP));
                    LanguageHelper.SetLanguageInThread(t);
                    t.IsBackground = true;
                    t.Start();
                }
            }
            else if (item.Name == "ftp_SelectAll")
            { 
                // Select all
                ObservableCollection<DataTemplate> tempList = ftp_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                if (tempList != null)
                {
                    for (int i = 0; i < tempList.Count; i++)
                        tempList[i].Selected = true;
                }
            }
            else if (item.Name == "ftp_unSelectAll")
            {
                // Deselect all
                ObservableCollection<DataTemplate> tempList = ftp_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                if (tempList != null)
                {
                    for (int i = 0; i < tempList.Count; i++)
                        tempList[i].Selected = false;
                }
            }
            else if (item.Name == "ftp_download")
            {
                // Download the picture.
                // Judge whether there are still being analyzed pictures.
                if (_FTPDownload)
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_downloading_msg"].ToString());
                    return;
                }

                ObservableCollection<DataTemplate> tempList = ftp_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                if (tempList != null)
                {
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        // Same flag pattern as the Wi‑Fi branch: the first selected row sets
                        // _FTPDownload, and without a selection nothing starts.
                        if (tempList[i].Selected && !_FTPDownload)
                        {
                            _FTPDownload = true;
                            break;
                        }
                    }
                    if (_FTPDownload)
                    {
                        // Start the progress bar
                        progressFrame.Visibility = Visibility.Visible;
                        (Resources["progressOn"] as Storyboard).Begin();
                        Thread t = new Thread(new ThreadStart(FTPDownload));
                        LanguageHelper.SetLanguageInThread(t);
                        t.IsBackground = true;
                        t.Start();
                    }
                }
            }
            else if (item.Name == "device_SelectAll")
            {
                // The connection between the device index page selected in full.
                device_startIndex.Text = "1";
                // The Tag holds the device's picture count as text, written by TreatUSB or reset
                // to "0" by OpenPage, so this fills the full range 1 to that count.
                device_endIndex.Text = device_maxIndex.Tag.ToString();
            }
            else if (item.Name == "device_format")
            {
                // Connecting device disk format the process.
                USBFormat();
            }
            else if (item.Name == "device_refresh")
            {
                // Refresh connection devices.
                TreatUSB();
            }
            else if (item.Name == "device_download")
            {
                // Download from connection devices pictures (start - end).
                if (_USBDownload)
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_downloading_msg"].ToString());
                    return;
                }
                // inputError collects the result of every check below, and the download starts
                // only if none of them set it. For example, with a maximum of 10, start "3" and
                // end "12", the end check fails while start <= end passes, so the error message is
                // shown.
                bool inputError = false;
                try
                {
                    // If parsing fails, the field keeps the value from the previous attempt and
                    // the range check below compares that value.
                    usbStartIndex = int.Parse(device_startIndex.Text);
                }
                catch
                {
                    device_startIndex.Foreground = new SolidColorBrush(Colors.Red);
                    inputError = true;
                }
                // Start must be between 1 and the device's picture count inclusive; after OpenPage
                // resets the count to 0, every start value fails until a refresh.
                if ((int.Parse(device_maxIndex.Tag.ToString()) >= usbStartIndex) && (usbStartIndex >= 1))
                {
                    device_startIndex.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    device_startIndex.Foreground = new SolidColorBrush(Colors.Red);
                    inputError = true;
                }

                try
                {
                    usbEndIndex = int.Parse(device_endIndex.Text);
                }
                catch
                {
                    device_endIndex.Foreground = new SolidColorBrush(Colors.Red);
                    inputError = true;
                }
                if (int.Parse(device_maxIndex.Tag.ToString()) >= usbEndIndex)
                {
                    device_endIndex.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    device_endIndex.Foreground = new SolidColorBrush(Colors.Red);
                    inputError = true;
                }
                // This last check repaints both fields, so their colours reflect this comparison,
                // while inputError keeps any earlier failure.
                if (usbStartIndex <= usbEndIndex)
                {
                    device_startIndex.Foreground = new SolidColorBrush(Colors.Black);
                    device_endIndex.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    device_startIndex.Foreground = new SolidColorBrush(Colors.Red);
                    device_endIndex.Foreground = new SolidColorBrush(Colors.Red);
                    inputError = true;
                }

                if (!inputError)
                {
                    // The flag and the progress overlay are set on the UI thread before the worker
                    // starts; USBDownload hides the overlay and clears the flag.
                    _USBDownload = true;
                    progressFrame.Visibility = Visibility.Visible;
                    (Resources["progressOn"] as Storyboard).Begin();
                    Thread t = new Thread(new ThreadStart(USBDownload));
                    LanguageHelper.SetLanguageInThread(t);
                    t.IsBackground = true;
                    t.Start();
                }
                else
                {
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_input_error"].ToString());
                }
            }
            else if (item.Name == "usb_disks_all")
            {
                // Select the whole analysis of SD-disk in all pictures.
                ObservableCollection<DataTemplate> tempList = usb_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                if (tempList != null)
                {
                    for (int i = 0; i < tempList.Count; i++)
                        tempList[i].Selected = true;
                }
            }
            else if (item.Name == "usb_disks_none")
            {
                // Deselect the whole "and analysis SD-disk" in all pictures.
                ObservableCollection<DataTemplate> tempList = usb_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                if (tempList != null)
                {
                    for (int i = 0; i < tempList.Count; i++)
                        tempList[i].Selected = false;
                }
            }
            else if (item.Name == "usb_disks_download")
            {
                // Selected "and analysis SD-disk" in the Download pictures.
                if (!mUSB_DiskSearching && !mUSB_DiskDownload)
                {
                    ObservableCollection<DataTemplate> tempList = usb_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
                    if (tempList != null)
                    {
                        // The copy thread starts only when at least one row is selected; otherwise
                        // the click does nothing.
                        bool _bl = false;
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            if (tempList[i].Selected)
                            {
                                _bl = true;
                                break;
                            }
                        }

                        if (_bl)
                        {
                            Thread t = new Thread(new ThreadStart(DownloadFilesInDisk));
                            LanguageHelper.SetLanguageInThread(t);
                            t.IsBackground = true;
                            t.Start();
                        }
                    }
                }
            }
            else if (item.Name == "usb_disks_search")
            {
                // Search for "and analysis SD-disk" pictures in the SD.
                DisksSearch();
            }
            else
            { }
        }

        /// <summary>
        /// USB tab be changed.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The disk combo box and grid inside the tabs raise SelectionChanged too, and it
            // bubbles up to here; only the tab control's own change counts.
            if (e.Source == usb_tabControl && e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
            {
                // Tab 0 is the device page, so it re-reads the picture count; any other tab is the
                // disk page and re-lists removable drives.
                if (usb_tabControl.SelectedIndex == 0)
                {
                    TreatUSB();
                }
                else
                {
                    DisksSearch();
                }
            }
        }

        private void ftp_tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing removed or added, such as the first selection, is ignored.
            if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
            {
                // Rows keep the directory of the server they were listed from, so the grid is
                // emptied on a switch and stays empty until the next refresh.
                ftp_dataGrid.ItemsSource = null;
                if (ftp_tabControl.SelectedIndex == 0)
                {
                    // Tab 0 is the remote server, whose address comes from application settings;
                    // the IP box is shown only for the device server, whose text TreatFTP reads.
                    ftp_ipaddress.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ftp_ipaddress.Visibility = Visibility.Visible;
                }
            }
        }

        #region "Search and download pictures in the SDcard"
        private void DownloadFilesInDisk()
        {
            // Runs on a worker thread started by the disk download button.
            mUSB_DiskDownload = true;
            ObservableCollection<DataTemplate> dataList = null;
            Action act = new Action(() =>
            {
                progressTxt.Text = "";
                progressFrame.Visibility = Visibility.Visible;
                (Resources["progressOn"] as Storyboard).Begin();
                dataList = usb_dataGrid.ItemsSource as ObservableCollection<DataTemplate>;
            });
            // Invoke with Send priority waits for the UI thread, so dataList is filled before the
            // loop below reads it.
            Dispatcher.Invoke(act, DispatcherPriority.Send);

            List<string> _outFileName = new List<string>();
            if (dataList != null)
            {
                // The first pass counts selected rows so the progress text can be scaled by that
                // count.
                int totalCount = 0;
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (dataList[i].Selected)
                        totalCount++;
                }
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (dataList[i].Selected)
                    {
                        // The text is computed from the row index i and the selected count; with i
                        // = 2 and totalCount = 4 it reads "50%".
                        Action<int> act_pro = (int index) => { progressTxt.Text = (index * 100 / (totalCount)) + "%"; };
                        Dispatcher.Invoke(act_pro, DispatcherPriority.Send, new object[] { i });
                        // A removed card or a locked target fails this file only. It is left out
                        // of the downloaded list, as a failed folder read is in the search.
                        try
                        {
                            // Data holds the full source path set by SearchFilesInDisk, and the
                            // copy overwrites any file of the same name in CurrDIR.
                            File.Copy(dataList[i].Data.ToString(), CurrDIR + "\\" + dataList[i].FileName, true);
                            _outFileName.Add(CurrDIR + "\\" + dataList[i].FileName);
                        }
                        catch (IOException)
                        {
                            Console.WriteLine(dataList[i].Data + ":copy error...");
                        }
                    }
                }
            }
            act = new Action(() =>
            {
                (Resources["progressOn"] as Storyboard).Stop();
                progressTxt.Text = "";
                progressFrame.Visibility = Visibility.Collapsed;
            });
            // The overlay is hidden asynchronously, while the completion event is raised right
            // away on this worker thread.
            Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);
            if (OnDownloadCompleted != null)
                OnDownloadCompleted(_outFileName, null);
            // Cleared only after the event handlers return, so the disk buttons stay blocked while
            // they run.
            mUSB_DiskDownload = false;
        }

        /// <summary>
        /// Runs on a worker thread started when a drive is picked; it lists .jpg files on that
        /// drive and fills the disk grid.
        /// </summary>
        private void SearchFilesInDisk()
        {
            mUSB_DiskSearching = true;
            Action act = new Action(() =>
            {
                usb_dataGrid.ItemsSource = null;
                progressTxt.Text = "";
                progressFrame.Visibility = Visibility.Visible;
                (Resources["progressOn"] as Storyboard).Begin();
            });
            // Both Invoke calls wait for the UI thread, so the grid is cleared and the drive
            // letter is read before any file access starts.
            Dispatcher.Invoke(act, DispatcherPriority.Send);
            string disk = "";
            act = new Action(() =>
            {
                // The combo box holds bare drive letters, so "E" becomes the root "E:\\" below.
                disk = (string)usb_disks_comb.SelectedItem;
            });
            Dispatcher.Invoke(act, DispatcherPriority.Send);
            ObservableCollection<DataTemplate> tempDataList = new ObservableCollection<DataTemplate>();
            ObservableCollection<DataTemplate> _dataList = new ObservableCollection<DataTemplate>();
            // Files at the drive's root go straight into the result list without the validity
            // check; only the files gathered below go through IsPictureValid.
            string[] _filePath = Directory.GetFiles(disk + ":\\");
            foreach (string file in _filePath)
            {
                FileInfo fi = new FileInfo(file);
                // The extension is lower-cased first, so ".JPG" and ".jpg" both match, while
                // ".jpeg" does not.
                if (fi.Extension.ToLower() == ".jpg")
                {
                    DataTemplate row = new DataTemplate();
                    row.Data = fi.FullName;
                    row.FileName = fi.Name; ;
                    row.Selected = false;
                    _dataList.Add(row);
                }

            }
            // Only folders directly under the root are scanned, one level deep; deeper pictures
            // are found only in DCIM\\PICTURE, handled next.
            string[] dirs = Directory.GetDirectories(disk + ":\\");
            for (int m = 0; m < dirs.Length; m++)//Dir
            {
                string[] file = null;
                // A folder that can't be read is logged and skipped, so one unreadable folder does
                // not end the search.
                try
                {
                    file = Directory.GetFiles(@dirs[m]);
                }
                catch (Exception )
                {
                    Console.WriteLine(dirs[m] + ":read error...");
                }
                if (file != null)
                {
                    for (int i = 0; i < file.Length; i++)//.jpg
                    {
                        FileInfo fi = new FileInfo(file[i]);
                        if (fi.Extension.ToLower() == ".jpg")
                        {
                            DataTemplate row = new DataTemplate();
                            row.Data = fi.FullName;
                            row.FileName = fi.Name;
                            row.Selected = false;
                            tempDataList.Add(row);
                        }
                    }
                }
            }

            string sPath = disk + ":\\DCIM\\PICTURE";
            if (Directory.Exists(sPath))
            {
                string[] _file = Directory.GetFiles(sPath);
                foreach (string file in _file)
                {
                    FileInfo fi = new FileInfo(file);
                    if (fi.Extension.ToLower() == ".jpg")
                    {
                        DataTemplate row = new DataTemplate();
                        row.Data = fi.FullName;
                        row.FileName = fi.Name; ;
                        row.Selected = false;
                        tempDataList.Add(row);
                    }
                }
            }
            // Each candidate is checked with App._PictureAnalysis; the loop body never runs on an
            // empty list, so the percentage never divides by zero. With 5 candidates, i = 2 shows
            // "40%".
            for (int i = 0; i < tempDataList.Count; i++)
            {
                Action<int> act_pro = (int index) => { progressTxt.Text = (index * 100 / (tempDataList.Count)) + "%"; };
                Dispatcher.Invoke(act_pro, DispatcherPriority.Send, new object[] { i });
                if (App._PictureAnalysis.IsPictureValid(tempDataList[i].Data.ToString()))
                {
                    _dataList.Add(tempDataList[i]);
                }
            }


            act = new Action(() =>
            {
                (Resources["progressOn"] as Storyboard).Stop();
                progressTxt.Text = "";
                progressFrame.Visibility = Visibility.Collapsed;
                // The grid gets the new list only inside this posted action, so it stays empty
                // while the search runs.
                usb_dataGrid.ItemsSource = _dataList;
            });
            Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);
            // The flag is cleared before the posted action has filled the grid, so another search
            // can start slightly earlier than the grid update.
            mUSB_DiskSearching = false;
        }

        private void usb_disks_comb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex to -1 in DisksSearch raises this event with no added item, so
            // the guard also keeps that reset from starting a search.
            if (e.AddedItems.Count > 0 && !mUSB_DiskSearching && !mUSB_DiskDownload)
            {
                Thread t = new Thread(new ThreadStart(SearchFilesInDisk));
                LanguageHelper.SetLanguageInThread(t);
                t.IsBackground = true;
                t.Start();
            }
        }

        private void DisksSearch()
        {
            DriveInfo[] drives = DriveInfo.GetDrives();

            List<string> disks = new List<string>();
            foreach (DriveInfo drive in drives)
            {
                // Only drives the system reports as Removable are offered, so fixed and network
                // drives never appear.
                if (drive.DriveType == DriveType.Removable)
                {
                    // The ":\\" suffix is removed, so a drive named "E:\\" is listed as "E".
                    disks.Add(drive.Name.Replace(":\\",""));
                }
            }

            usb_disks_comb.ItemsSource = disks;
            // No drive is preselected, so a search starts only when the user picks one.
            usb_disks_comb.SelectedIndex = -1;
        }
        #endregion

        /// <summary>
        /// DataGridRow Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGR_Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border item = sender as Border;
            DataTemplate row = item.DataContext as DataTemplate;
            if (row != null)
            {
                // A click on a row's border toggles its selection flag, and that flag is what the
                // download handlers read.
                row.Selected = !row.Selected;
            }
        }

        /// <summary>
        /// Wifi DataGrid select changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wifi_dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Only the first added row is toggled, which lets a click on a grid row switch its
                // Selected flag.
                DataTemplate row = e.AddedItems[0] as DataTemplate;
                if (row != null)
                {
                    row.Selected = !row.Selected;
                }
            }
        }
        /// <summary>
        /// Open the specified page.
        /// </summary>
        /// <param name="index"></param>
        public void OpenPage(int index)
        {
            // Each index shows one panel and collapses the other two; an index other than 0, 1 or
            // 2 leaves the panels as they are.
            if (index == 0)
            { // WIFI
                importPanel_wifi.Visibility = Visibility.Visible;
                importPanel_usb.Visibility = Visibility.Collapsed;
                importPanel_ftp.Visibility = Visibility.Collapsed;
            }
            else if(index==1)
            { // USB
                importPanel_wifi.Visibility = Visibility.Collapsed;
                importPanel_usb.Visibility = Visibility.Visible;
                importPanel_ftp.Visibility = Visibility.Collapsed;

                // The picture count goes back to 0 each time the USB page opens, so the range
                // checks fail until a refresh reads the device again.
                device_maxIndex.Tag = "0";
                device_maxIndex.Text = string.Format(Application.Current.Resources.MergedDictionaries[2]["importControl_usb_maxIndex_txt"].ToString(), 0);
            }
            else if (index == 2)
            {//FTP 
                importPanel_wifi.Visibility = Visibility.Collapsed;
                importPanel_usb.Visibility = Visibility.Collapsed;
                importPanel_ftp.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Wifi part.
        /// </summary>
        private bool _WIFIDataDownloaded;
        /// <summary>
        /// Shared by the Wi‑Fi refresh and download so that only one of them runs at a time; both
        /// are started by the click handler.
        /// </summary>
        private bool _WIFIDownload;

        /// <summary>
        /// Runs on a worker thread started by the Wi‑Fi refresh button.
        /// </summary>
        private void TreatWIFI()
        {
            // Online judgment device.
            if (_ezShareImport.JudgeDeviceOnLine())
            {
                // A null list leaves the grid as it was, with no message, while an offline card
                // clears the grid and shows a connection error.
                List<ezShareImport.FileIfo> fileList = _ezShareImport.GetFiles();
                if (fileList != null)
                {
                    // List.
                    ObservableCollection<DataTemplate> dataList = new ObservableCollection<DataTemplate>();
                    for (int i = 0; i < fileList.Count; i++)
                    {
                        DataTemplate row = new DataTemplate();
                        row.FileName = fileList[i].FileName;
                        // The file record itself is stored in Data, and WIFIDownload casts it back
                        // to read the file's URL.
                        row.Data = fileList[i];
                        row.Selected = false;
                        dataList.Add(row);
                    }

                    Action act = new Action(()=>
                    {
                        wifi_dataGrid.ItemsSource = dataList;
                    });
                    Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);
                }
            }
            else
            {
                Action act = new Action(() =>
                {
                    wifi_dataGrid.ItemsSource = null;
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_wifi_ConnectionError_txt"].ToString());
                    // The flag is also cleared on the worker thread at the end of this method,
                    // which normally runs before this posted action.
                    _WIFIDownload = false;
                });
                Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);
            }

            _WIFIDownload = false;
        }

        /// <summary>
        /// Runs on a worker thread started by the Wi‑Fi download button, after the click handler
        /// found at least one selected row.
        /// </summary>
        private void WIFIDownload()
        {
            #region " Download the specified image file"
            // This runs on a worker thread, so the grid is read on the UI thread.
            ObservableCollection<DataTemplate> dataList = Dispatcher.Invoke(() => wifi_dataGrid.ItemsSource as ObservableCollection<DataTemplate>);
            // cur counts the selected files handled so far, starting at 1, so the text reads "2/5"
            // while the second of five files is downloading.
            int total = 0, cur = 1;
            for (int i = 0; i < dataList.Count; i++ )
            {
                if (dataList[i].Selected)
                    total++;
            }
            List<string> _saveAddress = new List<string>();
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].Selected)
                {
                    Action<string> act_pro = (string content) => { progressTxt.Text = content; };
                    Dispatcher.BeginInvoke(act_pro, DispatcherPriority.ApplicationIdle, new object[] { (cur) + "/" + total });

                    ezShareImport.FileIfo fileIfo = (ezShareImport.FileIfo)dataList[i].Data;
                    // A null result is treated as a communication error that ends the whole batch.
                    byte[] img = _ezShareImport.DownloadFile(fileIfo.FileURL);
                    if (img != null)
                    {
                        // GetFileName keeps only the last part of the card's file name, and
                        // FileMode.Create overwrites a file of that name already in CurrDIR.
                        string localPath = CurrDIR + "\\" + System.IO.Path.GetFileName(fileIfo.FileName);
                        _saveAddress.Add(localPath);

                        FileStream fs = new FileStream(localPath, FileMode.Create);
                        fs.Write(img, 0, img.Length);
                        fs.Close();
                        // The overlay is closed and the panel re-enabled only when the last
                        // selected file is saved.
                        if (cur == total)
                        {
                            Action act = new Action(() =>
                            {
                                importPanel_wifi.IsHitTestVisible = true;
                                (Resources["progressOn"] as Storyboard).Stop();
                                progressTxt.Text = "";
                                progressFrame.Visibility = Visibility.Collapsed;
                            });
                            Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);
                            break;
                        }
                        else
                            cur++;
                    }
                    else
                    {
                        Action act = new Action(() =>
                        {
                            importPanel_wifi.IsHitTestVisible = true;
                            (Resources["progressOn"] as Storyboard).Stop();
                            progressTxt.Text = "";
                            progressFrame.Visibility = Visibility.Collapsed;
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_CommucationError_txt"].ToString());
                        });
                        Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);
                        // After a failure the loop stops, and the files already saved are still
                        // reported through the completion event below.
                        break;
                    }
                }
            }

            if (OnDownloadCompleted != null)
                OnDownloadCompleted(_saveAddress, null);
            #endregion

            _WIFIDownload = false;
        }
        #region " USB "
        /// <summary>
        /// Set by the device download branch of the click handler and cleared by the USBDownload
        /// worker.
        /// </summary>
        private bool _USBDownload;

        private void TreatUSB()
        {
            // A result above zero is taken as an opened device; otherwise the count and label keep
            // their earlier values.
            if (USBImport.OpenDriver() > 0)
            {
                // Connection equipment index
                device_maxIndex.Tag = USBImport.GetTotalPicNum().ToString();
                // The end field is reset to the full count on every refresh, so the default range
                // covers all pictures.
                device_endIndex.Text = device_maxIndex.Tag.ToString();
                device_maxIndex.Text = string.Format(Application.Current.Resources.MergedDictionaries[2]["importControl_usb_maxIndex_txt"].ToString(), device_maxIndex.Tag.ToString());


                USBImport.CloseDevice();
            }
        }

        /// <summary>
        /// Runs on a worker thread; it reads usbStartIndex and usbEndIndex as set by the click
        /// handler's validation.
        /// </summary>
        private void USBDownload()
        {
            if (USBImport.OpenDriver() > 0)
            {
                List<string> _saveAddress = new List<string>();
                StringBuilder saveAddress = new StringBuilder(500);
                // The range is inclusive, so start 3 and end 5 fetch pictures 3, 4 and 5.
                for (int i = usbStartIndex; i <= usbEndIndex; i++)
                {
                    // The buffer is reused for every picture and cleared first, so each entry
                    // holds only the path GetPicture wrote for that picture.
                    saveAddress.Clear();
                    USBImport.GetPicture(i, CurrDIR + "\\", saveAddress);
                    _saveAddress.Add(saveAddress.ToString());
                }

                // The event is raised only when the device opened, and before CloseDevice, so
                // handlers run while the device is still open.
                if (OnDownloadCompleted != null)
                    OnDownloadCompleted(_saveAddress, null);

                USBImport.CloseDevice();
            }

            // The overlay is hidden whether or not the device opened, so a failed open still ends
            // the progress display.
            Action act = new Action(() =>
            {
                (Resources["progressOn"] as Storyboard).Stop();
                progressFrame.Visibility = Visibility.Collapsed;
            });
            Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);

            _USBDownload = false;
        }

        private void USBFormat()
        {
            // Nothing is deleted unless the user confirms in the dialog.
            if (MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_usb_format_msg"].ToString()) == MsgWindow.WindowsState.Confirm)
            {
                if (USBImport.OpenDriver() > 0)
                {
                    USBImport.DeleteAllFile();
                    USBImport.CloseDevice();
                }
                // The count is read again after the deletion, so the page shows the device's new
                // picture total.
                TreatUSB();
            }
        }
        #endregion "USB end"

        #region " FTP """
        /// <summary>
        ///  FTP part.
        /// </summary>
        private bool _FTPDataDownloaded;
        /// <summary>
        /// Shared by the FTP refresh and download, like the Wi‑Fi flag.
        /// </summary>
        private bool _FTPDownload;

        /// <summary>
        /// Runs on a worker thread; it lists files from the remote server or the device server,
        /// depending on the selected FTP tab.
        /// </summary>
        private void TreatFTP()
        {
            Action act = new Action(() =>
            {
                ftp_dataGrid.ItemsSource = null;
                progressFrame.Visibility = Visibility.Visible;
                (Resources["progressOn"] as Storyboard).Begin();
            });
            // Invoke waits, so the grid is cleared and the overlay shown before the listing
            // starts.
            Dispatcher.Invoke(act, DispatcherPriority.Normal);

            ObservableCollection<DataTemplate> dataList = new ObservableCollection<DataTemplate>();
            #region " Get FTP directory file """
            try
            {
                int ftp_select_index = 0;
                
                act = new Action(() =>
                {
                    // The tab index and the IP text are UI values, so they are read, and the FTP
                    // client is built, inside this UI-thread action.
                    ftp_select_index = ftp_tabControl.SelectedIndex;
                    if (ftp_select_index == 0)
                    {// FTP
                        _ftpImport = new FTPImport(App.RemoteFTPServerIP, App.RemoteFTPUserName, App.RemoteFTPPassword);
                    }
                    else
                    {// Device FTP
                        // An empty IP box falls back to the configured device address; otherwise
                        // the typed host is used, and the configured port is added in both cases.
                        if (string.IsNullOrEmpty(ftp_ipaddress_txt.Text))
                            _ftpImport = new FTPImport(App.C3FTPServerIP + ":" + App.C3FTPServerPort, App.C3FTPUserName, App.C3FTPPassword);
                        else
                            _ftpImport = new FTPImport(ftp_ipaddress_txt.Text + ":" + App.C3FTPServerPort, App.C3FTPUserName, App.C3FTPPassword);
                    }
                });
                Dispatcher.Invoke(act, DispatcherPriority.Normal);
                if (ftp_select_index == 0)
                {
                    // On the remote server, one folder per entry in RemoteFTPImageFileType is
                    // listed under the base directory, and the rows from every folder go into one
                    // list.
                    for (int i = 0; i < App.RemoteFTPImageFileType.Length; i++)
                    {
                        string sPath = App.RemoteFTPImageBaseDIR + "/" + App.RemoteFTPImageFileType[i];
                        string[] file = _ftpImport.GetFileList(sPath);
                        if (file != null)
                        {
                            for (int j = 0; j < file.Length; j++)
                            {
                                DataTemplate row = new DataTemplate();
                                row.FileName = file[j];
                                // Data holds the server folder that FTPDownload joins with the
                                // file name.
                                row.Data = sPath;
                                row.Selected = false;
                                dataList.Add(row);
                            }
                        }
                    }
                }
                else // Device FTP
                {
                    string sPath = App.C3FTPImageBaseDIR;
                    string[] file = _ftpImport.GetFileList(sPath);
                    if (file != null)
                    {
                        for (int j = 0; j < file.Length; j++)
                        {
                            DataTemplate row = new DataTemplate();
                            row.FileName = file[j];
                            row.Data = sPath;
                            row.Selected = false;
                            dataList.Add(row);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("ftp error:" + ex.Message);
                // The error text depends on the tab selected when the error is shown, read again
                // on the UI thread.
                act = new Action(() =>
                {
                    if (ftp_tabControl.SelectedIndex == 0)
                         MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_wifi_FTPConnectionError_txt"].ToString());
                    else
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["importControl_wifi_DeviceFTPConnectionError_txt"].ToString());
                });
                Dispatcher.Invoke(act, DispatcherPriority.Normal);
            }
            #endregion
            finally
            {
                act = new Action(() =>
                {
                    // The grid always gets dataList, which after an error holds only the rows
                    // gathered before it, possibly none.
                    ftp_dataGrid.ItemsSource = dataList;
                    (Resources["progressOn"] as Storyboard).Stop();
                    progressFrame.Visibility = Visibility.Collapsed;
                });
                Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);

                // Clearing the flag in finally frees the FTP buttons even when the listing throws.
                _FTPDownload = false;
            }
        }

        /// <summary>
        /// Runs on a worker thread and downloads with the _ftpImport built by the most recent
        /// listing, so files come from the server that was listed.
        /// </summary>
        private void FTPDownload()
        {
            #region ''
            // Get the pictures selected for download.
            // This runs on a worker thread, so the grid is read on the UI thread.
            ObservableCollection<DataTemplate> dataList = Dispatcher.Invoke(() => ftp_dataGrid.ItemsSource as ObservableCollection<DataTemplate>);
            int total = 0, cur = 1;
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].Selected)
                    total++;
            }
            List<string> _saveAddress = new List<string>();
            string outDes = "";
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].Selected)
                {
                    Action<string> act_pro = (string content) => { progressTxt.Text = content; };
                    Dispatcher.BeginInvoke(act_pro, DispatcherPriority.ApplicationIdle, new object[] { (cur) + "/" + total });

                    // The server folder stored by TreatFTP is joined with the file name using a
                    // backslash here.
                    string tempPath = dataList[i].Data.ToString();
                    _ftpImport.Download(CurrDIR, tempPath + "\\" + dataList[i].FileName, out outDes);
                    // The local path is recorded after each Download call, built from CurrDIR and
                    // the listed file name.
                    _saveAddress.Add(CurrDIR + "\\" + dataList[i].FileName);

                    // As in the Wi‑Fi download, the overlay is closed when the last selected file
                    // has been handled.
                    if (cur == total)
                    {
                        Action act = new Action(() =>
                        {
                            (Resources["progressOn"] as Storyboard).Stop();
                            progressTxt.Text = "";
                            progressFrame.Visibility = Visibility.Collapsed;
                        });
                        Dispatcher.BeginInvoke(act, DispatcherPriority.ApplicationIdle);
                        break;
                    }
                    else
                        cur++;
                }
            }

            if (OnDownloadCompleted != null)
                OnDownloadCompleted(_saveAddress, null);
            #endregion

            _FTPDownload = false;
        }
        #endregion

        /// <summary>
        /// Re-reads the column headers from the third merged dictionary, where this control takes
        /// all its texts, after the UI language changes; the USB grid reuses the Wi‑Fi header keys.
        /// </summary>
        public void LanguageChanged()
        {
            wifi_dataGrid.Columns[0].Header = Application.Current.Resources.MergedDictionaries[2]["importControl_wifi_dataGrid_item1_txt"].ToString();
            wifi_dataGrid.Columns[1].Header = Application.Current.Resources.MergedDictionaries[2]["importControl_wifi_dataGrid_item2_txt"].ToString();

            ftp_dataGrid.Columns[0].Header = Application.Current.Resources.MergedDictionaries[2]["importControl_ftp_dataGrid_item1_txt"].ToString();
            ftp_dataGrid.Columns[1].Header = Application.Current.Resources.MergedDictionaries[2]["importControl_ftp_dataGrid_item2_txt"].ToString();

            usb_dataGrid.Columns[0].Header = Application.Current.Resources.MergedDictionaries[2]["importControl_wifi_dataGrid_item1_txt"].ToString();
            usb_dataGrid.Columns[1].Header = Application.Current.Resources.MergedDictionaries[2]["importControl_wifi_dataGrid_item2_txt"].ToString();
        }
        /// <summary>
        /// Exit effect.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exit_MouseEnter(object sender, MouseEventArgs e)
        {
            // The exit button is a Canvas whose first child is the Path that gets recoloured on
            // hover.
            Canvas item = sender as Canvas;
            (item.Children[0] as System.Windows.Shapes.Path).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlHoverColor"]);
        }

        private void Exit_MouseLeave(object sender, MouseEventArgs e)
        {
            Canvas item = sender as Canvas;
            (item.Children[0] as System.Windows.Shapes.Path).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlNormalColor"]);
        }

        /// Exit equipment page.
        public event EventHandler onControlExit;

        private void SettingExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The control passes itself as the sender and null as the event args; the owner
            // decides what exiting the page does.
            if (onControlExit != null)
                onControlExit(this,null);
        }
    }
}
