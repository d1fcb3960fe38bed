/*
 * Records a batch "recharge by count" (service-item times) for a list of members. The caller fills
 * m_memlists and m_selectMemType before showing the window, and Loaded reloads member settings and
 * shows the type name and head count. The select dialog returns a header template, the chosen
 * items and staff commission entries. Save checks them, may open a payment form for the combined
 * amount, then saves each member in its own transaction with a header record, detail rows,
 * item-time balances, the new member total, logs and commission rows. The first member also builds
 * the receipt model and, when upload is allowed, triggers the web-service call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.ZenrarenPayManager;
using ElmeVia.Modules.SMSFunction;
using System.Data.Entity.Infrastructure;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.PrintManagerHelper;
using QuaviNex.Common;
using static QuaviNex.Common.SoftVersion;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// BatchMemberRechargeTimeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchMemberRechargeTimeWindow : WindowBase
    {
        public BatchMemberRechargeTimeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Items chosen in the select dialog. Each member's header f_money is the sum of
        /// f_retail_price × i_recharge_count over this list, and each item becomes one detail row
        /// per member. The whole list is replaced when the dialog returns true.
        /// </summary>
        public List<MemberCharge.GoodItemInfo> m_SelectItemInfo = new List<MemberCharge.GoodItemInfo>();
        /// <summary>
        /// Header template filled by the select dialog. Its pay money, pay kind, pay time and
        /// remark are copied into every member's own record. While it is null, save returns without
        /// any message.
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;
        /// <summary>
        /// Set by the caller. Loaded shows its v_name, and it is passed to the web-service batch
        /// update for the first member.
        /// </summary>
        public mem_type m_selectMemType = null;
        /// <summary>
        /// Staff commission entries from the select dialog. They are turned into
        /// emp_commission_record rows for every member only when the employee-commission setting
        /// equals "1".
        /// </summary>
        ObservableCollection<empCommissionModel> EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();

        /// <summary>
        /// Built from the first member during save and serialized to JSON when a receipt is
        /// printed. initUiStatus sets it back to null.
        /// </summary>
        RechargeTimeModel containerPrintModel = null;//打印数据封装所用

        /// <summary>
        /// Members to recharge, filled by the caller. Each gets its own header, detail and
        /// commission rows, and m_memlists[0] also drives the receipt and the upload.
        /// </summary>
        public List<mem_data> m_memlists = new List<mem_data>();

        /// <summary>
        /// Settings are reloaded before anything else, because save later reads the commission keys
        /// through MemberManagerParameterSetting.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //获取参数设置信息
            GetMemberManagerParameterSetting();

            // Discards any item list, header template or receipt model present before the window
            // loaded.
            initUiStatus();

            if (m_selectMemType != null)
            {
                zenrarenTextBoxExMemberTypeName.Text = m_selectMemType.v_name;
            }

            // The head count is the member count. With a null or empty list the text box is left
            // as it was.
            if (m_memlists != null && m_memlists.Count > 0)
            {
                zenrarenTextBoxExPeople.Text = m_memlists.Count().ToString();
            }
        }

        /// <summary>
        /// 调出静态变量里的会员设置参数到静态变量类私有成员里
        /// </summary>
        private void GetMemberManagerParameterSetting()
        {
            // A failed reload is only logged, so the window still opens.
            try
            {
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
            }
            catch (Exception exception)
            {
                // Prefers the inner exception's message when one exists, since wrapped data-access
                // errors usually carry the useful text there.
                string message = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "后台读档异常：" + message, exception);
            }
        }

        /// <summary>
        /// 初始化控件状态
        /// </summary>
        private void initUiStatus()
        {
            // Clears the selection state that save depends on, so after this call save stops at
            // its first validation.
            containerPrintModel = null;
            m_SelectItemInfo.Clear();
            zenrarenDataGrid.ItemsSource = null;
            m_memRechargeTimeRecordModel = null;
        }

        /// <summary>
        /// 重置控件状态并显示保存按钮
        /// </summary>
        private void FreshStatus(FenteTia.Controls.Buttons.ZenrarenButtonSave btnSave)
        {
            // Resets the selection, then shows the save button again. A null button means only the
            // reset happens.
            initUiStatus();

            if (btnSave != null)
            {
                btnSave.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 打印设置
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ZenrarenButtonBase_LaserPrint(object sender, RoutedEventArgs e)
        {
            // Opens the print settings as a modal dialog owned by this window. Nothing is read
            // back from it here.
            MemberPrintSettingWindow giftSettingWindow = new MemberPrintSettingWindow()
            {
                Owner = this
            };
            giftSettingWindow.ShowDialog();
        }


        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Shows 1-based row numbers: the row at index 0 gets header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 选择服务项目
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void BtnSelectSp_Click(object sender, RoutedEventArgs e)
        {
            // Members must exist before items can be chosen.
            if (m_memlists == null || m_memlists.Count == 0)
            {
                //先选择会员
                MessageBoxHelper.ShowWarning("请选择会员！");
                return;
            }

            VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.SelectServicesProjectWindow selectServicesProjectWindow = new Views.BackgroundViews.MemberManagement.MemberCharge.SelectServicesProjectWindow();
            // Edit mode is used when any earlier selection exists. The dialog then receives
            // references to this window's own header, item list and commission list, not copies,
            // so it can prefill them.
            if (m_memRechargeTimeRecordModel != null || (m_SelectItemInfo != null && m_SelectItemInfo.Count > 0) || (EmpCommissionRecordList != null && EmpCommissionRecordList.Count > 0))
            {
                selectServicesProjectWindow.EmpCommissionRecordList = EmpCommissionRecordList;
                selectServicesProjectWindow.m_SelectItemInfo = m_SelectItemInfo;
                selectServicesProjectWindow.m_memRechargeTimeRecordModel = m_memRechargeTimeRecordModel;
                selectServicesProjectWindow.isEdit = true;
            }
            else
            {
                selectServicesProjectWindow.isEdit = false;
            }

            selectServicesProjectWindow.Owner = this;
            selectServicesProjectWindow.ShowDialog();
            // Results are taken over only when the dialog closes with true. Otherwise the earlier
            // selection stays.
            if (selectServicesProjectWindow.DialogResult.Value)
            {
                m_memRechargeTimeRecordModel = selectServicesProjectWindow.m_memRechargeTimeRecordModel;
                m_SelectItemInfo = selectServicesProjectWindow.m_SelectItemInfo;
                EmpCommissionRecordList = selectServicesProjectWindow.EmpCommissionRecordList;
                // Setting ItemsSource to null first makes the grid rebind even when the same List
                // instance comes back, since a plain List raises no change notifications.
                zenrarenDataGrid.ItemsSource = null;
                zenrarenDataGrid.ItemsSource = m_SelectItemInfo;
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order: members, then items, then the header template. Only the
            // last one fails without a message.
            if (m_memlists == null || m_memlists.Count == 0)
            {
                //先选择会员
                MessageBoxHelper.ShowWarning("请选择会员！");
                return;
            }
            if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                //没有选择服务项目
                MessageBoxHelper.ShowWarning("请设置服务项目！");
                return;
            }
            if(m_memRechargeTimeRecordModel == null)
            {
                return;
            }

            // On success the receipt and SMS are handled and the window closes. On failure it
            // stays open with its selection intact.
            bool IsSuccess = SaveMemberInformation();
            if (IsSuccess)
            {
                // IsChecked is a nullable bool, so an indeterminate box counts as unchecked.
                if (zenrarenCheckBoxPrintVoucher.IsChecked == true)
                {
                    //打印小票
                    PrintManager.MemBatchRechageTimePrint(JsonHelper.ToJson(containerPrintModel));
                }
                // This filtered list (members with i_send_sms == 0 and a mobile number) only
                // decides whether to send. The whole m_memlists is passed to the SMS call.
                List<mem_data> listmems = m_memlists.Where(mem => mem.i_send_sms == 0 && !string.IsNullOrEmpty(mem.v_mobile)).ToList();
                if (listmems != null && listmems.Count > 0)
                {
                    SMSFunctionManager.SendSMSNofityForRechargeTime(m_memlists, m_memRechargeTimeRecordModel);
                }

                MessageBoxHelper.ShowSuccess("保存成功！");
                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowWarning("保存失败！");
            }
        }

        /// <summary>
        /// 保存会员信息
        /// </summary>
        /// <returns>System.Boolean.</returns>
        private bool SaveMemberInformation()
        {
            // goods_amount is the quantity written on each commission row. rate turns a money
            // ratio into a percentage.
            int goods_amount = 1;
            int rate = 100;
            bool flag = false;
            bool allSaved = true;
            // One document number is generated up front. It serves as the payment bill number and
            // as the first member's document number.
            string uniqueValue = Modules.Common.CommonFunction.getUniquenessIDString();
            //该支付方式需要弹出支付窗口，支付金额为充值金额*人数
            if (m_memRechargeTimeRecordModel.i_pay_kind == 15)
            {
                // The payment form charges per-member pay money times the member count, for
                // example 50 × 4 = 200. f_pay_money must have a value here. A failed or cancelled
                // payment returns false before any record is written.
                if (!showPayMoneyWindow(m_memRechargeTimeRecordModel.f_pay_money.Value * m_memlists.Count, uniqueValue))
                {
                    //退出充值操作，重新设置
                    return flag;
                }
            }

            // Each member gets its own context and transaction, so members already committed stay
            // saved when a later one fails.
            foreach (mem_data item in m_memlists)
            {
                mem_recharge_time_record recharge_time_record = new mem_recharge_time_record();
                // The flag is reset for each member. Only a successful SaveChanges sets it, and the
                // value returned is true only when every member was saved.
                flag = false;
                using (var dbContext = new zenraren_vip_proEntitiesConn())
                {
                    using (DbContextTransaction dbContextTransaction = dbContext.Database.BeginTransaction())
                    {

                        try
                        {
                            // Each member after the first gets a fresh document number; the first
                            // keeps the payment bill number. That number ties the member's header
                            // record to its commission rows.
                            if (item != m_memlists[0])
                            {
                                uniqueValue = Modules.Common.CommonFunction.getUniquenessIDString();
                            }
                            // Every member gets the template's full pay money; it is not divided
                            // across the batch.
                            recharge_time_record.f_pay_money = m_memRechargeTimeRecordModel.f_pay_money;
                            recharge_time_record.i_pay_kind = m_memRechargeTimeRecordModel.i_pay_kind;
                            recharge_time_record.v_pay_kind_name = m_memRechargeTimeRecordModel.v_pay_kind_name;
                            recharge_time_record.t_pay_time = m_memRechargeTimeRecordModel.t_pay_time;
                            recharge_time_record.v_mark = m_memRechargeTimeRecordModel.v_mark;
                            recharge_time_record.i_operator_pk = PublicVariables.CurrentUser.pk;
                            recharge_time_record.i_type = 0; // 充次（与 RechargeTimeWindow 相同）
                            recharge_time_record.v_card_no = item.v_card_no;
                            recharge_time_record.v_hy_lx_name = item.v_hy_lx_name;
                            recharge_time_record.v_hy_lx_no = item.v_hy_lx_no;
                            recharge_time_record.v_hy_name = item.v_name;
                            recharge_time_record.v_hy_no = item.v_no;
                            recharge_time_record.v_operator_name = PublicVariables.CurrentUser.v_name;
                            // List-price total per member. For example, items 20 × 5 and 30 × 2
                            // give 100 + 60 = 160.
                            recharge_time_record.f_money = m_SelectItemInfo.Sum(e => e.f_retail_price * e.i_recharge_count);
                            recharge_time_record.v_dd_no = uniqueValue;
                            recharge_time_record.i_zenraren_status = 0; // 未支付
                            emp_shift shift = PublicVariables.CurrentShiftModel;
                            // Without a current shift, the shift fields are left unset.
                            if (shift != null)
                            {
                                recharge_time_record.i_jb_pk = shift.pk;
                                recharge_time_record.v_jb_name = shift.v_jiaoban_name;
                            }
                            recharge_time_record.i_delete = 0;
                            recharge_time_record.i_revocation_type = 0;
                            // Written through MemberProfileManager, outside dbContext, so the
                            // rollback below does not cover it. Its pk is then used as
                            // i_correlate_pk by the detail and commission rows.
                            MemberProfileManager.Instance.AddRechargeTimeRecord(recharge_time_record);

                            // Only the first member fills the receipt. Amount is the head count,
                            // and the name and money are that one member's values. Missing pay
                            // money prints as 0.
                            if (item == m_memlists[0])
                            {
                                containerPrintModel = new RechargeTimeModel();
                                containerPrintModel.Amount = m_memlists.Count;
                                containerPrintModel.MemName = recharge_time_record.v_hy_name;
                                containerPrintModel.MemTypeName = recharge_time_record.v_hy_lx_name;
                                containerPrintModel.Operator = PublicVariables.CurrentUser.v_name;
                                if (recharge_time_record.f_pay_money.HasValue)
                                {
                                    containerPrintModel.Money = recharge_time_record.f_pay_money.Value;
                                }
                                else
                                {
                                    containerPrintModel.Money = 0;
                                }

                                containerPrintModel.PayName = recharge_time_record.v_pay_kind_name;
                                containerPrintModel.DateTime = DateTime.Now;
                                containerPrintModel.Remark = recharge_time_record.v_mark;
                            }
                            
                            // listRecords collects only the detail rows actually added, for the
                            // upload. totalTime sums their counts.
                            List<mem_recharge_time_detail_record> listRecords = new List<mem_recharge_time_detail_record>();
                            int totalTime = 0;
                            ElmeVia.Models.Model.RechargeTimeItemModel containerItemModel = null;
                            string itemsList = "";
                            foreach (MemberCharge.GoodItemInfo itemInfo in m_SelectItemInfo)
                            {
                                mem_recharge_time_detail_record detail_record = new mem_recharge_time_detail_record();
                                detail_record.v_good_no = itemInfo.v_no;
                                detail_record.i_good_pk = itemInfo.pk;
                                detail_record.i_good_time = itemInfo.i_recharge_count;
                                detail_record.i_operator_pk = PublicVariables.CurrentUser.pk;
                                detail_record.t_create_time = DateTime.Now;
                                detail_record.v_card_no = item.v_card_no;
                                detail_record.v_good_name = itemInfo.v_name;
                                detail_record.v_good_type_name = itemInfo.v_type_name;
                                detail_record.v_hy_no = item.v_no;
                                detail_record.v_mark = itemInfo.v_mark;
                                detail_record.v_mem_name = item.v_name;
                                detail_record.v_operator_name = PublicVariables.CurrentUser.v_name;
                                detail_record.i_type = 0; // 充次（与 RechargeTimeWindow 相同）
                                detail_record.i_delete = 0;
                                detail_record.f_price = itemInfo.f_retail_price;
                                // The actual price is scaled by pay money over list total. With
                                // f_money 160 and pay 120, an item 20 × 5 gets 100 × 0.75 = 75,
                                // and its per-unit price is 75 / 5 = 15. A zero total or zero
                                // count skips the division that would fail.
                                if (recharge_time_record.f_money != 0)      //总金额为0时不计算实际售价
                                {
                                    //设定项目明细的实际售价      用于报表等等带零售价和实际售价的统计里面使用；
                                    detail_record.f_money = itemInfo.i_recharge_count * itemInfo.f_retail_price * (recharge_time_record.f_pay_money / recharge_time_record.f_money);
                                    //设定项目明细的修改价格  用于后台历史查询会员账户操作记录的计数详细使用
                                    if (itemInfo.i_recharge_count != 0)
                                    {
                                        detail_record.f_modify_price = detail_record.f_money / itemInfo.i_recharge_count;
                                    }
                                }
                                detail_record.i_correlate_pk = recharge_time_record.pk;

                                //保存到会员的储值时长表
                                containerItemModel = new ElmeVia.Models.Model.RechargeTimeItemModel();
                                containerItemModel.ItemName = detail_record.v_good_name;
                                containerItemModel.ItemTime = detail_record.i_good_time.Value;
                                bool isExistence = false;//缓存中是否存在
                                // Returns the member's time-balance row for this item. isExistence
                                // tells whether the row already exists: a new row is inserted,
                                // while an existing one is attached and marked Modified so all its
                                // columns are updated. A null result skips the item entirely (no
                                // detail row, no count, no receipt line), though it still appears
                                // in the log text.
                                mem_items_time_data mem_items_time_data =
                                    MemberManager.Instance.GetItemsTimeData(detail_record, item, itemInfo.f_retail_price.Value, ref isExistence);
                                if (mem_items_time_data != null)
                                {
                                    if (!isExistence)           //缓存中不存在
                                    {
                                        dbContext.mem_items_time_data.Add(mem_items_time_data);
                                    }
                                    else
                                    {
                                        dbContext.mem_items_time_data.Attach(mem_items_time_data);
                                        dbContext.Entry(mem_items_time_data).State = EntityState.Modified;
                                    }
                                    // Copies the balance row's i_total_time into the detail row.
                                    detail_record.i_now_total_time = mem_items_time_data.i_total_time.Value;
                                    dbContext.mem_recharge_time_detail_record.Add(detail_record);
                                    if (item == m_memlists[0])
                                    {
                                        // Receipt totals cover the whole batch. For example, 5
                                        // times for 4 members prints 20.
                                        containerItemModel.Amount = m_memlists.Count;         //因为增加了按人数来计算储值次数，赠送次数，所以乘以人数
                                        containerItemModel.ItemTotalTime = detail_record.i_good_time.Value * m_memlists.Count;   //因为增加了按人数来计算储值次数，赠送次数，所以乘以人数
                                        containerPrintModel.RechargeTimeItemModelList.Add(containerItemModel);
                                    }
                                    totalTime += itemInfo.i_recharge_count;
                                    listRecords.Add(detail_record);
                                }
                                itemsList = itemsList + "服务项目：" + itemInfo.v_name + "/编号" + itemInfo.v_no + "充值" + itemInfo.i_recharge_count+"次;";
                            }
                            // The member's overall count rises by the counts of the saved items.
                            // The member entity is attached and marked Modified, so the whole row
                            // is updated in this transaction.
                            item.i_total_time = item.i_total_time + totalTime;     //记录总的储值次数
                            dbContext.mem_data.Attach(item);
                            dbContext.Entry(item).State = EntityState.Modified;
                            // Runs only for the first member and only when upload is allowed. On
                            // failure it deletes this member's header, shows the error and returns
                            // false before commit, and no other member is processed.
                            if (item == m_memlists[0] && WebServiceManager.Instance.isAllowUpload())
                            {
                                string strError = "";
                                flag = WebServiceManager.Instance.BatchUpdateMemberProfileTime(m_selectMemType, recharge_time_record, listRecords, totalTime, ref strError);
                                if (!flag)
                                {
                                    if (recharge_time_record.pk > 0 && !flag)
                                    {//如果boss数据保存失败，则需要将前段的数据清空掉
                                        MemberProfileManager.Instance.DeleteRechargeTimeRecord(recharge_time_record.pk);
                                    }
                                    MessageBoxHelper.ShowWarning(strError);

                                    return flag;
                                }

                            }

                            // Adds the member's new overall count to the text used in the logs and
                            // in the operation record.
                            itemsList = itemsList + "储值后总次数：" + item.i_total_time + "次";
                            string content = string.Format("收银员：{0}[编号{1}]给{2}[编号{3}]储值次数记录：{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                                    item.v_name, item.v_no, itemsList);
                            // The log category depends on the client type: the front client logs
                            // under "后台会员管理", the other four listed types under "会员充值". Any other
                            // type writes no log here.
                            switch (PublicVariables.CurrentClientType)
                            {
                                case ClientType.FrontClient:
                                    SystemLogger.InsertLoggerToSystem("后台会员管理", content, 0);
                                    break;
                                case ClientType.BackClient:
                                    SystemLogger.InsertLoggerToSystem("会员充值", content, 0);
                                    break;
                                case ClientType.PaidTerminalClient:
                                    SystemLogger.InsertLoggerToSystem("会员充值", content, 0);
                                    break;
                                case ClientType.TmallTerminalClient:
                                    SystemLogger.InsertLoggerToSystem("会员充值", content, 0);
                                    break;
                                case ClientType.InternetTerminalClient:
                                    SystemLogger.InsertLoggerToSystem("会员充值", content, 0);
                                    break;
                            }
                            // Receives dbContext along with the paid amount, item text and time
                            // count.
                            MemberManager.Instance.addMemberOperatorRecord(item, MemberProfileManager.MemberOperationType.MemberOperationTypeCCTime, dbContext,
                                    recharge_time_record.f_pay_money.Value, itemsList, 0, 0, 0, totalTime);

                            // A second log entry is always written under "后台会员管理", with the
                            // template's pay money and the current time.
                            string contentRangeTime = string.Format("收银员：{0}[编号{1}]储值次数：{2}；总共使用了：{3}元充值,充值类型：{4}，时间：{5}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                                    itemsList, m_memRechargeTimeRecordModel.f_pay_money, m_memRechargeTimeRecordModel.v_pay_kind_name, DateTime.Now);
                            SystemLogger.InsertLoggerToSystem("后台会员管理", contentRangeTime, 0);

                            List<emp_commission_record> empCommissionRecordList = new List<emp_commission_record>();

                            // Commission rows are built only when this setting equals "1". Entries
                            // with no staff member are skipped.
                            var flagName = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);   //flag已经充当过其他变量名，需重新定义
                            if (flagName == "1")                                  //开启了员工提成
                            {
                                foreach (var tech in EmpCommissionRecordList)
                                {
                                    if (tech == null || tech.empMemModel == null)
                                    {
                                        continue;
                                    }
                                    emp_commission_record commission_record = new emp_commission_record();
                                    commission_record.f_commission_money = tech.fixedMoney;
                                    commission_record.f_commission_rate_money = tech.rateMoney;
                                    commission_record.f_goods_amount = goods_amount;
                                    // The amount actually paid by this member is the commission
                                    // base.
                                    commission_record.f_goods_money = recharge_time_record.f_pay_money.Value;           //以实收作为提成计算的依据
                                    commission_record.f_goods_total_money = commission_record.f_goods_money;
                                    var commissionType = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
                                    // "0" selects fixed commission (way 1). Any other value
                                    // selects rate commission (way 0), where 12 paid on 120 gives
                                    // (12 / 120) × 100 = 10.
                                    if (commissionType == "0")                    //按照定额提成
                                    {
                                        commission_record.f_money = tech.fixedMoney;
                                        commission_record.i_commission_way = 1; // 定额（与 RechargeTimeWindow 相同：1 定额、0 比率）
                                    }
                                    else
                                    {                                               //按照比率提成
                                        commission_record.f_money = tech.rateMoney;
                                        commission_record.i_commission_way = 0;
                                        if (commission_record.f_money == 0 || commission_record.f_goods_money == 0)
                                        {
                                            commission_record.i_commission_rate = 0;
                                        }
                                        else
                                        {
                                            commission_record.i_commission_rate = (int)((commission_record.f_money / commission_record.f_goods_money) * rate);
                                        }
                                    }

                                    commission_record.v_goods_name = "会员开单";
                                    commission_record.i_commission_kind = 2; // 会员开单提成（与 RechargeTimeWindow 相同）
                                    // This overwrites the rate computed above with the entry's own
                                    // rate, truncated to int, for both ways.
                                    commission_record.i_commission_rate = (int)tech.rate;
                                    commission_record.i_operation_type = 1;
                                    commission_record.i_operator_pk = PublicVariables.CurrentUser.pk;
                                    commission_record.t_create_time = DateTime.Now;
                                    commission_record.v_mem_name = item.v_name;
                                    commission_record.v_mem_no = item.v_no;
                                    commission_record.v_mem_type_name = item.v_hy_lx_name;
                                    commission_record.v_mem_type_no = item.v_hy_lx_no;
                                    commission_record.v_operator_name = PublicVariables.CurrentUser.v_name;
                                    commission_record.v_staff_name = tech.empMemModel.v_name;
                                    commission_record.v_staff_no = tech.empMemModel.v_no;
                                    commission_record.i_staff_pk = tech.empMemModel.pk;
                                    commission_record.v_dd_no = uniqueValue;
                                    // Correlation type 2, together with the header pk, links the
                                    // commission row to this member's recharge record.
                                    commission_record.i_correlate_type = 2;      //充值明细作为标识
                                    commission_record.i_correlate_pk = recharge_time_record.pk;
                                    empCommissionRecordList.Add(commission_record);
                                }
                            }

                            if (empCommissionRecordList != null && empCommissionRecordList.Count > 0)
                            {
                                dbContext.emp_commission_record.AddRange(empCommissionRecordList);
                            }
                            // Commit comes only after everything was staged. The commission and
                            // header uploads run after Commit, outside the transaction. Zero
                            // changed rows leaves flag false.
                            int countDb = dbContext.SaveChanges();
                            dbContextTransaction.Commit();

                            if (countDb > 0)
                            {
                                flag = true;
                                WebServiceManager.Instance.batchAddEmpCommissionRecord(empCommissionRecordList);
                                WebServiceManager.Instance.UpdateBossMemberProfileTime(recharge_time_record.pk);
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception rolls back this member's staged rows. It is not
                            // rethrown, and the loop moves on to the next member.
                            dbContextTransaction.Rollback();
                        }
                    }
                }

                // Removes the separately written header when this member's save did not succeed.
                if (recharge_time_record.pk > 0 && !flag)
                {
                    //如果boss数据保存失败，则需要将前段的数据清空掉
                    MemberProfileManager.Instance.DeleteRechargeTimeRecord(recharge_time_record.pk);
                }
                // Later members are still saved after one fails. The return value is false if any
                // member failed, so the UI reports failure even when some members were saved.
                allSaved = allSaved && flag;
            }

            return flag && allSaved;
        }

        /// <summary>
        /// 显示付款窗口
        /// </summary>
        /// <param name="PayMoneySum">支付金额</param>
        /// <param name="uniqueValue">单据流水号</param>
        /// <returns></returns>
        private bool showPayMoneyWindow(decimal PayMoneySum, string uniqueValue)
        {
            // Returns false when the payment form cannot be created or when it reports no
            // successful payment. The bill number passed in becomes the form's currentBillsNo.
            bool flag = true;
            VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.TZXPayFormWindow payFormWindow = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
            if (payFormWindow == null)
            {
                return false;
            }
            //绑定值
            payFormWindow.m_payMoney = PayMoneySum;
            payFormWindow.currentBillsNo = uniqueValue;

            payFormWindow.Owner = this;
            payFormWindow.ShowDialog();

            if (!payFormWindow.isPaySuccess)
            {
                flag = false;
            }
            return flag;
        }


        /// <summary>
        /// 按下esc退出
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void ZenrarenWindowPopUp_KeyEventHandler(object sender, KeyEventArgs e)
        {
            // Escape closes without saving.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void Window_OnClosed(object sender, EventArgs e)
        {

            // Runs on every close, whether or not anything was saved, and releases the fingerprint
            // delegate.
            FingerReaderManager.FreeFingerprintDelegate();
        }
    }
}
