// Stands in for Microsoft.Office.Interop.Excel: Excel is a host program and is not rebuilt. The
// worksheet keeps the cell values given to it, but nothing is saved, so no Excel file is written.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add(object Template)
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public object ActiveSheet { get; } = new Worksheet();

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    public class Worksheet
    {
        public Range Cells { get; } = new Range();
    }

    /// <summary>
    /// The sheet's cells: Cells[row, column] gives one cell, and a value set on it (or on its
    /// Value2) is kept.
    /// </summary>
    public class Range
    {
        private Dictionary<(object, object), Range> cells;

        public object Value2 { get; set; }

        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get
            {
                if (cells == null)
                {
                    cells = new Dictionary<(object, object), Range>();
                }
                Range cell;
                if (!cells.TryGetValue((RowIndex, ColumnIndex), out cell))
                {
                    cell = new Range();
                    cells[(RowIndex, ColumnIndex)] = cell;
                }
                return cell;
            }
            set
            {
                Range cell = this[RowIndex, ColumnIndex];
                cell.Value2 = value;
            }
        }
    }
}
