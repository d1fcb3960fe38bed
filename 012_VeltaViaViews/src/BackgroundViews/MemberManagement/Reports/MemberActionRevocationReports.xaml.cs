/*
 * Shows member recharge records and timed recharge records for a date range in a grid, and lets
 * the operator export the grid, reprint a receipt or reverse a selected record. The Loaded
 * handler, the search button and the Enter key all adjust the date pickers and then call
 * ListMemRechargeRecord. That method queries the records and queues PaymentInfomation and
 * StopCarInfomation on the UI dispatcher, which turn them into DataGridMemberRevocationSetting
 * rows carrying staff commission text. A reversal goes by the row's label text: money rows go to
 * Revocation and timed rows go to RevocationRechargeTime, and both negate the matching commission
 * rows through RevMemberCommssionRecord. btnRevocation_Click must load m_MemDateLists before
 * Revocation runs, and every reversal ends by reloading the list.
 */
using System;
using System.Collections.Generic;
using System.Linq ;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

using QuaviNex.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.MemberManagement;



using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using GarviTro.BLL.GoodsManagement;
using System.Data.Entity;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using QuaviNex.Log;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.WebManager;
using static VeltaVia.Modules.ServiceManager.MemberLockManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Models.Model;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Modules;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberActionRevocationReports.xaml 的交互逻辑
    /// </summary>
    public partial class MemberActionRevocationReports : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Null from the constructor until btnRevocation_Click loads the full member list;
        /// Revocation searches it by member number, so it has to be filled before the queued
        /// Revocation call runs.
        /// </summary>
        public List<GarviTro.mem_data> m_MemDateLists;
        
        /// <summary>
        /// Starts as Visible, so anything bound to IsBusyVisibility shows busy from window creation
        /// until the first queued load sets it to Collapsed.
        /// </summary>
        Visibility _IsBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility { get { return _IsBusyVisibility; } set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); } }

        /// <summary>
        /// Filled in place by PaymentInfomation and StopCarInfomation and then swapped for a sorted
        /// copy through the public setter, whose change notification lets bindings pick up the new
        /// instance.
        /// </summary>
        ObservableCollection<DataGridMemberRevocationSetting> _MemModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>();
        /// <summary>
        /// 会员卡日常生活消费数据可视集合
        /// </summary>
        public ObservableCollection<DataGridMemberRevocationSetting> MemModelDataLists { get { return _MemModelDataLists; } set { _MemModelDataLists = value; OnPropertyChanged("MemModelDataLists"); } }

        /// <summary>
        /// Read as the current row by btnRevocation_Click and btnRePrint_Click, which refuse to run
        /// when it is null; the reversal methods also read its CardNo and CzMoney when they build
        /// their log text, at the time they run.
        /// </summary>
        DataGridMemberRevocationSetting _SelectMemModelData = null;
        /// <summary>
        /// 选择会员数据模型
        /// </summary>
        public DataGridMemberRevocationSetting SelectMemModelData { get { return _SelectMemModelData; } set { _SelectMemModelData = value; OnPropertyChanged("SelectMemModelData"); } }

        //手机号码会员集合
        List<GarviTro.mem_data> mobileMMData = new List<GarviTro.mem_data>();

        /// <summary>
        /// The position of each entry is the index handed to ListMemRechargeRecord: 0 loads all
        /// three kinds, 1 only money recharge records, 2 only timed records of type 0, and 3 only
        /// timed records of type 3. Reordering these entries changes what each choice loads.
        /// </summary>
        string[] statusTxt = { "全部", "消费", "停车", "锁定" };

        public MemberActionRevocationReports()
        {
            InitializeComponent();
            // Makes the window its own binding source, so the XAML can bind to IsBusyVisibility,
            // MemModelDataLists and SelectMemModelData through their change notifications.
            this.DataContext = this;
            m_MemDateLists = null;
        }

        private void winMemberSummaryReports_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range runs from midnight today to the current moment; both ends are then
            // passed through MarketingTime further down before the first query.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            List<string> items = new List<string>();
            // The combo box is filled from statusTxt in array order, so SelectedIndex matches the
            // index rules that ListMemRechargeRecord applies.
            foreach (var item in statusTxt)
            {
                this.cmbCardStatus.Items.Add(item);
            }
            if(this.cmbCardStatus.Items.Count > 0)
            {
                // Selecting the first entry makes the initial load use index 0, which queries all
                // three record kinds.
                this.cmbCardStatus.SelectedIndex = 0;
            }

            this.mobileMMData = MemberProfileManager.Instance.getAllZLList();
            // The start is passed with true and the end with false, the same adjustment the search
            // button and the Enter key apply, and the results are written back so the pickers show
            // the values that are actually queried.
            dtpStartDate.SelectedDateTime =
                MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // The first load passes an empty search string, so no text filter is applied.
            ListMemRechargeRecord(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.cmbCardStatus.SelectedIndex, "");

        }
        /// <summary>
        /// 充值记录列表
        /// </summary>
        /// <param name="dtpBe"></param>
        /// <param name="dtpEn"></param>
        /// <param name="index"></param>
        /// <param name="search"></param>
        private void ListMemRechargeRecord(DateTime dtpBe, DateTime dtpEn,int index,string search)
        {
            // Only the queries are covered by this try; the row building is queued to the
            // dispatcher and runs after this method has returned.
            try
            {
                {
                    // Clearing first means the previous rows disappear even when the new query
                    // returns nothing.
                    MemModelDataLists.Clear();

                    //查询充值记录
                    List<GarviTro.mem_recharge_record> lstMrr = new List<GarviTro.mem_recharge_record>();

                    // The lists start empty, so a branch that does not query a kind leaves that
                    // kind empty, and an index outside 0–3 (for example -1 with nothing selected)
                    // loads no rows at all.
                    List<GarviTro.mem_recharge_time_record> parkingRecords = new List<GarviTro.mem_recharge_time_record>();
                    List<GarviTro.mem_recharge_time_record> packageRecords = new List<GarviTro.mem_recharge_time_record>();

                    // For index 0, GetTimeRechargeModelList is called twice: the type 0 rows go
                    // into one list and the type 3 rows into the other. Every branch that loads
                    // money recharge records keeps only operation type 9.
                    if (index == 0)
                    {
                        lstMrr = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getTimeHyczModelList(dtpBe, dtpEn).Where(p => p.i_operation_type == 9).ToList();
                        parkingRecords = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetTimeRechargeModelList(dtpBe, dtpEn).Where(e => e.i_type == 0).ToList();
                        packageRecords = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetTimeRechargeModelList(dtpBe, dtpEn).Where(e => e.i_type == 3).ToList();
                    }
                    else if (index == 1)
                    {
                        lstMrr = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getTimeHyczModelList(dtpBe, dtpEn).Where(p => p.i_operation_type == 9).ToList();
                    }
                    else if (index == 2)
                    {
                        parkingRecords = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetTimeRechargeModelList(dtpBe, dtpEn).Where(e => e.i_type == 0).ToList();
                    }
                    else if (index == 3)
                    {
                        packageRecords = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetTimeRechargeModelList(dtpBe, dtpEn).Where(e => e.i_type == 3).ToList();
                    }


                    // A null or empty search leaves all three lists unfiltered. Otherwise the same
                    // three-field filter is applied to each list, and because string.Contains
                    // compares ordinally and case-sensitively, "ab" does not match "AB".
                    if (!string.IsNullOrEmpty(search))
                    {
                        // The search matches on the member type number, the name or the card
                        // number; a null value in any of these fields is treated as empty.
                        lstMrr = lstMrr.Where(e => (e.v_hy_lx_no ?? "").Contains(search) || (e.v_hy_name ?? "").Contains(search) || (e.v_card_no ?? "").Contains(search)).ToList();
                        parkingRecords = parkingRecords.Where(e => (e.v_hy_lx_no ?? "").Contains(search) || (e.v_hy_name ?? "").Contains(search) || (e.v_card_no ?? "").Contains(search)).ToList();
                        packageRecords = packageRecords.Where(e => (e.v_hy_lx_no ?? "").Contains(search) || (e.v_hy_name ?? "").Contains(search) || (e.v_card_no ?? "").Contains(search)).ToList();
                    }


                    //查询出符合条件的员工交易记录
                    List<GarviTro.emp_commission_record> lstCrs =
                        GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.
                        GetAllDateTimeEommissionRecordModelList(dtpBe.AddHours(-1), dtpEn.AddHours(1), 0);

                    // The commission records above are loaded for the range widened by one hour on
                    // each side, so 08:00–20:00 queries 07:00–21:00; rows are matched to them
                    // later by correlate pk and type, not by time.
                    IsBusyVisibility = Visibility.Visible;


                    // The task only posts the work back to the application dispatcher at
                    // Background priority, so the rows are built on the UI thread once
                    // higher-priority work has run. The lambda captures the lists from this call,
                    // so each load builds rows only from its own query results.
                    Task.Factory.StartNew(() =>
                    {
                        //更新/ 对_MemModelDataLists 操作 要写在一个线程里
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            // Money rows are added first, then type 0 and type 3 timed rows. Both
                            // timed lists go through StopCarInfomation, which picks each row's
                            // label from the record's i_type. The order of these steps does not
                            // affect the display, because the list is sorted again below.
                            if (lstMrr != null && lstMrr.Count > 0)
                            {
                                PaymentInfomation(lstMrr, lstCrs);
                            }

                            //停车会员记录
                            if (parkingRecords != null && parkingRecords.Count > 0)
                            {
                                StopCarInfomation(parkingRecords, lstCrs);
                            }

                            //产康会员记录
                            if (packageRecords != null && packageRecords.Count > 0)
                            {
                                StopCarInfomation(packageRecords, lstCrs);
                            }

                            // Sorts newest first by payment time and replaces the collection
                            // instance through the setter. OrderByDescending is stable, so rows
                            // with equal times keep the order in which they were added.
                            MemModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>(MemModelDataLists.OrderByDescending(a => a.DateTime).ToList());
                            // The busy indicator is hidden only after the rows are built and
                            // sorted.
                            IsBusyVisibility = Visibility.Collapsed;
                        }));

                    });
                }
            }
            catch (Exception exce)
            {
                // On failure the busy indicator is hidden and the user is asked to retry; the log
                // keeps the inner exception's message when there is one and the outer message
                // otherwise.
                IsBusyVisibility = Visibility.Collapsed;

                MessageBoxHelper.Show("数据加载异常，请重试！", "提示");

                string msg = exce.InnerException == null ? exce.Message : exce.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "会员记录账目记录数据加载异常：" + msg, exce);
            }
        }

        /// <summary>
        /// Turns each money recharge record into a grid row labelled "消费". t_pay_time and
        /// f_pay_money must have values, or .Value throws; a missing donation is shown as 0.00, and
        /// both amounts are formatted with two decimals, so 100 becomes "100.00".
        /// </summary>
        private void PaymentInfomation(List<GarviTro.mem_recharge_record> lstRr, List<GarviTro.emp_commission_record> lstCr)
        {
            DataGridMemberRevocationSetting model = null;
            List<GarviTro.emp_commission_record> lstEc = null;

            foreach (var item in lstRr)
            {
                model = new DataGridMemberRevocationSetting();
                model.No = item.v_hy_no;
                model.Name = item.v_hy_name;
                model.LxName = item.v_hy_lx_name;
                model.DateTime = item.t_pay_time.Value;
                model.CardNo = item.v_card_no;
                model.CzMoney = item.f_pay_money.Value.ToString("0.00");
                model.ZsMoney = item.f_donate_money.GetValueOrDefault().ToString("0.00");
                model.Revocation = "消费";
                // btnRevocation_Click and btnRePrint_Click later read the source record from
                // MemRecord; MemItemRecord stays null on these rows.
                model.MemRecord = item;
                model.OperationName = item.v_operator_name;

                // A commission row belongs to this record when its correlate pk equals the
                // record's pk and its correlate type is 1, the same type that
                // RevMemberCommssionRecord receives for money reversals.
                lstEc = lstCr.Where(e => e.i_correlate_pk == item.pk && e.i_correlate_type == 1).ToList();

                // StaffName starts null, and each match appends one "name:amount " segment using
                // the amount's default ToString, so two staff give two space-separated segments
                // with a trailing space. With no match, StaffName stays null.
                foreach (var ec in lstEc)
                {
                    model.StaffName += ec.v_staff_name + ":" + ec.f_money.ToString() + " ";
                }
                MemModelDataLists.Add(model);
            }
        }

        /// <summary>
        /// Builds rows for both kinds of timed record, with the label and commission correlate type
        /// taken from i_type: 0 gives "停车" with type 2, and 3 gives "产康" with type 3. A record with
        /// any other i_type gets no label and no staff text. Unlike PaymentInfomation, ZsMoney is
        /// left unset here. t_pay_time and f_pay_money must have values.
        /// </summary>
        private void StopCarInfomation(List<GarviTro.mem_recharge_time_record> lstRr, List<GarviTro.emp_commission_record> lstCr)
        {
            DataGridMemberRevocationSetting model = null;
            List<GarviTro.emp_commission_record> lstEc = null;
            foreach (var item in lstRr)
            {
                model = new DataGridMemberRevocationSetting();
                model.No = item.v_hy_no;
                model.Name = item.v_hy_name;
                model.LxName = item.v_hy_lx_name;
                model.DateTime = item.t_pay_time.Value;
                model.CardNo = item.v_card_no;
                model.CzMoney = item.f_pay_money.Value.ToString("0.00");
                if (item.i_type == 0)
                {
                    model.Revocation = "停车";

                    lstEc = lstCr.Where(e => e.i_correlate_pk == item.pk && e.i_correlate_type == 2).ToList();

                    foreach (var ec in lstEc)
                    {
                        model.StaffName += ec.v_staff_name + ":" + ec.f_money.ToString() + " ";
                    }
                }
                else if (item.i_type == 3)
                {
                    model.Revocation = "产康";

                    lstEc = lstCr.Where(e => e.i_correlate_pk == item.pk && e.i_correlate_type == 3).ToList();

                    foreach (var ec in lstEc)
                    {
                        model.StaffName += ec.v_staff_name + ":" + ec.f_money.ToString() + " ";
                    }
                }
                // MemItemRecord carries the source record for reversal and reprint; MemRecord
                // stays null on these rows.
                model.MemItemRecord = item;
                model.OperationName = item.v_operator_name;
                MemModelDataLists.Add(model);
            }
        }

        /// <summary>
        /// Exports the grid control through ExportDataGridSaveAs with the loading mask. The log
        /// entry naming the current operator is written once the call returns, and no result from
        /// the export is checked first.
        /// </summary>
        private void ExportDataExcelHandler(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, LoadingMask);

            string str = string.Format("："+ "\n" +
                                      "操作员【{0}】：工号：【{1}】导出会员盈余记录", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.MemberOperate, str);
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Does the same as the Enter handler: adjusts both picker values through MarketingTime,
        /// writes them back, and reloads with the trimmed search text and the current status index.
        /// Reversals call this handler with null arguments to reload, and it does not read them.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            ListMemRechargeRecord(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.cmbCardStatus.SelectedIndex, txtSearch.Text.Trim());
        }

        private void BtnSearchKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter triggers a reload; e.Handled is not set, so the key still goes on to
            // other handlers.
            if (e.Key == Key.Enter)
            {
                dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
                dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

                ListMemRechargeRecord(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.cmbCardStatus.SelectedIndex, this.txtSearch.Text.Trim());
            }
        }


        /// <summary>
        /// 撤销每条记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRevocation_Click(object sender, RoutedEventArgs e)
        {
            // A reversal needs a selected row; with none, the user is told and nothing else
            // happens.
            if(SelectMemModelData==null)
            {
                MessageBoxHelper.Show("请选择其中一项", "提示");
                return;
            }

            // The operator must confirm, and cancelling leaves everything untouched.
            bool isRevoca = MessageBoxHelper.ShowConfirm("确认撤销？", "提示");
            if (!isRevoca)
            {
                return;
            }

            // The full member list is reloaded on every request before the work is queued, because
            // Revocation finds the member in m_MemDateLists instead of querying by number.
            m_MemDateLists = MemberProfileManager.Instance.getAllZLList();

            #region 撤销
            // The label and both source records are copied into locals at click time, so the
            // queued switch works on the row that was selected when the button was pressed.
            // Depending on the row kind, one of the two records is null.
            string reviType = SelectMemModelData.Revocation;
            GarviTro.mem_recharge_record item = SelectMemModelData.MemRecord;
            GarviTro.mem_recharge_time_record timeRecord = SelectMemModelData.MemItemRecord;
            IsBusyVisibility = Visibility.Visible;
            // Uses the same dispatcher pattern as loading, so the reversal itself runs on the UI
            // thread at Background priority after this handler has returned.
            Task.Factory.StartNew(() =>
            {
                //更新/ 对_MemModelDataLists 操作 要写在一个线程里
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {

                    // The case is chosen by the label text: "消费" reverses money, while "停车" and
                    // "产康" both go to RevocationRechargeTime, which branches again on the record's
                    // i_type. Any other label does nothing but still reloads.
                    switch (reviType)
                    {
                        case "消费":
                            {
                                Revocation(item);//会员消费撤销
                                break;
                            }
                        case "停车":
                            {
                                RevocationRechargeTime(timeRecord);//会员停车撤销
                                break;
                            }
                        case "产康":
                            {
                                RevocationRechargeTime(timeRecord);//产康撤销
                                break;
                            }
                        default:
                            break;
                    }
                    // Once the reversal method returns, whether it reversed the record or refused
                    // it, the busy indicator is hidden and the list is reloaded, which also picks
                    // up the original's new revocation type.
                    IsBusyVisibility = Visibility.Collapsed;

                    //重载列表
                    btnSearch_Click(null, null);
                }));

            });
            #endregion
        }

        /// <summary>
        /// 单条会员记录-撤销：
        /// 1、查出属于此次充值的会员账目记录保存为撤销账目
        /// 2、将此次充值的会员账目记录的撤销状态更新为已经撤销
        /// 3、将此次充值的会员账目变动记录保存为撤销账目
        /// 4、更新会员赠送金额、实际金额、总金额
        /// 5、根据会员归属账目查出此次充值的会员员工归属记录，并保存为撤销记录
        /// 6、操作人员操作记录
        /// </summary>
        /// <param name="MemRecord"></param>
        //会员消费撤销
        private void Revocation(GarviTro.mem_recharge_record MemRecord)
        {
            try
            {
                // UnLockMemeber is called before any check, so it runs even when the reversal is
                // then refused.
                VeltaVia.Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();

                // Only records with revocation type 0 can be reversed. An original that has
                // already been reversed carries 1 and a reversal record itself carries 2, so the
                // guard stops both from being reversed again.
                if (MemRecord.i_revocation_type != 0)
                {
                    MessageBoxHelper.Show("已经撤销无需重复撤销！", "提示");
                    return;
                }

                // The member is found by number in the list that btnRevocation_Click loaded.
                // checkMemberUseStatus and IsWebMemberInfo can each stop the reversal, and because
                // mumdata is passed by ref, the object used from here on is whatever
                // IsWebMemberInfo leaves in it.
                GarviTro.mem_data mumdata = m_MemDateLists.FirstOrDefault(e => e.v_no == MemRecord.v_hy_no);
                if (!Modules.MemberManager.MemberManager.Instance.checkMemberUseStatus(mumdata))
                {
                    return;
                }

                if (!Modules.MemberManager.MemberManager.IsWebMemberInfo(ref mumdata))
                {
                    return;
                }

                //判断实际标志卡内余额是否小于复写的充值金额
                if (mumdata.f_sc_money < MemRecord.f_pay_money)
                {
                    // This is reached when the paid balance is below the recharge's paid amount,
                    // for example 80.00 held against a 100.00 recharge. With nullable decimals, a
                    // null on either side makes the comparison false, so the check passes.
                    MessageBoxHelper.Show("充值金额不足，不能撤销", "提示");
                    return;
                }

                //判断赠送标志卡内余额是否小于复写的充值金额
                if (mumdata.f_zs_money < MemRecord.f_donate_money)
                {
                    // The donated balance is checked the same way, so 20.00 donated with only
                    // 15.00 left refuses the reversal.
                    MessageBoxHelper.Show("赠送金额不足，不能撤销", "提示");
                    return;
                }

                // Records whose pay kind name is "帐户金额" or whose pay kind is 15 are refused with
                // this message before any coupon or money work.
                if (MemRecord.v_pay_kind_name == "帐户金额" || MemRecord.i_pay_kind == 15)
                {
                    MessageBoxHelper.Show("该笔充值已经被撤销过，改充值不需要再撤销", "提示");
                    return;
                }

                #region 营销优惠券
                //查询该次充值会员赠送优惠券记录详情
                List<GarviTro.mem_discount_coupon> lstMdc = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(MemRecord.v_card_no);
                // A null coupon list becomes empty, so any coupon that was granted with this
                // recharge then fails the holding check below.
                if (lstMdc == null)
                {
                    lstMdc = new List<GarviTro.mem_discount_coupon>();
                }
                List<GarviTro.mem_rechage_discount_coupon_record> lstMrdcr = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemRechageDiscountCouponRecordList(MemRecord.pk); ;
                // lstMrdcr holds the coupon grants linked to this recharge's pk. It is checked
                // here and used again below to reverse each grant.
                if (lstMrdcr != null && lstMrdcr.Count > 0)
                {
                    foreach (var mrdcr in lstMrdcr)
                    {
                        GarviTro.mem_discount_coupon heldCoupon =
                            lstMdc.FirstOrDefault(e => e.i_discount_coupon_pk == mrdcr.i_discount_coupon_pk);
                        // Each granted coupon must still be held in at least the granted amount.
                        // If 3 were granted and 2 remain, or the member no longer has the coupon,
                        // the whole reversal is refused before anything is changed.
                        if (heldCoupon == null || mrdcr.f_amount > heldCoupon.f_amount)
                        {
                            MessageBoxHelper.Show("营销优惠券||" +mrdcr.v_discount_coupon_name+ "||不足，不能撤销充值", "提示");
                            return;
                        }
                    }
                }
                #endregion

                #region 会员扣钱
                if (mumdata != null)
                {
                    // The member status check with EMemberStatus.Other can stop the reversal here;
                    // it is skipped when mumdata is null.
                    if (!Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(mumdata.v_no, mumdata.v_card_no, EMemberStatus.Other))
                    {
                        return;
                    }
                }

                // The reversal amount is the paid part plus the donated part; for example 100.00
                // paid and 20.00 donated gives 120.00 taken off the total balance. The paid part
                // must have a value here, or .Value throws; a missing donated part counts as 0.
                decimal totalMoney = MemRecord.f_donate_money.GetValueOrDefault() + MemRecord.f_pay_money.Value;

                //会员充值记录
                mumdata.f_sc_money -= MemRecord.f_pay_money;

                // The balances are lowered only in memory. For example, balances of 300.00 paid
                // and 50.00 donated with a 100.00 + 20.00 recharge become 200.00 and 30.00, and
                // the total drops by 120.00. Nothing is saved until IsUpdateMemberProfileMoney
                // succeeds.
                mumdata.f_zs_money -= MemRecord.f_donate_money;

                mumdata.f_total_money -= totalMoney;

                // The reversal record copies the member, pay kind and remark from the original,
                // takes the operator, time and a new order number from now, stores the negated
                // amounts, and records the balances as they stand after the reversal.
                GarviTro.mem_recharge_record item = new GarviTro.mem_recharge_record();
                item.v_hy_no = MemRecord.v_hy_no;
                item.v_mark = MemRecord.v_mark;
                item.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                item.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                item.t_pay_time = DateTime.Now;
                item.f_benci_money = -totalMoney;
                item.f_donate_money = -MemRecord.f_donate_money;
                item.f_pay_money = -MemRecord.f_pay_money;
                item.f_sc_total_money = mumdata.f_sc_money;
                item.f_zs_total_money = mumdata.f_zs_money;
                item.f_total_money = mumdata.f_total_money;
                item.v_hy_lx_name = mumdata.v_hy_lx_name;
                item.v_hy_lx_no = mumdata.v_hy_lx_no;
                item.v_hy_name = mumdata.v_name;
                item.v_card_no = mumdata.v_card_no;
                item.i_pay_kind = MemRecord.i_pay_kind;
                item.v_pay_kind_name = MemRecord.v_pay_kind_name;
                item.i_hy_cp_pc = mumdata.i_hy_cp_pc;
                // The shift fields are set only when a current shift exists; otherwise they are
                // left unset.
                if (PublicVariables.CurrentShiftModel != null)
                {
                    item.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                    item.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                }
                item.i_delete = 0;
                //修改撤销状态
                item.i_revocation_type = 2;  //记录是撤销 (2: the reversal record, the one the cloud upload sends with v_past_dd_no)

                // The new order number is also passed to RevMemberCommssionRecord, so the
                // commission reversals share it with this record.
                item.v_dd_no = CommonFunction.getUniquenessIDString();

                // The operation type is copied from the original, so the reversal also has type 9
                // and passes the money filter in ListMemRechargeRecord; this is how reversal rows
                // appear in the grid.
                item.i_operation_type = MemRecord.i_operation_type;
                // IsUpdateMemberProfileMoney gets the member and the reversal record before any
                // local save. If it returns false, the method returns and none of the database
                // writes below happen.
                if (!Modules.MemberManager.MemberManager.IsUpdateMemberProfileMoney(mumdata, item, null, null))
                {
                    return;
                }
                
                // hyCzjlAdd has to run before item.pk is read by the upload call on the next line
                // and by the coupon records further down.
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.hyCzjlAdd(item);
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileMoney(item.pk);

                // Marking the original as 1 and saving it makes the guard at the top refuse this
                // record the next time.
                MemRecord.i_revocation_type = 1;  //原记录已经被撤销 (1: the original record; 0 is not revoked)
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.hyCzjlUpdate(MemRecord);

                // Saves the balances that were lowered in memory above.
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemMoney(mumdata);
                // The member operation record is written through its own context and saved with
                // SaveChanges. The paid, donated and total amounts it receives are the negated
                // values from the reversal record.
                using (GarviTro.zenraren_vip_proEntitiesConn db = new GarviTro.zenraren_vip_proEntitiesConn())
                {
                    VeltaVia.Modules.MemberManager.MemberManager.Instance.
                        addMemberOperatorRecord(mumdata, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.MemberOperationTypeFJZPayment,
                            db, item.f_benci_money.Value, item.v_mark, item.f_pay_money.Value, item.f_donate_money.GetValueOrDefault(), item.f_benci_money.Value, 0);

                    db.SaveChanges();
                }

                // The original's commission rows, correlate type 1, are negated and tagged with
                // the reversal's order number.
                RevMemberCommssionRecord(MemRecord.pk, 1, item.v_dd_no);

                // The log text reads SelectMemModelData when this runs, not the locals captured at
                // click time.
                string str = string.Format("撤销会员消费操作：\n" +
                                       "操作人员【{0}】：工号【{1}】\n" +
                                       "将会员卡号【{2}】消费【{3}】元的记录执行撤销", PublicVariables.CurrentUser.v_name
                                       , PublicVariables.CurrentUser.v_no, SelectMemModelData.CardNo, SelectMemModelData.CzMoney);

                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.EmpOperate, str);

                //撤销营销优惠券
                List<VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.RechageDiscountCouponClass> lstRechageDiscountCouponClass = new List<RechageDiscountCouponClass>();
                // reversedCoupons collects one negated coupon entry per grant. These entries go to
                // IsUpdateMemberProfileCoupon and are used to restore the amounts if that call
                // fails.
                List<GarviTro.mem_discount_coupon> reversedCoupons = new List<GarviTro.mem_discount_coupon>();
                foreach (var mrdc in lstMrdcr)
                {
                    GarviTro.mem_discount_coupon memModel = new GarviTro.mem_discount_coupon();
                    // The grant is negated, so a grant of 5 is carried as -5.
                    memModel.f_amount = -mrdc.f_amount;
                    memModel.i_discount_coupon_pk = mrdc.i_discount_coupon_pk;
                    memModel.v_mem_card_no = mumdata.v_card_no;
                    memModel.t_create_time = DateTime.Now;
                    memModel.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                    memModel.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                    memModel.i_discount_coupon_pk = mrdc.i_discount_coupon_pk;
                    //查询会员是否存在该优惠券
                    GarviTro.mem_discount_coupon memDisCouPon = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemDiscountCouponModel(memModel.i_discount_coupon_pk.Value, memModel.v_mem_card_no);
                    // If the member has no row for this coupon, a new row is added holding the
                    // negative amount. Otherwise the negative amount is added to the existing row,
                    // so 8 held with a grant of 5 leaves 3.
                    if (memDisCouPon == null)
                    {
                        memModel.t_create_time = DateTime.Now;
                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddMemDiscountCoupon(memModel);
                    }
                    else
                    {
                        memDisCouPon.f_amount = memDisCouPon.f_amount + memModel.f_amount;
                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemDiscountCoupon(memDisCouPon);
                    }

                    //更新会员总优惠券数量
                    mumdata.i_total_coupon_amount =
                        mumdata.i_total_coupon_amount + memModel.f_amount.Value.ConvertObjectToInt();
                    // The member's total coupon count drops by the grant converted with
                    // ConvertObjectToInt, and it is saved once per grant.
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemCouponTimes(mumdata);

                    RechageDiscountCouponClass modelClass = new RechageDiscountCouponClass();
                    modelClass.name = mrdc.v_discount_coupon_name;
                    modelClass.amount = memModel.f_amount.Value;
                    lstRechageDiscountCouponClass.Add(modelClass);

                    //用优惠券充值记录表数据拼接优惠券充值记录数据
                    reversedCoupons.Add(memModel);

                    // The negative coupon-recharge record is linked to the reversal record's pk,
                    // not to the original's pk.
                    GarviTro.mem_rechage_discount_coupon_record memrdc_record
                        = new GarviTro.mem_rechage_discount_coupon_record();
                    memrdc_record.i_rechage_record_pk = item.pk;
                    memrdc_record.t_create_time = DateTime.Now;
                    memrdc_record.v_mem_card_no = mumdata.v_card_no;
                    memrdc_record.f_amount = memModel.f_amount.Value;
                    memrdc_record.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                    memrdc_record.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                    memrdc_record.i_discount_coupon_pk = mrdc.i_discount_coupon_pk;
                    memrdc_record.v_discount_coupon_name = mrdc.v_discount_coupon_name;
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddMemRechageDiscountCouponRecord(memrdc_record);
                }

                //更新会员的优惠券
                if (!Modules.MemberManager.MemberManager.
                    IsUpdateMemberProfileCoupon(mumdata, reversedCoupons, 0))
                {
                    // If the coupon update fails, each reversed coupon that the member still has a
                    // row for gets its amount back by subtracting the negative entry, so 3 - (-5)
                    // = 8, and the total count is restored the same way. Coupons without a row are
                    // skipped. This restore covers only coupon amounts and the coupon total.
                    List<GarviTro.mem_discount_coupon> memberCoupons = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(mumdata.v_card_no);
                    if (memberCoupons != null && memberCoupons.Count > 0)
                    {
                        foreach (var item_cw in reversedCoupons)
                        {
                            var cw = memberCoupons.FirstOrDefault(e => e.i_discount_coupon_pk == item_cw.i_discount_coupon_pk);
                            if (cw == null)
                            {
                                continue;
                            }
                            //撤销后的优惠券数量
                            cw.f_amount = cw.f_amount - item_cw.f_amount;
                            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemDiscountCoupon(cw);
                            
                            //更新会员总优惠券数量
                            mumdata.i_total_coupon_amount =
                                mumdata.i_total_coupon_amount - item_cw.f_amount.Value.ConvertObjectToInt();
                            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemCouponTimes(mumdata);
                        }

                    }
                    // After the restore the user is warned, a log entry is written and the method
                    // returns.
                    MessageBoxHelper.Show("优惠券撤销失败，联系管理员！", "提示");

                    string couponFailLog = string.Format("撤销会员消费操作：\n" +
                                       "操作人员【{0}】：工号【{1}】\n" +
                                       "将会员卡号【{2}】的消费记录执行撤销时，优惠券扣除失败", PublicVariables.CurrentUser.v_name
                                       , PublicVariables.CurrentUser.v_no, SelectMemModelData.CardNo);

                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.EmpOperate, couponFailLog);

                    return;
                }

                #endregion
            }
            catch (Exception exce)
            {
                // An exception at any step is shown as a prompt to check the member's accounts and
                // logged with the inner message when present.
                MessageBoxHelper.Show("会员消费撤销异常，请检查会员账目！", "提示");

                string msg = exce.InnerException == null ? exce.Message : exce.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "会员消费撤销异常：" + msg, exce);
            }
        }

        /// <summary>
        /// 撤销每条记录根据会员归属账目查出此次会员消费账目归属的会员员工记录
        /// </summary>
        private void RevMemberCommssionRecord(int pk,int type,string ddno)
        {
            // Loads the commission rows correlated with pk and type, and adds a copy of each in
            // which the goods amount, the goods total money and the money are negated, while the
            // commission money, rate money, goods price and rate are copied unchanged. The
            // operator and time come from the current user and now, and ddno becomes the order
            // number. Type 1 comes from money reversals, while 2 and 3 come from timed reversals,
            // matching the filters used when building rows.
            var lstCr = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEommissionRecordCorrelatePkModelList( pk, type);
            foreach (var model in lstCr)
            {
                GarviTro.emp_commission_record mdoelNew = new GarviTro.emp_commission_record();
                mdoelNew.f_commission_money = model.f_commission_money;
                mdoelNew.f_commission_rate_money = model.f_commission_rate_money;
                mdoelNew.f_goods_amount = -model.f_goods_amount;
                mdoelNew.f_goods_money = model.f_goods_money;
                mdoelNew.f_goods_total_money = -model.f_goods_total_money;
                mdoelNew.i_commission_rate = model.i_commission_rate;
                mdoelNew.f_money = -model.f_money;
                mdoelNew.i_commission_way = model.i_commission_way;
                mdoelNew.v_goods_name = model.v_goods_name;
                mdoelNew.i_commission_kind = model.i_commission_kind;
                mdoelNew.i_commission_rate = model.i_commission_rate;
                mdoelNew.i_operation_type = model.i_operation_type;
                mdoelNew.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                mdoelNew.t_create_time = DateTime.Now;
                mdoelNew.v_mem_name = model.v_mem_name;
                mdoelNew.v_mem_no = model.v_mem_no;
                mdoelNew.v_mem_type_name = model.v_mem_type_name;
                mdoelNew.v_mem_type_no = model.v_mem_type_no;
                mdoelNew.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                mdoelNew.v_staff_name = model.v_staff_name;
                mdoelNew.v_staff_no = model.v_staff_no;
                mdoelNew.i_staff_pk = model.i_staff_pk;
                mdoelNew.i_delete = 0;
                mdoelNew.v_dd_no = ddno;
                mdoelNew.i_correlate_type = type;
                mdoelNew.i_correlate_pk = pk;
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddEommissionRecord(mdoelNew);
                // Each new row is passed to AddEmpCommissionRecord by its pk, so
                // AddEommissionRecord has to run first.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddEmpCommissionRecord(mdoelNew.pk);

            }
            // The success message is shown even when no commission rows matched.
            MessageBoxHelper.Show("销毁当次员工归属记录成功！", "提示");
        }

        /// <summary>
        /// 会员停车撤销：
        /// 1、查出属于此次充值的会员账目记录保存为撤销账目
        /// 2、将此次充值的会员账目记录的撤销状态更新为已经撤销
        /// 3、将此次充值的会员账目变动记录保存为撤销账目
        /// 4、更新会员时次
        /// 5、根据会员归属账目查出此次充值的会员员工归属记录，并保存为撤销记录
        /// 6、操作人员操作记录
        /// </summary>
        /// <param name="MemItemRecord"></param>
        //会员停车撤销
        private void RevocationRechargeTime(GarviTro.mem_recharge_time_record MemItemRecord)
        {
            // Like Revocation, this unlocks before any check, so the unlock runs even when the
            // reversal is refused.
            VeltaVia.Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();

            // Uses the same revocation-type guard as Revocation: only 0 can be reversed.
            if (MemItemRecord.i_revocation_type != 0)
            {
                MessageBoxHelper.Show("已经撤销无需重复撤销！", "提示");
                return;
            }

            // Timed records with the pay kind name "帐户金额" or pay kind 15 are refused the same way
            // as money records.
            if (MemItemRecord.v_pay_kind_name == "帐户金额" || MemItemRecord.i_pay_kind == 15)
            {
                MessageBoxHelper.Show("该笔充值已经被撤销过，改充值不需要再撤销", "提示");
                return;
            }

            VeltaVia.Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();

            // Unlike Revocation, the member is fetched fresh by number rather than taken from
            // m_MemDateLists.
            GarviTro.mem_data item = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByNo(MemItemRecord.v_hy_no);

                if (!Modules.MemberManager.MemberManager.Instance.checkMemberUseStatus(item))
                {
                    return;
                }

                if (!Modules.MemberManager.MemberManager.IsWebMemberInfo(ref item))
                {
                    return;
                }
                if (item != null)
                {
                    // The member status check with EMemberStatus.ChargeTimes can stop the reversal
                    // here; it is skipped when the member is null.
                    if (!Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(item.v_no, item.v_card_no, EMemberStatus.ChargeTimes))
                    {
                        return;
                    }
                }

                // lstRd holds the original record's detail rows, and lstItd holds the member's
                // current per-item counts, which are matched by goods number, card number and
                // type.
                List<GarviTro.mem_recharge_time_detail_record> lstRd =
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.
                GetModelListRechargeTimeCorrelatePkDetail(MemItemRecord.pk);
                List<GarviTro.mem_items_time_data> lstItd =
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.
                GetMemModelListItemsTimeData(MemItemRecord.v_hy_no);

                //检查卡内项目剩余次数是否足够撤销
                foreach (GarviTro.mem_recharge_time_detail_record detail in lstRd)
                {
                    // If the original granted 10 uses of an item and 4 remain, 10 > 4 and the
                    // reversal is refused. Details with no matching held item pass this check and
                    // are skipped later when counts are updated.
                    GarviTro.mem_items_time_data itd = lstItd.FirstOrDefault(e =>
                        e.v_good_no == detail.v_good_no && e.v_card_no == detail.v_card_no && e.i_type == detail.i_type);
                    if (itd != null && detail.i_good_time > itd.i_total_time)
                    {
                        string msg = string.Format("项目【{0}】剩余次数不足，不能撤销", detail.v_good_name);
                        MessageBoxHelper.Show(msg, "提示");
                        return;
                    }
                }

                //撤销记录
                GarviTro.mem_recharge_time_record reversalRecord = new GarviTro.mem_recharge_time_record();
                // The reversal header copies the member, card, pay kind and i_type from the
                // original, negates the money, and takes the operator, time and a new order number
                // from now.
                reversalRecord.i_pay_kind = MemItemRecord.i_pay_kind;
                reversalRecord.f_pay_money = -MemItemRecord.f_pay_money;
                reversalRecord.t_pay_time = DateTime.Now;
                reversalRecord.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                reversalRecord.i_type = MemItemRecord.i_type;
                reversalRecord.v_dd_no = CommonFunction.getUniquenessIDString();
                reversalRecord.v_card_no = MemItemRecord.v_card_no;
                reversalRecord.v_hy_lx_name = MemItemRecord.v_hy_lx_name;
                reversalRecord.v_hy_lx_no = MemItemRecord.v_hy_lx_no;
                reversalRecord.v_hy_name = MemItemRecord.v_hy_name;
                reversalRecord.v_hy_no = MemItemRecord.v_hy_no;
                reversalRecord.v_pay_kind_name = MemItemRecord.v_pay_kind_name;
                GarviTro.emp_shift shift = PublicVariables.CurrentShiftModel;
                if (shift != null)
                {
                    reversalRecord.i_jb_pk = shift.pk;
                    reversalRecord.v_jb_name = shift.v_jiaoban_name;
                }
                reversalRecord.i_delete = 0;
                reversalRecord.i_revocation_type = 2;  //记录是撤销 (2: the reversal record, the one the cloud upload sends with v_past_dd_no)

                // total sums the negated detail times, so details of 10 and 5 give -15. Each
                // detail must have a time value, or .Value throws.
                int total = 0;
                List<GarviTro.mem_recharge_time_detail_record> reversedDetails =
                    new List<GarviTro.mem_recharge_time_detail_record>();
                foreach (GarviTro.mem_recharge_time_detail_record detail in lstRd)
                {
                    GarviTro.mem_recharge_time_detail_record reversedDetail =
                        new GarviTro.mem_recharge_time_detail_record();

                    reversedDetail.v_good_no = detail.v_good_no;
                    reversedDetail.i_good_pk = detail.i_good_pk;
                    //撤销后的i_good_time为相反的值
                    reversedDetail.i_good_time = -detail.i_good_time;
                    reversedDetail.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                    reversedDetail.t_create_time = DateTime.Now;
                    reversedDetail.v_card_no = detail.v_card_no;
                    reversedDetail.v_good_name = detail.v_good_name;
                    reversedDetail.v_good_no = detail.v_good_no;
                    reversedDetail.v_good_type_name = detail.v_good_type_name;
                    reversedDetail.v_hy_no = detail.v_hy_no;
                    reversedDetail.v_mark = detail.v_mark;
                    reversedDetail.v_mem_name = detail.v_mem_name;
                    reversedDetail.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                    reversedDetail.i_type = detail.i_type;
                    // i_delete is copied from the original detail, while the header above sets it
                    // to 0.
                    reversedDetail.i_delete = detail.i_delete;
                    reversedDetails.Add(reversedDetail);
                    total += reversedDetail.i_good_time.Value;
                }

                // The member's total times are lowered in memory only, so 40 with a total of -15
                // becomes 25.
                item.i_total_time += total;
                string dd = MemItemRecord.v_dd_no;

                // The original's order number is passed along with the reversal header and
                // details. If the call returns false, the method returns before any local write.
                if (!Modules.MemberManager.MemberManager.IsUpdateMemberProfileTime(item, reversalRecord, reversedDetails, total, dd))
                {
                    return;
                }
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddRechargeTimeRecord(reversalRecord);
                foreach (GarviTro.mem_recharge_time_detail_record reversedDetail in reversedDetails)
                {
                    // Detail rows can only be linked to the reversal record after
                    // AddRechargeTimeRecord has run, because reversalRecord.pk is read from that record.
                    reversedDetail.i_correlate_pk = reversalRecord.pk;
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddRechargeTimeDetail(reversedDetail);

                    // Each matched held item has the negative time added, so 7 minus 5 leaves 2,
                    // and is stamped with the current operator before it is saved.
                    GarviTro.mem_items_time_data itd = lstItd.FirstOrDefault(e =>
                        e.v_good_no == reversedDetail.v_good_no && e.v_card_no == reversedDetail.v_card_no && e.i_type == reversedDetail.i_type);
                    if (itd != null)
                    {
                        itd.i_total_time = itd.i_total_time + reversedDetail.i_good_time;
                        itd.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                        itd.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;

                        GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateItemsTimeData(itd);
                    }
                }

                // The upload reads reversalRecord.pk, so it runs after the header and details have
                // been added.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileTime(reversalRecord.pk);
                MemItemRecord.i_revocation_type = 1;  //原记录已经被撤销 (1: the original record; 0 is not revoked)
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateRechargeTimeRecord(MemItemRecord);

                // Saves the member's total times that were lowered above.
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemTimes(item);

                // i_type 0 reverses commissions with correlate type 2. Any other type is handled
                // as a package: the package rows are negated first and then commissions with
                // correlate type 3. Both branches log using SelectMemModelData.CardNo.
                if (MemItemRecord.i_type == 0)
                {
                    RevMemberCommssionRecord(MemItemRecord.pk, 2,MemItemRecord.v_dd_no);

                    string str = string.Format("撤销会员卡停车操作：\n" +
                        "操作人员【{0}】：工号【{1}】\n" +
                        "将会员卡号【{2}】的充值停车记录执行撤销", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectMemModelData.CardNo);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.EmpOperate, str);
                }
                else
                {
                    //撤销会员卡套餐记录
                    MemPackageRecordRevocation(MemItemRecord, reversalRecord);
                    RevMemberCommssionRecord(MemItemRecord.pk, 3,MemItemRecord.v_dd_no);

                    string str = string.Format("撤销会员卡舞蹈操作：\n" +
                        "操作人员【{0}】：工号【{1}】\n" +
                        "将会员卡号【{2}】的充值舞蹈记录执行撤销", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectMemModelData.CardNo);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.EmpOperate, str);
                }
        }


        /// <summary>
        /// 会员产康撤销：将此次充值的会员套餐记录保存为撤销记录
        /// </summary>
        /// <param name="MemItemRecord"></param>
        /// <param name="RevItemRecord"></param>
        private void MemPackageRecordRevocation(GarviTro.mem_recharge_time_record MemItemRecord, GarviTro.mem_recharge_time_record RevItemRecord)
        {
                // Copies each package row linked to the original's pk into a new row linked to
                // RevItemRecord.pk, with the package time negated and the now-total set to 0.
                // RevItemRecord's pk is read, so this has to be called after
                // AddRechargeTimeRecord, as RevocationRechargeTime does.
                List<GarviTro.mem_recharge_package_record> MemPack = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetModelListRechargePackageCorrelatePkDetail(MemItemRecord.pk);
                GarviTro.mem_recharge_package_record model = null;
                foreach (GarviTro.mem_recharge_package_record models in MemPack)
                {
                    model = new GarviTro.mem_recharge_package_record();
                    model.v_mark = models.v_mark;
                    model.i_correlate_pk = RevItemRecord.pk;
                    model.i_delete = 0;
                    model.i_now_total_time = 0;
                    model.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                    model.i_package_pk = models.i_package_pk;
                    model.i_package_time = -models.i_package_time;
                    model.t_create_time = DateTime.Now;
                    model.v_card_no = models.v_card_no;
                    model.v_hy_no = models.v_hy_no;
                    model.v_mem_name = models.v_mem_name;
                    model.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                    model.v_package_name = models.v_package_name;
                    model.v_package_no = models.v_package_no;
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddRechargePackageDetail(model);
                }
        }

        /// <summary>
        /// 重新打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRePrint_Click(object sender, RoutedEventArgs e)
        {
            // Reprinting needs a selected row; unlike a reversal, it asks for no confirmation and
            // runs immediately on the calling thread.
            if (SelectMemModelData == null)
            {
                MessageBoxHelper.Show("请选择其中一项", "提示");
                return;
            }

            string reviType = SelectMemModelData.Revocation;
            GarviTro.mem_recharge_record item = SelectMemModelData.MemRecord;
            GarviTro.mem_recharge_time_record timeRecord = SelectMemModelData.MemItemRecord;

            switch (reviType)
            {
                case "消费":
                    {
                        // For money rows, a dictionary is built with the record, the member looked
                        // up by card number, Type 0 and IsHaveRechageSend true. It is serialized
                        // to JSON for MemReChagePrint.
                        Dictionary<string, object> obj = new Dictionary<string, object>();
                        obj.Add("Item", item);
                        obj.Add("MemberInfo", GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel( item.v_card_no));
                        obj.Add("Type", 0);
                        obj.Add("IsHaveRechageSend", true);
                        PrintManager.MemReChagePrint(JsonHelper.ToJson(obj));

                        break;
                    }
                case "停车":
                    {
                        //会员停车重新打印
                        PaymentRevocationRechargeTime(timeRecord);
                        break;
                    }
                case "产康":
                    {
                        //产康重新打印
                        PaymentPackage(timeRecord);
                        break;
                    }
                default:
                    break;
            }
            // The reprint log entry is written for every selected row, even when the label matched
            // no case and nothing was printed.
            string str = string.Format("重新打印会员盈余数据：\n" +
                                       "操作人员【{0}】：工号【{1}】\n" +
                                       "将会员卡号【{2}】的上笔会员盈余记录【{3}】元重新打印", PublicVariables.CurrentUser.v_name
                                       , PublicVariables.CurrentUser.v_no, SelectMemModelData.CardNo, SelectMemModelData.CzMoney);

            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.EmpOperate, str);
        }



        /// <summary>
        /// 会员停车小票打印流程：
        /// 1、查询该次充值会员的会员停车项目明细
        /// 2、打印停车小票
        /// </summary>
        /// <param name="MemItemRecord"></param>
        public void PaymentRevocationRechargeTime(GarviTro.mem_recharge_time_record MemItemRecord)
        {
            // Builds the ticket model from the record and the current operator. A null payment
            // becomes 0, while t_pay_time must have a value or .Value throws.
            VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.RechargeTimeModel model = new RechargeTimeModel();
            model.MemCardNo = MemItemRecord.v_card_no;
            model.MemName = MemItemRecord.v_hy_name;
            model.MemTypeName = MemItemRecord.v_hy_lx_name;
            model.Operator = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            if (MemItemRecord.f_pay_money != null)
            {
                model.Money = MemItemRecord.f_pay_money.Value;
            }
            else
            {
                model.Money = 0;
            }
            model.PayName = MemItemRecord.v_pay_kind_name;
            model.DateTime = MemItemRecord.t_pay_time.Value;
            model.Remark = MemItemRecord.v_mark;

            model.IsPatchwork = true;

            ElmeVia.Models.Model.RechargeTimeItemModel item = null;

            // Each detail row of the record becomes a ticket item. ItemTime needs a value, while
            // ItemTotalTime is set only when i_now_total_time is present.
            List<GarviTro.mem_recharge_time_detail_record> lstRrd =
            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.
            GetModelListRechargeTimeCorrelatePkDetail(MemItemRecord.pk);
            foreach (GarviTro.mem_recharge_time_detail_record detail in lstRrd)
            {
                item = new ElmeVia.Models.Model.RechargeTimeItemModel();
                item.ItemName = detail.v_good_name;
                item.ItemTime = detail.i_good_time.Value;
                if (detail.i_now_total_time != null)
                {
                    item.ItemTotalTime = detail.i_now_total_time.Value;
                }
                model.RechargeTimeItemModelList.Add(item);
            }


            // The model is serialized to JSON and passed to MemReChageTimePrint.
            PrintManager.MemReChageTimePrint(JsonHelper.ToJson(model));
        }


        /// <summary>
        /// 会员产康小票打印流程：
        /// 1、查询该次充值的会员套餐明细
        /// 2、查询该次充值的会员套餐对应的套餐详情明细
        /// 3、打印会员产康小票
        /// </summary>
        /// <param name="MemItemRecord"></param>
        public void PaymentPackage(GarviTro.mem_recharge_time_record MemItemRecord)
        {
            // Builds the package ticket from the record the same way as the parking ticket,
            // including the 0 default for a null payment.
            VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageModel model = new VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageModel();
            model.MemCardNo = MemItemRecord.v_card_no;
            model.MemName = MemItemRecord.v_hy_name;
            model.MemTypeName = MemItemRecord.v_hy_lx_name;
            model.Operator = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            if (MemItemRecord.f_pay_money != null)
            {
                model.Money = MemItemRecord.f_pay_money.Value;
            }
            else
            {
                model.Money = 0;
            }
            model.PayName = MemItemRecord.v_pay_kind_name;
            model.DateTime = MemItemRecord.t_pay_time.Value;
            model.Remark = MemItemRecord.v_mark;
            model.IsPatchwork = true;

            // The item list is created here so package items can be added in the loop below.
            model.RechargeTimeItemModelList = new List<VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageItemModel>();

            VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageItemModel item = null;

            // These are the package rows linked to the record's pk; each one becomes a ticket item
            // with its own list of detail lines.
            List<GarviTro.mem_recharge_package_record> lstRpr =
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetModelListRechargePackageCorrelatePkDetail(MemItemRecord.pk);
            //打印会员充值套餐
            List<GarviTro.mem_recharge_time_detail_record> lstRpdr = null;
            foreach (GarviTro.mem_recharge_package_record packageRecord in lstRpr)
            {
                item = new VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageItemModel();
                // The package name is prefixed with "套餐名称:", and i_package_time must have a value.
                item.ItemName = "套餐名称:" + packageRecord.v_package_name;
                item.ItemTime = packageRecord.i_package_time.Value;
                
                item.PackageDetailsItemModelList = new List<VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageDetailsItemModel>();
                //打印会员充值套餐对应的套餐详情
                lstRpdr =
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.
                    GetModelListRechargeTimeCorrelatePackagePkDetail(packageRecord.i_correlate_pk.Value, packageRecord.i_package_pk.Value);

                VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageDetailsItemModel detailItem = null;
                // Detail rows are fetched by the package row's correlate pk and package pk. Here
                // i_now_total_time must have a value, unlike on the parking ticket, where it is
                // optional.
                foreach (GarviTro.mem_recharge_time_detail_record detail in lstRpdr)
                {
                    detailItem = new VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint.PackageDetailsItemModel();
                    detailItem.ItemDetailsName =  detail.v_good_name;
                    detailItem.ItemDetailsTime = detail.i_good_time.Value;
                    detailItem.ItemDetailsTotalTime = detail.i_now_total_time.Value;
                    item.PackageDetailsItemModelList.Add(detailItem);
                }
                model.RechargeTimeItemModelList.Add(item);
            }

            // The finished model is serialized to JSON and passed to MemReChagePackagePrint.
            PrintManager.MemReChagePackagePrint(JsonHelper.ToJson(model));
        }

    }
}
