/*
 * Shows staff marketing records for a chosen time range and staff member, and can export or print
 * them. On load, the window sets the range through MarketingTime, fills the staff list, and runs a
 * first query. Each later query runs only from the search button. The time-range combo box moves
 * the date pickers but does not query. The query, export and print all work from the same state:
 * the two date pickers, StaffDataModel and MemMarketStaffRecordList, which the grid shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FenteTia;
using FenteTia.Controls.ComboBoxs;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using ElmeVia.Modules.MarketingTimeHelper;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// MemberMarketStaffRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberMarketStaffRecordWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// The backing field is public as well. Assigning the field directly skips the change
        /// notification that the property setter raises.
        /// </summary>
        public ObservableCollection<emp_staff_info> staffDataList = new ObservableCollection<emp_staff_info>();
        /// <summary>
        /// 员工表数据
        /// </summary>
        public ObservableCollection<emp_staff_info> StaffDataList
        {
            get { return staffDataList; }
            set { staffDataList = value; base.OnPropertyChanged("StaffDataList"); }
        }
        public emp_staff_info staffDataModel = new emp_staff_info();
        /// <summary>
        /// 员工表数据Model
        /// </summary>
        public emp_staff_info StaffDataModel
        {
            get { return staffDataModel; }
            set { staffDataModel = value; base.OnPropertyChanged("StaffDataModel"); }
        }

        /// <summary>
        /// Each query clears and refills this same collection instance, so the grid bound to it
        /// updates in place.
        /// </summary>
        ObservableCollection<MemberMarketStaffModelBase> _MemMarketStaffRecordList = new ObservableCollection<MemberMarketStaffModelBase>();

        public ObservableCollection<MemberMarketStaffModelBase> MemMarketStaffRecordList
        {
            get { return _MemMarketStaffRecordList; }
            set { _MemMarketStaffRecordList = value; base.OnPropertyChanged("MemMarketStaffRecordList"); }
        }


        public MemberMarketStaffRecordWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinLoaded(object sender, RoutedEventArgs e)
        {
            // These raw values are only inputs. GetMarketingTime, called with true for the start
            // and false for the end, produces the range the first query actually uses.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;


            //设置开始时间和结束时间
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);


            //绑定员工列表
            GetStaffList();
            //查询
            BindMemMarketStaffRecord();
        }

        /// <summary>
        /// 绑定员工营销记录
        /// </summary>
        private void BindMemMarketStaffRecord()
        {
            // Clearing first makes a repeated search replace the rows instead of appending to
            // them.
            MemMarketStaffRecordList.Clear();
            List<mem_market_staff_record> memMarketRecordList = null;
            // A null selection, or the pk -1 placeholder added in GetStaffList, passes 0 instead
            // of a staff key. Any other selection passes its own pk.
            if (StaffDataModel == null || StaffDataModel.pk == -1)
            {
                memMarketRecordList = MemberProfileManager.Instance.GetMarletStaffRecordList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, 0);
            }
            else
            {
                memMarketRecordList = MemberProfileManager.Instance.GetMarletStaffRecordList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, StaffDataModel.pk);
            }

            // A null or empty result leaves the grid empty, since it was already cleared.
            if (memMarketRecordList != null && memMarketRecordList.Count > 0)
            {
                MemberMarketStaffModelBase memMarketModel;
                foreach (var memMarketRecord in memMarketRecordList)
                {
                    memMarketModel = new MemberMarketStaffModelBase();
                    memMarketModel.MemMarketStaffModel = memMarketRecord;
                    // There is no default branch, so any code other than 0, 1 or 2 leaves CardType
                    // null and that cell blank.
                    switch (memMarketRecord.i_card_type)
                    {
                        case 0:
                            memMarketModel.CardType = "会员卡";
                            break;
                        case 1:
                            memMarketModel.CardType = "计次卡";
                            break;
                        case 2:
                            memMarketModel.CardType = "储值卡";
                            break;
                    }
                    MemMarketStaffRecordList.Add(memMarketModel);
                }
            }
        }

        /// <summary>
        /// 绑定员工列表
        /// </summary>
        private void GetStaffList()
        {
            try
            {
                // The placeholder is added first, so it sits at index 0. Its pk of -1 is the value
                // BindMemMarketStaffRecord checks for.
                emp_staff_info staffModel = new emp_staff_info();
                staffModel.v_no = "";
                staffModel.v_name = "全部理疗师";
                staffModel.pk = -1;
                StaffDataList.Add(staffModel);

                // Rows are added without clearing the list first. It is filled once, from
                // WinLoaded.
                List<emp_staff_info> list = EmployeeManager.Instance.GetYXEmployeeInfoModelLists();

                if (list != null && list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        StaffDataList.Add(item);
                    }
                }
            }
            catch (Exception e1)
            {
                // The inner exception's message is preferred when there is one. The failure is
                // only logged, so the list keeps the placeholder and any rows added before the
                // exception.
                string message = e1.InnerException == null ? e1.Message : e1.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(MemberMarketStaffRecordWindow), "获取员工列表失败！" + message, e1);
            }
        }

        private void dateTimeSettingType_ValueChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early if the pickers do not exist yet, which can happen when the selection
            // changes while the XAML is still loading.
            if (this.dtpStartDate == null || this.dtpEndDate == null)
            {
                return;
            }
            // Index 0 is today, 1 is yesterday, 2 is one month back, 3 is six months back, and 4
            // is the start of the year. Any other index leaves the dates unchanged. These ranges
            // do not pass through GetMarketingTime.
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0:
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // Appending " 23:59:59" to the date text gives the last whole second of that
                    // day as the end of the range.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1:
                    // Formatting as yyyy-MM-dd and parsing it back drops the time of day. The
                    // start therefore lands at midnight of the previous day.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 2:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4:
                    // The start is 1 January of the current year at midnight.
                    dtpStartDate.SelectedDateTime = new DateTime(DateTime.Now.Year, 1, 1);
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Runs the query again with the pickers' current values and the current
            // StaffDataModel.
            BindMemMarketStaffRecord();
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportExcel(object sender, RoutedEventArgs e)
        {
            Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, null);
            // The system log entry, with the current user's name, is written only if the export
            // call returns without throwing.
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("员工储蓄记录导出excel", Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "导出成功", 0);
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintData(object sender, RoutedEventArgs e)
        {
            var title = this.Title;
            // Printing is refused when there are no rows, with a message instead.
            if (MemMarketStaffRecordList == null || MemMarketStaffRecordList.Count == 0)
            {
                MessageBoxHelper.MessageShow("无数据可打印", "提示");
                return;
            }
            var searchDate = "";
            // The printed date header is built from the pickers' current values. These may differ
            // from the range of the last search if the pickers were changed without searching
            // again.
            searchDate = "日期：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            searchDate += "——" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, title, searchDate, "", false, true);
        }
    }
}
