/*
 * Shows per-salesperson commission totals for a date range in a grid with two header rows, and can
 * export them to an Excel file. When the window loads, it sets the date pickers and raises the
 * search click. The click shows the busy indicator and queues work back onto the UI dispatcher.
 * That work clears the panel, asks the view model for data and headers, builds a fresh grid, and
 * hides the indicator. Export reads the same view-model state, so it reflects whatever the last
 * search returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Loadings;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpsalesmanComWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpsalesmanComWindow
    {
        #region Fields

        /// <summary>
        /// Holds the query results (DataSource), the two header lists and the busy-indicator
        /// visibility; it is also the window's DataContext, so XAML bindings read it.
        /// </summary>
        private readonly ViewMode _viewMode;

        #endregion

        #region Constructors

        public EmpsalesmanComWindow()
        {
            _viewMode = new ViewMode();

            InitializeComponent();

            DataContext = _viewMode;
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Replaces the grid's columns with one text column per template, in ColmunIndex order.
        /// Only "Pixel" and "Star" use ColmunWidth; any other unit gives Auto width 0. For example,
        /// Star 2 becomes 2*, while unit "Auto" with width 150 ignores the 150.
        /// </summary>
        private void SetDataAndVisibleForDataGrid(DataGrid dataGrid, List<HeaderTemplate> headers)
        {
            // Clearing first means repeated calls replace the columns instead of appending to
            // them.
            dataGrid.Columns.Clear();
            headers = headers.OrderBy(e => e.ColmunIndex).ToList();
            foreach (HeaderTemplate template in headers)
            {
                DataGridTextColumn textColumn = new DataGridTextColumn
                {
                    Header = template.HeaderName
                };
                // Each column binds by PropertyName, so rows must expose members with those names.
                Binding binding = new Binding {Path = new PropertyPath(template.PropertyName)};
                if (!string.IsNullOrEmpty(template.PropertyFormat))
                {
                    binding.StringFormat = template.PropertyFormat.Trim();
                }
                textColumn.Binding = binding;

                DataGridLengthUnitType widthUnitType = DataGridLengthUnitType.Auto;
                double widthValue = 0;
                if (template.ColmunUnitType == "Pixel")
                {
                    widthUnitType = DataGridLengthUnitType.Pixel;
                    widthValue = template.ColmunWidth;
                }
                else if (template.ColmunUnitType == "Star")
                {
                    widthUnitType = DataGridLengthUnitType.Star;
                    widthValue = template.ColmunWidth;
                }

                // Negative widths are clamped to 0.
                if (widthValue < 0)
                {
                    widthValue = 0;
                }
                textColumn.Width = new DataGridLength(widthValue, widthUnitType);
                // Every column gets a 100 minimum whatever its unit, so Pixel 60 still renders at
                // least 100 wide.
                textColumn.MinWidth = 100;
                if (template.ColmunUnitType == "Star")
                {
                    textColumn.MinWidth = 100;
                }

                dataGrid.Columns.Add(textColumn);
            }
        }

        /// <summary>
        /// 窗体加载完成事处理事件
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            DateTime today = System.DateTime.Today;
            //初始化为当天的数据
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            this.dtpStartDate.SelectedDateTime = today;
            // The start bound comes from today's midnight and the end bound from the current time,
            // each passed through GetMarketingTime (true for start, false for end).
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            // Raising Click runs the same path as a user search, so the window opens with data.
            BtnSearch.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        private void OnBtnSearchQueryClick()
        {
            try
            {

                // Fills DataSource, Headers0 and Headers1 on the view model; everything below
                // depends on them.
                _viewMode.EmpSalesmanComInfo(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
                // Sizes the grid from the panel's current layout, 70 shorter than the panel;
                // Headers0 supplies the upper header row.
                var dataGridTitleSpan = new DataGridTitleSpan
                {
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                    IsReadOnly = true,
                    FontSize = 16,
                    Width = spDataGrid.ActualWidth,
                    Height = spDataGrid.ActualHeight - 70,
                    DataSouceGridHeaderColTemplate = _viewMode.Headers0
                };
                spDataGrid.Children.Add(dataGridTitleSpan);
                SetDataAndVisibleForDataGrid(dataGridTitleSpan, _viewMode.Headers1);

                // The DataTable is round-tripped through JSON into dynamic objects, so the column
                // bindings built from PropertyName resolve as object members.
                var json = JsonHelper.DataTableToJson(_viewMode.DataSource);
                dynamic jsonObj = JsonHelper.DeserializeObject<object>(json);
                dataGridTitleSpan.ItemsSource = jsonObj;


            }
            catch (Exception ex)
            {
                // Errors are only logged, with the inner message preferred; the user sees just an
                // empty or partial panel.
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(EmpsalesmanComWindow), "报表业绩提成出错：" + msg, ex);
            }
        }
        private void OnBtnSearchClick(object sender, RoutedEventArgs e)
        {
            //异步加载数据
            this._viewMode.IsBusyVisibility = Visibility.Visible;
            // The task does nothing but post back to the dispatcher, so the query itself runs on
            // the UI thread. The Background priority lets the busy indicator render first.
            Task.Factory.StartNew(DispatcherInvoke);
        }
        private void WindowExport_Click(object sender, RoutedEventArgs e)
        {
            // The export uses the last search's DataSource; with no rows it stops after a message.
            if (_viewMode.DataSource.Rows.Count == 0)
            {
                MessageBoxHelper.ShowDialog(Constants.ThereIsNoDataToExport, Constants.Description);
                return;
            }
            else
            {
                //创建Excel文件的对象  
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = @"excel文件|*.xls;*.xlsx|所有文件|*.*";
                if (dialog.ShowDialog() == false)
                {
                    return;
                }
                string extension = Path.GetExtension(dialog.FileName);
                // An .xlsx name gets an xlsx workbook; any other name the .xls binary format.
                IWorkbook book = string.Equals(extension, ".xlsx", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new HSSFWorkbook();
                //添加一个sheet  
                ISheet sheet1 = book.CreateSheet("转账信息列表");
                // The column count comes from the lower headers; each upper header covers two of
                // these columns.
                int cols = this._viewMode.Headers1.Count;
                //给sheet1添加第一行的头部标题  
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        int last = 0;
                        int index = 0;
                        int key = 0;
                        IRow rowHead = sheet1.CreateRow(i);
                        for (int j = 0; j < cols; j++)
                        {
                            try
                            {
                                ICell cell = rowHead.CreateCell(j);
                                // For j=5, last=1, key=1 and index=2, so columns 4–5 are merged
                                // and labelled Headers0[2]. j=4 targets the same pair and label,
                                // which means each pair of columns shares one upper header.
                                last = j % 4;
                                key = j / 4;
                                index = j / 2;
                                switch (last)
                                {
                                    case 0:
                                    case 1:
                                        CellRangeAddress region = new CellRangeAddress(0, 0, key * 4, key * 4 + 1);
                                        sheet1.AddMergedRegion(region);
                                        cell.SetCellValue(this._viewMode.Headers0[index].HeaderName);
                                        break;
                                    case 2:
                                    case 3:
                                        CellRangeAddress region1 = new CellRangeAddress(0, 0, key * 4 + 2, key * 4 + 3);
                                        sheet1.AddMergedRegion(region1);
                                        cell.SetCellValue(this._viewMode.Headers0[index].HeaderName);
                                        break;
                                }
                            }
                            catch(Exception ex)
                            {
                                // Any exception for a cell is swallowed, so the loop moves on to
                                // the next column.
                                ex.ToString();
                            }
                        }
                    }
                    else if (i == 1)
                    {
                        IRow rowHead = sheet1.CreateRow(i);
                        for (int j = 0; j < cols; j++)
                        {
                            // 2560 is in 1/256-character units, about 10 characters per column.
                            sheet1.SetColumnWidth(j, 2560);
                            ICell cell = rowHead.CreateCell(j);
                            // Lower header names map to sheet columns by position, matching
                            // DataTable column j below.
                            cell.SetCellValue(this._viewMode.Headers1[j].HeaderName);
                        }
                    }
                }
                for (int i = 0; i < _viewMode.DataSource.Rows.Count; i++)
                {
                    // Data starts at row 2, under the two header rows, and every value is written
                    // as text via ToString.
                    IRow rowBody = sheet1.CreateRow(i + 2);//添加数据  
                    for (int j = 0; j < cols; j++)
                    {
                        sheet1.SetColumnWidth(j, 2560);
                        ICell cell = rowBody.CreateCell(j);
                        cell.SetCellValue(_viewMode.DataSource.Rows[i][j].ToString());
                    }
                }
                //进行open文件操作  
                try
                {
                    // File.Create overwrites an existing file of the same name.
                    FileStream fileStream = File.Create(dialog.FileName);
                    book.Write(fileStream);
                    fileStream.Close();
                    MessageBoxHelper.ShowDialog(Constants.ExportTheExcelSuccessfully, Constants.Description);
                }
                catch (Exception ex)
                {
                    // A write failure is logged without a message to the user. The system log
                    // entry below still records the export.
                    string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(EmpsalesmanComWindow),
                        "销售收款明细报表导出出错！" + msg, ex);
                }
                SystemLogger.InsertLoggerToSystem("人员提成统计", PublicVariables.CurrentUser.v_name + "导出", 0);
            }
        }
        #endregion

        #region Methods

        private void DispatcherInvoke()
        {
            // Background priority lets pending rendering, such as the busy indicator, run before
            // the query.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(SetFlowDocumentReadersContentOnUiThread));
        }

        private void SetFlowDocumentReadersContentOnUiThread()
        {
            // The query adds a new grid to the panel on every run, so the previous one is removed
            // here first.
            spDataGrid.Children.Clear();
            this.OnBtnSearchQueryClick();
            // The query catches its own exceptions, so the indicator is hidden even when loading
            // fails.
            this._viewMode.IsBusyVisibility = Visibility.Collapsed;
        }

        #endregion 

    }
}
