using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelmeVik.MeasureControlLib
{
    /// <summary>
    /// What MeasureControl asks of each analyser it holds.
    /// </summary>
    public interface baseAnalyser
    {
        bool PositionChanged { get; }
        bool IsMouseOnControl { get; }
        bool IsInnerOperationOn { get; }

        event EventHandler OnAnalyserLoaded;
        event EventHandler OnAnalyserPositionChanged;
        event EventHandler OnInnerOperationStatusChanged;

        void SetSelected(bool selected);
        bool GetSelected();
        /// <summary>
        /// Data passes as object, so the caller and the analyser must agree on its runtime type.
        /// </summary>
        void SetData(object data);
        object GetData();
        void AddAnalyser(Grid parent, List<Point> pointList);
        void RemoveAnalyser(Grid parent);
        void MovePosition(Grid parent, int offsetX, int offsetY);
        bool IsPositionOnControl(Point point);
        Point[] GetAnalyserOrderPixels();
        Point[] GetAnalyserPixelsWithoutOrder();
        void EndMoveAnalyser();
        List<Point> GetAnalyserPosition();
        void setSpecialState(bool on);
        void SetLineColor();
    }
}
