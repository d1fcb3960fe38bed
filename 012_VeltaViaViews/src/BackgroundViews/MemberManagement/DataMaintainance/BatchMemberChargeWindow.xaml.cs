/*
 * A WPF window that tops up the balance of every member in a list by the same amount in one batch.
 * The loaded handler puts the member count on the form, and the focus handlers derive the gift,
 * per-member total and batch totals from the paid amount. Saving validates the form and can route
 * payment through a payment dialog. It then asks for password verification and queues the commit
 * on the UI dispatcher. The commit can post the batch to a web service first, then updates each
 * member locally, records the top-up, sends optional SMS and voucher output, and logs and closes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using QuaviNex.Common;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.SMSFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// BatchMemberChargeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchMemberChargeWindow : WindowBase
    {
        /// <summary>
        /// Members to top up, supplied by the caller; the batch upload takes its type number from
        /// the first entry, so the list must not be empty when saving.
        /// </summary>
        private List<mem_data> m_memList = null;

        /// <summary>
        /// Member type number, used to look up the gift rules and printed on the voucher.
        /// </summary>
        private string m_typeNo = null;

        /// <summary>
        /// Member count text captured at save time, before the form is reset, so the final log
        /// message still has it.
        /// </summary>
        private string m_memberCodes = null;

        /// <summary>
        /// Payment name sent to the web service and written into each recharge record.
        /// </summary>
        private string m_paymentWay = null;

        /// <summary>
        /// Batch total captured at save time so the log message can include it after the fields are
        /// cleared.
        /// </summary>
        private string m_oneMoney = null;

        /// <summary>
        /// Cached maximum top-up; once a setting value has been read it stays here even if a later
        /// lookup returns null.
        /// </summary>
        private string m_MemberChongZhiMaxMoney = null;

        /// <summary>
        /// 批量会员充值窗口 - 初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BatchMemberChargeWindow(List<mem_data> memList, string typeNo)
        {
            // Fields are assigned after the XAML is built; Window_Loaded later reads m_memList, so
            // the list must be non-null by then.
            InitializeComponent();
            this.m_memList = memList;
            this.m_typeNo = typeNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // Save with payment through the payment dialog (curYuer true).
            saveModel(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Save without the payment dialog, using the selected payment way.
            saveModel(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveModel(bool curYuer)
        {
            decimal inputValue = this.tzxDecimalTextBoxMemberChongZhi.InputValue;
            // Checks the total per-member top-up, not the paid amount; zero or negative stops the
            // save.
            if (inputValue <= 0M)
            {
                MessageBoxHelper.ShowTip("金额不能小于0.", "提示");
                return;
            }
            // The member-count box holds the list size from Window_Loaded; "0" means there is
            // nothing to charge.
            if (this.tzxTextBoxExMemberCode.Text == "0")
            {
                MessageBoxHelper.ShowTip("没有选择会员！", "提示");
                return;
            }

            var oneMemberMaxMoney = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_max_momey);
            if (oneMemberMaxMoney != null)
            {
                this.m_MemberChongZhiMaxMoney = oneMemberMaxMoney;
            }
            // With no limit configured the bound is decimal.MaxValue, so the check never fires;
            // for example a setting of "500" with a paid amount of 600 shows the warning and
            // resets the box to 500.
            decimal d = this.m_MemberChongZhiMaxMoney == null ? decimal.MaxValue : decimal.Parse(this.m_MemberChongZhiMaxMoney);
            // The limit applies only while the paid-amount box is enabled.
            if (d < this.tzxDecimalTextBoxMemberShiShou.InputValue && this.tzxDecimalTextBoxMemberShiShou.IsEnabled)
            {
                string @string = string.Format("单位充值金额不能超过 {0} 元！", this.m_MemberChongZhiMaxMoney);
                MessageBoxHelper.ShowWarning(@string, "提示");
                this.tzxDecimalTextBoxMemberShiShou.Text = d.ToString();
                return;
            }
            if (!MessageBoxHelper.ShowTip("确认保存信息？", "提示"))
            {
                return;
            }
            int paymentWay = this.comboBoxPaymentWay.SelectedIndex;
            // Combo index 4 is sent as pay kind 7; every other index is sent unchanged.
            if (paymentWay == 4) { paymentWay = 7; }
            if (curYuer)//实收金额 全部用余额支付
            {
                // The payment dialog is asked for the per-member paid amount times the member
                // count, e.g. 100 × 5 members = 500; if the dialog fails or is cancelled, nothing
                // is saved.
                if (!PaymentEntryFunc_2(this.tzxDecimalTextBoxMemberShiShou.InputValue * Convert.ToInt32(this.tzxTextBoxExMemberCode.Text)))
                {
                    return;
                }
                // After a successful payment, pay kind 6 is sent instead of the combo index.
                paymentWay = 6;
                this.m_paymentWay = "余额支付";
            }
            this.m_paymentWay = this.comboBoxPaymentWay.Text;
            // Captured now because the commit below resets these boxes before the log message is
            // built.
            this.m_memberCodes = this.tzxTextBoxExMemberCode.Text;
            this.m_oneMoney = this.tzxDecimalTextBoxMemberChongZhibenci.Text;
            PasswordVerfityView passwordVerfityView = new PasswordVerfityView();
            passwordVerfityView.Owner = this;
            passwordVerfityView.ShowDialog();
            // Nothing is committed unless password verification passes.
            if (!passwordVerfityView.VerfityPassed)
            {
                return;
            }
            base.IsNowBusyVisibility = Visibility.Visible;
            // Queued at Background priority on the UI dispatcher, so the busy indicator can render
            // first and the controls can still be read inside the lambda; saveModel returns before
            // this work runs.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {

                string rMessage;
                // When upload is allowed, the whole batch goes to the web service in one call, and
                // a failure stops everything before any member is changed locally.
                if (WebServiceManager.Instance.isAllowUpload())
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("s_code", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
                    dic.Add("i_operator_pk", PublicVariables.CurrentUser.pk);
                    dic.Add("v_operator_name", PublicVariables.CurrentUser.v_name);
                    // One type number stands for the whole batch, taken from the first member.
                    dic.Add("v_hy_lx_no", m_memList[0].v_hy_lx_no);

                    dic.Add("f_shishou_money", this.tzxDecimalTextBoxMemberShiShou.InputValue.ToString("0.00"));
                    dic.Add("f_zengsong_money", this.tzxDecimalTextBoxZengSong.InputValue.ToString("0.00"));
                    dic.Add("f_chongzhi_benci_money", this.tzxDecimalTextBoxMemberChongZhi.InputValue.ToString("0.00"));
                    // Timestamp helper called with 13 as its second argument.
                    dic.Add("i_operator_time", TimeStampHelper.GetTimeStamp(DateTime.Now, 13));
                    dic.Add("v_mark", "[批量会员充值]" + this.tzxTextBoxExMemberNote.Text);

                    dic.Add("i_pay_kind", paymentWay);
                    dic.Add("v_pay_kind_name", this.m_paymentWay);

                    var shift = PublicVariables.CurrentShiftModel;
                    if (shift != null)
                    {
                        dic.Add("i_jb_pk", shift.pk);
                        dic.Add("v_jb_name", shift.v_jiaoban_name);
                    }
                    string data = JsonHelper.ToJson(dic);
                    string error = "";
                    bool ssd = WebServiceManager.Instance.BatchMemberProfileRechargeData(data, ref error);
                    if (!ssd)
                    {
                        base.IsNowBusyVisibility = Visibility.Hidden;
                        MessageBoxHelper.ShowTip(error, "提示");
                        return;
                    }

                }


                // Each member gets the per-member amounts, not the batch totals; e.g. paid 100,
                // gift 10, total 110 turn balances of 50/5/55 into 150/15/165.
                foreach (var item in m_memList)
                {
                    item.f_sc_money = item.f_sc_money + this.tzxDecimalTextBoxMemberShiShou.InputValue;
                    item.f_zs_money = item.f_zs_money + this.tzxDecimalTextBoxZengSong.InputValue;
                    item.f_total_money = item.f_total_money + this.tzxDecimalTextBoxMemberChongZhi.InputValue;
                    // Persists the new balances before the recharge record is built from them.
                    var ispayTrue = MemberProfileManager.Instance.UpdateMemMoney(item);

                    mem_recharge_record modifyModel = new mem_recharge_record();
                    modifyModel.v_hy_no = item.v_no;  //会员编号
                    modifyModel.v_mark = "[批量会员充值]" + this.tzxTextBoxExMemberNote.Text;//备注
                    modifyModel.v_operator_name = PublicVariables.CurrentUser.v_name;//操作人
                    modifyModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                    modifyModel.t_pay_time = DateTime.Now; //时间
                    modifyModel.f_benci_money = this.tzxDecimalTextBoxMemberChongZhi.InputValue;//充值金额
                    modifyModel.f_donate_money = this.tzxDecimalTextBoxZengSong.InputValue;//赠送金额
                    modifyModel.f_pay_money = this.tzxDecimalTextBoxMemberShiShou.InputValue;//实收
                    // Record totals are the balances after this top-up.
                    modifyModel.f_sc_total_money = item.f_sc_money; //充值之后可用金额
                    modifyModel.f_zs_total_money = item.f_zs_money; //充值之后赠送金额
                    modifyModel.f_total_money = item.f_total_money;
                    modifyModel.v_hy_lx_name = item.v_hy_lx_name; //会员类型名称
                    modifyModel.v_hy_lx_no = item.v_hy_lx_no; //会员类型
                    modifyModel.v_hy_name = item.v_name;  //会员姓名
                    modifyModel.v_card_no = item.v_card_no;//会员卡号
                    modifyModel.i_operation_type = Convert.ToInt32(MemberProfileManager.MemberOperationType.MemberOperationTypePayment);//操作类型
                    modifyModel.i_pay_kind = paymentWay;
                    modifyModel.v_pay_kind_name = this.m_paymentWay;
                    modifyModel.i_hy_cp_pc = item.i_hy_cp_pc;

                    var shift = PublicVariables.CurrentShiftModel;
                    if (shift != null)
                    {
                        modifyModel.i_jb_pk = shift.pk;//班别
                        modifyModel.v_jb_name = shift.v_jiaoban_name; //班别名称
                    }
                    modifyModel.i_delete = 0;//撤销
                    modifyModel.i_revocation_type = 0;//撤销类型
                    MemberProfileManager.Instance.hyCzjlAdd(modifyModel);
                    // Passes the record's pk after hyCzjlAdd, so it is read once the record has
                    // been added.
                    WebServiceManager.Instance.UpdateBossMemberProfileMoney(modifyModel.pk);
                    // A new context per member; SaveChanges commits that member's operator record
                    // on its own.
                    using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
                    {
                        MemberManager.Instance.addMemberOperatorRecord(item, MemberProfileManager.MemberOperationType.MemberOperationTypePayment, context,
                            modifyModel.f_benci_money.Value, modifyModel.v_mark, modifyModel.f_pay_money.Value,
                            modifyModel.f_donate_money.Value, modifyModel.f_benci_money.Value, 0);
                        context.SaveChanges();
                    }

                    // SMS goes out one member at a time, only when i_send_sms is 0 and a mobile
                    // number is present.
                    if (item.i_send_sms == 0 && !String.IsNullOrEmpty(item.v_mobile))
                    {//发送短信
                        List<mem_data> smsSendList = new List<mem_data>();
                        smsSendList.Add(item);
                        SMSFunctionManager.SendSMSNofityForChongZhi(smsSendList);
                    }
                }
                // The busy indicator is hidden before printing, resetting and closing.
                base.IsNowBusyVisibility = Visibility.Hidden;
                // The voucher prints the batch figures once for the whole batch, not once per
                // member.
                if (this.tzxCheckBoxPrintVoucher.IsChecked.GetValueOrDefault())
                {
                    Dictionary<string, object> ticketData = new Dictionary<string, object>();
                    ticketData.Add("v_count", this.tzxTextBoxExMemberCode.Text.Trim());
                    ticketData.Add("v_hy_lx_no", this.m_typeNo);
                    ticketData.Add("v_pay_style_name", this.comboBoxPaymentWay.Text);
                    ticketData.Add("f_pay_money", (tzxDecimalTextBoxMemberShiShou.Text).Trim());
                    ticketData.Add("f_donate_money", (tzxDecimalTextBoxZengSong.Text).Trim());
                    ticketData.Add("f_recharge_money", (tzxDecimalTextBoxMemberChongZhi.Text).Trim());
                    ticketData.Add("f_one_recharge_money", (tzxDecimalTextBoxMemberChongZhibenci.Text).Trim());
                    ticketData.Add("v_operator_name", PublicVariables.CurrentUser.v_name);
                    ticketData.Add("v_mark", (tzxTextBoxExMemberNote.Text).Trim());
                    PrintManager.MemBatchRechagePrint(JsonHelper.ToJson(ticketData));
                }
                // The form is reset to the same defaults that Window_Loaded sets, apart from the
                // count, which becomes "0".
                this.tzxTextBoxExMemberCode.Text = "0";
                this.tzxDecimalTextBoxMemberShiShou.Text = "0.00";
                this.tzxDecimalTextBoxZengSong.Text = "0.00";
                this.tzxDecimalTextBoxMemberChongZhi.Text = "0.00";
                this.comboBoxPaymentWay.SelectedIndex = 0;
                this.tzxDecimalTextBoxMemberChongZhibenci.Text = "0.00";
                this.tzxTextBoxExMemberYuEr.Text = "0.00";
                this.tzxTextBoxExMemberNote.Text = "";
                // 记录会员充值
                string message = string.Format("员工姓名：{0},员工编号：{1},会员编号：{2},金额：{3}",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.m_memberCodes, this.m_oneMoney);
                // The Iptv client logs under a separate interface constant; the other four listed
                // client types log as OPERATION, and any other client type writes no log.
                switch (PublicVariables.CurrentClientType)
                {
                    case QuaviNex.Common.SoftVersion.ClientType.Iptv:
                        SystemLogger.InsertLoggerToSystem(Constants.INTERFACE_CZJL_HYCZ, message, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.前台管理:
                        SystemLogger.InsertLoggerToSystem(Constants.OPERATION, message, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.Internet:
                        SystemLogger.InsertLoggerToSystem(Constants.OPERATION, message, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.Ccm:
                        SystemLogger.InsertLoggerToSystem(Constants.OPERATION, message, 0);
                        break;
                    case QuaviNex.Common.SoftVersion.ClientType.Checkout:
                        SystemLogger.InsertLoggerToSystem(Constants.OPERATION, message, 0);
                        break;
                }
                
                // The window closes only after a successful commit; upload failure returns earlier
                // and leaves it open.
                this.Close();
            }));
        }

        /// <summary>
        /// Returns true only when a payment dialog could be created and reports isPaySuccess; a
        /// null dialog counts as a failed payment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PaymentEntryFunc_2(decimal payMoney)
        {
            bool result = true;

            var payWindow = TzxPayManager.Instance.initTzxPayForm();
            if (payWindow == null)
            {
                return false;
            }
            // The amount is set before ShowDialog so the dialog opens already holding the batch
            // amount.
            payWindow.m_payMoney = payMoney;
            payWindow.Owner = this;
            payWindow.ShowDialog();
            if (!payWindow.isPaySuccess)
            {
                result = false;
            }
            return result;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tzxButtonExXiaoLiangDaYinSetting_Click(object sender, RoutedEventArgs e)
        {
            // Opens print settings modally, owned by this window.
            MemberPrintSettingWindow window = new MemberPrintSettingWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tzxDecimalTextBoxMemberShiShou_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal inputValue = this.tzxDecimalTextBoxMemberShiShou.InputValue;
            var parameterValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_allow_shishou_momey_is_ling);
            // A zero paid amount returns without recomputing the other fields; the tip appears
            // only when the zero-allowed setting is "0".
            if (inputValue == 0 || inputValue == Convert.ToDecimal(0))
            {
                if (parameterValue == "0")
                {
                    MessageBoxHelper.ShowTip("单位充值金额不能为0.", "提示");
                    return;
                }
                return;
            }
            // Despite the name, the method returns the gift amount computed from the paid amount.
            decimal chongzhiJine = DengFenZhongxinghuiyuan(); //赠送金额
            this.tzxDecimalTextBoxZengSong.Text = chongzhiJine.ToString();
            // Reads the gift box back after it was set, so a rule-computed gift goes into the
            // per-member total; e.g. paid 100 + gift 10 = 110.
            this.tzxDecimalTextBoxMemberChongZhi.Text = (this.tzxDecimalTextBoxMemberShiShou.InputValue + this.tzxDecimalTextBoxZengSong.InputValue).ToString();
            // Batch totals multiply by the member count: 110 × 5 = 550 total, and the paid-only
            // figure below gives 100 × 5 = 500.
            this.tzxDecimalTextBoxMemberChongZhibenci.Text = (this.tzxDecimalTextBoxMemberChongZhi.InputValue * Convert.ToDecimal(this.tzxTextBoxExMemberCode.InputValue)).ToString();
            this.tzxTextBoxExMemberYuEr.Text = (this.tzxDecimalTextBoxMemberShiShou.InputValue * Convert.ToDecimal(this.tzxTextBoxExMemberCode.InputValue)).ToString();
        }

        /// <summary>
        /// 获取会员赠送金额 根据设置计算
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal DengFenZhongxinghuiyuan()
        {
            // Returns zero unless the gift feature setting parses to a non-zero integer, a mode is
            // set and a rule exists for this type and paid amount.
            string enable_set_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
            if (enable_set_str == null)
            {
                return decimal.Zero;
            }
            int enable_set = int.Parse(enable_set_str);
            if (enable_set == 0)
            {
                return decimal.Zero;
            }
            string set_id_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index);
            if (set_id_str == null)
            {
                return decimal.Zero;
            }
            // Rules are looked up by member type and the paid amount.
            mem_given_rules rules = MemberProfileManager.Instance.getLxCzzsgzModel(this.m_typeNo, this.tzxDecimalTextBoxMemberShiShou.InputValue);
            if (rules == null)
            {
                return decimal.Zero;
            }
            decimal zuizongzengsonger = default(decimal);
            // Mode "0" gives the rule's fixed amount; mode "1" gives a percentage, e.g. 200 paid
            // at rate 5 gives 200 × 5 × 0.01 = 10; any other mode gives zero.
            if (set_id_str == "0")
            {
                zuizongzengsonger = rules.f_send_money.Value;//充值送固定金额
            }
            else if (set_id_str == "1")
            {
                zuizongzengsonger = this.tzxDecimalTextBoxMemberShiShou.InputValue * rules.f_send_rate.Value * 0.01M;//充值送金额的比率
            }
            return zuizongzengsonger;
        }

        /// <summary>
        /// Recomputes the same derived fields when the gift is edited by hand, without reapplying
        /// the gift rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tzxDecimalTextBoxZengSong_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal inputValue = this.tzxDecimalTextBoxZengSong.InputValue;
            this.tzxDecimalTextBoxMemberChongZhi.Text = (this.tzxDecimalTextBoxMemberShiShou.InputValue + inputValue).ToString();
            this.tzxDecimalTextBoxMemberChongZhibenci.Text = (this.tzxDecimalTextBoxMemberChongZhi.InputValue * Convert.ToDecimal(this.tzxTextBoxExMemberCode.InputValue)).ToString();
            this.tzxTextBoxExMemberYuEr.Text = (this.tzxDecimalTextBoxMemberShiShou.InputValue * Convert.ToDecimal(this.tzxTextBoxExMemberCode.InputValue)).ToString();
        }

        /// <summary> 
        /// 获取充值赠送方案的属性显示状态。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setTextBoxEnable()
        {
            string enable_update_chongzhi_zengsong_fangan_money_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(
                                  MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money);
            // A missing setting, or a value other than "0" or "1", leaves the gift box in its XAML
            // state.
            if (enable_update_chongzhi_zengsong_fangan_money_str == null)
            {
                return;
            }
            if (enable_update_chongzhi_zengsong_fangan_money_str == "0")//不允许修改方案金额   
            {
                this.tzxDecimalTextBoxZengSong.IsEnabled = false;
            }
            else if (enable_update_chongzhi_zengsong_fangan_money_str == "1")  //允许修改方案金额   
            {
                this.tzxDecimalTextBoxZengSong.IsEnabled = true;
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsNowBusyVisibility = System.Windows.Visibility.Hidden;
            // The member count is what the save check and every batch multiplication read.
            this.tzxTextBoxExMemberCode.Text = this.m_memList.Count.ToString();
            this.tzxTextBoxExMemberChongZhiTime.Text = DateTime.Now.ToString();
            this.tzxDecimalTextBoxZengSong.Text = "0.00";
            this.tzxDecimalTextBoxMemberChongZhi.Text = "0.00";
            this.comboBoxPaymentWay.SelectedIndex = 0;
            this.tzxDecimalTextBoxMemberChongZhibenci.Text = "0.00";
            this.tzxTextBoxExMemberYuEr.Text = "0.00";
            //根据会员参数设置修改赠送是否允许编辑
            setTextBoxEnable();
        }
    }
}
