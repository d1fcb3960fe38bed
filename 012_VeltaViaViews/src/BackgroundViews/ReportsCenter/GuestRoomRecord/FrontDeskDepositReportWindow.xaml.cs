/*
 * Builds a front-desk deposit report: it loads deposit records for a chosen time range, filters
 * them by payment type, cashier and a search text, and shows one grid row per deposit, grouped by
 * order number. Window_Loaded sets the default time range, fills the cashier list and runs a first
 * search. The search button and the Enter key both go through BtnSearch_Click, which shows the
 * busy indicator and queues loadSearch on the UI dispatcher. For each order, loadSearch joins the
 * deposits with the matching order record and guest-room record, then publishes the rows through
 * DataModelList. The export button saves the grid and records the action in the system log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.Login;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Task = System.Threading.Tasks.Task;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GuestRoomRecord
{
    /// <summary>
    /// FrontDeskDepositReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FrontDeskDepositReportWindow : WindowBase
    {
        private Visibility _isBusyVisibility;
        private List<DepositDataModelClass> _depositDataModelList;
        private List<base_user_account> _userModelList;

        /// <summary>
        /// Each property setter raises OnPropertyChanged so bound controls refresh; DataModelList
        /// only refreshes when a new list is assigned, which loadSearch does once at the end.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return _isBusyVisibility;
            }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        public List<DepositDataModelClass> DataModelList
        {
            get
            {
                return _depositDataModelList;
            }
            set
            {
                _depositDataModelList = value;
                OnPropertyChanged("DataModelList");
            }
        }

        public List<base_user_account> UserModelList
        {
            get { return _userModelList; }
            set
            {
                _userModelList = value;
                OnPropertyChanged("UserModelList");
            }
        }

        public FrontDeskDepositReportWindow()
        {
            // The cashier list is created before InitializeComponent, so it already exists when
            // Window_Loaded adds its entries.
            UserModelList = new List<base_user_account>();
            InitializeComponent();
        }


        #region 时间选择器初始化

        //时间选择器初始化
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The start defaults to today at midnight and the end to the current time; both are
            // then adjusted by the marketing-time helper, with true for the start and false for
            // the end.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            //增加全部
            base_user_account model = new base_user_account();
            // pk -1 marks this entry as "no cashier filter", because loadSearch only filters when
            // the selected value is greater than zero.
            model.pk = -1;
            model.v_name = "全部";
            UserModelList.Add(model);
            cmbCashier.SelectedIndex = 0;
            //查询操作员数据
            List<base_user_account> accountModelList = LoginManager.Instance.GetAccountModelList();
            UserModelList.AddRange(accountModelList);
            // Runs the search once on load with the default range and filters.
            BtnSearch_Click(null, null);
        }
        #endregion

        private void ZenrarenTextBoxExCertificateNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                BtnSearch_Click(null, null);
            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Visible;
            // The task only posts work back to the dispatcher at Background priority, so
            // loadSearch still runs on the UI thread, where it can read the controls. The busy
            // indicator is hidden after loadSearch returns, including when it has logged an error.
            Task.Factory.StartNew(() => Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                loadSearch();
                IsBusyVisibility = Visibility.Collapsed;
            })));
        }

        public void loadSearch()
        {
            try
            {
                DateTime beginTime = dtpStartDate.SelectedDateTime;
                DateTime endTime = dtpEndDate.SelectedDateTime;
                string name = ZenrarenTextBoxExCertificateNo.Text;
                List<bill_deposit_data> bill_depositList = BillsManager.Instance.GetBillDepositList(beginTime, endTime);
                if (cmbPayType.SelectedIndex > 0)
                {
                    // Combo index 0 means all payment types; index n selects stored type n-1, so
                    // index 2 keeps deposits whose i_deposit_payment_type is 1.
                    bill_depositList = bill_depositList.Where(e => e.i_deposit_payment_type == cmbPayType.SelectedIndex - 1).ToList();
                }
                if (cmbCashier.SelectedValue.ConvertObjectToInt() > 0)
                {
                    bill_depositList = bill_depositList.Where(e => e.i_operater_pk == cmbCashier.SelectedValue.ConvertObjectToInt()).ToList();
                }

                // The distinct order numbers are taken before the search text narrows the
                // deposits. If the text is an order number, the other orders still appear in this
                // list but give no rows, since the per-order filter further down finds none of
                // their deposits.
                var ddNoList = bill_depositList.GroupBy(e => new { e.v_dd_no }).Select(e => new { e.Key.v_dd_no }).ToList();
                if (!string.IsNullOrEmpty(ZenrarenTextBoxExCertificateNo.Text))
                { 

                        // Matching an order number exactly takes priority: name is cleared so the
                        // later guest name or phone check is skipped.
                        if (bill_depositList.Any(e => e.v_dd_no == ZenrarenTextBoxExCertificateNo.Text))
                        {
                            bill_depositList = bill_depositList.Where(e => e.v_dd_no == ZenrarenTextBoxExCertificateNo.Text).ToList();
                            name = null;
                        }
                }
                List<bill_deposit_data> bill_depositList_temp = null;
                List<guest_room_checking_in_info> guestRoomInfoModelLists = GuestRoomManager.Instance.GetGuestRoomInfoModelLists(beginTime, endTime);
                List<bill_order_data> billOrderDataModelList = BillsManager.Instance.GetKTTimeBillOrderDataModelList(beginTime, endTime);
                bill_order_data billOrderData = null;
                guest_room_checking_in_info guestRoomInfo = null;
                List<DepositDataModelClass> tempList = new List<DepositDataModelClass>();
                if (ddNoList != null && ddNoList.Count > 0)
                {
                    foreach (var info in ddNoList)
                    {
                        DepositDataModelClass tempModel = new DepositDataModelClass();
                        // The order is looked up first in the batch loaded for the range, then
                        // fetched on its own. If there is still no order, the guest-room record is
                        // found by order number. If neither exists, the order is skipped.
                        billOrderData = billOrderDataModelList.FirstOrDefault(e => e.v_no == info.v_dd_no);
                        if (billOrderData == null)
                        {
                            billOrderData = BillsManager.Instance.GetBillOrderDataModel(info.v_dd_no);
                            if (billOrderData == null)
                            {
                                guestRoomInfo = GuestRoomManager.Instance.GetYdDdNoGuestRoomInfoModel(info.v_dd_no);
                            }
                        }
                        if (billOrderData == null && guestRoomInfo == null)
                        {
                            continue;
                        }
                        if (billOrderData != null)
                        {
                            // Guest rooms come from the batch for the range; if none match, they
                            // are fetched for this order number alone.
                            List<guest_room_checking_in_info> guestRoomInfoModelList = guestRoomInfoModelLists.Where(e => e.v_dd_no == info.v_dd_no).ToList();
                            if (guestRoomInfoModelList == null || guestRoomInfoModelList.Count == 0)
                            {
                                guestRoomInfoModelList = GuestRoomManager.Instance.GetGuestRoomInfoModelList(0, info.v_dd_no);
                            }
                            if (!string.IsNullOrEmpty(name))
                            {
                                // The search text may match the booking name, booking mobile,
                                // guest name or guest mobile. Orders with no matching guest are
                                // dropped.
                                guestRoomInfo = guestRoomInfoModelList.FirstOrDefault(e => e.v_yd_name == name || e.v_yd_mobile == name || e.v_name == name || e.v_mobile_phone == name);
                                if (guestRoomInfo == null) continue;
                            }
                            else
                            {
                                guestRoomInfo = guestRoomInfoModelList.FirstOrDefault();
                            }
                        }
                        else if (!string.IsNullOrEmpty(name) &&
                                 (guestRoomInfo.v_yd_name != name && guestRoomInfo.v_yd_mobile != name &&
                                  guestRoomInfo.v_name != name && guestRoomInfo.v_mobile_phone != name)) continue;

                        bill_depositList_temp = bill_depositList.Where(e => e.v_dd_no == info.v_dd_no).ToList();
                        foreach (var item in bill_depositList_temp)
                        {
                            tempModel = new DepositDataModelClass();
                            // Only the first deposit of each order carries the order-level
                            // columns, so later deposits of the same order show as follow-on rows.
                            // This is a reference comparison with the first list element.
                            if (item == bill_depositList_temp[0])
                            {
                                tempModel.GuestRoomInfo = guestRoomInfo;
                                if (guestRoomInfo != null)
                                {
                                    tempModel.Ddno = guestRoomInfo.v_dd_no;
                                    tempModel.DdRoom = guestRoomInfo.v_room_no;
                                }
                                if (billOrderData != null)
                                {
                                    // The order's own number overrides the guest-room one. The
                                    // room name from the order is used only when the guest record
                                    // gave no room. Status 2 gives the checkout label, any other
                                    // status the open label.
                                    tempModel.Ddno = billOrderData.v_no;
                                    if (string.IsNullOrEmpty(tempModel.DdRoom))
                                    {
                                        tempModel.DdRoom = billOrderData.v_room_name;
                                    }
                                    tempModel.DdType = billOrderData.i_status == 2 ? "结账" : "开台";
                                }
                                else
                                {
                                    tempModel.DdType = "在住";
                                }
                            }
                            tempModel.DataModel = item;
                            tempModel.PayType = item.v_cashier_way_name;
                            // Type 0 is shown as a collected deposit; any other value as a refund.
                            tempModel.DepositType = item.i_type == 0 ? "收取押金" : "退还押金";


                            tempList.Add(tempModel);
                        }
                    }
                }

                DataModelList = tempList;
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one. The exception is not
                // rethrown, so after a failure the grid keeps its previous rows.
                var innerException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "错误原因：" + innerException, ex);
            }
        }

        private void BtnExprot_OnClick(object sender, RoutedEventArgs e)
        {
            // Exports the grid through a save-as dialog while the loading mask is used. A system
            // log entry with the current user's name is then written.
            ExportDataHelper.ExportDataGridSaveAs(true, this.ZenrarenDataGrid, this.LoadingMask);
            SystemLogger.InsertLoggerToSystem("打印押金统计表", PublicVariables.CurrentUser.v_name + "打印收银统计表", 0);
        }
    }
}
