/*
 * Shows a report for a chosen date range in a data grid built at run time, and exports the same
 * data to an Excel workbook through NPOI. On load, default dates are set and the search button is
 * clicked in code. Search shows the busy indicator and queues DataShow onto the UI dispatcher.
 * DataShow clears the panel, runs one of the view model's query methods, and builds a fresh grid
 * from Mode.Headers0 (group headers), Mode.Headers1 (column headers) and Mode.DataSource. Export
 * reads the same three members from Mode, so it reflects the last query. It picks one of two
 * group-header layouts based on the software version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;
using ElmeVia.Modules.MarketingTimeHelper;
using System.Data;
using FenteTia.Template;
using VeltaVia.Models.DataGrids;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// CollectEmpComStatement.xaml 的交互逻辑
    /// </summary>
    public partial class CollectEmpComStatement : WindowBase
    {
        /// <summary>
        /// View model and DataContext. It holds the busy flag, both header lists and the DataSource
        /// table that display and export both read.
        /// </summary>
        ViewMode Mode;
        public CollectEmpComStatement()
        {
            // Mode is built before InitializeComponent and only then set as DataContext, so XAML
            // bindings resolve against this instance.
            Mode = new ViewMode();
            InitializeComponent();
            this.DataContext = Mode;
        }
        /// <summary>
        /// 设置表格列头
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="HeaderTemplates"></param>
        private void SetCustomerHeader(DataGrid dataGrid,List< VeltaVia.Models.DataGrids.HeaderTemplate> HeaderTemplates)
        {
            dataGrid.Columns.Clear();
            // Sorting by ColmunIndex makes the column order follow that index rather than list
            // order. ToList makes a new list, so the caller's list keeps its order.
            HeaderTemplates = HeaderTemplates.OrderBy(e => e.ColmunIndex).ToList();
            foreach (var header in HeaderTemplates)
            {
                DataGridTextColumn dgTempCol = new DataGridTextColumn();
                dgTempCol.Header = header.HeaderName;
                Binding Bin = new Binding();
                // Each column binds to the row item's property named by PropertyName. A non-empty
                // PropertyFormat is trimmed and applied as the binding's StringFormat.
                Bin.Path = new PropertyPath(header.PropertyName);
                if (!string.IsNullOrEmpty(header.PropertyFormat))
                {
                    Bin.StringFormat = header.PropertyFormat.Trim();
                }
                dgTempCol.Binding = Bin;
                // Any unit text other than exactly "Pixel" or "Star" leaves the column Auto-sized,
                // and ColmunWidth is ignored.
                DataGridLengthUnitType dataGridLengthUnit = DataGridLengthUnitType.Auto;
                double width = 0;
                if (header.ColmunUnitType == "Pixel")
                {
                    dataGridLengthUnit = DataGridLengthUnitType.Pixel;
                    width = header.ColmunWidth;
                }
                else if (header.ColmunUnitType == "Star")
                {
                    dataGridLengthUnit = DataGridLengthUnitType.Star;
                    width = header.ColmunWidth;
                }
                // Negative widths are clamped to zero before the DataGridLength is built.
                if (width < 0)
                {
                    width = 0;
                }
                dgTempCol.Width = new DataGridLength(width, dataGridLengthUnit);
                // Every column gets MinWidth 100, so a Pixel or Star width that works out below
                // 100 still renders at least 100 wide.
                dgTempCol.MinWidth = 100;
                dataGrid.Columns.Add(dgTempCol);
            }
        }

        #region//导出报表
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The busy indicator is shown here; it is collapsed only at the end of DataShow.
            Mode.IsBusyVisibility = Visibility.Visible;
            var start = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            this.dtpStartDate.SelectedDateTime = start;
            // Both ends pass through MarketingTime.GetMarketingTime, the start with true and the
            // end with false. The adjusted values are what the query and the pickers use.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            // Raising Click runs the same path as a user search, so the first load fills the grid
            // with no separate code.
            this.BtnSearch.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 设置表格数据显示
        /// </summary>
        private void SetDataGridData()
        {
            try
            {
                //1执行查询
              
                    switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        // These three versions query through HintComCollectInfos; every other
                        // version uses HintComCollectInfo. Both receive the picker values.
                        case GarviTro.VersionManager.SoftVersionType.MoYeWeiZhiduanOseBasic:
                        case GarviTro.VersionManager.SoftVersionType.ButlerMember:
                        case GarviTro.VersionManager.SoftVersionType.MoDianMember:
                            Mode.HintComCollectInfos(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
                            break;
                        default:
                            //2更新数据显示区域
                            Mode.HintComCollectInfo(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
                            break;
                    }
                   
                //3更新表格的标题
                Models.DataGrids.Themes.DataGridTitleSpan dtgTitle = new Models.DataGrids.Themes.DataGridTitleSpan();
                // A new grid is created on every query. DataShow clears spDataGrid first, so only
                // one grid is present at a time.
                dtgTitle.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                dtgTitle.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                dtgTitle.IsReadOnly = true;
                dtgTitle.FontSize = 16;
                // The size comes from the panel's actual size when the query runs, with 70 taken
                // off the height. Later resizes of the panel are not followed.
                dtgTitle.Width = spDataGrid.ActualWidth;
                dtgTitle.Height = spDataGrid.ActualHeight - 70;
                // Headers0 feeds the group-header row above the column headers set by
                // SetCustomerHeader.
                dtgTitle.DataSouceGridHeaderColTemplate = Mode.Headers0;
                spDataGrid.Children.Add(dtgTitle);
                //4设置本业务表格的列头
                SetCustomerHeader(dtgTitle, Mode.Headers1);
                //5 显示表格
                string jsonTest = Models.DataGrids.JsonHelper.DataTableToJson(Mode.DataSource);
                // The DataTable is round-tripped through JSON into dynamic objects so that each
                // row exposes its columns as properties for the column bindings.
                var CustomerStatisticObject = Models.DataGrids.JsonHelper.DeserializeObject<dynamic>(jsonTest);
                (dtgTitle).ItemsSource = CustomerStatisticObject;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present. The failure is only
                // logged; the user sees no message, and the grid may be partly built.
                string erroStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "查询快递公司业务统计出错:" + erroStr, ex);
            }

        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Mode.IsBusyVisibility = Visibility.Visible;
            // The task only calls DataShow, which posts the work back to the UI dispatcher, so the
            // query itself runs on the UI thread.
            Task.Factory.StartNew(DataShow);

        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
             // ButlerMember, UserMember and Standard get ExportXlsx's three-column group layout;
             // other versions get ExportXls's six-column layout. Both can write .xlsx or .xls,
             // because the format follows the chosen file's extension.
             if((PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.ButlerMember || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.UserMember)|| PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Standard)
            {
                ExportXlsx();
            }
            else
            {
                ExportXls();
            }
        }
        /// <summary>
        /// 表格的导出
        /// </summary>
        private void ExportXlsx()
        {

            // An empty DataSource shows a hint and writes no file.
            if (Mode.DataSource.Rows.Count <= 0)
            {
                MessageBoxHelper.PopShow("Hint", "目前数据源为空，不需要导出数据");
                return;
            }
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "xlsx文件(*.xlsx)|*.xlsx|xls文件(*.xls)|*.xls";

            // ShowDialog returning false means the user cancelled, so nothing is written.
            if (saveFileDialog.ShowDialog() == false)
            {
                return;
            }
            string fileExt = System.IO.Path.GetExtension(saveFileDialog.FileName);

            // ".xlsx" in any letter case gives an XSSF (OOXML) workbook. Any other extension,
            // including ".xls", gives an HSSF (binary .xls) workbook.
            NPOI.SS.UserModel.IWorkbook xssFWorkbook = string.Equals(fileExt, ".xlsx", StringComparison.OrdinalIgnoreCase) ? (NPOI.SS.UserModel.IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = xssFWorkbook.CreateSheet("Sheet1");

            {
                // The Headers1 count sets how many columns every header and data row gets.
                int columnCount = Mode.Headers1.Count;
                NPOI.SS.UserModel.IRow row;
                #region //标题行

                // Two passes, one per header row: i == 0 builds the merged group row and i == 1
                // writes the column names.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        row = sheet.CreateRow(i);
                        // hh is the column where the next group header starts, and t is the next
                        // index into Headers0.
                        int hh = 2;
                        int t = 0;
                        for (int j = 0; j < columnCount; j++)
                        {
                            NPOI.SS.UserModel.ICell cell = row.CreateCell(j);
                           
                                if (j == 0)
                                {
                                    // The first group always merges columns 0-1 under Headers0[0].
                                    NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 1);
                                    sheet.AddMergedRegion(region);
                                    cell.SetCellValue(Mode.Headers0[t].HeaderName);
                                    t++;
                                }
                            
                                else
                                {  
                                    // Example with columnCount = 8 and three Headers0 entries: j =
                                    // 2 merges 2-4 under Headers0[1] and sets hh = 5. Then j = 5
                                    // merges 5-7 under Headers0[2] and sets hh = 8, which ends the
                                    // groups. The j+1 < columnCount test skips a group that would
                                    // start on the last column.
                                    if(j == hh && j+1 < columnCount)
                                    {
                                        if (Mode.Headers0.Count > 2)
                                        {
                                            NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, hh, hh+2);
                                            sheet.AddMergedRegion(region);
                                            cell.SetCellValue(Mode.Headers0[t].HeaderName);
                                            hh = (hh +2) + 1;
                                            t++;
                                        }
                                        else
                                        {
                                            // With two or fewer Headers0 entries, one merge of 2-4
                                            // is made under Headers0[1]. hh does not advance, so
                                            // no further groups follow.
                                            NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, hh, hh + 2);
                                            sheet.AddMergedRegion(region);
                                            cell.SetCellValue(Mode.Headers0[1].HeaderName);
                                        }
                                       
                                    }
                                }
                        }
                    }
                    // 标题行
                    else if (i == 1)
                    {
                        row = sheet.CreateRow(i);
                        for (int j = 0; j < columnCount; j++)
                        {
                            // NPOI column widths are in 1/256 of a character, so each column is
                            // about 10 characters wide.
                            sheet.SetColumnWidth(j, 10 * 256);
                            NPOI.SS.UserModel.ICell cell = row.CreateCell(j);
                            cell.SetCellValue(Mode.Headers1[j].HeaderName);
                        }
                    }
                }
                #endregion

            }
            #region//数据
            {
                int columnCount = Mode.Headers1.Count;
                // Data rows start at sheet row 2, below the two header rows, so DataSource row i
                // lands on sheet row i+2.
                for (int i = 0; i < Mode.DataSource.Rows.Count; i++)
                {
                    // 数据行
                    NPOI.SS.UserModel.IRow row = sheet.CreateRow(i + 2);
                    for (int j = 0; j < columnCount; j++)
                    {
                        sheet.SetColumnWidth(j, 10 * 256);
                        NPOI.SS.UserModel.ICell cell = row.CreateCell(j);
                        // Cells are read by column position, so DataSource's column order must
                        // match Headers1 and it must have at least columnCount columns.
                        cell.SetCellValue(Mode.DataSource.Rows[i][j].ToString());
                    }
                }
            }
            #endregion///数据


            try
            {
                // File.Create overwrites any existing file at the chosen path.
                System.IO.FileStream file = System.IO.File.Create(saveFileDialog.FileName);
                xssFWorkbook.Write(file);
                file.Close();
                MessageBoxHelper.PopShow("Ok", "表格导出成功");
            }
            catch (Exception ex)
            {
                // A failed write is only logged, and the success message is not shown.
                string erroStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "表格导出操作:" + erroStr, ex);
            }
            // The system log entry naming the current user is written after the try, whether or
            // not the write succeeded.
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("报表中心", PublicVariables.CurrentUser.v_name + "，执行了表格导出操作", 0);
        }

        /// <summary>
        /// 表格的导出
        /// </summary>
        private void ExportXls()
        {

            // The empty check, file dialog and format choice match ExportXlsx; only the
            // group-header row differs.
            if (Mode.DataSource.Rows.Count <= 0)
            {
                MessageBoxHelper.PopShow("Hint", "目前数据源为空，不需要导出数据");
                return;
            }
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "xlsx文件(*.xlsx)|*.xlsx|xls文件(*.xls)|*.xls";

            if (saveFileDialog.ShowDialog() == false)
            {
                return;
            }
            string fileExt = System.IO.Path.GetExtension(saveFileDialog.FileName);

            NPOI.SS.UserModel.IWorkbook xssFWorkbook = string.Equals(fileExt, ".xlsx", StringComparison.OrdinalIgnoreCase) ? (NPOI.SS.UserModel.IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = xssFWorkbook.CreateSheet("Sheet1");

            {
                int columnCount = Mode.Headers1.Count;
                NPOI.SS.UserModel.IRow row;
                #region //标题行
                // The group row is built once here, without the two-pass loop used in ExportXlsx.
                row = sheet.CreateRow(0);

                // In this layout, columns 0-1 form the first group and later groups span six
                // columns: 2-7, 8-13, and so on. The last nine columns fall under one trailing
                // header merged from the current bk to the final column. For example, with columnCount =
                // 23, the groups are 2-7 and 8-13, and then 14-22 takes Headers0[t].
                int bk = 2;
                // bk is the first column of the current group and ste is its last.
                int ste = 7;

                // t advances after the first group and after each six-column group. The trailing
                // header reads Headers0[t] without advancing it.
                int t = 0;
                for (int j = 0; j < columnCount; j++)
                {
                    NPOI.SS.UserModel.ICell cell = row.CreateCell(j);

                    if (j == 0)
                    {
                        NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 1);
                        sheet.AddMergedRegion(region);
                        cell.SetCellValue(Mode.Headers0[t].HeaderName);
                        t++;
                    }
                    else if(j >= columnCount - 9) 
                    {
                        // This branch is tested before the six-column branch, so once j reaches
                        // columnCount - 9 no new six-column group starts. The trailing merge
                        // happens only when bk falls exactly on such a j. Example with columnCount
                        // = 20: the range is 11-19, groups 2-7 and 8-13 are made first, then j =
                        // 14 merges 14-19.
                        if (j == bk)
                        {
                            NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, bk, columnCount - 1);
                            sheet.AddMergedRegion(region);
                            cell.SetCellValue(Mode.Headers0[t].HeaderName);
                        }
                    }
                    else
                    {
                        if (j == bk)
                        {
                            NPOI.SS.Util.CellRangeAddress region = new NPOI.SS.Util.CellRangeAddress(0, 0, bk, ste);
                            sheet.AddMergedRegion(region);
                            cell.SetCellValue(Mode.Headers0[t].HeaderName);
                            // The next group starts right after ste and spans six columns, e.g.
                            // 2-7 becomes bk = 8, ste = 13.
                            bk = ste + 1;
                            ste = bk + 5;
                            t++;
                        }
                    }
                }
                #endregion

                //标题行
                row = sheet.CreateRow(1);
                for (int j = 0; j < columnCount; j++)
                {
                    // Each column is set to about 10 characters wide, as in ExportXlsx.
                    sheet.SetColumnWidth(j, 10 * 256);
                    NPOI.SS.UserModel.ICell cell = row.CreateCell(j);
                    cell.SetCellValue(Mode.Headers1[j].HeaderName);
                }

            }
            #region//数据
            {
                int columnCount = Mode.Headers1.Count;
                // Cells are read from DataSource by column position into sheet rows i+2, so
                // DataSource's column order must follow Headers1.
                for (int i = 0; i < Mode.DataSource.Rows.Count; i++)
                {
                    // 数据行
                    NPOI.SS.UserModel.IRow row = sheet.CreateRow(i + 2);
                    for (int j = 0; j < columnCount; j++)
                    {
                        sheet.SetColumnWidth(j, 10 * 256);
                        NPOI.SS.UserModel.ICell cell = row.CreateCell(j);
                        cell.SetCellValue(Mode.DataSource.Rows[i][j].ToString());
                    }
                }
            }
            #endregion///数据


            try
            {
                System.IO.FileStream file = System.IO.File.Create(saveFileDialog.FileName);
                xssFWorkbook.Write(file);
                file.Close();
                MessageBoxHelper.PopShow("Ok", "表格导出成功");
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when present; the user gets no error
                // message.
                string erroStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "表格导出操作:" + erroStr, ex);
            }
            // The system log entry is written whether or not the file write succeeded.
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("报表中心", PublicVariables.CurrentUser.v_name + "，执行了表格导出操作", 0);
        }

        #endregion///导出报表

        /// <summary>
        /// The work is posted at Background priority, which is below rendering, so the busy
        /// indicator set by the caller can be drawn before the query starts. SetDataGridData
        /// catches its own exceptions, so the indicator is collapsed even after a failed query.
        /// </summary>
        private void DataShow()
        {
            App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)delegate ()
            {
                // This removes the grid added by the previous query, because SetDataGridData adds
                // a new one each time.
                spDataGrid.Children.Clear();
                SetDataGridData();
                Mode.IsBusyVisibility = Visibility.Collapsed;
            });
        }
    }
}
