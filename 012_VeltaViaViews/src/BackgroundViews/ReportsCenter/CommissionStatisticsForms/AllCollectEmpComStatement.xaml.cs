/*
 * Code-behind for a WPF window that reports employee commission statistics over a date range. Its
 * properties back data bindings, and each setter raises OnPropertyChanged so bound controls
 * refresh. When the window loads, the handler fills the employee selector, sets a default date
 * range and queues the data load on a background task. For editions other than the chain-store
 * ones, it also hides the attendance elements and retitles the window and tabs for merged
 * commission statistics.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// AllCollectEmpComStatement.xaml 的交互逻辑
    /// </summary>
    public partial class AllCollectEmpComStatement : WindowBase
    {
        /// <summary>
        /// Drives the busy indicator. It starts collapsed, and LoadDataList switches it to Visible
        /// before queuing its work.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Collapsed;
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// This list and DataGridEmpAttendanceList below differ only by a trailing s. Each has its
        /// own backing field and raises its own change notification, so binding to the wrong name
        /// shows the other list without any error.
        /// </summary>
        private List<DataGridEmpAttendance> _dataGridEmpAttendanceLists = new List<DataGridEmpAttendance>();
        public List<DataGridEmpAttendance> DataGridEmpAttendanceLists
        {
            get { return _dataGridEmpAttendanceLists; }
            set { _dataGridEmpAttendanceLists = value; OnPropertyChanged("DataGridEmpAttendanceLists"); }
        }

        private List<DataGridEmpAttendance> _DataGridEmpAttendanceList = new List<DataGridEmpAttendance>();
        public List<DataGridEmpAttendance> DataGridEmpAttendanceList
        {
            get { return _DataGridEmpAttendanceList; }
            set { _DataGridEmpAttendanceList = value; OnPropertyChanged("DataGridEmpAttendanceList"); }
        }

        /// <summary>
        /// Selected items start as empty instances rather than null, so bindings that read their
        /// members have an object before the user makes any choice.
        /// </summary>
        private base_duty_info _SelectEmployeeTypeData = new base_duty_info();
        public base_duty_info SelectEmployeeTypeData
        {
            get { return _SelectEmployeeTypeData; }
            set { _SelectEmployeeTypeData = value; OnPropertyChanged("SelectEmployeeTypeData"); }
        }

        private List<base_duty_info> _EmployeeTypeDataLists = new List<base_duty_info>();
        public List<base_duty_info> EmployeeTypeDataLists
        {
            get { return _EmployeeTypeDataLists; }
            set
            {
                _EmployeeTypeDataLists = value;
                OnPropertyChanged("EmployeeTypeDataLists");
            }
        }

        private emp_staff_info _SelectEmployeeData = new emp_staff_info();
        public emp_staff_info SelectEmployeeData
        {
            get { return _SelectEmployeeData; }
            set { _SelectEmployeeData = value; OnPropertyChanged("SelectEmployeeData"); }
        }

        private List<emp_staff_info> _EmployeeDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return _EmployeeDataLists; }
            set
            {
                _EmployeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        private base_goods_type _SelectItmeData = new base_goods_type();
        public base_goods_type SelectItmeData
        {
            get { return _SelectItmeData; }
            set { _SelectItmeData = value; OnPropertyChanged("SelectItmeData"); }
        }

        private List<base_goods_type> _ItemTypeDataLists = new List<base_goods_type>();
        public List<base_goods_type> ItemTypeDataLists
        {
            get
            {
                return _ItemTypeDataLists;
            }
            set
            {
                _ItemTypeDataLists = value;
                OnPropertyChanged("ItemTypeDataLists");
            }
        }

        public AllCollectEmpComStatement()
        {
            InitializeComponent();
        }

        #region  初始化界面相关控件
        private void BalanceCurrentSummary_OnLoaded(object sender, RoutedEventArgs e)
        {
            InitgeEmpComBoBox();
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            // Steps back to the first day of the current month at midnight: on the 15th,
            // AddDays(-15 + 1) moves back 14 days to the 1st.
            this.dtpStartDate.SelectedDateTime = DateTime.Today.AddDays(-DateTime.Today.Day + 1);
            // Both ends then pass through GetMarketingTime, with true for the start and false for
            // the end. These calls must come after the raw assignments above, because each one
            // reads the value just set.
            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            // LoadDataList returns as soon as the task is queued, so the statements after it run
            // without waiting for InitLoadData to finish.
            LoadDataList();
            IsBusyVisibility = Visibility.Collapsed;
            // Only the two chain-store editions keep the default layout. Every other edition falls
            // to default, which hides the WorkDays, AbsentDays and LateTimes elements and replaces
            // the window title and headers with the merged and summary commission labels.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.ChainStoreVersion:
                case SoftVersionType.CombinationChainStoreVersion:
                    break;
                default:
                    WorkDays.Visibility = Visibility.Collapsed;
                    AbsentDays.Visibility = Visibility.Collapsed;
                    LateTimes.Visibility = Visibility.Collapsed;
                    this.Title = "合并佣金统计管理";
                    EmpClockSummary.Header = "合并统计";
                    EmpClockDetail.Header = "合并明细";
                    cciHeader.Header = "合并佣金统计管理";
                    hiHeader.Header = "汇总佣金统计管理";
                    break;
            }
        }
        #endregion

        #region  加载数据
        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadDataList()
        {
            IsBusyVisibility = Visibility.Visible;
            // InitLoadData runs off the UI thread through Task.Factory.StartNew, and nothing here
            // awaits or keeps the returned task.
            Task.Factory.StartNew(() =>
            {
                InitLoadData();
            });
        }
        #endregion
    }
}
