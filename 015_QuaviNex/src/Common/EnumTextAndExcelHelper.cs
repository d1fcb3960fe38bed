/*
 * Turns an enum type into a two-column DataTable of display text and integer value, and writes
 * tabular data into a new Excel workbook through COM interop, saves a copy to a given path, quits
 * that Excel instance and then opens the file in a fresh Excel process. The three export overloads
 * share the same body and differ only in how they obtain the DataTable: from a DotNetBar grid,
 * from a standard WinForms grid, or passed in directly. Each export reports failure through its
 * return value and the ref message rather than by throwing from the save step.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using Microsoft.Office.Interop.Excel;
using DevComponents.DotNetBar.Controls;

namespace QuaviNex.Common
{
    public class EnumTextByDescription
    {
        /// <summary>
        /// 根据枚举变量，返回Description和Value的DataTable
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetDataTableFromEnumValue(Type enumType)
        {
            // The result holds one row per enum member, in the order reflection returns the
            // fields, with the display text in column 0 ("String") and the numeric value in column
            // 1 ("Value").
            System.Data.DataTable dt = new System.Data.DataTable();

            dt.Columns.Add("String", Type.GetType("System.String"));
            dt.Columns.Add("Value", typeof(int));

            Type attributeType = typeof(DescriptionAttribute);

            //拿枚举类型的变量名和枚举值
            System.Reflection.FieldInfo[] fieldInfo = enumType.GetFields();
            string str = string.Empty;
            int intvalue = 0;
            // GetFields also returns the enum's hidden instance field holding the underlying
            // value; its FieldType is the underlying integer type, not an enum, so the IsEnum
            // check skips it and only the named members become rows.
            foreach (System.Reflection.FieldInfo f in fieldInfo)
            {
                if (f.FieldType.IsEnum == true)
                {
                    //temp可能有多个值，所以用数组接收
                    intvalue = (int)(enumType.InvokeMember(f.Name, System.Reflection.BindingFlags.GetField, null, null, null));
                    Object[] temp = f.GetCustomAttributes(attributeType, true);
                    // A member with a DescriptionAttribute shows its description text; one without
                    // it falls back to its field name, so a member None = 0 with no attribute
                    // yields the row ("None", 0).
                    if (temp.Length > 0)
                    {
                        DescriptionAttribute da = (DescriptionAttribute)temp[0];
                        str = da.Description;
                    }
                    else
                    {
                        str = f.Name;
                    }
                    DataRow dr = dt.NewRow();
                    dr[0] = str;
                    dr[1] = intvalue;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
    }
    public class ExcelHelper
    {
        /// <summary>
        /// 根据DataGridView的DataSource导出Excel
        /// </summary>
        /// <param name="myDataGridView">DataGridView控件</param>
        /// <param name="strFileName">导出的文件名</param>
        /// <param name="strMsg">出现异常时传递的异常信息</param>
        /// <returns></returns>
        public static bool DataGridViewExportToExcel(DataGridViewX myDataGridView, string strFileName, ref string strMsg)
        {
            //声明DataTable用于获取数据
            System.Data.DataTable myDataTable = null;
            // A BindingSource is resolved to its list, and subclasses of either type are recognised.
            object dataSource = myDataGridView.DataSource;
            if (dataSource is BindingSource)
            {
                // When the BindingSource wraps a DataTable or DataSet, its List is a DataView,
                // which the DataView branch below then copies to a table.
                dataSource = ((BindingSource)dataSource).List;
            }
            if (dataSource is System.Data.DataTable)
            {
                myDataTable = (System.Data.DataTable)dataSource;
            }
            else if (dataSource is DataView)
            {
                // ToTable copies only the rows and columns visible through the view, so any filter
                // or sort on it carries into the export.
                myDataTable = ((DataView)dataSource).ToTable();
            }

            strMsg = "";
            // A new Excel process is started for each export and is separate from the one opened
            // at the end.
            ApplicationClass myExcelApp = new ApplicationClass();
            if (myExcelApp == null)
            {
                strMsg = "Excel无法启动";
                return false;
            }
            Workbook workBookDest = myExcelApp.Workbooks.Add(true);

            Worksheet workSheetDest = (Worksheet)(workBookDest.Worksheets[1]);
            Range excelRange = null;
            int int_Row = 0;
            int int_Col = 0;
            int ColumnCount = myDataTable.Columns.Count;
            int int_RecordCount = myDataTable.Rows.Count;
            // Row 0 of the array holds the headers and rows 1..N hold the data, so a table of 3
            // rows and 2 columns gives a 4-by-2 array.
            object[,] obj = new object[int_RecordCount + 1, ColumnCount];

            //取得标题
            foreach (System.Data.DataColumn col in myDataTable.Columns)
            {
                obj[int_Row, int_Col++] = col.ColumnName;
            }

            //取得数据
            for (int_Row = 1; int_Row <= int_RecordCount; int_Row++)
            {
                for (int col = 0; col < ColumnCount; col++)
                {
                    // Every cell is written as text via ToString, so numbers and dates reach Excel
                    // as strings and DBNull becomes an empty string.
                    obj[int_Row, col] = myDataTable.Rows[int_Row - 1][col].ToString();
                }
            }

            // Excel cells are 1-based, so the range spans from A1 to row RecordCount+1 and column
            // ColumnCount, matching the array exactly; for 3 rows and 2 columns that is A1:B4,
            // which receives the whole array in one Value2 assignment.
            excelRange = (Range)workSheetDest.get_Range((Range)myExcelApp.Cells[1, 1], (Range)myExcelApp.Cells[int_RecordCount + 1, ColumnCount]);
            excelRange.Value2 = obj;

            try
            {
                // Marking the workbook as saved lets Quit close Excel without a prompt to save the
                // unsaved original, since SaveCopyAs writes a copy and leaves the workbook itself
                // unsaved.
                workBookDest.Saved = true;
                workBookDest.SaveCopyAs(strFileName);
                myExcelApp.Quit();
                // The path is wrapped in quotes so a file name containing spaces reaches Excel as
                // one argument; if this launch throws, the method returns false with that message
                // even though the file was already written.
                System.Diagnostics.Process.Start("Excel.exe", "\"" + strFileName + "\"");
            }
            catch (Exception ex)
            {
                strMsg = ex.Message;
                return false;
            }
            finally
            {
                // Drops the local reference to the Excel application and forces a garbage
                // collection, whether the save succeeded or failed.
                myExcelApp = null;
                System.GC.Collect();
            }
            return true;
        }

        /// <summary>
        /// 根据DataGridView的DataSource导出Excel
        /// </summary>
        /// <param name="myDataGridView">DataGridView控件</param>
        /// <param name="strFileName">导出的文件名</param>
        /// <param name="strMsg">出现异常时传递的异常信息</param>
        /// <returns></returns>
        public static bool DataGridViewExportToExcel(System.Windows.Forms.DataGridView myDataGridView, string strFileName, ref string strMsg)
        {
            //声明DataTable用于获取数据
            System.Data.DataTable myDataTable = null;
            // Reads the grid's DataSource exactly like the DotNetBar overload above: a
            // BindingSource is resolved to its list, then a DataTable is used as is and a DataView
            // is copied with ToTable.
            object dataSource = myDataGridView.DataSource;
            if (dataSource is BindingSource)
            {
                dataSource = ((BindingSource)dataSource).List;
            }
            if (dataSource is System.Data.DataTable)
            {
                myDataTable = (System.Data.DataTable)dataSource;
            }
            else if (dataSource is DataView)
            {
                myDataTable = ((DataView)dataSource).ToTable();
            }

            strMsg = "";
            ApplicationClass myExcelApp = new ApplicationClass();
            if (myExcelApp == null)
            {
                strMsg = "Excel无法启动";
                return false;
            }
            Workbook workBookDest = myExcelApp.Workbooks.Add(true);

            Worksheet workSheetDest = (Worksheet)(workBookDest.Worksheets[1]);
            Range excelRange = null;
            int int_Row = 0;
            int int_Col = 0;
            int ColumnCount = myDataTable.Columns.Count;
            int int_RecordCount = myDataTable.Rows.Count;
            // The array is laid out the same way, with headers in row 0 followed by one string per
            // cell for each record.
            object[,] obj = new object[int_RecordCount + 1, ColumnCount];

            //取得标题
            foreach (System.Data.DataColumn col in myDataTable.Columns)
            {
                obj[int_Row, int_Col++] = col.ColumnName;
            }

            //取得数据
            for (int_Row = 1; int_Row <= int_RecordCount; int_Row++)
            {
                for (int col = 0; col < ColumnCount; col++)
                {
                    obj[int_Row, col] = myDataTable.Rows[int_Row - 1][col].ToString();
                }
            }

            excelRange = (Range)workSheetDest.get_Range((Range)myExcelApp.Cells[1, 1], (Range)myExcelApp.Cells[int_RecordCount + 1, ColumnCount]);
            excelRange.Value2 = obj;

            try
            {
                workBookDest.Saved = true;
                workBookDest.SaveCopyAs(strFileName);
                myExcelApp.Quit();
                // Saves a copy, quits the interop instance and reopens the file in Excel, as in
                // the first overload, and the finally block runs on both success and failure.
                System.Diagnostics.Process.Start("Excel.exe", "\"" + strFileName + "\"");
            }
            catch (Exception ex)
            {
                strMsg = ex.Message;
                return false;
            }
            finally
            {
                myExcelApp = null;
                System.GC.Collect();
            }
            return true;
        }

        /// <summary>
        /// 根据DataTable导出Excel
        /// </summary>
        /// <param name="dtable">要导出的DataTable</param>
        /// <param name="strFileName">导出的文件名</param>
        /// <param name="strMsg">出现异常时传递的异常信息</param>
        /// <returns></returns>
        public static bool DataGridViewExportToExcel(System.Data.DataTable dtable, string strFileName, ref string strMsg)
        {
            //声明DataTable用于获取数据
            System.Data.DataTable myDataTable = null;
            // The table is used directly with no BindingSource or DataView resolution, so its
            // column order and all of its rows are written.
            myDataTable = dtable;

            strMsg = "";
            ApplicationClass myExcelApp = new ApplicationClass();
            if (myExcelApp == null)
            {
                strMsg = "Excel无法启动";
                return false;
            }
            Workbook workBookDest = myExcelApp.Workbooks.Add(true);

            Worksheet workSheetDest = (Worksheet)(workBookDest.Worksheets[1]);
            Range excelRange = null;
            int int_Row = 0;
            int int_Col = 0;
            int ColumnCount = myDataTable.Columns.Count;
            int int_RecordCount = myDataTable.Rows.Count;
            object[,] obj = new object[int_RecordCount + 1, ColumnCount];

            //取得标题
            foreach (System.Data.DataColumn col in myDataTable.Columns)
            {
                obj[int_Row, int_Col++] = col.ColumnName;
            }

            //取得数据
            for (int_Row = 1; int_Row <= int_RecordCount; int_Row++)
            {
                for (int col = 0; col < ColumnCount; col++)
                {
                    obj[int_Row, col] = myDataTable.Rows[int_Row - 1][col].ToString();
                }
            }

            // The target range again runs from A1 to the cell at row RecordCount+1 and column
            // ColumnCount, so it matches the header-plus-data array shape.
            excelRange = (Range)workSheetDest.get_Range((Range)myExcelApp.Cells[1, 1], (Range)myExcelApp.Cells[int_RecordCount + 1, ColumnCount]);
            excelRange.Value2 = obj;

            try
            {
                workBookDest.Saved = true;
                workBookDest.SaveCopyAs(strFileName);
                myExcelApp.Quit();
                // As in the grid overloads, the exported file is opened in a separate Excel
                // process after this instance has quit.
                System.Diagnostics.Process.Start("Excel.exe", "\"" + strFileName + "\"");
            }
            catch (Exception ex)
            {
                strMsg = ex.Message;
                return false;
            }
            finally
            {
                myExcelApp = null;
                System.GC.Collect();
            }
            return true;
        }
    }
}
