/*
 * Shows one image file's details in a WPF user control: infrared and visible images, capture and
 * fusion parameters, importance markers, and buttons for sound, remark and position. ShowImages
 * takes a display mode and, when told the data changed, refills every field from Data, which must
 * be set first. The unit codes are kept in fields, so a refill reapplies the units chosen earlier.
 * _irSelected records which image is in front; the imageIRtoVL and imageVLtoIR storyboards switch
 * between them, and RefreshSelectMenu leaves only the other selector clickable. Clicking Sound
 * loads and loops the file's audio, and clicking Remark or Position raises OnControlChanged with
 * Data.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WelbeVia
{
    public partial class PictureIfoControl : UserControl
    {
        /// <summary>
        /// True while the infrared image is in front. Each start of imageIRtoVL or imageVLtoIR in
        /// this class comes with a flip of this flag, so the two stay in step.
        /// </summary>
        private bool _irSelected = true;
        /// <summary>
        /// Set on the first size change, so Container.MaxWidth is computed only once, from the
        /// width at that moment.
        /// </summary>
        private bool Loaded = false;
        /// <summary>
        /// Last unit codes passed to ChangeTempUnit and ChangeDistanceUnit. ShowImages passes them
        /// in again when new data arrives, so a chosen unit is kept when the file changes.
        /// </summary>
        private int _currTempType = 0;
        private int _currDistanceType = 0;
        public enum ShowMode
        {
            IrAndVl = 0,        //显示红外图和可见光图
            IrOnly = 1,         //只显示红外图
            VlOnly=2            //只显示可见光图
        }
        /// <summary>
        /// Backing delegate for OnControlChanged; it is called with this control, the new
        /// ControlType and Data.
        /// </summary>
        ControlChangedHandler onControlChanged;
        public event ControlChangedHandler OnControlChanged
        {
            add { onControlChanged += value; }
            remove { onControlChanged -= value; }
        }
        /// <summary>
        /// Sound while audio is looping, Remark or Position after those clicks, and None once the
        /// audio stops.
        /// </summary>
        public ControlType Controller { get;private set;}
        #region Construct
        public PictureIfoControl()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Stops and releases the looping audio and resets Controller. With no player it does
        /// nothing, so Controller keeps its value.
        /// </summary>
        public void Dispose()
        {
            if (player != null)
            {
                Controller = ControlType.None;
                (this.Resources["SoundOn"] as Storyboard).Stop();
                player.Stop();  //播放暂停
                player.Dispose();
                player = null;
            }
        }
        #endregion Construct
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!Loaded)
            {
                // The width is capped to leave the left margin on both sides: a 1000-wide control
                // with a left margin of 20 gives 960.
                Container.MaxWidth = this.ActualWidth - Container.Margin.Left * 2;
                Loaded = true;
            }
            // The scroll viewer gets the height left over after the container margins, the file
            // name, the image panel, the remarks, their margins and 16 more units.
            scrollViewer.Height = this.ActualHeight - Container.Margin.Top - Container.Margin.Bottom - FileName.ActualHeight - ImagesPanel.Margin.Top - ImagesPanel.ActualHeight - Remarks.ActualHeight - Remarks.Margin.Top - scrollViewer.Margin.Top - 16;
        }

        #region Operator
        public void ChangeTempUnit(int type)
        {
            _currTempType = type;
            // With no Data yet, only the unit is stored; the next ShowImages with DataChanged
            // applies it.
            if (Data != null)
            {
                // Ambient is divided by 10 before conversion (235 gives 23.5), while MaxT and MinT
                // are passed unchanged.
                this.EnvironmentTTxt.Text = UnitTransfer.TempTransferS(Data.Ambient / 10f, type);
                this.MaxTTxt.Text = UnitTransfer.TempTransferS(Data.MaxT, type);
                this.MinTTxt.Text = UnitTransfer.TempTransferS(Data.MinT, type);
            }
        }
        public void ChangeDistanceUnit(int type)
        {
            _currDistanceType = type;
            if (Data != null)
            {
                this.DistanceTxt.Text = UnitTransfer.DistanceTransfer(Data.Distance, type);
            }
        }
        public ImageFileDataTemplate Data { get; set; }
        /// <summary>
        /// DataChanged only has an effect in IrAndVl mode; IrOnly and VlOnly only switch the image
        /// and the parameter groups, and VlOnly reads Data.FusionType.
        /// </summary>
        public void ShowImages(ShowMode mode,bool DataChanged=false)
        {
            if (Container.Visibility != Visibility.Visible)
            {
                Container.Visibility = Visibility.Visible;
            }
            if (mode == ShowMode.IrOnly)
            {
                // The switch animation runs only if the visible image is in front, which keeps
                // _irSelected matched to what is shown.
                if (_irSelected == false)
                {
                    _irSelected = true;
                    (this.Resources["imageVLtoIR"] as Storyboard).Begin();
                }
                imageParams.Visibility = Visibility.Collapsed;
                measureParams.Visibility = Visibility.Visible;
                irParams.Visibility = Visibility.Visible;
                FusionParams.Visibility = Visibility.Collapsed;
            }
            else if (mode == ShowMode.VlOnly)
            {
                if (_irSelected == true)
                {
                    _irSelected = false;
                    (this.Resources["imageIRtoVL"] as Storyboard).Begin();
                }
                imageParams.Visibility = Visibility.Collapsed;
                measureParams.Visibility = Visibility.Collapsed;
                irParams.Visibility = Visibility.Collapsed;
                //判断是否存在融合数据
                if (Data.FusionType > 0)
                {
                    FusionParams.Visibility = Visibility.Visible;
                }
                else
                {
                    FusionParams.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (DataChanged)
                {
                    // Stops any audio still playing for the previous file before its fields are
                    // replaced.
                    Dispose();
                    // The name is the text after the last backslash, so "dir\img.jpg" gives
                    // "img.jpg". With no backslash, LastIndexOf returns -1 and the whole string is
                    // kept.
                    this.FileName.Text = Data.FileFullName.Substring(Data.FileFullName.LastIndexOf('\\') + 1);
                    this.IRImage.Background = Data.irImage;
                    // Without a visible image the visible selector is disabled, so the user cannot
                    // switch to an empty view.
                    if (Data.vlImage != null)
                    {
                        this.VLImage.Background = Data.vlImage;
                        this.vlDeviceSizeContent.Visibility = Visibility.Visible;
                        this.vlDeviceSizeTxt.Text = Data.vlDeviceSize;
                        this.vlSelect.IsEnabled = true;
                    }
                    else
                    {
                        this.vlDeviceSizeContent.Visibility = Visibility.Collapsed;
                        this.vlSelect.IsEnabled = false;
                    }
                    // Markers are shown counting back from the last child. With 5 children and
                    // level 2, children 4 and 3 are Visible and 0 to 2 are Hidden. A level of zero
                    // or less hides every marker.
                    for (int i = 0; i < ImportantLevelContainer.Children.Count; i++)
                    {
                        if (i <= Data.ImportantLevel - 1)
                            ImportantLevelContainer.Children[ImportantLevelContainer.Children.Count - 1 - i].Visibility = System.Windows.Visibility.Visible;
                        else
                            ImportantLevelContainer.Children[ImportantLevelContainer.Children.Count - 1 - i].Visibility = System.Windows.Visibility.Hidden;
                    }

                    this.irDeviceSizeTxt.Text = Data.irDeviceSize;
                    // Each part after the year is padded to two digits: month 3 and minute 5
                    // become 03 and 05. The year is not padded.
                    this.CreateTimeTxt.Text = Data.CreateTime.Year + "-" + Data.CreateTime.Month.ToString().PadLeft(2, '0') + "-" + Data.CreateTime.Day.ToString().PadLeft(2, '0') + " " + Data.CreateTime.Hour.ToString().PadLeft(2, '0') + ":" + Data.CreateTime.Minute.ToString().PadLeft(2, '0');
                    this.ModifyTimeTxt.Text = Data.ModifyTime.Year + "-" + Data.ModifyTime.Month.ToString().PadLeft(2, '0') + "-" + Data.ModifyTime.Day.ToString().PadLeft(2, '0') + " " + Data.ModifyTime.Hour.ToString().PadLeft(2, '0') + ":" + Data.ModifyTime.Minute.ToString().PadLeft(2, '0');
                    this.FileSizeTxt.Text = Data.FileSize;
                    if (Data.audioOn)
                    {
                        this.Sound.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Sound.Visibility = Visibility.Collapsed;
                    }
                    if (!string.IsNullOrEmpty(Data.Remark))
                    {
                        this.Remark.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Remark.Visibility = Visibility.Collapsed;
                    }
                    if (Data.GPSOn)
                    {
                        this.Position.Visibility = Visibility.Visible;
                        this.GPSIfoTxt.Text = Data.GPSTxt;
                        this.GPSContent.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Position.Visibility = Visibility.Collapsed;
                        this.GPSContent.Visibility = Visibility.Collapsed;
                    }
                    //最后再设置拍摄参数
                    this.CreateDeviceTxt.Text = Data.Device;
                    this.HumidityTxt.Text = Data.Humidity + "%";
                    this.EmissTxt.Text = Data.EmissTxt;
                    // Puts the new file's distance and temperatures into the units chosen earlier.
                    ChangeDistanceUnit(_currDistanceType);
                    ChangeTempUnit(_currTempType);
                    //融合参数
                    if (Data.FusionType > 0)
                    {
                        this.FusionParams.Visibility = Visibility.Visible;
                        // Offsets get a pixel suffix, and zoom factors show two decimals (1.5
                        // shows as 1.50).
                        this.FusionIROffsetXTxt.Text = Data.FusionIROffsetX.ToString() + "pixel";
                        this.FusionIROffsetYTxt.Text = Data.FusionIROffsetY.ToString() + "pixel";
                        this.FusionIRZoomXTxt.Text = Data.FusionIRZoomX.ToString("F2");
                        this.FusionIRZoomYTxt.Text = Data.FusionIRZoomY.ToString("F2");

                        this.FusionVLOffsetXTxt.Text = Data.FusionVLOffsetX.ToString() + "pixel";
                        this.FusionVLOffsetYTxt.Text = Data.FusionVLOffsetY.ToString() + "pixel";
                        this.FusionVLZoomXTxt.Text = Data.FusionVLZoomX.ToString("F2");
                        this.FusionVLZoomYTxt.Text = Data.FusionVLZoomY.ToString("F2");
                    }
                    else
                    {
                        this.FusionParams.Visibility = Visibility.Collapsed;
                    }
                    // Layout runs first so the ActualHeight values read by UserControl_SizeChanged
                    // match the newly set content.
                    this.UpdateLayout();
                    UserControl_SizeChanged(this, null);
                }
                // IrAndVl mode always brings the infrared image to the front and shows the image,
                // measure and infrared groups. FusionParams keeps its visibility unless the data
                // changed.
                if (_irSelected == false)
                {
                    _irSelected = true;
                    (this.Resources["imageVLtoIR"] as Storyboard).Begin();
                }
                imageParams.Visibility = Visibility.Visible;
                measureParams.Visibility = Visibility.Visible;
                irParams.Visibility = Visibility.Visible;
            }

            // Every mode ends by updating which selector accepts clicks.
            RefreshSelectMenu();
        }
        public void ClearAllData()
        {
            // Both selectors stop taking clicks. If the visible image was in front, calling the
            // toggle handler animates back to infrared and runs RefreshSelectMenu, which makes
            // vlSelect clickable again.
            irSelect.IsHitTestVisible = false;
            vlSelect.IsHitTestVisible = false;
            if (!_irSelected)
            {
                vlSelect_MouseLeftButtonDown(irSelect, null);
            }

            // Every group is reset to visible and every text to empty, whereas ShowImages hides
            // groups according to the data.
            imageParams.Visibility = Visibility.Visible;
            measureParams.Visibility = Visibility.Visible;
            irParams.Visibility = Visibility.Visible;
            FusionParams.Visibility = Visibility.Visible;
            FileName.Text = "";
            IRImage.Background = null;
            VLImage.Background = null;
            vlDeviceSizeContent.Visibility = Visibility.Visible;
            vlDeviceSizeTxt.Text = "";
            vlSelect.IsEnabled = true;
            for (int i = 0; i < ImportantLevelContainer.Children.Count;i++)
            {
                // Hidden rather than collapsed, so the markers keep their space.
                ImportantLevelContainer.Children[i].Visibility = System.Windows.Visibility.Hidden;
            }
            irDeviceSizeTxt.Text = "";
            CreateTimeTxt.Text = "";
            ModifyTimeTxt.Text = "";
            FileSizeTxt.Text = "";
            Sound.Visibility =Visibility.Visible;
            Remark.Visibility =Visibility.Visible;
            Position.Visibility = Visibility.Visible;
            GPSIfoTxt.Text = "";
            GPSContent.Visibility = Visibility.Visible;
            CreateDeviceTxt.Text = "";
            EnvironmentTTxt.Text = "";
            HumidityTxt.Text = "";
            EmissTxt.Text = "";
            DistanceTxt.Text = "";
            MaxTTxt.Text = "";
            MinTTxt.Text = "";
            FusionParams.Visibility = Visibility.Visible;
            FusionIROffsetXTxt.Text = "";
            FusionIROffsetYTxt.Text = "";
            FusionIRZoomXTxt.Text = "";
            FusionIRZoomYTxt.Text = "";
            FusionVLOffsetXTxt.Text = "";
            FusionVLOffsetYTxt.Text = "";
            FusionVLZoomXTxt.Text = "";
            FusionVLZoomYTxt.Text = "";
        }
        /// <summary>
        /// The toggle handler flips the image whatever the sender, so only the selector for the
        /// image not in front stays hit-testable, and a click always means switching to that image.
        /// </summary>
        void RefreshSelectMenu()
        {
            if (_irSelected)
            {
                irSelect.IsHitTestVisible = false;
                vlSelect.IsHitTestVisible =true;
            }
            else
            {
                irSelect.IsHitTestVisible = true;
                vlSelect.IsHitTestVisible = false;
            }
        }

        /// <summary>
        /// Starts the animation away from the current image, then flips the flag. Neither sender
        /// nor e is read, so ClearAllData can pass null.
        /// </summary>
        private void vlSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_irSelected)
            {
                (this.Resources["imageIRtoVL"] as Storyboard).Begin();
            }
            else
            {
                (this.Resources["imageVLtoIR"] as Storyboard).Begin();
            }
            _irSelected = !_irSelected;
            RefreshSelectMenu(); 
        }
        #endregion Operator

        #region Sound
        /// <summary>
        /// Non-null only while audio is looping, and its presence decides whether a Sound click
        /// starts playback or stops it.
        /// </summary>
        SoundPlayer player=null;
        private void Position_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // One handler serves the Sound, Remark and Position grids, told apart by Name, so
            // sender must be a Grid.
            Grid g = sender as Grid;
            switch (g.Name)
            {
                case "Sound": if (Data != null && Data.audioOn)
                    {
                        if (player == null)
                        {
                            // Controller and SoundOn are set before the file is opened. If no
                            // audio is read, player stays null and the next click runs this branch
                            // again.
                            Controller = ControlType.Sound;
                            (this.Resources["SoundOn"] as Storyboard).Begin(); 
                            // A positive return counts as an open. Audio is read only when
                            // audioTime is above zero, and after an open the picture is closed
                            // either way.
                            if (App._PictureAnalysis.OpenPictureForParam(Data.FileFullName) > 0)
                            {
                                if (App._PictureAnalysis.imageParam.audioTime > 0)
                                {
                                    byte[] audioBuffer = App._PictureAnalysis.GetAudioData();
                                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(audioBuffer))
                                    {
                                        player = new SoundPlayer(ms);
                                        player.PlayLooping();  //循环播放
                                    }
                                }
                                App._PictureAnalysis.ClosePicture();
                            }
                        }
                        else
                        {
                            // A click while the audio plays stops and releases the player and
                            // clears Controller, as Dispose does.
                            Controller = ControlType.None;
                            (this.Resources["SoundOn"] as Storyboard).Stop();
                            player.Stop();  //播放暂停
                            player.Dispose();
                            player = null;
                        }
                    } break;
                // Remark only changes Controller and notifies listeners when the remark text is
                // not empty.
                case "Remark": if (Data != null && !string.IsNullOrEmpty(Data.Remark))
                    {
                        Controller = ControlType.Remark;
                        onControlChanged(this, Controller,Data);
                    } break;
                // Position has no data check and always notifies listeners.
                case "Position":
                    {
                        Controller = ControlType.Position;
                        onControlChanged(this, Controller,Data);
                    } break;
                default: break;
            }
        }
        #endregion Sound

    }
}
