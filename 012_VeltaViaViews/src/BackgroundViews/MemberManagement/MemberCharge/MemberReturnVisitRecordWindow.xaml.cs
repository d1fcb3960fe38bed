/*
 * Shows a window that lists member return-visit service records for a chosen time range, member
 * level and keyword, and lets the user print or export them. On load it fills the date pickers and
 * the member level list, then runs a first search. Every search reads the pickers, the selected
 * level and the keyword box, and assigns the result to ServerRecordList. Each property setter
 * raises change notification so the bound controls refresh. Print and export both work from the
 * data grid, so they reflect what the last search loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

using FenteTia.Template;
using VeltaVia.Modules.LogManager;

using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.ReturnVisitServiceManager;

using GarviTro;
using FenteTia.Controls.TextBoxs;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// MemberReturnVisitRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberReturnVisitRecordWindow : WindowBase
    {
        #region -- 属性 Model --

        private List<mem_type> memTypeList;
        /// <summary>
        /// 会员等级列表
        /// </summary>
        public List<mem_type> MemTypeList
        {
            get { return memTypeList; }
            // Raising the notification here is what lets the level selector pick up the list that
            // is assigned on load.
            set { memTypeList = value; OnPropertyChanged("MemTypeList"); }
        }

        private List<mem_server_record_log> serverRecordList;
        /// <summary>
        /// 服务记录列表
        /// </summary>
        public List<mem_server_record_log> ServerRecordList
        {
            get { return serverRecordList; }
            // Do_Search replaces the whole list rather than editing it, so this notification is
            // what refreshes the grid.
            set { serverRecordList = value; OnPropertyChanged("ServerRecordList"); }
        }

        private mem_type selectMemTypeModel;
        /// <summary>
        /// 选择等级
        /// </summary>
        public mem_type SelectMemTypeModel
        {
            get { return selectMemTypeModel; }
            set { selectMemTypeModel = value; OnPropertyChanged("SelectMemTypeModel"); }
        }
        #endregion
        #region -- 构造及窗体事件 --
        public MemberReturnVisitRecordWindow()
        {
            InitializeComponent();
        }
        //窗口初始化
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The pickers start at midnight today and at the current moment. Both values are then
            // passed through GetMarketingTime, with true for the start and false for the end,
            // before the first search uses them.
            dtpStartDate.SelectedDateTime = System.DateTime.Today;
            dtpEndDate.SelectedDateTime = System.DateTime.Now;
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            MemTypeList = MemberProfileManager.Instance.GetAllLxModelList();
            Do_Search();
        }
        #endregion

        #region -- 事件 --
        #region -- 刷新事件 --
        //时间点选择
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the date pickers
            // exist, so the handler exits early in that case.
            if (dtpStartDate == null || dtpEndDate == null) return;
            // Each preset starts at midnight and ends at 23:59:59. Case 0 covers today, case 1
            // covers yesterday, and cases 2 to 4 reach back one month, six months or one year and
            // end today. For example, case 2 on the 15th starts at midnight on the 15th of the
            // previous month. Any other index leaves the dates unchanged. Choosing a preset does
            // not run a search.
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0:
                    dtpStartDate.SelectedDateTime = System.DateTime.Today;
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case 2:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }
        }
        void Do_Search()
        {
            // When no level is selected, the level filter is passed as an empty string.
            string memTypeStr = "";
            string memKeyWord = tbMemberKeyWord.Text;
            if (SelectMemTypeModel != null) memTypeStr = SelectMemTypeModel.v_no;
            // Assigning through the property raises ServerRecordList, which updates the bound
            // grid.
            ServerRecordList = ReturnVisitServiceLog.Instance.GetReturnVisitServiceList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, memTypeStr, memKeyWord);
        }

        #endregion

        //刷新
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Do_Search();
        }

        //查询
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            Do_Search();
        }

        //导出数据
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, null);
            //保存日志记录
            SystemLogger.InsertLoggerToSystem("会员回访记录导出", PublicVariables.CurrentUser.v_name+"进行了会员回访记录的导出操作", 0);
        }

        //关键字查询
        private void tbMemberKeyWord_OnSearch(object sender, SearchEventArgs e)
        {
            // Reuses the search button handler, which ignores its arguments, so passing nulls is
            // harmless.
            btnSearch_Click(null, null);
        }

        //打印
       private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string Title = this.Title;
            // Printing stops with a prompt when the last search returned nothing or has not yet
            // run.
            if (ServerRecordList == null || ServerRecordList.Count == 0)
            {
                MessageBoxHelper.ShowPromptMessage("没有数据，无法打印");
                return;
            }
            string searchStr = "";
            DateTime startDate = dtpStartDate.SelectedDateTime;
            DateTime endDate = dtpEndDate.SelectedDateTime;
            // The report header shows only the date part of each picker, in the form start～end.
            searchStr = "日期搜索：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            searchStr += "～" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            PrintReportManager.PrintDataTableForA4(dataGrid, Title, searchStr, "",false ,true);
        }
        #endregion

    }
}
