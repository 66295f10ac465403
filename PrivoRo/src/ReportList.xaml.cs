/*
 * A WPF user control that shows an editable two-column key/value table under a title, which a
 * surrounding designer can select, drag, resize by its corners and restyle through a ReportMenu.
 * The table's content is held twice: as TextBox rows in ItemsPanel and as a parallel list of
 * key/value structs. The focus handlers, UpdateData, AddEmptyItem and deleteItem keep the two in
 * step by position. Empty cells show an italic hint from resources, and italic style is the marker
 * that a cell holds no real data. MovePosition acts only after a mouse-down on the control has
 * chosen a move mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Media.Effects;

namespace PrivoRo {
    public partial class ReportList : UserControl,baseControl {
        /// <summary>
        /// Smallest width or height that the resize branches of MovePosition will clamp to; it is
        /// used for both axes.
        /// </summary>
        private const int LeastWidth = 2;
        /// <summary>
        /// Created by getMenu on its first call and reused after that.
        /// </summary>
        private ReportMenu _menu;
        /// <summary>
        /// Title text as last typed or loaded; it becomes the single key of the dictionary returned
        /// by GetData.
        /// </summary>
        private String _ItemsParent = "";
        /// <summary>
        /// Model of the rows. Entry i matches ItemsPanel child 2*i, because every row StackPanel is
        /// followed by a separator Rectangle. Cells that show a hint are stored as empty strings.
        /// </summary>
        private List<DataFormat> _ItemsChild = new List<DataFormat>();
        public enum ReportTableType { None,Param, Analysers };
        /// <summary>
        /// Current table type; it is changed through TableType, which also retitles and renames the
        /// control.
        /// </summary>
        ReportTableType mTableType = ReportTableType.None;
        public ReportList() {
            InitializeComponent();
        }
        /// <summary>
        /// On first load, a table with no rows gets one placeholder row, so the getters that read
        /// ItemsPanel.Children[0] (RowHeight, FontSize, FontBold, getMenu) find a row to inspect.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (_ItemsChild.Count == 0) {
                ClearData();
                AddEmptyItem();
            }
        }
        /// <summary>
        /// Splits the available width evenly between the key and value columns after leaving room
        /// for the vertical divider. For example, an ActualWidth of 301 and a divider 1 wide give
        /// each TextBox a width of 150. Separator Rectangles are not resized, because only
        /// StackPanel children are visited.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            double width = (this.ActualWidth - VerticalSplit.ActualWidth) / 2;
            ItemsPanel.Width = this.ActualWidth;
            for (int i = 0; i < ItemsPanel.Children.Count; i++) {
                if (ItemsPanel.Children[i] is StackPanel) {
                    for (int j = 0; j < ((StackPanel)ItemsPanel.Children[i]).Children.Count; j++) {
                        ((FrameworkElement)((StackPanel)ItemsPanel.Children[i]).Children[j]).Width = width;
                    }
                }
            }
            
            // The divider starts just under the title and the horizontal split line and runs the
            // height of the rows, so it stays between the columns after a resize.
            VerticalSplit.Margin = new Thickness(0, Title.ActualHeight + HorizentalSplit.Height, 0, 0);
            VerticalSplit.Height = ItemsPanel.ActualHeight;
        }
        /// <summary>
        /// Keeps the title key in step with edits, so GetData reports the title the user sees.
        /// </summary>
        private void Title_TextChanged(object sender, TextChangedEventArgs e) {
            _ItemsParent = Title.Text;
        }
        /// <summary>
        /// Key/value pair for one row. Because it is a struct, code that changes a field reads the
        /// list entry into a local, edits it and writes it back; C# does not allow assigning a
        /// field of a struct returned by a list indexer.
        /// </summary>
        struct DataFormat {
            public string key;
            public string value;
        };
        public double TitleHeight {
            get {
                return Title.ActualHeight;
            }
        }
        /// <summary>
        /// Height of the first row's key cell, so it needs at least one row in ItemsPanel.
        /// </summary>
        public double RowHeight {
            get {
                StackPanel s = ItemsPanel.Children[0] as StackPanel;
                return ((TextBox)s.Children[0]).ActualHeight;
            }
        }
        /// <summary>
        /// Returns a one-entry dictionary whose key is the title text and whose value is the rows
        /// in display order, with hint cells given as empty strings. Each call builds a new
        /// dictionary from the current model.
        /// </summary>
        public Dictionary<string, List<KeyValuePair<string, string>>> GetData() {
            Dictionary<string, List<KeyValuePair<string, string>>> data = new Dictionary<string, List<KeyValuePair<string, string>>>();
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < _ItemsChild.Count; i++) {
                list.Add(new KeyValuePair<string, string>(_ItemsChild[i].key, _ItemsChild[i].value));
            }
            data.Add(_ItemsParent, list);
            return data;
        }
        /// <summary>
        /// Empties both the model and the visual rows. It leaves the table with no rows, so callers
        /// that need a row afterwards add one, as the Loaded handler and LoadData do.
        /// </summary>
        public void ClearData() {
            _ItemsChild.Clear();
            Title.SetResourceReference(TextBlock.TextProperty, "PrivoRo_ReportList_Title_Text");
            ItemsPanel.Children.Clear();
        }
        /// <summary>
        /// Sets one cell from the menu. Index 0 is the title, and index n (n &gt;= 1) is the value
        /// cell of row n-1. For example, menuIndex 3 becomes row 2, whose StackPanel is ItemsPanel
        /// child 4. Returns false and changes nothing when that row does not exist.
        /// </summary>
        public bool UpdateData(int menuIndex, string data) {
            bool success = false;
            if (menuIndex == 0) {
                Title.Text = data;
                success = true;
            } else {
                menuIndex--;
                // The row index is doubled because each row StackPanel is followed by a separator
                // Rectangle in ItemsPanel.
                if (ItemsPanel.Children.Count > menuIndex * 2) {
                    StackPanel s = ItemsPanel.Children[menuIndex * 2] as StackPanel;
                    ((TextBox)s.Children[1]).Text = data;
                    DataFormat df = _ItemsChild[menuIndex];
                    df.value = data;
                    _ItemsChild[menuIndex] = df;
                    success = true;
                }
            }
            return success;
        }
        /// <summary>
        /// LoadData sets this to true, and a change through TableType clears it when localized
        /// titles are available.
        /// </summary>
        public bool DataLoaded { set; get; }
        /// <summary>
        /// Replaces the whole table with the given title and pairs. It builds one row StackPanel
        /// plus one separator per pair, so the model and ItemsPanel keep their 1:2 index ratio.
        /// Cells built here use normal style, so even an empty key or value counts as real text
        /// until it loses focus while empty. An empty list still ends with one placeholder row.
        /// </summary>
        public void LoadData(string key, List<KeyValuePair<string, string>> data) {
            ClearData();
            _ItemsParent = key;
            // A fresh list replaces the one that ClearData just emptied.
            _ItemsChild = new List<DataFormat>();
            Title.Text = key;
            Title.Foreground = new SolidColorBrush((Color)this.Resources["TitleFontColor"]);
            for (int i = 0; i < data.Count; i++) {
                _ItemsChild.Add(new DataFormat() { key = data[i].Key, value = data[i].Value });//初始化body
                //构建元素
                StackPanel rowPanel = new StackPanel();
                rowPanel.Orientation = Orientation.Horizontal;
                TextBox tb = new TextBox();
                tb.Foreground = new SolidColorBrush(Colors.Black);
                tb.Background = new SolidColorBrush(Colors.Red);
                tb.Text = data[i].Key;
                tb.Background = null;
                tb.BorderBrush = null;
                tb.BorderThickness = new Thickness(0);
                tb.VerticalAlignment = VerticalAlignment.Top;
                tb.HorizontalAlignment = HorizontalAlignment.Left;
                // Column width is half of the data area left after the vertical divider, matching
                // what the SizeChanged handler applies.
                tb.Width = (DataPanel.ActualWidth - VerticalSplit.ActualWidth) / 2;
                tb.FontStyle = FontStyles.Normal;
                // The key cell's lost-focus handler writes the key field and the value cell's
                // handler writes the value field; both cells share the GotFocus handler that
                // clears a hint.
                tb.GotFocus += new RoutedEventHandler(tb_GotFocus);
                tb.LostFocus += new RoutedEventHandler(tbKey_LostFocus);
                rowPanel.Children.Add(tb);
                tb = new TextBox();
                tb.Foreground = new SolidColorBrush(Colors.Black);
                tb.Text = data[i].Value;
                tb.Background = null;
                tb.BorderBrush = null;
                tb.BorderThickness = new Thickness(0);
                tb.VerticalAlignment = VerticalAlignment.Top;
                tb.HorizontalAlignment = HorizontalAlignment.Left;
                tb.Width = (DataPanel.ActualWidth - VerticalSplit.ActualWidth) / 2;
                tb.FontStyle = FontStyles.Normal;
                tb.GotFocus += new RoutedEventHandler(tb_GotFocus);
                tb.LostFocus += new RoutedEventHandler(tbValue_LostFocus);
                rowPanel.Children.Add(tb);
                ItemsPanel.Children.Add(rowPanel);//加入Items面板
                // Each row is followed by a one-unit separator line; deleteItem and the index
                // arithmetic in the focus handlers depend on this pairing.
                Rectangle rect = new Rectangle();
                rect.Stroke = new SolidColorBrush((Color)this.Resources["LineColor"]);
                rect.VerticalAlignment = VerticalAlignment.Top;
                rect.Height = 1;
                ItemsPanel.Children.Add(rect);
            }
            // Forces a layout pass, so ItemsPanel.ActualHeight includes the new rows before the
            // divider is stretched to it.
            DataPanel.UpdateLayout();
            VerticalSplit.Height = ItemsPanel.ActualHeight;
            // The placeholder row is added after the layout pass above; AddEmptyItem runs its own
            // layout pass and stretches the divider again.
            if (data.Count == 0) {
                AddEmptyItem();
            }
            DataLoaded = true;
        }
        private void Add_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            AddEmptyItem();
        }
        /// <summary>
        /// Appends a placeholder row. Both cells show localized hint text in italic, which marks
        /// them as empty, and the model gets a matching entry with an empty key and value. The row
        /// goes after all existing rows, so its model index is the old count.
        /// </summary>
        public void AddEmptyItem() {
            StackPanel rowPanel = new StackPanel();
            rowPanel.Orientation = Orientation.Horizontal;
            TextBox tb = new TextBox();
            tb.Foreground = new SolidColorBrush((Color)this.Resources["ContentFontColor"]);
            // Bound by resource reference, so the hint follows the active resource dictionary; Tag
            // keeps a copy of the hint text as resolved at this moment.
            tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Key_Text");
            tb.Tag = tb.Text;
            tb.Background = null;
            tb.BorderBrush = null;
            tb.BorderThickness = new Thickness(0);
            tb.VerticalAlignment = VerticalAlignment.Top;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.Width = (DataPanel.ActualWidth - VerticalSplit.ActualWidth) / 2;
            // Italic is the flag that tb_GotFocus and the lost-focus handlers test to tell a hint
            // from user text.
            tb.FontStyle = FontStyles.Italic;
            tb.GotFocus += new RoutedEventHandler(tb_GotFocus);
            tb.LostFocus += new RoutedEventHandler(tbKey_LostFocus);
            rowPanel.Children.Add(tb);
            tb = new TextBox();
            tb.Foreground = new SolidColorBrush((Color)this.Resources["ContentFontColor"]);
            tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Value_Text");
            tb.Tag = tb.Text;
            tb.Background = null;
            tb.BorderBrush = null;
            tb.BorderThickness = new Thickness(0);
            tb.VerticalAlignment = VerticalAlignment.Top;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.Width = (DataPanel.ActualWidth - VerticalSplit.ActualWidth) / 2;
            tb.FontStyle = FontStyles.Italic;
            tb.GotFocus += new RoutedEventHandler(tb_GotFocus);
            tb.LostFocus += new RoutedEventHandler(tbValue_LostFocus);
            rowPanel.Children.Add(tb);
            ItemsPanel.Children.Add(rowPanel);//加入Items面板
            
            Rectangle rect = new Rectangle();
            rect.Stroke = new SolidColorBrush((Color)this.Resources["LineColor"]);
            rect.VerticalAlignment = VerticalAlignment.Top;
            rect.Height = 1;
            ItemsPanel.Children.Add(rect);
            _ItemsChild.Add(new DataFormat() { key = "", value = "" });
            // Same layout pass and divider stretch as in LoadData.
            DataPanel.UpdateLayout();
            VerticalSplit.Height = ItemsPanel.ActualHeight;
        }
        /// <summary>
        /// Removes the last row: the final two ItemsPanel children are that row's StackPanel and
        /// its separator, and the last model entry goes with them. It does nothing when the model
        /// is empty.
        /// </summary>
        private void deleteItem() {
            if (_ItemsChild.Count > 0) {
                // With 3 rows (6 children) this removes children 4 and 5, which are the last row
                // and its separator.
                ItemsPanel.Children.RemoveRange(ItemsPanel.Children.Count - 2, 2);
                _ItemsChild.RemoveAt(_ItemsChild.Count - 1);
                DataPanel.UpdateLayout();
                VerticalSplit.Height = ItemsPanel.ActualHeight;
            }
        }
        /// <summary>
        /// When a key cell loses focus while empty, this restores the italic hint. It then records
        /// the key in the model, storing "" for a hint so that hint text never reaches GetData.
        /// </summary>
        private void tbKey_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tb = sender as TextBox;
            if (tb.Text == string.Empty) {
                tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Key_Text");
                tb.FontStyle = FontStyles.Italic;
                tb.Foreground = new SolidColorBrush((Color)this.Resources["ContentFontColor"]);
            }
            // Row panels sit at even positions, so halving the position gives the model index; for
            // example, the StackPanel at child 6 maps to entry 3.
            int index = ItemsPanel.Children.IndexOf((StackPanel)tb.Parent);
            DataFormat df = _ItemsChild[index / 2];
            // The style decides, not the text: italic means the cell shows the hint, so an empty
            // key is stored.
            if (tb.FontStyle == FontStyles.Italic) {
                df.key = "";
            } else {
                df.key = tb.Text;
            }
            _ItemsChild[index / 2] = df;
        }
        /// <summary>
        /// Same flow as tbKey_LostFocus, applied to the value cell with the value hint and the
        /// value field.
        /// </summary>
        private void tbValue_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tb = sender as TextBox;
            if (tb.Text == string.Empty) {
                tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Value_Text");
                tb.FontStyle = FontStyles.Italic;
                tb.Foreground = new SolidColorBrush((Color)this.Resources["ContentFontColor"]);
            }
            int index = ItemsPanel.Children.IndexOf((StackPanel)tb.Parent);
            DataFormat df = _ItemsChild[index / 2];
            if (tb.FontStyle == FontStyles.Italic) {
                df.value = "";
            } else {
                df.value = tb.Text;
            }
            _ItemsChild[index / 2] = df;
        }
        /// <summary>
        /// On focus, a cell that still shows its italic hint is emptied and switched to normal
        /// black text so typing starts fresh. A cell with real text keeps it.
        /// </summary>
        private void tb_GotFocus(object sender, RoutedEventArgs e) {
            TextBox tb = sender as TextBox;
            if (tb.FontStyle == FontStyles.Italic) {
                // Assigning Text replaces the resource reference set for the hint, so later
                // resource changes no longer touch this cell until the hint is restored on lost
                // focus.
                tb.Text = string.Empty;
                tb.FontStyle = FontStyles.Normal;
                tb.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        #region Move
        /// <summary>
        /// Selection is read from the visibility of the top-left handle alone. Setting it to true
        /// shows all four corner handles, raises the control through Canvas.ZIndex 1 and lets the
        /// title and rows take mouse input. Setting it to false hides the handles, drops ZIndex to
        /// 0 and stops hit testing on the title and rows.
        /// </summary>
        public bool Selected {
            get {
                if (Left_Top.Visibility == System.Windows.Visibility.Visible) {
                    return true;
                } else {
                    return false;
                }
            }
            set {
                if (value) {
                    Left_Top.Visibility = System.Windows.Visibility.Visible;
                    Right_Top.Visibility = System.Windows.Visibility.Visible;
                    Left_Bottom.Visibility = System.Windows.Visibility.Visible;
                    Right_Bottom.Visibility = System.Windows.Visibility.Visible;
                    this.SetValue(Canvas.ZIndexProperty, 1);
                    Title.IsHitTestVisible = true;
                    ItemsPanel.IsHitTestVisible = true;

                } else {
                    Left_Top.Visibility = System.Windows.Visibility.Hidden;
                    Right_Top.Visibility = System.Windows.Visibility.Hidden;
                    Left_Bottom.Visibility = System.Windows.Visibility.Hidden;
                    Right_Bottom.Visibility = System.Windows.Visibility.Hidden;
                    this.SetValue(Canvas.ZIndexProperty, 0);
                    Title.IsHitTestVisible = false;
                    ItemsPanel.IsHitTestVisible = false;
                   
                }
            }
        }
        /// <summary>
        /// Which part of the control a drag acts on; Layout_MouseLeftButtonDown sets it and
        /// MovePosition reads it.
        /// </summary>
        private enum MoveType {
            None, WholeMove, Left_Top, Left_Bottom, Right_Top, Right_Bottom
        }
        MoveType _CurrMoveType = MoveType.None;
        /// <summary>
        /// Applies one drag step of offsetX, offsetY to a control placed in the parent Grid by its
        /// left and top margin. It translates the whole control or moves one corner, first clamping
        /// each offset so the control stays inside the parent and no side shrinks below LeastWidth.
        /// The right and bottom edges are limited to ActualWidth - 1 and ActualHeight - 1, and the
        /// left and top edges to 0. It does nothing while the mode is None.
        /// </summary>
        public void MovePosition(Grid parent, double offsetX, double offsetY) {
            if (_CurrMoveType != MoveType.None) {
                if (_CurrMoveType == MoveType.WholeMove) {
                    // Example: with a parent ActualWidth of 500, a left margin of 400 and a Width
                    // of 90, an offsetX of 20 would put the right edge at 510, past 499, so
                    // offsetX becomes 499 - 400 - 90 = 9.
                    if (this.Margin.Left + this.Width + offsetX > parent.ActualWidth - 1) {
                        offsetX = parent.ActualWidth - 1 - this.Margin.Left - this.Width;
                    } else if (this.Margin.Left + offsetX < 0) {
                        offsetX = -this.Margin.Left;
                    }
                    if (this.Margin.Top + this.Height + offsetY > parent.ActualHeight - 1) {
                        offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
                    } else if (this.Margin.Top + offsetY < 0) {
                        offsetY = -this.Margin.Top;
                    }
                    this.Margin = new Thickness(this.Margin.Left + offsetX, this.Margin.Top + offsetY, 0, 0);
                } else if (_CurrMoveType == MoveType.Left_Top) {
                    // Clamp order: stop at the parent's left edge, cap the shrink at Width -
                    // LeastWidth, then ignore a step that would leave 4 or less. With Width 10, an
                    // offsetX of 7 leaves 3 and is dropped to 0, while an offsetX of 9 exceeds 8
                    // and is clamped to leave exactly 2.
                    if (this.Margin.Left + offsetX < 0) {
                        offsetX = -this.Margin.Left;
                    } else if (offsetX > (this.Width - LeastWidth)) {
                        offsetX = (this.Width - LeastWidth);
                    } else if (this.Width - offsetX <= LeastWidth + 2) {
                        offsetX = 0;
                    }
                    if (this.Margin.Top + offsetY < 0) {
                        offsetY = -this.Margin.Top;
                    } else if (offsetY > (this.Height - LeastWidth)) {
                        offsetY = (this.Height - LeastWidth);
                    } else if (this.Height - offsetY <= LeastWidth + 2) {
                        offsetY = 0;
                    }
                    this.Margin = new Thickness(this.Margin.Left + offsetX, this.Margin.Top + offsetY, 0, 0);
                    this.Width -= offsetX;
                    this.Height -= offsetY;
                } else if (_CurrMoveType == MoveType.Left_Bottom) {
                    if (this.Margin.Left + offsetX < 0) {
                        offsetX = -this.Margin.Left;
                    } else if (offsetX > (this.Width - LeastWidth)) {
                        offsetX = (this.Width - LeastWidth);
                    } else if (this.Width - offsetX <= LeastWidth + 2) {
                        offsetX = 0;
                    }
                    if (this.Margin.Top + this.Height + offsetY > parent.ActualHeight - 1) {
                        offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
                    } else if (this.Height + offsetY < LeastWidth) {
                        offsetY = LeastWidth - this.Height;
                    } else if (this.Height + offsetY <= LeastWidth + 2) {
                        offsetY = 0;
                    }
                    this.Margin = new Thickness(this.Margin.Left + offsetX, this.Margin.Top, 0, 0);
                    this.Width -= offsetX;
                    this.Height += offsetY;
                } else if (_CurrMoveType == MoveType.Right_Top) {                    
                    if (this.Margin.Left + this.Width + offsetX > parent.ActualWidth - 1) {
                        offsetX = parent.ActualWidth - 1 - this.Margin.Left - this.Width;
                    } else if (this.Width + offsetX < LeastWidth) {
                        offsetX = LeastWidth - this.Width;
                    } else if (this.Width + offsetX <= LeastWidth + 2) {
                        offsetX = 0;
                    }
                    if (this.Margin.Top + offsetY < 0) {
                        offsetY = -this.Margin.Top;
                    } else if (offsetY > (this.Height - LeastWidth)) {
                        offsetY = (this.Height - LeastWidth);
                    }else if (this.Height - offsetY <= LeastWidth + 2) {
                        offsetY = 0;
                    }
                    this.Margin = new Thickness(this.Margin.Left, this.Margin.Top + offsetY, 0, 0);
                    this.Height -= offsetY;
                    this.Width += offsetX;
                } else if (_CurrMoveType == MoveType.Right_Bottom) { 
                    if (this.Margin.Left + this.Width + offsetX > parent.ActualWidth - 1) {
                        offsetX = parent.ActualWidth - 1 - this.Margin.Left - this.Width;
                    } else if (this.Width + offsetX < LeastWidth) {
                        offsetX = LeastWidth - this.Width;
                    } else if (this.Width + offsetX <= LeastWidth + 2) {
                        offsetX = 0;
                    }
                    if (this.Margin.Top + this.Height + offsetY > parent.ActualHeight - 1) {
                        offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
                    } else if (this.Height + offsetY < LeastWidth) {
                        offsetY = LeastWidth - this.Height;
                    } else if (this.Height + offsetY <= LeastWidth + 2) {
                        offsetY = 0;
                    }
                    this.Width += offsetX;
                    this.Height += offsetY;
                }
            }
        }
        #endregion

        #region Menu
        /// <summary>
        /// Returns this table's ReportMenu, creating it on the first call, wiring it to
        /// _menu_OnValueChanged and seeding it with the current settings as strings ("0"/"1" for
        /// bold, "0" to "2" for type). The row count is sent again on every call because rows can
        /// change between calls. Seeding reads the first row, so at least one row must exist.
        /// </summary>
        public ReportMenu getMenu() {
            if(this._menu == null) {
                _menu = new ReportMenu();
                _menu.OnValueChanged += new ReportMenu.OnValueChangedHandler(_menu_OnValueChanged);
                _menu.setOperationValue(ReportMenu.Operation.TableRow, _ItemsChild.Count.ToString());
                _menu.setOperationValue(ReportMenu.Operation.TitleFontSize, ((int)Title.FontSize).ToString());
                if (Title.FontWeight == FontWeights.Normal) {
                    _menu.setOperationValue(ReportMenu.Operation.TitleFontBold, "0");
                } else {
                    _menu.setOperationValue(ReportMenu.Operation.TitleFontBold, "1");
                }
                // Row font settings come from the first key cell alone; the FontSize and FontBold
                // setters apply the same values to every cell, so one cell stands for all.
                _menu.setOperationValue(ReportMenu.Operation.FontSize, ((int)((TextBox)((StackPanel)ItemsPanel.Children[0]).Children[0]).FontSize).ToString());
                if (((TextBox)((StackPanel)ItemsPanel.Children[0]).Children[0]).FontWeight == FontWeights.Normal) {
                    _menu.setOperationValue(ReportMenu.Operation.FontBold, "0");
                } else {
                    _menu.setOperationValue(ReportMenu.Operation.FontBold, "1");
                }
                if (mTableType == ReportTableType.None) {
                    _menu.setOperationValue(ReportMenu.Operation.TableType, "0");
                } else if (mTableType == ReportTableType.Param) {
                    _menu.setOperationValue(ReportMenu.Operation.TableType, "1");
                } else if (mTableType == ReportTableType.Analysers) {
                    _menu.setOperationValue(ReportMenu.Operation.TableType, "2");
                }
            }
            _menu.setOperationValue(ReportMenu.Operation.TableRow, _ItemsChild.Count.ToString());
            return _menu;
        }
        /// <summary>
        /// Applies a change made in the menu, parsing each value as an integer through ToString. A
        /// table-row change adjusts by one row per event. A requested count below the current count
        /// deletes the last row, and any other value adds a placeholder row, so a count of 3 with
        /// value "5" gives 4 rows, not 5.
        /// </summary>
        void _menu_OnValueChanged(ReportMenu.Operation operation, object value) {
            if (operation == ReportMenu.Operation.TableRow) {
                int row = int.Parse(value.ToString());
                if (_ItemsChild.Count > row) {
                    deleteItem();
                } else {
                    AddEmptyItem();
                }
            } else if (operation == ReportMenu.Operation.TitleFontSize) {
                TitleFontSize = int.Parse(value.ToString());
            } else if (operation == ReportMenu.Operation.TitleFontBold) {
                TitleFontBold = int.Parse(value.ToString());
            } else if (operation == ReportMenu.Operation.FontSize) {
                FontSize = int.Parse(value.ToString());
            } else if (operation == ReportMenu.Operation.FontBold) {
                FontBold = int.Parse(value.ToString());
            } else if (operation == ReportMenu.Operation.TableType) {
                // Type numbers follow the order used when seeding the menu: 0 None, 1 Param, 2
                // Analysers. Any other number leaves the type unchanged.
                int type = int.Parse(value.ToString());
                if (type == 0) {
                    TableType = ReportTableType.None;
                } else if (type == 1) {
                    TableType = ReportTableType.Param;
                } else if (type == 2) {
                    TableType = ReportTableType.Analysers;
                }
            }
        }
        /// <summary>
        /// Number of rows, taken from the model rather than from ItemsPanel, which holds twice as
        /// many children.
        /// </summary>
        public int TableRow {
            get {
                return _ItemsChild.Count;
            }
        }
        /// <summary>
        /// Setting the title size runs a layout pass first, so Title.ActualHeight reflects the new
        /// size before the divider is moved below it.
        /// </summary>
        public int TitleFontSize {
            get {
                return (int)Title.FontSize;
            }
            set {
                Title.FontSize = value;
                DataPanel.UpdateLayout();
                VerticalSplit.Margin = new Thickness(0, Title.ActualHeight+HorizentalSplit.Height, 0, 0);
            }
        }
        /// <summary>
        /// 0 means normal weight and any other value sets bold; any weight other than Normal reads
        /// back as 1.
        /// </summary>
        public int TitleFontBold {
            get {
                if (Title.FontWeight == FontWeights.Normal) {
                    return 0;
                } else {
                    return 1;
                }
            }
            set {
                if (value == 0) {
                    Title.FontWeight = FontWeights.Normal;
                } else {
                    Title.FontWeight = FontWeights.Bold;
                }
            }
        }
        /// <summary>
        /// Font size of the row cells, separate from the inherited font size. The getter reads the
        /// first key cell. The setter sets both cells of every row, skipping separators, then runs
        /// a layout pass so the divider matches the new row heights.
        /// </summary>
        public int FontSize {
            get {
                return (int)((TextBox)((StackPanel)ItemsPanel.Children[0]).Children[0]).FontSize;
            }
            set {
                for (int i = 0; i < ItemsPanel.Children.Count; i++) {
                    if (ItemsPanel.Children[i] is StackPanel) {
                        StackPanel panel = ItemsPanel.Children[i] as StackPanel;
                        ((TextBox)panel.Children[0]).FontSize = int.Parse(value.ToString());
                        ((TextBox)panel.Children[1]).FontSize = int.Parse(value.ToString());
                    }
                }
                DataPanel.UpdateLayout();
                VerticalSplit.Height = ItemsPanel.ActualHeight;
            }
        }
        /// <summary>
        /// Bold flag for the row cells, read from the first key cell; the setter applies normal
        /// weight for 0 and bold for anything else to both cells of every row.
        /// </summary>
        public int FontBold {
            get {
                if (((TextBox)((StackPanel)ItemsPanel.Children[0]).Children[0]).FontWeight == FontWeights.Normal) {
                    return 0;
                } else {
                    return 1;
                }
            }
            set {
                for (int i = 0; i < ItemsPanel.Children.Count; i++) {
                    if (ItemsPanel.Children[i] is StackPanel) {
                        StackPanel panel = ItemsPanel.Children[i] as StackPanel;
                        if (value == 0) {
                            ((TextBox)panel.Children[0]).FontWeight = FontWeights.Normal;
                            ((TextBox)panel.Children[1]).FontWeight = FontWeights.Normal;
                        } else {
                            ((TextBox)panel.Children[0]).FontWeight = FontWeights.Bold;
                            ((TextBox)panel.Children[1]).FontWeight = FontWeights.Bold;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Setting the same type does nothing. A new type is always stored. When the application
        /// has more than two merged resource dictionaries, the setter also renames the control,
        /// sets the title from the third merged dictionary under a key for that type, and clears
        /// DataLoaded. With two or fewer dictionaries, only the stored type changes.
        /// </summary>
        public ReportTableType TableType {
            get {
                return mTableType;
            }
            set {
                if (mTableType != value) {
                    mTableType = value;
                    if (Application.Current.Resources.MergedDictionaries.Count > 2) {
                        if (mTableType == ReportTableType.None) {
                            this.Name = "List";
                            // A missing key leaves the title as it was, but the control's Name has
                            // already changed.
                            if (Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportList_Title_Text"] != null)
                                Title.Text = Application.Current.Resources.MergedDictionaries[2]["PrivoRo_ReportList_Title_Text"].ToString();
                        } else if (mTableType == ReportTableType.Param) {
                            this.Name = "Param";
                            if (Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Param_Msg"] != null)
                                Title.Text = Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_Param_Msg"].ToString();
                        } else if (mTableType == ReportTableType.Analysers) {
                            this.Name = "Analysers";
                            if (Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_obj_Msg"] != null)
                                Title.Text = Application.Current.Resources.MergedDictionaries[2]["ReportLayout_Report_obj_Msg"].ToString();
                        }
                        DataLoaded = false;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Picks the move mode at mouse-down. A corner handle under the pointer takes priority,
        /// checked in the order top-left, bottom-left, top-right, bottom-right; otherwise a press
        /// over the control means a whole move.
        /// </summary>
        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if ((Layout.FindName("Left_Top") as Polyline).IsMouseOver) {
                _CurrMoveType = MoveType.Left_Top;
            } else if ((Layout.FindName("Left_Bottom") as Polyline).IsMouseOver) {
                _CurrMoveType = MoveType.Left_Bottom;
            } else if ((Layout.FindName("Right_Top") as Polyline).IsMouseOver) {
                _CurrMoveType = MoveType.Right_Top;
            } else if ((Layout.FindName("Right_Bottom") as Polyline).IsMouseOver) {
                _CurrMoveType = MoveType.Right_Bottom;
            } else if (this.IsMouseOver) {
                _CurrMoveType = MoveType.WholeMove;
            }
        }

        /// <summary>
        /// Only while the control is selected, this sets a diagonal resize cursor for the corner
        /// under the pointer (NW-SE for top-left and bottom-right, NE-SW for the other two) and a
        /// hand cursor elsewhere. An unselected control keeps the cursor it last had.
        /// </summary>
        private void Layout_MouseMove(object sender, MouseEventArgs e) {
            if (Selected) {
                if ((Layout.FindName("Left_Top") as Polyline).IsMouseOver) {
                    this.Cursor = Cursors.SizeNWSE;
                } else if ((Layout.FindName("Left_Bottom") as Polyline).IsMouseOver) {
                    this.Cursor = Cursors.SizeNESW;
                } else if ((Layout.FindName("Right_Top") as Polyline).IsMouseOver) {
                    this.Cursor = Cursors.SizeNESW;
                } else if ((Layout.FindName("Right_Bottom") as Polyline).IsMouseOver) {
                    this.Cursor = Cursors.SizeNWSE;
                } else {
                    this.Cursor = Cursors.Hand;
                }
            }
        }
    }
}
