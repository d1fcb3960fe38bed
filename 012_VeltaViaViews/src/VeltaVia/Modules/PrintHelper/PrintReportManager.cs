/*
 * Prints the rows of a WPF DataGrid through the DGVprint report printer. PrintDataTableForA4
 * stores its arguments in static fields, shows a loading view and starts a worker thread. That
 * thread has the grid's dispatcher build a DataTable with PrintDataTableForDataGrid, then sets up
 * a fresh DGVprint with paper, title and layout options. Finally it returns to the application
 * dispatcher to close the loading view and print. PrintDataTableForDataGrid reads each cell from
 * its displayed TextBlock when one exists and otherwise from the bound item's properties, using
 * GetVisualChild to reach generated cells. When isLoadscheme is true, a file path derived from the
 * title is passed to Print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Threading;
using VBprinter;
using System.Drawing.Printing;
using System.Drawing;
using System.IO;
using System.Reflection;
using VeltaVia.Modules.Common;
using VeltaVia.Views.FunctionViews;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.PrintHelper
{
    /// <summary>
    /// All state is static and shared by every call. Starting a second print before the worker
    /// thread has read these fields replaces the values the first print will use.
    /// </summary>
    public class PrintReportManager
    {
        /// <summary>
        /// Replaced with a new instance by InitDGVprint on each print, then configured and used by
        /// the worker thread.
        /// </summary>
        static DGVprint printer = null;

        /// <summary>
        /// Shown on the calling thread when a print starts, and set back to null once it is closed
        /// on the UI thread.
        /// </summary>
        static LoadingView loadingView = null;
        static DataGrid sourceGrid = null;

        static bool isLandscape = false;
        static string title = "";//标题
        /// <summary>
        /// Extended in place with time, user and remark text, so after a print it holds the
        /// composed subtitle rather than the caller's value.
        /// </summary>
        static string SubTitle = "";//副标题
        static string remark = "";//注释

        //是否加载方案
        static bool isLoadscheme = true;

        /// <summary>
        /// Returns as soon as the worker thread starts; the data is gathered and printed
        /// asynchronously. remark only reaches the output when subTitle is non-empty.
        /// </summary>
        public static void PrintDataTableForA4(DataGrid grid, string title, string subTitle = "", string remark = "", bool isLandscape = false, bool isLoadscheme = true)
        {
            PrintReportManager.isLoadscheme = isLoadscheme;
            PrintReportManager.title = title;
            sourceGrid = grid;
            SubTitle = subTitle;
            PrintReportManager.remark = remark;
            PrintReportManager.isLandscape = isLandscape;

            loadingView = new LoadingView(StringTable.Get(456677));
            loadingView.Show();

            System.Collections.IList ilist = grid.ItemsSource as System.Collections.IList;

            System.Collections.ObjectModel.ObservableCollection<DataGridColumn> ccc = grid.Columns;

            // WPF elements may only be touched on their own dispatcher, so the grid conversion is
            // marshalled back to it, while printer setup runs on this worker thread.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                DataTable printSource = new DataTable();
                try
                {
                    // Invoke is synchronous, so printSource holds the built table, or null, before
                    // the checks below run.
                    sourceGrid.Dispatcher.Invoke(new Action(() => 
                    {
                        printSource = PrintReportManager.PrintDataTableForDataGrid(sourceGrid);
                    }));

                    try
                    {
                        // The conversion returns null when ItemsSource is not an IList and a table
                        // with zero rows when the list is empty. Either case shows a message
                        // instead of printing.
                        if (printSource == null || printSource.Rows.Count == 0)
                        {
                            loadingView.Close();

                            MessageBoxHelper.Show(StringTable.Get(456705), "");
                        }
                        else
                        {
                            // This folder under the application base directory holds the file
                            // whose path is passed to Print. It is created on first use.
                            String currentFolder = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, StringTable.Get(456727));//保存预览文件文件夹

                            if (!Directory.Exists(currentFolder))
                                Directory.CreateDirectory(currentFolder);

                            // The file name is the title, or the current time formatted with a
                            // string-table pattern when the title is blank, followed by a
                            // string-table suffix.
                            String filePath = PrintReportManager.title;
                            if (string.IsNullOrWhiteSpace(filePath))
                            {
                                filePath = DateTime.Now.ToString(StringTable.Get(456766));
                            }
                            filePath = Path.Combine(currentFolder, filePath + StringTable.Get(456759));

                            // Only a file that already exists is touched; SetSchemeINI clears one
                            // value in it before the printer is created.
                            if (File.Exists(filePath))
                                SetSchemeINI(filePath);

                            // A new DGVprint is made for every print, so no in-memory settings
                            // carry over from the previous print.
                            InitDGVprint();

                            printer.PaperLandscape = PrintReportManager.isLandscape;
                            printer.PaperMargins = new Margins(10, 10, 10, 10);
                            // This dialog is never shown. It only supplies the default printer's
                            // page settings, which provide the paper name and kind.
                            System.Windows.Forms.PrintDialog printDialog = new System.Windows.Forms.PrintDialog();

                            printer.PaperName = printDialog.PrinterSettings.DefaultPageSettings.PaperSize.PaperName;
                            printer.Border = StringTable.Get(456769);
                            // Width and height are fixed at 210 by 297, the A4 size in
                            // millimetres, whatever paper name and kind the default printer
                            // reports.
                            printer.PaperWidth = 210;
                            printer.PaperHeight = 297;
                            printer.PaperKind = printDialog.PrinterSettings.DefaultPageSettings.PaperSize.Kind;

                            printer.MainTitle = PrintReportManager.title;

                            // Empty when no user is logged in, which selects the subtitle variants
                            // below that leave the user out.
                            String curUserName = PublicVariables.CurrentUser == null ? "" : PublicVariables.CurrentUser.v_name;

                            // With a caller subtitle the result is that subtitle, then the time
                            // text, then an optional user part, then an optional remark part.
                            // Without a caller subtitle a different string-table prefix starts the
                            // text and the remark is not printed at all.
                            if (!string.IsNullOrEmpty(SubTitle))
                            {
                                String sub = "";
                                if (!string.IsNullOrEmpty(curUserName))
                                {
                                    sub = StringTable.Get(456781) + DateTime.Now.ToString(StringTable.Get(457848)) + StringTable.Get(456806) + curUserName;
                                }
                                else
                                {
                                    sub = StringTable.Get(456781) + DateTime.Now.ToString(StringTable.Get(457848));
                                }
                                // This reassigns the static field, so the composed text stays in
                                // SubTitle after the print.
                                SubTitle = SubTitle + sub;
                                if (!string.IsNullOrEmpty(PrintReportManager.remark))
                                {
                                    SubTitle = SubTitle + StringTable.Get(456428) + PrintReportManager.remark;
                                }
                                printer.SubTitle = SubTitle;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(curUserName))
                                {
                                    printer.SubTitle = StringTable.Get(456815) + DateTime.Now.ToString(StringTable.Get(457848)) + StringTable.Get(456838) + curUserName;
                                }
                                else
                                {
                                    printer.SubTitle = StringTable.Get(456815) + DateTime.Now.ToString(StringTable.Get(457848));
                                }
                            }
                            printer.Alignment = StringAlignment.Center;
                            printer.AutoFormat = true;
                            printer.AutoResizeRowHeight = true;
                            printer.AutoWrap = true;
                            printer.SubTitleFont = new Font(StringTable.Get(456365), 9);
                            printer.ZoomToPaperWidth = true;
                            printer.ColumnSpace = 10;
                            printer.EnableChangeScheme = true;
                            printer.IsDGVCellValignmentCenter = true;

                            

                            // Closing the view and printing both run on the UI thread. Invoke
                            // blocks the worker until Print returns.
                            App.Current.Dispatcher.Invoke(() =>
                            {
                                // Errors while closing the view are ignored so that printing still
                                // goes ahead.
                                try
                                {
                                    if (loadingView != null)
                                    {
                                        loadingView.Close();
                                        loadingView = null;
                                    }
                                }
                                catch
                                {
                                }
                                if (PrintReportManager.isLoadscheme)
                                    printer.Print(printSource, false, filePath);//使用上次保存方案打印
                                else
                                    printer.Print(printSource, false, "");//Print方法第三个参数，如果有文件名则使用文件方案进行打印，没有则打印当前方案
                            });
                            return;
                        }
                    }
                    catch
                    {
                        // Any exception during setup or printing ends up here. The view is closed
                        // asynchronously at background priority, and nothing is reported to the
                        // user.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            try
                            {
                                if (loadingView != null)
                                {
                                    loadingView.Close();
                                    loadingView = null;
                                }
                            }
                            catch
                            {
                            }
                        }));
                        return;
                    }
                }
                catch
                {
                    //获取DataGrid数据错误
                }
            }));
            // The caller returns right after this, while the loading view stays open until the
            // worker closes it.
            thread.Start();
        }



        /// <summary>
        /// DataGrid中的Items转换为DataTable、
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        private static DataTable PrintDataTableForDataGrid(DataGrid grid)
        {

            //DataGrid行绑定的数据集合
            System.Collections.IList ilist = grid.ItemsSource as System.Collections.IList;
            // Without an IList ItemsSource there is nothing to iterate, and the caller treats null
            // as no data.
            if (ilist == null)
                return null;

            // Each grid column yields one DataTable column named by its trimmed header text.
            DataTable dt = new DataTable();
            System.Text.StringBuilder builder = new StringBuilder();

            //DataGrid列的集合
            List<string> listColunms = new List<string>();
            List<String> colBindColumnNameList = new List<string>();

            //记录列名
            //首先取出标题的头信息、
            foreach (DataGridColumn gridColumn in grid.Columns)
            {
                //存储列的数量
                String colName = gridColumn.Header.ToString();

                colName = colName.Trim(' ');
                listColunms.Add(colName);

                colName = colName.Trim(' ');

                if (!dt.Columns.Contains(colName))
                {
                    dt.Columns.Add(colName);
                }
                else
                {
                    //如果列名重复，命令在后面加一个数字区分列名同在的问题，其实在插入数据时，不管后面怎样加，都能对表中的数据产生影响，主要是针对这个DataTable

                    var querydata = from q in listColunms where q == colName select q;
                    if (querydata != null)
                    {
                        // A repeated header gets its occurrence count appended. Example: the
                        // second "Price" header finds two matches in listColunms, which already
                        // holds it, so the column is named "Price2". If that name is also taken,
                        // no column is added and the table has fewer columns than the grid.
                        String tempColName = colName + querydata.ToList().Count().ToString();
                        if (!dt.Columns.Contains(tempColName))
                        {
                            dt.Columns.Add(tempColName);
                        }
                    }
                }

                // Text columns and a fixed set of template headers produce a binding name; other
                // columns add an empty name, so the names stay in step with the columns.
                if (gridColumn is DataGridTextColumn)
                {
                    DataGridTextColumn gridText = gridColumn as DataGridTextColumn;
                    
                    // The binding path names the item property that the reflection fallbacks read
                    // when no TextBlock is found for the cell.
                    colBindColumnNameList.Add((gridText.Binding as Binding).Path.Path.ToString());
                }
                else if(gridColumn is DataGridTemplateColumn)
                {
                    // Template columns carry no Binding, so a fixed set of headers is mapped to
                    // property names taken from the string table; any other header gets an empty
                    // name.
                    if (gridColumn.Header.Equals(StringTable.Get(457939)))
                        colBindColumnNameList.Add(StringTable.Get(458308));
                    else if (gridColumn.Header.Equals(StringTable.Get(458330)))
                    {
                        colBindColumnNameList.Add(StringTable.Get(458342));
                    }
                    else if (gridColumn.Header.Equals(StringTable.Get(458360)))
                    {
                        colBindColumnNameList.Add(StringTable.Get(458330));
                    }
                    else if (gridColumn.Header.Equals(StringTable.Get(458368)))
                    {
                        colBindColumnNameList.Add(StringTable.Get(458382));
                    }
                    else if (gridColumn.Header.Equals(StringTable.Get(458396)))
                    {
                        colBindColumnNameList.Add(StringTable.Get(458408));
                    }
                    else
                        colBindColumnNameList.Add("");
                }
                else
                {
                    colBindColumnNameList.Add("");
                }
            }

            builder.Append(string.Join(StringTable.Get(105010), listColunms.ToArray())).Append("\n");

            // i counts items and supplies the 1-based row number used as a fallback value for the
            // first column.
            int i = 0;
            foreach (var item in ilist)
            {
                List<String> rows = new List<string>();
                int index = 0;
                // j indexes grid columns and index indexes DataTable columns. Both advance once
                // per cell, including when the cell fails.
                int j = 0;
                DataRow dataRow = dt.NewRow();
                
                foreach (var cellValue in colBindColumnNameList)
                {
                    String bindValue = "";

                    try
                    {
                        DataGridColumn column = grid.Columns[j];

                        // GetCellContent gives the element generated for this item's cell, which
                        // is a TextBlock for displayed text columns. It is null for other content,
                        // or when the row has no generated container.
                        TextBlock text = column.GetCellContent(item) as TextBlock;
                        if (text == null)
                        {
                            // For the first column the value comes from reflection on the item,
                            // after either of two string-table markers is stripped from the
                            // binding name.
                            if (j == 0)
                            {
                                if (cellValue.Contains(StringTable.Get(458456)) || cellValue.Contains(StringTable.Get(472220)))
                                {
                                    String colTemp = cellValue.Replace(StringTable.Get(458456), "");
                                    colTemp = colTemp.Replace(StringTable.Get(472220), "");
                                    object obj = ReflectionUtil.GetProperty(item, colTemp);
                                    if (obj != null)
                                    {
                                        bindValue = obj.ToString();
                                    }
                                    else
                                    {
                                        bindValue = "";
                                    }
                                }
                                else
                                {
                                    object obj = ReflectionUtil.GetProperty(item, cellValue);
                                    if (obj != null)
                                    {
                                        bindValue = obj.ToString();
                                    }
                                    else
                                    {
                                        bindValue = "";
                                    }
                                }

                                // An empty first cell becomes the row number i + 1, so the third
                                // item gives "3". The exception is the grid whose Name matches a
                                // string-table entry, which keeps the cell empty.
                                if (string.IsNullOrEmpty(bindValue))
                                {
                                    if (grid.Name == StringTable.Get(458501))
                                    {
                                        bindValue = "";
                                    }
                                    else
                                    {
                                        bindValue = (i + 1).ToString();
                                    }
                                }
                            }
                            else
                            {
                                //使用DataGridHelper获取，这个比较完美
                                DataGridRow dataGridRow = Common.DataGridHelper.GetRow(grid, item);
                                // Other columns find the row container through DataGridHelper and
                                // take the cell at position j from the row's cells presenter.
                                TextBlock tmpTextBlock = null;
                                if (dataGridRow != null)
                                {
                                    DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                                    // When no presenter or cell container exists yet, the grid is
                                    // asked to scroll the row and column into view and the lookup
                                    // is tried once more.
                                    if (presenter == null)
                                    {
                                        grid.ScrollIntoView(dataGridRow, grid.Columns[j]);
                                        presenter = GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                                    }
                                    if (presenter != null)
                                    {
                                        DataGridCell dataGridCell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(j);
                                        if (dataGridCell == null)
                                        {
                                            grid.ScrollIntoView(dataGridRow, grid.Columns[j]);
                                            dataGridCell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(j);
                                        }
                                        if (dataGridCell != null)
                                        {
                                            tmpTextBlock = dataGridCell.Content as TextBlock;
                                            if (tmpTextBlock != null)
                                            {
                                                bindValue = tmpTextBlock.Text;
                                            }
                                        }
                                    }
                                }
                                // When no TextBlock is found in the cell, the value falls back to
                                // reflection on the item, with the same marker stripping as the
                                // first column.
                                if (tmpTextBlock == null)
                                {
                                    if (cellValue.Contains(StringTable.Get(458456)) || cellValue.Contains(StringTable.Get(472220)))
                                    {
                                        String colTemp = cellValue.Replace(StringTable.Get(458456), "");
                                        colTemp = colTemp.Replace(StringTable.Get(472220), "");
                                        object obj = ReflectionUtil.GetProperty(item, colTemp);
                                        if (obj != null)
                                        {
                                            bindValue = obj.ToString();
                                        }
                                        else
                                        {
                                            bindValue = "";
                                        }
                                    }
                                    else
                                    {
                                        object obj = ReflectionUtil.GetProperty(item, cellValue);
                                        if (obj != null)
                                        {
                                            bindValue = obj.ToString();
                                        }
                                        else
                                        {
                                            bindValue = "";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            bindValue = text.Text.ToString();
                        }

                        if (string.IsNullOrEmpty(bindValue))
                        {
                            String tempValue = RemoveZeroString(bindValue);
                            long numTemp = 0;
                            String tempFormatString = tempValue.Replace("#", "");
                            long.TryParse(tempFormatString, out numTemp);

                            if (numTemp > int.MaxValue && tempFormatString.Length == 13)
                            {
                                tempValue = StringTable.Get(472232) + tempFormatString;
                            }

                            rows.Add(tempValue);
                        }
                        else
                        {
                            rows.Add(StringTable.Get(458526));
                        }
                        // Each stored cell is a fixed string-table prefix followed by the text
                        // found.
                        dataRow[index] = StringTable.Get(102940) + bindValue;
                    }
                    catch
                    {
                        // A failing cell is retried by writing the value collected so far. If that
                        // also fails, the cell stays empty, and j and index still advance so later
                        // cells keep their positions.
                        try
                        {
                            dataRow[index] = StringTable.Get(102940) + bindValue;
                        }
                        catch
                        {
                        }
                        j++;
                        index++;
                        continue;
                    }
                    j++;
                    index++;
                }

                // The row is added even when some of its cells failed.
                dt.Rows.Add(dataRow);
                i++;
            }
            return dt;
        }

        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested before its own descendants,
        /// and its subtree is searched before the next sibling. The first match is returned, or
        /// null when none is found. Example: if a row's first child is a border holding the
        /// presenter, the border does not match, so its subtree is searched and the presenter is
        /// returned before any later sibling is examined.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// 去掉小数点后面后面的数
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        static String RemoveZeroString(String s)
        {
            // Removes every occurrence of two string-table substrings from s and formats the
            // remainder with a string-table format string.
            return string.Format(StringTable.Get(2012), s.Replace(StringTable.Get(458535), "").Replace(StringTable.Get(458541), ""));
        }

        /// <summary>
        /// Always leaves printer holding a new DGVprint; the previous instance is dropped.
        /// </summary>
        private static void InitDGVprint()
        {
            printer = null;
            if (printer == null)
            {
                printer = new DGVprint();
            }
        }

        /// <summary>
        /// Opens the INI file at iniPath and writes an empty value under the two entries named by
        /// string-table keys.
        /// </summary>
        private static void SetSchemeINI(string iniPath)
        {
            IniFileManager ini = new IniFileManager(iniPath);
            ini.iniWriteValue(StringTable.Get(458551), StringTable.Get(458565), "");
        }
    }
}
