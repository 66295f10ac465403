/*
 * Lets the user add and edit analysis shapes on a thermal picture: spot, rectangle, circle, line,
 * polygon and a two-point difference. Each shape lives in three stores kept at the same index: the
 * drawing control measureControl1, the displayed analyserList behind AnalysersDataGrid, and
 * App._PictureAnalysis.Analysers, which holds vertices in image pixels. AddAnalyser builds a
 * default shape at the control's centre, hands it to the drawing control and label overlay,
 * converts its vertices to image pixels, appends it to both lists, then measures and labels it.
 * Double-clicking a row fills the edit panel; confirming it validates the text fields, converts
 * display units back to stored units, writes only changed fields to both stores and remeasures
 * when a measuring parameter changed. The emissivity combo boxes are refilled from the standard or
 * custom list, depending on which radio button is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelmeVik.MeasureControlLib;

namespace WelbeVia
{
	public partial class PictureAnalysis : UserControl
	{
		/// <summary>
		/// The steps run in a fixed order: name the shape, add it to the drawing control, add its
		/// labels, build the external record, build the display row, then measure and label it by
		/// its new last index. Later steps look up the shape by that index, so all three stores
		/// must already hold it.
		/// </summary>
		public void AddAnalyser(AnalyserType type)
		{
			AnalyserFormat newAnalyser = new AnalyserFormat();
			if (type == AnalyserType.Spot)
			{
                newAnalyser.type = PelmeVik.MeasureControlLib.AnalyserType.Spot;
                newAnalyser.description = "S";
                // A spot is one point at the control's centre, truncated to whole pixels; for a
                // 640x480 control that is (320, 240).
                newAnalyser.points = new List<Point>() { new Point((int)(measureControl1.ActualWidth / 2), (int)(measureControl1.ActualHeight / 2)) };
                newAnalyser.remark_direction = 1;    //刚添加的点分析任务需要在上方显示数值
			}
			else if (type == AnalyserType.Rect)
			{
                newAnalyser.type = PelmeVik.MeasureControlLib.AnalyserType.Rect;
                newAnalyser.description = "R";
                // A rectangle gets two corners 20 pixels either side of the centre, a 40x40
                // square; for 640x480 these are (300, 220) and (340, 260).
                newAnalyser.points = new List<Point>() { new Point((int)(measureControl1.ActualWidth / 2 - 20), (int)(measureControl1.ActualHeight / 2 - 20)),
                                                    new Point((int)(measureControl1.ActualWidth / 2 + 20), (int)(measureControl1.ActualHeight / 2 + 20)) };
                newAnalyser.remark_direction = 1;    //刚添加的面分析任务需要在上方显示数值
			}
			else if (type == AnalyserType.Circle)
			{
                newAnalyser.type = PelmeVik.MeasureControlLib.AnalyserType.Circle;
                newAnalyser.description = "C";
                // A circle starts from the same two corner points as a new rectangle.
                newAnalyser.points = new List<Point>() { new Point((int)(measureControl1.ActualWidth / 2 - 20), (int)(measureControl1.ActualHeight / 2 - 20)),
                                                    new Point((int)(measureControl1.ActualWidth / 2 + 20), (int)(measureControl1.ActualHeight / 2 + 20)) };
                newAnalyser.remark_direction = 1;    //刚添加的面分析任务需要在上方显示数值
			}
			else if (type == AnalyserType.Line)
			{
                newAnalyser.type = PelmeVik.MeasureControlLib.AnalyserType.Line;
                newAnalyser.description = "L";
                // A line is a vertical segment 60 pixels long through the centre; for 640x480 it
                // runs from (320, 210) to (320, 270).
                newAnalyser.points = new List<Point>() { new Point((int)(measureControl1.ActualWidth / 2), (int)(measureControl1.ActualHeight / 2 - 30)),
                                                    new Point((int)(measureControl1.ActualWidth / 2), (int)(measureControl1.ActualHeight / 2 + 30)) };
                newAnalyser.remark_direction = 0;    //刚添加的线分析任务需要在右侧显示数值
			}
			else if (type == AnalyserType.Polygon)
			{
                newAnalyser.type = PelmeVik.MeasureControlLib.AnalyserType.Polygon;
                newAnalyser.description = "P";
                // A polygon starts as a triangle: base corners 10 pixels below the centre and 20
                // either side, apex 20 pixels above the centre.
                newAnalyser.points = new List<Point>() { new Point((int)(measureControl1.ActualWidth / 2 - 20), (int)(measureControl1.ActualHeight / 2 + 10)),
                                                    new Point((int)(measureControl1.ActualWidth / 2 + 20), (int)(measureControl1.ActualHeight / 2 + 10)),
                                                    new Point((int)(measureControl1.ActualWidth / 2), (int)(measureControl1.ActualHeight / 2 - 20)) };
                newAnalyser.remark_direction = 1;    //刚添加的面分析任务需要在上方显示数值
			}
			else if (type == AnalyserType.DeltaTwo)
			{
				newAnalyser.type = PelmeVik.MeasureControlLib.AnalyserType.DeltaTwo;
				newAnalyser.description = "D";
				// A difference analyser uses the same two points as a new line, 30 pixels above
				// and below the centre.
				newAnalyser.points = new List<Point>() { new Point((int)(measureControl1.ActualWidth / 2), (int)(measureControl1.ActualHeight / 2 - 30)),
                                                    new Point((int)(measureControl1.ActualWidth / 2), (int)(measureControl1.ActualHeight / 2 + 30)) };
				newAnalyser.remark_direction = 0;    //刚添加的差温分析任务需要在右侧显示数值
			}
			
			//分析任务的名称设为 类别首字母+索引
			newAnalyser.description += GetNextAnalyserIndex(type);
			
			//AnalyserChangedAfterSetRemark，避免CALLBACK两次发出
			_AddAnalyser = true;
			// The drawing control must hold the new shape before GetAnalyserVertex is called
			// further down with analyserList.Count as its index.
			measureControl1.AddAnalyser(newAnalyser);    //（该函数会引发分析任务改变事件，为其他的操作而用）

            //非测温模式才显示特征值标签
            if (TempShowComb.SelectedIndex != 6)
            {
                // AddStaticLabels takes a list, so the single new shape is wrapped in a
                // one-element list.
                List<AnalyserFormat> newAnaysers = new List<AnalyserFormat>() { newAnalyser };
                remarkControl1.AddStaticLabels(newAnaysers);//特征值（新增分析任务时也要添加特征值标签，不然remarkControl1会导致之后所有新增特征值标签不显示）
            }
            
			// The external record starts from the whole picture's distance, emissivity, humidity
			// and reflected temperature. Emiss_Index 0 marks the emissivity as a custom value,
			// matching what the edit panel stores for the custom option.
			PictureAnalysisFactory.AnalyserStruct_External newAnalyserT = new PictureAnalysisFactory.AnalyserStruct_External();
			
			//名称
			newAnalyserT.description = newAnalyser.description;
			//距离
			newAnalyserT.Distance = (ushort)App._PictureAnalysis.imageParam.distance;
			//辐射率
			newAnalyserT.Emiss = (ushort)App._PictureAnalysis.imageParam.emiss;
			//湿度
			newAnalyserT.Humidity = (ushort)App._PictureAnalysis.imageParam.Humidity;
			//辐射率文字下标
			newAnalyserT.Emiss_Index = 0;
			//反射温度
			newAnalyserT.ReflectT = (short)App._PictureAnalysis.imageParam.ReflectT;
			//remark显示方位
			newAnalyserT.RemarkDirection = newAnalyser.remark_direction;
			
			//格式
			newAnalyserT.dwFormat = (ushort)(int)newAnalyser.type;
			
			//点坐标
			newAnalyserT.pointList = new List<PictureAnalysisFactory.POINT>();
			// Scale factors map image pixels to control pixels. For example, an image 320 wide
			// shown in a control 640 wide gives scalex 2, so a vertex at control x 320 is stored
			// as image x 160.
			double scalex = measureControl1.ActualWidth / (double)App._PictureAnalysis.imageParam.imageWidth;
			double scaley = measureControl1.ActualHeight / (double)App._PictureAnalysis.imageParam.imageHeight;
			
			// Vertices are read back from the drawing control rather than taken from
			// newAnalyser.points. analyserList.Count is used as the index because the new row is
			// not yet appended, so the count equals the shape's position in the control.
			List<Point> points = measureControl1.GetAnalyserVertex(analyserList.Count);
			for (int i = 0; i < points.Count; ++i)
			{
				PictureAnalysisFactory.POINT _newPoint = new PictureAnalysisFactory.POINT();
				// Math.Round rounds midpoints to even by default, so 160.5 becomes 160 and 161.5
				// becomes 162.
				_newPoint.x = (int)Math.Round(points[i].X / scalex);
				_newPoint.y = (int)Math.Round(points[i].Y / scaley);
				newAnalyserT.pointList.Add(_newPoint);
			}
			
            //添加到外部保存
            App._PictureAnalysis.Analysers.Add(newAnalyserT);

            //添加到显示的列表
			AnalyserStruct _analyser = new AnalyserStruct();
			// The display row copies the external values. DistanceWithUnit is the only one
			// converted into the user's current distance unit for display.
			_analyser.dwFormat = newAnalyserT.dwFormat;
			_analyser.Emiss = newAnalyserT.Emiss;
			_analyser.Emiss_Index = newAnalyserT.Emiss_Index;
			_analyser.Distance = newAnalyserT.Distance;
			_analyser.DistanceWithUnit = UnitTransfer.DistanceTransferF(newAnalyserT.Distance, _currDistanceUnit);
			_analyser.Humidity = newAnalyserT.Humidity;
			_analyser.ReflectT = newAnalyserT.ReflectT;
			_analyser.description = newAnalyser.description;

			//温度单位
			_analyser.TempUnit = _currTempUnit;

			_analyser.RemarkDirection = newAnalyser.remark_direction;
			
			// The grid's items are taken to follow analyserList, so the last item is the row just
			// added and the list cannot be empty here.
			analyserList.Add(_analyser);
			AnalysersDataGrid.ScrollIntoView(AnalysersDataGrid.Items[AnalysersDataGrid.Items.Count - 1]);
			
			// This index addresses the new shape in analyserList, in
			// App._PictureAnalysis.Analysers and in the drawing control alike.
			int indexSlected = analyserList.Count - 1;

            //测温
			MeasureAnalyserT(indexSlected);

            //设置图形分析任务数值标示的显示
			SetMark(indexSlected, true);

			//设置特征标签的显示
			SetStaticLabelTxt(indexSlected);
			
			// Only value 4 is ORed in, so flags set by other code in _ParametersChanged stay as
			// they are.
			_ParametersChanged |= 4;
		}
		
		/// <summary>
        /// 分析任务名称末尾的序号，A1 P1 L1 R1 C1 S1.
		/// </summary>
		private int GetNextAnalyserIndex(AnalyserType type)
		{
			// The count starts at zero and the result is at least 1, so the first shape of a kind
			// gets suffix 1; with two other rectangles present the result is 3.
			int _index=0;
            bool _beside = false;//这个分析任务是否是默认名称
			// This counts existing analysers of the same kind whose name is not in besideName,
			// then adds one. For example, three rectangles with one of them named from besideName
			// gives 3. Matching compares with dwFormat, which was stored from
			// PelmeVik.MeasureControlLib.AnalyserType, so the two enums must share numeric values.
			for(int i=0;i<analyserList.Count;++i)
			{
				if(analyserList[i].dwFormat==(ushort)type)
				{
                    _beside = false;
                    // A row whose name equals any besideName entry sets _beside and ends the inner
                    // scan early; _beside is reset for each matching row.
                    for (int j = 0; j < besideName.Length; ++j)
                    {
                        if (analyserList[i].description == besideName[j])
                        {
                            _beside = true;
                            break;
                        }
                    }
                    if (!_beside)
                    {
                        _index++;//list中的数据项name属性都为Pn形式，n为index
                    }
				}
			}

			return _index+1;
		}

        //双击计时器（暂时停止执行时间）
        private void _doubleClickTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping the timer ends the double-click window, so the next click starts a new
            // pair.
            _doubleClickTimer.Stop();
        }

        /// <summary>
        /// A second click counts as a double click only while _doubleClickTimer is still running
        /// from the first. The timer's interval, set elsewhere, is the allowed gap between the two
        /// clicks.
        /// </summary>
        private void root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //判断双击
            if (!_doubleClickTimer.Enabled)
            {
                _doubleClickTimer.Start();
            }
            else
            {
                _doubleClickTimer.Stop();
                // The panel is filled only when it is not already open; mAnalyserEditOn stays true
                // until the confirm handler clears it.
                if (!mAnalyserEditOn)
                {
                    // The sender is expected to be a row Border whose DataContext is that row's
                    // AnalyserStruct.
                    Border _border = sender as Border;
                    AnalyserStruct _analyser = _border.DataContext as AnalyserStruct;

                    //名称
                    AnalyserNameEdit.Text = _analyser.description;
                    // Tag keeps the name as it was when the panel opened, so the confirm handler
                    // can tell whether the user edited it.
                    AnalyserNameEdit.Tag = AnalyserNameEdit.Text;

                    //辐射率类型
                    if (_analyser.Emiss_Index > 0)
                    {
                        // If the radio button is already checked, setting IsChecked again would
                        // not raise Checked, so the list is loaded and selected here. Otherwise
                        // checking it raises Checked, and EmissType_Selection_Checked loads the
                        // list and picks the selection.
                        if (AnalyserEmissType_Selection1.IsChecked.Value)
                        {
                            LoadEmissionsText(1, false);
                            // Emiss_Index stores a position in the standard list plus one, so one
                            // is subtracted to get the combo index.
                            AnalyserEmissValue.SelectedIndex = _analyser.Emiss_Index - 1;
                        }
                        else
                        {
                            AnalyserEmissType_Selection1.IsChecked = true;
                        }
                    }
                    else
                    {
                        if (AnalyserEmissType_Selection2.IsChecked.Value)
                        {
                            LoadEmissionsText(0, false);
                            // In the custom list the combo index equals the emissivity in
                            // hundredths, so Emiss is used directly as the index.
                            AnalyserEmissValue.SelectedIndex = _analyser.Emiss;
                        }
                        else
                        {
                            AnalyserEmissType_Selection2.IsChecked = true;
                        }
                    }

                    //距离（显示使用实际单位）
                    AnalyserDistanceEdit.Text = _analyser.DistanceWithUnit.ToString("F1");

                    //湿度下标
                    AnalyserHumidityEdit.SelectedIndex = _analyser.Humidity;

                    //反射温度（显示使用实际单位）
                    AnalyserReflectTEdit.Text = UnitTransfer.TempTransferF(_analyser.ReflectT / 10.0f, _currTempUnit).ToString("F1");

                    //报警模式
                    AnalyserAlarmEdit.SelectedIndex = _analyser.AlarmType;
                    // Only the thresholds that the alarm mode uses are filled in; HighAlarmT and
                    // LowAlarmT are kept in whole degrees Celsius, not tenths.
                    switch (AnalyserAlarmEdit.SelectedIndex)
                    {
                        case 0://无报警
                            AnalyserHighAlarmTEdit.Text = "";
                            AnalyserLowAlarmTEdit.Text = "";
                            break;
                        case 1://高温
                            AnalyserHighAlarmTEdit.Text = UnitTransfer.TempTransferF(_analyser.HighAlarmT, _currTempUnit).ToString("F1");
                            AnalyserLowAlarmTEdit.Text = "";
                            break;
                        case 2://低温
                            AnalyserHighAlarmTEdit.Text = "";
                            AnalyserLowAlarmTEdit.Text = UnitTransfer.TempTransferF(_analyser.LowAlarmT, _currTempUnit).ToString("F1");
                            break;
                        case 3://区间
                            AnalyserHighAlarmTEdit.Text = UnitTransfer.TempTransferF(_analyser.HighAlarmT, _currTempUnit).ToString("F1");
                            AnalyserLowAlarmTEdit.Text = UnitTransfer.TempTransferF(_analyser.LowAlarmT, _currTempUnit).ToString("F1");
                            break;
                        default:
                            break;
                    }

                    //Remark的显示位置值
                    AnalyserRemarkShowValue.SelectedIndex = _analyser.RemarkDirection;

                    // Other panels are closed before the flag is set and the opening storyboard
                    // starts.
                    CloseAllPanels();
                    mAnalyserEditOn = true;
                    (Resources["AnalyserEditPanelOn"] as System.Windows.Media.Animation.Storyboard).Begin();
                }
            }
        }

        /// <summary>
        /// The confirm handler decides from IsEnabled whether to store each threshold, so
        /// enablement must follow the alarm mode. A selection change that removed nothing, such as
        /// the very first selection, leaves enablement as it was.
        /// </summary>
        private void AnalyserAlarmEdit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                switch (AnalyserAlarmEdit.SelectedIndex)
                {
                    case 0://无报警
                        AnalyserHighAlarmTEdit.IsEnabled = false;
                        AnalyserLowAlarmTEdit.IsEnabled = false;
                        break;
                    case 1://高温
                        AnalyserHighAlarmTEdit.IsEnabled = true;
                        AnalyserLowAlarmTEdit.IsEnabled = false;
                        break;
                    case 2://低温
                        AnalyserHighAlarmTEdit.IsEnabled = false;
                        AnalyserLowAlarmTEdit.IsEnabled = true;
                        break;
                    case 3://区间
                        AnalyserHighAlarmTEdit.IsEnabled = true;
                        AnalyserLowAlarmTEdit.IsEnabled = true;
                        break;
                }
            }
        }

        //分析任务编辑模式
        private void AnalyserEditPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the confirming border saves. Any other sender skips to the end of the method,
            // which closes the panel without saving.
            if (sender is Border && (sender as Border).Name == "AnalyserEditMsgYes")
            {
                //名称
                if (String.IsNullOrEmpty(AnalyserNameEdit.Text))
                {
                    //提示用户输入非空字符串
                    AnalyserNameEdit.Foreground = new SolidColorBrush(Colors.Red);
                    // A failed field turns red and the method returns with the panel still open.
                    // MergedDictionaries[2] is expected to hold the message title and text.
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                        Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalyserInputError"].ToString());
                    return;
                }
                AnalyserNameEdit.Foreground = new SolidColorBrush(Colors.Black);


                //距离（用户输入的是实际单位）
                float _distance = 0.0f;
                // float.TryParse reads the text using the current culture's number format.
                if (String.IsNullOrEmpty(AnalyserDistanceEdit.Text) || !float.TryParse(AnalyserDistanceEdit.Text, out _distance))
                {
                    //提示用户输入合适的距离范围的数值
                    AnalyserDistanceEdit.Foreground = new SolidColorBrush(Colors.Red);
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                        Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalyserInputError"].ToString());
                    return;
                }
                AnalyserDistanceEdit.Foreground = new SolidColorBrush(Colors.Black);

                //反射温度（用户输入的是实际单位）
                float _reflectT = 0.0f;
                if (String.IsNullOrEmpty(AnalyserReflectTEdit.Text) || !float.TryParse(AnalyserReflectTEdit.Text, out _reflectT))
                {
                    //提示用户输入合适的反射温度范围的数值
                    AnalyserReflectTEdit.Foreground = new SolidColorBrush(Colors.Red);
                    MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                        Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalyserInputError"].ToString());
                    return;
                }
                AnalyserReflectTEdit.Foreground = new SolidColorBrush(Colors.Black);

                //检查报警温度（用户输入的是实际单位）
                float _highAlarmT = 0.0f;
                bool _needToReadHighTemp = false;
                // The high threshold is needed for modes 1 and 3 and the low one for modes 2 and
                // 3; in mode 0 neither is read and both stay 0.
                if (AnalyserAlarmEdit.SelectedIndex == 1 || AnalyserAlarmEdit.SelectedIndex == 3)
                {
                    _needToReadHighTemp = true;
                }
                if (_needToReadHighTemp)
                {
                    if (String.IsNullOrEmpty(AnalyserHighAlarmTEdit.Text) || !float.TryParse(AnalyserHighAlarmTEdit.Text, out _highAlarmT))
                    {
                        //提示用户输入合适的报警温度范围
                        AnalyserHighAlarmTEdit.Foreground = new SolidColorBrush(Colors.Red);
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                        Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalyserInputError"].ToString());
                        return;
                    }
                    AnalyserHighAlarmTEdit.Foreground = new SolidColorBrush(Colors.Black);
                }

                float _lowAlarmT = 0.0f;
                bool _needToReadLowTemp = false;
                if (AnalyserAlarmEdit.SelectedIndex == 2 || AnalyserAlarmEdit.SelectedIndex == 3)
                {
                    _needToReadLowTemp = true;
                }
                if (_needToReadLowTemp)
                {
                    if (String.IsNullOrEmpty(AnalyserLowAlarmTEdit.Text) || !float.TryParse(AnalyserLowAlarmTEdit.Text, out _lowAlarmT))
                    {
                        //提示用户输入合适的报警温度范围
                        AnalyserLowAlarmTEdit.Foreground = new SolidColorBrush(Colors.Red);
                        MyMessageBox.Show(MsgWindow.WindowType.MsgIfo, Application.Current.Resources.MergedDictionaries[2]["MyMessage_Title"].ToString(),
                                            Application.Current.Resources.MergedDictionaries[2]["PictureAnalysis_AnalyserInputError"].ToString());
                        return;
                    }
                    AnalyserLowAlarmTEdit.Foreground = new SolidColorBrush(Colors.Black);
                }

                //辐射率
                int _emiss = 0;
                int _emiss_index = 0;
                // For a standard emissivity, the list position plus one is stored and the table
                // value is turned into hundredths, so 0.95 becomes 95. For a custom value, the
                // combo text is parsed the same way; Double.Parse throws FormatException if that
                // text is not a number.
                if (AnalyserEmissType_Selection1.IsChecked.Value)
                {
                    _emiss_index = AnalyserEmissValue.SelectedIndex + 1;
                    _emiss = (int)Math.Round(Emission.getStandradEmission(AnalyserEmissValue.SelectedIndex) * 100);
                }
                else
                {
                    _emiss_index = 0;
                    _emiss = (int)Math.Round(Double.Parse(AnalyserEmissValue.Text) * 100);
                }

                // Values are written to the grid's selected row. The external record is then taken
                // at CurrSelectedAnalyserIndex, so both are expected to point at the same
                // analyser. Nothing is saved when no row is selected.
                AnalyserStruct _analyser = AnalysersDataGrid.SelectedItem as AnalyserStruct;
                if (_analyser != null)
                {
                    bool _emissChanged = false;
                    // Each field is compared with the stored value and written only when
                    // different. The resulting flags decide which fields reach the external record
                    // and whether the shape is measured again.
                    if (_analyser.Emiss != _emiss || _analyser.Emiss_Index != _emiss_index)
                    {
                        _analyser.Emiss = (ushort)_emiss;
                        _analyser.Emiss_Index = (ushort)_emiss_index;
                        _emissChanged = true;
                    }

                    //距离
                    if (_distance != _analyser.DistanceWithUnit)
                    {
                        _analyser.DistanceWithUnit = _distance;
                    }
                    bool _distanceChanged = false;
                    // The distance is converted back from the display unit and kept in tenths; a
                    // reverse conversion result of 1.5 is stored as 15.
                    int _distanceReversed = (int)Math.Round(UnitTransfer.DistanceReverseTransferF(_distance, _currDistanceUnit) * 10);
                    if (_analyser.Distance != _distanceReversed)
                    {
                        _analyser.Distance = (ushort)_distanceReversed;
                        _distanceChanged = true;
                    }

                    //湿度
                    bool _humidityChanged = false;
                    int _humidity = AnalyserHumidityEdit.SelectedIndex;
                    if (_analyser.Humidity != _humidity)
                    {
                        _analyser.Humidity = (ushort)_humidity;
                        _humidityChanged = true;
                    }

                    //反射温度
                    bool _reflectTChanged = false;
                    // The reflected temperature is converted to degrees Celsius and kept in
                    // tenths, so 23.5 °C becomes 235.
                    int _reflectTValue = (int)Math.Round(UnitTransfer.TempTransferToC(_reflectT, _currTempUnit) * 10);
                    if (_analyser.ReflectT != _reflectTValue)
                    {
                        _analyser.ReflectT = (short)_reflectTValue;
                        _reflectTChanged = true;
                    }

                    //名称
                    bool _nameChanged = false;
                    // Tag holds the name from when the panel opened, so an edit that is typed and
                    // then undone is not counted as a change.
                    if (AnalyserNameEdit.Text != AnalyserNameEdit.Tag.ToString())
                    {
                        _analyser.description = AnalyserNameEdit.Text;
                        RefreshAnalyserHistogram(CurrSelectedAnalyserIndex);
                        _nameChanged = true;
                    }

                    //分析任务的报警模式
                    bool _alarmChanged = false;
                    if (AnalyserAlarmEdit.SelectedIndex != _analyser.AlarmType)
                    {
                        _analyser.AlarmType = AnalyserAlarmEdit.SelectedIndex;
                        _alarmChanged = true;
                    }

                    //报警门限温度（if、if数值有可能就是0，与List项种的初始值0相冲突）
                    if (AnalyserHighAlarmTEdit.IsEnabled)
                    {
                        _highAlarmT = UnitTransfer.TempTransferToC(_highAlarmT, _currTempUnit);
                        if (_analyser.HighAlarmT != _highAlarmT)
                        {
                            _analyser.HighAlarmT = _highAlarmT;
                            _alarmChanged = true;
                        }
                    }
                    if (AnalyserLowAlarmTEdit.IsEnabled)
                    {
                        _lowAlarmT = UnitTransfer.TempTransferToC(_lowAlarmT, _currTempUnit);
                        if (_analyser.LowAlarmT != _lowAlarmT)
                        {
                            _analyser.LowAlarmT = _lowAlarmT;
                            _alarmChanged = true;
                        }
                    }

                    //Remark显示位置
                    bool _remarkChanged = false;
                    if (_analyser.RemarkDirection != AnalyserRemarkShowValue.SelectedIndex)
                    {
                        _analyser.RemarkDirection = (ushort)AnalyserRemarkShowValue.SelectedIndex;
                        _remarkChanged = true;
                    }

                    //同步回外部存储
                    PictureAnalysisFactory.AnalyserStruct_External newAnalyser = App._PictureAnalysis.Analysers[CurrSelectedAnalyserIndex];
                    if (_emissChanged)
                    {
                        newAnalyser.Emiss = (ushort)_emiss;
                        newAnalyser.Emiss_Index = (ushort)_emiss_index;
                    }
                    if (_nameChanged)
                    {
                        newAnalyser.description = AnalyserNameEdit.Text;

                    }
                    if (_distanceChanged)
                    {
                        newAnalyser.Distance = (ushort)_distanceReversed;

                    }
                    if (_humidityChanged)
                    {
                        newAnalyser.Humidity = (ushort)_humidity;

                    }
                    if (_reflectTChanged)
                    {
                        newAnalyser.ReflectT = (short)_reflectTValue;
                    }
                    if (_alarmChanged)
                    {
                        newAnalyser.alarm_type = (ushort)_analyser.AlarmType;
                        // The thresholds are stored in tenths of a degree Celsius, taken from the
                        // local values; a threshold the mode does not use is stored as 0.
                        newAnalyser.alarm_high = (ushort)Math.Round(_highAlarmT * 10);
                        newAnalyser.alarm_low = (ushort)Math.Round(_lowAlarmT * 10);
                    }

                    //remark显示位置
                    if (_remarkChanged)
                    {
                        // The label overlay is moved at once, because its position depends on the
                        // direction.
                        newAnalyser.RemarkDirection = _analyser.RemarkDirection;
                        remarkControl1.SetStaticLabelPosRemarkDirection(CurrSelectedAnalyserIndex,(int)newAnalyser.RemarkDirection);
                    }

                    //set
                    App._PictureAnalysis.Analysers[CurrSelectedAnalyserIndex] = newAnalyser;
                    
                    // Name and label-position changes do not affect the temperatures, so they do
                    // not trigger a new measurement.
                    if (_emissChanged || _distanceChanged || _humidityChanged || _reflectTChanged || _alarmChanged)
                    {
                        //需要重新测温
                        MeasureAnalyserT(CurrSelectedAnalyserIndex);
                    }

                    //分析任务名称 最大最小平均值（只要参数发生变化 这些值就都需要刷新）
                    SetStaticLabelTxt(CurrSelectedAnalyserIndex);
                    
                    //刷新位置
                    remarkControl1.SetStaticLabelPos(CurrSelectedAnalyserIndex, measureControl1.GetAnalyserVertex(CurrSelectedAnalyserIndex));


                    // All changes, including name and label position, count as parameter changes
                    // here.
                    if (_emissChanged || _nameChanged || _distanceChanged || _humidityChanged || _reflectTChanged || _alarmChanged || _remarkChanged)
                    {
                        _ParametersChanged |= 4;
                    }
                }
            }
            (Resources["AnalyserEditPanelOn"] as System.Windows.Media.Animation.Storyboard).Stop();
            // The panel closes after saving, and also when the click came from something other
            // than the confirming border.
            mAnalyserEditOn = false;
        }

        private void Exit_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The Canvas's first child is expected to be a Shape, and it is recoloured on hover.
            Canvas _canvas = sender as Canvas;
            (_canvas.Children[0] as System.Windows.Shapes.Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlHoverColor"]);
        }

        private void Exit_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Canvas _canvas = sender as Canvas;
            (_canvas.Children[0] as System.Windows.Shapes.Shape).Fill = new SolidColorBrush((Color)Application.Current.Resources["HeaderControlNormalColor"]);
        }

        //子对话框中的按钮的颜色如果不改变，不够美观
        private void MsgNo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The Border's background is swapped between two brushes from the application
            // resources on mouse enter and leave.
            Border _border = sender as Border;
            _border.Background = Application.Current.Resources["res_button_hoverC"] as SolidColorBrush;
        }

        private void MsgNo_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border _border = sender as Border;
            _border.Background = Application.Current.Resources["res_button_normalC"] as SolidColorBrush;
        }

        //加载特征值计算所需的辐射率的文本
        private void LoadEmissionsText(int type, bool wholeImage)
        {
            // Type 0 loads the custom emissivity texts and any other value loads the standard
            // ones. wholeImage chooses between the whole-picture combo and the per-analyser combo.
            string[] _emissions = null;

            if (type == 0)
            {
                _emissions = Emission.GetCustomEmissions();
            }
            else
            {
                _emissions = Emission.GetStandradEmissions();
            }

            if (wholeImage)
            {
                // The items are cleared before filling so repeated calls do not add duplicates;
                // clearing also drops the selection, so callers set SelectedIndex afterwards.
                EmissValue.Items.Clear();
                for (int i = 0; i < _emissions.Length; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = _emissions[i];
                    EmissValue.Items.Add(item);
                }
            }
            else
            {
                AnalyserEmissValue.Items.Clear();
                for (int i = 0; i < _emissions.Length; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = _emissions[i];
                    AnalyserEmissValue.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// The four emissivity radio buttons share this handler and are told apart by Name. The
        /// handler does nothing until a picture has been opened.
        /// </summary>
        private void EmissType_Selection_Checked(object sender, RoutedEventArgs e)
        {
            //尚未打开图片的情况下不响应
            if (App._PictureAnalysis.OpenPicOK > 0)
            {
                RadioButton _selected = sender as RadioButton;
                if (_selected.Name == "EmissType_Selection1")  //使用预置的辐射率选项
                {
                    //清零之前的选项，加载预置的辐射率选项
                    LoadEmissionsText(1, true);

                    //加载预置的辐射率
                    int _emiss_index = Emission.getStandradEmissionIndex(App._PictureAnalysis.imageParam.emiss / 100.0f);
                    // getStandradEmissionIndex gives a negative result when the value is not in
                    // the standard table; for example, an imageParam.emiss of 95 is looked up as
                    // 0.95. In that case the first entry is selected.
                    if (_emiss_index >= 0)
                    {
                        EmissValue.SelectedIndex = _emiss_index;
                    }
                    else    //找不到对应的辐射率值，缺省定为下表为0的选项
                    {
                        EmissValue.SelectedIndex = 0; 
                    }
                }
                else if (_selected.Name == "EmissType_Selection2") //使用自定义的辐射率选项
                {
                    //清零之前的选项，加载自定义的辐射率选项
                    LoadEmissionsText(0, true);
                    //下标和辐射率整数值对应
                    EmissValue.SelectedIndex = App._PictureAnalysis.imageParam.emiss;
                }
                else if (_selected.Name == "AnalyserEmissType_Selection1")
                {
                    LoadEmissionsText(1, false);

                    // The standard entry is found from the stored emissivity value, not from
                    // Emiss_Index, and the row is taken from analyserList at
                    // CurrSelectedAnalyserIndex.
                    int _emiss_index = Emission.getStandradEmissionIndex(analyserList[CurrSelectedAnalyserIndex].Emiss / 100.0f);

                    if (_emiss_index >= 0)
                    {
                        AnalyserEmissValue.SelectedIndex = _emiss_index;
                    }
                    else
                    {
                        AnalyserEmissValue.SelectedIndex = 0;
                    }
                }
                else if (_selected.Name == "AnalyserEmissType_Selection2")
                {
                    LoadEmissionsText(0, false);
                    // For the custom list, the stored emissivity in hundredths is the combo index.
                    AnalyserEmissValue.SelectedIndex = analyserList[CurrSelectedAnalyserIndex].Emiss;
                }
            }
        }
        
	}
}
