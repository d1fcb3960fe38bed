/*
 * Writes a DataTable to an Excel workbook file and reads one back into a DataTable with NPOI,
 * choosing the XSSF or HSSF model by which of two markers the file name contains. Each instance is
 * bound to the file name given to its constructor, and every read or write method opens a fresh
 * FileStream and workbook into the shared fields, replacing whatever an earlier call left there.
 * The writers close the stream and workbook themselves on success and return the number of sheet
 * rows written, or -1 on failure. The readers return a DataTable or null and leave their stream
 * open until Dispose. One writer stores numbers as numeric cells, while the two title-row writers
 * store every cell as text and freeze the top two rows.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.DataOperation
{
	public class ExcelDataExportHelper
	{
		private string m_strFileName;

		private IWorkbook m_workbook;

		/// <summary>
		/// Holds the stream of the most recent call; Dispose closes whatever is left here, which
		/// matters after a read, because the readers do not close it.
		/// </summary>
		private FileStream m_fileStream;

		private bool m_bDisposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExcelDataExportHelper(string fileName)
		{
			RuntimeSupport.RuntimeInitializer.Initialize();
			this.m_strFileName = null;
			this.m_workbook = null;
			this.m_fileStream = null;
			this.m_strFileName = fileName;
			this.m_bDisposed = false;
		}

		/// <summary>
		/// Writes every cell of the table to one new sheet, with an optional bold, bordered header
		/// row, and returns the sheet row count: 10 data rows with a header give 11, without one
		/// 10.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int DataTableToExcel(DataTable data, string sheetName, bool isColumnWritten)
		{
			int rowIndex = 0;
			ISheet sheet = null;
			// FileMode.Create creates or empties the file here, before the name is checked for a
			// known format.
			this.m_fileStream = new FileStream(this.m_strFileName, FileMode.Create, FileAccess.ReadWrite);
			// IndexOf > 0 needs the marker after the first character; the first marker wins if
			// both appear, and with neither the workbook stays null.
			if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431896)) > 0)
			{
				this.m_workbook = new XSSFWorkbook();
			}
			else if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431910)) > 0)
			{
				this.m_workbook = new HSSFWorkbook();
			}
			if (this.m_workbook == null)
			{
				this.m_fileStream.Close();
				return -1;
			}
			ICellStyle cellStyle = this.m_workbook.CreateCellStyle();
			cellStyle.BorderBottom = BorderStyle.Thin;
			cellStyle.BorderLeft = BorderStyle.Thin;
			cellStyle.BorderRight = BorderStyle.Thin;
			cellStyle.BorderTop = BorderStyle.Thin;
			cellStyle.Alignment = HorizontalAlignment.CenterSelection;
			cellStyle.Alignment = HorizontalAlignment.Center;
			cellStyle.VerticalAlignment = VerticalAlignment.Center;
			IFont font = this.m_workbook.CreateFont();
			font.FontHeightInPoints = 12;
			font.IsBold = true;
			cellStyle.SetFont(font);
			try
			{
				if (this.m_workbook != null)
				{
					sheet = this.m_workbook.CreateSheet(sheetName);
				}
				else
				{
					return -1;
				}
				// DefaultRowHeight is in twips (1/20 point), so 400 gives 20-point rows.
				sheet.DefaultRowHeight = 400;
				if (isColumnWritten)
				{
					IRow row = sheet.CreateRow(0);
					int i;
					for (i = 0; i < data.Columns.Count; i++)
					{
						ICell cell = row.CreateCell(i);
						cell.SetCellValue(data.Columns[i].ColumnName);
						cell.CellStyle = cellStyle;
						// NPOI column widths are in 1/256 of a character, so names containing any
						// of the four markers get 6400/256 = 25 characters and all others 4608/256
						// = 18.
						if (data.Columns[i].ColumnName.Contains(ProtectedStrings.Get(431922)) || data.Columns[i].ColumnName.Contains(ProtectedStrings.Get(431930)) || data.Columns[i].ColumnName.Contains(ProtectedStrings.Get(431938)) || data.Columns[i].ColumnName.Contains(ProtectedStrings.Get(431946)))
						{
							sheet.SetColumnWidth(i, 6400);
						}
						else
						{
							sheet.SetColumnWidth(i, 4608);
						}
					}
					// rowIndex is both the next sheet row to write and the count returned at the
					// end.
					rowIndex = 1;
				}
				else
				{
					rowIndex = 0;
				}
				// Body cells share the header's borders and centering but use a plain, non-bold
				// 12-point font.
				ICellStyle cellStyle2 = this.m_workbook.CreateCellStyle();
				cellStyle2.BorderBottom = BorderStyle.Thin;
				cellStyle2.BorderLeft = BorderStyle.Thin;
				cellStyle2.BorderRight = BorderStyle.Thin;
				cellStyle2.BorderTop = BorderStyle.Thin;
				cellStyle2.Alignment = HorizontalAlignment.CenterSelection;
				cellStyle2.Alignment = HorizontalAlignment.Center;
				cellStyle2.VerticalAlignment = VerticalAlignment.Center;
				IFont font2 = this.m_workbook.CreateFont();
				font2.FontHeightInPoints = 12;
				cellStyle2.SetFont(font2);
				for (int i = 0; i < data.Rows.Count; i++)
				{
					IRow row = sheet.CreateRow(rowIndex);
					for (int j = 0; j < data.Columns.Count; j++)
					{
						ICell cell = row.CreateCell(j);
						double roundedValue = 0.0;
						string text = data.Rows[i][j].ToString();
						double result = 0.0;
						// double.TryParse uses the current culture, so which texts count as
						// numbers follows the machine's number separators.
						bool isNumber = double.TryParse(text.ToString(), out result);
						if (isNumber)
						{
							// Numeric text starting with this marker is stored as the original
							// text.
							if (text.StartsWith(ProtectedStrings.Get(431954)))
							{
								cell.SetCellValue(text);
							}
							else
							{
								// Other numbers are rounded to two decimals, so "3.14159" becomes
								// the numeric cell 3.14.
								roundedValue = Math.Round(result, 2);
								// Text containing this marker is stored as a number at any size;
								// otherwise values above 2147483647 stay text, so "12345678901"
								// without the marker is written as the string itself.
								if (text.Contains(ProtectedStrings.Get(12178)))
								{
									cell.SetCellValue(roundedValue);
								}
								else if (roundedValue <= 2147483647.0)
								{
									cell.SetCellValue(roundedValue);
								}
								else
								{
									cell.SetCellValue(text);
								}
							}
						}
						else
						{
							cell.SetCellValue(text);
						}
						cell.CellStyle = cellStyle2;
					}
					rowIndex++;
				}
				// Write serializes the whole workbook into the stream; the stream is then flushed
				// and closed and the workbook closed before the count is returned.
				this.m_workbook.Write(this.m_fileStream);
				this.m_fileStream.Flush();
				this.m_fileStream.Close();
				this.m_workbook.Close();
				return rowIndex;
			}
			catch (Exception ex)
			{
				// Any exception is printed to the console and turned into -1; the stream stays in
				// m_fileStream for Dispose.
				Console.WriteLine(ProtectedStrings.Get(431962) + ex.Message);
				return -1;
			}
		}

		/// <summary>
		/// Writes a sheet whose first row is a merged title across all columns and whose second row
		/// holds the column names, with every data cell stored as text; 10 data rows with the
		/// header give a return of 12.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int DataTableToExcelMember(DataTable data, string sheetName, bool isColumnWritten)
		{
			int rowIndex = 0;
			ISheet sheet = null;
			this.m_fileStream = new FileStream(this.m_strFileName, FileMode.Create, FileAccess.ReadWrite);
			if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431896)) > 0)
			{
				this.m_workbook = new XSSFWorkbook();
			}
			else if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431910)) > 0)
			{
				this.m_workbook = new HSSFWorkbook();
			}
			try
			{
				if (this.m_workbook != null)
				{
					sheet = this.m_workbook.CreateSheet(sheetName);
				}
				else
				{
					this.m_fileStream.Close();
					return -1;
				}
				IFont font = this.m_workbook.CreateFont();
				// This font becomes the default style of each written column and is reused for the
				// title cell.
				font.FontName = ProtectedStrings.Get(431988);
				font.FontHeightInPoints = 12;
				ICellStyle cellStyle = this.m_workbook.CreateCellStyle();
				cellStyle.SetFont(font);
				if (isColumnWritten)
				{
					IRow row = sheet.CreateRow(0);
					IRow row2 = sheet.CreateRow(1);
					int i;
					for (i = 0; i < data.Columns.Count; i++)
					{
						sheet.SetDefaultColumnStyle(i, cellStyle);
						row.CreateCell(i);
						row2.CreateCell(i).SetCellValue(data.Columns[i].ColumnName);
					}
					// The merge spans column 0 to the last column, and row.Cells[0] below needs
					// the table to have at least one column.
					sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, data.Columns.Count - 1));
					row.Cells[0].SetCellValue(ProtectedStrings.Get(431996));
					// 1500 twips gives a 75-point title row; WrapText with justified vertical
					// alignment lets the title text run over several lines.
					row.Height = 1500;
					ICellStyle cellStyle2 = this.m_workbook.CreateCellStyle();
					cellStyle2.VerticalAlignment = VerticalAlignment.Justify;
					cellStyle2.SetFont(font);
					cellStyle2.WrapText = true;
					row.Cells[0].CellStyle = cellStyle2;
					rowIndex = 2;
				}
				else
				{
					rowIndex = 0;
				}
				int headerRowCount = rowIndex;
				for (int r = 0; r < data.Rows.Count; r++)
				{
					// headerRowCount keeps the sheet offset fixed while rowIndex grows to count
					// the rows written.
					IRow row = sheet.CreateRow(r + headerRowCount);
					for (int j = 0; j < data.Columns.Count; j++)
					{
						row.CreateCell(j).SetCellValue(data.Rows[r][j].ToString());
					}
					rowIndex++;
				}
				// Freezes the top two rows (split at row 2, no column split); this also runs
				// without the header, where it freezes the first two data rows.
				sheet.CreateFreezePane(0, 2, 1, 2);
				this.m_workbook.Write(this.m_fileStream);
				this.m_fileStream.Flush();
				this.m_fileStream.Close();
				this.m_workbook.Close();
				return rowIndex;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ProtectedStrings.Get(431962) + ex.Message);
				return -1;
			}
		}

		/// <summary>
		/// Reads one sheet into a DataTable whose columns come from the sheet's row 0; any
		/// exception, including the one from a null workbook when the name matches neither marker,
		/// is printed and yields null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable ExcelToDataTable(string sheetName, bool isFirstRowColumn)
		{
			ISheet sheet = null;
			DataTable dataTable = new DataTable();
			int startRow = 0;
			try
			{
				this.m_fileStream = new FileStream(this.m_strFileName, FileMode.Open, FileAccess.Read);
				if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431896)) > 0)
				{
					this.m_workbook = new XSSFWorkbook(this.m_fileStream);
				}
				else if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431910)) > 0)
				{
					this.m_workbook = new HSSFWorkbook(this.m_fileStream);
				}
				// A null name, or a name with no matching sheet, falls back to the first sheet.
				if (sheetName != null)
				{
					sheet = this.m_workbook.GetSheet(sheetName);
					if (sheet == null)
					{
						sheet = this.m_workbook.GetSheetAt(0);
					}
				}
				else
				{
					sheet = this.m_workbook.GetSheetAt(0);
				}
				if (sheet != null)
				{
					IRow row = sheet.GetRow(0);
					// LastCellNum is one past the last cell index, and row 0's value bounds every
					// row read below: a header in cells 0 to 4 gives 5, so later cells from index
					// 5 on are ignored.
					int lastCellNum = row.LastCellNum;
					if (isFirstRowColumn)
					{
						// Header cells are read through StringCellValue and null or empty ones add
						// no column, so values line up by position only when the header is
						// contiguous from column 0.
						for (int i = row.FirstCellNum; i < lastCellNum; i++)
						{
							ICell cell = row.GetCell(i);
							if (cell != null)
							{
								string stringCellValue = cell.StringCellValue;
								if (!string.IsNullOrEmpty(stringCellValue))
								{
									DataColumn column = new DataColumn(stringCellValue);
									dataTable.Columns.Add(column);
								}
							}
						}
						startRow = sheet.FirstRowNum + 1;
					}
					else
					{
						// Without a header row, reading starts two rows below the sheet's first
						// row.
						startRow = sheet.FirstRowNum + 2;
					}
					int lastRowNum = sheet.LastRowNum;
					for (int i = startRow; i <= lastRowNum; i++)
					{
						IRow row2 = sheet.GetRow(i);
						// A row is kept only if its first cell exists and has non-empty text; each
						// cell's text is trimmed and absent cells become empty strings.
						if (row2 != null && row2.GetCell(0) != null && !string.IsNullOrEmpty(row2.GetCell(0).ToString()))
						{
							DataRow dataRow = dataTable.NewRow();
							for (int j = row2.FirstCellNum; j < lastCellNum; j++)
							{
								string text = "";
								if (row2.GetCell(j) != null)
								{
									text = row2.GetCell(j).ToString();
									if (!string.IsNullOrEmpty(text))
									{
										text = text.Trim();
									}
								}
								dataRow[j] = text;
							}
							dataTable.Rows.Add(dataRow);
						}
					}
				}
				// Flushing the read-only stream is attempted and any error ignored; the stream
				// stays open in m_fileStream until Dispose.
				try
				{
					this.m_fileStream.Flush();
				}
				catch
				{
				}
				return dataTable;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ProtectedStrings.Get(431962) + ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Reads sheets laid out like the title-row writers' output: with pane information, such as
		/// their two-row freeze, row 1 is the header and data starts at row 2, skipping the merged
		/// title; otherwise row 0 is the header and data starts at row 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable ExeclToDataTableMember(string sheetName, bool isFirstRowColumn)
		{
			ISheet sheet = null;
			DataTable dataTable = new DataTable();
			int startRow = 0;
			try
			{
				this.m_fileStream = new FileStream(this.m_strFileName, FileMode.Open, FileAccess.Read);
				if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431896)) > 0)
				{
					this.m_workbook = new XSSFWorkbook(this.m_fileStream);
				}
				else if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431910)) > 0)
				{
					this.m_workbook = new HSSFWorkbook(this.m_fileStream);
				}
				if (sheetName != null)
				{
					sheet = this.m_workbook.GetSheet(sheetName);
					if (sheet == null)
					{
						sheet = this.m_workbook.GetSheetAt(0);
					}
				}
				else
				{
					sheet = this.m_workbook.GetSheetAt(0);
				}
				if (sheet != null)
				{
					int lastCellNum = 0;
					IRow row;
					if (isFirstRowColumn)
					{
						PaneInformation paneInformation = sheet.PaneInformation;
						if (paneInformation == null)
						{
							row = sheet.GetRow(0);
							lastCellNum = row.LastCellNum;
							startRow = 1;
						}
						else
						{
							row = sheet.GetRow(1);
							lastCellNum = row.LastCellNum;
							startRow = 2;
						}
						int j;
						for (j = row.FirstCellNum; j < lastCellNum; j++)
						{
							ICell cell = row.GetCell(j);
							if (cell != null)
							{
								// Unlike ExcelToDataTable, an empty header cell still adds a
								// column here, and a repeated header name makes Add throw, which
								// ends in the catch and null.
								string value = cell.StringCellValue;
								DataColumn column = new DataColumn(value);
								dataTable.Columns.Add(column);
							}
						}
					}
					else
					{
						// Without a header, reading starts at the sheet's first row itself.
						startRow = sheet.FirstRowNum;
					}
					int lastRowNum = sheet.LastRowNum;
					for (int i = startRow; i <= lastRowNum; i++)
					{
						IRow row2 = sheet.GetRow(i);
						if (row2 != null && row2.GetCell(0) != null && !string.IsNullOrEmpty(row2.GetCell(0).ToString()))
						{
							DataRow dataRow = dataTable.NewRow();
							for (int j = row2.FirstCellNum; j < lastCellNum; j++)
							{
								string text = "";
								if (row2.GetCell(j) != null)
								{
									text = row2.GetCell(j).ToString();
									if (!string.IsNullOrEmpty(text))
									{
										text = text.Trim();
									}
								}
								dataRow[j] = text;
							}
							dataTable.Rows.Add(dataRow);
						}
					}
				}
				// The stream is neither flushed nor closed here; Dispose closes it.
				return dataTable;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ProtectedStrings.Get(431962) + ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Closes the stream left by the last call and suppresses finalization; the workbook is not
		/// closed here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated calls do nothing; the stream is closed only on the disposing
			// path, but its reference is cleared either way.
			if (!this.m_bDisposed)
			{
				if (disposing && this.m_fileStream != null)
				{
					this.m_fileStream.Close();
				}
				this.m_fileStream = null;
				this.m_bDisposed = true;
			}
		}

		/// <summary>
		/// Same layout and return count as DataTableToExcelMember, differing only in the title text
		/// and a taller 2000-twip (100-point) title row.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int DataTableToExcelEmployee(DataTable data, string sheetName, bool isColumnWritten)
		{
			int rowIndex = 0;
			ISheet sheet = null;
			this.m_fileStream = new FileStream(this.m_strFileName, FileMode.Create, FileAccess.ReadWrite);
			if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431896)) > 0)
			{
				this.m_workbook = new XSSFWorkbook();
			}
			else if (this.m_strFileName.IndexOf(ProtectedStrings.Get(431910)) > 0)
			{
				this.m_workbook = new HSSFWorkbook();
			}
			try
			{
				if (this.m_workbook != null)
				{
					sheet = this.m_workbook.CreateSheet(sheetName);
				}
				else
				{
					this.m_fileStream.Close();
					return -1;
				}
				IFont font = this.m_workbook.CreateFont();
				font.FontName = ProtectedStrings.Get(431988);
				font.FontHeightInPoints = 12;
				ICellStyle cellStyle = this.m_workbook.CreateCellStyle();
				cellStyle.SetFont(font);
				if (isColumnWritten)
				{
					IRow row = sheet.CreateRow(0);
					IRow row2 = sheet.CreateRow(1);
					int i;
					for (i = 0; i < data.Columns.Count; i++)
					{
						sheet.SetDefaultColumnStyle(i, cellStyle);
						row.CreateCell(i);
						row2.CreateCell(i).SetCellValue(data.Columns[i].ColumnName);
					}
					sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, data.Columns.Count - 1));
					row.Cells[0].SetCellValue(ProtectedStrings.Get(432244));
					row.Height = 2000;
					ICellStyle cellStyle2 = this.m_workbook.CreateCellStyle();
					cellStyle2.VerticalAlignment = VerticalAlignment.Justify;
					cellStyle2.SetFont(font);
					cellStyle2.WrapText = true;
					row.Cells[0].CellStyle = cellStyle2;
					rowIndex = 2;
				}
				else
				{
					rowIndex = 0;
				}
				int headerRowCount = rowIndex;
				for (int r = 0; r < data.Rows.Count; r++)
				{
					IRow row = sheet.CreateRow(r + headerRowCount);
					for (int j = 0; j < data.Columns.Count; j++)
					{
						row.CreateCell(j).SetCellValue(data.Rows[r][j].ToString());
					}
					rowIndex++;
				}
				sheet.CreateFreezePane(0, 2, 1, 2);
				this.m_workbook.Write(this.m_fileStream);
				this.m_fileStream.Flush();
				this.m_fileStream.Close();
				this.m_workbook.Close();
				return rowIndex;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ProtectedStrings.Get(431962) + ex.Message);
				return -1;
			}
		}
	}
}
