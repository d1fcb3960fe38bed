/*
 * Shows reservations for a date range in a grid, optionally narrowed to one salesperson, and can
 * export or print them. On load the window adjusts both date pickers through MarketingTime, fills
 * the staff picker with a leading 全部 entry (pk 0) followed by the staff from EmployeeManager, and
 * runs the first query. BindReservationDataGrid reads the pickers and the selected staff member,
 * fetches rows from ReserveManager and rebuilds ReservationModelList, which the grid is bound to.
 * The search button runs BindReservationDataGrid again. Typing in the staff search box filters the
 * full list held in staffinfolist into a new StaffInfoList, and the full list is not changed.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using FenteTia.Template;
    using ElmeVia.Modules.MarketingTimeHelper;
    using GarviTro;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.BLL.ReserveManagement;
    using VeltaVia.Modules.Common;
    using VeltaVia.Modules.PrintHelper;

    /// <summary>
    /// ReservationDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReservationDetailsWindow : WindowBase
    {
        /// <summary>
        /// Created once in the constructor and after that only cleared and refilled, so anything
        /// bound to this collection keeps the same instance.
        /// </summary>
        private ObservableCollection<ReservationModel> reservationModelList;

        /// <summary>
        /// 预订明细
        /// </summary>
        public ObservableCollection<ReservationModel> ReservationModelList
        {
            get
            {
                return reservationModelList;
            }
            set
            {
                reservationModelList = value;
                OnPropertyChanged("ReservationModelList");
            }
        }

        /// <summary>
        /// Backing list of what the staff picker shows. After the first search it is a filtered
        /// copy, while staffinfolist (lower-case l) still holds every entry.
        /// </summary>
        private List<emp_staff_info> staffinfoList;

        /// <summary>
        /// 绑定员工
        /// </summary>
        public List<emp_staff_info> StaffInfoList
        {
            get
            {
                return staffinfoList;
            }
            set
            {
                staffinfoList = value;
                OnPropertyChanged("StaffInfoList");
            }
        }

        /// <summary>
        /// emp_staff_info
        /// </summary>
        private emp_staff_info staffInfoModel;

        /// <summary>
        /// SearchComboBox绑定员工的简单信息
        /// </summary>
        public emp_staff_info StaffInfoModel
        {
            get
            {
                return staffInfoModel;
            }
            // BindReservationDataGrid treats null or pk 0 (the 全部 entry) as "no salesperson
            // filter".
            set
            {
                staffInfoModel = value;
                OnPropertyChanged("StaffInfoModel");
            }

        }

        /// <summary>
        /// 提示语
        /// </summary>
        public string placeHolderUserString;

        /// <summary>
        /// 提示语
        /// </summary>
        public string PlaceHolderUserString
        {
            get
            {
                return placeHolderUserString;
            }
            // The search setter compares the box text against this value, so the placeholder text
            // itself is never used as a filter.
            set
            {
                placeHolderUserString = value;
                OnPropertyChanged("PlaceHolderUserString");
            }

        }

        /// <summary>
        /// 搜索文本框
        /// </summary>
        private string searchUserString;

        /// <summary>
        /// 搜索文本框
        /// </summary>
        public string SearchUserString
        {
            get
            {
                return searchUserString;
            }
            set
            {
                this.searchUserString = value;
                /// 将文本框的提示语去除
                string tam = "";
                // When the box shows the placeholder, tam stays empty, and since every string
                // contains the empty string, every entry matches.
                if (this.SearchUserString != placeHolderUserString)
                {
                    tam = this.searchUserString;
                }
                // Filters the full list rather than the current StaffInfoList, so shortening or
                // deleting the search text brings entries back. For example, "01" keeps staff
                // whose name or number contains 01.
                var userList = staffinfolist.Where(p => p.v_name.Contains(tam) || p.v_no.Contains(tam)).ToList();
                // While StaffInfoList is null, the picker source is left as it is.
                if (StaffInfoList != null)
                {
                    // A new list is assigned instead of editing the old one in place, so the
                    // StaffInfoList setter raises its change notification.
                    StaffInfoList = new List<emp_staff_info>(userList);      //绑定员工数据源 
                }
                OnPropertyChanged("SearchUserString");
            }

        }

        /// <summary>
        /// 绑定员工数据源 用于搜索员工
        /// </summary>
        private List<emp_staff_info> staffinfolist;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReservationDetailsWindow" /> class.
        /// </summary>
        public ReservationDetailsWindow()
        {
            // The collections and placeholder are created before InitializeComponent, so they
            // already exist when the XAML is loaded.
            this.reservationModelList = new ObservableCollection<ReservationModel>();
            this.staffinfoList = new List<emp_staff_info>();
            this.placeHolderUserString = "搜索员工名称/编号";
            staffinfolist = new List<emp_staff_info>();
            this.InitializeComponent();
        }

        /// <summary>
        /// WindowLoadedHandler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event annotation</param>
        private void WindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Both pickers go through MarketingTime before the first query. The boolean marks the
            // start bound (true) and the end bound (false).
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            //加载业务部门员工
            var staffList = EmployeeManager.Instance.GetYXEmployeeInfoModelLists();

            // This entry goes first so it becomes the default selection. Its pk 0 means "all
            // staff" in the grid filter.
            emp_staff_info firstOne = new emp_staff_info() { pk = 0, v_no = "", v_name = "全部" };
            staffinfolist.Add(firstOne);
            staffinfolist.AddRange(staffList);
            // Here StaffInfoList and staffinfolist are the same list object. The search setter
            // later replaces StaffInfoList with a separate filtered list.
            this.StaffInfoList = staffinfolist;
            this.StaffInfoModel = staffinfolist.FirstOrDefault();

            this.BindReservationDataGrid();
        }

        /// <summary>
        /// The list is cleared first, so a null or empty result leaves the grid empty instead of
        /// still showing the previous search.
        /// </summary>
        private void BindReservationDataGrid()
        {
            this.ReservationModelList.Clear();

            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;
            var dataList = ReserveManager.Instance.getAllListByCondition(startTime, endTime);

            if (dataList == null || dataList.Count == 0)
            {
                return;
            }

            // The salesperson filter runs in memory after the date-range query. With pk 0 or no
            // selection, every row is kept.
            if (this.StaffInfoModel != null && this.StaffInfoModel.pk > 0)
            {
                 dataList = dataList.Where(p => p.i_salesman_pk == this.StaffInfoModel.pk).ToList();
            }

            foreach (var item in dataList)
            {
                ReservationModel model = new ReservationModel();
                model.Phone = item.v_yd_mobile;                 //电话
                model.ReservationItemName = item.v_yd_item_name;   //预定项目
                model.ReservationName = item.v_yd_name;         //预定人名称
                // A row with a null t_yd_time is read as the default DateTime value.
                model.ReservationTime = item.t_yd_time.GetValueOrDefault();   //预定时间
                model.RoomName = item.v_room_name;              //房台名称
                model.RoomNo = item.v_room_no;                  //房台编号
                model.StaffName = item.v_salesman_name;         //业务部门员工姓名
                // A type of 1 shows 预约. Any other value, including null read as 0, shows 预付.
                model.TypeName = item.i_type.GetValueOrDefault() == 1 ? "预约" : "预付"; //类型
                // Status codes 1 to 5 map to labels. Any other code, including null read as 0,
                // leaves State null.
                if (item.i_yd_order_status.GetValueOrDefault() == 1)    //状态
                {
                    model.State = "预订单";
                }
                else if (item.i_yd_order_status.GetValueOrDefault() == 2)
                {
                    model.State = "已到店";
                }
                else if (item.i_yd_order_status.GetValueOrDefault() == 3)
                {
                    model.State = "已完成";
                }
                else if (item.i_yd_order_status.GetValueOrDefault() == 4)
                {
                    model.State = "不可用";
                }
                else if (item.i_yd_order_status.GetValueOrDefault() == 5)
                {
                    model.State = "已取消";
                }

                this.ReservationModelList.Add(model);
            }
        }

        /// <summary>
        /// 点击导出按钮
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event annotation</param>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // Passes the grid control itself rather than ReservationModelList.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, null);
        }

        /// <summary>
        /// 点击打印按钮
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event annotation</param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // With no rows, only a tip dialog appears and nothing is printed.
            if (this.ReservationModelList == null || this.ReservationModelList.Count == 0)
            {
                MessageBoxHelper.ShowTipAutoColseAcrossDialog(Properties.Resources.Infomation, Properties.Resources.TEXT_NODATA);
            }
            else
            {
                string searchString = "";
                DateTime startTime = this.dtpStartDate.SelectedDateTime;
                DateTime endTime = this.dtpEndDate.SelectedDateTime;
                // The printed header gives the start and end times from the pickers, formatted
                // with DATETIMEFORMAT. The staff filter is not shown in it.
                searchString = Properties.Resources.STARTTIME + this.dtpStartDate.SelectedDateTime.ToString(Properties.Resources.DATETIMEFORMAT);                   //开始时间
                searchString += "; " + Properties.Resources.ENDTIME + this.dtpEndDate.SelectedDateTime.ToString(Properties.Resources.DATETIMEFORMAT);

                // The window title is used as the report title.
                PrintReportManager.PrintDataTableForA4(this.dataGrid, title, searchString, "", false, true);
            }
        }

        /// <summary>
        /// 点击搜索按钮
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event annotation</param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Runs the query again with the date pickers and staff selection as they are now.
            this.BindReservationDataGrid();
        }
    }
}
