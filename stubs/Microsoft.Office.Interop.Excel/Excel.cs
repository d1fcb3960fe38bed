// Stands in for the Excel primary interop assembly (Microsoft.Office.Interop.Excel), which is not
// served and needs Excel itself. It keeps the members the export code calls: an application
// with workbooks, worksheets, cells and ranges whose Value2 takes a 2-D array, and SaveCopyAs,
// which writes the workbook through NPOI (.xlsx as XSSF, anything else as HSSF .xls).
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public class ApplicationClass
    {
        private readonly Workbooks m_workbooks;

        public ApplicationClass()
        {
            m_workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get { return m_workbooks; } }

        internal Worksheet ActiveSheet { get; set; }

        /// <summary>
        /// The cells of the active sheet, 1-based: Cells[row, column] is one cell's range.
        /// </summary>
        public CellsAccessor Cells { get { return new CellsAccessor(this); } }

        public void Quit()
        {
        }
    }

    public class CellsAccessor
    {
        private readonly ApplicationClass m_app;

        internal CellsAccessor(ApplicationClass app)
        {
            m_app = app;
        }

        public object this[int row, int column]
        {
            get { return new Range(m_app.ActiveSheet, row, column, row, column); }
        }
    }

    public class Workbooks
    {
        private readonly ApplicationClass m_app;
        private readonly List<Workbook> m_books = new List<Workbook>();

        internal Workbooks(ApplicationClass app)
        {
            m_app = app;
        }

        public Workbook Add(object template)
        {
            Workbook book = new Workbook();
            m_books.Add(book);
            m_app.ActiveSheet = book.Sheets[0];
            return book;
        }
    }

    public class Workbook
    {
        internal readonly List<Worksheet> Sheets = new List<Worksheet>();

        public Workbook()
        {
            Sheets.Add(new Worksheet("Sheet1"));
        }

        /// <summary>
        /// The worksheets by 1-based index, as Excel numbers them.
        /// </summary>
        public SheetsAccessor Worksheets { get { return new SheetsAccessor(this); } }

        public bool Saved { get; set; }

        public void SaveCopyAs(string fileName)
        {
            IWorkbook book = Path.GetExtension(fileName).ToLowerInvariant() == ".xlsx" ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            foreach (Worksheet ws in Sheets)
            {
                ISheet sheet = book.CreateSheet(ws.Name);
                foreach (KeyValuePair<long, object> cell in ws.Values)
                {
                    int row = (int)(cell.Key >> 32) - 1;
                    int col = (int)(cell.Key & 0xFFFFFFFF) - 1;
                    IRow r = sheet.GetRow(row) ?? sheet.CreateRow(row);
                    ICell c = r.CreateCell(col);
                    if (cell.Value is double || cell.Value is int || cell.Value is decimal || cell.Value is long)
                    {
                        c.SetCellValue(System.Convert.ToDouble(cell.Value));
                    }
                    else
                    {
                        c.SetCellValue(cell.Value == null ? "" : cell.Value.ToString());
                    }
                }
            }
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                book.Write(fs);
            }
        }
    }

    public class SheetsAccessor
    {
        private readonly Workbook m_book;

        internal SheetsAccessor(Workbook book)
        {
            m_book = book;
        }

        public object this[int index]
        {
            get { return m_book.Sheets[index - 1]; }
        }
    }

    public class Worksheet
    {
        internal readonly string Name;
        internal readonly SortedDictionary<long, object> Values = new SortedDictionary<long, object>();

        internal Worksheet(string name)
        {
            Name = name;
        }

        public Range get_Range(object cell1, object cell2)
        {
            Range a = (Range)cell1;
            Range b = (Range)cell2;
            return new Range(this, a.Row, a.Column, b.Row, b.Column);
        }
    }

    public class Range
    {
        private readonly Worksheet m_sheet;
        internal readonly int Row;
        internal readonly int Column;
        private readonly int m_lastRow;
        private readonly int m_lastColumn;

        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            m_sheet = sheet;
            Row = row;
            Column = column;
            m_lastRow = lastRow;
            m_lastColumn = lastColumn;
        }

        /// <summary>
        /// Setting a 2-D array fills the range from its top-left cell; a single value fills every
        /// cell of the range.
        /// </summary>
        public object Value2
        {
            get
            {
                object value;
                m_sheet.Values.TryGetValue(Key(Row, Column), out value);
                return value;
            }
            set
            {
                object[,] values = value as object[,];
                for (int r = Row; r <= m_lastRow; r++)
                {
                    for (int c = Column; c <= m_lastColumn; c++)
                    {
                        m_sheet.Values[Key(r, c)] = values == null ? value : values[values.GetLowerBound(0) + r - Row, values.GetLowerBound(1) + c - Column];
                    }
                }
            }
        }

        private static long Key(int row, int column)
        {
            return ((long)row << 32) | (uint)column;
        }
    }
}
