// Stands in for the VBprinter table-printing component (DGVprint), which is not here. It prints a
// DataTable on the default printer through System.Drawing.Printing: the main title, the subtitle,
// a header row and the rows, the columns shared out over the printable width. Saved print schemes
// are not read; the scheme path only names the file the component would use.
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace VBprinter
{
    public class DGVprint
    {
        public bool PaperLandscape { get; set; }
        public Margins PaperMargins { get; set; } = new Margins(10, 10, 10, 10);
        public string PaperName { get; set; }
        public string Border { get; set; }
        public int PaperWidth { get; set; }
        public int PaperHeight { get; set; }
        public PaperKind PaperKind { get; set; }
        public string MainTitle { get; set; }
        public string SubTitle { get; set; }
        public StringAlignment Alignment { get; set; }
        public bool AutoFormat { get; set; }
        public bool AutoResizeRowHeight { get; set; }
        public bool AutoWrap { get; set; }
        public Font SubTitleFont { get; set; }
        public bool ZoomToPaperWidth { get; set; }
        public int ColumnSpace { get; set; }
        public bool EnableChangeScheme { get; set; }
        public bool IsDGVCellValignmentCenter { get; set; }

        /// <summary>
        /// Prints the table; preview is not offered, schemePath is not read.
        /// </summary>
        public void Print(DataTable table, bool preview, string schemePath)
        {
            int row = 0;
            using (var document = new PrintDocument())
            using (var titleFont = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold))
            using (var cellFont = new Font(FontFamily.GenericSansSerif, 9))
            {
                document.DefaultPageSettings.Landscape = PaperLandscape;
                document.DefaultPageSettings.Margins = PaperMargins;
                document.PrintPage += (sender, e) =>
                {
                    var area = e.MarginBounds;
                    var format = new StringFormat { Alignment = Alignment, Trimming = StringTrimming.EllipsisCharacter };
                    float y = area.Top;
                    if (row == 0)
                    {
                        e.Graphics.DrawString(MainTitle ?? "", titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, titleFont.Height), format);
                        y += titleFont.Height + 4;
                        Font subFont = SubTitleFont ?? cellFont;
                        e.Graphics.DrawString(SubTitle ?? "", subFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, subFont.Height), format);
                        y += subFont.Height + 4;
                    }
                    int columns = Math.Max(1, table.Columns.Count);
                    float width = (float)area.Width / columns;
                    float height = cellFont.Height + 4;
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        e.Graphics.DrawString(table.Columns[c].ColumnName, cellFont, Brushes.Black, new RectangleF(area.Left + c * width, y, width - ColumnSpace / 2f, height), format);
                    }
                    y += height;
                    while (row < table.Rows.Count && y + height <= area.Bottom)
                    {
                        for (int c = 0; c < table.Columns.Count; c++)
                        {
                            e.Graphics.DrawString(Convert.ToString(table.Rows[row][c]), cellFont, Brushes.Black, new RectangleF(area.Left + c * width, y, width - ColumnSpace / 2f, height), format);
                        }
                        y += height;
                        row++;
                    }
                    e.HasMorePages = row < table.Rows.Count;
                };
                document.Print();
            }
        }
    }
}
