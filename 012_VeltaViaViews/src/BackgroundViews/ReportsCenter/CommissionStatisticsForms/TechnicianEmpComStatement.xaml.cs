/*
 * Builds a technician clock and commission report for a chosen date range and duty, shows it in a
 * grid with two header levels and three summary labels, and exports it to an .xls file through
 * NPOI. Loading fills the duty combo box, adjusts both dates with MarketingTime, then raises the
 * search button's click. The search clears the panel and posts ShowQueryResult to the UI
 * dispatcher. LoadDataGrid then asks viewMode to run the query that suits the current software
 * version and builds a fresh grid from the results. viewMode's DataSource, Headers0 and Headers1
 * are filled by that query and read by the grid, the summaries and both exports, so an export
 * reflects the last completed search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.VersionManager;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// TechnicianEmpComStatement.xaml 的交互逻辑
    /// 技师登钟统计
    /// </summary>
    public partial class TechnicianEmpComStatement : WindowBase
    {
        private List<emp_staff_info> staffInfos;

        /// <summary>
        /// View model used as the window's DataContext; it holds the busy-indicator visibility, the
        /// query result table (DataSource) and the group (Headers0) and leaf (Headers1) header
        /// lists.
        /// </summary>
        private ViewMode viewMode;

        public TechnicianEmpComStatement()
        {
            this.staffInfos = new List<emp_staff_info>();
            viewMode = new ViewMode();
            InitializeComponent();
            viewMode = new ViewMode();
            // The instance bound here is the one every later method reads and writes, so changes
            // to viewMode.IsBusyVisibility reach the bound busy indicator.
            base.DataContext = viewMode;
        }

        /// <summary>
        /// Replaces every column of the grid with one text column per header, in ascending
        /// ColmunIndex order; the caller's list is not reordered because the sorted copy is
        /// assigned to the parameter only.
        /// </summary>
        private void BuildColumns(DataGrid dataGrid, List<HeaderTemplate> headers)
        {
            // 清空列
            dataGrid.Columns.Clear();
            //表头排序
            headers = headers.OrderBy(e => e.ColmunIndex).ToList();
            //添加列
            foreach (HeaderTemplate tmp in headers)
            {
                //设置表头
                var header = new DataGridTextColumn();
                header.Header = tmp.HeaderName;
                //设置显示绑定
                var bindling = new Binding();
                // The binding path is the header's PropertyName, resolved against each row object
                // later set as ItemsSource, so it has to match a column name of the result table.
                bindling.Path = new PropertyPath(tmp.PropertyName);
                if (!string.IsNullOrEmpty(tmp.PropertyFormat))
                {
                    // A blank or null format leaves the value unformatted; a non-blank one is
                    // trimmed before use.
                    bindling.StringFormat = tmp.PropertyFormat.Trim();
                }
                header.Binding = bindling;
                //设置样式属性
                DataGridLengthUnitType d = DataGridLengthUnitType.Auto;
                double f = 0;
                // Only the exact strings "Pixel" and "Star" select a unit; any other value,
                // including null, keeps Auto with width 0. For example, "Pixel" with width 120
                // gives a 120-pixel column, and "Star" with width 2 gives 2*.
                if (tmp.ColmunUnitType == "Pixel")
                {
                    d = DataGridLengthUnitType.Pixel;
                    f = tmp.ColmunWidth;
                }
                else if (tmp.ColmunUnitType == "Star")
                {
                    d = DataGridLengthUnitType.Star;
                    f = tmp.ColmunWidth;
                }
                // Negative widths are clamped to 0, because DataGridLength does not accept a
                // negative value.
                if (f < 0)
                {
                    f = 0;
                }
                header.Width = new DataGridLength(f, d);//固定宽度
                // The 50-pixel minimum keeps even a zero-width pixel column visible.
                header.MinWidth = 50;//最小宽度
                dataGrid.Columns.Add(header);
            }
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        private void TechnicianEmpComStatement_Loaded(object sender, RoutedEventArgs e)
        {
            // The duty list is filled first so that the combo box already has its "all" item
            // selected when the search raised below reads it.
            InitDutyList();
            //结束时间赋值为当前时间 bugid:1823
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
            //启用加载样式
            viewMode.IsBusyVisibility = Visibility.Visible;
            //处理营业时间 
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            // The start date goes through GetMarketingTime with true and the end date with false
            // before the query reads them; the end date starts as today's date with the time part
            // removed.
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            //加载员工
            BtnSearch.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 初始化职务
        /// </summary>
        private void InitDutyList()
        {
            // Placeholder entry with pk 0, inserted at index 0 ahead of the real duties, so the
            // default selection means every duty.
            base_duty_info model = new base_duty_info();
            model.v_name = "--全部--";
            model.pk = 0;
            List<base_duty_info> tlist = new List<base_duty_info>();
            tlist.Add(model);

            // DutyManager's duties follow the placeholder, and SelectedIndex 0 selects the
            // placeholder by default.
            tlist.AddRange(DutyManager.Instance.GetDutyInfoModelList());
            ZenrarenComboBoxZhiWu.ItemsSource = tlist;
            ZenrarenComboBoxZhiWu.SelectedIndex = 0;
        }

        /// <summary>
        /// 填充内容到网格
        /// </summary>
        private void LoadDataGrid()
        {
            try
            {
                // The `as` cast yields null if nothing is selected, and the selected value goes to
                // the query unchanged.
                base_duty_info model = ZenrarenComboBoxZhiWu.SelectedItem as base_duty_info;
                // The two grab-clock versions query through TechnicianDayComInfos and every other
                // version through TechnicianDayComInfoDeleteAddClick; both fill
                // viewMode.DataSource and the header lists used below.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.青蓝_抢钟收费版:
                    case SoftVersionType.集团中心_抢钟收费版:
                        viewMode.TechnicianDayComInfos(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, model);

                        break;
                    default:
                        viewMode.TechnicianDayComInfoDeleteAddClick(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, model);
                        break;
                }
                //header
                DataGridTitleSpan dataGrid = new DataGridTitleSpan();


                //dataGrid 单元格左右滚动条
                dataGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                //滚动条
                dataGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                //只读
                dataGrid.IsReadOnly = true;
                //字体大小
                dataGrid.FontSize = 16;
                //设置图标宽度等于表格宽度
                dataGrid.Width = spDataGrid.ActualWidth;
                //设置图标 高度等于表格高度-70
                dataGrid.Height = spDataGrid.ActualHeight - 70;

                // Headers0 supplies the merged group row above the columns; the grid's size was
                // taken from the panel's ActualWidth and ActualHeight minus 70 at the moment of
                // the query.
                dataGrid.DataSouceGridHeaderColTemplate = viewMode.Headers0;
                //将图表添加到网格
                spDataGrid.Children.Add(dataGrid);
                // Leaf columns come from Headers1, and each binds to a result column named by its
                // PropertyName.
                BuildColumns(dataGrid, viewMode.Headers1);
                // The summary labels are filled from the last row of DataSource; the grab-clock
                // versions use ShowGrabClockSummary and the others use ShowSummary.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.青蓝_抢钟收费版:
                    case SoftVersionType.集团中心_抢钟收费版:
                        ShowGrabClockSummary();
                        break;
                    default:
                        //默认
                        //赋值给显示层
                        ShowSummary();
                        break;
                }
                // The DataTable is serialized to JSON and read back as dynamic objects so that
                // each row exposes its column names as members the column bindings can resolve.
                var json = JsonHelper.DataTableToJson(viewMode.DataSource);
                dynamic items = JsonHelper.DeserializeObject<dynamic>(json);
                dataGrid.ItemsSource = items;
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one; the user sees no
                // message, and the panel keeps whatever was added before the failure.
                string errMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(TechnicianEmpComStatement), "查询失败：" + errMessage, ex);
            }
        }

        /// <summary>
        /// 窗体层赋值
        /// </summary>
        private void ShowSummary()
        {
            //显示一共发多少钟
            int lastIndex = viewMode.DataSource.Rows.Count - 1;
            // The last row of DataSource is read as the totals row. With an empty table lastIndex
            // is -1 and the labels fall back to the placeholder texts. A missing column name makes
            // the DataRow indexer throw, which LoadDataGrid catches and logs.
            if (lastIndex > -1)
            {
                // Each label joins its columns from the totals row with single spaces; for
                // example, if the three clock columns hold A, B and C, the label reads "A B C".
                LabelDotClockNumber.Content = viewMode.DataSource.Rows[lastIndex]["技师登钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示登钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示登钟小计"]?.ToString();
                LabelDotPerformance.Content = viewMode.DataSource.Rows[lastIndex]["显示提成"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示点钟提成"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示点钟提成小计"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示排钟提成"]?.ToString();
                LabelDotPushCard.Content = viewMode.DataSource.Rows[lastIndex]["显示做钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示加钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示顶钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示划钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示做钟小计"]?.ToString();
            }
            else
            {
                //没有就为空
                LabelDotClockNumber.Content = "技师登钟()一共：()小计：()";
                LabelDotPerformance.Content = "技师提成() 一共：() 小计：() 一共：()小计：()";
                LabelDotPushCard.Content = "技师做钟() 加钟：() 顶钟：() 划钟：() 小计：()";
            }
        }
        
        /// <summary>
        /// Fills the same three labels from the same totals-row columns and uses the same
        /// placeholders as ShowSummary; it is called for the two grab-clock versions.
        /// </summary>
        private void ShowGrabClockSummary()
        {
            //显示一共发多少钟
            int lastIndex = viewMode.DataSource.Rows.Count - 1;
            if (lastIndex > -1)//数据行减一   标志着数据条数rows[0];
            {
                LabelDotClockNumber.Content = viewMode.DataSource.Rows[lastIndex]["技师登钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示登钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示登钟小计"]?.ToString();
                LabelDotPerformance.Content = viewMode.DataSource.Rows[lastIndex]["显示提成"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示点钟提成"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示点钟提成小计"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示排钟提成"]?.ToString();
                LabelDotPushCard.Content = viewMode.DataSource.Rows[lastIndex]["显示做钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示加钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示顶钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示划钟"]?.ToString()
                        + " " + viewMode.DataSource.Rows[lastIndex]["显示做钟小计"]?.ToString();
            }
            else
            {
                //没有就为空
                LabelDotClockNumber.Content = "技师登钟()一共：()小计：()";
                LabelDotPerformance.Content = "技师提成() 一共：() 小计：() 一共：()小计：()";
                LabelDotPushCard.Content = "技师做钟() 加钟：() 顶钟：() 划钟：() 小计：()";
            }
        }
       
        /// <summary>
        /// 按钮-查询点击事件
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The old grid is removed at once, so earlier results are not shown while the new
            // query waits to run.
            spDataGrid.Children.Clear();
            //启用加载样式
            viewMode.IsBusyVisibility = Visibility.Collapsed;
            // StartNew returns at once, and QueryInBackground only posts ShowQueryResult to the UI
            // dispatcher, so the query runs on the UI thread at Background priority, below Render,
            // which lets the busy indicator draw first.
            viewMode.IsBusyVisibility = Visibility.Visible;
            //重新发送请求             
            Task.Factory.StartNew(QueryInBackground);
        }
        
        /// <summary>
        /// 按钮-导出点击事件
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The grab-clock versions export with a different grouping of header columns from the
            // other versions; both exports read the table and headers left by the last query.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.青蓝_抢钟收费版:
                case SoftVersionType.集团中心_抢钟收费版:
                    ExportGrabClockVersion();
                    break;

                default:
                    ExportStandardVersion();
                    break;
            }
        }

        /// <summary>
        /// 导出抢钟收费版
        /// </summary>
        private void ExportGrabClockVersion()
        {
            // With no rows the user gets an alert and no dialog opens.
            if (viewMode.DataSource.Rows.Count == 0)
            {
                MessageBoxHelper.Alert("没有数据，无法导出", AlertType.Infomation);
                return;
            }
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "Excel 文件 (*.xls)|*.xls";
            if (saveFileDialog.ShowDialog() == false)
            {
                return;
            }
            //打开Excel

            //获取文件的扩展名
            string ext = System.IO.Path.GetExtension(saveFileDialog.FileName);
            //创建一个空的Excel对象
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            // Sheet layout: row 0 holds the merged group headers from Headers0, row 1 holds the
            // leaf headers from Headers1, and data starts at row 2; the number of columns is the
            // number of leaf headers.
            var sheet = book.CreateSheet("Sheet0");
            //获取列数
            int clsCount = viewMode.Headers1.Count;
            //添加
            for (int i = 0; i < 2; i++)
            {
                //保存表头
                if (i == 0)
                {
                    //创建一行
                    var row = sheet.CreateRow(i);
                    //写入单元格
                    for (int j = 0; j < clsCount; j++)
                    {
                        var cell = row.CreateCell(j);
                        // Column groups: 0–1 take Headers0[0], 2–8 take Headers0[1], 9–12 take
                        // Headers0[2], and every column from 13 on takes Headers0[3], merged over
                        // 13–17. Each region is added once, on its first column, and every cell
                        // inside it gets the same text, so Headers0 needs at least four entries.
                        switch (j)
                        {
                            case 0:
                            case 1:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 1);
                                if (j == 0) sheet.AddMergedRegion(region);
                                cell.SetCellValue(viewMode.Headers0[0].HeaderName);
                                break;
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region1 = new NPOI.SS.Util.CellRangeAddress(0, 0, 2, 8);
                                if (j == 2) sheet.AddMergedRegion(region1);
                                cell.SetCellValue(viewMode.Headers0[1].HeaderName);
                                break;
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region2 = new NPOI.SS.Util.CellRangeAddress(0, 0, 9, 12);
                                if (j == 9) sheet.AddMergedRegion(region2);
                                cell.SetCellValue(viewMode.Headers0[2].HeaderName);
                                break;
                            default:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region3 = new NPOI.SS.Util.CellRangeAddress(0, 0, 13, 17);
                                if (j == 13) sheet.AddMergedRegion(region3);
                                cell.SetCellValue(viewMode.Headers0[3].HeaderName);
                                break;
                        }
                    }
                }
                else if (i == 1)
                {
                    //创建一行
                    var row = sheet.CreateRow(i);
                    //写入单元格
                    for (int j = 0; j < clsCount; j++)
                    {
                        //设置单元格宽度
                        sheet.SetColumnWidth(j, 2560);
                        var cell = row.CreateCell(j);
                        // Each column is set to a width of 2560, which is 10 characters, because
                        // NPOI column widths are counted in 1/256 of a character.
                        cell.SetCellValue(viewMode.Headers1[j].HeaderName);
                    }
                }
            }
            //保存数据行
            for (int i = 0; i < viewMode.DataSource.Rows.Count; i++)
            {
                //创建一行
                var row = sheet.CreateRow(i + 2);
                //写入单元格
                for (int j = 0; j < clsCount; j++)
                {
                    //设置单元格宽度
                    sheet.SetColumnWidth(j, 2560);
                    var cell = row.CreateCell(j);
                    // Cells are read by column position, so the first clsCount columns of the
                    // table must follow the order of Headers1. Table row i goes to sheet row i +
                    // 2; for example, the first data row goes to the third row of the sheet.
                    cell.SetCellValue(viewMode.DataSource.Rows[i][j].ToString());
                }
            }
            //保存到文件
            try
            {
                // File.Create overwrites an existing file of that name. A failed write is only
                // logged, and no error alert is shown.
                using (var fs = System.IO.File.Create(saveFileDialog.FileName))
                {
                    book.Write(fs);
                    fs.Close();
                    MessageBoxHelper.Alert("导出成功", AlertType.Infomation);
                }
            }
            catch (Exception ex)
            {
                string errMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(TechnicianEmpComStatement), "导出失败：" + errMessage, ex);
            }
            // The export log entry is written after the try block, so it is recorded whether or
            // not the file was saved.
            SystemLogger.InsertLoggerToSystem(Constants.导出, PublicVariables.CurrentUser.v_name + "导出技师统计列表", 0);
        }
        /// <summary>
        /// 导出默认版
        /// </summary>
        private void ExportStandardVersion()
        {
            // Same steps as ExportGrabClockVersion; only the grouping of the header row differs.
            if (viewMode.DataSource.Rows.Count == 0)
            {
                MessageBoxHelper.Alert("没有数据，无法导出", AlertType.Infomation);
                return;
            }
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "Excel 文件 (*.xls)|*.xls";
            if (saveFileDialog.ShowDialog() == false)
            {
                return;
            }
            //打开Excel

            //获取文件的扩展名
            string ext = System.IO.Path.GetExtension(saveFileDialog.FileName);
            //创建一个空的Excel对象
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            var sheet = book.CreateSheet("Sheet0");
            //获取列数
            int clsCount = viewMode.Headers1.Count;
            //添加
            for (int i = 0; i < 2; i++)
            {
                //保存表头
                if (i == 0)
                {
                    //创建一行
                    var row = sheet.CreateRow(i);
                    //写入单元格
                    for (int j = 0; j < clsCount; j++)
                    {
                        var cell = row.CreateCell(j);
                        // Column groups: 0–1 take Headers0[0], 2–4 take Headers0[1], 5–8 take
                        // Headers0[2] and 9–13 take Headers0[3]. Any column past 13 gets an empty
                        // cell in row 0 because no case matches it.
                        switch (j)
                        {
                            case 0:
                            case 1:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 1);
                                if (j == 0) sheet.AddMergedRegion(region);
                                cell.SetCellValue(viewMode.Headers0[0].HeaderName);
                                break;
                            case 2:
                            case 3:
                            case 4:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region1 = new NPOI.SS.Util.CellRangeAddress(0, 0, 2, 4);
                                if (j == 2) sheet.AddMergedRegion(region1);
                                cell.SetCellValue(viewMode.Headers0[1].HeaderName);
                                break;
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region2 = new NPOI.SS.Util.CellRangeAddress(0, 0, 5, 8);
                                if (j == 5) sheet.AddMergedRegion(region2);
                                cell.SetCellValue(viewMode.Headers0[2].HeaderName);
                                break;
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                            case 13:
                                //合并表头单元格
                                NPOI.SS.Util.CellRangeAddress region3 = new NPOI.SS.Util.CellRangeAddress(0, 0, 9, 13);
                                if (j == 9) sheet.AddMergedRegion(region3);
                                cell.SetCellValue(viewMode.Headers0[3].HeaderName);
                                break;
                        }
                    }
                }
                else if (i == 1)
                {
                    //创建一行
                    var row = sheet.CreateRow(i);
                    //写入单元格
                    for (int j = 0; j < clsCount; j++)
                    {
                        //设置单元格宽度
                        sheet.SetColumnWidth(j, 2560);
                        var cell = row.CreateCell(j);
                        cell.SetCellValue(viewMode.Headers1[j].HeaderName);
                    }
                }
            }
            //保存数据行
            for (int i = 0; i < viewMode.DataSource.Rows.Count; i++)
            {
                //创建一行
                var row = sheet.CreateRow(i + 2);
                //写入单元格
                for (int j = 0; j < clsCount; j++)
                {
                    //设置单元格宽度
                    sheet.SetColumnWidth(j, 2560);
                    var cell = row.CreateCell(j);
                    // As in the other export, table row i goes to sheet row i + 2 by column
                    // position, so column order must match Headers1.
                    cell.SetCellValue(viewMode.DataSource.Rows[i][j].ToString());
                }
            }
            //保存到文件
            try
            {
                using (var fs = System.IO.File.Create(saveFileDialog.FileName))
                {
                    book.Write(fs);
                    fs.Close();
                    MessageBoxHelper.Alert("导出成功", AlertType.Infomation);
                }
            }
            catch (Exception ex)
            {
                string errMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(TechnicianEmpComStatement), "导出失败：" + errMessage, ex);
            }
            // Recorded whether or not the write succeeded, with the current user's name in the
            // text.
            SystemLogger.InsertLoggerToSystem(Constants.导出, PublicVariables.CurrentUser.v_name + "导出技师统计列表", 0);
        }
        /// <summary>
        /// 在界面线程上刷新查询结果
        /// </summary>
        private void QueryInBackground()
        {
            // BeginInvoke queues the work and returns at once; the queued ShowQueryResult runs on
            // the UI thread when the dispatcher reaches Background priority.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ShowQueryResult));
        }

        /// <summary>
        /// 查询结果
        /// </summary>
        private void ShowQueryResult()
        {
            // The panel is cleared again so that it holds only the grid this query creates.
            spDataGrid.Children.Clear();
            LoadDataGrid();
            // LoadDataGrid catches its own exceptions, so the busy indicator is hidden whether the
            // query succeeded or was only logged.
            viewMode.IsBusyVisibility = Visibility.Collapsed;
        }

       
    }
}
