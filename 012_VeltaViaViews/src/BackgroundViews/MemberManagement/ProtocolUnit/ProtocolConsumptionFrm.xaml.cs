/*
 * Shows a WPF window that lists on-account balances for protocol customers and for members, with
 * totals, and can open details, export and print. Both source lists are loaded once when the
 * window loads, and every search rebuilds the rows from those cached lists according to the type
 * combo box. A search starts a task whose only work is to queue the row building back onto the
 * dispatcher, so rows and totals are built on the UI thread while the busy indicator is shown.
 * Protocol rows change the cached protocol objects' account amounts once, guarded by a flag, so
 * repeated searches do not subtract again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BusinessManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    public partial class ProtocolConsumptionFrm : WindowBase
    {
        /// <summary>
        /// Backing field for the busy indicator; the setter raises OnPropertyChanged so the bound
        /// indicator follows each change.
        /// </summary>
        Visibility _IsBusyVisibility;
        /// <summary>
        /// 忙碌状态显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        ProtocolReportModel _SelectProtoCol;
        /// <summary>
        /// 选中的协议
        /// </summary>
        public ProtocolReportModel SelectProtoCol
        {
            get { return _SelectProtoCol; }
            set
            {
                _SelectProtoCol = value;
                OnPropertyChanged("SelectProtoCol");
            }
        }
        /// <summary>
        /// Rows are cleared and re-added into this same instance on each search rather than
        /// replaced by a new collection.
        /// </summary>
        ObservableCollection<ProtocolReportModel> _ProtocolDataSource = new ObservableCollection<ProtocolReportModel>();
        public ObservableCollection<ProtocolReportModel> ProtocolDataSource
        {
            get { return _ProtocolDataSource; }
            set
            {
                _ProtocolDataSource = value;
                OnPropertyChanged("ProtocolDataSource");
            }
        }
        public ProtocolConsumptionFrm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 挂账信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetial_Click(object sender, RoutedEventArgs e)
        {
            // The form is chosen by the selected row: no selection opens the parameterless form, a
            // protocol row passes its mem_protocol_info, and a member row passes its mem_data.
            ProtocolDetialsForm protocolDetialsForm = null;
            if (SelectProtoCol == null)
            {
                protocolDetialsForm = new ProtocolDetialsForm();
            }
            else
            {
                mem_protocol_info protocolInfo = SelectProtoCol.ProtocolObject as mem_protocol_info;
                if (protocolInfo != null)
                {
                    protocolDetialsForm = new ProtocolDetialsForm(protocolInfo);
                }
                else
                {
                    // Member rows store the mem_data itself in ProtocolObject, so this cast picks
                    // them up.
                    mem_data protocolInfo2 = SelectProtoCol.ProtocolObject as mem_data;
                    if (protocolInfo2 != null)
                    {
                        protocolDetialsForm = new ProtocolDetialsForm(protocolInfo2);
                    }
                }
            }
            protocolDetialsForm.Owner = PublicVariables.CurrentShowWindow;
            protocolDetialsForm.ShowDialog();
        }
        #region 导出/打印
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid through a save-as flow using the window's loading mask, then
            // records the export in the system log under the current user's name.
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid, LoadingMask);
            SystemLogger.InsertLoggerToSystem("导出报表", PublicVariables.CurrentUser.v_name + "导出挂账消费报表", 0);
        }
        #endregion
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Both lists are filled only by DataLoadInit on Loaded; searches reuse them, so a later
        /// search does not query again.
        /// </summary>
        List<mem_protocol_info> litiSource = null;
        List<mem_data> litMemberDataSource = null;
        /// <summary>
        /// Set after the first pass over the protocol list, so the owed amount is subtracted from
        /// each cached protocol object only once.
        /// </summary>
        bool protocolAmountsAdjusted = false;
        private void DataLoadInit()
        {

            litiSource = ProtocolAccountManager.Instance.GetDWModelList();
            litMemberDataSource = ProtocolAccountManager.Instance.GetMemberListForHasGuaZhang();

        }
        #region 查询

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchData();
        }
        private void SearchData()
        {
            // The task only posts AsyncLoadDataFormUI to the dispatcher, so the actual row
            // building runs on the UI thread.
            Task.Factory.StartNew(AnsyLoadDataForm);
            IsBusyVisibility = Visibility.Visible;
        }
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataLoadInit();
            SearchData();
        }
        private void AssemblyShowData()
        {
            // Queued at Background priority, so the rows are built after pending higher-priority
            // UI work.
            App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)AsyncLoadDataFormUI); //执行自身UI线程,防止死锁
        }

        private void AsyncLoadDataFormUI()
        {
            IsBusyVisibility = Visibility.Visible;
            this.ProtocolDataSource.Clear();
            // Index 0 lists protocol rows then member rows, 1 only members, 2 only protocols; any
            // other index leaves the list empty.
            switch (cbxGZType.SelectedIndex)
            {
                case 0:
                    #region
                    this.AllProtocolCustomers();
                    this.AllMemberCustomers();
                    #endregion
                    break;
                case 1:
                    this.AllMemberCustomers();
                    break;
                case 2:
                    this.AllProtocolCustomers();
                    break;
                default:
                    break;
            }
            // Totals are refreshed only when rows exist; with no rows the labels keep their
            // previous values. Example: two rows owing 100 and 50 show 150 as the total owed.
            if (ProtocolDataSource != null && ProtocolDataSource.Count > 0)
            {
                TotalAmountOwed.Content = ProtocolDataSource.Sum(e => e.MemProtocolInfo.f_qk_money);
                TotalAmount.Content = ProtocolDataSource.Sum(e => e.MemProtocolInfo.f_account_money);
            }
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 异步加载
        /// </summary>
        private void AnsyLoadDataForm()
        {
            AssemblyShowData();
        }


        /// <summary>
        /// 协议客户
        /// </summary>
        private void AllProtocolCustomers()
        {
            foreach (mem_protocol_info ptocol in litiSource)
            {
                ProtocolReportModel protocolModel = new ProtocolReportModel();
                protocolModel.MemProtocolInfo = ptocol;
                protocolModel.ProtocolNo = ptocol.v_no;
                protocolModel.ProtocolType = "协议挂账";
                protocolModel.ProtocolObject = ptocol;
                // Example: account 500 and owed 200 become account 300 on the first search; later
                // searches see the flag set and keep 300, because the same objects stay in
                // litiSource.
                if (!protocolAmountsAdjusted)
                {
                    ptocol.f_account_money = ptocol.f_account_money - ptocol.f_qk_money;
                }
                ProtocolDataSource.Add(protocolModel);
            }
            protocolAmountsAdjusted = true;
        }

        /// <summary>
        /// 会员挂账
        /// </summary>
        private void AllMemberCustomers()
        {
            foreach (mem_data mem in litMemberDataSource)
            {
                ProtocolReportModel protocolModel = new ProtocolReportModel();

                protocolModel.ProtocolType = "会员挂账";
                // Member rows get a new mem_protocol_info built from the member's fields, so the
                // totals and grid read MemProtocolInfo the same way for both row kinds.
                mem_protocol_info protocol = new mem_protocol_info();
                protocol.v_name = mem.v_name;
                protocolModel.ProtocolObject = mem;
                protocolModel.ProtocolUser = mem.v_name;
                protocol.f_gz_xe = mem.f_max_qk_money;
                protocol.f_qk_money = mem.f_current_qk_money;
                protocol.v_telphone = mem.v_mobile;
                protocolModel.ProtocolNo = mem.v_no;
                // Computed from the member on each search into a new object, so no guard is
                // needed. Example: total 800 with 300 owed gives 500.
                protocol.f_account_money = mem.f_total_money - mem.f_current_qk_money;
                protocolModel.MemProtocolInfo = protocol;
                ProtocolDataSource.Add(protocolModel);
            }
        }
        #endregion
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing needs at least one row; otherwise a message is shown and nothing is
            // printed.
            if (ProtocolDataSource == null || ProtocolDataSource.Count == 0)
            {
                MessageBoxHelper.Show("当前没有数据可以供打印！");
            }
            else
            {
                string re = "";
                _ = dtpStartDate.SelectedDateTime;
                _ = dtpEndDate.SelectedDateTime;
                // The subtitle is the query range, with both dates written as yyyy-MM-dd and
                // joined by a dash.
                re = re + "查询时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
                re = re + "-" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
                // Prints the grid on A4 with the window title as its heading.
                PrintReportManager.PrintDataTableForA4(tzxDataGrid, title, re, "", false, true);
            }
        }
    }
}
