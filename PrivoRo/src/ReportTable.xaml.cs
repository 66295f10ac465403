/*
 * Implements a key/value table that can be moved and resized on a report page. ItemsPanel holds
 * one horizontal StackPanel of TextBoxes per row, each row followed by a 1-pixel Rectangle line,
 * and the last children of Layout are the vertical divider Rectangles. Row and Column grow or
 * shrink those children, then refreshItems works out cell widths from DataPanel's width and places
 * the dividers. A cell shows italic placeholder text until focused, and italic style is the marker
 * that isDataValid, GetData and LoadData use to tell placeholders from entered text. A mouse press
 * picks a MoveType, which MovePosition then uses to drag or resize the control inside its parent
 * Grid, and getMenu connects a ReportMenu whose changes come back through _menu_OnValueChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Input;

namespace PrivoRo
{
	/// <summary>
	/// Interaction logic for ReportTable.xaml
	/// </summary>
	public partial class ReportTable : UserControl, baseControl
	{
		/// <summary>
		/// Selects the table's role. getMenu and _menu_OnValueChanged map None, Param and Analysers
		/// to menu codes 0, 1 and 2, and the TableType setter maps them to the control's Name.
		/// </summary>
		public enum ReportTableType
		{
			None,
			Param,
			Analysers
		}
		
		/// <summary>
		/// Which part of the control the current mouse drag acts on: the whole control or one
		/// corner handle.
		/// </summary>
		private enum MoveType
		{
			None,
			WholeMove,
			Left_Top,
			Left_Bottom,
			Right_Top,
			Right_Bottom
		}
		
		/// <summary>
		/// Minimum width and height, in pixels, that MovePosition applies when resizing from a
		/// corner.
		/// </summary>
		private const int LeastWidth = 2;
		/// <summary>
		/// Set when Loaded fires. Until then layout sizes are not yet known, so refreshItems and
		/// refreshVerticalSplitter do nothing.
		/// </summary>
		private bool ControlLoaded = false;
		/// <summary>
		/// Created once by getMenu and reused on later calls, so its change handler is subscribed
		/// only once.
		/// </summary>
		private ReportMenu _menu = null;
		private ReportTableType mTableType = ReportTableType.None;

		public ReportTable()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Marks the control loaded and sizes the cells for the first time, now that DataPanel has
		/// an actual width.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			this.ControlLoaded = true;
			this.refreshItems();
		}

		/// <summary>
		/// Every resize spreads the cells and dividers again across the new width.
		/// </summary>
		private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.refreshItems();
		}

		/// <summary>
		/// Gives every cell the same width so that all 2 * Column cells, each with a 1-pixel left
		/// margin, fill DataPanel. Example: an ActualWidth of 401 with 2 columns gives (401 - 4 -
		/// 1) / 2 / 2 = 99 for each of the 4 cells. A width of zero or less leaves the cells and
		/// dividers as they are.
		/// </summary>
		private void refreshItems()
		{
			if (ControlLoaded)
			{
				int nColumn = Column;
				double itemWidth = (DataPanel.ActualWidth - nColumn * 2 - 1) / 2 / nColumn;
				if (itemWidth > 0)
				{
					for (int i = 0; i < ItemsPanel.Children.Count; i++)
					{
						if (ItemsPanel.Children[i] is StackPanel)
						{
							StackPanel sp = (ItemsPanel.Children[i] as StackPanel);
							for (int j = 0; j < sp.Children.Count; j++)
							{
								TextBox tb = ((ItemsPanel.Children[i] as StackPanel).Children[j] as TextBox);
								tb.Width = itemWidth;
							}
						}
					}
					this.refreshVerticalSplitter();
				}
			}
		}

		/// <summary>
		/// Places the last 2 * Column + 1 children of Layout, which must be divider Rectangles,
		/// walking back from the final child. The final child sits at DataPanel's left margin, and
		/// the i-th one from the end sits i * (itemWidth + 1) further right. With itemWidth 99 and
		/// 2 columns, the dividers fall at offsets 0, 100, 200, 300 and 400. Each divider is
		/// stretched to ItemsPanel's current height.
		/// </summary>
		private void refreshVerticalSplitter()
		{
			if (ControlLoaded)
			{
				int nColumn = Column;
				int nStartIndex = 2 * nColumn + 1;
				double itemWidth = (DataPanel.ActualWidth - nColumn * 2 - 1) / 2 / nColumn;
				for (int i = 0; i < nStartIndex; i++)
				{
					Rectangle rect = Layout.Children[Layout.Children.Count - 1 - i] as Rectangle;
					if (i == 0)
						rect.Margin = new Thickness(DataPanel.Margin.Left, rect.Margin.Top, rect.Margin.Right, rect.Margin.Bottom);
					else
						rect.Margin = new Thickness(DataPanel.Margin.Left + i * (itemWidth + 1), rect.Margin.Top, rect.Margin.Right, rect.Margin.Bottom);
					rect.Height = ItemsPanel.ActualHeight;
				}
			}
		}

		/// <summary>
		/// True once a key or value cell holds entered text, meaning normal style and non-empty.
		/// Only the first key cell and first value cell of each row are checked, and italic
		/// placeholders never count.
		/// </summary>
		public bool isDataValid
		{
			get
			{
				for (int i = 0; i < ItemsPanel.Children.Count; i++)
				{
					if (ItemsPanel.Children[i] is StackPanel)
					{
						TextBox tbKey = ((ItemsPanel.Children[i] as StackPanel).Children[0] as TextBox);
						TextBox tbValue = ((ItemsPanel.Children[i] as StackPanel).Children[1] as TextBox);
						if ((tbKey.FontStyle == FontStyles.Normal && tbKey.Text != "") || (tbValue.FontStyle == FontStyles.Normal && tbValue.Text != ""))
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		public bool UpdateData(int index, string data)
		{
			int nColumn = Column;
			int nMax = Row * nColumn;
			// The index is 1-based and is filled row by row. Only the value cell is written, and
			// it is shown as entered text.
			index -= 1;
			// An index outside 1 to Row * Column changes nothing and returns false.
			if (index >= 0 && index < nMax)
			{
				int line = index / nColumn;
				int col = index % nColumn;
				StackPanel sp = ItemsPanel.Children[2 * line] as StackPanel;
				TextBox tbValue = sp.Children[2 * col + 1] as TextBox;
				tbValue.Text = data;
				tbValue.Foreground = new SolidColorBrush(Colors.Black);
				tbValue.FontStyle = FontStyles.Normal;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Set to true by LoadData when it receives entries, and cleared whenever TableType
		/// changes.
		/// </summary>
		public bool DataLoaded
		{
			get;
			set;
		}

		#region impliment baseControl interface
		public void LoadData(List<KeyValuePair<string, string>> data)
		{
			// An empty list shrinks the table to one row and resets every cell. Clearing the text
			// and then running the matching LostFocus handler restores the italic key or value
			// placeholder. DataLoaded is not set on this path.
			if (data.Count == 0)
			{
				this.Row = 1;
				for (int i = 0; i < ItemsPanel.Children.Count; i++)
				{
					if (ItemsPanel.Children[i] is StackPanel)
					{
						StackPanel sp = ItemsPanel.Children[i] as StackPanel;
						for (int j = 0; j < sp.Children.Count; j++)
						{
							(sp.Children[j] as TextBox).Text = "";
							if (j % 2 == 0)
								this.tbKey_LostFocus(sp.Children[j] as TextBox, null);
							else
								this.tbValue_LostFocus(sp.Children[j] as TextBox, null);
						}
					}
				}
				return;
			}
			// Rows needed is the entry count divided by Column, rounded up. Example: 5 entries in
			// 2 columns need 3 rows, and the sixth slot is left as it was.
			int nLines = 1;
			int nCol = this.Column;
			if(data.Count % nCol == 0)
			{
				nLines = data.Count / nCol;
			} else {
				nLines = data.Count / nCol + 1;
			}
			// The Row setter adds or removes whole rows and refreshes layout before the cells
			// below are addressed.
			this.Row = nLines;
			int line = 0;
			int col = 0;
			for (int i = 0; i < data.Count; i++)
			{
				line = i / nCol;
				col = i % nCol;
				StackPanel sp = ItemsPanel.Children[2 * line] as StackPanel;

				// An empty key or value is skipped, so that cell keeps what it already showed.
				// Non-empty text is written in black normal style so it counts as entered data.
				if(data[i].Key != "") {
					(sp.Children[2 * col] as TextBox).Text = data[i].Key;
					(sp.Children[2 * col] as TextBox).Foreground = new SolidColorBrush(Colors.Black);
					(sp.Children[2 * col] as TextBox).FontStyle = FontStyles.Normal;
				}

				if(data[i].Value != "") {
					(sp.Children[2 * col + 1] as TextBox).Text = data[i].Value;
					(sp.Children[2 * col + 1] as TextBox).Foreground = new SolidColorBrush(Colors.Black);
					(sp.Children[2 * col + 1] as TextBox).FontStyle = FontStyles.Normal;
				}
			}
			this.DataLoaded = true;
		}

		/// <summary>
		/// Collects one pair per key/value cell pair, row by row and left to right, including pairs
		/// whose cells are both empty. A cell still in italic placeholder style contributes an
		/// empty string.
		/// </summary>
		public List<KeyValuePair<string, string>> GetData()
		{
			List<KeyValuePair<string, string>> data = new List<KeyValuePair<string,string>>();
			for (int i = 0; i < ItemsPanel.Children.Count; i++)
			{
				if (ItemsPanel.Children[i] is StackPanel)
				{
					StackPanel sp = ItemsPanel.Children[i] as StackPanel;
					for (int j=0;j<sp.Children.Count;j+=2)
					{
						string key = "";
						if ((sp.Children[j] as TextBox).FontStyle == FontStyles.Normal)
						{
							key = (sp.Children[j] as TextBox).Text;
						}
						string value = "";
						if ((sp.Children[j+1] as TextBox).FontStyle == FontStyles.Normal)
						{
							value = (sp.Children[j+1] as TextBox).Text;
						}
						data.Add(new KeyValuePair<string, string>(key, value));
					}
				}
			}
			return data;
		}
		#endregion

		/// <summary>
		/// Puts the placeholder back when a key cell is left empty. The text is bound to the key
		/// resource string, and italic style plus the ContentFontColor brush mark it as not being
		/// data. LoadData calls this directly with a null event argument, which is not read.
		/// </summary>
		private void tbKey_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb.Text == string.Empty)
			{
				tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Key_Text");
				tb.FontStyle = FontStyles.Italic;
				tb.Foreground = new SolidColorBrush((Color)(Resources["ContentFontColor"]));
			}
		}

		/// <summary>
		/// Same as tbKey_LostFocus, but with the value placeholder resource.
		/// </summary>
		private void tbValue_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb.Text == string.Empty)
			{
				tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Value_Text");
				tb.FontStyle = FontStyles.Italic;
				tb.Foreground = new SolidColorBrush((Color)(Resources["ContentFontColor"]));
			}
		}

		/// <summary>
		/// Italic style marks a placeholder, so focusing that cell clears it and switches it to
		/// black normal style. Assigning Text locally also replaces the resource reference set by
		/// the LostFocus handlers. A cell that already holds entered text is left untouched.
		/// </summary>
		private void tb_GotFocus(object sender, RoutedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb.FontStyle == FontStyles.Italic)
			{
				tb.Text = string.Empty;
				tb.FontStyle = FontStyles.Normal;
				tb.Foreground = new SolidColorBrush(Colors.Black);
			}
		}

		/// <summary>
		/// Same width formula as refreshItems, computed from DataPanel's current ActualWidth.
		/// </summary>
		public double ItemWidth
		{
			get
			{
				int nColumn = Column;
				return (DataPanel.ActualWidth - nColumn * 2 - 1) / 2 / nColumn;
			}
		}

		/// <summary>
		/// Takes the height of the first cell of the first row as the height of every row, so
		/// ItemsPanel's first child must be a row StackPanel.
		/// </summary>
		public double RowHeight
		{
			get
			{
				StackPanel sp = ItemsPanel.Children[0] as StackPanel;
				return(sp.Children[0] as TextBox).ActualHeight;
			}
		}

		/// <summary>
		/// The Left_Top handle's visibility stands for the selection state. Setting it shows or
		/// hides all four corner handles, lifts the control with ZIndex 1 or drops it to 0, and
		/// turns hit testing of ItemsPanel on or off. As a result, cells can be clicked only while
		/// the control is selected.
		/// </summary>
		public bool Selected
		{
			get
			{
				if (Left_Top.Visibility == System.Windows.Visibility.Visible)
					return true;
				else
					return false;
			}
			set
			{
				if (value)
				{
					Left_Top.Visibility = System.Windows.Visibility.Visible;
					Right_Top.Visibility = System.Windows.Visibility.Visible;
					Left_Bottom.Visibility = System.Windows.Visibility.Visible;
					Right_Bottom.Visibility = System.Windows.Visibility.Visible;
					this.SetValue(Panel.ZIndexProperty, 1);
					ItemsPanel.IsHitTestVisible = true;
				}
				else
				{
					Left_Top.Visibility = System.Windows.Visibility.Hidden;
					Right_Top.Visibility = System.Windows.Visibility.Hidden;
					Left_Bottom.Visibility = System.Windows.Visibility.Hidden;
					Right_Bottom.Visibility = System.Windows.Visibility.Hidden;
					this.SetValue(Panel.ZIndexProperty, 0);
					ItemsPanel.IsHitTestVisible = false;
				}
			}
		}

		/// <summary>
		/// Set by Layout_MouseLeftButtonDown and read by MovePosition to decide whether a drag
		/// moves the control or resizes it from one corner.
		/// </summary>
		private MoveType _CurrMoveType = MoveType.None;

		/// <summary>
		/// Applies one mouse step of offsetX and offsetY inside parent. The control is placed by
		/// its left and top Margin, with right and bottom margins forced to 0. Nothing happens
		/// while the move type is None.
		/// </summary>
		public void MovePosition(Grid parent, double offsetX, double offsetY)
		{
			if (_CurrMoveType != MoveType.None)
			{
				if (_CurrMoveType == MoveType.WholeMove) //移动
				{
					// A whole move is clamped so the control stays inside the parent. Example:
					// Margin.Left 50, Width 100, parent width 201 and offsetX 80 gives offsetX =
					// 201 - 1 - 50 - 100 = 50, leaving the right edge at 200.
					if (this.Margin.Left + this.Width + offsetX > parent.ActualWidth - 1)
						offsetX = parent.ActualWidth - 1 - this.Margin.Left - this.Width;
					else if (this.Margin.Left + offsetX < 0)
						offsetX = -this.Margin.Left;

					if (this.Margin.Top + this.Height + offsetY > parent.ActualHeight - 1)
						offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
					else if (this.Margin.Top + offsetY < 0)
						offsetY = -this.Margin.Top;
					this.Margin = new Thickness(this.Margin.Left + offsetX,
						this.Margin.Top + offsetY,
						0, 0);
				}
				else if (_CurrMoveType == MoveType.Left_Top)
				{
					// Dragging the top-left corner moves the left and top edges while the opposite
					// edges stay put, so Margin grows by the offset and the size shrinks by it.
					// The edge stops at 0. A step that would leave less than LeastWidth is clamped
					// to exactly LeastWidth, and one leaving from LeastWidth up to 2 * LeastWidth
					// is ignored. Example: Margin.Left 10, Width 100 and offsetX -20 is clamped to
					// -10, giving left 0 and width 110.
					if (this.Margin.Left + offsetX < 0)
						offsetX = -this.Margin.Left;
					else if (offsetX > this.Width - LeastWidth)
						offsetX = this.Width - LeastWidth;
					else if (this.Width - offsetX <= LeastWidth * 2)
						offsetX = 0;

					if (this.Margin.Top + offsetY < 0)
						offsetY = -this.Margin.Top;
					else if (offsetY > this.Height - LeastWidth)
						offsetY = this.Height - LeastWidth;
					else if (this.Height - offsetY <= LeastWidth * 2)
						offsetY = 0;

					this.Margin = new Thickness(this.Margin.Left + offsetX,
						this.Margin.Top + offsetY,
						0, 0);
					this.Width -= offsetX;
					this.Height -= offsetY;
				}
				else if (_CurrMoveType == MoveType.Left_Bottom)
				{
					// Bottom-left corner: the left edge moves as for Left_Top. The bottom edge
					// moves by offsetY, stays one pixel inside the parent's height and follows the
					// same LeastWidth rules, so only Margin.Left changes.
					if (this.Margin.Left + offsetX < 0)
						offsetX = -this.Margin.Left;
					else if (offsetX > this.Width - LeastWidth)
						offsetX = this.Width - LeastWidth;
					else if (this.Width - offsetX <= LeastWidth * 2)
						offsetX = 0;

					if (this.Margin.Top + this.Height + offsetY > parent.ActualHeight - 1)
						offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
					else if (this.Height + offsetY < LeastWidth)
						offsetY = LeastWidth - this.Height;
					else if (this.Height + offsetY <= LeastWidth * 2)
						offsetY = 0;

					this.Margin = new Thickness(this.Margin.Left + offsetX,
						this.Margin.Top,
						0, 0);
					this.Width -= offsetX;
					this.Height += offsetY;
				}
				else if (_CurrMoveType == MoveType.Right_Top)
				{
					// Top-right corner: the right edge moves by offsetX within the parent's width,
					// and the top edge moves as for Left_Top, so only Margin.Top shifts.
					if (this.Margin.Left + this.Width + offsetX > parent.ActualWidth - 1)
						offsetX = parent.ActualWidth - 1 - this.Margin.Left - this.Width;
					else if (this.Width + offsetX < LeastWidth)
						offsetX = LeastWidth - this.Width;
					else if (this.Width + offsetX <= LeastWidth * 2)
						offsetX = 0;

					if (this.Margin.Top + offsetY < 0)
						offsetY = -this.Margin.Top;
					else if (offsetY > this.Height-LeastWidth)
						offsetY = this.Height-LeastWidth;
					else if (this.Height - offsetY <= LeastWidth * 2)
						offsetY = 0;

					this.Margin = new Thickness(this.Margin.Left,
						this.Margin.Top + offsetY,
						0, 0);
					this.Height -= offsetY;
					this.Width += offsetX;
				}
				else if (_CurrMoveType == MoveType.Right_Bottom)
				{
					// Bottom-right corner: only the size changes and the top-left position stays
					// fixed. The right and bottom edges are kept one pixel inside the parent.
					if (this.Margin.Left + this.Width + offsetX > parent.ActualWidth - 1)
						offsetX = parent.ActualWidth - 1 - this.Margin.Left - this.Width;
					else if (this.Width + offsetX < LeastWidth)
						offsetX = LeastWidth - this.Width;
					else if (this.Width + offsetX <= LeastWidth * 2)
						offsetX = 0;

					if (this.Margin.Top + this.Height + offsetY > parent.ActualHeight - 1)
						offsetY = parent.ActualHeight - 1 - this.Margin.Top - this.Height;
					else if (this.Height + offsetY < LeastWidth)
						offsetY = LeastWidth - this.Height;
					else if (this.Height + offsetY <= LeastWidth * 2)
						offsetY = 0;

					this.Width += offsetX;
					this.Height += offsetY;
				}
			}
		}

		/// <summary>
		/// The menu is built and seeded once with the current column count, font size, bold flag (0
		/// or 1) and table type code (0, 1 or 2). The row count is pushed on every call because
		/// LoadData and the Row setter can change it after the menu exists.
		/// </summary>
		public ReportMenu getMenu()
		{
			if (_menu == null)
			{
				_menu = new ReportMenu();
				_menu.OnValueChanged += new ReportMenu.OnValueChangedHandler(_menu_OnValueChanged);
				_menu.setOperationValue(ReportMenu.Operation.TableColumn, this.Column);
				_menu.setOperationValue(ReportMenu.Operation.FontSize, ((int)((ItemsPanel.Children[0] as StackPanel).Children[0] as TextBox).FontSize).ToString());
				if (((ItemsPanel.Children[0] as StackPanel).Children[0] as TextBox).FontWeight == FontWeights.Normal)
					_menu.setOperationValue(ReportMenu.Operation.FontBold, "0");
				else
					_menu.setOperationValue(ReportMenu.Operation.FontBold, "1");
				if (mTableType == ReportTableType.None)
					_menu.setOperationValue(ReportMenu.Operation.TableType, "0");
				else if(mTableType == ReportTableType.Param)
					_menu.setOperationValue(ReportMenu.Operation.TableType, "1");
				else if(mTableType == ReportTableType.Analysers)
					_menu.setOperationValue(ReportMenu.Operation.TableType, "2");
			}
			_menu.setOperationValue(ReportMenu.Operation.TableRow, this.Row);
			return _menu;
		}

		/// <summary>
		/// Applies a change from the menu. Each value is parsed from its string form with
		/// int.Parse, which throws on text that is not a whole number. Table type codes 0, 1 and 2
		/// mirror getMenu, and any other code is ignored.
		/// </summary>
		void _menu_OnValueChanged(ReportMenu.Operation operation, object value)
		{
			if (operation == ReportMenu.Operation.TableRow)
			{
				int row = int.Parse(value.ToString());
				this.Row = row;
			}
			else if (operation == ReportMenu.Operation.TableColumn)
			{
				int col = int.Parse(value.ToString());
				this.Column = col;
			}
			else if (operation == ReportMenu.Operation.FontSize)
			{
				this.FontSize = int.Parse(value.ToString());
			}
			else if (operation == ReportMenu.Operation.FontBold)
			{
				this.FontBold = int.Parse(value.ToString());
			}
			else if (operation == ReportMenu.Operation.TableType)
			{
				int tableType = int.Parse(value.ToString());
				if (tableType == 0)
				{
					this.TableType = ReportTableType.None;
				}
				else if (tableType == 1)
				{
					this.TableType = ReportTableType.Param;
				}
				else if (tableType == 2)
				{
					this.TableType = ReportTableType.Analysers;
				}
			}
		}

		/// <summary>
		/// The row count is the number of row StackPanels in ItemsPanel; separator lines are not
		/// counted.
		/// </summary>
		public int Row
		{
			get
			{
				//计算数据行数
				int nLines = 0;
				for (int i = 0; i < ItemsPanel.Children.Count; i++)
				{
					if (ItemsPanel.Children[i] is StackPanel)
					{
						nLines++;
					}
				}
				return nLines;
			}
			// Rows are added or removed one at a time at the end, so existing rows keep their
			// text. UpdateLayout runs first so that refreshItems reads fresh widths and the new
			// ItemsPanel height for the dividers. Setting the current count does nothing.
			set
			{
				int nOldRow = Row;
				if (nOldRow != value)
				{
					if (nOldRow > value)
					{
						int nChangeN = nOldRow - value;
						for (int i = 0; i < nChangeN; i++)
						{
							reduceOneRow();
						}
					}
					else
					{
						int nChangeN = value - nOldRow;
						for (int i = 0; i < nChangeN; i++)
						{
							addOneRow();
						}
					}
					DataPanel.UpdateLayout();
					this.refreshItems();
				}
			}
		}

		/// <summary>
		/// Removes the last row: its line comes off first, then its StackPanel. This relies on the
		/// row-then-line order that addOneRow creates.
		/// </summary>
		private void reduceOneRow()
		{
			for (int i = 0; i < 2; i++)
			{
				ItemsPanel.Children.RemoveAt(ItemsPanel.Children.Count - 1);
			}
		}

		/// <summary>
		/// Appends a row of 2 * Column placeholder cells, with keys at even positions and values at
		/// odd, followed by a 1-pixel line. Column reads the first row, so appending the empty
		/// panel before reading Column leaves the count unchanged when another row exists.
		/// </summary>
		private void addOneRow()
		{
			StackPanel sp = new StackPanel();
			sp.Orientation = Orientation.Horizontal;
			ItemsPanel.Children.Add(sp);
			int nColumn = Column;
			for (int i = 0; i < nColumn * 2; i++)
			{
				TextBox tb = new TextBox();
				tb.Foreground = new SolidColorBrush((Color)(Resources["ContentFontColor"]));
				if (i % 2 == 0)
					tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Key_Text");
				else
					tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Value_Text");
				tb.Background = null;
				tb.BorderBrush = null;
				tb.BorderThickness = new Thickness(0);
				tb.Margin = new Thickness(1, 0, 0, 0);
				tb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
				tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
				tb.TextAlignment = System.Windows.TextAlignment.Center;
				tb.FontStyle = FontStyles.Italic;
				tb.GotFocus += new RoutedEventHandler(tb_GotFocus);
				if (i % 2 == 0)
					tb.LostFocus += new RoutedEventHandler(tbKey_LostFocus);
				else
					tb.LostFocus += new RoutedEventHandler(tbValue_LostFocus);
				sp.Children.Add(tb);
			}
			Rectangle rect1 = new Rectangle();
			rect1.Height = 1;
			rect1.VerticalAlignment = VerticalAlignment.Top;
			rect1.Fill = new SolidColorBrush((Color)Resources["LineColor"]);
			ItemsPanel.Children.Add(rect1);
		}

		/// <summary>
		/// The column count is half the cell count of the first row, or 0 when there are no rows.
		/// </summary>
		public int Column
		{
			get
			{
				for (int i = 0; i < ItemsPanel.Children.Count; i++)
				{
					if (ItemsPanel.Children[i] is StackPanel)
					{
						return (ItemsPanel.Children[i] as StackPanel).Children.Count / 2;
					}
				}
				return 0;
			}
			// Cells are added or removed at the end of every row, two per column, so earlier cells
			// keep their text. Layout gains or loses two dividers per column, which keeps 2 *
			// Column + 1 of them. Example: going from 2 to 3 columns adds a key cell and a value
			// cell to each row and takes the dividers from 5 to 7.
			set
			{
				int nOldColumn = Column;
				if (nOldColumn != value)
				{
					if (nOldColumn > value)
					{
						int nChangeN = nOldColumn - value;
						for (int i = 0; i < ItemsPanel.Children.Count; i++)
						{
							if (ItemsPanel.Children[i] is StackPanel)
							{
								for (int j = 0; j < nChangeN * 2; j++)
								{
									int childCount = (ItemsPanel.Children[i] as StackPanel).Children.Count;
									(ItemsPanel.Children[i] as StackPanel).Children.RemoveAt(childCount - 1);
								}
							}
						}
						for (int j = 0; j < nChangeN * 2; j++)
						{
							Layout.Children.RemoveAt(Layout.Children.Count - 1);
						}
					}
					else
					{
						int nChangeN = value - nOldColumn;
						for (int i = 0; i < ItemsPanel.Children.Count; i++)
						{
							if (ItemsPanel.Children[i] is StackPanel)
							{
								for (int j = 0; j < nChangeN * 2; j++)
								{
									TextBox tb = new TextBox();
									tb.Foreground = new SolidColorBrush((Color)(Resources["ContentFontColor"]));
									if (j % 2 == 0)
										tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Key_Text");
									else
										tb.SetResourceReference(TextBox.TextProperty, "PrivoRo_ReportList_Value_Text");
									tb.Margin = new Thickness(1, 0, 0, 0);
									tb.Background = null;
									tb.BorderBrush = null;
									tb.BorderThickness = new Thickness(0);
									tb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
									tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
									tb.TextAlignment = System.Windows.TextAlignment.Center;
									tb.FontStyle = FontStyles.Italic;
									tb.GotFocus += new RoutedEventHandler(tb_GotFocus);
									if (j % 2 == 0)
										tb.LostFocus += new RoutedEventHandler(tbKey_LostFocus);
									else
										tb.LostFocus += new RoutedEventHandler(tbValue_LostFocus);
									(ItemsPanel.Children[i] as StackPanel).Children.Add(tb);
								}
							}
						}
						// New dividers copy the look and margin of the last divider; refreshItems
						// then places them.
						Rectangle rectangle = Layout.Children[Layout.Children.Count - 1] as Rectangle;
						for (int j = 0; j < nChangeN * 2; j++)
						{
							Rectangle rect = new Rectangle();
							rect.Margin = rectangle.Margin;
							rect.Fill = rectangle.Fill;
							rect.Stroke = rectangle.Stroke;
							rect.Width = rectangle.Width;
							rect.HorizontalAlignment = rectangle.HorizontalAlignment;
							rect.VerticalAlignment = rectangle.VerticalAlignment;
							Layout.Children.Add(rect);
						}
					}
					DataPanel.UpdateLayout();
					this.refreshItems();
				}
			}
		}

		/// <summary>
		/// The first cell's font size stands for the whole table. Setting it applies the size to
		/// every cell, then the dividers are stretched again to ItemsPanel's new height.
		/// </summary>
		public int FontSize
		{
			get
			{
				return (int)((ItemsPanel.Children[0] as StackPanel).Children[0] as TextBox).FontSize;
			}
			set 
			{
				for (int i = 0; i < ItemsPanel.Children.Count; i++)
				{
					if (ItemsPanel.Children[i] is StackPanel)
					{
						StackPanel sp = ItemsPanel.Children[i] as StackPanel;
						for (int j = 0; j < sp.Children.Count; j++)
						{
							(sp.Children[j] as TextBox).FontSize = int.Parse(value.ToString());
						}
					}
				}
				DataPanel.UpdateLayout();
				refreshVerticalSplitter();
			}
		}
		/// <summary>
		/// A value of 0 means normal weight and any other value sets bold on every cell. The getter
		/// reads only the first cell.
		/// </summary>
		public int FontBold
		{
			get 
			{
				if (((ItemsPanel.Children[0] as StackPanel).Children[0] as TextBox).FontWeight == FontWeights.Normal)
					return 0;
				else
					return 1;
			}
			set 
			{
				for (int i = 0; i < ItemsPanel.Children.Count; i++)
				{
					if (ItemsPanel.Children[i] is StackPanel)
					{
						StackPanel sp = ItemsPanel.Children[i] as StackPanel;
						if (value == 0)
						{
							for (int j = 0; j < sp.Children.Count; j++)
							{
								(sp.Children[j] as TextBox).FontWeight = FontWeights.Normal;
							}
						}
						else
						{
							for (int j = 0; j < sp.Children.Count; j++)
							{
								(sp.Children[j] as TextBox).FontWeight = FontWeights.Bold;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 表格类型
		/// </summary>
		public ReportTableType TableType
		{
			get { return mTableType; }
			// Changing the type renames the control to "Table", "Param" or "Analysers" and clears
			// DataLoaded. Setting the current type does nothing.
			set 
			{ 
				if (mTableType != value)
				{
					mTableType = value;
					if (mTableType == ReportTableType.None)
					{
						this.Name = "Table";
					}
					else if (mTableType == ReportTableType.Param)
					{
						this.Name = "Param";
					}
					else if (mTableType == ReportTableType.Analysers)
					{
						this.Name = "Analysers";
					}
					DataLoaded = false;
				}
			}
		}

		/// <summary>
		/// Picks the move type from the corner handle under the pointer, checking the four corners
		/// before the body, so a press on a handle resizes instead of dragging. The handles are
		/// found by name in Layout.
		/// </summary>
		private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (((Polyline)Layout.FindName("Left_Top")).IsMouseOver)
			{
				_CurrMoveType = MoveType.Left_Top;
			}
			else if (((Polyline)Layout.FindName("Left_Bottom")).IsMouseOver)
			{
				_CurrMoveType = MoveType.Left_Bottom;
			}
			else if (((Polyline)Layout.FindName("Right_Top")).IsMouseOver)
			{
				_CurrMoveType = MoveType.Right_Top;
			}
			else if (((Polyline)Layout.FindName("Right_Bottom")).IsMouseOver)
			{
				_CurrMoveType = MoveType.Right_Bottom;
			}
			else if (this.IsMouseOver)
			{
				_CurrMoveType = MoveType.WholeMove;
			}
		}

		/// <summary>
		/// While the control is selected, shows a diagonal resize cursor over each corner handle,
		/// matching that corner's drag direction, and a hand cursor elsewhere. An unselected
		/// control's cursor is left as it was.
		/// </summary>
		private void Layout_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.Selected)
			{
				if (((Polyline)Layout.FindName("Left_Top")).IsMouseOver)
				{
					this.Cursor = Cursors.SizeNWSE;
				}
				else if (((Polyline)Layout.FindName("Left_Bottom")).IsMouseOver)
				{
					this.Cursor = Cursors.SizeNESW;
				}
				else if (((Polyline)Layout.FindName("Right_Top")).IsMouseOver)
				{
					this.Cursor = Cursors.SizeNESW;
				}
				else if (((Polyline)Layout.FindName("Right_Bottom")).IsMouseOver)
				{
					this.Cursor = Cursors.SizeNWSE;
				}
				else
				{
					this.Cursor = Cursors.Hand;
				}
			}
		}
	}
}
