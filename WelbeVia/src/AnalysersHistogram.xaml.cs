/*
 * Shows a vertical stack of HistogramControl items in HistogramContainer, each keyed by an integer
 * index kept in its Tag. Callers add, refresh and remove items by that index, and refresh and
 * remove act only on the first match. When an item raises its own exit event, the window reports
 * that item's index through onAnalyserHistogramRemoved, then drops the item. Removals the caller
 * requests raise no event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelbeVia
{
    /// <summary>
    /// AnalysersHistogram.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysersHistogram : Window
    {
        public delegate void onAnalyserHistogramRemovedHandler(int index);
        /// <summary>
        /// Backing delegate for the event; it stays null until something subscribes, so it is
        /// null-checked before being invoked.
        /// </summary>
        private onAnalyserHistogramRemovedHandler onAnalyserHistogramRemovedEvent;
        public event onAnalyserHistogramRemovedHandler onAnalyserHistogramRemoved
        {
            add
            {
                onAnalyserHistogramRemovedEvent += value;
            }
            remove
            {
                onAnalyserHistogramRemovedEvent -= value;
            }
        }

        public AnalysersHistogram()
        {
            InitializeComponent();
        }

        public void addAnalyserHistogram(int index, string title, int[] data)
        {
            HistogramControl item = new HistogramControl();
            item.onControlExit += item_onControlExit;

            item.HorizontalAlignment = HorizontalAlignment.Stretch;
            item.VerticalAlignment = VerticalAlignment.Top;
            // The first item gets no top margin and later ones get 10, which leaves a gap between
            // stacked items. Duplicate indices are not checked.
            if (HistogramContainer.Children.Count == 0)
            {
                item.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                item.Margin = new Thickness(0, 10, 0, 0);
            }

            item.Height = 100;
            item.Tag = index;
            HistogramContainer.Children.Add(item);
            // Forces a layout pass so the new item is arranged before refreshData runs.
            HistogramContainer.UpdateLayout();
            item.refreshData(title, data);
        }

        public void updateAnalyserHistogram(int index, string title, int[] data)
        {
            for (int count = 0; count < HistogramContainer.Children.Count; count++ )
            {
                // The Tag is cast to int, which holds because addAnalyserHistogram always stores
                // an int index.
                if ((HistogramContainer.Children[count] is HistogramControl) && ((int)((HistogramControl)HistogramContainer.Children[count]).Tag == index))
                {
                    ((HistogramControl)HistogramContainer.Children[count]).refreshData(title, data);
                    break;
                }
            }
        }

        public void removeAnalyserHistogram(int index)
        {
            for (int count = 0; count < HistogramContainer.Children.Count; count++)
            {
                if ((HistogramContainer.Children[count] is HistogramControl) && ((int)((HistogramControl)HistogramContainer.Children[count]).Tag == index))
                {
                    // Breaking right after RemoveAt avoids walking a collection whose indices have
                    // just shifted.
                    HistogramContainer.Children.RemoveAt(count);
                    break;
                }
            }
        }

        void item_onControlExit(object sender, EventArgs e)
        {
            for (int count = 0; count < HistogramContainer.Children.Count; count++)
            {
                if (HistogramContainer.Children[count].Equals(sender))
                {
                    // The handler runs while the item is still in the container.
                    if (onAnalyserHistogramRemovedEvent != null)
                    {
                        onAnalyserHistogramRemovedEvent((int)((HistogramControl)HistogramContainer.Children[count]).Tag);
                    }
                    HistogramContainer.Children.RemoveAt(count);
                    break;
                }
            }
        }

        public void removeAllAnalysersHistogram()
        {
            // Clears every item without raising onAnalyserHistogramRemoved.
            HistogramContainer.Children.Clear();
        }
    }
}
