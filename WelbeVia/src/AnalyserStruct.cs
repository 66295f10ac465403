/*
 * Holds one analyser's readings and settings for data binding. Raw temperatures are stored as
 * given, and each setter derives a display value in the current TempUnit, then raises
 * PropertyChanged for that display value. In the Delta format the average slot carries the
 * max-minus-min difference, so MaxT and MinT must be set before AvgT.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace WelbeVia
{
    public class AnalyserStruct:INotifyPropertyChanged//红外分析仪数据结构体
    {
        #region data member
        private string _description;
        public ushort dwFormat { get; set; }//温度数据格式
        public ushort Emiss { get; set; }//发射率
        public ushort Emiss_Index { get; set; }//发射率设置表索引
        public ushort Distance { get; set; }//目标距离
        public double DistanceWithUnit { get; set; }
        public ushort Humidity { get; set; }//湿度，十分之一摄氏度
        public short ReflectT { get; set; }//计算反射温度使用，十分之一摄氏度
        public ushort RemarkDirection { get; set; }//图像放置方向，0-无图像，2-原图像正常放置，4-图像水平翻转，6-垂直翻转

        public string description{//描述
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    NotifyPropertyChanged("description");
                }
            }
        }
        
        private float _MaxT;
        /// <summary>
        /// The converted value is cut toward zero to one decimal by the int cast, so a converted
        /// 36.78 gives 367.8, then 367, then 36.7. Only MaxTShow is announced, not MaxT.
        /// </summary>
        public float MaxT { get { return _MaxT; } set { if (_MaxT != value) { _MaxT = value; MaxTShow = ((int)(UnitTransfer.TempTransferF(_MaxT, _TempUnit) * 10)) / 10f; NotifyPropertyChanged("MaxTShow"); } } }//最高温度
        public Point MaxTPos { get; set; }//最高温坐标
        /// <summary>
        /// The private setter means only the MaxT and TempUnit setters change this value.
        /// </summary>
        public float MaxTShow { get; private set; }
        private float _MinT;
        public float MinT { get { return _MinT; } set { if (_MinT != value) { _MinT = value; MinTShow = ((int)(UnitTransfer.TempTransferF(_MinT, _TempUnit) * 10)) / 10f; NotifyPropertyChanged("MinTShow"); } } }         
        public Point MinTPos { get; set; }//最低温坐标
        public float MinTShow { get; private set; }
        private float _AvgT;
        public float AvgT { get { return _AvgT; } set
            {
                // In Delta format the incoming value is ignored. The difference of the two display
                // values is stored and announced on every set, even when it has not changed.
                if (dwFormat == (int)PictureAnalysisDLL.AnalyserType.Delta) { _AvgT = MaxTShow - MinTShow; AvgTShow = _AvgT; NotifyPropertyChanged("AvgTShow"); }
                else
                {
                    if (_AvgT != value) { _AvgT = value; AvgTShow = UnitTransfer.TempTransferF(_AvgT, _TempUnit); NotifyPropertyChanged("AvgTShow"); }
                }
            
            } }//中心温度
        public float AvgTShow { get; private set; }
        private int _TempUnit;
        /// <summary>
        /// Changing the unit recomputes all three display values from the stored raw temperatures
        /// and announces each of them. Assigning the current unit again does nothing.
        /// </summary>
        public int TempUnit { get { return _TempUnit; } set { if (_TempUnit != value) { _TempUnit = value; MaxTShow = UnitTransfer.TempTransferF(_MaxT, _TempUnit); MinTShow = UnitTransfer.TempTransferF(_MinT, _TempUnit);//当前温度单位
                    if (dwFormat == (int)PictureAnalysisDLL.AnalyserType.Delta) { _AvgT = MaxTShow - MinTShow; AvgTShow = _AvgT; }
                    else { AvgTShow = UnitTransfer.TempTransferF(_AvgT, _TempUnit); }
                NotifyPropertyChanged("MaxTShow");NotifyPropertyChanged("MinTShow");NotifyPropertyChanged("AvgTShow"); } } }
        public int AlarmType { get; set; }//报警类型(0:无报警；>0 高温报警；<0 低温报警)
        /// <summary>
        /// Both alarm thresholds start at float.MinValue until assigned, and changing them raises
        /// no notification.
        /// </summary>
        private float _HighAlarmT = float.MinValue;
        public float HighAlarmT { get { return _HighAlarmT; } set { if (_HighAlarmT != value) { _HighAlarmT = value; } } }//高温报警温度
        private float _LowAlarmT = float.MinValue;
        public float LowAlarmT { get { return _LowAlarmT; } set { if (_LowAlarmT != value) { _LowAlarmT = value; } } }//低温报警温度
        #endregion

        #region event
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers, no event is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
