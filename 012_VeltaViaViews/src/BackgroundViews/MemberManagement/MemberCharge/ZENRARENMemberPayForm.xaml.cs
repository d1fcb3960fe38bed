/*
 * Refunds a member's top-up chosen from the member's recharge records. The caller sets
 * m_memberModel before the window loads, and loading then fills DataGridRecordList, whose setter
 * and SelectRecordModel's setter raise change notices. The save handler checks the selected
 * record's member and original order, works out the refund amount and runs the refund through a
 * separate return-payment dialog. Only when that dialog reports success does
 * upadateRecordAndZenrarenMemberMoney lower the balances, mark the original record, add a negative
 * recharge record, sync remote and card data, optionally print and reload the list.
 */
using System;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using System.Collections.Generic;

using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;

using VeltaVia.Modules.LogManager;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using VeltaVia.Modules.ZenrarenPayManager;
using QuaviNex.Device;
using VeltaVia.Modules.DeviceInterface;
using ElmeVia.Modules;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using FenteTia.MessageBoxs;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// 面板：会员退款
    /// </summary>
    public partial class ZENRARENMemberPayForm : WindowBase
    {
        #region 成员

        /// <summary>
        /// 会员基本信息
        /// </summary>
        public mem_data m_memberModel;
        /// <summary>
        /// 会员充值记录列表
        /// </summary>
        List<mem_recharge_record> dataGridRecordList = new List<mem_recharge_record>();
        /// <summary>
        /// The notice is raised only when the whole list is replaced, so a refresh must assign a
        /// new list rather than add to the existing one.
        /// </summary>
        public List<mem_recharge_record> DataGridRecordList
        {
            get { return dataGridRecordList; }
            set { dataGridRecordList = value; OnPropertyChanged("DataGridRecordList"); }
        }
        /// <summary>
        /// 当前选择的记录（在表格里面选择）
        /// </summary>
        mem_recharge_record selectRecordModel;

        /// <summary>
        /// Holds the row chosen in the table, and the save handler does nothing while it is null.
        /// </summary>
        public mem_recharge_record SelectRecordModel
        {
            get { return selectRecordModel; }
            set { selectRecordModel = value; OnPropertyChanged("SelectRecordModel"); }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// m_memberModel starts null and must be assigned by the opener before Window_Loaded, or
        /// the record list stays empty.
        /// </summary>
        public ZENRARENMemberPayForm()
        {
            this.InitializeComponent();
            m_memberModel = null;
            DataGridRecordList = new List<mem_recharge_record>();
        }

        #endregion

        #region 页面加载事件

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshRechargeRecord();

        }

        #endregion

        /// <summary>
        /// 会员退款
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // With no row selected there is no refund and no message.
            if (this.SelectRecordModel == null)
                return;
            // The member is loaded by the selected record's member number, not taken from
            // m_memberModel, so the checks below use stored figures for that record's owner.
            mem_data memberModel = MemberProfileManager.Instance.getZLModelByNo(this.SelectRecordModel.v_hy_no);
            if (memberModel == null)
            {
                ZenrarenMessageBox.Show("会员资料丢失，请检查！");
                return;
            }
           
            // A cash balance of zero or below blocks the refund, even if gift money remains.
            if (memberModel.f_sc_money <= 0)
            {
                ZenrarenMessageBox.Show("会员本金已经被消耗完，不能退款");
                return;
            }
            var returnBillsNo = this.SelectRecordModel.v_dd_no;//退款的订单号
            // A new order number built from the current time names this refund transaction, while
            // returnBillsNo names the original top-up order being reversed.
            string currentBillsNo = ToolsFunction.timeToTimeStamp(DateTime.Now); ;//客户本次结账产生的订单号
            // The original order may span several payment rows, and finding none stops the refund.
            List<zenraren_pay_orders> ddModels = ZENRARENPaymentManager.Instance.getDDModelList(returnBillsNo);
            if(ddModels==null||ddModels.Count==0)
            {
                ZenrarenMessageBox.Show("未找到退款订单信息；请检查；");
                return;
            }
            // Totals f_total_money over every payment row of the original order.
            decimal ddZongMoney = 0;
            foreach(var item in ddModels)
            {
                ddZongMoney += item.f_total_money.Value;
            }
            decimal returnMoney = ddZongMoney;//退款金额等于订单总金额
            // The refund is capped at the member's remaining cash. Orders totalling 120 against
            // cash of 80 refund 80, and orders totalling 50 against cash of 80 refund 50.
            if (returnMoney > memberModel.f_sc_money)
            {
                returnMoney = memberModel.f_sc_money.Value;
            }
            // A null form ends the refund without a message.
            var returnform = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxReturnPayForm(returnBillsNo);//退款窗体初始化
            if (returnform == null)
            {
                return;
            }
            // The dialog receives the amount, both order numbers and the record to update before
            // it is shown modally.
            returnform.m_payMoney = returnMoney;
            returnform.currentBillsNo = currentBillsNo;
            returnform.returnBillsNo = returnBillsNo;
            returnform.czjlModel = this.SelectRecordModel;//待更新退款的充值记录
            returnform.ShowDialog();
            // If the return payment does not succeed, nothing in the member's data or records is
            // changed.
            if (returnform.isPaySuccess)
            {
                this.upadateRecordAndZenrarenMemberMoney(returnMoney,this.SelectRecordModel,returnBillsNo);
            }
        }
        /// <summary>
        /// Applies a completed refund by re-reading the balances, updating them and the records in
        /// memory and in storage, then handling remote sync, card writing, printing and the list
        /// reload. orderID is the original order number and is stored on the new refund record.
        /// </summary>
        void upadateRecordAndZenrarenMemberMoney(decimal returnMoney, mem_recharge_record SelectRecordModel,string orderID)
        {
            // The stored balances are read again into the caller's member object, so the refund
            // starts from current figures and the caller's copy stays in step.
            var latestMemberModel = MemberProfileManager.Instance.getZLModelByNo(m_memberModel.v_no);
            if (latestMemberModel != null)
            {
                m_memberModel.f_sc_money = latestMemberModel.f_sc_money;
                m_memberModel.f_zs_money = latestMemberModel.f_zs_money;
                m_memberModel.f_current_qk_money = latestMemberModel.f_current_qk_money;
            }
            // The chosen top-up goes to the balance check (and the online update) marked as
            // refunded; it is saved only once the check passes.
            SelectRecordModel.i_zenraren_status = 1;//改为已退款状态

            // The log entry is written before the balance check, so it is recorded even if the
            // update below is refused.
            SystemLogger.InsertLoggerToSystem("会员",
            "卡号：" + m_memberModel.v_no + "会员退款,退款金额：" + returnMoney.ToString() + "元", 0);

            // Example: cash 100, gift 30 and a refund of 40 give cash 60 and a total of 90.
            m_memberModel.f_sc_money -= returnMoney;//主卡现金余额减去，退款的现金
            m_memberModel.f_total_money = m_memberModel.f_sc_money + m_memberModel.f_zs_money;//主卡剩余总余额=现金余额+赠送余额
            // The total is worked out before the cash is clamped. Cash 50, gift 20 and a refund of
            // 80 give cash -30 and total -10, and both are then set to 0.
            if (m_memberModel.f_sc_money<0)
            {
                m_memberModel.f_sc_money = 0;//主卡现金余额减去，退款的现金赠送金额为负数改为零
            }
            if (m_memberModel.f_total_money < 0)
                m_memberModel.f_total_money = 0;
            // The refund itself is stored as a new recharge record whose amounts are negative and
            // whose balance fields hold the figures after the refund.
            var czjlModel = new mem_recharge_record();
            czjlModel.v_hy_no = m_memberModel.v_no;//会员的主卡号
            czjlModel.v_operator_name = PublicVariables.CurrentUser.v_name;//操作人的姓名
            czjlModel.i_operator_pk = PublicVariables.CurrentUser.pk;//操作人的PK
            czjlModel.t_pay_time = DateTime.Now;//支付的时间
            // The benci and pay amounts both hold the negated refund, and the donated part is zero
            // because only cash is returned.
            czjlModel.f_benci_money = -returnMoney;//本次充值的金额，主要是赠送和现金金额
            czjlModel.f_donate_money = 0;//本次充值的赠送金额
            czjlModel.f_pay_money = -returnMoney;//本次充值支付的总金额
            czjlModel.f_sc_total_money = m_memberModel.f_sc_money;//本次充值，充值之后总的现金余额
            czjlModel.f_zs_total_money = m_memberModel.f_zs_money;//本次充值,充值之后总的赠送余额
            czjlModel.f_total_money = m_memberModel.f_total_money;//本次充值,充值之后总的余额
            czjlModel.v_hy_lx_name = m_memberModel.v_hy_lx_name;//会员的类型的名字
            czjlModel.v_hy_lx_no = m_memberModel.v_hy_lx_no;//会员的类型
            czjlModel.v_hy_name = m_memberModel.v_name;//会员的名字
            czjlModel.v_card_no = m_memberModel.v_card_no;//会员的实物卡号，原来的卡号
            czjlModel.i_pay_kind = 6;//卡余额
            czjlModel.v_pay_kind_name = "现金";
            czjlModel.v_mark = "会员退款";
            czjlModel.i_zenraren_status = 1;
            czjlModel.i_operation_type = 6;
            czjlModel.v_dd_no =orderID;//订单号
            czjlModel.i_hy_cp_pc = m_memberModel.i_hy_cp_pc;//是不是储值卡
            // The shift fields go on the new refund record only when a shift is open.
            if (PublicVariables.CurrentShiftModel != null)
            {
                czjlModel.i_jb_pk = PublicVariables.CurrentShiftModel.pk;//班次的pk
                czjlModel.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;//班次的名字
            }
            // Everything below runs only if this check accepts the new balances and the marked
            // record. Otherwise the status flag and balance changes stay in memory and nothing is
            // saved.
            if (MemberManager.IsUpdateMemberProfileMoney(m_memberModel, SelectRecordModel, null, null))
            {
                // The original record is saved first with its refunded status, then the new
                // balances, then the new negative record.
                MemberProfileManager.Instance.hyCzjlUpdate(SelectRecordModel);//把记录改了
                MemberProfileManager.Instance.UpdateMemMoney(m_memberModel);
                MemberProfileManager.Instance.hyCzjlAdd(czjlModel);

                //给boos平台刷新会员余额记录
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileMoney(SelectRecordModel.pk);
                // The operator record is written through its own context, with the negated refund
                // as its amounts, and saved at once, apart from the saves above.
                using (var dbContext = new zenraren_vip_proEntitiesConn())
                {
                    MemberManager.Instance.addMemberOperatorRecord(
                   m_memberModel,
                   MemberProfileManager.MemberOperationType.MemberOperationTypeRefund,
                   dbContext,
                   czjlModel.f_benci_money.Value,
                   "会员退款",
                   czjlModel.f_pay_money.Value,
                   czjlModel.f_donate_money.Value,
                   czjlModel.f_benci_money.Value);
                    dbContext.SaveChanges();
                }
                // For card type 1 the new total balance is formatted into
                // MwrfCard.vipLeaveSumMoney before ICCardFunction.WriteInfoToICCard is called.
                if (m_memberModel.i_card_type == 1)//如果是实体结生卡的，需要写卡
                {
                    MwrfCard.vipLeaveSumMoney = String.Format("{0}", m_memberModel.f_total_money);
                    ICCardFunction.WriteInfoToICCard();
                }

                // The receipt data goes to the printer as JSON holding the refund amount, the
                // updated member, the operator name and the original record's operation type.
                if (zenrarenCheckBoxPrintVoucher.IsChecked == true)
                {//打印小票
                    Dictionary<string, object> p = new Dictionary<string, object>();
                    p.Add("pay_money", returnMoney);
                    p.Add("memberModel", m_memberModel);
                    p.Add("czry", PublicVariables.CurrentUser.v_name);
                    p.Add("i_operation_type", SelectRecordModel.i_operation_type);
                    ElmeVia.Modules.PrintManagerHelper.PrintManager.MemRefundPrint(JsonHelper.ToJson(p));
                }
                // Reloads the table so the refunded status and the new negative record appear.
                RefreshRechargeRecord();
            }
        }


        /// <summary>
        /// 刷新充值记录
        /// </summary>
        void RefreshRechargeRecord()
        {
            // Without a member there is nothing to load, and the list keeps its current contents.
            if (m_memberModel == null)
                return;
            // Recharge records are fetched by the member number of m_memberModel.
            DataGridRecordList = MemberProfileManager.Instance.GetRechargeModelListPayXZF(m_memberModel.v_no);
        }

        private void ZenrarenButtonEx_ClickPrint(object sender, RoutedEventArgs e)
        {
            // Opens the member print settings as an owned modal window, and nothing here reads its
            // result.
            MemberPrintSettingWindow printSettingWindow = new MemberPrintSettingWindow();
            printSettingWindow.Owner = this;
            printSettingWindow.ShowDialog();
        }
    }
}
