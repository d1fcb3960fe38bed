/*
 * Shows a commission statistics report for a chosen date in a data grid with a two-level header,
 * and can export the same data to an .xls workbook. On load the window builds an employee list
 * headed by an "all employees" entry, sets the date to now and triggers the search button. The
 * search queues work on the UI dispatcher at background priority, and that work replaces the grid
 * with a new one built from the report model. The report model is the DataContext and is shared by
 * display and export, so an export writes whatever the last search left in its headers and data
 * table. The search-text setters filter the employee and goods-type lists from backup copies, so
 * filtering never shrinks the source lists.
 */
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// TecStatEmpComStatement.xaml 的交互逻辑
    /// </summary>
    public partial class TecStatEmpComStatement : WindowBase
    {
        #region 属性申明

        #region 员工基本信息的属性

        /// <summary>
        /// 选中的项的操作
        /// </summary>
        public emp_staff_info selectEmployeeData;
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
        }
        /// <summary>
        /// 下拉框员工列表值
        /// </summary>
        private List<emp_staff_info> employeeDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return employeeDataLists; }
            set
            {
                employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }
        //下拉框默认的提示String
        public string placeHolderString = "--请选择员工--";  
        /// <summary>
        /// 员工下拉框的提示文字
        /// </summary>
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }
        private string searchString;
        /// <summary>
        /// 员工搜索框的值
        /// </summary>
        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;

                // String.Contains with an empty string matches every entry, so the placeholder
                // text gives back the full backup list. Typing "01" keeps only entries whose
                // v_name or v_no contains "01", case-sensitively. A null value reaches Contains,
                // which throws ArgumentNullException.
                string tempString = "";
                if (SearchString != placeHolderString)
                {
                    tempString = searchString;
                }
                // Filtering always starts from the backup list, not the current list, so deleting
                // characters widens the result again. The copied list leaves the backup itself
                // unchanged.
                List<emp_staff_info> temps = employeeContentListBackups.Where(p => p.v_name.Contains(tempString) || p.v_no.Contains(tempString)).ToList();
                if (EmployeeDataLists != null)
                {
                    // Assigning a new list instance raises the change notification, so a bound
                    // combo box picks up the filtered items.
                    EmployeeDataLists = new List<emp_staff_info>(temps);
                }
                OnPropertyChanged("SearchString");
            }
        }
        #endregion

        #region 选择商品类型基本信息的属性

        /// <summary>
        /// 选中的项的操作
        /// </summary>
        public base_goods_type selectGoodsTypeData;
        public base_goods_type SelectGoodsTypeData
        {
            get { return selectGoodsTypeData; }
            set
            {
                selectGoodsTypeData = value;
                OnPropertyChanged("SelectGoodsTypeData");
            }
        }

        private List<base_goods_type> goodsTypeDataLists = new List<base_goods_type>();
        /// <summary>
        /// 下拉框物品类型值
        /// </summary>
        public List<base_goods_type> GoodsTypeDataLists
        {
            get { return goodsTypeDataLists; }
            set
            {
                goodsTypeDataLists = value;
                OnPropertyChanged("GoodsTypeDataLists");
            }
        }
        //下拉框默认的提示String
        public string placeHolderStringType = "--请选择员工--";
        /// <summary>
        /// 商品类型下拉框的提示文字
        /// </summary>
        public string PlaceHolderStringType
        {
            get { return placeHolderStringType; }
            set
            {
                placeHolderStringType = value;
                OnPropertyChanged("PlaceHolderStringType");
            }
        }

        private string searchStringType;
        /// <summary>
        /// 商品类型搜索框的值
        /// </summary>
        public string SearchStringType
        {
            get { return searchStringType; }
            set
            {
                searchStringType = value;

                // Works the same way as the employee search, over the goods-type backup. A value
                // equal to the placeholder it compares against gives an empty filter and the full
                // list.
                string tempString = "";
                if (SearchStringType != placeHolderString)
                {
                    tempString = searchStringType;
                }
                List<base_goods_type> temps = gdTypeListBackups.Where(p => p.v_name.Contains(tempString) || p.v_no.Contains(tempString)).ToList();
                if (GoodsTypeDataLists != null)
                {
                    GoodsTypeDataLists = new List<base_goods_type>(temps);
                }
                OnPropertyChanged("SearchStringType");
            }
        }
        #endregion

        #region 列表信息属性
        private List<emp_commission_record> commissionRecordDataLists = new List<emp_commission_record>();
        /// <summary>
        /// 提成单总统计列表
        /// </summary>
        public List<emp_commission_record> CommissionRecordDataLists
        {
            get { return commissionRecordDataLists; }
            set
            {
                commissionRecordDataLists = value;
                OnPropertyChanged("CommissionRecordDataLists");
            }
        }
        /// <summary>
        /// 商品类型信息数据备份
        /// </summary>
        private List<base_goods_type> gdTypeListBackups = new List<base_goods_type>();
        /// <summary>
        /// 员工信息数据备份
        /// </summary>
        private List<emp_staff_info> employeeContentListBackups = new List<emp_staff_info>();
        /// <summary>
        /// 报表视图数据模型
        /// </summary>
        private ViewMode mTopVipController = new ViewMode();
        #endregion
        #endregion

        #region 构造函数实例化
        /// <summary>
        /// 构造函数 初始化
        /// </summary>
        public TecStatEmpComStatement()
        {
            InitializeComponent();
            // Bindings without an explicit source resolve against the report model rather than
            // this window. The same instance carries the busy flag, both header lists and the data
            // table used by search and export.
            this.DataContext = mTopVipController;
        }
        /// <summary>
        /// 实例化DataGrid表头显示
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="templates"></param>
        void InitColumnTitleSpan(DataGrid grid, List<HeaderTemplate> templates)
        {
            // Clears any existing columns first, so calling this again on a grid rebuilds its
            // columns instead of appending to them.
            grid.Columns.Clear();
            // Sorting makes column order follow ColmunIndex, not list order. The sorted list is a
            // local copy, so the caller's list keeps its order.
            templates = templates.OrderBy(o => o.ColmunIndex).ToList();
            foreach (var item in templates)
            {

                var dgTextColumn = new DataGridTextColumn();
                dgTextColumn.Header = item.HeaderName;
                var binding = new System.Windows.Data.Binding();
                binding.Path = new System.Windows.PropertyPath(item.PropertyName);
                if (!string.IsNullOrEmpty(item.PropertyFormat))
                {
                    binding.StringFormat = item.PropertyFormat.Trim();
                }
                dgTextColumn.Binding = binding;

                // Any unit type other than "Pixel" or "Star" falls back to Auto with value 0. For
                // example, two Star columns with widths 2 and 1 share the free space 2:1, and a
                // Pixel width of -5 is clamped to 0.
                var unitType = DataGridLengthUnitType.Auto;
                var value = 0.0;
                if (item.ColmunUnitType == "Pixel")
                {
                    unitType = DataGridLengthUnitType.Pixel;
                    value = item.ColmunWidth;
                }
                else if (item.ColmunUnitType == "Star")
                {
                    unitType = DataGridLengthUnitType.Star; value = item.ColmunWidth;
                }
                if (value < 0)
                {
                    value = 0;
                }
                dgTextColumn.Width = new DataGridLength(value, unitType);
                // The 100-pixel minimum also bounds Auto and Star columns, so narrow content or
                // tight space never shrinks a column below it.
                dgTextColumn.MinWidth = 100;
                grid.Columns.Add(dgTextColumn);
            }

        }
        #endregion

        #region 页面加载事件信息
        /// <summary>
        /// 窗体加载完成
        /// </summary>
        void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.mTopVipController.IsBusyVisibility = System.Windows.Visibility.Visible;
            this.dtpStartDate.SelectedDateTime = System.DateTime.Now;
            // Employees load synchronously before the first search starts.
            GetEmployeeInfoLists();
            // Raising Click runs BtnSearch_Click, so the first report takes the same path as a
            // user search, using the date just set.
            this.BtnSearch.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 获取员工信息数据文件
        /// </summary>
        void GetEmployeeInfoLists()
        {
            try
            {
                //员工信息
                emp_staff_info noneemployeeContent = new emp_staff_info();
                // pk -1 marks the synthetic "all employees" entry. Adding it first puts it at
                // index 0, which the selection below relies on.
                noneemployeeContent.pk = -1;
                noneemployeeContent.v_name = "全部员工";
                noneemployeeContent.v_no = "N002";
                employeeContentListBackups.Add(noneemployeeContent);
                List<emp_staff_info> tempEmployeeData = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                // The backup list is never cleared, so each call appends another synthetic entry
                // and another copy of the employees. Window_Loaded is the only caller.
                employeeContentListBackups.AddRange(tempEmployeeData);
                // Until a search runs, the displayed list is the backup instance itself. The
                // SearchString setter then replaces it with a filtered copy.
                this.EmployeeDataLists = employeeContentListBackups;
                this.ComboBoxStaff.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which usually names the underlying cause
                // when the outer one only wraps it.
                string strError = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                
                LogHelper.WriteErrorLog(this.GetType(), "员工信息加载异常:" + strError, ex);
            }
        }

        /// <summary>
        /// 获取列表信息数据
        /// </summary>
        void GetListCollocationInfoLists()
        {
            try
            {
                // The model is queried for the selected date before its Headers0, Headers1 and
                // DataSource are read below.
                mTopVipController.ComCollectInfo(dtpStartDate.SelectedDateTime);

                DataGridTitleSpan grid = new DataGridTitleSpan();
                grid.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                grid.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                grid.IsReadOnly = true;
                grid.FontSize = 16;
                // The grid takes its size from the host panel's current rendered size, reduced by
                // 70 pixels in height. The panel must already be laid out, which holds after
                // Loaded.
                grid.Width = spDataGrid.ActualWidth;
                grid.Height = this.spDataGrid.ActualHeight - 70;
                // Headers0 supplies the upper row of grouped captions, and Headers1 below supplies
                // one column per bound field.
                grid.DataSouceGridHeaderColTemplate = mTopVipController.Headers0;
                
                    
                // A new grid is added on every search; UpdateUiAction clears the panel beforehand
                // so only one grid remains.
                spDataGrid.Children.Add(grid);

                InitColumnTitleSpan(grid, mTopVipController.Headers1);
                // The DataTable is turned into JSON and read back as dynamic objects. Each column
                // binding's PropertyName then resolves as a property name of a row object.
                string json = JsonHelper.DataTableToJson(mTopVipController.DataSource);
                var obs = JsonHelper.DeserializeObject<dynamic>(json);
                grid.ItemsSource = obs;
            }
            catch (Exception e)
            {
                string strError = e.InnerException == null ? e.Message : e.InnerException.Message;
                
                LogHelper.WriteErrorLog(this.GetType(), "提成一览信息记载异常:" + strError, e);
            }
        }

        #endregion

        #region 控件触发事件

        /// <summary>
        /// 查询按钮 搜索信息
        /// </summary>
        void BtnSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The busy indicator is shown right away. Task.Factory.StartNew runs UpdateUiAction on
            // a pool thread, and that method only posts the actual work back to the UI dispatcher.
            this.mTopVipController.IsBusyVisibility = System.Windows.Visibility.Visible;
            ///在程序执行过程中添加委托，异步执行程序，防止程序执行过程中系统卡死。
            Task.Factory.StartNew(UpdateUiAction);
        }

        /// <summary>
        /// 导出按钮
        /// </summary>
        void btnExport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Export writes only the data of the last search. With zero rows nothing is exported.
            if (mTopVipController.DataSource.Rows.Count <= 0)
            {
                MessageBoxHelper.Show("请先查询统计数据，再导出", "提示");
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Execl文件(*.xls)|*.xls";
            // A dialog closed without choosing a file returns false and ends the export before any
            // workbook is built.
            if (sfd.ShowDialog() == false)
            {
                return;
            }
            //创建Excel文件的对象    
            var book = new HSSFWorkbook();
            //文件后缀名
            string fileSuffix = System.IO.Path.GetExtension(sfd.FileName);
            //创建sheet并设置表明
            var sheet1 = book.CreateSheet("提成统计单");
            #region 为excel赋值
            //列数量
            int rowCount = mTopVipController.Headers1.Count;
            // Rows 0 and 1 form the two header levels, so data starts at sheet row 2.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {

                    //创建第1行（合并表头）
                    var row1 = sheet1.CreateRow(i);
                    for (int j = 0; j < rowCount; j++)
                    {

                        //创建列
                        var cell = row1.CreateCell(j); //创建第j列

                        // The fixed layout mirrors Headers0 as spans: columns 0–1, 2, 3–4, 5 and
                        // 6–7. It needs at least five Headers0 entries once there are seven or
                        // more columns. Columns from index 8 on get empty header cells.
                        switch (j)
                        {
                            case 0:
                            case 1:
                                // This runs for both j=0 and j=1; the merged region is added only
                                // at the first column of the pair, as for the other merged pairs.
                                var cellRegion1 = new CellRangeAddress(0, 0, 0, 1);
                                if (j == 0) sheet1.AddMergedRegion(cellRegion1);
                                cell.SetCellValue(mTopVipController.Headers0[0].HeaderName);
                                break;
                            case 2:
                                cell.SetCellValue(mTopVipController.Headers0[1].HeaderName);
                                break;
                            case 3:
                            case 4:
                                var cellRegion2 = new CellRangeAddress(0, 0, 3, 4);
                                if (j == 3) sheet1.AddMergedRegion(cellRegion2);
                                cell.SetCellValue(mTopVipController.Headers0[2].HeaderName);
                                break;
                            case 5:
                                cell.SetCellValue(mTopVipController.Headers0[3].HeaderName);
                                break;
                            case 6:
                            case 7:
                                var cellRegion3 = new CellRangeAddress(0, 0, 6, 7);
                                if (j == 6) sheet1.AddMergedRegion(cellRegion3);
                                cell.SetCellValue(mTopVipController.Headers0[4].HeaderName);
                                break;
                        }
                    }
                }
                else if (i == 1)
                {
                    //创建第2行（列表头）
                    var row1 = sheet1.CreateRow(i);
                    for (int j = 0; j < rowCount; j++)
                    {
                        // NPOI column widths are in 1/256 of a character width, so 256 * 10 sets
                        // about ten characters.
                        sheet1.SetColumnWidth(j, 256 * 10);
                        //创建列
                        var cell = row1.CreateCell(j); //创建第j列

                        // Headers1 gives one caption per column, and its count set rowCount, so
                        // every index here is valid.
                        cell.SetCellValue(mTopVipController.Headers1[j].HeaderName);
                    }
                }




            }
            for (int i = 0; i < mTopVipController.DataSource.Rows.Count; i++)
            {
                // The offset of 2 skips both header rows. For example, data row 0 lands on sheet
                // row 2.
                var row1 = sheet1.CreateRow(i + 2);
                for (int j = 0; j < rowCount; j++)
                {
                    sheet1.SetColumnWidth(j, 256 * 10);
                    //创建列
                    var cell = row1.CreateCell(j); //创建第j列

                    // Cells are read by position, so DataSource columns must follow Headers1 order
                    // and be at least as many. Indexing past them throws outside the try block.
                    // DBNull values become empty strings.
                    cell.SetCellValue(mTopVipController.DataSource.Rows[i][j].ToString());
                }
            }







            #endregion
            try
            {
                //创建文件  
                var file1 = System.IO.File.Create(sfd.FileName);
                // File.Create overwrites an existing file. HSSFWorkbook writes the binary .xls
                // format that matches the dialog filter.
                book.Write(file1);
                file1.Close();
                MessageBoxHelper.Show("保存成功！", "提示");
            }
            catch (Exception ex)
            {
                string strError = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                
                LogHelper.WriteErrorLog(this.GetType(), "Excel导出异常:" + strError, ex);
            }
            // This system log entry is written after the try block, so it is recorded whether or
            // not saving succeeded.
            SystemLogger.InsertLoggerToSystem("excel导出", PublicVariables.CurrentUser.v_name + "导出场地账务信息");
        }

        #endregion

        /// <summary>
        /// 此方法针对于程序执行过程中添加委托，异步执行程序，防止程序执行过程中系统卡死。单次过程 Background
        /// </summary>
        void UpdateUiAction()
        {
            // Background priority is below Render, so pending rendering such as the busy indicator
            // runs before this delegate. The query itself still runs on the UI thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // Removes the previous grid so that the grid added by GetListCollocationInfoLists
                // is the only child.
                spDataGrid.Children.Clear();

                GetListCollocationInfoLists();

                // GetListCollocationInfoLists catches its own exceptions, so the busy indicator is
                // hidden even when loading the report fails.
                mTopVipController.IsBusyVisibility = System.Windows.Visibility.Collapsed;
            }));
        }
    }
}
