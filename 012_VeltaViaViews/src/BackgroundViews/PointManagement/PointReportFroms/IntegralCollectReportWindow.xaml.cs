/*
 * Loads every member into a master list, shows a filtered copy in the grid, and keeps a label
 * showing the sum of the shown members' f_total_jifen. A search rebuilds the shown list from the
 * master list by combo-box status and by text, so earlier filters never narrow later ones.
 * Searching does nothing until InitWindowData has filled the master list. Export and print act on
 * the grid as currently filtered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointReportFroms
{
    /// <summary>
    /// 积分报表统计
    /// </summary>
    public partial class IntegralCollectReportWindow : WindowBase
    {
        /// <summary>
        /// The displayed list; the MemberDataLists setter raises the notification that refreshes
        /// the binding.
        /// </summary>
        public List<mem_data> memberDataLists = new List<mem_data>();
        /// <summary>
        /// Master list; searches read it but never replace it.
        /// </summary>
        public List<mem_data> m_memberLists = new List<mem_data>();

        public List<mem_data> MemberDataLists
        {
            get => memberDataLists;
            set
            {
                memberDataLists = value;
                OnPropertyChanged("MemberDataLists");
            }
        }

        public IntegralCollectReportWindow()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        //初始化数据源
        private void InitWindowData(object sender, System.Windows.RoutedEventArgs e)
        {
            InitAccreditState();
            m_memberLists = MemberProfileManager.Instance.getAllZLList();
            MemberDataLists = m_memberLists;
            // With an empty or null result the total label keeps whatever content it already had.
            if (MemberDataLists != null && MemberDataLists.Count > 0) TotalPoints.Content = MemberDataLists.Sum(m => m.f_total_jifen);
        }

        //初始化查询条件
        public void InitAccreditState()
        {
            try
            {
                TzxComboBoxMemState.Items.Add("全部分店识别码");                
                TzxComboBoxMemState.Items.Add("北京知行");
                TzxComboBoxMemState.Items.Add("北京实用新型");
                TzxComboBoxMemState.Items.Add("上海知行");
                TzxComboBoxMemState.Items.Add("上海实用新型");
                TzxComboBoxMemState.Items.Add("80042");
                TzxComboBoxMemState.Items.Add("80086");
                // Index 0 means no status filter in BtnSearch_OnClick.
                TzxComboBoxMemState.SelectedIndex = 0;
            }
            catch (System.Exception ex)
            {
                string exmsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化查询条件异常：" + exmsg, ex);
            }
        }

         //导出excel
        private void BtnExport_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Exports the grid's current rows, then records the operator's name and number in the
            // system log.
            ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGrid);
            var message = string.Format("操作员《{0}（{1}）》积分报表数据导出成功", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("积分报表导出excel", message);
        }

        //查询操作
        private void BtnSearch_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_memberLists == null || m_memberLists.Count == 0) return;
            List<mem_data> mDataLists = null;
            if (TzxComboBoxMemState.SelectedIndex > 0)
            {
                // Maps the selected position to a status by subtracting one, e.g. index 3 keeps
                // members whose i_status is 2.
                mDataLists = m_memberLists.Where(m => m.i_status == TzxComboBoxMemState.SelectedIndex - 1).ToList();
            }
            else
            {
                mDataLists = m_memberLists;
            }
            string search = this.txtSearch.Text.Trim();
            // Null fields count as empty strings. An empty search text matches every member, since
            // Contains with an empty string is true. The match is case-sensitive.
            var tempMDataLists = mDataLists.Where(m => (m.v_name ?? "").Contains(search) || (m.v_no ?? "").Contains(search) || (m.v_card_no ?? "").Contains(search));
            // Copying into a new list means the displayed list never shares the master list, even
            // when no filter applies.
            MemberDataLists = new List<mem_data>(tempMDataLists);
            if (MemberDataLists != null && MemberDataLists.Count > 0) TotalPoints.Content = MemberDataLists.Sum(m => m.f_total_jifen);
            else TotalPoints.Content = 0;
        }

        //文本框搜索
        private void TxtSearch_OnOnSearch(object sender, SearchEventArgs e)
        {
            // Passing nulls works because the search handler never reads its arguments.
            BtnSearch_OnClick(null, null);
        }

        //打印操作
        private void PrintBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var printText = this.Title;

            // Checks the filtered list, so a search with no matches also blocks printing.
            if (MemberDataLists == null || MemberDataLists.Count == 0)
            {
                MessageBoxHelper.ShowPromptMsg("暂时没有数据可打印", Constants.INSERT_SU);
                return;
            }
            // The window title becomes the printed heading.
            PrintReportManager.PrintDataTableForA4(TzxDataGrid, printText, "", "", false, true);
        }
    }
}
