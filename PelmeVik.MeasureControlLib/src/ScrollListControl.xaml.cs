using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelmeVik.ScrollListControlLib
{
    /// <summary>
    /// A vertical list of picture items. Only a window of LoadCount items is meant to hold its
    /// images; when scrolling leaves that window it moves and OnDataLoaded tells the owner which
    /// items left and which came in.
    /// </summary>
    public partial class ScrollListControl : UserControl
    {
        /// <summary>
        /// oriIndex is the old window start; count items from startIndex on are newly loaded, and
        /// as many leave the old window at its start (moving forward) or end (moving back).
        /// </summary>
        public delegate void DataLoadedEventHandler(object sender, int oriIndex, int startIndex, int count);

        public event DataLoadedEventHandler OnDataLoaded;

        public event EventHandler OnItemMouseDown;

        /// <summary>
        /// Height of one item, as the item style sets it.
        /// </summary>
        private const double ItemHeight = 80;

        private List<object> _items = new List<object>();
        private int _loadStart;

        public ScrollListControl()
        {
            InitializeComponent();
            MinLoadedCount = 42;
            MaxLoadedCount = 400;
            // The item selects itself on the press and marks it handled; this runs after that.
            list.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(list_MouseLeftButtonDown), true);
            // A release on an item stays in the list, so the page behind keeps the double-click candidate.
            list.MouseLeftButtonUp += list_MouseLeftButtonUp;
        }

        public int MinLoadedCount { get; set; }

        public int MaxLoadedCount { get; set; }

        /// <summary>
        /// Size of the loaded window: three screens of items, kept between MinLoadedCount and
        /// MaxLoadedCount. Fixed by LoadItems.
        /// </summary>
        public int LoadCount { get; private set; }

        public int itemsCount
        {
            get { return _items.Count; }
        }

        public int SelectIndex
        {
            get { return list.SelectedIndex; }
        }

        public Color SelectedColor
        {
            get { return ((SolidColorBrush)Resources["SelectedBrush"]).Color; }
            set { Resources["SelectedBrush"] = new SolidColorBrush(value); }
        }

        public object GetItem(int index)
        {
            return _items[index];
        }

        /// <summary>
        /// Takes the items and puts the window at the start; Refresh shows them.
        /// </summary>
        public void LoadItems(List<object> items)
        {
            _items = items;
            _loadStart = 0;
            int shown = (int)Math.Ceiling(ActualHeight / ItemHeight);
            LoadCount = Math.Max(MinLoadedCount, Math.Min(MaxLoadedCount, shown * 3));
        }

        public void Refresh()
        {
            list.ItemsSource = null;
            list.ItemsSource = _items;
        }

        public void Reset()
        {
            _items = new List<object>();
            _loadStart = 0;
            list.ItemsSource = null;
        }

        public void PreviewSelect()
        {
            if (list.SelectedIndex > 0)
            {
                list.SelectedIndex--;
                list.ScrollIntoView(list.SelectedItem);
            }
        }

        public void NextSelect()
        {
            if (list.SelectedIndex < list.Items.Count - 1)
            {
                list.SelectedIndex++;
                list.ScrollIntoView(list.SelectedItem);
            }
        }

        private void list_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ItemsControl.ContainerFromElement(list, e.OriginalSource as DependencyObject) != null && OnItemMouseDown != null)
            {
                OnItemMouseDown(this, EventArgs.Empty);
            }
        }

        private void list_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemsControl.ContainerFromElement(list, e.OriginalSource as DependencyObject) != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The list scrolls by items, so the offset is the first shown item.
        /// </summary>
        private void list_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            int first = (int)e.VerticalOffset;
            int shown = (int)Math.Ceiling(e.ViewportHeight);
            if (_items.Count <= LoadCount || (first >= _loadStart && first + shown <= _loadStart + LoadCount))
            {
                return;
            }

            // The window is centred on what is shown; a jump of a whole window or more replaces it.
            int start = Math.Max(0, Math.Min(first - (LoadCount - shown) / 2, _items.Count - LoadCount));
            int oriIndex = _loadStart;
            int count = Math.Min(Math.Abs(start - oriIndex), LoadCount);
            _loadStart = start;
            if (count > 0 && OnDataLoaded != null)
            {
                OnDataLoaded(this, oriIndex, start > oriIndex ? start + LoadCount - count : start, count);
            }
        }
    }
}
