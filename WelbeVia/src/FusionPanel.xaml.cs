/*
 * Lays an infrared (IR) image and a visible-light (VL) image on top of each other so the user can
 * align them by hand. The offsets, zoom and opacity can be read back, and the combined view can be
 * saved to a file. Each image is an element whose background is an ImageBrush; its margin holds
 * its offset and its width and height are its pixel size times its zoom. All editing acts on
 * whichever image _selectedImage points to: dragging, wheel steps over the value boxes, and the
 * panel-wide wheel. Each SetIRImage or SetVLImage call sets the pixel sizes that zoom is computed
 * from. Reset clears both brushes so the next call starts over.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;

namespace WelbeVia
{
    public partial class FusionPanel : UserControl
    {
        /// <summary>
        /// The image that edits apply to; it starts as IRImage and FusionType_MouseLeftButtonDown
        /// switches it between IRImage and VLImage.
        /// </summary>
        Border _selectedImage;
        /// <summary>
        /// True from a mouse-down on either image until mouse-up or the mouse leaving the panel;
        /// while true, mouse moves shift the selected image.
        /// </summary>
        bool _DragOn = false;
        /// <summary>
        /// Last mouse position relative to ImageContainer; it is updated on every drag step, so
        /// each move applies only the distance since the previous event.
        /// </summary>
        Point _InitialPos;
        /// <summary>
        /// Pixel sizes of the loaded bitmaps, set by the Set*Image methods; ZoomChanged multiplies
        /// these by the zoom factors to get the element size.
        /// </summary>
        int _currVLImgWidth;
        int _currVLImgHeight;
        int _currIRImgWidth;
        int _currIRImgHeight;
        /// <summary>
        /// Zoom factors per axis, where 1 means one element unit per bitmap pixel; ZoomChanged and
        /// resizing of the panel change them.
        /// </summary>
        public double IRZoomX { get; private set; }
        public double IRZoomY { get; private set; }
        public double IROpacity { get; private set; }
        /// <summary>
        /// Offsets are read from the left and top margins and cut down to int, so any fractional
        /// part from dragging or resizing is not shown.
        /// </summary>
        public int IROffsetX { get { return (int)IRImage.Margin.Left; } }
        public int IROffsetY { get { return (int)IRImage.Margin.Top; } }
        public double VLZoomX { get; private set; }
        public double VLZoomY { get; private set; }
        public double VLOpacity { get; private set; }
        public int VLOffsetX { get { return (int)VLImage.Margin.Left; } }
        public int VLOffsetY { get { return (int)VLImage.Margin.Top; } }
        public FusionPanel()
        {
            // The handlers below are attached here; FusionType_MouseLeftButtonDown and
            // UserControl_SizeChanged are not attached in this constructor.
            this.InitializeComponent();
            this.MouseWheel += FusionPanel_MouseWheel;
            this.MouseLeave += FusionPanel_MouseLeave;
            this.MouseMove += FusionPanel_MouseMove;
            this.MouseUp += FusionPanel_MouseUp;
            IRImage.MouseDown += IRImage_MouseDown;
            VLImage.MouseDown += VLImage_MouseDown;
            OffsetXTxt.MouseWheel += OffsetXTxt_MouseWheel;
            OffsetYTxt.MouseWheel += OffsetYTxt_MouseWheel;
            ZoomXTxt.MouseWheel += ZoomXTxt_MouseWheel;
            ZoomYTxt.MouseWheel += ZoomYTxt_MouseWheel;
            RotateTxt.MouseWheel += RotateTxt_MouseWheel;
            OpacityTxt.MouseWheel += OpacityTxt_MouseWheel;
            _selectedImage = IRImage;
            ((TextBlock)FusionType.Child).Text = "IR";
        }

        /// <summary>
        /// Scales both images, their offsets and their zoom factors by the ratio between the new
        /// and the old panel size, so the overlay keeps its layout. For example, a width change
        /// from 400 to 600 gives deltaX 1.5, so a zoom of 1.00 becomes 1.50 and a left margin of 20
        /// becomes 30.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var prev = e.PreviousSize;
            // A zero previous size occurs on the first layout pass; returning here avoids dividing
            // by zero.
            if (prev.Width == 0 || prev.Height == 0) return;
            var curr = e.NewSize;
            var deltaX = curr.Width / prev.Width;
            var deltaY = curr.Height / prev.Height;
            IRZoomX *= deltaX;
            IRZoomY *= deltaY;
            VLZoomX *= deltaX;
            VLZoomY *= deltaY;
            // Right and bottom margins are set to 0 here and in every other place that sets a
            // margin, so only left and top carry the offset.
            IRImage.Margin = new Thickness(IRImage.Margin.Left * deltaX, IRImage.Margin.Top * deltaY, 0, 0);
            VLImage.Margin = new Thickness(VLImage.Margin.Left * deltaX, VLImage.Margin.Top * deltaY, 0, 0);
            IRImage.Width *= deltaX;
            IRImage.Height *= deltaY;
            VLImage.Width *= deltaX;
            VLImage.Height *= deltaY;
            // Updates only the boxes for the selected image; the opacity and rotation boxes do not
            // depend on size.
            if (_selectedImage == IRImage)
            {
                OffsetXTxt.Text = IROffsetX.ToString();
                OffsetYTxt.Text = IROffsetY.ToString();
                ZoomXTxt.Text = IRZoomX.ToString("F2");
                ZoomYTxt.Text = IRZoomY.ToString("F2");
            }
            else
            {
                OffsetXTxt.Text = VLOffsetX.ToString();
                OffsetYTxt.Text = VLOffsetY.ToString();
                ZoomXTxt.Text = VLZoomX.ToString("F2");
                ZoomYTxt.Text = VLZoomY.ToString("F2");
            }
        }

        /// <summary>
        /// One wheel notch moves opacity by 0.05 within [0, 1], whatever the size of the notch. For
        /// example, 0.98 raised gives 1.03, which is clamped to 1.
        /// </summary>
        void OpacityTxt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The starting value comes from the box's text, not from the stored property, so the
            // box must hold a number that double.Parse accepts.
            var opacity = double.Parse(OpacityTxt.Text);
            if (e.Delta > 0)
            {
                opacity += 0.05;
                if (opacity > 1) opacity = 1;
            }
            else
            {
                opacity -= 0.05;
                if (opacity < 0) opacity = 0;
            }
            if (_selectedImage == IRImage)
            {
                IROpacity = opacity;
                IRImage.Opacity = opacity;
            }
            else
            {
                VLOpacity = opacity;
                VLImage.Opacity = opacity;
            }
            OpacityTxt.Text = opacity.ToString();
            // Marking the event handled stops it from bubbling to FusionPanel_MouseWheel, which
            // would otherwise also zoom the selected image.
            e.Handled = true;
        }
        /// <summary>
        /// Turns the selected image by one degree per notch and keeps the angle in [0, 360): for
        /// example, 0 turned down gives -1, which wraps to 359.
        /// </summary>
        void RotateTxt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var angle = 0.0;
            if (_selectedImage == IRImage)
            {
                // The element's RenderTransform is expected to be a TransformGroup whose third
                // child (index 2) is a RotateTransform; any other structure makes this cast throw.
                angle = ((RotateTransform)((TransformGroup)IRImage.RenderTransform).Children[2]).Angle;
            }
            else
            {
                angle = ((RotateTransform)((TransformGroup)VLImage.RenderTransform).Children[2]).Angle;
            }
            if (e.Delta > 0)
            {
                angle += 1;
                if (angle >= 360) angle -= 360;
            }
            else
            {
                angle -= 1;
                if (angle < 0) angle += 360;
            }
            if (_selectedImage == IRImage)
            {
                ((RotateTransform)((TransformGroup)IRImage.RenderTransform).Children[2]).Angle = angle;
            }
            else
            {
                ((RotateTransform)((TransformGroup)VLImage.RenderTransform).Children[2]).Angle = angle;
            }
            RotateTxt.Text = angle.ToString();
            e.Handled = true;
        }

        /// <summary>
        /// Only the sign of Delta counts: each notch changes the Y zoom alone by 0.01. Setting
        /// Handled keeps the panel-wide wheel handler from also zooming both axes.
        /// </summary>
        void ZoomYTxt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                ZoomChanged(0, 0.01);
            }
            else
            {
                ZoomChanged(0, -0.01);
            }
            e.Handled = true;
        }

        void ZoomXTxt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                ZoomChanged(0.01, 0);
            }
            else
            {
                ZoomChanged(-0.01, 0);
            }
            e.Handled = true;

        }

        /// <summary>
        /// Moves the selected image by one unit per notch along Y; the X handler below does the
        /// same along X.
        /// </summary>
        void OffsetYTxt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                OffsetChanged(0, 1);
            }
            else
            {
                OffsetChanged(0, -1);
            }
            e.Handled = true;
        }

        void OffsetXTxt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                OffsetChanged(1, 0);
            }
            else
            {
                OffsetChanged(-1, 0);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Adds the given distances to the selected image's left and top margins and shows the new
        /// offsets as whole numbers in the boxes. A call with both distances zero changes nothing.
        /// </summary>
        private void OffsetChanged(double offsetX, double offsetY)
        {
            if (offsetX != 0 || offsetY != 0)
            {
                if (_selectedImage == IRImage)
                {
                    IRImage.Margin = new Thickness(IRImage.Margin.Left + offsetX, IRImage.Margin.Top + offsetY, 0, 0);
                    OffsetXTxt.Text = IROffsetX.ToString();
                    OffsetYTxt.Text = IROffsetY.ToString();

                }
                else
                {
                    VLImage.Margin = new Thickness(VLImage.Margin.Left + offsetX, VLImage.Margin.Top + offsetY, 0, 0);
                    OffsetXTxt.Text = VLOffsetX.ToString();
                    OffsetYTxt.Text = VLOffsetY.ToString();
                }
            }
        }

        /// <summary>
        /// Steps the selected image's zoom on one axis or on both, then resizes the element to
        /// bitmap pixels times zoom. A nonzero zoomX and zoomY zoom both axes, with the direction
        /// taken from the sign of zoomX. Each limit is checked before the step is added, so values
        /// can end just past it. For example, 4.995 grows to 5.005, and 0.105 shrinks to 0.095.
        /// </summary>
        private void ZoomChanged(double zoomX, double zoomY)
        {
            if (zoomX != 0 && zoomY != 0)
            {
                if (zoomX > 0)
                {
                    if (_selectedImage == IRImage)
                    {
                        // When both axes are zoomed, both must be under the limit; if either axis
                        // has reached 5, neither one changes.
                        if (IRZoomX < 5 && IRZoomY < 5)
                        {
                            IRZoomX += zoomX;
                            IRZoomY += zoomY;
                            // The size is recomputed from the stored pixel size rather than scaled
                            // from the current width, so repeated steps do not compound rounding
                            // errors.
                            IRImage.Width = _currIRImgWidth * IRZoomX;
                            IRImage.Height = _currIRImgHeight * IRZoomY;
                            ZoomXTxt.Text = IRZoomX.ToString("F2");
                            ZoomYTxt.Text = IRZoomY.ToString("F2");
                        }
                    }
                    else
                    {
                        if (VLZoomX < 5 && VLZoomY < 5)
                        {
                            VLZoomX += zoomX;
                            VLZoomY += zoomY;
                            VLImage.Width = _currVLImgWidth * VLZoomX;
                            VLImage.Height = _currVLImgHeight * VLZoomY;
                            ZoomXTxt.Text = VLZoomX.ToString("F2");
                            ZoomYTxt.Text = VLZoomY.ToString("F2");
                        }
                    }
                }
                else
                {
                    if (_selectedImage == IRImage)
                    {
                        if (IRZoomX > 0.1 && IRZoomY > 0.1)
                        {
                            IRZoomX += zoomX;
                            IRZoomY += zoomY;
                            IRImage.Width = _currIRImgWidth * IRZoomX;
                            IRImage.Height = _currIRImgHeight * IRZoomY;
                            ZoomXTxt.Text = IRZoomX.ToString("F2");
                            ZoomYTxt.Text = IRZoomY.ToString("F2");
                        }
                    }
                    else
                    {
                        if (VLZoomX > 0.1 && VLZoomY > 0.1)
                        {
                            VLZoomX += zoomX;
                            VLZoomY += zoomY;
                            VLImage.Width = _currVLImgWidth * VLZoomX;
                            VLImage.Height = _currVLImgHeight * VLZoomY;
                            ZoomXTxt.Text = VLZoomX.ToString("F2");
                            ZoomYTxt.Text = VLZoomY.ToString("F2");
                        }
                    }
                }
            }
            else if (zoomX != 0)
            {
                if (zoomX > 0)
                {
                    if (_selectedImage == IRImage)
                    {
                        if (IRZoomX < 5)
                        {
                            IRZoomX += zoomX;
                            ZoomXTxt.Text = IRZoomX.ToString("F2");
                            IRImage.Width = _currIRImgWidth * IRZoomX;
                        }
                    }
                    else
                    {
                        if (VLZoomX < 5)
                        {
                            VLZoomX += zoomX;
                            ZoomXTxt.Text = VLZoomX.ToString("F2");
                            VLImage.Width = _currVLImgWidth * VLZoomX;
                        }
                    }
                }
                else
                {
                    if (_selectedImage == IRImage)
                    {
                        if (IRZoomX > 0.1)
                        {
                            IRZoomX += zoomX;
                            ZoomXTxt.Text = IRZoomX.ToString("F2");
                            IRImage.Width = _currIRImgWidth * IRZoomX;
                        }
                    }
                    else
                    {
                        if (VLZoomX > 0.1)
                        {
                            VLZoomX += zoomX;
                            ZoomXTxt.Text = VLZoomX.ToString("F2");
                            VLImage.Width = _currVLImgWidth * VLZoomX;
                        }
                    }
                }
            }
            else if (zoomY != 0)
            {
                if (zoomY > 0)
                {
                    if (_selectedImage == IRImage)
                    {
                        if (IRZoomY < 5)
                        {
                            IRZoomY += zoomY;
                            ZoomYTxt.Text = IRZoomY.ToString("F2");
                            IRImage.Height = _currIRImgHeight * IRZoomY;
                        }
                    }
                    else
                    {
                        if (VLZoomY < 5)
                        {
                            VLZoomY += zoomY;
                            ZoomYTxt.Text = VLZoomY.ToString("F2");
                            VLImage.Height = _currVLImgHeight * VLZoomY;

                        }
                    }
                }
                else
                {
                    if (_selectedImage == IRImage)
                    {
                        if (IRZoomY > 0.1)
                        {
                            IRZoomY += zoomY;
                            ZoomYTxt.Text = IRZoomY.ToString("F2");
                            IRImage.Height = _currIRImgHeight * IRZoomY;
                        }
                    }
                    else
                    {
                        if (VLZoomY > 0.1)
                        {
                            VLZoomY += zoomY;
                            ZoomYTxt.Text = VLZoomY.ToString("F2");
                            VLImage.Height = _currVLImgHeight * VLZoomY;
                        }
                    }
                }
            }
        }
        void FusionPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _DragOn = false;
        }

        /// <summary>
        /// While a drag is on, passes the distance moved since the last event to OffsetChanged,
        /// which moves the selected image by that amount.
        /// </summary>
        void FusionPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (_DragOn)
            {
                var currentPos = e.GetPosition(this.ImageContainer);
                double offsetX = currentPos.X - _InitialPos.X;
                double offsetY = currentPos.Y - _InitialPos.Y;
                OffsetChanged(offsetX, offsetY);
                _InitialPos = currentPos;
            }
        }

        void FusionPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            _DragOn = false;
        }

        /// <summary>
        /// A press on either image starts a drag, but OffsetChanged moves _selectedImage, so the
        /// image that moves is the selected one, not necessarily the one clicked.
        /// </summary>
        void IRImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _DragOn = true;
            _InitialPos = e.GetPosition(this.ImageContainer);
        }

        void VLImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _DragOn = true;
            _InitialPos = e.GetPosition(this.ImageContainer);
        }

        /// <summary>
        /// The wheel over the panel zooms both axes of the selected image by 0.01 per notch. The
        /// value boxes mark their own wheel events as handled, so those events do not reach this
        /// handler.
        /// </summary>
        void FusionPanel_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                ZoomChanged(0.01, 0.01);
            }
            else
            {
                ZoomChanged(-0.01, -0.01);
            }
        }


        /// <summary>
        /// Loads a VL image with explicit offset, zoom and opacity, and sets the rotation back to
        /// 0. Unlike the matching IR overload, it reinitializes every time, even when a VL image is
        /// already shown. The brush's ImageSource must be a BitmapSource so its pixel size can be
        /// read.
        /// </summary>
        public void SetVLImage(ImageBrush vlImage, int offsetX, int offsetY, double zoomX, double zoomY, double opacity)
        {
            _currVLImgWidth = ((BitmapSource)vlImage.ImageSource).PixelWidth;
            _currVLImgHeight = ((BitmapSource)vlImage.ImageSource).PixelHeight;
            VLZoomX = zoomX;
            VLZoomY = zoomY;
            VLImage.Width = _currVLImgWidth * VLZoomX;
            VLImage.Height = _currVLImgHeight * VLZoomY;
            VLOpacity = opacity;
            VLImage.Opacity = VLOpacity;
            VLImage.Margin = new Thickness(offsetX, offsetY, 0, 0);
            ((RotateTransform)((TransformGroup)VLImage.RenderTransform).Children[2]).Angle = 0;
            VLImage.Background = vlImage;
        }

        /// <summary>
        /// Applies the given offset, zoom and opacity only while no IR brush is shown. Later calls
        /// only swap the brush through RefreshIRImage and keep the user's current alignment.
        /// </summary>
        public void SetIRImage(ImageBrush irImage, int offsetX, int offsetY, double zoomX, double zoomY, double opacity)
        {
            if (IRImage.Background == null)
            {
                _currIRImgWidth = ((BitmapSource)irImage.ImageSource).PixelWidth;
                _currIRImgHeight = ((BitmapSource)irImage.ImageSource).PixelHeight;
                IRZoomX = zoomX;
                IRZoomY = zoomY;
                IRImage.Width = _currIRImgWidth * IRZoomX;
                IRImage.Height = _currIRImgHeight * IRZoomY;
                IROpacity = opacity;
                IRImage.Opacity = opacity;
                IRImage.Margin = new Thickness(offsetX, offsetY, 0, 0);
                ((RotateTransform)((TransformGroup)IRImage.RenderTransform).Children[2]).Angle = 0;
            }
            RefreshIRImage(irImage);

        }

        /// <summary>
        /// Fills the value boxes from the stored state: index 0 means the IR image, and any other
        /// value means the VL image. The rotation box is reset to "0" whatever the actual angle is.
        /// Offsets here come straight from the margin, so unlike IROffsetX they can show fractions.
        /// </summary>
        public void SwitchFusionData(int index)
        {
            if (index == 0)
            {
                OffsetXTxt.Text = IRImage.Margin.Left.ToString();
                OffsetYTxt.Text = IRImage.Margin.Top.ToString();
                ZoomXTxt.Text = IRZoomX.ToString("F2");
                ZoomYTxt.Text = IRZoomY.ToString("F2");
                RotateTxt.Text = "0";
                OpacityTxt.Text = IROpacity.ToString("F2");
            }
            else
            {
                OffsetXTxt.Text = VLImage.Margin.Left.ToString();
                OffsetYTxt.Text = VLImage.Margin.Top.ToString();
                ZoomXTxt.Text = VLZoomX.ToString("F2");
                ZoomYTxt.Text = VLZoomY.ToString("F2");
                RotateTxt.Text = "0";
                OpacityTxt.Text = VLOpacity.ToString("F2");
            }
        }

        /// <summary>
        /// Toggles the selected image, updates the label inside FusionType, and reloads the value
        /// boxes so later edits act on the newly selected image.
        /// </summary>
        private void FusionType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_selectedImage == IRImage)
            {
                _selectedImage = VLImage;
                ((TextBlock)FusionType.Child).Text = "VL";
                SwitchFusionData(1);
            }
            else
            {
                _selectedImage = IRImage;
                ((TextBlock)FusionType.Child).Text = "IR";
                SwitchFusionData(0);
            }
        }

        /// <summary>
        /// Default VL setup, used only when no VL image is shown: zoom 1, fully opaque and centred
        /// in ImageContainer. For example, a container 641 wide and an image 320 wide give (int)321
        /// / 2 = 160 as the left margin.
        /// </summary>
        public void SetVLImage(ImageBrush vlImage)
        {
            if (VLImage.Background == null)
            {
                _currVLImgWidth = ((BitmapSource)vlImage.ImageSource).PixelWidth;
                _currVLImgHeight = ((BitmapSource)vlImage.ImageSource).PixelHeight;
                VLZoomX = 1;
                VLZoomY = 1;
                VLImage.Width = _currVLImgWidth * VLZoomX;
                VLImage.Height = _currVLImgHeight * VLZoomY;
                VLOpacity = 1;
                VLImage.Opacity = VLOpacity;
                VLImage.Margin = new Thickness((int)(ImageContainer.ActualWidth - VLImage.Width) / 2, (int)(ImageContainer.ActualHeight - VLImage.Height) / 2, 0, 0);
                ((RotateTransform)((TransformGroup)VLImage.RenderTransform).Children[2]).Angle = 0;
                VLImage.Background = vlImage;
            }
        }

        /// <summary>
        /// Default IR setup, used only when no IR brush is shown: zoom 1, centred, at half opacity
        /// so the VL image shows through. The brush is replaced on every call.
        /// </summary>
        public void SetIRImage(ImageBrush irImage)
        {
            if (IRImage.Background == null)
            {
                _currIRImgWidth = ((BitmapSource)irImage.ImageSource).PixelWidth;
                _currIRImgHeight = ((BitmapSource)irImage.ImageSource).PixelHeight;
                IRZoomX = 1;
                IRZoomY = 1;
                IRImage.Width = _currIRImgWidth * IRZoomX;
                IRImage.Height = _currIRImgHeight * IRZoomY;
                IROpacity = 0.5;
                IRImage.Opacity = IROpacity;
                IRImage.Margin = new Thickness((int)(ImageContainer.ActualWidth - IRImage.Width) / 2, (int)(ImageContainer.ActualHeight - IRImage.Height) / 2, 0, 0);
                ((RotateTransform)((TransformGroup)IRImage.RenderTransform).Children[2]).Angle = 0;
            }
            RefreshIRImage(irImage);
        }

        /// <summary>
        /// Replaces only the IR brush, leaving size, offset, opacity and rotation as they are.
        /// </summary>
        public void RefreshIRImage(ImageBrush irImage)
        {
            IRImage.Background = irImage;
        }

        /// <summary>
        /// Returns the IR bitmap only when the background is an ImageBrush whose source is a
        /// WriteableBitmap. It returns null after Reset or for any other kind of source.
        /// </summary>
        public WriteableBitmap GetIRImage()
        {
            if (IRImage.Background != null &&
                IRImage.Background is ImageBrush &&
                ((ImageBrush)IRImage.Background).ImageSource is WriteableBitmap)
            {
                return ((ImageBrush)IRImage.Background).ImageSource as WriteableBitmap;
            }
            return null;
        }
        /// <summary>
        /// Asks for a file name, then renders ImageContainer at its current size to a 96 dpi
        /// Pbgra32 bitmap and writes it in a format chosen by the file extension. Nothing happens
        /// if the dialog is cancelled.
        /// </summary>
        public void Save()
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            // The file-type filter text is read from the third merged resource dictionary, so that
            // dictionary must contain this key.
            sfd.Filter = Application.Current.Resources.MergedDictionaries[2]["MainWindow_ImageopenFile_Filter"].ToString();
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var drawingvisual = new DrawingVisual();
                using (var drawContext = drawingvisual.RenderOpen())
                {
                    // A VisualBrush with Stretch.None draws the container at its own scale into a
                    // rectangle of its actual size, so the output pixels match what is on screen.
                    var brush = new VisualBrush(ImageContainer);
                    brush.Stretch = Stretch.None;
                    drawContext.DrawRectangle(brush, null, new Rect(0, 0, ImageContainer.ActualWidth, ImageContainer.ActualHeight));
                    drawContext.Close();
                }

                var pngRtb = new RenderTargetBitmap((int)ImageContainer.ActualWidth, (int)ImageContainer.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                pngRtb.Render(drawingvisual);
                var ext = sfd.FileName.LastIndexOf(".");
                BitmapEncoder encoder = null;
                // Only "bmp" and "jpg" choose their own encoders. Any other extension, including
                // "jpeg", gets PNG. With no dot, LastIndexOf gives -1 and the whole name is
                // compared.
                switch (sfd.FileName.Substring(ext + 1).ToLower())
                {
                    case "bmp":
                        encoder = new BmpBitmapEncoder();
                        break;
                    case "jpg":
                        encoder = new JpegBitmapEncoder();
                        break;
                    case "png":
                    default:
                        encoder = new PngBitmapEncoder();
                        break;
                }
                encoder.Frames.Add(BitmapFrame.Create(pngRtb));

                // FileMode.Create replaces any existing file with the chosen name.
                using (var fs = new System.IO.FileStream(sfd.FileName, System.IO.FileMode.Create))
                {
                    encoder.Save(fs);
                }
            }
        }

        /// <summary>
        /// Clearing both brushes makes the next SetIRImage or SetVLImage call set size, offset,
        /// zoom and opacity again instead of keeping the old alignment.
        /// </summary>
        public void Reset()
        {
            IRImage.Background = null;
            VLImage.Background = null;
        }
    }
}
