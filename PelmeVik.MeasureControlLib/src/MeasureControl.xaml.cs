/*
 * A WPF user control that keeps an ordered list of analyser shapes drawn on its Layout panel and
 * turns mouse input into selecting and dragging them. A left-button press finds the analyser under
 * the pointer, moves the selection to it through SetSelectAnalyser, and starts a drag. Mouse moves
 * shift that analyser by the pointer delta, and button release or leaving the panel ends the drag.
 * _AnalyserControlList and _SelectIndex are the shared state. List positions are the indexes the
 * public methods take and the events report, and events from each analyser are raised again with
 * the sender's list index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelmeVik.MeasureControlLib
{
    using analyserTemplate;

    public partial class MeasureControl : UserControl
    {
        //the index of the selected analyser
        int _SelectIndex = -1;

        /// <summary>
        /// List order defines each analyser's index. RemoveAt shifts every later analyser down by
        /// one, so indexes held by callers go stale after a removal.
        /// </summary>
        List<baseAnalyser> _AnalyserControlList = new List<baseAnalyser>();

        /// <summary>
        /// Set by a left-button press while an analyser is selected. Cleared by left-button up,
        /// right-button up or mouse leave. While it is set, MouseMove drags the selected analyser.
        /// </summary>
        bool _DragAnalyser;
        /// <summary>
        /// Pointer position in Layout coordinates from the previous mouse event, so each move
        /// applies only the step since then.
        /// </summary>
        Point _InitialPos;

        #region public event
        /// <summary>
        /// Carries the list index of the analyser that moved, or -1 if the sender is no longer in
        /// the list.
        /// </summary>
        public event PositionMoveEventHander OnAnalyserPositionChanged;
        /// <summary>
        /// Raised with null arguments when a drag starts or ends and whenever any analyser reports
        /// an inner-operation change.
        /// </summary>
        public event EventHandler OnInnerOperationStatusChanged;
        public event EventHandler OnAnalyserSelectionChanged;
        public event AnalyserLoadedEventHander OnAnalyserLoaded;
        #endregion

        public MeasureControl()
        {
            InitializeComponent();
        }

        #region Event Handler

        /// <summary>
        /// Selection follows the pointer: the hovered index, or -1 over empty space, is compared
        /// with the current selection. Clicking empty space therefore deselects and raises the
        /// selection event, and no drag starts because _SelectIndex is then -1.
        /// </summary>
        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int beforeSelIndex = GetCurrAnalyserIndex();
            if (beforeSelIndex != _SelectIndex)
            {
                    SetSelectAnalyser(beforeSelIndex);

                if (OnAnalyserSelectionChanged != null)
                    OnAnalyserSelectionChanged(this, null);
            }

            if (_SelectIndex != -1)
            {
                _InitialPos = e.GetPosition(Layout);
                _DragAnalyser = true;
                if (OnInnerOperationStatusChanged != null)
                {
                    OnInnerOperationStatusChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored silently.
        /// </summary>
        public void SetSpecialState(int index,bool on)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                _AnalyserControlList[index].setSpecialState(on);
            }
        }

        /// <summary>
        /// AnalyserGlobal.lineColor is shared by all analysers, and SetLineColor takes no argument,
        /// so the global is updated before the loop. Every analyser is refreshed even when the
        /// colour is unchanged.
        /// </summary>
        public void ChangeLineColor(System.Windows.Media.Color color)
        {
            // Check if the color is changed
            if (color != AnalyserGlobal.lineColor)
                AnalyserGlobal.lineColor = color;

            // Change color for each analyser
            for (int i = 0; i < _AnalyserControlList.Count;i++ )
            {
                _AnalyserControlList[i].SetLineColor();
            }
        }

        /// <summary>
        /// EndMoveAnalyser runs only when the analyser reports PositionChanged, so a click without
        /// movement skips it. The status event still fires.
        /// </summary>
        private void Layout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_DragAnalyser)
            {
                baseAnalyser ball = _AnalyserControlList[_SelectIndex];
                if (ball.PositionChanged)
                {
                    ball.EndMoveAnalyser();
                }
                _DragAnalyser = false;
                if (OnInnerOperationStatusChanged != null)
                {
                    OnInnerOperationStatusChanged(this, null);
                }
            }
        }

        /// <summary>
        /// The right button clears the drag flag without calling EndMoveAnalyser. It raises the
        /// status event even when no drag was active.
        /// </summary>
        private void Layout_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            _DragAnalyser = false;
            if (OnInnerOperationStatusChanged != null)
            {
                OnInnerOperationStatusChanged(this, null);
            }
        }

        private void Layout_MouseMove(object sender, MouseEventArgs e)
        {
            if (_DragAnalyser)
            {
                Point curPos = e.GetPosition(Layout);
                baseAnalyser ball = _AnalyserControlList[_SelectIndex];
                // Deltas are truncated toward zero. For example, a move from (10,10) to (13.7,8.2)
                // shifts the analyser by (3,-1), and the dropped fractions are not carried into
                // the next move.
                ball.MovePosition(Layout, (int)(curPos.X - _InitialPos.X), (int)(curPos.Y - _InitialPos.Y));
                // The base point advances to the raw position, not the truncated one, so sub-pixel
                // remainders are lost rather than built up.
                _InitialPos = curPos;
            }
        }

        private void Layout_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the panel ends a drag as if the button were released. Passing null is fine
            // because the handler never reads its event arguments.
            Layout_MouseLeftButtonUp(sender, null);
        }

        #endregion

        #region Getters/Selectors

        /// <summary>
        /// True while dragging. Otherwise it defers to the analyser under the pointer, which may
        /// not be the selected one.
        /// </summary>
        public bool IsInnerOperationOn
        {
            get
            {
                if (_DragAnalyser)
                {
                    return true;
                }
                int curAnalyserIndex = GetCurrAnalyserIndex();
                if (curAnalyserIndex != -1)
                {
                    return _AnalyserControlList[curAnalyserIndex].IsInnerOperationOn;
                }
                return false;
            }
        }

        // Function to determine the hit-anlayser(s) of a point
        List<int> HitTestControlIndexList=new List<int>();
        /// <summary>
        /// Returns the same list instance on every call, cleared and refilled. A result kept from
        /// an earlier call changes underneath the caller. Every overlapping analyser is included,
        /// in ascending index order.
        /// </summary>
        public List<int> IsPositionOnControl(Point point)
        {
            // Clear the back-hit indexes
            HitTestControlIndexList.Clear();

            for (int i = 0; i < _AnalyserControlList.Count; i++)
            {
                if (_AnalyserControlList[i].IsPositionOnControl(point))
                    HitTestControlIndexList.Add(i);
            }
            return HitTestControlIndexList;
        }

        #region Analyser getter

        /// <summary>
        /// One pixel array per analyser, in list order, always in the ordered form.
        /// </summary>
        public List<Point[]> GetAnalysersRegion()
        {
            List<Point[]> allAnalysersRegion = new List<Point[]>();
            for (int i = 0; i < _AnalyserControlList.Count; i++)
            {
                allAnalysersRegion.Add(_AnalyserControlList[i].GetAnalyserOrderPixels());
            }
            return allAnalysersRegion;
        }

        /// <summary>
        /// Returns null for an out-of-range index. forcedOrder chooses between the ordered and
        /// unordered pixel forms.
        /// </summary>
        public Point[] GetAnalyserRegion(int index,bool forcedOrder=true)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                if (forcedOrder)
                     return _AnalyserControlList[index].GetAnalyserOrderPixels();
                else return _AnalyserControlList[index].GetAnalyserPixelsWithoutOrder();
            }
            return null;
        }

        public int GetAnalysersCount()
        {
            return _AnalyserControlList.Count;
        }

        /// <summary>
        /// One vertex list per analyser, in list order.
        /// </summary>
        public List<List<Point>> GetAnalysersVertex()
        {
            List<List<Point>> allAnalysers = new List<List<Point>>();
            for (int i = 0; i < _AnalyserControlList.Count; i++)
            {
                allAnalysers.Add(_AnalyserControlList[i].GetAnalyserPosition());
            }
            return allAnalysers;
        }

        /// <summary>
        /// Returns null for an out-of-range index.
        /// </summary>
        public List<Point> GetAnalyserVertex(int index)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                return _AnalyserControlList[index].GetAnalyserPosition();
            }
            return null;
        }
        #endregion
        #region Analyser setter
        /// <summary>
        /// Selecting the already-selected index, or deselecting one that is not selected, does
        /// nothing and raises no event. Any out-of-range index, including a negative one, clears
        /// the current selection. Passing false for triggerSelectionChangeEvent changes the
        /// selection without notifying listeners.
        /// </summary>
        public void SetAnalyserState(short index, bool selected,bool triggerSelectionChangeEvent=true)
        {
            if (index >= 0 && index < _AnalyserControlList.Count)
            {
                if (selected)
                {
                    if (index!=_SelectIndex)
                    {
                        
                            SetSelectAnalyser(index);

                        if (triggerSelectionChangeEvent&&OnAnalyserSelectionChanged != null)
                            OnAnalyserSelectionChanged(this, null);
                    }
                }
                else
                {
                    if (index == _SelectIndex)
                    {
                        SetSelectAnalyser(-1);
                        if (triggerSelectionChangeEvent && OnAnalyserSelectionChanged != null)
                            OnAnalyserSelectionChanged(this, null);
                    }
                }
            }
            else // If the index is invalid AND the _SelectIndex is set,unselect it
            {
                if(_SelectIndex!=-1){
                        SetSelectAnalyser(-1);

                    if (triggerSelectionChangeEvent && OnAnalyserSelectionChanged != null)
                        OnAnalyserSelectionChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Asks each analyser for its own flag instead of reading _SelectIndex, and returns the
        /// first one flagged, or -1.
        /// </summary>
        public int GetSelectedAnalyserIndex()
        {
            for (int i = 0; i < _AnalyserControlList.Count; i++)
            {
                if (_AnalyserControlList[i].GetSelected())
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
        #endregion
        #region Analyser operators(Add/Remove/...)
        public void AddAnalysers(List<AnalyserFormat> analysers)
        {
            for (int i = 0; i < analysers.Count; i++)
            {
                AddAnalyser(analysers[i]);
            }
        }

        /// <summary>
        /// An unrecognised type leaves newAnalyser null, so nothing is added.
        /// </summary>
        public void AddAnalyser(AnalyserFormat analyserInfo)
        {
            baseAnalyser newAnalyser =null;
            switch (analyserInfo.type)
            {
                case AnalyserType.Spot://If it's point type
                    newAnalyser=new AnalyserSpot();
                    break;
                case AnalyserType.Rect: // If it's rect type
                    newAnalyser = new AnalyserRect();
                    break;
                case AnalyserType.Circle: // If it's circle type
                    newAnalyser = new AnalyserCircle();
                    break;
                case AnalyserType.Line: // If it's line type
                    newAnalyser = new AnalyserLine();
                    break;
                case AnalyserType.Polygon: // If it's polygon type
                    newAnalyser = new AnalyserPolygon();
                    break;
                case AnalyserType.DeltaTwo:
                    newAnalyser = new AnalyserDelta();
                    break;
            }

            if (newAnalyser!=null)
            {
                // The analyser is listed and its handlers attached before it is put on Layout.
                // Events it raises while being added therefore resolve to a valid index through
                // IndexOf.
                _AnalyserControlList.Add(newAnalyser);

                newAnalyser.OnAnalyserLoaded += new EventHandler(analyser_OnAnalyserLoaded);
                newAnalyser.OnAnalyserPositionChanged+=new EventHandler(analyser_OnAnalyserPositionChanged);
                newAnalyser.OnInnerOperationStatusChanged+=new EventHandler(analyser_OnInnerOperationStatusChanged);
                newAnalyser.AddAnalyser(this.Layout,analyserInfo.points);
            }
        }

        /// <summary>
        /// No bounds check here, so an invalid index throws from the List indexer.
        /// </summary>
        public object GetAnalyserData(int index)
        {
            baseAnalyser analyser = _AnalyserControlList[index];
            return analyser.GetData();
        }

        /// <summary>
        /// No bounds check here, so an invalid index throws from the List indexer.
        /// </summary>
        public void SetAnalyserData(int index, object data)
        {
            baseAnalyser analyser = _AnalyserControlList[index];
            analyser.SetData(data);
        }

        /// <summary>
        /// Removes only the selected analyser, from the panel first and then from the list. No
        /// selection-changed event is raised.
        /// </summary>
        public bool RemoveCurrentAnalyser()
        {
            if (_SelectIndex != -1)
            {
                baseAnalyser curAnalyser = _AnalyserControlList[_SelectIndex];
                curAnalyser.RemoveAnalyser(this.Layout);
                _AnalyserControlList.RemoveAt(_SelectIndex);
                _SelectIndex = -1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empties Layout.Children in one step instead of calling RemoveAnalyser on each analyser.
        /// No selection-changed event is raised, and it returns false when the list was already
        /// empty.
        /// </summary>
        public bool ClearAllAnalysers()
        {
            if (_AnalyserControlList.Count > 0)
            {
                _AnalyserControlList.Clear();
                Layout.Children.Clear();
                _SelectIndex = -1;
                return true;
            }
            return false;
        }
        #endregion
        #region private
        /// <summary>
        /// The order matters because ResetAnalyser reads _SelectIndex. The old analyser must be
        /// deselected before the field is overwritten. Passing -1 only deselects.
        /// </summary>
        private void SetSelectAnalyser(int index)
        {
            if (_SelectIndex != -1)
                this.ResetAnalyser();
            _SelectIndex = index;
            if (_SelectIndex != -1)
                this.SetAnalyser();
        }

        private void SetAnalyser()
        {
            baseAnalyser curAnalyser = _AnalyserControlList[_SelectIndex];
            curAnalyser.SetSelected(true);
        }
        private void ResetAnalyser()
        {
            baseAnalyser curAnalyser = _AnalyserControlList[_SelectIndex];
            curAnalyser.SetSelected(false);
        }

        /// <summary>
        /// The analyser's inner-operation change is passed on as a position change with that
        /// analyser's index, since adding or deleting a point moves it, then as this control's
        /// OnInnerOperationStatusChanged.
        /// </summary>
        void analyser_OnInnerOperationStatusChanged(object sender, EventArgs e)
        {
            if (OnAnalyserPositionChanged != null)
            {
                baseAnalyser analyser = sender as baseAnalyser;
                // An inner operation such as adding or deleting a point changes the shape, so it
                // is also reported as a position change.
                OnAnalyserPositionChanged(this, _AnalyserControlList.IndexOf(analyser));
            }
            if (OnInnerOperationStatusChanged != null)
            {
                OnInnerOperationStatusChanged(this, null);
            }
        }
        /// <summary>
        /// Raises the analyser's move again with its current list index.
        /// </summary>
        void analyser_OnAnalyserPositionChanged(object sender, EventArgs e)
        {
            if (OnAnalyserPositionChanged != null)
            {
                baseAnalyser analyser = sender as baseAnalyser;
                OnAnalyserPositionChanged(this, _AnalyserControlList.IndexOf(analyser));
            }
        }
        /// <summary>
        /// Raises the analyser's loaded notification again with its list index.
        /// </summary>
        void analyser_OnAnalyserLoaded(object sender, EventArgs e)
        {
            if (OnAnalyserLoaded!=null)
            {
                baseAnalyser analyser = sender as baseAnalyser;
                OnAnalyserLoaded(this, _AnalyserControlList.IndexOf(analyser));
            }
        }
        /// <summary>
        /// When analysers overlap, the first in list order whose IsMouseOnControl is true wins.
        /// Returns -1 when the pointer is over none.
        /// </summary>
        private int GetCurrAnalyserIndex()
        {
            for (int i=0;i<_AnalyserControlList.Count;i++)
            {
                if (_AnalyserControlList[i].IsMouseOnControl)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }
}
