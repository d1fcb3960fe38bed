/*
 * Shows protocol-unit accounts in a filterable list and lets the user add, edit, delete, settle,
 * recharge and export them. LoadData is the central step: it fetches every account from
 * ProtocolAccountManager, filters in memory by the status combo box and the search text, marks
 * timed accounts whose validity has passed as status 3, and refills ProtocolInfoList with
 * ProtocolInfoModel rows. Each dialog-opening handler waits for its modal dialog to close and then
 * calls LoadData, so the list shows what the dialog changed. The handlers act on SelectProtocol,
 * the selected row, and read its underlying mem_protocol_info record.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro.BLL.BusinessManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    /// <summary>
    /// ProtocolUnitManager.xaml 的交互逻辑
    /// </summary>
    public partial class ProtocolUnitManager : WindowBase
    {
        public ProtocolUnitManager()
        {
            // The collection is created before InitializeComponent, so bindings set up from XAML
            // find a non-null collection to observe.
            ProtocolInfoList = new ObservableCollection<ProtocolInfoModel>();
            InitializeComponent();
        }
        private ObservableCollection<ProtocolInfoModel> _protocolInfoList;

        /// <summary>
        /// The setter raises a change notification only when the whole collection is replaced;
        /// LoadData keeps the same instance and only clears and adds, which the
        /// ObservableCollection reports itself.
        /// </summary>
        public ObservableCollection<ProtocolInfoModel> ProtocolInfoList
        {
            get { return _protocolInfoList; }
            set
            {
                _protocolInfoList = value;
                OnPropertyChanged("ProtocolInfoList");
            }
        }

        private ProtocolInfoModel _selectProtocol;

        /// <summary>
        /// The row the user has selected; null means nothing is selected, and the handlers below
        /// check for that before reading ProtocolObject.
        /// </summary>
        public ProtocolInfoModel SelectProtocol
        {
            get { return _selectProtocol; }
            set
            {
                _selectProtocol = value;
                OnPropertyChanged("SelectProtocol");
            }
        }

        private Visibility _isBusyVisibility;
        /// <summary>
        /// 进度条是否显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 添加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opened with no record, so the editor starts empty; the list is reloaded only after
            // the modal dialog has closed.
            ProtocolEdit protocolEdit = new ProtocolEdit();
            protocolEdit.Owner = PublicVariables.CurrentWindow;
            protocolEdit.ShowDialog();

            LoadData();
        }
        /// <summary>
        /// 编辑按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the delete, settle and recharge handlers, which silently do nothing without a
            // selection, editing warns the user.
            if (SelectProtocol == null)
            {
                MessageBoxHelper.ShowWarning("请选择修改客户!");
            }
            else
            {
                var info = SelectProtocol.ProtocolObject;
                // The editor receives the underlying entity, not the display row.
                ProtocolEdit protocolEdit = new ProtocolEdit(info);
                protocolEdit.Owner = PublicVariables.CurrentWindow;
                protocolEdit.ShowDialog();

                LoadData();
            }
        }
        /// <summary>
        /// 删除按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (SelectProtocol != null)
            {
                // Only a positive f_qk_money blocks deletion; a balance of zero or below goes on
                // to the confirmation prompt.
                if (SelectProtocol.ProtocolObject.f_qk_money > 0)
                {
                    MessageBoxHelper.ShowWarning("余额必须为0才能删除");
                }
                else
                {
                    var result = MessageBoxHelper.ShowConfirm("确认要删除选中客户？");
                    if (!result)
                    {
                        return;
                    }
                    else
                    {
                        // The log entry is written before the delete call, while SelectProtocol
                        // still holds the record whose name is logged.
                        SystemLogger.InsertLoggerToSystem("敏感操作", "删除指定客户 :" + SelectProtocol.ProtocolObject.v_name, 0);
                        ProtocolAccountManager.Instance.DeleteDW(SelectProtocol.ProtocolObject.pk);
                        LoadData();
                    }
                }
            }
        }
        /// <summary>
        /// 结算按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSettle_Click(object sender, RoutedEventArgs e)
        {
            if (SelectProtocol != null)
            {
                var info = SelectProtocol.ProtocolObject;
                // Status 3 is the disabled state, the same value LoadData assigns to expired
                // accounts, so settlement is refused for them.
                if (info.i_status == 3)
                {
                    MessageBoxHelper.ShowWarning("此账户已停用，无法操作");
                    return;
                }
                SettlementFrm cf = new SettlementFrm(info);
                cf.ShowDialog();

                LoadData();
            }
        }
        /// <summary>
        /// 充值按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrePay_Click(object sender, RoutedEventArgs e)
        {
            if (SelectProtocol != null)
            {
                var info = SelectProtocol.ProtocolObject;
                // Recharge uses the same status-3 guard as settlement.
                if (info.i_status == 3)
                {
                    MessageBoxHelper.ShowWarning("此账户已停用，无法操作");
                    return;
                }
                ProtocolChargeFrm cf = new ProtocolChargeFrm(info);
                cf.ShowDialog();

                LoadData();
            }
        }
        /// <summary>
        /// 刷新按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
        /// <summary>
        /// 退出按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 下拉框选择改变事件（发生改变加载数据）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxCardStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadData();
        }
        /// <summary>
        /// 模糊查询事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            LoadData();
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                ProtocolInfoList.Clear();
                IsNowBusyVisibility = Visibility.Visible;
                // The first combo item means all statuses: index 0 gives -1 and skips the filter,
                // while index 2 gives 1 and keeps only records with i_status 1.
                var queryStatus = cbxCardStatus.SelectedIndex - 1;

                // All accounts are fetched; status and text filtering happen in memory afterwards.
                var queryInfos = ProtocolAccountManager.Instance.GetDWModelList();

                if (queryStatus != -1)
                {
                    queryInfos = queryInfos.Where(e => e.i_status == queryStatus).ToList();
                }

                var queryKey = "";
                // When the search box is null, queryKey stays empty and no text filter is applied.
                if (tzxTextBoxExSearch != null)
                {
                    queryKey = tzxTextBoxExSearch.Text.Trim();
                }

                if (!string.IsNullOrEmpty(queryKey))
                {
                    // A record is kept when the trimmed key is a case-sensitive substring of any
                    // of the name, phone or contact fields.
                    queryInfos = queryInfos.Where(e =>
                                      e.v_name.Contains(queryKey) ||
                                      e.v_telphone.Contains(queryKey) ||
                                      e.v_contact.Contains(queryKey)
                                  ).ToList();
                }

                foreach (var info in queryInfos)
                {
                    //判断是否已到期
                    ProtocolInfoModel pim = new ProtocolInfoModel();
                    // Only accounts with a time limit (i_enabletime 1) that are not already status
                    // 3 are checked for expiry.
                    if (info.i_enabletime == 1 && info.i_status != 3)
                    {
                        var ts = new TimeSpan(DateTime.Now.Ticks - info.t_validity.Value.Ticks);
                        // Seconds are dropped, so an account only counts as expired once a full
                        // minute has passed: validity 10:00 and now 10:00:45 gives 0, while now
                        // 10:01 gives 1. Before the validity time the value is negative.
                        var totalMinutes = ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes;
                        if (totalMinutes > 0)
                        {
                            // The change is saved with UpdateDW so later loads see status 3 and
                            // skip this check. The status filter ran before this point, so during
                            // this pass a just-expired record can still appear under a filter for
                            // its previous status.
                            info.i_status = 3;
                            ProtocolAccountManager.Instance.UpdateDW(info);
                        }
                    }
                    pim.ProtocolObject = info;
                    // Accounts without a time limit show the fixed text for permanent; timed ones
                    // show their validity date.
                    if (info.i_enabletime == 0)
                    {
                        pim.ValidityTime = "永久";
                    }
                    else
                    {
                        pim.ValidityTime = info.t_validity.Value.ToString("yyyy-MM-dd");
                    }
                    ProtocolInfoList.Add(pim);
                }
                IsNowBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one; the full exception
                // is still passed to the log.
                var exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ProtocolUnitManager), "加载协议单位列表失败:" + exMessage, ex);
            }
        }
        /// <summary>
        /// 窗口已加载的时候加载页面数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The first load happens once the window and its controls exist, and then
            // IsBusyVisibility is collapsed.
            LoadData();
            IsBusyVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 导出团体账户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The grid as currently filtered is exported, and then a sensitive-operation entry
            // naming the current user and their number is written.
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid, LoadingMask);
            var logContent = $"{PublicVariables.CurrentUser.v_name}(工号:{PublicVariables.CurrentUser.v_no})导出了 团体账户信息，请注意核实";
            SystemLogger.InsertLoggerToSystem("敏感操作", logContent, 0);
        }
    }

    /// <summary>
    /// Display row for the grid: it pairs an account entity with its validity text, and each
    /// property raises change notifications when it is set.
    /// </summary>
    public class ProtocolInfoModel : ViewModelBase
    {
        private GarviTro.mem_protocol_info _protocolObject;

        public GarviTro.mem_protocol_info ProtocolObject
        {
            get { return _protocolObject; }
            set
            {
                _protocolObject = value;
                OnPropertyChanged("ProtocolObject");
            }
        }

        private string _validityTime;
        /// <summary>
        /// 有效时间
        /// </summary>
        public string ValidityTime
        {
            get { return _validityTime; }
            set
            {
                _validityTime = value;
                OnPropertyChanged("ValidityTime");
            }
        }

    }
}
