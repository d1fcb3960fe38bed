/*
 * Runs a WPF window that settles the outstanding on-account debt of either a protocol unit or a
 * protocol member, chosen by which constructor builds it. On load it fills the header and payment
 * channels, then builds the open-bill grid in InitBillData, which puts a carried-over pseudo-bill
 * from the owner's last settlement first; the paid-amount box drives a live balance estimate. The
 * confirm button uses cash settlement (SettlePaymentForMoney) when the cached account balance is
 * zero or less, and account settlement (SettlePaymentForAccount) otherwise. Both write a
 * settlement record, rewrite the owner's debt and balance, mark the listed bills settled and can
 * print a 58 mm receipt; the bill grid is then rebuilt. The settlement type, owner object and bill
 * list are instance fields shared by these steps, while the printer name is a static field shared
 * by the print helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using ElmeVia.Models.Model;
using VeltaVia.Modules.PrintHelper;
using QuaviNex.Log;
using FenteTia.Template;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    /// <summary>
    /// SettlementFrm.xaml 的交互逻辑
    /// </summary>
    public partial class SettlementFrm : WindowBase
    {
        #region 构造函数

        /// <summary>
        /// The other constructors chain here and then set p_settlement plus either
        /// m_memProtocolInfo or _MemberInfo; every later method picks one of those two objects
        /// according to p_settlement.
        /// </summary>
        public SettlementFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 结算单位应收帐
        /// </summary>
        /// <param name="info"></param>
        public SettlementFrm(mem_protocol_info info)
            : this()
        {
            // Unit mode reads the account money and the debt through Nullable.Value, so a record
            // with either field null throws InvalidOperationException here; InitBillData reads
            // both again from m_memProtocolInfo later.
            p_settlement = SettleEnum.UnitSettle;
            p_total_money = info.f_account_money.Value;
            p_qk_money = info.f_qk_money.Value;
            m_memProtocolInfo = info;
        }

        /// <summary>
        /// 结算协议会员账户
        /// </summary>
        /// <param name="info"></param>
        public SettlementFrm(mem_data info)
            : this()
        {
            // Member mode takes the total money and the current debt the same way; _MemberInfo is
            // replaced by a freshly loaded copy after each successful member settlement.
            p_settlement = SettleEnum.MemberSettle;
            p_total_money = info.f_total_money.Value;
            p_qk_money = info.f_current_qk_money.Value;
            _MemberInfo = info;
        }

        #endregion 构造函数

        #region Private Property

        private Visibility p_IsBusyVisibility;
        /// <summary>
        /// This bindable busy flag raises the base class property-changed notification from its
        /// setter, so the XAML indicator follows the Visible/Collapsed switching done in
        /// InitSettlementData.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return this.p_IsBusyVisibility; }
            set 
            { 
                this.p_IsBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 支付金额
        /// </summary>
        private decimal p_payment_money = decimal.Zero;

        /// <summary>
        /// 挂账会员的
        /// </summary>
        private mem_data _MemberInfo;

        /// <summary>
        /// 会员类型
        /// </summary>
        private SettleEnum p_settlement;

        /// <summary>
        /// 总金额
        /// </summary>
        private decimal p_total_money = decimal.Zero;

        /// <summary>
        /// 挂账金额
        /// </summary>
        private decimal p_qk_money = decimal.Zero;

        //结算时的账户余额
        private decimal p_pay_money = decimal.Zero;
        //计算支付的预估余额
        private decimal p_yg_pay_money = decimal.Zero;

        /// <summary>
        /// 等待结算账单
        /// </summary>
        private Dictionary<int, decimal> _billDic = new Dictionary<int, decimal>();

        /// <summary>
        /// 等待结算账单YE
        /// </summary>
        private Dictionary<int, decimal> _billYEDic = new Dictionary<int, decimal>();

        /// <summary>
        /// 最终要结算的账单
        /// </summary>
        private List<ElmeVia.Models.Model.ProtocolBillModel> finalBills = new List<ProtocolBillModel>();

        /// <summary>
        /// 结算历史
        /// </summary>
        private List<GarviTro.mem_protocol_bill_settle> settlementItems = new List<mem_protocol_bill_settle>();

        //单位数据
        private GarviTro.mem_protocol_info m_memProtocolInfo = null;

        /// <summary>
        /// This field is static, so one printer name is shared by every open window of this type.
        /// PrintSettlePayment sets it before IdentifyPrintForPage reads it for the margins and
        /// ExecPrintXpsDocument reads it for the queue.
        /// </summary>
        private static string m_memPrinterName = "";

        //刷新数据GRID标识
        private bool m_RefreshDataGridFlag = false;

        /// <summary>
        /// 打印委托
        /// </summary>
        private delegate void EPrintXpsDocumentDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        #endregion Private Property

        #region Event Handle

        /// <summary>
        /// This handler validates the paid amount, asks for confirmation and refuses when both the
        /// debt and the paid amount are zero. It then runs one settlement path and always reloads
        /// the bills, including after a caught failure.
        /// </summary>
        private void tzxButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The parsed value goes straight into p_payment_money, which both settlement methods
            // read as the newly paid cash amount.
            if (!decimal.TryParse(tzxDecimalShiFuPay.Text.Trim(), out p_payment_money))
            {
                MessageBoxHelper.Show("支付金额不是正确的金额数据", "提示:");
            }
            else
            {
                if (!MessageBoxHelper.ShowQuestion("你确定要结账？", "提示:"))
                {
                    return;
                }

                // Only the case where both values are zero is rejected. A zero payment with debt
                // left still proceeds, and in the account path it then settles purely from the
                // balance.
                if (p_qk_money == decimal.Zero && p_payment_money == decimal.Zero)
                {
                    MessageBoxHelper.Show("账单金额不能为0，无法<结算>", "提示:");
                }
                else
                {
                    try
                    {
                        // p_pay_money holds the balance captured by InitBillData (f_account_money
                        // or f_total_money). With no positive balance the money path settles from
                        // the paid cash alone; otherwise the balance is drawn first.
                        if (p_pay_money <= decimal.Zero)
                        {
                            SettlePaymentForMoney();
                        }
                        else
                        {
                            SettlePaymentForAccount();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner exception's message is used when there is one, and the outer
                        // message otherwise; the same text is both logged and shown to the user.
                        string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(SettlementFrm), "tzxButtonAdd_Click: " + msg, ex);
                        MessageBoxHelper.Show("结算失败：" + msg, "提示:");
                    }

                    // The reload reads the owner object that the settlement methods replaced, so
                    // the grid, the debt box and the balance box show the stored result.
                    InitBillData();
                }
            }
        }

        /// <summary>
        /// 初始化账单数据
        /// </summary>
        private void InitBillData()
        {
            // The grid and summary boxes are rebuilt from the current owner object. ItemsSource is
            // cleared first and finalBills is assigned again at the end, so the grid re-reads the
            // list even though it is the same List instance each time.
            try
            {
                tzxDataGridBill.ItemsSource = null;
                finalBills.Clear();

                List<GarviTro.mem_protocol_bill> datas = null;
                mem_protocol_bill prePayBill;

                // Type argument 0 requests unit bills and 1 requests member bills, both looked up
                // by the owner's pk.
                if (p_settlement == SettleEnum.UnitSettle)
                {
                    p_total_money = m_memProtocolInfo.f_account_money.Value;
                    p_qk_money = m_memProtocolInfo.f_qk_money.Value;

                    datas = ProtocolAccountManager.Instance.GetProtocolModelListByType(m_memProtocolInfo.pk, 0);

                    //increase prepay Bill
                    prePayBill = GetPrePayBill();
                    // The carried-over pseudo-bill, when one exists, goes in at index 0 so the
                    // loop below meets it first and seeds the running amount from it.
                    if (prePayBill != null)
                    {
                        datas.Insert(0, prePayBill);
                    }
                    //增加账单预付款的账单播，并且划到最上面

                    tzxTextBoxMoney.Text = m_memProtocolInfo.f_account_money.ToString();
                    tzxDecimalPayMoney.Text = m_memProtocolInfo.f_qk_money.Value.ToString();

                    // The cached balance decides later which settlement path the confirm button
                    // takes.
                    p_pay_money = m_memProtocolInfo.f_account_money.Value;
                }
                else
                {
                    p_total_money = _MemberInfo.f_total_money.Value;
                    p_qk_money = _MemberInfo.f_current_qk_money.Value;

                    datas = ProtocolAccountManager.Instance.GetProtocolModelListByType(_MemberInfo.pk, 1);

                    //increase prepay Bill
                    prePayBill = GetPrePayBill();
                    if (prePayBill != null)
                    {
                        datas.Insert(0, prePayBill);
                    }
                    //增加账单预付款的账单播，并且划到最上面

                    tzxTextBoxMoney.Text = _MemberInfo.f_total_money.ToString();
                    tzxDecimalPayMoney.Text = _MemberInfo.f_current_qk_money.Value.ToString();

                    // This sets the same cached balance as in the unit branch, taken from the
                    // member's total money.
                    p_pay_money = _MemberInfo.f_total_money.Value;
                }

                // This overwrites the debt box already set in either branch with the same
                // p_qk_money value.
                tzxDecimalPayMoney.Text = p_qk_money.ToString();

                // The suggested paid amount is the part of the debt the balance cannot cover.
                // Balance 50 and debt 200 give 150; balance 300 and debt 200 give 0.00; a balance
                // of zero or less suggests the full debt. Setting this text raises the
                // text-changed handler, which recomputes the estimated balance.
                if (p_total_money > 0)
                {
                    tzxDecimalShiFuPay.Text = "0.00";
                    
                    if (p_total_money < p_qk_money)
                    {
                        tzxDecimalShiFuPay.Text = (p_qk_money - p_total_money).ToString();
                    }
                    else
                    {
                        tzxDecimalShiFuPay.Text = "0.00";
                    }
                }
                else
                {
                    tzxDecimalShiFuPay.Text = "0.00";
                    tzxDecimalShiFuPay.Text = p_qk_money.ToString();
                }

                if (datas != null && datas.Count > 0)
                {
                    // _billDic maps a grid row index to the running amount after that row.
                    _billDic.Clear();
                    _billYEDic.Clear();
                    int m = 0;
                    // previousWaitMoney is a running amount that each real bill lowers by its
                    // protocol money. totalnotpay starts at the balance and rises by the same
                    // amounts.
                    decimal previousWaitMoney = 0;
                    decimal totalnotpay = p_total_money;
                    bool isExsitZero = false;
                    foreach (var bill in datas)
                    {
                        //是否预付款
                        if (bill.f_pk == 0)
                        {
                            isExsitZero = true;
                        }

                        //对于非预付款的需要操作
                        if (bill.f_pk != 0)
                        {
                            // Example: a carried-over bill of -30 followed by bills of 100 and 40
                            // gives running values -30, -130 and -170. The last two are stored
                            // under keys 1 and 2, and with a balance of 50, totalnotpay ends at
                            // 190.
                            previousWaitMoney -= bill.f_xy_money.Value;
                            totalnotpay += bill.f_xy_money.Value;

                            _billDic.Add(m, previousWaitMoney);
                        }
                        else //对于预付款的操作
                        {
                            //获取了预付款的部分
                            previousWaitMoney = bill.f_xy_money.Value;
                            //重置预付款中xy_money为0
                            bill.f_xy_money = 0;
                        }

                        ElmeVia.Models.Model.ProtocolBillModel model =
                            new ElmeVia.Models.Model.ProtocolBillModel();

                        model.CurrentObj = bill;
                        // Each row shows the running amount after its bill. The carried-over row
                        // shows its original amount, because its own money was zeroed before its
                        // model was built.
                        model.QkMoney = previousWaitMoney;
                        finalBills.Add(model);

                        m += 1;
                    }

                    // Key 0 is filled only when the carried-over row exists, since that row takes
                    // index 0 and the loop adds no entry for it. A running total of zero stores
                    // minus the debt; otherwise it stores minus (debt - totalnotpay), so debt 200
                    // with totalnotpay 190 gives -10.
                    if (isExsitZero)
                    {
                        //未存会员 并且未支付账单为0
                        if (previousWaitMoney == decimal.Zero)
                        {
                            _billDic.Add(0, -p_qk_money);
                        }
                        else
                        {
                            _billDic.Add(0, -(p_qk_money - totalnotpay));
                        }
                    }
                }

                tzxDataGridBill.ItemsSource = finalBills;
            }
            catch (Exception ex)
            {
                // Failures are only logged. The grid stays empty because ItemsSource was cleared
                // at the top and is not reassigned.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(SettlementFrm), "InitBillData: " + msg, ex);
            }
        }

        private void tzxButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The history is searched for the chosen date range on every click, unlike the tab
            // handler, which loads it only once.
            DateTime startDate = dateTimeInputStartDate.SelectedDateTime;
            DateTime endDate = dateTimeInputEndDate.SelectedDateTime;
            InitSettlementData(startDate, endDate);
        }

        private void TabControlProtoul_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the history tab. It loads only on the first visit, because
            // InitSettlementData sets m_RefreshDataGridFlag and nothing here clears it.
            if (TabControlProtoul.SelectedIndex == 1 && !m_RefreshDataGridFlag)
            {
                DateTime startDate = dateTimeInputStartDate.SelectedDateTime;
                DateTime endDate = dateTimeInputEndDate.SelectedDateTime;
                InitSettlementData(startDate, endDate);
            }
        }

        #endregion Event Handle

        #region Private Method

        /// <summary>
        /// 按金额操作
        /// </summary>
        private void SettlePaymentForMoney()
        {
            // The default serial is the current time in yyyyMMddHHmmss form. GetSettleNo prefixes
            // it with JS, and GetDDJSModel later finds the stored record again by that number.
            string currentSettleouNo = DateTime.Now.ToString("yyyyMMddHHmmss");

            // For payment way 15 the serial comes from CommonFunction.getUniquenessIDString
            // instead, and the payment dialog must report success. If it does not, nothing is
            // written and the method returns.
            if ((int)comboBoxPaymentWay.SelectedValue == 15)
            {
                currentSettleouNo = CommonFunction.getUniquenessIDString();

                if (!DoWechatPay(p_payment_money, currentSettleouNo))
                {
                    return;
                }
            }

            #region 第二阶段 写入到结账数据库当中

            mem_protocol_bill_settle settlePayment = new mem_protocol_bill_settle();
            settlePayment.f_settlemoney = p_payment_money;
            settlePayment.i_operate_pk = PublicVariables.CurrentUser.pk;
            settlePayment.i_paytype = (int)comboBoxPaymentWay.SelectedValue;
            settlePayment.t_create = DateTime.Now;
            settlePayment.v_operate = PublicVariables.CurrentUser.v_name;
            settlePayment.v_paytype = comboBoxPaymentWay.Text;
            settlePayment.v_remark = tzxTextBoxRemark.Text.Trim();
            // The payer name stays empty, so the printed receipt shows only its label when the
            // owner lookup there finds nothing.
            settlePayment.v_settle_uname = "";
            settlePayment.v_settleno = GetSettleNo(currentSettleouNo);

            decimal shiQkMoney = decimal.Zero;

            settlePayment.i_settletype = (int)p_settlement;

            //如过是单位结算
            if (p_settlement == SettleEnum.UnitSettle)
            {
                settlePayment.f_qkmoney = m_memProtocolInfo.f_qk_money;
                settlePayment.i_f_pk = m_memProtocolInfo.pk;
                shiQkMoney = m_memProtocolInfo.f_qk_money.Value;
            }
            else
            {
                settlePayment.f_qkmoney = _MemberInfo.f_current_qk_money;
                settlePayment.i_f_pk = _MemberInfo.pk;
                shiQkMoney = _MemberInfo.f_current_qk_money.Value;
            }

            //如果已经全部结算完毕
            if (settlePayment.f_settlemoney == shiQkMoney)
            {
                settlePayment.f_lastmoney = 0;
            }
            else
            {
                settlePayment.f_lastmoney = settlePayment.f_settlemoney - shiQkMoney;
            }

            // The settlement record is written before any owner update. The owner updates run only
            // when this returns true, but the record lookup further down runs either way.
            bool settleSuccess = ProtocolAccountManager.Instance.AddDDJS(settlePayment);

            #endregion 第二阶段 写入到结账数据库当中

            #region 修改结算方式

            if (settleSuccess)
            {
                decimal paymentMoney = settlePayment.f_settlemoney.Value;

                #region 修改协议单位信息

                if (p_settlement == SettleEnum.UnitSettle)
                {
                    // A fresh copy of the unit is loaded, so the new values are computed from
                    // stored data rather than from the window's cached object.
                    mem_protocol_info ddxyInfo = ProtocolAccountManager.Instance.GetDWModel(m_memProtocolInfo.pk);

                    // In both branches the account money becomes f_lastmoney. Overpayment clears
                    // the debt; otherwise the debt drops by the payment, so debt 200 paid 150
                    // leaves debt 50 and account money -50, which is raised to 0 below.
                    if (paymentMoney > ddxyInfo.f_qk_money)
                    {
                        ddxyInfo.f_account_money = settlePayment.f_lastmoney;
                        ddxyInfo.f_qk_money = 0;
                    }
                    else
                    {
                        ddxyInfo.f_account_money = settlePayment.f_lastmoney;
                        ddxyInfo.f_qk_money = ddxyInfo.f_qk_money - paymentMoney;
                    }

                    //纠正错误数据
                    if (ddxyInfo.f_account_money < 0)
                    {
                        ddxyInfo.f_account_money = 0;
                    }

                    // The cached unit is replaced so that InitBillData and any later settlement
                    // see the new debt and balance.
                    m_memProtocolInfo = ddxyInfo;

                    ProtocolAccountManager.Instance.UpdateDW(ddxyInfo);

                    //记录日志
                    SystemLogger.InsertLoggerToSystem("协议结账", "协议单位结算付款方式", 0);
                }
                else
                {
                    mem_data zlDatas = MemberProfileManager.Instance.getZLModel(_MemberInfo.pk);
                    if (zlDatas != null)
                    {
                        // In cash mode the member's total and stored-value money are set to
                        // f_lastmoney and the gift money is zeroed, so only a surplus remains as
                        // balance. A negative result is cleared to zero below.
                        zlDatas.f_total_money = settlePayment.f_lastmoney;

                        zlDatas.f_sc_money = settlePayment.f_lastmoney;
                        zlDatas.f_zs_money = 0;

                        if (paymentMoney > zlDatas.f_current_qk_money)
                        {
                            zlDatas.f_current_qk_money = 0;
                        }
                        else
                        {
                            zlDatas.f_current_qk_money = zlDatas.f_current_qk_money - paymentMoney;
                        }

                        if (zlDatas.f_total_money <= decimal.Zero)
                        {
                            zlDatas.f_total_money = decimal.Zero;
                            zlDatas.f_sc_money = decimal.Zero;
                            zlDatas.f_zs_money = decimal.Zero;
                        }

                        //BOSS服务器类型
                        if (WebServiceManager.Instance.isAllowUpload())
                        {
                            // When upload is allowed, the remote member update decides success. On
                            // failure its returned text is shown and the method exits before the
                            // bills are marked or printed. Otherwise the local money update is
                            // made and the remote record is refreshed by card number.
                            string returnMemberNo = "";
                            settleSuccess = WebServiceManager.Instance.UpdateWebMemberInfo(zlDatas, null, ref returnMemberNo, false);

                            if (!settleSuccess)
                            {
                                MessageBoxHelper.Show(returnMemberNo, "提示:");
                                return;
                            }
                        }
                        else
                        {
                            settleSuccess = MemberProfileManager.Instance.UpdateMemMoney(zlDatas);
                            //更新会员信息 - 要上传BOSS服务器
                            WebServiceManager.Instance.UpdateBossWebMemberInfo(zlDatas.v_card_no);
                        }

                        _MemberInfo = zlDatas;
                        // The local money update runs again in both cases, so in the upload branch
                        // this is the only local write.
                        MemberProfileManager.Instance.UpdateMemMoney(zlDatas);

                        //日志
                        SystemLogger.InsertLoggerToSystem("协议会员结账", "协议结算会员付款方式", 0);

                        //记录充值日志
                        addMemberOperatorLog(zlDatas, MemberProfileManager.MemberOperationType.MemberOperationTypePayment, settlePayment.f_lastmoney.Value);
                    }
                }

                #endregion 修改协议单位信息
            }

            #endregion 修改结算方式

            #region 修改结账返回结果

            // Reading the stored record back by its settlement number supplies the database pk,
            // which UpdateProtoulBillAfterSettle writes into each settlement item. A null result
            // skips bill marking and printing.
            mem_protocol_bill_settle returnModel = ProtocolAccountManager.Instance.GetDDJSModel(settlePayment.v_settleno);

            if (returnModel != null)
            {
                WebServiceManager.Instance.CheckoutProtocolBill(returnModel.v_settleno);

                UpdateProtoulBillAfterSettle(returnModel.pk, returnModel.v_settleno);

                if (tzxCheckBoxPrintVoucher.IsChecked.GetValueOrDefault())
                {
                    // Printing uses the in-memory record, which carries the same settlement
                    // number, amounts and payer fields.
                    PrintSettlePayment(settlePayment);
                }
            }

            #endregion 修改结账返回结果
        }

        /// <summary>
        /// 按账户结算
        /// </summary>
        private void SettlePaymentForAccount()
        {
            // The account path combines the stored balance p_pay_money with the newly paid cash
            // p_payment_money. settleCompanyMoney is the part taken from the balance, and
            // f_settlemoney is the total applied to the debt.
            decimal settleCompanyMoney = decimal.Zero;

            mem_protocol_bill_settle settlePayment = new mem_protocol_bill_settle();

            #region 第一阶段 验证账户余额

            //如果没有输入实付金额
            if (p_payment_money == decimal.Zero)
            {
                //账户余额大于挂账金额
                if (p_pay_money > tzxDecimalPayMoney.InputValue)
                {
                    // With no cash entered, the lesser of balance and debt is settled: balance 300
                    // against debt 200 settles 200, and balance 80 settles 80, all of it taken
                    // from the balance.
                    settlePayment.f_settlemoney = tzxDecimalPayMoney.InputValue;
                    settleCompanyMoney = tzxDecimalPayMoney.InputValue;
                }
                else
                {
                    settlePayment.f_settlemoney = p_pay_money;
                    settleCompanyMoney = p_pay_money;
                }
            }
            else
            {
                // With cash entered, balance plus cash is settled, capped at the debt. Balance 80,
                // cash 50 and debt 200 settle 130, of which 80 comes from the balance; with debt
                // 100 they settle 100, of which 50 comes from the balance.
                if (tzxDecimalPayMoney.InputValue > (p_pay_money + p_payment_money))
                {
                    settlePayment.f_settlemoney = p_pay_money + p_payment_money;
                    settleCompanyMoney = p_pay_money;
                }
                else
                {
                    settlePayment.f_settlemoney = tzxDecimalPayMoney.InputValue;
                    settleCompanyMoney = tzxDecimalPayMoney.InputValue - p_payment_money;
                }
            }

            #endregion 第一阶段 验证账户余额

            string settlementNo = DateTime.Now.ToString("yyyyMMddHHmmss");

            // The payment dialog is asked only for the cash part; the deduction from the balance
            // needs no online payment.
            if ((int)comboBoxPaymentWay.SelectedValue == 15)
            {
                settlementNo = CommonFunction.getUniquenessIDString();

                if (!DoWechatPay(p_payment_money, settlementNo))
                {
                    return;
                }
            }

            settlePayment.i_operate_pk = PublicVariables.CurrentUser.pk;
            settlePayment.i_paytype = (int)comboBoxPaymentWay.SelectedValue;
            settlePayment.t_create = DateTime.Now;
            settlePayment.v_operate = PublicVariables.CurrentUser.v_name;
            settlePayment.v_paytype = comboBoxPaymentWay.Text;
            settlePayment.v_remark = tzxTextBoxRemark.Text.Trim();
            settlePayment.v_settle_uname = "";
            settlePayment.v_settleno = GetSettleNo(settlementNo);
            settlePayment.i_settletype = (int)p_settlement;

            if (p_settlement == SettleEnum.UnitSettle)
            {
                settlePayment.i_f_pk = m_memProtocolInfo.pk;
                // A negative f_lastmoney means debt is left over: settling 130 against a debt of
                // 200 gives -70.
                settlePayment.f_lastmoney = settlePayment.f_settlemoney - m_memProtocolInfo.f_qk_money;
            }
            else
            {
                settlePayment.i_f_pk = _MemberInfo.pk;
                settlePayment.f_lastmoney = settlePayment.f_settlemoney - _MemberInfo.f_current_qk_money;
            }

            bool settleSuccess = ProtocolAccountManager.Instance.AddDDJS(settlePayment);

            #region 更新账户

            if (settleSuccess)
            {
                if (p_settlement == SettleEnum.UnitSettle)
                {
                    mem_protocol_info zadjiabcInfo = ProtocolAccountManager.Instance.GetDWModel(m_memProtocolInfo.pk);

                    // The unit balance drops by the balance share. The debt drops by the settled
                    // total, or is zeroed if the total exceeds it, and a negative balance is
                    // raised to 0.
                    zadjiabcInfo.f_account_money = zadjiabcInfo.f_account_money - settleCompanyMoney;

                    if (settlePayment.f_settlemoney > zadjiabcInfo.f_qk_money)
                    {
                        zadjiabcInfo.f_qk_money = 0;
                    }
                    else
                    {
                        zadjiabcInfo.f_qk_money = zadjiabcInfo.f_qk_money - settlePayment.f_settlemoney;
                    }

                    if (zadjiabcInfo.f_account_money < 0)
                    {
                        zadjiabcInfo.f_account_money = 0;
                    }

                    m_memProtocolInfo = zadjiabcInfo;

                    ProtocolAccountManager.Instance.UpdateDW(zadjiabcInfo);
                }
                else
                {
                    mem_data memberData = MemberProfileManager.Instance.getZLModel(_MemberInfo.pk);

                    if (memberData != null)
                    {
                        // The member's total and stored-value money both drop by the balance
                        // share; gift money is adjusted below.
                        memberData.f_total_money = memberData.f_total_money - settleCompanyMoney;
                        memberData.f_sc_money = memberData.f_sc_money - settleCompanyMoney;

                        //结算金额大于挂账金额时挂账清零
                        if (settlePayment.f_settlemoney > memberData.f_current_qk_money)
                        {
                            memberData.f_current_qk_money = 0;
                        }
                        else
                        {
                            memberData.f_current_qk_money = memberData.f_current_qk_money - settlePayment.f_settlemoney;
                        }

                        // A total at or below zero clears all three money fields.
                        if (memberData.f_total_money <= decimal.Zero)
                        {
                            memberData.f_total_money = 0;
                            memberData.f_sc_money = 0;
                            memberData.f_zs_money = 0;
                        }
                        else
                        {
                            //如果总余额大于零 并且 实充金额小于零 从赠送金额中扣除
                            if (memberData.f_total_money > decimal.Zero && memberData.f_sc_money < decimal.Zero)
                            {
                                // A negative stored-value amount with a positive total is absorbed
                                // by gift money. Total 100 made of stored 30 and gift 70, with a
                                // share of 50, leaves total 50 and stored -20, so gift becomes 50
                                // and stored becomes 0.
                                memberData.f_zs_money = memberData.f_zs_money + memberData.f_sc_money;
                                memberData.f_sc_money = 0;
                            }
                        }

                        // Gift money is kept at zero or above after the transfer above.
                        if (memberData.f_zs_money < 0)
                        {
                            memberData.f_zs_money = 0;
                        }

                        //BOSS服务器类型
                        if (WebServiceManager.Instance.isAllowUpload())
                        {
                            string returnMemberNo = "";
                            // This is the same remote-or-local update as in the cash path: a
                            // remote failure shows the returned text and exits before bill marking
                            // and printing.
                            settleSuccess = WebServiceManager.Instance.UpdateWebMemberInfo(memberData, null, ref returnMemberNo, false);

                            if (!settleSuccess)
                            {
                                MessageBoxHelper.Show(returnMemberNo, "提示:");
                                return;
                            }
                        }
                        else
                        {
                            settleSuccess = MemberProfileManager.Instance.UpdateMemMoney(memberData);
                            //更新会员信息- 上传到BOSS服务器
                            WebServiceManager.Instance.UpdateBossWebMemberInfo(memberData.v_card_no);
                        }

                        _MemberInfo = memberData;
                        MemberProfileManager.Instance.UpdateMemMoney(memberData);

                        //记录充值日志
                        addMemberOperatorLog(memberData, MemberProfileManager.MemberOperationType.MemberOperationTypePayment, settlePayment.f_settlemoney.Value);
                    }
                }
            }

            #endregion 更新账户

            #region 结账返回结果

            // These are the same finishing steps as in the cash path: look up the stored record by
            // number, check out the bills remotely, mark them settled and print if asked.
            mem_protocol_bill_settle returnModel = ProtocolAccountManager.Instance.GetDDJSModel(settlePayment.v_settleno);

            if (returnModel != null)
            {
                WebServiceManager.Instance.CheckoutProtocolBill(returnModel.v_settleno);

                UpdateProtoulBillAfterSettle(returnModel.pk, returnModel.v_settleno);

                if (tzxCheckBoxPrintVoucher.IsChecked.GetValueOrDefault())
                {
                    PrintSettlePayment(settlePayment);
                }
            }

            #endregion 结账返回结果
        }

        /// <summary>
        /// 在线支付
        /// </summary>
        /// <param name="payMoney"></param>
        /// <param name="billNo"></param>
        /// <returns></returns>
        private bool DoWechatPay(decimal payMoney, string billNo)
        {
            // The method returns false when no payment form can be created or when the dialog
            // reports failure. ShowDialog blocks until the form closes, and setting the owner
            // keeps the form in front of this window.
            bool paySuccess = true;

            TZXPayFormWindow payForm = TzxPayManager.Instance.initTzxPayForm();

            if (payForm == null)
            {
                return false;
            }

            payForm.m_payMoney = payMoney;
            payForm.currentBillsNo = billNo;
            payForm.Owner = this;
            payForm.ShowDialog();

            if (!payForm.isPaySuccess)
            {
                paySuccess = false;
            }

            return paySuccess;
        }

        /// <summary>
        /// 生成结算单号
        /// </summary>
        /// <param name="serialNo"></param>
        /// <returns></returns>
        private string GetSettleNo(string serialNo)
        {
            // The JS prefix is added to whichever serial was chosen, so a serial ABC becomes
            // JSABC.
            string settleNo = "JS" + serialNo;
            return settleNo;
        }

        /// <summary>
        /// 记录会员操作记录
        /// </summary>
        /// <param name="memdatas"></param>
        /// <param name="operate"></param>
        /// <param name="money"></param>
        private void addMemberOperatorLog(mem_data memdatas, MemberProfileManager.MemberOperationType operate, decimal money)
        {
            // The amount appears both in the text and in the numeric arguments. The record is
            // saved through its own context, which the using block disposes.
            string fsc_money = "支付金额:" + money.ToString();
            using (zenraren_vip_proEntitiesConn Conn = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(memdatas, operate, Conn, money, fsc_money, 0, 0, money, 0);
                Conn.SaveChanges();
            }

            // A system log entry with the operator name, member name and amount follows the member
            // operation record.
            SystemLogger.InsertLoggerToSystem("会员余额", "操作员:" + PublicVariables.CurrentUser.v_name + ";会员:" + memdatas.v_name + ";支付金额:" + money.ToString(), 0);
        }

        /// <summary>
        /// 更改账单的信息-结账之后
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="billNo"></param>
        private void UpdateProtoulBillAfterSettle(int pk, string billNo)
        {
            // The settlement's pk and number are linked to every bill still listed, and each such
            // bill is then saved as settled.
            int operateId = PublicVariables.CurrentUser.pk;

            mem_protocol_bill_settle_item settleItem = null;

            bool settleSuccess = false;
            
            //外帐转入的往来帐不进行更新
            ElmeVia.Models.Model.ProtocolBillModel external = finalBills.Where(x => x.CurrentObj != null && x.CurrentObj.f_pk == 0).FirstOrDefault();
            // The carried-over pseudo-bill (f_pk 0) is not a stored bill, so it is removed before
            // items are written. Only the first such row is removed.
            if (external != null)
            {
                finalBills.Remove(external);
            }
            //刷新离线欠款 账单
            if (finalBills.Count == 0)
            {
                // With no real bills left, the message is shown and the history grid is refreshed;
                // the loop below then has nothing to do.
                MessageBoxHelper.Show("离线挂账账单已经结算完毕！", "提示:");
                DateTime startDate = dateTimeInputStartDate.SelectedDateTime;
                DateTime endDate = dateTimeInputEndDate.SelectedDateTime;

                InitSettlementData(startDate, endDate);
            }
            
            foreach (ElmeVia.Models.Model.ProtocolBillModel model in finalBills)
            {
                // Each settlement item links the settlement pk and number to the bill's own pk,
                // its order pk and its order number.
                settleItem = new mem_protocol_bill_settle_item();

                settleItem.i_ddpk = model.CurrentObj.i_dd_pk;
                settleItem.i_operate_pk = operateId;
                settleItem.i_settlepk = pk;
                settleItem.i_xyddpk = model.CurrentObj.pk;
                settleItem.v_ddno = model.CurrentObj.v_ddno;
                settleItem.v_settleno = billNo;
                settleItem.t_create = DateTime.Now;

                //结账人 和账单信息
                settleSuccess = ProtocolAccountManager.Instance.AddDDJSMX(settleItem);

                //账单为已结账
                mem_protocol_bill billInfo = model.CurrentObj;
                // Status 1 marks the bill as settled; the bill object in finalBills is updated in
                // place before it is saved.
                billInfo.i_status = 1;
                //修改账单成已结账
                settleSuccess = ProtocolAccountManager.Instance.UpdateXYDD(billInfo);
            }

            // settleSuccess holds only the last UpdateXYDD result, so this message depends on the
            // final bill written.
            if (settleSuccess)
            {
                MessageBoxHelper.Show("离线挂账账单已经结算完毕！", "提示:");
            }
        }

        /// <summary>
        /// 打印结算款项
        /// </summary>
        /// <param name="model"></param>
        private void PrintSettlePayment(mem_protocol_bill_settle model)
        {
            // A null record prints nothing.
            if (model == null)
            {
                return;
            }

            //设置 协议打印机
            string printerName = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_printer_name);

            // The printer name is stored in the static field before the page is built, because
            // IdentifyPrintForPage and ExecPrintXpsDocument are static and read it from there.
            m_memPrinterName = printerName;

            System.Windows.Controls.PrintDialog pdlg = new System.Windows.Controls.PrintDialog();

            System.Windows.Documents.FixedDocument fixeddoc = new System.Windows.Documents.FixedDocument();
            DocumentViewer dv = new DocumentViewer();

            IdentifyPrintForPage(ref fixeddoc, model);

            // 58 x 3.7795275590551185 is 58 mm in WPF's 1/96-inch units (96 / 25.4 per mm), about
            // 219.2. The fixed 5000-unit height keeps the receipt on a single page.
            fixeddoc.DocumentPaginator.PageSize = new System.Windows.Size(58 * 3.7795275590551185d, 5000d);
            dv.Width = 58 * 3.7795275590551185d;
            dv.Height = 5000;
            pdlg.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(58 * 3.7795275590551185d, 5000d);
            dv.Document = fixeddoc as IDocumentPaginatorSource;

            // Printing is queued at Background priority on the application dispatcher, so it runs
            // after the current work, including the bill reload that the confirm handler does
            // after the settlement method returns.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new EPrintXpsDocumentDelegate(ExecPrintXpsDocument), pdlg, dv.Document.DocumentPaginator);
        }

        /// <summary>
        /// 新的打印方法
        /// </summary>
        /// <param name="printFixedDoc"></param>
        /// <param name="model"></param>
        private static void IdentifyPrintForPage(ref FixedDocument printFixedDoc, GarviTro.mem_protocol_bill_settle model)
        {
            #region First

            //第一页
            Uri u = null;
            // The receipt layout is loaded as a FixedPage from the relative XAML resource. Fields
            // are filled by element name, and a name the template lacks is skipped.
            u = new Uri("/Views/Background/MemberManagement/MemberCharge/SettlementPaymentTemplate.xaml", UriKind.Relative);
            FixedPage printPage = Application.LoadComponent(u) as FixedPage;

            if (printPage != null)
            {
                // Page margins come from the printer name stored in the static field.
                printPage.Margin = PrintHelper.GetPrintThickNess(m_memPrinterName);

                TextBlock printnoTxt = printPage.FindName("printnoTxt") as TextBlock;
                if (printnoTxt != null)
                {
                    printnoTxt.Text = model.v_settleno;
                }

                TextBlock printpayornameTxt = printPage.FindName("printpayornameTxt") as TextBlock;
                if (printpayornameTxt != null)
                {
                    // i_settletype 0 is read as a unit settlement and any other value as a member
                    // settlement. The current name is looked up by i_f_pk, and v_settle_uname is
                    // the fallback.
                    if (model.i_settletype == 0)
                    {
                        mem_protocol_info dwInfo = ProtocolAccountManager.Instance.GetDWModel(model.i_f_pk.Value);
                        if (dwInfo != null)
                        {
                            printpayornameTxt.Text = "协议单位: " + dwInfo.v_name + "  ";
                        }
                        else
                        {
                            printpayornameTxt.Text = "协议单位: " + model.v_settle_uname + "  ";
                        }
                    }
                    else
                    {
                        mem_data memDataInfo = MemberProfileManager.Instance.getZLModel(model.i_f_pk.Value);

                        if (memDataInfo != null)
                        {
                            printpayornameTxt.Text = "协议会员: " + memDataInfo.v_name + "  ";
                        }
                        else
                        {
                            printpayornameTxt.Text = "协议会员: " + model.v_settle_uname + "  ";
                        }
                    }
                }

                TextBlock printtimeTxt = printPage.FindName("printtimeTxt") as TextBlock;
                if (printtimeTxt != null)
                {
                    // The time is printed as month-day hour:minute, without the year.
                    printtimeTxt.Text = model.t_create.Value.ToString("MM-dd HH:mm");
                }

                TextBlock printpaymentwayTxt = printPage.FindName("printpaymentwayTxt") as TextBlock;
                if (printpaymentwayTxt != null)
                {
                    printpaymentwayTxt.Text = model.v_paytype;
                }

                TextBlock printalsototalTxt = printPage.FindName("printalsototalTxt") as TextBlock;
                if (printpaymentwayTxt != null)
                {
                    // The settled amount is printed with two decimals.
                    printalsototalTxt.Text = model.f_settlemoney.Value.ToString("f2");
                }

                TextBlock printprebalanceTxt = printPage.FindName("printprebalanceTxt") as TextBlock;
                if (printprebalanceTxt != null)
                {
                    decimal balance = 0;

                    // This shows the debt still owed: an f_lastmoney of -50 prints 50.00, while a
                    // surplus or zero prints 0.00.
                    if (model.f_lastmoney.Value > 0)
                    {
                        balance = 0.00m;
                    }
                    else
                    {
                        balance = 0.00m - model.f_lastmoney.Value;
                    }

                    printprebalanceTxt.Text = balance.ToString("f2");
                }

                TextBlock printoperateTxt = printPage.FindName("printoperateTxt") as TextBlock;
                if (printoperateTxt != null)
                {
                    printoperateTxt.Text = model.v_operate;
                }
            }

            // The page is wrapped in PageContent and added to the document passed by reference.
            PageContent printPageContent = new PageContent();
            printPageContent.Child = printPage;

            printFixedDoc.Pages.Add(printPageContent);

            #endregion First
        }

        /// <summary>
        /// 打印方法
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private static void ExecPrintXpsDocument(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The queue is chosen by the static printer name. If none is found, nothing prints and
            // no message is shown; otherwise printing is posted once more to the dispatcher under
            // the job name POS Ticket.
            PrintQueue printQueue = PrintHelper.GetPrintQueue(m_memPrinterName);

            if (printQueue != null)
            {
                pdlg.PrintQueue = printQueue;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       try
                       {
                           pdlg.PrintDocument(paginator, "POS Ticket");
                       }
                       catch (System.Reflection.TargetInvocationException ex)
                       {
                           throw ex;
                       }
                       catch (Exception e)
                       {
                           throw e;
                       }
                   }));
            }
        }

        /// <summary>
        /// 获取预付款账单
        /// </summary>
        /// <returns></returns>
        private mem_protocol_bill GetPrePayBill()
        {
            // This builds an in-memory bill from the owner's settlement record returned by
            // GetDDJSModelByFPK for this owner pk and settlement type, and returns null when there
            // is none.
            int pk = 0;

            mem_protocol_bill_settle prepaySettle = null;

            if (p_settlement == SettleEnum.UnitSettle)
            {
                pk = m_memProtocolInfo.pk;
            }
            else
            {
                pk = _MemberInfo.pk;
            }

            prepaySettle = ProtocolAccountManager.Instance.GetDDJSModelByFPK(pk, (int)p_settlement);

            if (prepaySettle == null)
            {
                return null;
            }

            mem_protocol_bill prepayBill = new mem_protocol_bill();

            prepayBill.f_dd_money = 0;
            prepayBill.v_ddno = prepaySettle.v_settleno;
            // f_pk 0 is the marker that InitBillData and UpdateProtoulBillAfterSettle use to
            // recognise this pseudo-bill.
            prepayBill.f_pk = 0;
            if (p_settlement == SettleEnum.UnitSettle)
            {
                prepayBill.v_gzuname = m_memProtocolInfo.v_name;
            }
            else
            {
                prepayBill.v_gzuname = _MemberInfo.v_name;
            }

            if (p_settlement == SettleEnum.UnitSettle)
            {
                // Its protocol money is that settlement's f_lastmoney, so a leftover of -70 seeds
                // InitBillData's running amount at -70.
                prepayBill.f_xy_money = prepaySettle.f_lastmoney;
                prepayBill.f_dd_money = 0;
            }
            else
            {
                prepayBill.f_xy_money = prepaySettle.f_lastmoney;
                prepayBill.f_dd_money = 0;
            }
            prepayBill.t_create = prepaySettle.t_create;
            prepayBill.v_operate = "系统";
            prepayBill.v_remark = "账户挂账,自动转入挂账金额";

            return prepayBill;
        }

        private void frmSettlement_Loaded(object sender, RoutedEventArgs e)
        {
            // The header, name and balance come from the owner object. Payment channels must load
            // before SelectedIndex 0 picks the first one, and InitBillData runs before the date
            // range is set.
            if (p_settlement == SettleEnum.UnitSettle)
            {
                this.labelTitle.Content = "协议单位结算";
                this.tzxTextBoxName.Text = m_memProtocolInfo.v_name;
                this.tzxTextBoxMoney.Text = m_memProtocolInfo.f_account_money.ToString();
            }
            else
            {
                this.labelTitle.Content = "协议会员结算";
                this.tzxTextBoxName.Text = _MemberInfo.v_name;
                this.tzxTextBoxMoney.Text = _MemberInfo.f_total_money.ToString();
            }
            LoadPaymentChannel();

            comboBoxPaymentWay.SelectedIndex = 0;

            InitBillData();

            // The range starts today at midnight (the short date string parsed back) and ends
            // today at 23:59:00, so the history tab shows today by default.
            dateTimeInputStartDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            dateTimeInputEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:00");
        }

        /// <summary>
        /// 载入支付渠道
        /// </summary>
        private void LoadPaymentChannel()
        {
            List<base_cashier_way> cashwayList = CashierWayManager.Instance.GetCashierWayModelList();

            if (cashwayList != null)
            {
                // Only enabled channels flagged for on-account charging are kept. Payment types 3
                // and 1 are excluded, and the rest are ordered by sort number.
                cashwayList = cashwayList.Where(e => e.i_charge_on_account == 1
                    && e.i_disable_flag == 0
                    && e.i_payment_type != 3
                    && e.i_payment_type != 1)
                    .OrderBy(e => e.i_sort_number)
                    .ToList();
            }

            comboBoxPaymentWay.ItemsSource = cashwayList;
        }

        /// <summary>
        /// 初始化账户数据
        /// </summary>
        private void InitSettlementData(DateTime startDate, DateTime endDate)
        {
            // History is loaded for the owner, the range and the settlement type. Setting
            // m_RefreshDataGridFlag stops the tab handler from loading it again.
            IsBusyVisibility = Visibility.Visible;

            settlementItems.Clear();

            int memPk = 0;

            if (p_settlement == SettleEnum.UnitSettle)
            {
                memPk = m_memProtocolInfo.pk;
            }
            else
            {
                memPk = _MemberInfo.pk;
            }

            // A new list replaces settlementItems, so the Clear above only empties the old list.
            settlementItems = ProtocolAccountManager.Instance.GetProtocolModelList(memPk, startDate, endDate, (int)p_settlement);
            tzxDataGrid.ItemsSource = settlementItems;

            m_RefreshDataGridFlag = true;
            IsBusyVisibility = Visibility.Collapsed;
        }

        private void tzxDecimalShiFuPayTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied box is reset to 0.00 and selected so that typing replaces it. Setting
            // Text raises this handler again with the new value.
            if (string.IsNullOrEmpty(tzxDecimalShiFuPay.Text))
            {
                tzxDecimalShiFuPay.Text = "0.00";
                tzxDecimalShiFuPay.SelectAll();
            }

            decimal shiFuInputMoney = decimal.Zero;

            if (!decimal.TryParse(tzxDecimalShiFuPay.Text.Trim(), out shiFuInputMoney))
            {
                MessageBoxHelper.Show("支付金额不是正确的数据，请检查！", "提示:");
            }
            else
            {
                //以账户余额支付
                if (p_total_money > decimal.Zero)
                {
                    // With a positive balance the estimate is balance + paid - debt: 50 + 150 -
                    // 200 = 0.
                    tzxTextBoxYuE.Text = (p_total_money + shiFuInputMoney - tzxDecimalPayMoney.InputValue).ToString();
                    p_yg_pay_money = p_total_money + shiFuInputMoney - tzxDecimalPayMoney.InputValue;
                }
                else
                {
                    // Without a positive balance the estimate is paid - debt, so paying 120 on a
                    // debt of 200 shows -80, and an exact payment shows 0.00.
                    if (shiFuInputMoney == tzxDecimalPayMoney.InputValue)
                    {
                        tzxTextBoxYuE.Text = "0.00";
                        p_yg_pay_money = 0;
                    }
                    else
                    {
                        tzxTextBoxYuE.Text = (shiFuInputMoney - tzxDecimalPayMoney.InputValue).ToString();
                        p_yg_pay_money = shiFuInputMoney - tzxDecimalPayMoney.InputValue;
                    }
                }
            }
        }

        #endregion Private Method
    }
}
