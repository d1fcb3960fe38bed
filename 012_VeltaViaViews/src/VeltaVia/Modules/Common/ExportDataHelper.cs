/*
 * Turns the rows of a WPF DataGrid into exportable data, either as delimited text or as a
 * DataTable that is written to an .xlsx file. For each column, a property name is worked out
 * first: text columns use their binding path, and template columns use a fixed header-to-name map.
 * Then each item of the grid's ItemsSource is walked, and each cell is read from its displayed
 * TextBlock when one can be reached, or from the item's property by reflection otherwise. The
 * spreadsheet path starts from ExportDataGridSaveAs, which shows a loading view, hands off to a
 * task, and comes back to the UI thread through the dispatcher to build the table, ask for a file
 * and write it. The static loadingView field is shared by those steps and cleared once the view is
 * closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Win32;
using System.Threading.Tasks;
using FenteTia.Controls.Loadings;
using CalneZa.UI;
using GarviTro;
using VeltaVia.Common;
using VeltaVia.Models;
using VeltaVia.Modules.DataOperation;
using VeltaVia.Views.FunctionViews;
using DataGrid = System.Windows.Controls.DataGrid;
using TextBox = System.Windows.Controls.TextBox;

namespace VeltaVia.Modules.Common
{
    /// <summary>
    /// All members except the CSV export method are static, and the single static field means a
    /// second spreadsheet export replaces the loading view reference held for the first.
    /// </summary>
    public class ExportDataHelper
    {

        /// <summary>
        /// Loading view shown while an .xlsx export is prepared; it is set by ExportDataGridSaveAs
        /// and set back to null by whichever dispatcher step closes it first.
        /// </summary>
        private static LoadingView loadingView;

        /// <summary>
        /// Removes "\r\n" and then any lone "\r", leaving a lone "\n" in place, and wraps the
        /// result in tab characters; for example "a\r\nb" becomes "\tab\t". A null argument throws
        /// on Replace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string RemoveSpecialCode(string str)
        {
            return string.Format("\t{0}\t", str.Replace("\r\n", "").Replace("\r", ""));
        }
        /// <summary>
        /// Builds the grid as text: one header line of visible column headers, then one line per
        /// item, with fields joined by "\t," and lines ended by "\r\n". Only visible columns are
        /// written, and each field is passed through RemoveSpecialCode first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ExportDataGrid(bool withHeaders, DataGrid grid, bool dataBind)
        {
            try
            {
                StringBuilder sb = new StringBuilder(); //把datagrid的构成，放在此列表中
                var checkItems = grid.ItemsSource as IList;

                // An ItemsSource that is null or does not implement IList ends the export here
                // with an empty string.
                if (checkItems == null) return "";

                // getTitles holds only visible headers, while getPropNames gets one entry for
                // every column, visible or not, so that its index matches grid.Columns in the row
                // loop below.
                var getTitles = new List<string>();
                var getPropNames = new List<string>();

                foreach (var col in grid.Columns)
                {
                    //检查标题栏是否显示
                    if (col.Visibility == Visibility.Visible)
                    {
                        // A null Header throws here, and the outer catch then returns an empty
                        // string.
                        getTitles.Add(col.Header.ToString());
                    }

                    //获取列名
                    if (col is DataGridTextColumn)
                    {
                        DataGridTextColumn gridCol = col as DataGridTextColumn;
                        // The binding path becomes the property name; for example, a column bound
                        // to "Amount" adds "Amount". If the binding is not a plain Binding, the
                        // cast yields null, the access throws, and the whole export returns an
                        // empty string.
                        getPropNames.Add((gridCol.Binding as System.Windows.Data.Binding).Path.Path.ToString());
                    }
                    else if (col is DataGridTemplateColumn)
                    {
                        // Template columns have no binding to read, so the property is chosen by
                        // the header text. A template column whose header is not one of these five
                        // adds an empty name.
                        if (col.Header.Equals("操作"))
                            getPropNames.Add("Flag");
                        else if (col.Header.Equals("打印次数"))
                        {
                            getPropNames.Add("PrintCount");
                        }
                        else if (col.Header.Equals("查看账单"))
                        {
                            getPropNames.Add("ReportSetVisibility");
                        }
                        else if (col.Header.Equals("审批状态"))
                        {
                            getPropNames.Add("ApplyEdderName");
                        }
                        else if (col.Header.Equals("操作人"))
                            getPropNames.Add("FullName");
                        else
                            getPropNames.Add("");
                    }
                    else
                    {
                        // Columns of any other kind get an empty name; their value then comes from
                        // the displayed cell when it holds a TextBlock.
                        getPropNames.Add("");
                    }
                }

                // The header line uses the same "\t," separator as the data lines; for example,
                // headers "No" and "Name" give "No\t,Name\r\n".
                sb.Append(string.Join("\t,", getTitles.ToArray())).Append("\r\n"); ;

                // iIndex counts the items already written and supplies the 1-based row number used
                // to fill an empty first column.
                int iIndex = 0;

                foreach (var modelItem in checkItems)
                {
                    List<string> rowsContent = new List<string>();

                    int i = 0;
                    // i walks grid.Columns in step with getPropNames, and every path through the
                    // loop body, including hidden columns and caught exceptions, increments it
                    // exactly once.
                    foreach (string prop in getPropNames)
                    {
                        try
                        {
                            DataGridColumn gridcol = grid.Columns[i];

                            // Hidden columns are skipped without adding a field, so each data line
                            // has one field per visible column, matching the header line.
                            if (gridcol.Visibility != Visibility.Visible)
                            {
                                i++;
                                continue;
                            }
                            // GetCellContent returns the cell's element only when the row has a
                            // generated container. It is null for rows that are not realized, and
                            // it is not a TextBlock for template columns; either case takes the
                            // fallback below.
                            var txtBlock = gridcol.GetCellContent(modelItem) as TextBlock;
                            string getValue = "";
                            if (txtBlock == null)
                            {
                                DataGridRow row = DataGridHelper.GetRow(grid, modelItem);
                                // The first column is never read from the visual tree: its value
                                // comes from the item's property, and if that is empty the row
                                // number is used.
                                if (i == 0)
                                {
                                    #region 第一列，编号

                                    // Property names containing "GridControl" or
                                    // "ItemTempInfoVisibility" are read with those parts removed;
                                    // for example, "NameGridControl" reads property "Name".
                                    if (prop.Contains("GridControl") || prop.Contains("ItemTempInfoVisibility"))
                                    {
                                        string getProp =
                                            prop.Replace("GridControl", "");
                                        getProp =
                                            getProp.Replace("ItemTempInfoVisibility", "");
                                        var value = ReflectionUtil.GetProperty(modelItem, getProp);
                                        if (value != null)
                                        {
                                            getValue = value.ToString();
                                        }

                                    }
                                    else
                                    {
                                        var value = ReflectionUtil.GetProperty(modelItem, prop);
                                        if (value != null)
                                        {
                                            getValue = value.ToString();
                                        }
                                        else
                                        {
                                            getValue = "";
                                        }

                                    }
                                    // An empty first-column value becomes the row number, so the
                                    // third item (iIndex 2) shows "3"; a grid named
                                    // "gridMemberCardParams" keeps the value empty instead.
                                    if (string.IsNullOrEmpty(getValue))
                                    {
                                        if (grid.Name == "gridMemberCardParams")
                                        {
                                            getValue = "";
                                        }
                                        else
                                        {
                                            getValue = (iIndex + 1).ToString();
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {

                                    TextBlock gridtxtblock = null;

                                    if (row != null)

                                    {
                                        // For later columns, the cell is looked up through the
                                        // row's DataGridCellsPresenter, found by a depth-first
                                        // search of the row's visual tree; a null row goes
                                        // straight to reflection.
                                        DataGridCellsPresenter presenter =
                                            GetVisualChild<DataGridCellsPresenter>(row);

                                        if (presenter != null)
                                        {

                                            DataGridCell cell =
                                                presenter.ItemContainerGenerator.ContainerFromIndex(i) as
                                                    DataGridCell;

                                            // When no container exists yet at index i, the grid is
                                            // scrolled to this row and column and the lookup is
                                            // tried once more, so the export can move the grid's
                                            // scroll position.
                                            if (cell == null)
                                            {
                                                grid.ScrollIntoView(row, grid.Columns[i]);
                                                cell =
                                                presenter.ItemContainerGenerator.ContainerFromIndex(i) as
                                                    DataGridCell;
                                            }

                                            if (cell != null)
                                            {
                                                gridtxtblock = cell.Content as TextBlock;

                                                if (gridtxtblock != null)
                                                {
                                                    getValue = gridtxtblock.Text;
                                                }
                                            }
                                        }

                                    }

                                    // If no TextBlock was read, because the cell was not found or
                                    // holds another element, the value falls back to the property
                                    // read by reflection, with the same
                                    // "GridControl"/"ItemTempInfoVisibility" stripping as the
                                    // first column.
                                    if (gridtxtblock == null)
                                    {
                                        if (prop.Contains("GridControl") || prop.Contains("ItemTempInfoVisibility"))
                                        {
                                            string getProp =
                                                prop.Replace("GridControl", "");
                                            getProp =
                                                getProp.Replace("ItemTempInfoVisibility", "");
                                            var value = ReflectionUtil.GetProperty(modelItem, getProp);
                                            if (value != null)
                                            {
                                                getValue = value.ToString();
                                            }

                                        }
                                        else
                                        {
                                            var value = ReflectionUtil.GetProperty(modelItem, prop);
                                            if (value != null)
                                            {
                                                getValue = value.ToString();
                                            }
                                            else
                                            {
                                                getValue = "";
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Realized text cells are taken from the text the grid shows, so
                                // any string format or converter applied by the binding is kept.
                                getValue = txtBlock.Text.ToString();
                            }


                            //如果导出数据中，存在特殊字符，执行下面操作
                            if (getValue != null)
                            {
                                // Every value is tab-wrapped and stripped of line breaks before
                                // the quote and number handling below.
                                string obj = RemoveSpecialCode(getValue);
                                long code = 0;
                                // Double quotes are doubled, as in CSV quoting; for example, a"b
                                // becomes a""b.
                                string orgstr = obj.Replace(@"""",
                                    @"""""");
                                // TryParse accepts the surrounding tabs as white space, so
                                // "\t12345678901\t" parses, while text that is not a whole number
                                // leaves code at 0.
                                long.TryParse(orgstr, out code);
                                // Only a parsed number above Int32.MaxValue whose wrapped form is
                                // 13 characters long, meaning 11 characters between the tabs, gets
                                // a leading space. For example, "\t12345678901\t" has length 13
                                // and value 12345678901, which is above 2147483647, so it becomes
                                // " \t12345678901\t".
                                if (code > Int32.MaxValue && orgstr.Length == 13)
                                {
                                    obj = @" " + orgstr;
                                }

                                rowsContent.Add(obj);
                            }
                            else
                            {
                                rowsContent.Add("");
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing cell yields an empty field and the row continues, so one
                            // bad cell never drops a row or shifts later fields.
                            rowsContent.Add("");
                            i++;
                            continue;
                        }
                        i++;
                    }
                    // Each item becomes one line, even when every field in it is empty.
                    sb.Append(string.Join("\t,", rowsContent.ToArray())).Append("\r\n");

                    iIndex++;

                }



                return sb.ToString();
            }
            catch
            {
                // Callers get an empty string both for a non-IList source and for a failure here,
                // and cannot tell the two apart.
                return "";
            }
        }

        /// <summary>
        /// Depth-first, pre-order search below parent that returns the first descendant of type T,
        /// checking each child before that child's own descendants, or null when there is none.
        /// parent itself is never tested.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T result = default(T);
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                Visual visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                result = visual as T;
                if (result == null)
                {
                    // Only a child that is not a T is searched further, and the first match ends
                    // the loop.
                    result = GetVisualChild<T>(visual);
                }
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 导出datagrid
        /// </summary>
        /// <param name="withHeaders"></param>
        /// <param name="grid"></param>
        /// <param name="loadControl"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExportDataGridSaveAs(bool withHeaders, DataGrid grid, LoadingMask loadControl = null)
        {
            // Shows a loading view and starts the spreadsheet export on a task, then returns
            // before the export finishes; the export work itself later runs on the UI thread
            // through ExportDataGridSaveAsNewByExcel.
            try
            {
                // An earlier loading view still held is dropped, without being closed here, and a
                // garbage collection is forced before the new view is created.
                if (loadingView != null)
                {
                    loadingView = null;
                    GC.Collect();
                }

                loadingView = new LoadingView("数据导出中......");
                loadingView.Show();


                // The task only queues dispatcher work, so the grid is never touched from the
                // thread pool.
                Task.Factory.StartNew(delegate
                {
                    ExportDataGridSaveAsNewByExcel(withHeaders, grid, loadControl);
                });


            }
            catch (Exception e)
            {
                // Exceptions raised while creating the view or starting the task reach the caller;
                // failures inside the queued export do not pass through here.
                throw e;
            }

        }


        /// <summary>
        /// Runs on a task thread and only queues two Background-priority operations on the UI
        /// dispatcher, the thread that can read the grid's elements. The first builds the table,
        /// closes the loading view, asks for a target file and writes it; the second, queued after
        /// it, closes the loading view if it is still open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ExportDataGridSaveAsNewByExcel(bool withHeaders, DataGrid grid, LoadingMask loadControl = null)
        {

            // This empty table is replaced by the result of QueryDataTable inside the queued
            // operation.
            DataTable dt = new DataTable();
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action) (() =>
            {

                // The grid is read here, on the UI thread, before the loading view is closed, so
                // the view stays up while rows are collected.
                dt = QueryDataTable(grid);
                try
                {
                    // The loading view is closed and the optional mask collapsed before the save
                    // dialog opens; errors while closing are ignored.
                    if (loadingView != null)
                    {
                        loadingView.Close(); loadingView = null;
                        if (loadControl != null)
                        {
                            loadControl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                catch
                {
                }

                //这里是关键操作，使用保存文件对话框来保存文件
                SaveFileDialog saveDialog = new SaveFileDialog()
                {
                    DefaultExt = ".xlsx",
                    Filter = "Excel 文件(*.xlsx)|*.xlsx",
                    FilterIndex = 1
                };

                //如果对话框没有错误的话
                if (saveDialog.ShowDialog().GetValueOrDefault())
                {
                    // Cancelling the dialog skips both the file write and the completion message.
                    string targetFileName = saveDialog.FileName;
                    ExcelDataExportHelper excelExport =
                        new ExcelDataExportHelper(targetFileName); //导出类,先创建excel _workbook对象
                    excelExport.DataTableToExcel(dt, "导出数据", true); //指定工作簿名称，datatable
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("数据已导出完成", "提示");
                }



            }));
            // This repeats the close step above; once loadingView is null it does nothing, and the
            // mask is collapsed only when a view was still open.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                try
                {
                    if (loadingView != null)
                    {
                        loadingView.Close(); loadingView = null;
                        if (loadControl != null)
                        {
                            loadControl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                catch
                {
                }
            }));

        }


        /// <summary>
        /// Copies the grid into a DataTable with normally one column per grid column, hidden
        /// columns included, and one row per item of ItemsSource. Cell values are found the same
        /// way as in ExportDataGrid and stored as text with a leading space. Returns null when
        /// ItemsSource is not an IList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DataTable QueryDataTable(DataGrid grid)
        {
            var dt = new DataTable();

            var sb = new StringBuilder();
            var checkItems = grid.ItemsSource as IList;
            if (checkItems == null) return null;

            var getTitles = new List<string>();
            var getPropNames = new List<string>();


            foreach (var col in grid.Columns)
            {
                //创建DataTable列头
                string newcolname = col.Header.ToString();
                // Headers are trimmed of spaces to name the DataTable columns; a null Header
                // throws here, outside any catch.
                newcolname = newcolname.Trim(' ');
                getTitles.Add(newcolname);
                newcolname = newcolname.Trim(' ');
                if (!dt.Columns.Contains(newcolname))
                {
                    dt.Columns.Add(newcolname);
                }
                else
                {
                    // A repeated header gets the number of times it has appeared so far appended;
                    // with three "Amount" headers the columns are "Amount", "Amount2" and
                    // "Amount3". If that numbered name is also taken, no column is added for this
                    // grid column.
                    var getMaxColumncounts =
                        getTitles.Where(p => p == newcolname).ToList();
                    if (getMaxColumncounts != null)
                    {
                        string newcolname2 = newcolname + getMaxColumncounts.Count().ToString();
                        if (!dt.Columns.Contains(newcolname2))
                        {
                            dt.Columns.Add(newcolname2);
                        }
                    }
                }



                //获取列名
                if (col is DataGridTextColumn)
                {
                    DataGridTextColumn gridCol = col as DataGridTextColumn;
                    // As in ExportDataGrid, a text column's binding path names the property and
                    // template columns use the fixed header map; here, a binding that is not a
                    // plain Binding makes the method throw.
                    getPropNames.Add((gridCol.Binding as System.Windows.Data.Binding).Path.Path.ToString());
                }
                else if (col is DataGridTemplateColumn)
                {
                    if (col.Header.Equals("操作"))
                        getPropNames.Add("Flag");
                    else if (col.Header.Equals("打印次数"))
                    {
                        getPropNames.Add("PrintCount");
                    }
                    else if (col.Header.Equals("查看账单"))
                    {
                        getPropNames.Add("ReportSetVisibility");
                    }
                    else if (col.Header.Equals("审批状态"))
                    {
                        getPropNames.Add("ApplyEdderName");
                    }
                    else if (col.Header.Equals("操作人"))
                        getPropNames.Add("FullName");
                    else
                        getPropNames.Add("");
                }
                else
                {
                    getPropNames.Add("");
                }
            }

            ;

            sb.Append(string.Join("\t,", getTitles.ToArray())).Append("\r\n");

            // iIndex numbers the items for the first-column fallback; for example, the third item
            // gets "3".
            int iIndex = 0;

            foreach (var modelItem in checkItems)
            {
                List<string> rowsContent = new List<string>();

                // colIndex is the DataTable column being filled, and i is the grid column being
                // read. Both start at zero and advance together after each column.
                int colIndex = 0;
                int i = 0;
                // One DataRow is filled per item and added to the table only after every column
                // has been visited.
                DataRow dr = dt.NewRow();
                foreach (string prop in getPropNames)
                {
                    string getValue = "";

                    try
                    {
                        DataGridColumn gridcol = grid.Columns[i];
                        // Unlike ExportDataGrid, there is no visibility check here, so hidden
                        // columns are read and stored too.
                        var txtBlock = gridcol.GetCellContent(modelItem) as TextBlock;

                        if (txtBlock == null)
                        {
                            DataGridRow row = DataGridHelper.GetRow(grid, modelItem);
                            if (i == 0)
                            {
                                #region 第一列，编号

                                if (prop.Contains("GridControl") || prop.Contains("ItemTempInfoVisibility"))
                                {
                                    string getProp =
                                        prop.Replace("GridControl", "");
                                    getProp =
                                        getProp.Replace("ItemTempInfoVisibility", "");
                                    var value = ReflectionUtil.GetProperty(modelItem, getProp);
                                    if (value != null)
                                    {
                                        getValue = value.ToString();
                                    }
                                    else
                                    {
                                        getValue = "";
                                    }
                                }
                                else
                                {
                                    var value = ReflectionUtil.GetProperty(modelItem, prop);
                                    if (value != null)
                                    {
                                        getValue = value.ToString();
                                    }
                                    else
                                    {
                                        getValue = "";
                                    }

                                }
                                if (string.IsNullOrEmpty(getValue))
                                {
                                    if (grid.Name == "gridMemberCardParams")
                                    {
                                        getValue = "";
                                    }
                                    else
                                    {
                                        getValue = (iIndex + 1).ToString();
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                TextBlock gridtxtblock = null;

                                if (row != null)

                                {
                                    DataGridCellsPresenter presenter =
                                        GetVisualChild<DataGridCellsPresenter>(row);

                                    // If the row's visual tree has no cells presenter yet, the
                                    // grid is scrolled to this row and column and the search is
                                    // repeated once before the cell lookup.
                                    if (presenter == null)
                                    {
                                        grid.ScrollIntoView(row, grid.Columns[i]);
                                        presenter = GetVisualChild<DataGridCellsPresenter>(row);
                                    }

                                    if (presenter != null)
                                    {

                                        DataGridCell cell =
                                            presenter.ItemContainerGenerator.ContainerFromIndex(i) as
                                                DataGridCell;

                                        if (cell == null)
                                        {
                                            grid.ScrollIntoView(row, grid.Columns[i]);
                                            cell =
                                            presenter.ItemContainerGenerator.ContainerFromIndex(i) as
                                                DataGridCell;
                                        }

                                        if (cell != null)
                                        {
                                            gridtxtblock = cell.Content as TextBlock;

                                            if (gridtxtblock != null)
                                            {
                                                getValue = gridtxtblock.Text;
                                            }
                                        }
                                    }

                                }

                                // This is the same reflection fallback as in ExportDataGrid, used
                                // when no TextBlock could be read from the cell.
                                if (gridtxtblock == null)
                                {


                                    if (prop.Contains("GridControl") || prop.Contains("ItemTempInfoVisibility"))
                                    {
                                        string getProp =
                                            prop.Replace("GridControl", "");
                                        getProp =
                                            getProp.Replace("ItemTempInfoVisibility", "");
                                        var value = ReflectionUtil.GetProperty(modelItem, getProp);
                                        if (value != null)
                                        {
                                            getValue = value.ToString();
                                        }
                                        else
                                        {
                                            getValue = "";
                                        }

                                    }
                                    else
                                    {
                                        var value = ReflectionUtil.GetProperty(modelItem, prop);
                                        if (value != null)
                                        {
                                            getValue = value.ToString();
                                        }
                                        else
                                        {
                                            getValue = "";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            getValue = txtBlock.Text.ToString();
                        }


                        if (string.IsNullOrEmpty(getValue))
                        {
                            string obj = RemoveSpecialCode(getValue);
                            long code = 0;
                            string orgstr = obj.Replace(@"""",
                                @"""""");
                            long.TryParse(orgstr, out code);
                            if (code > Int32.MaxValue && orgstr.Length == 13)
                            {
                                obj = @" " + orgstr;
                            }

                            rowsContent.Add(obj);
                        }
                        else
                        {
                            rowsContent.Add("");
                        }

                        // Every stored value gets a leading space; for example, "12.50" is stored
                        // as " 12.50" and an empty value as " ".
                        dr[colIndex] = @" " + getValue;

                    }
                    catch
                    {
                        // After a failure, the value gathered so far is still written. If that
                        // write also fails, for example because a repeated header left the table
                        // one column short, the cell is left unset and both indexes still advance.
                        try
                        {
                            dr[colIndex] = @" " + getValue;
                        }
                        catch
                        {
                        }
                        i++;
                        colIndex++;
                        continue;
                    }
                    i++;
                    colIndex++;


                }

                // The row is added even when some of its cells failed, so the table keeps one row
                // per item.
                dt.Rows.Add(dr);

                iIndex++;

            }



            return dt;
        }


        //导出
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ExportDataGridSaveAsNew(bool withHeaders, DataGrid grid)
        {
            // Writes the text form of the grid to a .csv file chosen by the user; unlike the other
            // members, it is an instance method.
            try
            {
                // The text is built before the dialog opens; an empty result still produces an
                // empty file once a file name is chosen.
                string str = ExportDataGrid(true, grid, true);
                //这里是关键操作，使用保存文件对话框来保存文件
                SaveFileDialog saveDialog = new SaveFileDialog()
                {
                    DefaultExt = ".csv",
                    Filter = "CSV 文件(*.csv)|*.csv",
                    FilterIndex = 1
                };

                //如果对话框没有错误的话
                if (saveDialog.ShowDialog().GetValueOrDefault())
                {
                    // OpenFile creates the chosen file, or overwrites it if it already exists.
                    using (Stream stream = saveDialog.OpenFile())
                    {
                        // Encoding.Unicode writes UTF-16 little-endian text, and StreamWriter
                        // starts the file with its byte order mark.
                        using (StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.Unicode))
                        {
                            // The "\t," separators become " ,", so "No\t,Name" becomes "No ,Name";
                            // the tabs that RemoveSpecialCode put around each value stay in the
                            // data lines.
                            str = str.Replace("\t,", " ,");
                            sw.Write(str);
                            sw.Close();
                        }
                        stream.Close();
                    }
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("数据已导出完成", "提示");


                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
