/*
 * Refunds money from a member's stored balance. The member is either assigned to
 * m_currentMemberModel before the window loads or found by reading an IC card, and in both cases
 * must pass MemberLockManager's status check before the form is filled. The refundable amount is
 * computed from two member-management parameter settings. Saving validates the member, writes the
 * new balance to a type-1 card before changing server data, and restores the old card balance if
 * the server update fails. On success it stores a negative-amount recharge record and an operator
 * record, optionally prints and sends an SMS, and closes, and closing releases the member lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Common;
using QuaviNex.Device;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SMSFunction;
using ElmeVia.Modules.WebManager;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    ///会员退款
    /// </summary>
    public partial class MemberWithdrawalsWidnow : WindowBase
    {
        // 会员基本信息
        public mem_data m_currentMemberModel;
        /// <summary>
        /// Backing fields for the bindable properties below; the setters raise OnPropertyChanged so
        /// the payment-way combo box follows changes.
        /// </summary>
        private List<base_cashier_way> _paymentWayList;
        private base_cashier_way _selectPaymentWay;

        public List<base_cashier_way> PaymentWayList
        {
            get => _paymentWayList;
            set
            {
                _paymentWayList = value;
                OnPropertyChanged("PaymentWayList");
            }
        }

        /// <summary>
        /// Read at save time to fill the record's payment kind and payment name, so a way must be
        /// selected by then.
        /// </summary>
        public base_cashier_way SelectPaymentWay
        {
            get => _selectPaymentWay;
            set
            {
                _selectPaymentWay = value;
                OnPropertyChanged("SelectPaymentWay");
            }
        }

        /// <summary>
        ///构造函数
        /// </summary>
        public MemberWithdrawalsWidnow()
        {
            // Stays null until a caller assigns a member or a card read succeeds; save refuses to
            // run while it is null.
            m_currentMemberModel = null;
            _paymentWayList = new List<base_cashier_way>();
            InitializeComponent();
        }

        #region 按钮事件

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the payment ways and selects the first one, which is null for an empty list.
            // It then shows any member the caller set before loading.
            var m_List = CashierWayManager.Instance.GetCashierWayMemModelDataList();
            PaymentWayList = m_List;
            comboBoxPaymentWay.SelectedItem = PaymentWayList.FirstOrDefault();
            InitMemberProfile();
        }

        /// <summary>
        /// 绑定会员资料
        /// </summary>
        void InitMemberProfile()
        {
            try
            {
                // With no member the form stays blank until a card is read.
                if (m_currentMemberModel == null)
                    return;

                // Any earlier lock is released first. A false status for this member then leaves
                // every field unfilled.
                MemberLockManager.Instance.UnLockMemeber();

                if (m_currentMemberModel != null)
                {
                    var memberNo = m_currentMemberModel.v_no;
                    var cardNmubr = m_currentMemberModel.v_card_no;
                    var islocker = MemberLockManager.Instance.GetMemberStatus(memberNo, cardNmubr,
                        EMemberStatus.Other);
                    if (!islocker)
                    {
                        return;
                    }
                }

                tzxTextBoxExMemberNo.Text = m_currentMemberModel.v_no;
                tzxTextBoxExMemberName.Text = m_currentMemberModel.v_name;
                tzxTextBoxExMemberCardNum.Text = m_currentMemberModel.v_card_no;
                // A null f_total_money makes .Value throw, and that exception only reaches the log
                // in the catch below.
                tzxTextBoxExMemberYuEr.Text = m_currentMemberModel.f_total_money.Value.ToString("#0.00");

                decimal shiQue = 0;
                var m_MemberType = MemberProfileManager.Instance.getLxModel(m_currentMemberModel.v_hy_lx_no);

                // Setting value 1 makes the whole f_sc_money refundable, and any other value
                // subtracts the member type's card money. For example, f_sc_money 500 and card
                // money 50 give 500 or 450. Without the setting the amount starts at 0, and a
                // non-numeric value throws into the catch.
                var withdrawalSetting = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_withdrawal_refund_preservation_amount);
                if (withdrawalSetting != null)
                {
                    var value = int.Parse(withdrawalSetting);
                    if (value == 1)
                    {
                        shiQue = Convert.ToDecimal(m_currentMemberModel.f_sc_money.Value);
                    }
                    else
                    {
                        shiQue = Convert.ToDecimal(m_currentMemberModel.f_sc_money.Value - m_MemberType.f_card_money.Value);
                    }
                }

                // Setting value 1 adds the card money back, so 450 becomes 500 again; with both
                // settings at 1 the result is 550.
                var consumeSetting = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_consume_usable_capital_preservation_amount);
                if (consumeSetting != null)
                {
                    var value = int.Parse(consumeSetting);
                    if (value == 1)
                    {
                        shiQue += Convert.ToDecimal(m_MemberType.f_card_money.Value);
                    }
                }

                // Save later checks the entered refund against this figure as its upper bound.
                tzxDecimalTextBoxMemberShiQu.Text = shiQue.ToString("#0.00");

                tzxTextBoxExMemberQuKuanTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                tzxDecimalTextBoxQuKuan.Focus();
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, because it is
                // usually more specific.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "会员退款界面加载出错." + error, ex);
            }
        }

        /// <summary>
        /// 读卡按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // Releases the previous member's lock before a new card can replace that member.
            MemberLockManager.Instance.UnLockMemeber();
            var m_ReadInfo = ICCardFunction.ReadInfoFromICCard(true, true);

            if (!m_ReadInfo)
                return;

            // When this lookup fails, the read button is re-enabled and the current member is
            // kept.
            if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
            {
                tzxButtonExReadCard.IsEnabled = true;
                return;
            }

            var memberModel = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            if (memberModel == null)
            {
                MessageBoxHelper.Show("不存在该会员信息", "提示");
                return;
            }

            // A nonzero i_repeat is rejected with the message that the card is not at this
            // terminal.
            if (memberModel.i_repeat != 0)
            {
                MessageBoxHelper.Show("该卡不在终端！", "提示");
                return;
            }

            if (memberModel != null)
            {
                var memberNo = memberModel.v_no;
                var cardNmubr = memberModel.v_card_no;
                var islocker = MemberLockManager.Instance.GetMemberStatus(memberNo, cardNmubr,
                    EMemberStatus.Other);
                if (!islocker)
                {
                    return;
                }
            }

            // The member is replaced only after the lookup, repeat and lock checks all pass, so a
            // failed read leaves the previous member on screen.
            m_currentMemberModel = memberModel;

            InitMemberProfile();
        }

        /// <summary>
        /// 保存按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonMemberSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_currentMemberModel == null)
            {
                MessageBoxHelper.Show("请先读取会员卡。", "提示");
                return;
            }

            // The member type must exist and have a nonzero i_qk_flag for withdrawals to be
            // allowed.
            var m_MemberType = MemberProfileManager.Instance.getLxModel(m_currentMemberModel.v_hy_lx_no);
            if (m_MemberType == null || m_MemberType.i_qk_flag == 0)
            {
                MessageBoxHelper.Show("不允许取款操作。", "提示");
                return;
            }

            // Statuses 1, 2 and 3 each block the refund with their own message; any other status
            // goes on.
            if (m_currentMemberModel.i_status == 1)
            {
                MessageBoxHelper.Show("该卡已挂失不允许取款操作。", "提示");
                return;
            }

            if (m_currentMemberModel.i_status == 2)
            {
                MessageBoxHelper.Show("该卡已注销不允许取款操作。", "提示");
                return;
            }

            if (m_currentMemberModel.i_status == 3)
            {
                MessageBoxHelper.Show("该卡已冻结不允许退款操作。", "提示");
                return;
            }

            // Zero in either the refundable box or the refund box stops the save.
            if (tzxDecimalTextBoxMemberShiQu.InputValue == 0 || tzxDecimalTextBoxQuKuan.InputValue == 0)
            {
                MessageBoxHelper.Show("退款金额输入有误，请检查后再操作.", "提示");
                return;
            }

            if (tzxDecimalTextBoxMemberShiQu.InputValue < tzxDecimalTextBoxQuKuan.InputValue)
            {
                MessageBoxHelper.ShowTip("退款金额不得大于实际可退款金额，请检查后再操作。", "提示");
                return;
            }

            // The remaining balance is the current total minus the refund, for example 300 − 120 =
            // 180.
            var leaveSumMoney = m_currentMemberModel.f_total_money.Value - tzxDecimalTextBoxQuKuan.InputValue;
            tzxTextBoxExMemberQuHouYuEr.Text = leaveSumMoney.ToString("#0.00");
            var result = true;
            // Type-1 cards are re-read and must match the member's card number. The remaining
            // balance is written to the card before any server data changes.
            if (m_currentMemberModel.i_card_type == 1)
            {
                var readInfo = ICCardFunction.ReadInfoFromICCard(true, true);
                if (!readInfo)
                    return;

                if (MwrfCard.vipCardID != m_currentMemberModel.v_card_no)
                {
                    MessageBoxHelper.Show("您读取的卡卡号和录入的卡号不一致.", "提示");
                    return;
                }

                MwrfCard.vipLeaveSumMoney = tzxTextBoxExMemberQuHouYuEr.Text;
                result = ICCardFunction.WriteInfoToICCard();
            }

            if (result)
            {
                var _quKuanMoney = tzxDecimalTextBoxQuKuan.InputValue;
                // The pre-refund total is kept so the card can be restored if the server update
                // fails, and it is also passed to the SMS.
                var _beforeAccountMoney = m_currentMemberModel.f_total_money.Value;

                // The refund is taken from f_sc_money and both balances are clamped at zero; for
                // example, f_sc_money 100 with a refund of 120 gives −20, which becomes 0.
                m_currentMemberModel.f_sc_money = m_currentMemberModel.f_sc_money - Convert.ToDecimal(tzxDecimalTextBoxQuKuan.InputValue);
                m_currentMemberModel.f_total_money = Convert.ToDecimal(leaveSumMoney);
                if (m_currentMemberModel.f_sc_money < 0)
                {
                    m_currentMemberModel.f_sc_money = 0;
                }

                if (m_currentMemberModel.f_total_money < 0)
                {
                    m_currentMemberModel.f_total_money = 0;
                }

                // The refund is stored as a recharge record with negative current and paid
                // amounts, no donated amount, and operation type 5.
                var m_czjl_model = new mem_recharge_record();
                m_czjl_model.v_hy_no = m_currentMemberModel.v_no;
                m_czjl_model.v_mark = tzxTextBoxExMemberNote.Text;
                m_czjl_model.v_operator_name = PublicVariables.CurrentUser.v_name;

                m_czjl_model.i_operator_pk = PublicVariables.CurrentUser.pk;
                m_czjl_model.t_pay_time = DateTime.Now;

                m_czjl_model.f_benci_money = -tzxDecimalTextBoxQuKuan.InputValue;
                m_czjl_model.f_donate_money = 0;
                m_czjl_model.f_pay_money = -tzxDecimalTextBoxQuKuan.InputValue;
                m_czjl_model.f_sc_total_money = m_currentMemberModel.f_sc_money;
                m_czjl_model.f_zs_total_money = m_currentMemberModel.f_zs_money;
                m_czjl_model.f_total_money = m_currentMemberModel.f_total_money;
                m_czjl_model.v_hy_lx_name = m_currentMemberModel.v_hy_lx_name;
                m_czjl_model.v_hy_lx_no = m_currentMemberModel.v_hy_lx_no;
                m_czjl_model.v_hy_name = m_currentMemberModel.v_name;
                m_czjl_model.v_card_no = m_currentMemberModel.v_card_no;
                m_czjl_model.i_pay_kind = SelectPaymentWay.i_payment_type;
                m_czjl_model.v_pay_kind_name = SelectPaymentWay.v_payment_way;
                m_czjl_model.i_hy_cp_pc = m_currentMemberModel.i_hy_cp_pc;
                m_czjl_model.i_operation_type = 5;
                // Shift fields are filled only while a shift is open.
                if (PublicVariables.CurrentShiftModel != null)
                {
                    m_czjl_model.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                    m_czjl_model.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                }

                // If the profile money update fails, only a type-1 card is put back; the in-memory
                // member keeps its reduced balances.
                if (!MemberManager.IsUpdateMemberProfileMoney(m_currentMemberModel, m_czjl_model))
                {
                    // A type-1 card gets its earlier balance written back.
                    if (m_currentMemberModel.i_card_type == 1)
                    {
                        MwrfCard.vipLeaveSumMoney = _beforeAccountMoney.ToString("#0.00");
                        ICCardFunction.WriteInfoToICCard();
                    }
                    return;
                }

                // The profile is saved locally and the record is added before the web update,
                // which is called with the record's pk.
                MemberProfileManager.Instance.zlUpdate(m_currentMemberModel);
                MemberProfileManager.Instance.hyCzjlAdd(m_czjl_model);
                WebServiceManager.Instance.UpdateBossMemberProfileMoney(m_czjl_model.pk);

                // The operator record uses its own context, which is saved and disposed within
                // this block.
                using (var db = new zenraren_vip_proEntitiesConn())
                {
                    MemberManager.Instance.addMemberOperatorRecord(m_currentMemberModel,
                        MemberProfileManager.MemberOperationType.MemberOperationTypeRefund, db, m_czjl_model.f_benci_money.Value, tzxTextBoxExMemberNote.Text,
                        m_czjl_model.f_pay_money.Value, m_czjl_model.f_donate_money.Value, m_czjl_model.f_benci_money.Value, 0);

                    db.SaveChanges();
                }

                // A full refund increments i_hy_cp_pc only after the record and profile have been
                // saved, so those writes hold the earlier value.
                if (tzxDecimalTextBoxMemberShiQu.InputValue == tzxDecimalTextBoxQuKuan.InputValue)
                {
                    m_currentMemberModel.i_hy_cp_pc = m_currentMemberModel.i_hy_cp_pc + 1;
                }

                // The voucher data is a dictionary serialised to JSON, with the refund amount,
                // member, operator name and operation type.
                if (tzxCheckBoxPrintVoucher.IsChecked.GetValueOrDefault())
                {
                    var analysis = new Dictionary<string, object>();
                    analysis.Add("向会员退款金额", tzxDecimalTextBoxQuKuan.InputValue);
                    analysis.Add("currenMemberModel", m_currentMemberModel);
                    analysis.Add("operationname", PublicVariables.CurrentUser.v_name);
                    analysis.Add("payment_type", m_czjl_model.i_operation_type);

                    var value = JsonHelper.ToJson(analysis);
                    PrintManager.MemRefundPrint(value);
                }

                MessageBoxHelper.ShowTip("数据保存成功", "提示");
                // The system log entry records the operator's name and number, the card number and
                // the refund amount.
                var loggerContent = PublicVariables.CurrentUser.v_name + "(工号:" + PublicVariables.CurrentUser.v_no + ")" + "成功对卡号(" + m_currentMemberModel.v_card_no + ")会员执行退款操作" + "金额：" + tzxDecimalTextBoxQuKuan.InputValue.ToString("#0.00");
                SystemLogger.InsertLoggerToSystem("退款操作", loggerContent, 0);

                // The amount boxes and note are reset, and the balance box shows the new total.
                tzxDecimalTextBoxMemberShiQu.Text = "0.00";
                tzxDecimalTextBoxQuKuan.Text = "0.00";
                tzxTextBoxExMemberYuEr.Text = m_currentMemberModel.f_total_money.Value.ToString("#0.00");
                tzxTextBoxExMemberQuHouYuEr.Text = "0.00";
                tzxTextBoxExMemberNote.Text = "";

                // An SMS is sent only when i_send_sms is 0, with the refund amount and the
                // pre-refund balance.
                if (m_currentMemberModel.i_send_sms == 0)
                {
                    var list = new List<mem_data>();
                    list.Add(m_currentMemberModel);
                    SMSFunctionManager.SendSMSNofityForSpecialSMS(list, _quKuanMoney, _beforeAccountMoney, SMSType.WithdrawMoneySMS);
                }

                // Closing raises Window_Closed, which releases the member lock.
                Close();
            }
        }

        /// <summary>
        /// 可退款金额textbox编辑事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxbXm_TextChanged(object sender, RoutedEventArgs e)
        {
            // An amount above the refundable figure only shows a tip, and the after-refund box
            // keeps its last value.
            if (tzxDecimalTextBoxQuKuan.InputValue > tzxDecimalTextBoxMemberShiQu.InputValue)
            {
                MessageBoxHelper.ShowTip("输入的退款金额,已超过可退款金额。", "提示");
                return;
            }
            else
            {
                // The after-refund balance uses the balance shown on screen, for example 300.00 −
                // 120 = 180.00.
                var m_MemberYuE = tzxTextBoxExMemberYuEr.InputValue;
                tzxTextBoxExMemberQuHouYuEr.Text = (m_MemberYuE - tzxDecimalTextBoxQuKuan.InputValue).ToString("#0.00");
            }
        }

        /// <summary>
        /// 打印设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrintSetting_Click(object sender, RoutedEventArgs e)
        {
            // Owning the print-settings dialog keeps it modal above this window.
            var window = new BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        #endregion 按钮事件

        private void Window_Closed(object sender, EventArgs e)
        {
            // Releases the lock however the window closes, whether after a save or a cancel.
            MemberLockManager.Instance.UnLockMemeber();
        }
    }
}
