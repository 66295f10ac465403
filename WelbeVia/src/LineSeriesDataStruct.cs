/*
 * Holds one chart point, a long X and a double Y, and raises PropertyChanged for bindings.
 * YWithUnit and showTxt are derived from Y through UnitTransfer using TempUnit. YWithUnit is
 * computed on every read. showTxt is recomputed only when visible changes, so later changes to Y
 * or TempUnit leave it holding the older text.
 */
using System;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace WelbeVia
{
    public class LineSeriesDataStruct : INotifyPropertyChanged
    {
        private long _X;
        public long X
        {
            get { return _X; }
            set
            {
                if (_X != value)
                {
                    _X = value;
                    NotifyPropertyChanged("X");
                }
            }
        }

        private double _Y;
        public double Y
        {
            get { return _Y; }
            set
            {
                if (_Y != value)
                {
                    _Y = value;
                    NotifyPropertyChanged("Y");
                    // YWithUnit has no field of its own, so a change to Y must also notify its
                    // dependents.
                    NotifyPropertyChanged("YWithUnit");
                }
            }
        }
        public double YWithUnit
        {
            get { return UnitTransfer.TempTransferF(Y, TempUnit); }
        }

        private Visibility _visible = Visibility.Collapsed;
        public Visibility visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    // The text is filled from Y and TempUnit as they are when visibility changes,
                    // and stays null until the first change away from Collapsed.
                    showTxt = UnitTransfer.TempTransferTempS(Y, TempUnit);
                    NotifyPropertyChanged("visible");
                    NotifyPropertyChanged("showTxt");
                }
            }
        }
        public string showTxt { get; private set; }

        /// <summary>
        /// Assigning TempUnit raises no notification, so bound YWithUnit values refresh only on the
        /// next Y change.
        /// </summary>
        public int TempUnit { get; set; }

        public Brush pointColor { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
