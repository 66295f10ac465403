/*
 * Feeds the 3D view and the fusion view from the shared picture in App._PictureAnalysis, using its
 * Y8 bytes, temperature array and palette settings. It switches temperature and distance units on
 * the labels and the analysers, and keeps the histogram window in step with the
 * _analysersHistogram list. That list and analysersHistogramWindow are shared state, and both are
 * cleared together whenever the window goes away. MeasureLineTempSeries writes the series text
 * file under the base directory. SaveTempSeriesData copies that file, and it is deleted again when
 * tempSeriesPanel stops being visible, so a text save works only while the panel is showing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using System.Text;
using System.Windows.Documents;


namespace WelbeVia
{
    /// <summary>
    /// PictureAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class PictureAnalysis : UserControl
    {
		/// <summary>
        /// 刷新3D显示界面
        /// </summary>
        private void Refresh3DShow()
        {
            // ratio is the ceiling of width / 200, passed as both step values. For example, width
            // 640 gives 640 % 200 = 40, so the ratio is 3 + 1 = 4, while width 400 gives exactly
            // 2.
            int ratio = 1;
			if (App._PictureAnalysis.imageParam.imageWidth % 200 == 0)
			{
				ratio = App._PictureAnalysis.imageParam.imageWidth / 200;
			}
			else
			{
				ratio = App._PictureAnalysis.imageParam.imageWidth / 200 + 1;
			}
            // The base palette is chosen by palette_idx and by OpenPicOK cast to a PaletteType,
            // then passed through _isotherm.getPaletteData before the 3D control gets it.
            this.pic3DShowControl1.SetParam(App._PictureAnalysis.imageParam.imageWidth, App._PictureAnalysis.imageParam.imageHeight, 
                App._PictureAnalysis.Y8Data, 
                _isotherm.getPaletteData(PaletteManager.GetPaletteData(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK)),
                ratio, ratio);
        }

        private void pic3DShowControl1_CurrPosChanged(object sender, EventArgs e)
        {
            // A current point of (-1, -1, -1) means no point, so the three read-outs are blanked.
            if (pic3DShowControl1.CurrPoint.X == -1 && pic3DShowControl1.CurrPoint.Y == -1 && pic3DShowControl1.CurrPoint.Z == -1)
            {
                pic3DShow_x.Text = "";
                pic3DShow_y.Text = "";
                pic3DShow_temp.Text = "";
            }
            else
            {
                int x, y;
				float temp;
                x = (int)pic3DShowControl1.CurrPoint.X;
                y = (int)pic3DShowControl1.CurrPoint.Y;
                pic3DShow_x.Text = x.ToString();
                pic3DShow_y.Text = y.ToString();

				// TempData is indexed row-major as y * width + x. For width 640, the point x=10,
				// y=2 reads element 1290, shown with one decimal.
				temp = App._PictureAnalysis.TempData[y * App._PictureAnalysis.imageParam.imageWidth + x];
				pic3DShow_temp.Text = temp.ToString("F1");
            }
        }
        #region 融合处理
		private void FusionOn_Completed(object sender, EventArgs e)
        {
			// The IR bitmap is refreshed from Y8Data before either branch, so both branches show
			// the current image.
			WriteableBitmap _irimg = GetCurrFusionIR();

			// A positive FusionType applies the stored offsets, zooms and opacities to both
			// layers; otherwise the control's defaults are used.
			if (_CurrImageData.FusionType > 0)
			{
				fusionControl1.SetIRImage(new ImageBrush(_irimg), 
				    _CurrImageData.FusionIROffsetX, _CurrImageData.FusionIROffsetY, 
                    (double)_CurrImageData.FusionIRZoomX, (double)_CurrImageData.FusionIRZoomY, 
				    (double)_CurrImageData.FusionIROpacity);
                fusionControl1.SetVLImage(_CurrImageData.vlImage, 
                    _CurrImageData.FusionVLOffsetX, _CurrImageData.FusionVLOffsetY, 
                    (double)_CurrImageData.FusionVLZoomX, (double)_CurrImageData.FusionVLZoomY, 
                    (double)_CurrImageData.FusionVLOpacity);
            }
            else
            {
				fusionControl1.SetIRImage(new ImageBrush(_irimg));
				fusionControl1.SetVLImage(_CurrImageData.vlImage);
            }

            // Mode 0 is selected before Focus, so key input then goes to the fusion control.
            fusionControl1.SwitchFusionData(0);
			fusionControl1.Focus();
        }

		/// <summary>
		/// 获取当前红外图像数据
		/// </summary>
		/// <returns></returns>
		private WriteableBitmap GetCurrFusionIR()
		{
			WriteableBitmap irimg;
			// The bitmap already held by the fusion control is reused when it exists, instead of
			// creating a new one on every call.
			irimg = fusionControl1.GetIRImage();
			if (irimg == null)
			{
				// A new Indexed8 bitmap at 96 dpi uses the fusion palette. The stride equals the
				// image width because each pixel is one byte.
				irimg = new WriteableBitmap(BitmapSource.Create(App._PictureAnalysis.imageParam.imageWidth, App._PictureAnalysis.imageParam.imageHeight, 96, 96,
			                                                    PixelFormats.Indexed8,
			                                                    _isotherm.generatePalette(PaletteManager.GetFusionPalette(App._PictureAnalysis.imageParam.palette_idx, (PaletteManager.PaletteType)App._PictureAnalysis.OpenPicOK)),
			                                                    App._PictureAnalysis.Y8Data, App._PictureAnalysis.imageParam.imageWidth));
			}
			else
			{
				// This path overwrites the existing bitmap in place. Y8Data must hold at least
				// PixelWidth * PixelHeight bytes for the image's current size.
				irimg.WritePixels(new Int32Rect(0, 0, irimg.PixelWidth, irimg.PixelHeight), App._PictureAnalysis.Y8Data, irimg.PixelWidth, 0);
			}
			return irimg;
		}
        #endregion

		#region 修改分析器参数
		/// <summary>
		/// 切换图片温度单位
		/// </summary>
		/// <param name="type"></param>
		public void ChangeTempUnit(int type)
		{
			// 0 is °C, 1 is °F and 2 is K. Any other value is still stored and passed on, but the
			// unit labels keep their old text.
			_currTempUnit = type;
			verticalPalette1.ChangeTempUnit(type);
            if (type == 0)
            {
                AnalyserParamUnit.Text = "(°C)";
                isothermUnit1.Text = "(°C)";
                isothermUnit2.Text = "(°C)";
            }
            else if (type == 1)
            {
                AnalyserParamUnit.Text = "(°F)";
                isothermUnit1.Text = "(°F)";
                isothermUnit2.Text = "(°F)";
            }
            else if (type == 2)
            {
                AnalyserParamUnit.Text = "(K)";
                isothermUnit1.Text = "(K)";
                isothermUnit2.Text = "(K)";
            }
			// Ambient is stored in tenths of a degree, so 253 becomes 25.3 before it is converted
			// to the chosen unit.
			EnvironmentTTxt.Text = UnitTransfer.TempTransferS(_CurrImageData.Ambient / 10f, type);
			ShowImageTemperature();
			// Each analyser is given the new unit so that its own read-outs follow the picture.
			for (int i = 0; i < analyserList.Count; i++)
			{
				analyserList[i].TempUnit = _currTempUnit;
			}
		}

        public void ChangeDistanceUnit(int type)
        {
			_currDistanceUnit = type;
			// Distance stays in its base unit, and DistanceWithUnit is derived from it on every
			// switch, so repeated switches do not compound.
			_CurrImageData.DistanceWithUnit = UnitTransfer.DistanceTransferF(_CurrImageData.Distance, type);
			DistanceTxt.Text = _CurrImageData.DistanceWithUnit.ToString("F1") + UnitTransfer.GetDistanceUnit(type);
			for (int i = 0; i < analyserList.Count; i++)
			{
				AnalyserStruct analyser = analyserList[i];
				analyser.DistanceWithUnit = UnitTransfer.DistanceTransferF(analyser.Distance, type);
			}
        }
		#endregion

		#region 显示性差异化
		public void LanguageChanged()
		{
			// The four column headers are read by fixed key from the third merged resource
			// dictionary, so the order of the merged dictionaries matters.
			AnalysersDataGrid.Columns[0].Header = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item1_Txt"].ToString();
			AnalysersDataGrid.Columns[1].Header = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item2_Txt"].ToString();
			AnalysersDataGrid.Columns[2].Header = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item3_Txt"].ToString();
			AnalysersDataGrid.Columns[3].Header = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalysersDataGrid_Item4_Txt"].ToString();
            if (((ImageInfoEditPanel.RenderTransform as TransformGroup).Children[0] as ScaleTransform).ScaleX == 1)
            {
                if (EmissType_Selection1.IsChecked.Value)
                { 
                } 
            }
		}
		#endregion

		#region 直方图操作
		/// <summary>
		/// 移除直方图数据
		/// </summary>
		/// <param name="index">数据的序号</param>
		/// <returns></returns>
		public bool RemoveAnalyserHistogram(int index)
		{
			// A negative index means remove all. The result is false when there is no window,
			// nothing is tracked, or no entry matches.
			if (analysersHistogramWindow != null)
			{
				if (index < 0)
				{
					if (_analysersHistogram.Count > 0)
					{
						analysersHistogramWindow.removeAllAnalysersHistogram();
						_analysersHistogram.Clear();
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
				    for (int i = 0; i < _analysersHistogram.Count; i++)
				    {
					    if (_analysersHistogram[i].index == index)
					    {
						    // The window is addressed by analyser index, and the list by the
						    // position i where that index was found.
						    analysersHistogramWindow.removeAnalyserHistogram(index);
						    _analysersHistogram.RemoveAt(i);
						    return true;
					    }
				    }
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 增加直方图数据
		/// </summary>
        /// <returns>成功返回true,失败返回false</returns>
		public bool AddAnalyserHistogram()
		{
			// The window is created lazily. The Closed and removed events keep _analysersHistogram
			// in step when the user acts on the window directly.
			if (analysersHistogramWindow == null)
			{
				analysersHistogramWindow = new AnalysersHistogram();
				analysersHistogramWindow.Closed += analysersHistogramWindow_Closed;
				analysersHistogramWindow.onAnalyserHistogramRemoved += analysersHistogramWindow_onAnalyserHistogramRemoved;
				analysersHistogramWindow.Topmost = true;
				analysersHistogramWindow.Show();
			}
			// A duplicate is rejected with false, but the window stays created and shown anyway.
			for (int i = 0; i < _analysersHistogram.Count; i++)
			{
				if (_analysersHistogram[i].index == CurrSelectedAnalyserIndex)
				{
					return false;
				}
			}
			
			AnalysersHistogramStruct struHisogram = new AnalysersHistogramStruct();
			struHisogram.index = CurrSelectedAnalyserIndex;
			_analysersHistogram.Add(struHisogram);
			// The bins are filled before the entry is handed to the window, so the window first
			// receives a computed histogram.
			getAnalysersHistogram(struHisogram);
			analysersHistogramWindow.addAnalyserHistogram(struHisogram.index, analyserList[CurrSelectedAnalyserIndex].description, struHisogram.histogram);
			return true;
		}

		/// <summary>
		/// The user removed the curve in the window, so only the tracking entry is dropped here.
		/// </summary>
		void analysersHistogramWindow_onAnalyserHistogramRemoved(int index)
		{
			for (int i = 0; i < _analysersHistogram.Count; i++)
			{
				if (_analysersHistogram[i].index == index)
				{
					_analysersHistogram.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Once the window is closed, the next AddAnalyserHistogram builds a new window with an
		/// empty list.
		/// </summary>
		void analysersHistogramWindow_Closed(object sender, EventArgs e)
		{
			analysersHistogramWindow = null;
			_analysersHistogram.Clear();
		}

		/// <summary>
		/// This is the programmatic close. The field and the list are reset here as well as in the
		/// Closed handler.
		/// </summary>
		private void closeAnalysersHistogramWindow()
		{
			if (analysersHistogramWindow != null)
			{
				analysersHistogramWindow.Close();
				analysersHistogramWindow = null;
				_analysersHistogram.Clear();
			}
		}

		/// <summary>
		/// This finds the tracking entry for the analyser index, recomputes its bins and pushes
		/// them to the window together with the analyser's description.
		/// </summary>
		public bool RefreshAnalyserHistogram(int index)
		{
			if (analysersHistogramWindow != null)
			{
				int i;
				bool found = false;
				for (i = 0; i < _analysersHistogram.Count; i++)
				{
					if (_analysersHistogram[i].index == index)
					{
						found = true;
						break;
					}
				}
				if (found)
				{
					getAnalysersHistogram(_analysersHistogram[i]);
					analysersHistogramWindow.updateAnalyserHistogram(_analysersHistogram[i].index, analyserList[index].description, _analysersHistogram[i].histogram);
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 得到分析器的统计数据
		/// </summary>
		/// <param name="histogram"></param>
		public void getAnalysersHistogram(AnalysersHistogramStruct histogram)
		{
			//在这儿给histogram.histogram赋值统计数据
			int index = histogram.index;
			
			if (index >= 0 && index < analyserList.Count)
			{
				double ratioX, ratioY;
				
				// There are 65536 bins, and AD values are offset by 32768 so that -32768..32767
				// map to 0..65535. For example, an AD of -100 lands in bin 32668.
				histogram.histogram = new int[65536];
				// The ratios are control pixels per image pixel, and dividing by them converts
				// vertices to image coordinates. For example, a control 1280 wide over an image
				// 640 wide gives 2, and vertex X 101 maps to Math.Round(50.5) = 50.
				ratioX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
				ratioY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;
				AnalyserStruct analyser = analyserList[index];
				Point[] shapeVertex = null;
				
				// Spot and Delta analysers are sampled at their vertex list. Every other type is
				// sampled at the points of its region.
				if(analyser.dwFormat == (int)PictureAnalysisDLL.AnalyserType.Spot || analyser.dwFormat == (int)PictureAnalysisDLL.AnalyserType.Delta)
				{
					shapeVertex = measureControl1.GetAnalyserVertex(index).ToArray();
				}
				else
				{
					shapeVertex = measureControl1.GetAnalyserRegion(index, true);
				}
				// Points are grouped into consecutive runs that share one image row. Inside a run,
				// an x equal to the previous one is skipped. A row is counted when the row
				// changes, so the counting relies on the points arriving row by row.
				short pre_ordinate = -1;
				short ordinate, abscissa;
				int ad;
				List<short> lstAbscissa = new List<short>();
				List<int> lstSampleIndex = new List<int>();
				for (int i = 0; i < shapeVertex.Length; i++)
				{
					if (pre_ordinate == -1)
					{
						pre_ordinate = (short)Math.Round(shapeVertex[i].Y / ratioY);
						lstAbscissa.Add((short)Math.Round(shapeVertex[i].X / ratioX));
						lstSampleIndex.Add(i);
					}
					else
					{
						ordinate = (short)Math.Round(shapeVertex[i].Y / ratioY);
						if (pre_ordinate == ordinate)
						{
							abscissa = (short)Math.Round(shapeVertex[i].X / ratioX);
							if (lstAbscissa[lstAbscissa.Count - 1] != abscissa)
							{
								lstAbscissa.Add(abscissa);
								lstSampleIndex.Add(i);
							}
						}
						else
						{
							//进入第二行，对前一行的数据进行计算
                            for (int j = 0; j < lstAbscissa.Count; j++)
                            {
                                // Points at or beyond the image width or height are left out of
                                // the counts.
                                if (lstAbscissa[j] < App._PictureAnalysis.imageParam.imageWidth && pre_ordinate < App._PictureAnalysis.imageParam.imageHeight)
                                {
                                    App._PictureAnalysis.GetSinglePointAD(lstAbscissa[j], pre_ordinate, out ad);
                                    histogram.histogram[ad + 32768]++;
                                }
                            }
							//将当前数据赋给前一行
							pre_ordinate = ordinate;
							lstAbscissa.Clear();
							lstSampleIndex.Clear();
							abscissa = (short)Math.Round(shapeVertex[i].X / ratioX);
							lstAbscissa.Add(abscissa);
							lstSampleIndex.Add(i);
						}
					}
					// The last point flushes the row still pending, since no later row change
					// would trigger it.
					if (i == shapeVertex.Length - 1)
					{
						//对前一行的数据进行计算
                        for (int j = 0; j < lstAbscissa.Count; j++)
                        {
                            if (lstAbscissa[j] < App._PictureAnalysis.imageParam.imageWidth && pre_ordinate < App._PictureAnalysis.imageParam.imageHeight)
                            {
                                App._PictureAnalysis.GetSinglePointAD(lstAbscissa[j], pre_ordinate, out ad);
                                histogram.histogram[ad + 32768]++;
                            }
                        }
						lstAbscissa.Clear();
						lstSampleIndex.Clear();
					}
				}
			}
		}
		#endregion

		#region 温度系列图的保存及自动消失
		/// <summary>
		/// 保存温度系列图的原始数据
		/// </summary>
		public void SaveTempSeriesData()
		{
			// If the series control has no items, no dialog is shown.
			List<TempSeriesDataStruct> tempSeriesDatas = this.tempSeriesControl.ItemsData;
			if (tempSeriesDatas != null)
			{
				System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
				sfd.Filter = Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_SeriesSaveFile_Filter"].ToString();
				if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// The extension is the text after the last dot, lowercased, so "a.TXT" gives
					// "txt". A name without a dot makes pos -1, and the whole name is used.
					int pos = sfd.FileName.LastIndexOf('.');
					string filePostfix = sfd.FileName.Substring(pos + 1).ToLower();

					// A txt save copies the raw series file written by MeasureLineTempSeries. Any
					// existing target is deleted first, because File.Copy without overwrite throws
					// when the destination exists.
					if (filePostfix == "txt")
					{
						if (File.Exists(sfd.FileName))
						{
							File.Delete(sfd.FileName);
						}
						File.Copy(AppDomain.CurrentDomain.BaseDirectory + tempSeriesDataFile, sfd.FileName);
					}
					else
					{
						// bmp and jpg get their own encoders, and any other extension, including
						// "jpeg", is saved as PNG.
						BitmapEncoder encoder = null;
						if (filePostfix == "bmp")
						{
							encoder = new BmpBitmapEncoder();
						}
						else if (filePostfix == "jpg")
						{
							encoder = new JpegBitmapEncoder();
						}
						else
						{
							encoder = new PngBitmapEncoder();
						}

						// A single frame is taken from a snapshot of the chart control, and
						// FileMode.Create overwrites an existing file.
						encoder.Frames.Add(BitmapFrame.Create(this.tempSeriesControl.GetControlImage()));
						using (FileStream stream = new FileStream(sfd.FileName, FileMode.Create))
						{
							encoder.Save(stream);
						}
					}
				}
			}
		}


		private void tempSeriesControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (this.tempSeriesPanel.Visibility == Visibility.Visible)
			{
				// Hiding the panel raises IsVisibleChanged, which deletes the series data file.
				this.tempSeriesPanel.Visibility = Visibility.Collapsed;
			}
		}

		private void tempSeriesPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!this.tempSeriesPanel.IsVisible)
			{
				// The temporary series file lives only while the panel is visible.
				if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + tempSeriesDataFile))
				{
					File.Delete(AppDomain.CurrentDomain.BaseDirectory + tempSeriesDataFile);
				}
			}
		}

		/// <summary>
		/// 计算线温度数据
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		private Point[] MeasureLineTempSeries(int index)
		{
			// null is returned for an out-of-range index or an empty region.
			if (index >= 0 && index < analyserList.Count)
			{

				double ratioX, ratioY;
				
				ratioX = this.measureControl1.ActualWidth / App._PictureAnalysis.imageParam.imageWidth;
				ratioY = this.measureControl1.ActualHeight / App._PictureAnalysis.imageParam.imageHeight;
				AnalyserStruct analyser = analyserList[index];

				int emiss = analyser.Emiss;
				Point[] shapeVertex = measureControl1.GetAnalyserRegion(index, false);

				if(shapeVertex.Length > 0)
				{

				short pre_abscissa = -1, pre_ordinate = -1;
				short abscissa = -1, ordinate = -1;
				

				float tempValue = 0.0f;
				List<Point> tempSeriesData = new List<Point>();
				StringBuilder sbTempSeries = new StringBuilder();
				// The header names the x, y and temperature columns, with the current unit
				// appended.
				sbTempSeries.Append("x坐标    y坐标     温度" + UnitTransfer.GetTempUnit(_currTempUnit) + Environment.NewLine);
				for (int i = 0; i < shapeVertex.Length; i++)
				{
					// Control coordinates are converted to image pixels. A point is measured only
					// when it differs from the point just before it, so non-adjacent repeats are
					// measured again.
					ordinate = (short)Math.Round(shapeVertex[i].Y / ratioY);
					abscissa = (short)Math.Round(shapeVertex[i].X / ratioX);
					if (abscissa != pre_abscissa || ordinate != pre_ordinate)
					{
						// Each pixel's temperature is computed with this analyser's emissivity,
						// distance, humidity and reflected temperature.
						App._PictureAnalysis.GetTemperature(abscissa, ordinate, emiss, analyser.Distance, analyser.Humidity, analyser.ReflectT, out tempValue);

						// X is the vertex position i, not the pixel x, and Y is the temperature
						// before unit conversion. If vertices 0 and 1 round to the same pixel,
						// only i=0 is kept.
						tempSeriesData.Add(new Point(i, tempValue));
						sbTempSeries.Append(abscissa + "    " + ordinate + "      " + UnitTransfer.TempTransferS(tempValue, _currTempUnit) + Environment.NewLine);
					}
					pre_abscissa = abscissa;
					pre_ordinate = ordinate;
				}
				// The old file is deleted before AppendAllText, so the file holds only this
				// series.
				if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + tempSeriesDataFile))
				{
					File.Delete(AppDomain.CurrentDomain.BaseDirectory + tempSeriesDataFile);
				}
				File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + tempSeriesDataFile, sbTempSeries.ToString());

				return tempSeriesData.ToArray();
				}
				return null;
			}
			return null;
		}
		#endregion

		#region 快捷键响应
		/// <summary>
		/// 定义快捷键
		/// </summary>
		/// <param name="key"></param>
		public void onKeyDown(Key key)
		{
			// Return confirms whichever edit panel is open, detected by its first ScaleTransform
			// having ScaleX == 1. If both are open, both handlers run, the image-info one first.
			if (key == Key.Return)
			{
				if (((ImageInfoEditPanel.RenderTransform as TransformGroup).Children[0] as ScaleTransform).ScaleX == 1)
				{
					// The MsgNo handler is called with MsgYes as its sender.
					MsgNo_MouseLeftButtonDown(this.MsgYes, null);
				}
				if (((IsothermEditPanel.RenderTransform as TransformGroup).Children[0] as ScaleTransform).ScaleX == 1)
				{
					isothermConfirm_MouseLeftButtonDown(this.isothermYes, null);
				}
			}
		}
		#endregion

		#region 保存数据
		/// <summary>
		/// 保存Y8数据
		/// </summary>
		public void SaveY8()
		{
			// The save itself is done entirely by the shared App._PictureAnalysis instance.
			App._PictureAnalysis.Save();
		}
		#endregion
	}
}
