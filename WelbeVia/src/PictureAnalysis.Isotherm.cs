/*
 * Handles the image-info edit panels and the isotherm overlay of the picture analysis view.
 * Confirming the emission or distance panel writes the new value into the shared
 * App._PictureAnalysis state, recalculates temperatures, and repaints the infrared bitmap, palette
 * bars, 3D view and fusion view. If the matching checkbox is set, it also pushes the value to
 * every analyser, setting _ParametersChanged bits 1 and 4. The isotherm panel takes a band type
 * from the Tag of the selected Border and two colours. refreshIsotherm turns the entered
 * temperatures into gray-level ranges through getMaxMinGray, feeds them to _isotherm, and rebuilds
 * the Indexed8 image with the resulting palette. Confirming stores the band with SetIsoData, and
 * Save3D writes a snapshot of the 3D view to disk.
 */
namespace WelbeVia
{
    using GMap.NET;
    using GMap.NET.WindowsPresentation;
    using PelmeVik;
    using PelmeVik.PicTransitionLib;
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.DataVisualization.Charting;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using Forms = System.Windows.Forms;
    public partial class PictureAnalysis : UserControl
    {
        /// <summary>
        /// Shared click handler for the Yes and No buttons of the emission/distance panel. Only a
        /// Border named MsgYes applies a change; any other sender falls through to the end, which
        /// closes the panel. Which value is applied depends on which edit panel is visible, so
        /// EmissTxt_MouseLeftButtonDown or DistanceTxt_MouseLeftButtonDown must have set the
        /// visibility before this runs.
        /// </summary>
        private void MsgNo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border b = sender as Border;
            if ((sender is Border) && (b.Name == "MsgYes"))
            {
                if (b.Name == "MsgYes")
                {
                    AnalyserStruct analyser;
                    AnalyserStruct distanceAnalyser;
                    if (this.ImageEmissEditPanel.Visibility == Visibility.Visible)
                    {
                        int emiss = 0;
                        int emissIndex = 0;
                        // A table material stores its table value times 100 and a 1-based index.
                        // For example, a table value of 0.95 at SelectedIndex 3 gives emiss 95 and
                        // emissIndex 4. A typed value keeps index 0, which is how
                        // EmissTxt_MouseLeftButtonDown later tells the two kinds apart through
                        // imageParam.emiss_index.
                        if (this.EmissType_Selection1.IsChecked.Value)
                        {
                            emiss = (int) Math.Round((double) (Emission.getStandradEmission(this.EmissValue.SelectedIndex) * 100f));
                            emissIndex = this.EmissValue.SelectedIndex + 1;
                        }
                        else
                        {
                            // The typed text is scaled the same way, so 0.87 becomes 87.
                            emiss = (int) Math.Round(double.Parse(this.EmissValue.Text) * 100.0);
                            emissIndex = 0;
                        }
                        // Nothing is recalculated unless the value or its index differs from the
                        // current image, so confirming an unchanged panel only closes it.
                        if ((this._CurrImageData.Emiss != emiss) || (emissIndex != App._PictureAnalysis.imageParam.emiss_index))
                        {
                            // The label shows the stored integer back as a two-decimal fraction,
                            // 87 becomes 0.87.
                            this.EmissTxt.Text = Math.Round((double) (((float) emiss) / 100f), 2).ToString();
                            App._PictureAnalysis.SetEmissAndIndex(emiss, emissIndex);
                            this._CurrImageData.Emiss = emiss;
                            // SetEmissAndIndex and ChangeTemperatureParams run before every step
                            // below that reads App._PictureAnalysis.Y8Data, TempData or
                            // imageParam, so the repaint uses the recalculated data.
                            App._PictureAnalysis.ChangeTemperatureParams();
                            this.ShowImageTemperature();
                            // Without isotherm bands, the existing WriteableBitmap behind irImage
                            // is overwritten in place with the new Y8Data at one byte per pixel
                            // (stride = PixelWidth). With bands, the image is rebuilt so the band
                            // gray ranges are recomputed from the new temperatures.
                            if (!this._isotherm.hasIsotherm())
                            {
                                WriteableBitmap source = this._CurrImageData.irImage.ImageSource as WriteableBitmap;
                                source.WritePixels(new Int32Rect(0, 0, source.PixelWidth, source.PixelHeight), App._PictureAnalysis.Y8Data, source.PixelWidth, 0);
                            }
                            else
                            {
                                this.refreshIsotherm();
                            }
                            this.horiPalette1.LoadData(App._PictureAnalysis.TempData);
                            this.horiPalette1.UpdateArrowPos(true, App._PictureAnalysis.imageParam.tmax_mapping, App._PictureAnalysis.imageParam.tmin_mapping);
                            this.verticalPalette1.SetTemperature(App._PictureAnalysis.imageParam.tmax_mapping, App._PictureAnalysis.imageParam.tmin_mapping);
                            App._PictureAnalysis.SetMappingData(false, App._PictureAnalysis.imageParam.tmax_mapping, App._PictureAnalysis.imageParam.tmin_mapping);
                            // The 3D view is refreshed here only while visible; Show3DOn_Completed
                            // refreshes it when the panel is shown.
                            if (this.Show3DPanel.Visibility == Visibility.Visible)
                            {
                                this.Refresh3DShow();
                            }
                            if (this.fusionPanel.Visibility == Visibility.Visible)
                            {
                                WriteableBitmap currFusionIR = this.GetCurrFusionIR();
                                this.fusionControl1.RefreshIRImage(new ImageBrush(currFusionIR));
                            }
                            // Image-wide changes set bit value 1 here, in the distance branch and
                            // in isothermConfirm_MouseLeftButtonDown; analyser changes set 4.
                            this._ParametersChanged |= 1;
                        }
                        // This runs even when the image value itself was unchanged, so the chosen
                        // emissivity can be pushed to analysers that differ from it.
                        if (this.ApplyEmissToAllAnalysers.IsChecked.Value)
                        {
                            bool analysersChanged = false;
                            // Index i addresses both analyserList and
                            // App._PictureAnalysis.Analysers, so the two lists are expected to
                            // hold the same analysers in the same order.
                            for (int i = 0; i < this.analyserList.Count; i++)
                            {
                                analyser = this.analyserList[i];
                                PictureAnalysisFactory.AnalyserStruct_External externalAnalyser;
                                // Only an emissivity change remeasures the analyser and moves its
                                // label. An index-only change, such as 0.95 picked from the table
                                // where 0.95 was typed, is just stored.
                                if (analyser.Emiss != emiss)
                                {
                                    analyser.Emiss = (ushort)emiss;
                                    // The external entry is copied out, changed and assigned back
                                    // at index i, so the stored element carries the new value.
                                    externalAnalyser = App._PictureAnalysis.Analysers[i];
                                    externalAnalyser.Emiss = (ushort)emiss;
                                    App._PictureAnalysis.Analysers[i] = externalAnalyser;
                                    analysersChanged = true;
                                    this.MeasureAnalyserT(i);
                                    this.SetStaticLabelTxt(i);
                                    this.remarkControl1.SetStaticLabelPos(i, this.measureControl1.GetAnalyserVertex(i));
                                }
                                if (analyser.Emiss_Index != emissIndex)
                                {
                                    analyser.Emiss_Index = (ushort)emissIndex;
                                    externalAnalyser = App._PictureAnalysis.Analysers[i];
                                    externalAnalyser.Emiss_Index = (ushort)emissIndex;
                                    App._PictureAnalysis.Analysers[i] = externalAnalyser;
                                    analysersChanged = true;
                                }
                            }
                            if (analysersChanged)
                            {
                                this._ParametersChanged |= 4;
                            }
                        }
                    }
                    else
                    {
                        float distanceWithUnit = 0f;
                        // The distance is typed in the current display unit. Unparsable text turns
                        // the box red and returns before the end of the method, so the panel stays
                        // open for correction.
                        if (float.TryParse(this.DistanceValue.Text, out distanceWithUnit))
                        {
                            int i;
                            int distanceTenths;
                            PictureAnalysisFactory.AnalyserStruct_External externalAnalyser;
                            // Applying to all analysers sets each one's displayed
                            // DistanceWithUnit. The compared and stored Distance is kept in tenths
                            // of the base unit.
                            if (this.ApplyDistanceToAllAnalysers.IsChecked.Value)
                            {
                                for (i = 0; i < this.analyserList.Count; i++)
                                {
                                    analyser = this.analyserList[i];
                                    analyser.DistanceWithUnit = distanceWithUnit;
                                }
                                // DistanceReverseTransferF converts from _currDistanceUnit back to
                                // the base unit, and the result is kept in tenths: 2.5 in the base
                                // unit becomes 25.
                                distanceTenths = (int) Math.Round(UnitTransfer.DistanceReverseTransferF(distanceWithUnit, this._currDistanceUnit) * 10.0);
                                bool analysersChanged = false;
                                for (i = 0; i < this.analyserList.Count; i++)
                                {
                                    distanceAnalyser = this.analyserList[i];
                                    // Analysers already at that tenths value are left untouched,
                                    // so only changed ones are remeasured and relabelled.
                                    if (distanceAnalyser.Distance != distanceTenths)
                                    {
                                        distanceAnalyser.Distance = (ushort)distanceTenths;
                                        externalAnalyser = App._PictureAnalysis.Analysers[i];
                                        externalAnalyser.Distance = (ushort)distanceTenths;
                                        App._PictureAnalysis.Analysers[i] = externalAnalyser;
                                        analysersChanged = true;
                                        this.MeasureAnalyserT(i);
                                        this.SetStaticLabelTxt(i);
                                        this.remarkControl1.SetStaticLabelPos(i, this.measureControl1.GetAnalyserVertex(i));
                                    }
                                }
                                if (analysersChanged)
                                {
                                    this._ParametersChanged |= 4;
                                }
                            }
                            // A valid entry clears any red marking left by an earlier failed
                            // parse.
                            this.DistanceValue.Foreground = new SolidColorBrush(Colors.Black);
                            // The typed value is compared first, then the tenths. If 2.50 is
                            // replaced by 2.54, the label changes, but both round to 25 tenths, so
                            // no recalculation runs.
                            if (distanceWithUnit != this._CurrImageData.DistanceWithUnit)
                            {
                                this._CurrImageData.DistanceWithUnit = distanceWithUnit;
                                this.DistanceTxt.Text = distanceWithUnit.ToString("F1") + UnitTransfer.GetDistanceUnit(this._currDistanceUnit);
                                distanceTenths = (int) Math.Round(UnitTransfer.DistanceReverseTransferF(distanceWithUnit, this._currDistanceUnit) * 10.0);
                                if (this._CurrImageData.Distance != distanceTenths)
                                {
                                    // Same recalculation and repaint sequence as the emissivity
                                    // branch, driven by the new distance.
                                    App._PictureAnalysis.SetDistance(distanceTenths);
                                    this._CurrImageData.Distance = distanceTenths;
                                    App._PictureAnalysis.ChangeTemperatureParams();
                                    this.ShowImageTemperature();
                                    if (!this._isotherm.hasIsotherm())
                                    {
                                        WriteableBitmap source = this._CurrImageData.irImage.ImageSource as WriteableBitmap;
                                        source.WritePixels(new Int32Rect(0, 0, source.PixelWidth, source.PixelHeight), App._PictureAnalysis.Y8Data, source.PixelWidth, 0);
                                    }
                                    else
                                    {
                                        this.refreshIsotherm();
                                    }
                                    this.horiPalette1.LoadData(App._PictureAnalysis.TempData);
                                    this.horiPalette1.UpdateArrowPos(true, App._PictureAnalysis.imageParam.tmax_mapping, App._PictureAnalysis.imageParam.tmin_mapping);
                                    this.verticalPalette1.SetTemperature(App._PictureAnalysis.imageParam.tmax_mapping, App._PictureAnalysis.imageParam.tmin_mapping);
                                    App._PictureAnalysis.SetMappingData(false, App._PictureAnalysis.imageParam.tmax_mapping, App._PictureAnalysis.imageParam.tmin_mapping);
                                    if (this.Show3DPanel.Visibility == Visibility.Visible)
                                    {
                                        this.Refresh3DShow();
                                    }
                                    if (this.fusionPanel.Visibility == Visibility.Visible)
                                    {
                                        WriteableBitmap image = this.GetCurrFusionIR();
                                        this.fusionControl1.RefreshIRImage(new ImageBrush(image));
                                    }
                                    this._ParametersChanged |= 1;
                                }
                            }
                        }
                        else
                        {
                            this.DistanceValue.Foreground = new SolidColorBrush(Colors.Red);
                            return;
                        }
                    }
                }
            }
            // Reached for No and for a successful Yes. Clearing mImageInfoEditOn lets either label
            // reopen its panel, since each opener ignores clicks only while its own panel is
            // marked open.
            this.mImageInfoEditOn = 0;
            ((Storyboard) this.Resources["EmissPanelOn"]).Stop();
        }
        /// <summary>
        /// Opens the emission panel preloaded with the image's current setting, and requires a
        /// loaded file. mImageInfoEditOn 1 marks it open and blocks reopening. A positive
        /// emiss_index means a table material: if that option is already checked, the list is
        /// loaded and entry emiss_index - 1 selected; otherwise the option is only checked. Index 0
        /// is handled alike with the second option and imageParam.emiss as SelectedIndex.
        /// </summary>
        private void EmissTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.FileLoaded && (this.mImageInfoEditOn != 1))
            {
                if (App._PictureAnalysis.imageParam.emiss_index > 0)
                {
                    if (this.EmissType_Selection1.IsChecked.Value)
                    {
                        this.LoadEmissionsText(1, true);
                        this.EmissValue.SelectedIndex = App._PictureAnalysis.imageParam.emiss_index - 1;
                    }
                    else
                    {
                        this.EmissType_Selection1.IsChecked = true;
                    }
                }
                else if (this.EmissType_Selection2.IsChecked.Value)
                {
                    this.LoadEmissionsText(0, true);
                    this.EmissValue.SelectedIndex = App._PictureAnalysis.imageParam.emiss;
                }
                else
                {
                    this.EmissType_Selection2.IsChecked = true;
                }
                // Other panels are closed and the distance panel hidden because both edit panels
                // share the EmissPanelOn storyboard and MsgNo_MouseLeftButtonDown, which decides
                // by visibility which value to apply.
                this.CloseAllPanels();
                this.ImageEmissEditPanel.Visibility = Visibility.Visible;
                this.ImageDistanceEditPanel.Visibility = Visibility.Collapsed;
                ((Storyboard) this.Resources["EmissPanelOn"]).Begin();
                this.mImageInfoEditOn = 1;
            }
        }
        /// <summary>
        /// Opens the distance panel in state 2. The box is filled with the stored display-unit
        /// distance at one decimal, the same format the label shows after a confirm.
        /// </summary>
        private void DistanceTxt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.FileLoaded && (this.mImageInfoEditOn != 2))
            {
                this.DistanceValue.Text = this._CurrImageData.DistanceWithUnit.ToString("F1");
                this.CloseAllPanels();
                this.ImageEmissEditPanel.Visibility = Visibility.Collapsed;
                this.ImageDistanceEditPanel.Visibility = Visibility.Visible;
                ((Storyboard) this.Resources["EmissPanelOn"]).Begin();
                this.mImageInfoEditOn = 2;
            }
        }
        /// <summary>
        /// Closes the isotherm panel without applying anything.
        /// </summary>
        private void isothermExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((Storyboard) this.Resources["IsothermPanelOff"]).Begin();
        }
        /// <summary>
        /// Converts a temperature band into a gray-level range by scanning TempData and Y8Data as
        /// parallel per-pixel arrays. Type 1 returns the range from the highest gray among pixels
        /// at or below maxT up to 255. Type 2 returns 0 up to the lowest gray among pixels at or
        /// above minT. Type 3 returns the lowest to highest gray of pixels inside [minT, maxT]. The
        /// result tells whether any pixel qualified; any other type returns false and leaves both
        /// refs untouched.
        /// </summary>
        private bool getMaxMinGray(float maxT, float minT, int type, ref byte maxGray, ref byte minGray)
        {
            byte highestGray = 0;
            byte lowestGray = 0xff;
            if (type == 1)
            {
                bool found = false;
                for (int i = 0; i < App._PictureAnalysis.TempData.Length; i++)
                {
                    float temperature = App._PictureAnalysis.TempData[i];
                    // Since the search starts from 0, the >= test accepts the first qualifying
                    // pixel, so found becomes true whenever one exists. For example, if pixels at
                    // or below 30 reach gray 180 at most, the band is 180..255.
                    if ((temperature <= maxT) && (App._PictureAnalysis.Y8Data[i] >= highestGray))
                    {
                        highestGray = App._PictureAnalysis.Y8Data[i];
                        found = true;
                    }
                }
                // When no pixel qualified, highestGray is still 0, so the range returned with
                // false is 0..255.
                maxGray = 0xff;
                minGray = highestGray;
                return found;
            }
            if (type == 2)
            {
                bool found = false;
                for (int i = 0; i < App._PictureAnalysis.TempData.Length; i++)
                {
                    float temperature = App._PictureAnalysis.TempData[i];
                    // Mirror of type 1: if pixels at or above 20 have a lowest gray of 60, the
                    // band is 0..60.
                    if ((temperature >= minT) && (App._PictureAnalysis.Y8Data[i] <= lowestGray))
                    {
                        lowestGray = App._PictureAnalysis.Y8Data[i];
                        found = true;
                    }
                }
                // With no qualifying pixel, lowestGray stays 255 and the range is 0..255.
                maxGray = lowestGray;
                minGray = 0;
                return found;
            }
            if (type == 3)
            {
                bool foundMax = false;
                bool foundMin = false;
                for (int i = 0; i < App._PictureAnalysis.TempData.Length; i++)
                {
                    float temperature = App._PictureAnalysis.TempData[i];
                    // Both bounds are inclusive. Any byte is >= 0 and <= 255, so the first pixel
                    // in range sets foundMax and foundMin together, and the two flags are always
                    // equal here.
                    if ((temperature <= maxT) && (temperature >= minT))
                    {
                        if (App._PictureAnalysis.Y8Data[i] >= highestGray)
                        {
                            highestGray = App._PictureAnalysis.Y8Data[i];
                            foundMax = true;
                        }
                        if (App._PictureAnalysis.Y8Data[i] <= lowestGray)
                        {
                            lowestGray = App._PictureAnalysis.Y8Data[i];
                            foundMin = true;
                        }
                    }
                }
                // For example, pixels between 20 and 30 with grays 90 to 140 give minGray 90 and
                // maxGray 140. No such pixel gives 0..255 and false.
                if (foundMax)
                {
                    maxGray = highestGray;
                }
                else
                {
                    maxGray = 0xff;
                }
                if (foundMin)
                {
                    minGray = lowestGray;
                }
                else
                {
                    minGray = 0;
                }
                if (foundMax || foundMin)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Public entry for restoring a saved isotherm. Type n selects isothermType.Children[n +
        /// 1], the same layout isothermReset relies on when it picks Children[1] for type 0. The
        /// click handler is reused with null event args, which it does not read, and it does
        /// nothing if that type is already selected. Colours are set before refreshIsotherm because
        /// it reads them from the two Background brushes.
        /// </summary>
        public void setIsotherm(int type, Color color, Color otherColor)
        {
            this.isothermType_MouseLeftButtonDown(this.isothermType.Children[type + 1], null);
            this.isothermColor.Background = new SolidColorBrush(color);
            this.isothermOtherColor.Background = new SolidColorBrush(otherColor);
            this.refreshIsotherm();
        }
        /// <summary>
        /// Rebuilds the infrared image from the current type, temperature boxes and colours.
        /// _isotherm is cleared on every call and refilled with zero, one or two bands, each a gray
        /// range with a colour. The return value reports only whether the needed boxes parsed: a
        /// parse failure turns that box red and returns false without rebuilding the image. Bands
        /// that match no pixel still return true.
        /// </summary>
        private bool refreshIsotherm()
        {
            float maxT = -1f;
            float minT = -1f;
            byte maxGray = 0;
            byte minGray = 0;
            bool bandsFound = true;
            // Tag 0 means no isotherm: no band is added and the base palette is used unchanged.
            if (this._isothermType.Tag.ToString() == "0")
            {
                this._isotherm.reset();
                bandsFound = false;
            }
            else
            {
                this._isotherm.reset();
                if (this._isothermType.Tag.ToString() == "1")
                {
                    try
                    {
                        maxT = float.Parse(this.isothermMaxT_Tb.Text);
                        this.isothermMaxT_Tb.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    catch
                    {
                        this.isothermMaxT_Tb.Foreground = new SolidColorBrush(Colors.Red);
                        return false;
                    }
                    // Typed temperatures are in the display unit and are converted with
                    // TempTransferToC before comparison with TempData.
                    maxT = UnitTransfer.TempTransferToC(maxT, this._currTempUnit);
                    // For tags 1 to 3 the Tag value itself is passed as the getMaxMinGray type, so
                    // they map directly onto its three modes.
                    if (!this.getMaxMinGray(maxT, minT, int.Parse(this._isothermType.Tag.ToString()), ref maxGray, ref minGray))
                    {
                        bandsFound = false;
                    }
                    else
                    {
                        this._isotherm.addIsotherm(minGray, maxGray, ((SolidColorBrush) this.isothermColor.Background).Color);
                    }
                }
                else if (this._isothermType.Tag.ToString() == "2")
                {
                    try
                    {
                        minT = float.Parse(this.isothermMinT_Tb.Text);
                        this.isothermMinT_Tb.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    catch
                    {
                        this.isothermMinT_Tb.Foreground = new SolidColorBrush(Colors.Red);
                        return false;
                    }
                    minT = UnitTransfer.TempTransferToC(minT, this._currTempUnit);
                    if (!this.getMaxMinGray(maxT, minT, int.Parse(this._isothermType.Tag.ToString()), ref maxGray, ref minGray))
                    {
                        bandsFound = false;
                    }
                    else
                    {
                        this._isotherm.addIsotherm(minGray, maxGray, ((SolidColorBrush) this.isothermColor.Background).Color);
                    }
                }
                else if (this._isothermType.Tag.ToString() == "3")
                {
                    try
                    {
                        // Both boxes must parse; a bad maximum returns before the minimum box is
                        // checked.
                        maxT = float.Parse(this.isothermMaxT_Tb.Text);
                        this.isothermMaxT_Tb.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    catch
                    {
                        this.isothermMaxT_Tb.Foreground = new SolidColorBrush(Colors.Red);
                        return false;
                    }
                    try
                    {
                        minT = float.Parse(this.isothermMinT_Tb.Text);
                        this.isothermMinT_Tb.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    catch
                    {
                        this.isothermMinT_Tb.Foreground = new SolidColorBrush(Colors.Red);
                        return false;
                    }
                    maxT = UnitTransfer.TempTransferToC(maxT, this._currTempUnit);
                    minT = UnitTransfer.TempTransferToC(minT, this._currTempUnit);
                    if (!this.getMaxMinGray(maxT, minT, int.Parse(this._isothermType.Tag.ToString()), ref maxGray, ref minGray))
                    {
                        bandsFound = false;
                    }
                    else
                    {
                        this._isotherm.addIsotherm(minGray, maxGray, ((SolidColorBrush) this.isothermColor.Background).Color);
                    }
                }
                else if (this._isothermType.Tag.ToString() == "4")
                {
                    // Tag 4 combines two bands: getMaxMinGray type 1 above maxT in isothermColor,
                    // and type 2 below minT in isothermOtherColor. The first band is added before
                    // the minimum box is read.
                    try
                    {
                        maxT = float.Parse(this.isothermMaxT_Tb.Text);
                        this.isothermMaxT_Tb.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    catch
                    {
                        this.isothermMaxT_Tb.Foreground = new SolidColorBrush(Colors.Red);
                        return false;
                    }
                    maxT = UnitTransfer.TempTransferToC(maxT, this._currTempUnit);
                    if (!this.getMaxMinGray(maxT, minT, 1, ref maxGray, ref minGray))
                    {
                        bandsFound = false;
                    }
                    else
                    {
                        this._isotherm.addIsotherm(minGray, maxGray, ((SolidColorBrush) this.isothermColor.Background).Color);
                    }
                    try
                    {
                        minT = float.Parse(this.isothermMinT_Tb.Text);
                        this.isothermMinT_Tb.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    catch
                    {
                        this.isothermMinT_Tb.Foreground = new SolidColorBrush(Colors.Red);
                        return false;
                    }
                    minT = UnitTransfer.TempTransferToC(minT, this._currTempUnit);
                    // A missing first band clears bandsFound, but the second band is still tried
                    // and added if found. So bandsFound stays true only when every requested band
                    // exists.
                    if (!this.getMaxMinGray(maxT, minT, 2, ref maxGray, ref minGray))
                    {
                        bandsFound = false;
                    }
                    else
                    {
                        this._isotherm.addIsotherm(minGray, maxGray, ((SolidColorBrush) this.isothermOtherColor.Background).Color);
                    }
                }
            }
            // While bands are drawn, the palette bar and automatic mapping are disabled. With no
            // bands, or with type 0, they are re-enabled.
            if (bandsFound)
            {
                this.horiPalette1.IsEnabled = false;
                this.AutoMapping.IsEnabled = false;
            }
            else
            {
                this.horiPalette1.IsEnabled = true;
                this.AutoMapping.IsEnabled = true;
            }
            // The base palette comes from paletteIndex and a palette type cast from OpenPicOK, and
            // generatePalette's result becomes the colour table of the Indexed8 image. The pixels
            // are the unchanged Y8Data at one byte per pixel, stride imageWidth. Wrapping it in a
            // WriteableBitmap lets MsgNo_MouseLeftButtonDown write new Y8Data into it later
            // without a rebuild.
            WriteableBitmap image = new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth, App._PictureAnalysis.imageParam.imageHeight, 96.0, 96.0, PixelFormats.Indexed8, this._isotherm.generatePalette(PaletteManager.GetPalette(this._CurrImageData.paletteIndex, (PaletteManager.PaletteType) App._PictureAnalysis.OpenPicOK)), App._PictureAnalysis.Y8Data, App._PictureAnalysis.imageParam.imageWidth));
            this._CurrImageData.irImage = new ImageBrush(image);
            this._CurrImageData.irImage.Stretch = Stretch.Fill;
            // Fade is the transition in place when PicTransition runs below. Afterwards the main
            // control's transition is set to WindowBlinds or Center for the next picture.
            this.MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.Fade;

            // _MainIRShow decides whether the infrared picture goes to the main or the sub
            // transition control.
            if (this._MainIRShow)
            {
                this.MainTransitionShow.PicTransition(new StreamPicture(this._CurrImageData.irImage));
                this.MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.WindowBlinds;
            }
            else
            {
                this.SubTransitionShow.PicTransition(new StreamPicture(this._CurrImageData.irImage));
                this.MainTransitionShow.Transition = PicTransitionControl.TransitionTpye.Center;
            }
            return true;
        }
        /// <summary>
        /// Yes applies the isotherm only if refreshIsotherm parsed its inputs; otherwise the panel
        /// stays open with the failing box red. The boxes are parsed again with TryParse, so an
        /// empty box contributes 0 before unit conversion. SetIsoData then receives the type, both
        /// temperatures and the RGB of both colours. No closes the panel without storing anything.
        /// </summary>
        private void isothermConfirm_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border.Name == "isothermYes")
            {
                if (this.refreshIsotherm())
                {
                    float maxT = 0f;
                    float.TryParse(this.isothermMaxT_Tb.Text, out maxT);
                    float minT = 0f;
                    float.TryParse(this.isothermMinT_Tb.Text, out minT);
                    Color color = ((SolidColorBrush) this.isothermColor.Background).Color;
                    Color otherColor = ((SolidColorBrush) this.isothermOtherColor.Background).Color;
                    App._PictureAnalysis.SetIsoData(int.Parse(this._isothermType.Tag.ToString()), UnitTransfer.TempTransferToC(maxT, this._currTempUnit), UnitTransfer.TempTransferToC(minT, this._currTempUnit), color.R, color.G, color.B, otherColor.R, otherColor.G, otherColor.B);
                    this._ParametersChanged |= 1;
                    ((Storyboard) this.Resources["IsothermPanelOff"]).Begin();
                }
            }
            else if (border.Name == "isothermNo")
            {
                ((Storyboard) this.Resources["IsothermPanelOff"]).Begin();
            }
        }
        /// <summary>
        /// A left click on a palette swatch animates isothermColor toward that swatch's colour by
        /// rewriting the first key frame of isothermColorChange. Clicking the swatch already
        /// recorded in _selectColor does nothing.
        /// </summary>
        private void isothermColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border != this._selectColor)
            {
                ((EasingColorKeyFrame)((ColorAnimationUsingKeyFrames) ((Storyboard) this.Resources["isothermColorChange"]).Children[0]).KeyFrames[0]).Value = ((SolidColorBrush) border.Background).Color;
                ((Storyboard) this.Resources["isothermColorChange"]).Begin();
                this._selectColor = border;
                this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Right-button counterpart for isothermOtherColor, the colour tag 4 uses for its lower
        /// band.
        /// </summary>
        private void isothermColor_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border != this._selectOtherColor)
            {
                ((EasingColorKeyFrame)((ColorAnimationUsingKeyFrames) ((Storyboard) this.Resources["isothermOtherColorChange"]).Children[0]).KeyFrames[0]).Value = ((SolidColorBrush) border.Background).Color;
                ((Storyboard) this.Resources["isothermOtherColorChange"]).Begin();
                this._selectOtherColor = border;
                this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Stop removes the animated value, so the key-frame colour is assigned as a fresh
        /// SolidColorBrush. refreshIsotherm and isothermConfirm_MouseLeftButtonDown cast Background
        /// to SolidColorBrush and read this colour.
        /// </summary>
        private void isothermColorChange_Completed(object sender, EventArgs e)
        {
            ((Storyboard) this.Resources["isothermColorChange"]).Stop();
            this.isothermColor.Background = new SolidColorBrush(((EasingColorKeyFrame)((ColorAnimationUsingKeyFrames) ((Storyboard) this.Resources["isothermColorChange"]).Children[0]).KeyFrames[0]).Value);
        }
        /// <summary>
        /// Same completion step for the second colour, so isothermOtherColor keeps the animated
        /// target after the storyboard stops.
        /// </summary>
        private void isothermOtherColorChange_Completed(object sender, EventArgs e)
        {
            ((Storyboard) this.Resources["isothermOtherColorChange"]).Stop();
            this.isothermOtherColor.Background = new SolidColorBrush(((EasingColorKeyFrame)((ColorAnimationUsingKeyFrames) ((Storyboard) this.Resources["isothermOtherColorChange"]).Children[0]).KeyFrames[0]).Value);
        }
        private void isothermColor_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void isothermColor_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Hover feedback for unselected type buttons: half-opaque border on enter, transparent on
        /// leave. The selected button keeps its fully opaque border because both handlers skip it.
        /// </summary>
        private void isothermType_MouseEnter(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border != this._isothermType)
            {
                Color color = ((SolidColorBrush) border.BorderBrush).Color;
                color.A = 0x80;
                border.BorderBrush = new SolidColorBrush(color);
                this.Cursor = Cursors.Hand;
            }
        }
        private void isothermType_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border != this._isothermType)
            {
                Color color = ((SolidColorBrush) border.BorderBrush).Color;
                color.A = 0;
                border.BorderBrush = new SolidColorBrush(color);
                this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Selecting a type moves the opaque border from the old button to the new one and stores
        /// it in _isothermType, whose Tag drives refreshIsotherm. Only the boxes that type uses are
        /// enabled.
        /// </summary>
        private void isothermType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border != this._isothermType)
            {
                Color color = ((SolidColorBrush) border.BorderBrush).Color;
                color.A = 0xff;
                border.BorderBrush = new SolidColorBrush(color);
                color = ((SolidColorBrush) this._isothermType.BorderBrush).Color;
                color.A = 0;
                this._isothermType.BorderBrush = new SolidColorBrush(color);
                this._isothermType = border;
                this.Cursor = Cursors.Arrow;
                if (this._isothermType.Tag.ToString() == "0")
                {
                    this.isothermMaxT_Tb.IsEnabled = false;
                    this.isothermMinT_Tb.IsEnabled = false;
                }
                else if (this._isothermType.Tag.ToString() == "1")
                {
                    this.isothermMaxT_Tb.IsEnabled = true;
                    // Empty boxes get a default inside the current mapping range. The upper
                    // default is (2·tmax + tmin)/3 and the lower one is (tmax + 2·tmin)/3. With
                    // tmax 40 and tmin 10 they are 30 and 20, converted to the display unit and
                    // shown with two decimals. Boxes that already hold text keep it.
                    if (string.IsNullOrEmpty(this.isothermMaxT_Tb.Text))
                    {
                        this.isothermMaxT_Tb.Text = (UnitTransfer.TempTransferF(((App._PictureAnalysis.imageParam.tmax_mapping / 3f) * 2f) + (App._PictureAnalysis.imageParam.tmin_mapping / 3f), this._currTempUnit)).ToString("F2");
                    }
                    this.isothermMinT_Tb.IsEnabled = false;
                }
                else if (this._isothermType.Tag.ToString() == "2")
                {
                    this.isothermMaxT_Tb.IsEnabled = false;
                    this.isothermMinT_Tb.IsEnabled = true;
                    if (string.IsNullOrEmpty(this.isothermMinT_Tb.Text))
                    {
                        this.isothermMinT_Tb.Text = (UnitTransfer.TempTransferF((App._PictureAnalysis.imageParam.tmax_mapping / 3f) + ((App._PictureAnalysis.imageParam.tmin_mapping / 3f) * 2f), this._currTempUnit)).ToString("F2");
                    }
                }
                else if ((this._isothermType.Tag.ToString() == "3") || (this._isothermType.Tag.ToString() == "4"))
                {
                    this.isothermMaxT_Tb.IsEnabled = true;
                    if (string.IsNullOrEmpty(this.isothermMaxT_Tb.Text))
                    {
                        this.isothermMaxT_Tb.Text = (UnitTransfer.TempTransferF(((App._PictureAnalysis.imageParam.tmax_mapping / 3f) * 2f) + (App._PictureAnalysis.imageParam.tmin_mapping / 3f), this._currTempUnit)).ToString("F2");
                    }
                    this.isothermMinT_Tb.IsEnabled = true;
                    if (string.IsNullOrEmpty(this.isothermMinT_Tb.Text))
                    {
                        this.isothermMinT_Tb.Text = (UnitTransfer.TempTransferF((App._PictureAnalysis.imageParam.tmax_mapping / 3f) + ((App._PictureAnalysis.imageParam.tmin_mapping / 3f) * 2f), this._currTempUnit)).ToString("F2");
                    }
                }
            }
        }
        /// <summary>
        /// Returns the isotherm panel to its defaults: palette swatches 0 and 1 as the two colours,
        /// Children[1] as the selected type with both boxes disabled, and no bands in _isotherm.
        /// Each part changes only when it differs from the default. The boxes' text and the
        /// displayed image are left as they are.
        /// </summary>
        private void isothermReset()
        {
            if (this._selectColor != ((Border)this.Palette.Children[0]))
            {
                this._selectColor = (Border) this.Palette.Children[0];
                Color color = ((SolidColorBrush) ((Border) this.Palette.Children[0]).Background).Color;
                this.isothermColor.Background = new SolidColorBrush(color);
            }
            if (this._selectOtherColor != ((Border)this.Palette.Children[1]))
            {
                this._selectOtherColor = (Border) this.Palette.Children[1];
                Color otherColor = ((SolidColorBrush) ((Border) this.Palette.Children[1]).Background).Color;
                this.isothermOtherColor.Background = new SolidColorBrush(otherColor);
            }
            if ((this._isothermType != ((Border)this.isothermType.Children[1])))
            {
                Color color = ((SolidColorBrush)this._isothermType.BorderBrush).Color;
                color.A = 0;
                this._isothermType.BorderBrush = new SolidColorBrush(color);
                this._isothermType = (Border)this.isothermType.Children[1];
                color = ((SolidColorBrush)this._isothermType.BorderBrush).Color;
                color.A = 0xff;
                this._isothermType.BorderBrush = new SolidColorBrush(color);
                this.isothermMaxT_Tb.IsEnabled = false;
                this.isothermMinT_Tb.IsEnabled = false;
            }            
            this._isotherm.reset();
        }
        /// <summary>
        /// Saves a snapshot of the 3D view to a file chosen in a dialog. The filter string comes
        /// from the third merged resource dictionary.
        /// </summary>
        public void Save3D()
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = Application.Current.Resources.MergedDictionaries[2]["MainWindow_ImageopenFile_Filter"].ToString();
            if (dlg.ShowDialog() == Forms.DialogResult.OK)
            {
                // A name without a dot gives index -1, so Substring(0) takes the whole name and
                // the file is written as PNG.
                int index = dlg.FileName.LastIndexOf('.');
                BitmapEncoder encoder = null;
                // The extension is taken after the last dot and lower-cased. bmp and jpg get their
                // own encoders; any other extension is saved as PNG.
                string ext = dlg.FileName.Substring(index + 1).ToLower();
                if (ext == "bmp")
                {
                    encoder = new BmpBitmapEncoder();
                }
                else if (ext == "jpg")
                {
                    encoder = new JpegBitmapEncoder();
                }
                else
                {
                    encoder = new PngBitmapEncoder();
                }
                encoder.Frames.Add(BitmapFrame.Create(this.pic3DShowControl1.GetControlImage()));
                // FileMode.Create replaces an existing file of that name.
                using (FileStream stream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    encoder.Save(stream);
                }
            }
        }

        /// <summary>
        /// Completion handler that refreshes the 3D view only if a file is loaded and the panel is
        /// still visible, then gives the panel keyboard focus.
        /// </summary>
        private void Show3DOn_Completed(object sender, EventArgs e)
        {
            if (this.FileLoaded && (this.Show3DPanel.Visibility == Visibility.Visible))
            {
                this.Refresh3DShow();
                this.Show3DPanel.Focus();
            }
        }
    }
}
