/*
 * Shows a statistics report for a date range and optional bill number in a grid with two header
 * levels, and can export the same data to an .xls workbook. On load, the date pickers are set
 * through MarketingTime and the search button is clicked from code. Search clears the host panel,
 * calls the view model's ServiceEmpComInfo, then builds a new DataGridTitleSpan from Headers0
 * (group headers), Headers1 (leaf columns) and DataSource. Export reads the same three view-model
 * members, so it writes whatever the last search left there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// ServiceEmpComStatement.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceEmpComStatement
    {

        #region 全局属性及方法

        private readonly List<GarviTro.emp_staff_info> _employeeStaffInfos;
        /// <summary>
        /// Bound as the DataContext and shared by search and export. The query results live here
        /// between the two.
        /// </summary>
        private readonly ViewMode _viewMode;

        public ServiceEmpComStatement()
        {
            _employeeStaffInfos = new List<GarviTro.emp_staff_info>();
            _viewMode = new ViewMode();
            InitializeComponent();
            DataContext = _viewMode;

        }
        #endregion

        ///动态创建的DataGrid
        private void CreateDataGrid(System.Windows.Controls.DataGrid dataGrid, List<HeaderTemplate> headersTemplates)
        {
            dataGrid.Columns.Clear();
            // Grid columns follow ColmunIndex rather than list order. The export below walks
            // Headers1 in list order.
            var list = headersTemplates.OrderBy(x => x.ColmunIndex).ToList();
            foreach (var header in list)
            {
                var column = new DataGridTextColumn();
                column.Header = header.HeaderName;

                Binding binding = new Binding();
                binding.Path = new PropertyPath(header.PropertyName);
                // A null or empty format means no StringFormat is applied. Any other format is
                // trimmed first.
                binding.StringFormat = string.IsNullOrEmpty(header.PropertyFormat) ? null : header.PropertyFormat.Trim();

                // Set the binding
                column.Binding = binding;

                // Any unit type other than "Pixel" or "Star" falls through to Auto with width 0.
                // For example, "Star" with ColmunWidth 2 gives a 2* column.
                DataGridLengthUnitType unitType = DataGridLengthUnitType.Auto;
                double width = 0;

                if (header.ColmunUnitType == "Pixel")
                {
                    unitType = DataGridLengthUnitType.Pixel;
                    width = header.ColmunWidth;
                }
                else if (header.ColmunUnitType == "Star")
                {
                    unitType = DataGridLengthUnitType.Star;
                    width = header.ColmunWidth;
                }

                // Negative configured widths are clamped to 0 before being handed to
                // DataGridLength.
                if (width < 0d)
                {
                    width = 0d;
                }
                column.Width = new DataGridLength(width, unitType);
                // Every column gets a minimum of 100, lowered to 90 for star columns.
                column.MinWidth = 100;
                if (header.ColmunUnitType == "Star")
                {
                    column.MinWidth = 90;
                }
                dataGrid.Columns.Add(column);
            }

        }
        #region 界面数据加载
        private void AddDataList_Loaded(object sender, RoutedEventArgs e)
        {
            _viewMode.IsBusyVisibility = System.Windows.Visibility.Visible;
            DateTime today = DateTime.Today;

            dtpEndDate.SelectedDateTime = DateTime.Now;
            // The start picker is seeded with midnight today and the end picker with the current
            // time. Each is then passed through GetMarketingTime, with isStart telling it which
            // boundary to compute.
            dtpStartDate.SelectedDateTime = today;
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, isStart: true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, isStart: false);

            // Raising Click runs BtnSearch_Click, so the first load performs a search with these
            // dates.
            BtnSearch.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void QueryDate()
        {
            try
            {
                // The bill number is passed as typed and may be empty.
                var billNo = ZenrarenTextBoxExBillNo.Text;
                _viewMode.ServiceEmpComInfo(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, billNo);

                // The grid is sized from the host panel's current rendered size, with 70
                // subtracted from the height.
                DataGridTitleSpan dataGrid = new DataGridTitleSpan
                {
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                    IsReadOnly = true,
                    FontSize = 16,
                    Width = spDataGrid.ActualWidth,
                    Height = spDataGrid.ActualHeight - 70,
                    DataSouceGridHeaderColTemplate = _viewMode.Headers0
                };
                //将新创建的控件添加到Grid中
                spDataGrid.Children.Add(dataGrid);

                CreateDataGrid(dataGrid, _viewMode.Headers1);

                // The DataTable is turned into JSON and back, and the resulting objects become the
                // items. Each header's PropertyName path binds against members of those objects.
                string jsonStr = JsonHelper.DataTableToJson(_viewMode.DataSource);
                dynamic testContainer = JsonHelper.DeserializeObject<object>(jsonStr);
                dataGrid.ItemsSource = testContainer;
            }
            catch (Exception exception)
            {
                // The inner exception's message is preferred when there is one. Failures are only
                // logged, so the busy indicator is still collapsed afterwards and the panel may be
                // left without a populated grid.
                string msg = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ServiceEmpComStatement), "查询组织打卡统计数据:" + msg, exception);
            }
        }
        #endregion

        #region 查询操作
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            _viewMode.IsBusyVisibility = System.Windows.Visibility.Visible;
            // The background task only posts the work back to the dispatcher at Background
            // priority. The query and grid building run on the UI thread, after higher-priority
            // work such as rendering the busy state.
            Task.Factory.StartNew(() =>
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                // The panel is cleared so each search leaves exactly one grid.
                spDataGrid.Children.Clear();
                QueryDate();
                _viewMode.IsBusyVisibility = System.Windows.Visibility.Collapsed;
            })));

        }

        #endregion

        #region 导出

        /// <summary>
        /// 导出Excel事件处理程序
        /// </summary>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // With no rows, the user is told and no dialog is shown.
            if (_viewMode.DataSource.Rows.Count <= 0)
            {
                MessageBoxHelper.Show("暂无数据可导出！", "提示！");
                return;
            }
            SaveFileDialog sdf = new SaveFileDialog
            {
                Filter = "xls Excel|*.xls",
            };
            if (sdf.ShowDialog() == false)//|这里是保存类型为Excel的Filter
            {
                return;
            }
            string fileExt = Path.GetExtension(sdf.FileName);
            IWorkbook workbook = new HSSFWorkbook();//xls生成
            var sheet = workbook.CreateSheet("服务员组织统计");
            #region 表头
            // Row 0 holds merged group headers and row 1 holds the leaf headers from Headers1.
            // Columns 0–1 get Headers0[0], then each j where (j+1)%3==0 (2, 5, 8…) starts a
            // three-cell merge with the next Headers0 entry. With 8 columns, the merges are 0–1,
            // 2–4 and 5–7, using Headers0[0..2]. Headers0 needs one entry per group.
            var colCount = _viewMode.Headers1.Count;
            for (var i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    var idex = 1;
                    IRow row = sheet.CreateRow(i);
                    for (var j = 0; j < colCount; j++)
                    {
                        var cell = row.CreateCell(j);
                        if (j < 2)
                        {
                            // The 0-1 merge is registered only once, for j = 0.
                            CellRangeAddress cellRange = new CellRangeAddress(0, 0, 0, 1);
                            if (j == 0)
                            {
                                sheet.AddMergedRegion(cellRange);
                            }
                            cell.SetCellValue(_viewMode.Headers0[0].HeaderName);
                        }
                        else if ((j + 1) % 3 == 0)
                        {
                            CellRangeAddress cellRange = new CellRangeAddress(0, 0, j, j + 2);
                            sheet.AddMergedRegion(cellRange);
                            cell.SetCellValue(_viewMode.Headers0[idex].HeaderName);
                            idex++;
                        }
                    }
                }
                else if (i == 1)
                {
                    var row = sheet.CreateRow(i);
                    for (var j = 0; j < colCount; j++)
                    {
                        // 20*128 = 2560 in NPOI's 1/256-character units, which is about 10
                        // characters wide.
                        sheet.SetColumnWidth(j, 20 * 128);
                        var cell = row.CreateCell(j);
                        cell.SetCellValue(_viewMode.Headers1[j].HeaderName);
                    }
                }
            }
            #endregion
            #region body
            for (int i = 0; i < _viewMode.DataSource.Rows.Count; i++)
            {
                // Data starts at sheet row 2, below the two header rows. Cells are read by
                // ordinal, so DataTable column j lines up with Headers1[j]. Every value is written
                // as text via ToString.
                IRow row = sheet.CreateRow(i + 2);
                for (int j = 0; j < colCount; j++)
                {
                    sheet.SetColumnWidth(j, 20 * 128);
                    var cell = row.CreateCell(j);
                    cell.SetCellValue(_viewMode.DataSource.Rows[i][j].ToString());
                }
            }
            #endregion
            try
            {
                // File.Create creates or overwrites the chosen file. A write failure is logged
                // rather than shown to the user.
                FileStream fs = File.Create(sdf.FileName);
                workbook.Write(fs);
                fs.Close();
                MessageBoxHelper.Show("Excel导出成功", "提示！");
            }
            catch (Exception exception)
            {
                string msg = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ServiceEmpComStatement), "导出Excel操作:" + msg, exception);
            }
            SystemLogger.InsertLoggerToSystem("服务员组织统计导出Excel", PublicVariables.CurrentUser.v_name + "导出Excel成功!", 0);
        }

        #endregion

        #region 功能函数
        private void ZenrarenTextBoxExBillNo_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter in the bill-number box reruns the search; the handler does not use its
                // null arguments.
                BtnSearch_Click(null, null);
            }
        }
        #endregion
    }
}
