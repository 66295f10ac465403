/*
 * Runs the main window: it fixes the image root folder and skin, reads or creates the XML settings
 * file, and shows a startup window while a background thread prepares the image browser and the
 * map, revealing the main window after at least two seconds. A header menu slides among four pages
 * with the MenuChanging storyboard, and _currMenuIndex names the current page, which steers
 * resizing, key and file-drop handling. Size changes are coalesced through a mouse hook and a 300
 * ms timer. Update and message checks run on worker threads against an FTP server and reach the UI
 * only through the Dispatcher. Closing the window saves all settings.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;

namespace WelbeVia
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        //鼠标点击事件监听
        private GlobalHook _MouseHook;

        /// <summary>
        /// Latitude and longitude, in that order, of the map's starting centre when the version is
        /// Standred. InitialGMap starts every other version at 0,0.
        /// </summary>
        private const double GUIDEGPSX = 30.4680579742591;
        private const double GUIDEGPSY = 114.426126480103;

        /// <summary>
        /// Set by SystemLoading only after the window has been made visible. While it is false,
        /// Window_SizeChanged does nothing, so page widths are never computed from a layout that
        /// has not been shown yet.
        /// </summary>
        private bool OnSystemLoaded;
        /// <summary>
        /// Splash window created at the end of the constructor. SystemLoading closes it inside a
        /// Dispatcher.Invoke on the UI thread, after its wait of at least two seconds.
        /// </summary>
        private Startup startup;

        /// <summary>
        /// Order matters here. LoadLanguage creates the settings file when it is missing.
        /// LoadSystemSetting, called later, loads that file without checking that it exists, and it
        /// fills controls that exist only after InitializeComponent. The window is built hidden, a
        /// worker thread starts SystemLoading, and the startup window is shown last.
        /// </summary>
        public MainWindow()
        {
            //加载调色板
            PaletteManager.LoadPalettes();

            //确定图片文件夹类型
            if (App._SoftwareVersion != VersionType.Standred)
            {
                // This folder is only a default. LoadSystemSetting replaces App._ImageRootDir with
                // the ImageFiles entry of the settings file. A settings file that LoadLanguage
                // creates on first run records this default value.
                App._ImageRootDir = AppDomain.CurrentDomain.BaseDirectory + "All Files";
            }
            else
            {
                App._ImageRootDir = AppDomain.CurrentDomain.BaseDirectory + "Guide Files";
            }

            //按照版本加载样式
            DeviceNameStruct dns = SkinHelper.setVersionType(App._SoftwareVersion);
            // The same DeviceNameStruct instance becomes the DataContext of the startup window as
            // well, so both windows bind to one object.
            DataContext = dns;

            //多国语言加载
            LoadLanguage();
            // The window starts in en_US. The saved language index is copied into LanguageComb
            // later, by LoadSystemSetting.
            LanguageHelper.InitLanguage(LanguageHelper.LanguageType.en_US);

            // OnMouseActivity is subscribed in Window_Loaded. A left-button event with Clicks of
            // -1 is what _MouseHook_OnMouseActivity treats as the end of a resize, before it
            // starts the delayed content refresh.
            _MouseHook = new GlobalHook();
            InitializeComponent();

            // The report page and the video page both raise OnProgramPause and OnProgramResume.
            // StartProgress and StopProgress turn these into showing and hiding the shared
            // ProcessPanel.
            reportLayout.OnProgramPause += reportLayout_OnProgramPause;
            reportLayout.OnProgramResume += reportLayout_OnProgramResume;

            videoAnalysis.OnProgramPause += videoAnalysis_OnProgramPause;
            videoAnalysis.OnProgramResume += videoAnalysis_OnProgramResume;

            //本地图标
            Uri iconUri = new Uri(SkinHelper.getIconPath(), UriKind.RelativeOrAbsolute);
            // The icon path comes from the skin for the current version, which is why the Uri
            // accepts either a relative or an absolute path.
            Icon = BitmapFrame.Create(iconUri);

            // The main window stays transparent and hidden until SystemLoading sets Opacity to 1
            // and makes it visible. Until then the startup window is the only one shown.
            Opacity = 0.0;
            Visibility = Visibility.Hidden;
            // Settings are applied on the UI thread before the loader starts, because they write
            // straight into combo boxes, text boxes and page controls.
            LoadSystemSetting();

            // SystemLoading runs off the UI thread and touches the UI only through
            // Dispatcher.Invoke. LanguageHelper.SetLanguageInThread is applied before Start, as
            // for every worker thread in this class. IsBackground lets the process end even while
            // the thread is still sleeping.
            Thread th = new Thread(new ThreadStart(SystemLoading));
            LanguageHelper.SetLanguageInThread(th);
            th.IsBackground = true;
            th.Start();

            // The loader thread reads this field only after waiting at least two seconds, and then
            // only inside a Dispatcher.Invoke that runs on the UI thread.
            startup = new Startup();
            startup.DataContext = dns;
            startup.Show();
        }

        //用于设置窗口大小，避免连续改变窗口大小时窗口样式加载速度跟不上导致样式错乱
        private DispatcherTimer _SizeChangeTimer = new DispatcherTimer();
        /// <summary>
        /// Once true, Window_SizeChanged stops calling SizeChangingEvent directly, so later content
        /// refreshes come only from the timer tick. It is set by the first Window_SizeChanged pass
        /// and by the mouse hook, and nothing in this file sets it back to false.
        /// </summary>
        private bool _sizeChangingActive;
        /// <summary>
        /// Set by Window_SizeChanged for a size change that did not come from the maximize button.
        /// The mouse hook consumes it: it clears the flag and restarts the timer, so a drag
        /// refreshes page content once instead of at every intermediate size.
        /// </summary>
        private bool SizeChanging;  //窗口大小改变
        /// <summary>
        /// Set by the maximize/restore button, which refreshes page content itself. The next
        /// Window_SizeChanged clears it instead of marking a drag.
        /// </summary>
        private bool MaxButtonDown; //给窗口标题栏最大化按钮使用

        /// <summary>
        /// Child controls, the mouse hook and the storyboards are wired up here, once the window's
        /// content has loaded. Until then the timer has no interval or Tick handler.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Versions other than Standred hide the messages button, the guide logo and the
            // network settings, show the custom logo, and take the window title from the custom
            // logo's text.
            if (App._SoftwareVersion != VersionType.Standred)
            {
                //不显示guide logo
                Messages.Visibility = Visibility.Hidden;
                GuideLogo.Visibility = Visibility.Hidden;
                CustomLogo.Visibility = Visibility.Visible;
                networkSetting.Visibility = Visibility.Hidden;
                Title = CustomLogo.Text;
            }

            // Each time the mouse hook starts the timer, it fires once, 300 ms later. Its Tick
            // handler stops it after running SizeChangingEvent.
            _SizeChangeTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            _SizeChangeTimer.Tick += new EventHandler(_SizeChangeTimer_Tick);
            _MouseHook.OnMouseActivity += new System.Windows.Forms.MouseEventHandler(_MouseHook_OnMouseActivity);

            // The browser and the picture page share the hit-test handlers, so either one can
            // block and restore input to the whole window. Both also raise OnControlChanged into
            // one handler, which tells them apart by the sender's type.
            ImageBrower.OnHittestOn += OnHittestOn;
            ImageBrower.OnHittestOff += OnHittestOff;
            ImageBrower.OnSelectionChanged += ImageBrower_OnSelectionChanged;
            ImageBrower.OnSelectionAnalysis += ImageBrower_OnSelectionAnalysis;
            ImageBrower.OnStateClear += ImageBrower_OnStateClear;
            ImageBrower.OnControlChanged += ImageBrower_OnControlChanged;

            pictureAnalysis.OnControlChanged += ImageBrower_OnControlChanged;
            pictureAnalysis.OnHittestOn += OnHittestOn;
            pictureAnalysis.OnHittestOff += OnHittestOff;
            pictureAnalysis.OnFileSaved += pictureAnalysis_OnFileSaved;
            pictureAnalysis.OnReportOutput += pictureAnalysis_OnReportOutput;

            // The message panel can close itself. Its handler stops the MessageOn storyboard and
            // clears _MessageOn, so the header button stays in step with the panel.
            messageControl.OnMessageClosed += messageControl_OnMessageClosed;
            ((Storyboard)Resources["MessageOn"]).Completed += MessageOn_Completed;
            ((Storyboard)Resources["MenuChanging"]).Completed += MenuChanging_Completed;
        }

        /// <summary>
        /// Hides every importance-level indicator and clears all the file detail texts. It is the
        /// empty counterpart of ImageBrower_OnSelectionChanged.
        /// </summary>
        private void ImageBrower_OnStateClear(object sender, EventArgs e)
        {
            for (int i = 0; i < ImportantLevelContainer.Children.Count; i++)
            {
                ImportantLevelContainer.Children[i].Visibility = Visibility.Hidden;
            }
            IRImageSizeTxt.Text = "";
            VLImageSizeTxt.Text = "";
            CreateTimeTxt.Text = "";
            ModifyTimeTxt.Text = "";
            FileSizeTxt.Text = "";
        }

        /// <summary>
        /// The selected file arrives as the sender, not in the event args. Its importance level,
        /// image sizes, times and file size are copied into the detail panel.
        /// </summary>
        private void ImageBrower_OnSelectionChanged(object sender, EventArgs e)
        {
            ImageFileDataTemplate imageFile = sender as ImageFileDataTemplate;

            // Indicators are lit from the last child backwards. With 5 children and ImportantLevel
            // 3, i = 0, 1, 2 shows children 4, 3 and 2, and children 1 and 0 are hidden. A level
            // of 0 or less hides them all.
            for (int i = 0; i < ImportantLevelContainer.Children.Count; i++)
            {
                if (i <= imageFile.ImportantLevel - 1)
                {
                    ImportantLevelContainer.Children[ImportantLevelContainer.Children.Count - 1 - i].Visibility = Visibility.Visible;
                }
                else
                {
                    ImportantLevelContainer.Children[ImportantLevelContainer.Children.Count - 1 - i].Visibility = Visibility.Hidden;
                }
            }

            IRImageSizeTxt.Text = imageFile.irDeviceSize;
            VLImageSizeTxt.Text = imageFile.vlDeviceSize;

            // The time is built by hand as year-MM-dd HH:mm. Each part except the year is padded
            // to two digits, so month 3 and minute 5 become 03 and 05.
            CreateTimeTxt.Text = (imageFile.CreateTime.Year + "-" + imageFile.CreateTime.Month.ToString().PadLeft(2, '0') + "-" + imageFile.CreateTime.Day.ToString().PadLeft(2, '0') + " " + imageFile.CreateTime.Hour.ToString().PadLeft(2, '0') + ":" + imageFile.CreateTime.Minute.ToString().PadLeft(2, '0'));
            ModifyTimeTxt.Text = (imageFile.ModifyTime.Year + "-" + imageFile.ModifyTime.Month.ToString().PadLeft(2, '0') + "-" + imageFile.ModifyTime.Day.ToString().PadLeft(2, '0') + " " + imageFile.ModifyTime.Hour.ToString().PadLeft(2, '0') + ":" + imageFile.ModifyTime.Minute.ToString().PadLeft(2, '0'));
            FileSizeTxt.Text = imageFile.FileSize;
        }

        /// <summary>
        /// Switches to the picture page through the same handler as a menu click, then starts
        /// loading the file whose path is the sender's string form. If the picture page is already
        /// current, the menu handler does nothing and the file loads in place.
        /// </summary>
        private void ImageBrower_OnSelectionAnalysis(object sender, EventArgs e)
        {
            Menu_MouseLeftButtonDown(Menu_Picture, null);
            pictureAnalysis.AsyncLoadFile(sender.ToString());
        }

        /// <summary>
        /// FileName is set before the switch, so it is already in place when MenuChanging_Completed
        /// calls reportLayout.OpenPanel after the slide.
        /// </summary>
        private void pictureAnalysis_OnReportOutput(object sender, EventArgs e)
        {
            reportLayout.FileName = sender.ToString();
            Menu_MouseLeftButtonDown(Menu_Report, null);
        }

        /// <summary>
        /// Clearing IsHitTestVisible on the window stops all mouse input to its content until
        /// OnHittestOn sets it back. The browser and the picture page raise these two events around
        /// their own work.
        /// </summary>
        private void OnHittestOff(object sender, EventArgs e)
        {
            IsHitTestVisible = false;
        }

        private void OnHittestOn(object sender, EventArgs e)
        {
            IsHitTestVisible = true;
        }

        /// <summary>
        /// Closing shuts the video panel, resets the language to en_US, writes the browser's image
        /// XML and saves every setting from the current controls, then removes the temporary
        /// thumbnail file.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            videoAnalysis.ClosePanel();
            LanguageHelper.InitLanguage(LanguageHelper.LanguageType.en_US);
            ImageBrower.WriteImagesXML();
            SaveSystemSetting();
            // App._TempThumbnailFile is relative to the application base directory. The file is
            // deleted only if it exists.
            string strTempFile = AppDomain.CurrentDomain.BaseDirectory + App._TempThumbnailFile;
            if (File.Exists(strTempFile))
            {
                File.Delete(strTempFile);
            }
        }

        /// <summary>
        /// After the picture page saves a file, its updated data is passed to the browser, so the
        /// browser's analyser data for that file matches what was saved.
        /// </summary>
        private void pictureAnalysis_OnFileSaved(object sender, ImageFileDataTemplate data)
        {
            ImageBrower.RefreshAnalyserData(data);
        }

        /// <summary>
        /// Acts only when a size change is pending, no page transition is running, and the hook
        /// reports a left-button event with Clicks of -1. It then restarts the 300 ms timer, so the
        /// page content is refreshed once after the drag instead of at every size step.
        /// </summary>
        private void _MouseHook_OnMouseActivity(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!_TransitionAnimation && SizeChanging && e.Button == System.Windows.Forms.MouseButtons.Left && e.Clicks == -1)
            {
                // Clearing the flag means further hook events are ignored until Window_SizeChanged
                // marks a new size change.
                SizeChanging = false;
                if (_SizeChangeTimer.IsEnabled)
                {
                    _SizeChangeTimer.Stop();
                }
                _SizeChangeTimer.Start();
                _sizeChangingActive = true;
                Console.WriteLine("_MouseHook_OnMouseActivity");
            }
        }

        /// <summary>
        /// Only the visible page recomputes its layout. The browser re-pages, the picture page
        /// redraws its analysers and image remark, and the video page gets SizeChangedOff, the
        /// counterpart of the SizeChangedOn that Window_SizeChanged sends at every size step. The
        /// fourth page gets no call here.
        /// </summary>
        private void SizeChangingEvent()
        {
            if (FirstPage.Visibility == Visibility.Visible)
            {
                ImageBrower.SizeChanged();
            }
            else if (SecondPage.Visibility == Visibility.Visible)
            {
                pictureAnalysis.RefreshAnalysers(false);
                pictureAnalysis.SetImageRemark();
            }
            else if (ThirdPage.Visibility == Visibility.Visible)
            {
                videoAnalysis.SizeChangedOff();
            }
        }

        /// <summary>
        /// Stopping inside the tick makes each start of the timer produce exactly one refresh.
        /// </summary>
        private void _SizeChangeTimer_Tick(object sender, EventArgs e)
        {
            SizeChangingEvent();
            _SizeChangeTimer.Stop();
        }

        /// <summary>
        /// Each size step resets all four page widths to the layout width and places the pages on a
        /// strip shifted one page to the left, with the current page offset one page to the right,
        /// so it sits at x = 0 on screen. For example, with a layout width of 1200 the strip margin
        /// is -1200 and the current page margin is 1200. SystemLoading also calls this once, with
        /// null args.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (OnSystemLoaded)
            {
                // A change caused by the maximize button is not treated as a drag. The flag is
                // only consumed here, because HeaderControl_MouseLeftButtonUp refreshes the
                // content itself.
                if (!MaxButtonDown)
                {
                    if (!SizeChanging)
                    {
                        SizeChanging = true;
                    }
                }
                else
                {
                    MaxButtonDown = false;
                }

                FirstPage.Width = Layout.ActualWidth;
                SecondPage.Width = Layout.ActualWidth;
                ThirdPage.Width = Layout.ActualWidth;
                FourthPage.Width = Layout.ActualWidth;
                // During a transition, the old page sits one width into the strip and the new page
                // at 0 or two widths (see Menu_MouseLeftButtonDown). Three widths therefore cover
                // every position the slide uses.
                PagesContent.Width = 3 * FirstPage.Width;

                PagesContent.Margin = new Thickness(-FirstPage.Width, PagesContent.Margin.Top, 0, 0);
                if (_currMenuIndex == 0)
                {
                    FirstPage.Margin = new Thickness(FirstPage.Width, 0, 0, 0);
                }
                else if (_currMenuIndex == 1)
                {
                    SecondPage.Margin = new Thickness(SecondPage.Width, 0, 0, 0);
                }
                else if (_currMenuIndex == 2)
                {
                    ThirdPage.Margin = new Thickness(ThirdPage.Width, 0, 0, 0);
                    // Only the video page is told about every size step. SizeChangingEvent later
                    // sends it the matching SizeChangedOff.
                    videoAnalysis.SizeChangedOn();
                }
                else if (_currMenuIndex == 3)
                {
                    FourthPage.Margin = new Thickness(FourthPage.Width, 0, 0, 0);
                }

                // The first call, which comes from SystemLoading, refreshes the content
                // immediately and sets the flag. After that, content refreshes come only through
                // the mouse hook and the timer.
                if (!_sizeChangingActive)
                {
                    SizeChangingEvent();
                    _sizeChangingActive = true;
                }
            }
        }
        /// <summary>
        /// 系统预加载
        /// </summary>
        private void SystemLoading()
        {
            // Runs on the loader thread. UI work is confined to two synchronous Dispatcher.Invoke
            // calls: the first reveals the window and closes the splash, the second lays out the
            // pages and starts the automatic checks. The watch measures how long the browser and
            // map setup took.
            Stopwatch watcher = new Stopwatch();
            watcher.Start();

            //增加判断图片根目录是否已经存在的功能，如果存在则显示
            bool dirReady = ImageBrower.Initial();

            // Pings a fixed host on this thread, with a 500 ms timeout. The map is configured
            // through the Dispatcher only when the ping succeeds.
            InitialGMap();

            // Pads the splash to at least two seconds. If loading took 650 ms, the thread sleeps
            // for 1350 ms. If it took 2000 ms or more, there is no sleep.
            if (watcher.ElapsedMilliseconds < 2000L)
            {
                Thread.Sleep(new TimeSpan(0, 0, 0, 0, (int)(2000L - watcher.ElapsedMilliseconds)));
            }
            Action action = () =>
            {
                ResizeMode = System.Windows.ResizeMode.CanResize;
                ShowInTaskbar = true;
                Opacity = 1.0;
                Visibility = Visibility.Visible;
                startup.Close();
            };
            // Invoke blocks until the window is visible and the splash is closed, so
            // OnSystemLoaded below is set only after the window is on screen.
            Dispatcher.Invoke(action);
            watcher.Stop();

            // Set on this thread before the next Invoke, so the forced Window_SizeChanged call
            // below is not ignored.
            OnSystemLoaded = true;
            action = () =>
            {
                // Called with null args, which the handler never reads. Clearing SizeChanging
                // afterwards keeps this first layout from being treated by the mouse hook as a
                // user drag.
                Window_SizeChanged(this, null);
                SizeChanging = false;

                if (App._SoftwareVersion == VersionType.Standred)
                {
                    //根据设置自动检测更新
                    if (AutoUpdateComb.SelectedIndex == 0)
                    {
                        // Index 0 of AutoUpdateComb and AutoMessageComb starts a check with
                        // needMsg false, so nothing is shown unless there is an update to confirm.
                        // A settings file created by LoadLanguage stores 1 for both of these
                        // settings.
                        GetUpdate(false);
                    }

                    //根据设置自动检测消息
                    if (AutoMessageComb.SelectedIndex == 0)
                    {
                        GetMessage(false);
                    }
                }
            };
            Dispatcher.Invoke(action);

            // The folder's pages are counted from the browser's laid-out size, so only once the
            // window is shown and sized; its deferred rebuild is then the only one of the first page.
            if (dirReady)
            {
                ImageBrower.DirChanged();
            }
        }

        /// <summary>
        /// _GetUpdateOn stops overlapping checks: it is set before the thread starts and cleared in
        /// the thread's finally block. _needUpdateMsg records whether the user asked for the check,
        /// which decides whether the up-to-date and no-server messages appear.
        /// </summary>
        private bool _GetUpdateOn = false;
        private bool _needUpdateMsg = false;
        /// <summary>
        /// A request made while a check is still running shows a message instead of starting a
        /// second thread.
        /// </summary>
        private void GetUpdate(bool needMsg)
        {
            if (!_GetUpdateOn)
            {
                _GetUpdateOn = true;
                _needUpdateMsg = needMsg;

                Thread th = new Thread(new ThreadStart(ThreadGetUpdate));
                LanguageHelper.SetLanguageInThread(th);
                th.IsBackground = true;
                th.Start();
            }
            else
            {
                // User-facing strings here, as everywhere in this class, are looked up by key in
                // the third merged resource dictionary of the application.
                MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_GetUpdate_Msg"].ToString());
            }
        }

        /// <summary>
        /// Lists the remote update folder and treats each entry named &lt;version&gt;.msi as an
        /// installer. The first .msi entry decides the outcome. If its name differs from the
        /// running assembly's version, the user is asked to update. If it matches, the search ends,
        /// and a message appears only when the user asked. Any exception is caught.
        /// </summary>
        private void ThreadGetUpdate()
        {
            try
            {
                FTPImport ftpImport = new FTPImport(App.RemoteFTPServerIP, App.RemoteFTPUserName, App.RemoteFTPPassword);
                string _DirectoryName = App.RemoteFTPUpdateBaseDIR + "/" + App.RemoteFTPUpdateSubDIR;

                // A null or empty listing ends the check silently, even when the user asked for a
                // message.
                string[] files = ftpImport.GetFileList(_DirectoryName);

                if (files != null && files.Length > 0)
                {
                    Version myVersion = Assembly.GetExecutingAssembly().GetName().Version;

                    int pointIndex = 0;
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Splits at the last dot, so an entry '1.2.msi' gives version '1.2' and
                        // type 'msi'. The type test is case-sensitive, so 'MSI' is skipped. An
                        // entry with no dot makes Substring(0, -1) throw, which lands in the catch
                        // below.
                        pointIndex = files[i].LastIndexOf('.');
                        string myVer = files[i].Substring(0, pointIndex);
                        string fileType = files[i].Substring(pointIndex + 1);
                        if (fileType == "msi")
                        {
                            // Compares against Version.ToString(), which gives all four parts of
                            // an assembly version. Any difference in the string, older or newer,
                            // counts as an update.
                            if (myVer != myVersion.ToString())
                            {
                                // The confirmation dialog runs on the UI thread through a
                                // synchronous Invoke, so this thread waits for the answer and then
                                // reads confirmUpdate from the lambda's capture. Declining ends
                                // the search without downloading anything.
                                bool confirmUpdate = false;
                                Action action = () =>
                                {
                                    if (MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_UpdateConfirm_Msg"].ToString()) == MsgWindow.WindowsState.Confirm)
                                    {
                                        confirmUpdate = true;
                                    }
                                };
                                Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                                if (!confirmUpdate)
                                {
                                    break;
                                }

                                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Download"))
                                {
                                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Download");
                                }

                                // A previously downloaded installer is reused only if its local
                                // length equals the remote size. Any other local copy is deleted
                                // before the updater is launched.
                                long moduleSize = ftpImport.GetFileSize(_DirectoryName + "/" + files[i]);
                                bool needDownload = true;
                                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Download\\" + files[i]))
                                {
                                    FileInfo fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "Download\\" + files[i]);
                                    if (fi.Length == moduleSize)
                                    {
                                        needDownload = false;
                                    }
                                    else
                                    {
                                        File.Delete(AppDomain.CurrentDomain.BaseDirectory + "Download\\" + files[i]);
                                    }
                                }

                                if (needDownload)
                                {
                                    //更新文件
                                    Process.Start(new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory + "Update.exe", myVersion.ToString() + "#" + myVer + "#" + files[i]) { UseShellExecute = true });
                                }
                                else
                                {
                                    Process.Start(new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory + "Download\\" + files[i]) { UseShellExecute = true });
                                    Action action2 = () =>
                                    {   //退出程序
                                        Close();
                                    };
                                    // Send is the highest dispatcher priority, so Close runs ahead
                                    // of other queued UI work.
                                    Dispatcher.Invoke(action2, System.Windows.Threading.DispatcherPriority.Send);
                                }
                                break;
                            }
                            else
                            {
                                if (_needUpdateMsg)
                                {
                                    Action action = () =>
                                    {
                                        //无需更新
                                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_Update_Msg"].ToString());
                                    };
                                    // BeginInvoke does not wait, so the worker reaches its finally
                                    // block and clears the flags while the message may still be on
                                    // screen.
                                    Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                                }

                                break;
                            }
                        }
                    }
                }

            }
            catch
            {
                // Reached on a connection failure or any other exception. The user sees the
                // no-server message only when they started the check themselves.
                if (_needUpdateMsg)
                {
                    //没有找到服务器
                    Action action = () =>
                        {
                            MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_InternetOff_Msg"].ToString());
                        };
                    Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }
            finally
            {
                // Resetting both flags in finally allows a new check after success, after a
                // decline and after a failure alike.
                _needUpdateMsg = false;
                _GetUpdateOn = false;
            }
        }

        /// <summary>
        /// Same guard pattern as the update check: _GetMessageOn blocks overlapping fetches, and
        /// _needMessageMsg records whether the user asked.
        /// </summary>
        bool _GetMessageOn = false;
        bool _needMessageMsg = false;
        /// <summary>
        /// A request made while a fetch is running shows a message instead of starting another
        /// thread.
        /// </summary>
        private void GetMessage(bool needMsg)
        {
            if (!_GetMessageOn)
            {
                _GetMessageOn = true;
                _needMessageMsg = needMsg;

                Thread th = new Thread(new ThreadStart(ThreadGetMessage));
                LanguageHelper.SetLanguageInThread(th);
                th.IsBackground = true;
                th.Start();
            }
            else
            {
                MyMessageBox.Show(MsgWindow.WindowType.MsgConfirm, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_GetMessage_Msg"].ToString());
            }
        }

        /// <summary>
        /// Fetches new message images. The remote listing is filtered to .jpg and .bmp names and
        /// sorted in descending order, and each file not already in the local Messages folder is
        /// downloaded, stopping after 10 successful downloads. Every download queues one
        /// AddNewMessage on the UI thread.
        /// </summary>
        private void ThreadGetMessage()
        {
            FTPImport ftpImport = new FTPImport(App.RemoteFTPServerIP, App.RemoteFTPUserName, App.RemoteFTPPassword);

            try
            {
                string _DirectoryName = App.RemoteFTPMessagesBaseDIR + "/" + App.RemoteFTPMessagesSubDIR;

                string[] files = ftpImport.GetFileList(_DirectoryName);

                if (files != null && files.Length > 0)
                {
                    if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Messages"))
                    {
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Messages");
                    }

                    int pointIndex = 0;
                    string downLoadFile = "";
                    List<string> iList = new List<string>();
                    for (int i = 0; i < files.Length; i++)
                    {
                        pointIndex = files[i].LastIndexOf('.');
                        string myName = files[i].Substring(0, pointIndex);
                        string fileType = files[i].Substring(pointIndex + 1);
                        // ToLower makes the extension test case-insensitive, so 'A.JPG' is kept. A
                        // name with no dot throws in Substring and ends in the catch.
                        if (fileType.ToLower() == "jpg" || fileType.ToLower() == "bmp")
                        {
                            iList.Add(files[i]);
                        }
                    }
                    // Sorted descending with the default string comparison, which is character by
                    // character. For example, 'm9.jpg' comes before 'm10.jpg' because '9' sorts
                    // after '1'.
                    var orderIList = from file in iList
                                     orderby file descending
                                     select file;
                    iList = orderIList.ToList<string>();

                    int counter;
                    counter = 0;
                    for (int i = 0; i < iList.Count; i++)
                    {
                        // Files already present locally are skipped and do not count toward the
                        // limit of 10.
                        if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Messages\\" + iList[i]))
                        {
                            if (ftpImport.Download(AppDomain.CurrentDomain.BaseDirectory + "Messages", _DirectoryName + "/" + iList[i], out downLoadFile))
                            {
                                Action action = () =>
                                {
                                    AddNewMessage();
                                };
                                Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                                counter++;

                                // Only successful downloads count. With 15 new files, the first 10
                                // in sorted order are fetched, and the remaining five wait for a
                                // later check.
                                if (counter >= 10)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // When the user asked, this message is queued whenever the remote listing was
                    // non-empty, whatever the number of files downloaded.
                    if (_needMessageMsg)
                    {
                        Action action = () =>
                            {
                                //有新消息
                                MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_GetMsg_Msg"].ToString());
                            };
                        Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                }
            }
            catch
            {
                if (_needMessageMsg)
                {
                    //没有找到服务器
                    Action action = () =>
                    {
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_InternetOff_Msg"].ToString());
                    };
                    Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }
            finally
            {
                // Both flags are cleared on every exit path, so the next fetch can start.
                _needMessageMsg = false;
                _GetMessageOn = false;
            }
        }

        /// <summary>
        /// Adds one to the badge number parsed from MessagesTxt and stops showing growth above 99:
        /// at 99, the next message leaves it at 99. The badge container is shown on the first new
        /// message.
        /// </summary>
        private void AddNewMessage()
        {
            int number = int.Parse(MessagesTxt.Text) + 1;
            if (number <= 99)
            {
                MessagesTxt.Text = number.ToString();
            }
            if (MessageContainer.Visibility != Visibility.Visible)
            {
                MessageContainer.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// True while the messages panel is open. Setting_MouseLeftButtonDown toggles it and never
        /// lets it stay open together with the settings panel.
        /// </summary>
        private bool _MessageOn;

        /// <summary>
        /// The message panel can close itself. Stopping the storyboard and clearing the flag keep
        /// the header button in step, without opening settings.
        /// </summary>
        private void messageControl_OnMessageClosed(object sender, EventArgs e)
        {
            ((Storyboard)Resources["MessageOn"]).Stop();
            _MessageOn = false;
        }

        /// <summary>
        /// Messages are loaded only after the slide-in animation has completed.
        /// </summary>
        private void MessageOn_Completed(object sender, EventArgs e)
        {
            messageControl.LoadMessages();
        }


        /// <summary>
        /// The first child of each caption-button Canvas is the Shape to recolour. Hover, normal
        /// and pressed colours are brushes built from application resources.
        /// </summary>
        private void HeaderControl_MouseEnter(object sender, MouseEventArgs e)
        {
            Canvas c = sender as Canvas;
            (c.Children[0] as Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlHoverColor"]);
        }

        private void HeaderControl_MouseLeave(object sender, MouseEventArgs e)
        {
            Canvas c = sender as Canvas;
            (c.Children[0] as Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlNormalColor"]);
        }

        /// <summary>
        /// Caption buttons are told apart by their Canvas name. The button is recoloured to the
        /// hover colour at the end because the pointer is still over it.
        /// </summary>
        private void HeaderControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Canvas c = sender as Canvas;

            if (c.Name == "ExitForm")
            {
                // Closing from the picture page first saves the picture page and closes the
                // picture held by App._PictureAnalysis.
                if (_currMenuIndex == 1)
                {
                    pictureAnalysis.Save();
                    App._PictureAnalysis.ClosePicture();
                }
                Close();
            }
            else if (c.Name == "Maximize")
            {
                // Set before WindowState changes, so the resulting Window_SizeChanged clears the
                // flag instead of marking a drag that would wait for the mouse hook.
                MaxButtonDown = true;

                if (WindowState == WindowState.Normal)
                {
                    WindowState = WindowState.Maximized;
                }
                else
                {
                    WindowState = WindowState.Normal;
                }

                // The visible page is refreshed at once here. Unlike SizeChangingEvent, the video
                // page gets RefreshAnalysers.
                if (FirstPage.Visibility == Visibility.Visible)
                {
                    ImageBrower.SizeChanged();
                }
                else if (SecondPage.Visibility == Visibility.Visible)
                {
                    pictureAnalysis.RefreshAnalysers(false);
                    pictureAnalysis.SetImageRemark();
                }
                else if (ThirdPage.Visibility == Visibility.Visible)
                {
                    videoAnalysis.RefreshAnalysers();
                }
            }
            else if (c.Name == "Minimize")
            {
                WindowState = WindowState.Minimized;
            }

            (c.Children[0] as Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlHoverColor"]);
            // Marking the release handled keeps a click on a caption button from also reaching the
            // header handlers.
            e.Handled = true;
        }

        private void HeaderControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Canvas c = sender as Canvas;
            (c.Children[0] as Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlDownColor"]);

            // Handled here as well, so pressing a caption button does not reach the header handler
            // and set _dragMove.
            e.Handled = true;
        }

        /// <summary>
        /// Set by a left press on the header and cleared on release. Header_MouseMove calls
        /// DragMove only while it is set, the left button is still down and the pointer is not over
        /// any caption button.
        /// </summary>
        private bool _dragMove = false;
        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragMove && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (!ExitForm.IsMouseOver && !Maximize.IsMouseOver && !Minimize.IsMouseOver)
                {
                    DragMove();
                }
            }
        }

        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragMove = true;
        }

        private void Header_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragMove = false;
        }

        /// <summary>
        /// Index of the current page: 0 is the browser, 1 the picture analysis, 2 the video and 3
        /// the report, matching the menu TextBlocks' Tag values. It changes when a slide starts,
        /// not when it ends.
        /// </summary>
        private int _currMenuIndex = 0;
        /// <summary>
        /// True from the start of a menu slide until MenuChanging_Completed. The mouse hook ignores
        /// resize ends while it is set.
        /// </summary>
        private bool _TransitionAnimation = false;

        /// <summary>
        /// Slides to the page whose index is in the clicked TextBlock's Tag. Clicking the current
        /// page does nothing. It closes settings, sets the animation keyframes, places the new page
        /// beside the old one, closes the old page's panel, starts MenuChanging and blocks input
        /// until MenuChanging_Completed. Other handlers call it with null args.
        /// </summary>
        private void Menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock menuText = sender as TextBlock;

            if (_currMenuIndex != int.Parse(menuText.Tag.ToString()))
            {
                _SettingOn = false;
                ((Storyboard)Resources["SettingOn"]).Stop();

                _TransitionAnimation = true;
                EasingDoubleKeyFrame underlineKeyFrame = ((DoubleAnimationUsingKeyFrames)((Storyboard)Resources["MenuChanging"]).Children[0]).KeyFrames[0] as EasingDoubleKeyFrame;
                // The duration grows with the distance: 150 ms plus 150 ms per step. Going from
                // page 0 to page 3 takes 600 ms and moves the underline 3 × 140 = 420 px. Going
                // from 3 to 1 takes 450 ms and moves it -280 px.
                underlineKeyFrame.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 150 + (Math.Abs(int.Parse(menuText.Tag.ToString()) - _currMenuIndex)) * 150));
                underlineKeyFrame.Value = (int.Parse(menuText.Tag.ToString()) - _currMenuIndex) * 140;

                Grid gridPage = null;
                if (int.Parse(menuText.Tag.ToString()) == 0)
                {
                    gridPage = FirstPage;
                }
                else if (int.Parse(menuText.Tag.ToString()) == 1)
                {
                    gridPage = SecondPage;
                }
                else if (int.Parse(menuText.Tag.ToString()) == 2)
                {
                    gridPage = ThirdPage;
                }
                else if (int.Parse(menuText.Tag.ToString()) == 3)
                {
                    gridPage = FourthPage;
                }

                // Going back from the report page to the picture page reloads the report's file
                // into the picture page, if the report has one.
                if (_currMenuIndex == 3 && int.Parse(menuText.Tag.ToString()) == 1)
                {
                    if (!string.IsNullOrEmpty(reportLayout.FileName))
                    {
                        pictureAnalysis.AsyncLoadFile(reportLayout.FileName);
                    }
                }

                gridPage.Visibility = Visibility.Visible;
                EasingThicknessKeyFrame pagesMarginKeyFrame = ((ThicknessAnimationUsingKeyFrames)((Storyboard)Resources["MenuChanging"]).Children[1]).KeyFrames[0] as EasingThicknessKeyFrame;
                pagesMarginKeyFrame.KeyTime = underlineKeyFrame.KeyTime;
                // Moving to a lower index places the new page at 0 and animates the strip from
                // -width to 0, so the pages slide right. Moving to a higher index places it at two
                // widths and animates the strip to -2 × width. With a width of 1000, going from
                // page 1 to page 2 puts the new page at 2000 and the strip at -2000.
                if (_currMenuIndex > int.Parse(menuText.Tag.ToString()))
                {
                    //自左往右
                    gridPage.Margin = new Thickness(0, 0, 0, gridPage.Margin.Bottom);
                    pagesMarginKeyFrame.Value = new Thickness(0, pagesMarginKeyFrame.Value.Top, 0, 0);
                }
                else
                {
                    //自右往左
                    gridPage.Margin = new Thickness(2 * gridPage.Width, 0, 0, gridPage.Margin.Bottom);
                    pagesMarginKeyFrame.Value = new Thickness(-2 * gridPage.Width, pagesMarginKeyFrame.Value.Top, 0, 0);
                }
                // The outgoing page's panel is closed before the animation starts. Leaving the
                // browser or the picture page also closes the remark/location popup, with Exit as
                // the sender, which is not MsgYes, so remark edits are not stored.
                _newPage = gridPage;
                if (_currMenuIndex == 0)
                {
                    MsgNo_MouseLeftButtonDown(Exit, null);
                    ImageBrower.ClosePanel();
                    _oriPage = FirstPage;
                }
                else if (_currMenuIndex == 1)
                {
                    MsgNo_MouseLeftButtonDown(Exit, null);
                    pictureAnalysis.Save();
                    pictureAnalysis.ClosePanel();
                    _oriPage = SecondPage;
                }
                else if (_currMenuIndex == 2)
                {
                    videoAnalysis.ClosePanel();
                    _oriPage = ThirdPage;
                }
                else if (_currMenuIndex == 3)
                {
                    reportLayout.ClosePanel();
                    _oriPage = FourthPage;
                }
                SetMenuStatus(_currMenuIndex, false);
                ((Storyboard)Resources["MenuChanging"]).Begin();
                // Updated right after Begin, so key, drop and resize handlers see the new page
                // during the slide.
                _currMenuIndex = int.Parse(menuText.Tag.ToString());

                // Input stays blocked during the slide. MenuChanging_Completed enables it again.
                IsHitTestVisible = false;
            }
        }

        /// <summary>
        /// Only menu items other than the current page react to hover. The selected item keeps its
        /// selected colour.
        /// </summary>
        private void Menu_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock menuText = sender as TextBlock;
            if (_currMenuIndex != int.Parse(menuText.Tag.ToString()))
            {
                menuText.Foreground = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_HoverMenuColor"]);
                Cursor = Cursors.Hand;
            }
        }

        private void Menu_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock menuText = sender as TextBlock;
            if (_currMenuIndex != int.Parse(menuText.Tag.ToString()))
            {
                menuText.Foreground = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_UnselectedMenuColor"]);
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// _oriPage and _newPage are set by Menu_MouseLeftButtonDown and used by
        /// MenuChanging_Completed to hide the old page and settle the new one.
        /// </summary>
        Grid _oriPage;
        Grid _newPage;

        /// <summary>
        /// Stopping MenuChanging drops its animated values, so animated margins fall back to their
        /// local values. Putting the new page back at one width matches the resting layout from
        /// Window_SizeChanged, with the strip at -width and the current page at +width.
        /// </summary>
        private void MenuChanging_Completed(object sender, EventArgs e)
        {
            SetMenuStatus(_currMenuIndex, true);

            IsHitTestVisible = true;

            ((Storyboard)Resources["MenuChanging"]).Stop();
            // The old page is hidden only now, so it stays visible while it slides out.
            _oriPage.Visibility = Visibility.Hidden;
            _newPage.Margin = new Thickness(_newPage.Width, 0, 0, 0);
            if (_currMenuIndex == 0)
            {
                // The underline is moved to the selected menu item's left margin, because stopping
                // the storyboard also drops its animated position. The video page has no OpenPanel
                // call.
                MenuUnderline.Margin = new Thickness(Menu_Browser.Margin.Left, MenuUnderline.Margin.Top, MenuUnderline.Margin.Right, MenuUnderline.Margin.Bottom);
                ImageBrower.OpenPanel();
            }
            else if (_currMenuIndex == 1)
            {
                MenuUnderline.Margin = new Thickness(Menu_Picture.Margin.Left, MenuUnderline.Margin.Top, MenuUnderline.Margin.Right, MenuUnderline.Margin.Bottom);
                pictureAnalysis.OpenPanel();
            }
            else if (_currMenuIndex == 2)
            {
                MenuUnderline.Margin = new Thickness(Menu_Video.Margin.Left, MenuUnderline.Margin.Top, MenuUnderline.Margin.Right, MenuUnderline.Margin.Bottom);
            }
            else if (_currMenuIndex == 3)
            {
                MenuUnderline.Margin = new Thickness(Menu_Report.Margin.Left, MenuUnderline.Margin.Top, MenuUnderline.Margin.Right, MenuUnderline.Margin.Bottom);
                reportLayout.OpenPanel();
            }

            Cursor = Cursors.Arrow;
            _TransitionAnimation = false;
        }

        /// <summary>
        /// Colours the menu TextBlock whose Tag string equals the index. Children that are not
        /// TextBlocks are skipped.
        /// </summary>
        private void SetMenuStatus(int index, bool selected)
        {
            for (int i = 0; i < Menu.Children.Count; i++)
            {
                if (Menu.Children[i] is TextBlock && (Menu.Children[i] as TextBlock).Tag.ToString() == index.ToString())
                {
                    if (selected)
                    {
                        (Menu.Children[i] as TextBlock).Foreground = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_SelectedMenuColor"]);
                    }
                    else
                    {
                        (Menu.Children[i] as TextBlock).Foreground = new SolidColorBrush((Color)Application.Current.Resources["mainWindows_UnselectedMenuColor"]);
                    }
                }
            }
        }

        /// <summary>
        /// Hover and normal backgrounds for the popup buttons are taken from application resources
        /// as SolidColorBrushes.
        /// </summary>
        private void MsgNo_MouseEnter(object sender, MouseEventArgs e)
        {
            Border noBut = sender as Border;
            noBut.Background = Application.Current.Resources["res_button_hoverC"] as SolidColorBrush;
        }

        private void MsgNo_MouseLeave(object sender, MouseEventArgs e)
        {
            Border noBut = sender as Border;
            noBut.Background = Application.Current.Resources["res_button_normalC"] as SolidColorBrush;
        }


        /// <summary>
        /// Closes the remark/location popup. When the remark view is showing, its text is first cut
        /// to the byte limit, and only a sender named MsgYes stores it. Exit, MsgNo or any other
        /// sender leaves the file's remark unchanged, whatever the text box now holds.
        /// </summary>
        private void MsgNo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Remark.Visibility == Visibility.Visible)
            {
                //字数限制，最多1000字节
                if (Encoding.Default.GetBytes(RemarkShow.Text).Length >= 1000)
                {
                    // Characters are added until the byte count under Encoding.Default reaches
                    // 1000, and the character that crosses the limit is kept. With 999 bytes
                    // followed by a two-byte character, the result is 1001 bytes.
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < RemarkShow.Text.Length; i++)
                    {
                        sb.Append(RemarkShow.Text[i]);
                        if (Encoding.Default.GetBytes(sb.ToString()).Length >= 1000)
                        {
                            break;
                        }
                    }
                    RemarkShow.Text = sb.ToString();
                }
                if (sender is Border && (sender as Border).Name == "MsgYes")
                {
                    // The DataContext is the file passed into ImageBrower_OnControlChanged. Only a
                    // real change calls SetRemarkChanged on the picture page.
                    ImageFileDataTemplate imageFile = RemarkShow.DataContext as ImageFileDataTemplate;
                    if (imageFile.Remark != RemarkShow.Text)
                    {
                        imageFile.Remark = RemarkShow.Text;
                        pictureAnalysis.SetRemarkChanged();
                    }
                }
            }
            (Resources["RemarkOff"] as Storyboard).Begin();
        }

        /// <summary>
        /// Same recolouring as the caption buttons, for the popup's Exit canvas.
        /// </summary>
        private void Exit_MouseEnter(object sender, MouseEventArgs e)
        {
            Canvas c = sender as Canvas;
            (c.Children[0] as Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlHoverColor"]);
        }

        private void Exit_MouseLeave(object sender, MouseEventArgs e)
        {
            Canvas c = sender as Canvas;
            (c.Children[0] as Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlNormalColor"]);
        }

        /// <summary>
        /// Opens the shared popup in one of two modes. Position needs the network found at startup
        /// and shows a map sized 100 px smaller than the window. Remark uses a fixed 500 × 300
        /// view, read-only when the request comes from the browser and editable when it comes from
        /// the picture page.
        /// </summary>
        private void ImageBrower_OnControlChanged(object sender, ControlType type, ImageFileDataTemplate param)
        {
            if (type == ControlType.Position)
            {
                //联网情况下在地图上标出图片坐标
                if (_InternetConnected)
                {
                    string[] gpsArr;
                    showContent.Width = this.Width - 100;
                    showContent.Height = this.Height - 100;

                    Remark.Visibility = Visibility.Collapsed;
                    Location.Visibility = Visibility.Visible;

                    //清空地图上的坐标位置
                    MainMap.Markers.Clear();

                    // A file with GPS data gets one marker and a zoom of 15. GPSTxt is
                    // 'latitude,longitude' parsed with the invariant culture, so '12.5,45.25'
                    // gives latitude 12.5 and longitude 45.25.
                    if (param != null && param.GPSOn)
                    {
                        //非GPS型则按照图片属性里的GPS信息显示
                        gpsArr = param.GPSTxt.Split(',');
                        MainMap.Position = new PointLatLng(double.Parse(gpsArr[0], CultureInfo.InvariantCulture), double.Parse(gpsArr[1], CultureInfo.InvariantCulture));
                        GMapMarker gmapMarker = new GMapMarker(MainMap.Position);
                        gmapMarker.Shape = new MapMarker(param.FileFullName);
                        gmapMarker.Offset = new Point(-7, -24);
                        gmapMarker.ZIndex = int.MaxValue;
                        MainMap.Markers.Add(gmapMarker);

                        MainMap.Zoom = 15;
                    }
                    else
                    {
                        // Otherwise every image the browser currently shows gets its own marker,
                        // and the view is fitted around all of them. When no image is shown, the
                        // map keeps its last position and has no markers.
                        List<ImageFileDataTemplate> iList = ImageBrower.CurrShowImages;
                        if (iList.Count > 0)
                        {
                            //GPS型Browser模式则按照当前显示的图片坐标来显示
                            for (int i = 0; i < ImageBrower.CurrShowImages.Count; i++)
                            {
                                gpsArr = ImageBrower.CurrShowImages[i].GPSTxt.Split(',');
                                GMapMarker gmapMarker = new GMapMarker(new PointLatLng(double.Parse(gpsArr[0], CultureInfo.InvariantCulture), double.Parse(gpsArr[1], CultureInfo.InvariantCulture)));
                                gmapMarker.Shape = new MapMarker(iList[i].FileFullName);
                                gmapMarker.Offset = new Point(-7, -24);
                                gmapMarker.ZIndex = int.MaxValue;
                                MainMap.Markers.Add(gmapMarker);
                            }
                            MainMap.ZoomAndCenterMarkers(null);
                        }
                    }

                    (Resources["RemarkOn"] as Storyboard).Begin();
                }
                else
                {
                    //没有联网
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_InternetOff_Msg"].ToString());
                }
            }
            else if (type == ControlType.Remark)
            {
                showContent.Width = 500;
                showContent.Height = 300;
                Remark.Visibility = Visibility.Visible;
                Location.Visibility = Visibility.Collapsed;

                // The sender's type decides whether the remark can be edited. A sender of any
                // other type leaves IsReadOnly as it was.
                if (sender is Browser)
                {
                    RemarkShow.IsReadOnly = true;
                }
                else if (sender is PictureAnalysis)
                {
                    RemarkShow.IsReadOnly = false;
                }

                // The text is set after focusing, and the caret is moved to the end of the text.
                RemarkShow.Focus();
                RemarkShow.DataContext = param;
                RemarkShow.Text = param.Remark;
                RemarkShow.SelectionStart = RemarkShow.Text.Length;
                (Resources["RemarkOn"] as Storyboard).Begin();
            }
        }

        /// <summary>
        /// Decided once, by InitialGMap during startup. The Position popup and the map setup depend
        /// on it.
        /// </summary>
        private bool _InternetConnected = false;
        /// <summary>
        /// Sends one echo with a 500 ms timeout, a five-byte payload and DontFragment set. Any
        /// exception counts as unreachable instead of propagating.
        /// </summary>
        private bool PingNetwork(string hostNameOrAddress)
        {
            bool pingable = false;
            using (Ping ping = new Ping())
            {
                byte[] buffer = Encoding.ASCII.GetBytes("aaaaa");
                int timeout = 500;
                PingOptions pingOptions = new PingOptions();
                pingOptions.DontFragment = true;
                try
                {
                    PingReply reply = ping.Send(hostNameOrAddress, timeout, buffer, pingOptions);
                    pingable = (reply.Status == IPStatus.Success);
                }
                catch (Exception)
                {
                    pingable = false;
                }
            }
            return pingable;
        }
        //初始化GMap控件
        private LanguageHelper.LanguageType _initialLanguage;
        /// <summary>
        /// Runs on the loader thread and does nothing more when the ping fails, so offline starts
        /// leave the map unconfigured. _initialLanguage, set in LoadSystemSetting, chooses the
        /// provider for the whole session, and later language changes do not alter it.
        /// </summary>
        private void InitialGMap()
        {
            _InternetConnected = PingNetwork("pingtest.com");
            if (_InternetConnected)
            {
                Action action = () =>
                    {
                        // ServerOnly is a GMap.NET access mode that takes tiles from the provider
                        // instead of the local cache.
                        MainMap.Manager.Mode = AccessMode.ServerOnly;
                        //Version 版本切换共用的设置
                        if (_initialLanguage == LanguageHelper.LanguageType.zh_CN)
                        {
                            // zh_CN uses the GuideMap provider and hides the map-type selector.
                            // Every other language uses GMapProviders.GoogleMap with the selector
                            // shown.
                            MainMap.MapProvider = GMapProviders.GuideMap;
                            GPSMode.Visibility = Visibility.Hidden;
                            GPSModeTxt.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            MainMap.MapProvider = GMapProviders.GoogleMap;
                            GPSMode.Visibility = Visibility.Visible;
                            GPSModeTxt.Visibility = Visibility.Visible;
                        }

                        //判断版本，使初始位置不同
                        if (App._SoftwareVersion != VersionType.Standred)
                        {
                            // Versions other than Standred start at 0,0. Standred starts at the
                            // GUIDEGPSX/GUIDEGPSY point.
                            MainMap.Position = new PointLatLng(0, 0);
                        }
                        else
                        {
                            MainMap.Position = new PointLatLng(GUIDEGPSX, GUIDEGPSY);
                        }

                        MainMap.Zoom = 15;
                    };
                Dispatcher.Invoke(action);
            }
        }

        private void MainMap_MouseEnter(object sender, MouseEventArgs e)
        {
            MainMap.Focus();
        }

        /// <summary>
        /// The null check guards against selection events that arrive before MainMap is assigned.
        /// Under zh_CN, every index keeps GuideMap.
        /// </summary>
        private void GPSMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (MainMap != null)
            {
                switch (GPSMode.SelectedIndex)
                {
                    case 0://地图
                        if (_initialLanguage == LanguageHelper.LanguageType.zh_CN)
                        {
                            MainMap.MapProvider = GMapProviders.GuideMap;
                        }
                        else
                        {
                            MainMap.MapProvider = GMapProviders.GoogleMap;
                        }
                        break;
                    case 1://卫星
                        if (_initialLanguage == LanguageHelper.LanguageType.zh_CN)
                        {
                            MainMap.MapProvider = GMapProviders.GuideMap;
                        }
                        else
                        {
                            MainMap.MapProvider = GMapProviders.GoogleSatelliteMap;
                        }
                        break;
                    case 2://混合
                        if (_initialLanguage == LanguageHelper.LanguageType.zh_CN)
                        {
                            MainMap.MapProvider = GMapProviders.GuideMap;
                        }
                        else
                        {
                            MainMap.MapProvider = GMapProviders.GoogleHybridMap;
                        }
                        break;
                }
            }
        }
        //多国语言设置，在配置文件中写入当前设置的语言，保持加载
        private int LoadLanguage()
        {
            // Returns the saved language index, or on first run builds the whole settings file
            // with defaults and picks the language from the thread's CurrentCulture name. The it,
            // es, pl and de checks use Contains in that order, so 'de-DE' gives 2. Chinese names
            // must match exactly: zh-CN, zh-Hans and zh-SG give 1, and zh-HK, zh-TW and zh-Hant
            // give 6. Anything else gives 0.
            int languageIndex = 0;
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + App._SystemInfoName))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(AppDomain.CurrentDomain.BaseDirectory + App._SystemInfoName);
                XmlElement root = xmlDoc.DocumentElement;
                XmlNode xn = root.GetElementsByTagName("Language")[0];

                languageIndex = int.Parse(xn.InnerText);
            }
            else
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = xmlDoc.CreateElement("SystemIfo");
                xmlDoc.AppendChild(root);

                XmlNode xn = xmlDoc.CreateNode(XmlNodeType.Element, "Language", null);
                CultureInfo currCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

                if (currCulture.Name.Contains("it"))
                {
                    languageIndex = (int)LanguageHelper.LanguageType.it;
                    // The numbers written here are the LanguageComb indices that
                    // Comb_SelectionChanged maps back: 0 en_US, 1 zh_CN, 2 de, 3 pl, 4 es, 5 it, 6
                    // zh_Hant.
                    xn.InnerText = "5";
                }
                else if (currCulture.Name.Contains("es"))
                {
                    languageIndex = (int)LanguageHelper.LanguageType.es;
                    xn.InnerText = "4";
                }
                else if (currCulture.Name.Contains("pl"))
                {
                    languageIndex = (int)LanguageHelper.LanguageType.pl;
                    xn.InnerText = "3";
                }
                else if (currCulture.Name.Contains("de"))
                {
                    languageIndex = (int)LanguageHelper.LanguageType.de;
                    xn.InnerText = "2";
                }
                else if (currCulture.Name == "zh-CN" || currCulture.Name == "zh-Hans" || currCulture.Name == "zh-SG")
                {
                    languageIndex = (int)LanguageHelper.LanguageType.zh_CN;
                    xn.InnerText = "1";
                }
                else if (currCulture.Name == "zh-HK" || currCulture.Name == "zh-TW" || currCulture.Name == "zh-Hant")
                {
                    languageIndex = (int)LanguageHelper.LanguageType.zh_Hant;
                    xn.InnerText = "6";
                }
                else
                {
                    languageIndex = (int)LanguageHelper.LanguageType.en_US;
                    xn.InnerText = "0";
                }

                root.AppendChild(xn);

                // Element names written here have to match the names LoadSystemSetting reads and
                // SaveSystemSetting indexes with [0]. autoMessage, autoUpdate and ReportImagesLoad
                // start at 1, and ImageFiles starts at the folder chosen in the constructor.
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "TempUnit", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                //设置距离单位初始值
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "DistanceUnit", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                //设置对象标注方式
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ObjectMark", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                //设置标注方式
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ImageMark", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                //设置分析器线条颜色
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "AnalyserColor", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "defaultLogo", null);
                xn.InnerText = "";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "reportHeader", null);
                xn.InnerText = "";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "reportFooter", null);
                xn.InnerText = "";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "autoMessage", null);
                xn.InnerText = "1";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "autoUpdate", null);
                xn.InnerText = "1";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "Messages", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "DefaultTemplate", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
                //设置通过word输出时是否关联加载图片
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ReportImagesLoad", null);
                xn.InnerText = "1";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ReportAutoOpen", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ImageFiles", null);
                xn.InnerText = App._ImageRootDir;
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ReportType", null);
                xn.InnerText = "0";
                root.AppendChild(xn);

                xn = xmlDoc.CreateNode(XmlNodeType.Element, "WordTemplateFile", null);
                xn.InnerText = "";
                root.AppendChild(xn);

                // The file is written into the application base directory, where LoadSystemSetting
                // and SaveSystemSetting both read it.
                xmlDoc.Save(AppDomain.CurrentDomain.BaseDirectory + App._SystemInfoName);
            }

            return languageIndex;
        }

        private void LoadSystemSetting()
        {
            // Set whenever an element is missing and appended with a default. The file is then
            // saved once, at the end, so older settings files gain the new entries.
            bool modifiUserCfg = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(AppDomain.CurrentDomain.BaseDirectory + App._SystemInfoName);
            XmlElement root = xmlDoc.DocumentElement;
            XmlNode xn = root.GetElementsByTagName("Language")[0];

            // Numeric values are parsed with int.Parse and used as indices, so a non-numeric entry
            // throws while the window is being constructed.
            LanguageComb.SelectedIndex = int.Parse(xn.InnerText);
            // Read right after LanguageComb.SelectedIndex is set, so it holds whatever language
            // LanguageHelper reports at that point. InitialGMap and GPSMode_SelectionChanged
            // choose map providers from it.
            _initialLanguage = LanguageHelper.currLanguage;

            if (root.GetElementsByTagName("TempUnit").Count > 0)
            {
                xn = root.GetElementsByTagName("TempUnit")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "TempUnit", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            TempUnitComb.SelectedIndex = int.Parse(xn.InnerText);

            if (root.GetElementsByTagName("DistanceUnit").Count > 0)
            {
                xn = root.GetElementsByTagName("DistanceUnit")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "DistanceUnit", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            DistanceUnitComb.SelectedIndex = int.Parse(xn.InnerText);

            if (root.GetElementsByTagName("ObjectMark").Count > 0)
            {
                xn = root.GetElementsByTagName("ObjectMark")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ObjectMark", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            ObjectMarkComb.SelectedIndex = int.Parse(xn.InnerText);

            if (root.GetElementsByTagName("ImageMark").Count > 0)
            {
                xn = root.GetElementsByTagName("ImageMark")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ImageMark", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            ImageMarkComb.SelectedIndex = int.Parse(xn.InnerText);

            if (root.GetElementsByTagName("AnalyserColor").Count > 0)
            {
                xn = root.GetElementsByTagName("AnalyserColor")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "AnalyserColor", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            // AnalyserColor is an index into AnalyserColorPanel's children, and it is kept as a
            // string in the selector's Tag. Index 0 leaves the three measure controls at their own
            // colour, while ImageRedrawWithAnalysers receives the colour for every index.
            AnalyserColorSelecter.Background = (AnalyserColorPanel.Children[int.Parse(xn.InnerText)] as Border).Background;
            AnalyserColorSelecter.Tag = xn.InnerText;
            Color myColor = (AnalyserColorSelecter.Background as SolidColorBrush).Color;
            if (int.Parse(xn.InnerText) != 0)
            {
                pictureAnalysis.measureControl1.ChangeLineColor(myColor);
                reportLayout.measureControl1.ChangeLineColor(myColor);
                videoAnalysis.measureControl1.ChangeLineColor(myColor);
            }

            //增设温度线条系数
            ImageRedrawWithAnalysers.AnalyserLineColor = System.Drawing.Color.FromArgb(myColor.A, myColor.R, myColor.G, myColor.B);

            if (root.GetElementsByTagName("defaultLogo").Count > 0)
            {
                xn = root.GetElementsByTagName("defaultLogo")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "defaultLogo", null);
                xn.InnerText = "";
                root.AppendChild(xn);
            }

            // A saved logo has to be an absolute path or URI. If loading fails, the error is
            // swallowed and the path is not stored in LogoPanel.Tag, so SaveSystemSetting writes
            // an empty defaultLogo on close.
            if (!string.IsNullOrEmpty(xn.InnerText))
            {
                try
                {
                    (LogoPanel.Background as ImageBrush).ImageSource = new BitmapImage(new Uri(xn.InnerText, UriKind.Absolute));
                    LogoPanel.Tag = xn.InnerText;
                    reportLayout.ChangeLogo(xn.InnerText);
                }
                catch
                {
                    //找不到文件，这里暂时不做任何处理，不影响系统启动
                }
            }
            else
            {
                (LogoPanel.Background as ImageBrush).ImageSource = SkinHelper.getDefaultLogo();
                LogoPanel.Tag = null;
                reportLayout.ChangeLogo(null);
            }

            if (root.GetElementsByTagName("reportHeader").Count > 0)
            {
                xn = root.GetElementsByTagName("reportHeader")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "reportHeader", null);
                xn.InnerText = "";
                root.AppendChild(xn);
            }
            reportHeaderTxt.Text = xn.InnerText;

            if (root.GetElementsByTagName("reportFooter").Count > 0)
            {
                xn = root.GetElementsByTagName("reportFooter")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "reportFooter", null);
                xn.InnerText = "";
                root.AppendChild(xn);
            }
            reportFooterTxt.Text = xn.InnerText;

            if (root.GetElementsByTagName("autoMessage").Count > 0)
            {
                xn = root.GetElementsByTagName("autoMessage")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "autoMessage", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            // A missing autoMessage or autoUpdate element is added as 0 here, whereas a file
            // created by LoadLanguage holds 1.
            AutoMessageComb.SelectedIndex = int.Parse(xn.InnerText);

            if (root.GetElementsByTagName("autoUpdate").Count > 0)
            {
                xn = root.GetElementsByTagName("autoUpdate")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "autoUpdate", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            AutoUpdateComb.SelectedIndex = int.Parse(xn.InnerText);

            if (root.GetElementsByTagName("Messages").Count > 0)
            {
                xn = root.GetElementsByTagName("Messages")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "Messages", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            // Messages holds the unread count saved on close. The badge appears only for a value
            // other than "0".
            if (xn.InnerText != "0")
            {
                MessagesTxt.Text = xn.InnerText;
                MessageContainer.Visibility = Visibility.Visible;
            }

            if (root.GetElementsByTagName("DefaultTemplate").Count > 0)
            {
                xn = root.GetElementsByTagName("DefaultTemplate")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "DefaultTemplate", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            reportLayout.defaultTemplate = int.Parse(xn.InnerText);


            if (root.GetElementsByTagName("ReportImagesLoad").Count > 0)
            {
                xn = root.GetElementsByTagName("ReportImagesLoad")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ReportImagesLoad", null);
                xn.InnerText = "1";
                root.AppendChild(xn);
            }
            // Only an explicit "0" closes the report's left panel. Any other value leaves it as
            // the report page set it.
            if (xn.InnerText == "0")
            {
                reportLayout.LeftPanelOpen = false;
            }

            if (root.GetElementsByTagName("ReportAutoOpen").Count > 0)
            {
                xn = root.GetElementsByTagName("ReportAutoOpen")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ReportAutoOpen", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            if (xn.InnerText == "0")
            {
                reportAutoOpen.IsChecked = false;
            }
            else
            {
                reportAutoOpen.IsChecked = true;
            }
            // Header and footer are passed on only after both texts have been read, and together
            // with the auto-open state.
            reportLayout.ChangeReportAutoOpen((bool)reportAutoOpen.IsChecked);
            reportLayout.ChangeReportTxt(reportHeaderTxt.Text, reportFooterTxt.Text);
            if (root.GetElementsByTagName("ReportType").Count > 0)
            {
                xn = root.GetElementsByTagName("ReportType")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ReportType", null);
                xn.InnerText = "0";
                root.AppendChild(xn);
            }
            // "0" selects PDF and switches the report to it here. Any other value only sets the
            // combo to index 1.
            if (xn.InnerText == "0")
            {
                reportLayout.switchReport(ReportLayout.OutputReportType.PDF);
                ReportOutputComb.SelectedIndex = 0;
            }
            else
            {
                ReportOutputComb.SelectedIndex = 1;
            }

            if (root.GetElementsByTagName("WordTemplateFile").Count > 0)
            {
                xn = root.GetElementsByTagName("WordTemplateFile")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "WordTemplateFile", null);
                xn.InnerText = "";
                root.AppendChild(xn);
            }
            // A saved Word template is used only if the file still exists.
            if (!string.IsNullOrEmpty(xn.InnerText) && System.IO.File.Exists(xn.InnerText))
            {
                reportLayout.WordReportTemplateFile.Text = xn.InnerText;
            }

            if (root.GetElementsByTagName("ImageFiles").Count > 0)
            {
                xn = root.GetElementsByTagName("ImageFiles")[0];
            }
            else
            {
                modifiUserCfg = true;
                xn = xmlDoc.CreateNode(XmlNodeType.Element, "ImageFiles", null);
                xn.InnerText = App._ImageRootDir;
                root.AppendChild(xn);
            }
            // The saved folder replaces the default chosen in the constructor and is shown in the
            // settings panel.
            App._ImageRootDir = xn.InnerText;
            ImageFolderTxt.Text = App._ImageRootDir;

            if (modifiUserCfg)
            {
                xmlDoc.Save(AppDomain.CurrentDomain.BaseDirectory + App._SystemInfoName);
            }
        }

        private void SaveSystemSetting()
        {
            // Overwrites each element with the current state of its control. Every element is
            // looked up with [0], so this depends on LoadSystemSetting having added any element
            // the file lacked.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(AppDomain.CurrentDomain.BaseDirectory + App._SystemInfoName);
            XmlElement root = xmlDoc.DocumentElement;
            XmlNode xn = root.GetElementsByTagName("Language")[0];
            xn.InnerText = LanguageComb.SelectedIndex.ToString();
            xn = root.GetElementsByTagName("TempUnit")[0];
            xn.InnerText = TempUnitComb.SelectedIndex.ToString();
            xn = root.GetElementsByTagName("DistanceUnit")[0];
            xn.InnerText = DistanceUnitComb.SelectedIndex.ToString();
            xn = root.GetElementsByTagName("ObjectMark")[0];
            xn.InnerText = ObjectMarkComb.SelectedIndex.ToString();
            xn = root.GetElementsByTagName("ImageMark")[0];
            xn.InnerText = ImageMarkComb.SelectedIndex.ToString();
            xn = root.GetElementsByTagName("AnalyserColor")[0];
            // The selector's Tag holds the colour index as a string, set by LoadSystemSetting and
            // AnalyserColor_MouseLeftButtonDown.
            xn.InnerText = AnalyserColorSelecter.Tag as string;
            xn = root.GetElementsByTagName("defaultLogo")[0];
            // A null or empty Tag means the default logo, saved as an empty string.
            if (LogoPanel.Tag == null || string.IsNullOrEmpty(LogoPanel.Tag.ToString()))
            {
                xn.InnerText = "";
            }
            else
            {
                xn.InnerText = LogoPanel.Tag.ToString();
            }

            xn = root.GetElementsByTagName("reportHeader")[0];
            xn.InnerText = reportHeaderTxt.Text;
            xn = root.GetElementsByTagName("reportFooter")[0];
            xn.InnerText = reportFooterTxt.Text;

            xn = root.GetElementsByTagName("autoMessage")[0];
            xn.InnerText = AutoMessageComb.SelectedIndex.ToString();
            xn = root.GetElementsByTagName("autoUpdate")[0];
            xn.InnerText = AutoUpdateComb.SelectedIndex.ToString();
            xn = root.GetElementsByTagName("Messages")[0];
            // The unread count is saved as shown, which AddNewMessage keeps at 99 or below.
            xn.InnerText = MessagesTxt.Text;

            xn = root.GetElementsByTagName("DefaultTemplate")[0];
            xn.InnerText = reportLayout.defaultTemplate.ToString();

            xn = root.GetElementsByTagName("ReportImagesLoad")[0];
            if (reportLayout.LeftPanelOpen)
            {
                xn.InnerText = "1";
            }
            else
            {
                xn.InnerText = "0";
            }

            xn = root.GetElementsByTagName("ReportAutoOpen")[0];
            if (reportAutoOpen.IsChecked != true)
            {
                xn.InnerText = "0";
            }
            else
            {
                xn.InnerText = "1";
            }

            xn = root.GetElementsByTagName("ImageFiles")[0];
            xn.InnerText = App._ImageRootDir;

            xn = root.GetElementsByTagName("ReportType")[0];
            xn.InnerText = ReportOutputComb.SelectedIndex.ToString();

            xn = root.GetElementsByTagName("WordTemplateFile")[0];
            // The Word template path is saved only while its file exists. Otherwise the entry is
            // cleared.
            if (!string.IsNullOrEmpty(reportLayout.WordReportTemplateFile.Text) && System.IO.File.Exists(reportLayout.WordReportTemplateFile.Text))
            {
                xn.InnerText = reportLayout.WordReportTemplateFile.Text;
            }
            else
            {
                xn.InnerText = "";
            }

            xmlDoc.Save(AppDomain.CurrentDomain.BaseDirectory + App._SystemInfoName);
        }

        /// <summary>
        /// True while the settings panel is open. Both panels toggle through
        /// Setting_MouseLeftButtonDown, which keeps them from being open at the same time.
        /// </summary>
        private bool _SettingOn = false;
        private void Setting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Canvas c = sender as Canvas;
            // Opening settings first closes the messages panel, if it is open. Closing settings
            // pushes the header and footer texts to the report page.
            if (c.Name == "Setting")
            {
                if (!_SettingOn)
                {
                    //消息界面删除
                    if (_MessageOn)
                    {
                        Setting_MouseLeftButtonDown(Messages, null);
                    }

                    (Resources["SettingOn"] as Storyboard).Begin();
                }
                else
                {
                    (Resources["SettingOn"] as Storyboard).Stop();
                    //刷新报告页面的header和footer，防止页面不重绘PDF问题
                    reportLayout.ChangeReportTxt(reportHeaderTxt.Text, reportFooterTxt.Text);
                }
                // Flipped after the storyboard call, so the recursive close of the messages panel
                // above never sees settings as open.
                _SettingOn = !_SettingOn;
            }
            else if (c.Name == "Messages")
            {
                // _MessageOn is flipped before settings are closed, and the settings close path
                // never touches messages, so the two calls cannot bounce back and forth.
                _MessageOn = !_MessageOn;
                if (_MessageOn)
                {
                    //弹出设置界面删除
                    if (_SettingOn)
                    {
                        Setting_MouseLeftButtonDown(Setting, null);
                    }

                    // Opening the messages panel resets the unread badge to 0 and hides it. The
                    // messages themselves load when the MessageOn storyboard completes.
                    MessageContainer.Visibility = Visibility.Hidden;
                    MessagesTxt.Text = "0";
                    (Resources["MessageOn"] as Storyboard).Begin();
                }
                else
                {
                    (Resources["MessageOn"] as Storyboard).Stop();
                }
            }
        }

        /// <summary>
        /// Index 0 closes the messages panel if it is open. Any other index does nothing.
        /// </summary>
        private void PopPanelOn(int index)
        {
            if (index == 0)
            {
                if (_MessageOn)
                {
                    Setting_MouseLeftButtonDown(Messages, null);
                }
            }
            else if (index == 1)
            {
            }
        }

        /// <summary>
        /// One handler serves every settings combo and dispatches on its Name. Each change is
        /// pushed to every page that uses that setting.
        /// </summary>
        private void Comb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb.Name == "LanguageComb")
            {
                switch (cb.SelectedIndex)
                {
                    case 0:
                        LanguageHelper.LoadLanguageFile(LanguageHelper.LanguageType.en_US);
                        break;
                    case 1:
                        LanguageHelper.LoadLanguageFile(LanguageHelper.LanguageType.zh_CN);
                        break;
                    case 2:
                        LanguageHelper.LoadLanguageFile(LanguageHelper.LanguageType.de);
                        break;
                    case 3:
                        LanguageHelper.LoadLanguageFile(LanguageHelper.LanguageType.pl);
                        break;
                    case 4:
                        LanguageHelper.LoadLanguageFile(LanguageHelper.LanguageType.es);
                        break;
                    case 5:
                        LanguageHelper.LoadLanguageFile(LanguageHelper.LanguageType.it);
                        break;
                    case 6:
                        LanguageHelper.LoadLanguageFile(LanguageHelper.LanguageType.zh_Hant);
                        break;
                }

                // After a new language file is loaded, the video, picture and browser pages
                // refresh their own texts.
                videoAnalysis.LanguageChanged();
                pictureAnalysis.LanguageChanged();
                ImageBrower.LanguageChanged();
            }
            else if (cb.Name == "TempUnitComb")
            {
                ImageBrower.ChangeTempUnit(TempUnitComb.SelectedIndex);
                pictureAnalysis.ChangeTempUnit(TempUnitComb.SelectedIndex);
                videoAnalysis.ChangeTempUnit(TempUnitComb.SelectedIndex);
                reportLayout.ChangeTempUnit(TempUnitComb.SelectedIndex);
            }
            else if (cb.Name == "DistanceUnitComb")
            {
                ImageBrower.ChangeDistanceUnit(DistanceUnitComb.SelectedIndex);
                pictureAnalysis.ChangeDistanceUnit(DistanceUnitComb.SelectedIndex);
                videoAnalysis.ChangeDistanceUnit(DistanceUnitComb.SelectedIndex);
                reportLayout.ChangeDistanceUnit(DistanceUnitComb.SelectedIndex);
            }
            else if (cb.Name == "ObjectMarkComb")
            {
                pictureAnalysis.ChangeAnalysersRemarkShowType(ObjectMarkComb.SelectedIndex);
                videoAnalysis.ChangeAnalysersRemarkShowType(ObjectMarkComb.SelectedIndex);
                reportLayout.ChangeAnalysersRemarkShowType(ObjectMarkComb.SelectedIndex);
            }
            else if (cb.Name == "ImageMarkComb")
            {
                pictureAnalysis.ChangeImageRemarkShowType(ImageMarkComb.SelectedIndex);
                videoAnalysis.ChangeImageRemarkShowType(ImageMarkComb.SelectedIndex);
                reportLayout.ChangeImageRemarkShowType(ImageMarkComb.SelectedIndex);
            }

            else if (cb.Name == "ReportOutputComb")
            {
                // The AddedItems check skips events that only remove a selection. The PDF test
                // casts the enum to int, so the combo's item order has to follow OutputReportType.
                // The PDF logo, header and footer panels are hidden for Word.
                if (e.AddedItems.Count > 0)
                {
                    if (ReportOutputComb.SelectedIndex == (int)ReportLayout.OutputReportType.PDF)
                    {
                        reportLayout.switchReport(ReportLayout.OutputReportType.PDF);
                        PdfReportLogoPanel.Visibility = Visibility.Visible;
                        PDFReportHeaderPanel.Visibility = Visibility.Visible;
                        PDFReportFooterPanel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        reportLayout.switchReport(ReportLayout.OutputReportType.Word);
                        PdfReportLogoPanel.Visibility = Visibility.Hidden;
                        PDFReportHeaderPanel.Visibility = Visibility.Hidden;
                        PDFReportFooterPanel.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Settings-panel buttons are Borders told apart by Name. Choosing a logo stores its full
        /// path in LogoPanel.Tag, and choosing the default logo clears the Tag.
        /// </summary>
        private void browser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border b = sender as Border;
            if (b.Name == "browser")
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = Application.Current.Resources.MergedDictionaries[2]["MainWindow_ImageopenFile_Filter"].ToString();

                // If the chosen file cannot be loaded as an image, the error is logged and the
                // logo and Tag stay unchanged.
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        (LogoPanel.Background as ImageBrush).ImageSource = new BitmapImage(new Uri(openFileDialog.FileName, UriKind.Absolute));
                        LogoPanel.Tag = openFileDialog.FileName;
                        reportLayout.ChangeLogo(openFileDialog.FileName);
                    }
                    catch (Exception ee)
                    {
                        Console.WriteLine("OpenFile:" + ee.Message);
                    }
                }
            }
            else if (b.Name == "defaultLogo")
            {
                (LogoPanel.Background as ImageBrush).ImageSource = SkinHelper.getDefaultLogo();

                LogoPanel.Tag = null;
                reportLayout.ChangeLogo(null);
            }
            else if (b.Name == "GetMessageBtn")
            {
                GetMessage(true);
            }
            else if (b.Name == "GetUpdateBtn")
            {
                GetUpdate(true);
            }
            else if (b.Name == "SetImageFolderBtn")
            {
                System.Windows.Forms.FolderBrowserDialog openImageFolder = new System.Windows.Forms.FolderBrowserDialog();
                if (openImageFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string FolderName = openImageFolder.SelectedPath;
                    // Picking the current folder again, or an empty path, changes nothing.
                    // Otherwise only App._ImageRootDir and the text box change here, and
                    // SaveSystemSetting writes the folder on close.
                    if (!string.IsNullOrEmpty(FolderName) && FolderName != App._ImageRootDir)
                    {
                        ImageFolderTxt.Text = FolderName;
                        App._ImageRootDir = FolderName;

                        //提示需要重启软件才会加载新的图片库目录
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(), Application.Current.Resources.MergedDictionaries[2]["MainWindow_ImageFolderChanged_Txt"].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// The settings panel is open whenever its exit control can be clicked, so toggling through
        /// the Setting canvas closes it.
        /// </summary>
        private void SettingExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Setting_MouseLeftButtonDown(Setting, null);
        }
        /// <summary>
        /// Checked and Unchecked both forward the box's current state to the report page.
        /// </summary>
        private void reportAutoOpen_Checked(object sender, RoutedEventArgs e)
        {
            reportLayout.ChangeReportAutoOpen((bool)reportAutoOpen.IsChecked);
        }

        private void reportAutoOpen_Unchecked(object sender, RoutedEventArgs e)
        {
            reportLayout.ChangeReportAutoOpen((bool)reportAutoOpen.IsChecked);
        }

        /// <summary>
        /// Only a single dropped file is handled. A .jpg, matched case-insensitively, must pass
        /// App._PictureAnalysis.IsPictureValid. It reloads in place on the picture page, loads into
        /// the report by the current output type on the report page, and switches to the picture
        /// page from anywhere else.
        /// </summary>
        private void Window_PreviewDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            //有文件
            if (files != null && files.Length == 1)
            {
                //接受单文件
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(files[0]);
                if (fileInfo.Extension.ToLower() == ".jpg")
                {
                    if (App._PictureAnalysis.IsPictureValid(files[0]))
                    {
                        if (_currMenuIndex == 1)
                        {
                            pictureAnalysis.ClosePanel();
                            pictureAnalysis.AsyncLoadFile(files[0]);
                        }
                        else if (_currMenuIndex == 3)
                        {
                            reportLayout.FileName = files[0];
                            if (reportLayout._OutputReportType == ReportLayout.OutputReportType.PDF)
                            {
                                reportLayout.LoadPDFReportFile();
                            }
                            else if (reportLayout._OutputReportType == ReportLayout.OutputReportType.Word)
                            {
                                reportLayout.LoadWordReportFileForImage();
                            }
                        }
                        else
                        {
                            Menu_MouseLeftButtonDown(Menu_Picture, null);
                            pictureAnalysis.AsyncLoadFile(files[0]);
                        }
                    }
                }
                else
                {
                    // Any other file is accepted only on the video page, which opens it as a
                    // video.
                    if (_currMenuIndex == 2)
                    {
                        videoAnalysis.OpenVideoFileAction(files[0]);
                    }
                }
            }
        }

        /// <summary>
        /// File drops show the copy effect. Anything else shows no effect.
        /// </summary>
        private void Window_PreviewDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Clicking the selector toggles the colour palette.
        /// </summary>
        private void AnalyserColorSelecter_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (AnalyserColorPanel.Visibility != Visibility.Visible)
            {
                AnalyserColorPanel.Visibility = Visibility.Visible;
            }
            else
            {
                AnalyserColorPanel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The clicked Border's position in the palette becomes the colour index stored in the
        /// selector's Tag. Unlike LoadSystemSetting, a change to index 0 is also pushed to the
        /// three measure controls. The palette closes in every case.
        /// </summary>
        private void AnalyserColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border b = sender as Border;
            int curColor = AnalyserColorPanel.Children.IndexOf(b);
            if (AnalyserColorSelecter.Tag.ToString() != curColor.ToString())
            {
                AnalyserColorSelecter.Tag = curColor.ToString();
                AnalyserColorSelecter.Background = (AnalyserColorPanel.Children[curColor] as Border).Background;
                Color myColor = (AnalyserColorSelecter.Background as SolidColorBrush).Color;
                pictureAnalysis.measureControl1.ChangeLineColor(myColor);
                reportLayout.measureControl1.ChangeLineColor(myColor);
                videoAnalysis.measureControl1.ChangeLineColor(myColor);
                //增设温度线条系数
                ImageRedrawWithAnalysers.AnalyserLineColor = System.Drawing.Color.FromArgb(myColor.A, myColor.R, myColor.G, myColor.B);
            }
            AnalyserColorPanel.Visibility = Visibility.Hidden;
        }
        #region 报告页面生成进度条
        /// <summary>
        /// Pause and resume from the video and report pages map straight onto StartProgress and
        /// StopProgress.
        /// </summary>
        private void videoAnalysis_OnProgramResume(object sender, EventArgs e)
        {
            StopProgress();
        }

        private void videoAnalysis_OnProgramPause(object sender, EventArgs e)
        {
            StartProgress();
        }

        private void reportLayout_OnProgramResume(object sender, EventArgs e)
        {
            StopProgress();
        }

        private void reportLayout_OnProgramPause(object sender, EventArgs e)
        {
            StartProgress();
        }

        /// <summary>
        /// ProcessPanel is made visible and process is started. StopProgress collapses the panel,
        /// so it takes no layout space, and stops process.
        /// </summary>
        private void StartProgress()
        {
            ProcessPanel.Visibility = Visibility.Visible;
            process.Start();
        }

        public void StopProgress()
        {
            ProcessPanel.Visibility = Visibility.Collapsed;
            process.Stop();
        }
        #endregion

        /// <summary>
        /// Handled in the preview phase, so the window sees keys before the focused child. Each key
        /// acts only on the pages listed below it, by _currMenuIndex. Ctrl+S saves whichever
        /// picture sub-panel is visible, checking fusion, then 3D, then the temperature series, and
        /// then focus returns to the window.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.S) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                if (_currMenuIndex == 1)
                {
                    if (pictureAnalysis.fusionPanel.Visibility == Visibility.Visible)
                    {
                        pictureAnalysis.fusionControl1.Save();

                    }
                    else if (pictureAnalysis.Show3DPanel.Visibility == Visibility.Visible)
                    {
                        pictureAnalysis.Save3D();
                    }
                    else if (pictureAnalysis.tempSeriesPanel.Visibility == Visibility.Visible)
                    {
                        pictureAnalysis.SaveTempSeriesData();
                    }
                    Focus();
                }
            }

            else if (e.Key == Key.Up)
            {
                // Up and Down step the report's list only when its scroll viewer does not have
                // focus and the list accepts input.
                if (_currMenuIndex == 3)
                {
                    if (!reportLayout.ReportScrollViewer.IsFocused && reportLayout.scrollList.IsHitTestVisible)
                    {
                        reportLayout.scrollList.PreviewSelect();
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (_currMenuIndex == 3)
                {
                    if (!reportLayout.ReportScrollViewer.IsFocused && reportLayout.scrollList.IsHitTestVisible)
                    {
                        reportLayout.scrollList.NextSelect();
                    }
                }
            }
            else if (e.Key == Key.Enter)
            {
                if (_currMenuIndex == 3)
                {
                    reportLayout.LoadSelectImage();
                }
                else if (_currMenuIndex == 1)
                {
                    // On the picture page, Enter first confirms an open remark popup as if MsgYes
                    // were clicked, saving the remark, and then passes the key on.
                    if (showContent.Visibility == Visibility.Visible && Remark.Visibility == Visibility.Visible)
                    {
                        MsgNo_MouseLeftButtonDown(MsgYes, null);
                    }
                    pictureAnalysis.onKeyDown(e.Key);
                }
                else if (_currMenuIndex == 2)
                {
                    videoAnalysis.onKeyDown(e.Key);
                }
            }
            else if (e.Key == Key.Escape)
            {
                if (_currMenuIndex == 2)
                {
                    videoAnalysis.OnCancelMaxMinMapping();
                }
            }
            else if (e.Key == Key.Delete)
            {
                // Delete removes the current analyser on the picture page, passing true, or on the
                // video page.
                if (_currMenuIndex == 1)
                {
                    //图片框选区域框选器删除
                    pictureAnalysis.deleteCurrentAnalyser(true);
                }
                else if (_currMenuIndex == 2)
                {
                    //视频框选区域框选器删除
                    videoAnalysis.deleteCurrentAnalyser();
                }
            }
        }
    }
}
