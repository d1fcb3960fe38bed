/*
 * Runs a dialog that cancels a member's card and refunds the member's stored value through a
 * chosen payment way. A member given in m_currentMemberModel, or read from a card, is checked by
 * IsCancelCard and locked through MemberLockManager. InitDate then fills the form with the
 * refundable amount. The OK handler checks the entered refund and may clear card type 1 cards. It
 * then saves an operator record and a negative recharge record, zeroes the member's balances,
 * pushes both to the web side and closes. The member lock is released before each new card read
 * and when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Log;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// MemberCancelCardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCancelCardWindow : FenteTia.Template.WindowBase
    {
        public MemberCancelCardWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backing list for the payment-way combo box; Window_Loaded replaces it as a whole with
        /// the cashier ways from CashierWayManager.
        /// </summary>
        List<base_cashier_way> _paymentWayList = new List<base_cashier_way>();
        /// <summary>
        /// 支出方式集合
        /// </summary>
        public List<base_cashier_way> PaymentWayList
        {
            get { return _paymentWayList; }
            // Raising PropertyChanged lets bound controls refresh when the whole list is swapped;
            // adding or removing items inside the list raises nothing here.
            set { _paymentWayList = value; OnPropertyChanged("PaymentWayList"); }
        }
        /// <summary>
        /// Starts null; the OK handler reads its payment type and name into the recharge record.
        /// </summary>
        base_cashier_way _selectPaymentWay = null;
        /// <summary>
        /// 选中的支出方式
        /// </summary>
        public base_cashier_way SelectPaymentWay
        {
            get { return _selectPaymentWay; }
            set { _selectPaymentWay = value; OnPropertyChanged("SelectPaymentWay"); }
        }



        /// <summary>
        /// 当前查询的会员模型
        /// </summary>
        public mem_data m_currentMemberModel = null;

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Releases any lock left from an earlier member before this window takes its own.
            Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
            // The refund box stays disabled until a card is read, so an amount for a member handed
            // in before loading is shown but cannot be edited.
            zenrarenDecimalTextBoxMemberShiTuiJinEr.IsEnabled = false;
            zenrarenDecimalTextBoxMemberShiTuiJinEr.Focus();
            comboBoxPaymentWay.SelectedIndex = 0;
            var list = CashierWayManager.Instance.GetCashierWayMemModelDataList();
            PaymentWayList = list;
            // Selects the first payment way, or null when the list is empty; this replaces the
            // index 0 set before the list was loaded.
            comboBoxPaymentWay.SelectedItem = PaymentWayList.FirstOrDefault();
            // IsCancelCard returns false when no member was assigned, so the window closes when it
            // is opened without m_currentMemberModel.
            bool isCancelCard = IsCancelCard();
            if (!isCancelCard)
            {
                this.Close();
            }

            //会员加锁，防止修改信息
            if (m_currentMemberModel != null)
            {
                string memberCode = m_currentMemberModel.v_no;
                string memberCardNo = m_currentMemberModel.v_card_no;
                // Locks the member with status Other. On failure the member is dropped and
                // InitDate is skipped, so the form stays empty and the OK button reports that no
                // member exists.
                bool lockIsOk = Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(memberCode, memberCardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Other);
                if (!lockIsOk)
                {
                    m_currentMemberModel = null;
                    return;
                }
            }
            InitDate();
        }

        /// <summary>
        /// 判断当前卡是否能退卡
        /// </summary>
        /// <returns></returns>
        private bool IsCancelCard()
        {
            // The checks run in order, and the first one that fails shows its message and returns
            // false; a null member returns false with no message.
            bool result = false;
            if (m_currentMemberModel == null)
            {
                return result;
            }
            //第一个个会员状态， 第二个是卡状态，1，正常，2挂失，3退卡，4待制卡，5未领卡, 6临时卡
            if (m_currentMemberModel.i_status == 2)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("会员处于挂失状态无法操作 ！", "tip");
                return false;
            }

            // Only a card status of exactly 2 passes here; any other value shows the not-normal
            // message, which names the member number.
            if (m_currentMemberModel.i_card_status != 2)
            {
                var message = string.Format("{0} 会员卡处于非正常状态，无法退卡 ！", m_currentMemberModel.v_no);
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(message, "tip");
                return result;
            }

            // Any positive points balance blocks cancellation; zero or negative points pass.
            if (m_currentMemberModel.f_total_jifen > 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("会员积分不为零，不能进行退会操作 ！", "tip");
                return result;
            }
            return true;
        }

        /// <summary>
        /// 初始化当前系统时间
        /// </summary>
        private void InitDate()
        {
            // Fills every member and refund field from m_currentMemberModel. Any exception, such
            // as int.Parse on a non-numeric setting or .Value on a null amount, is logged, and the
            // fields already filled stay as they are.
            try
            {
                if (m_currentMemberModel == null)
                {
                    return;
                }
                //初始化会员信息
                zenrarenTextBoxExMemberNo.Text = m_currentMemberModel.v_no;
                zenrarenTextBoxExMemberName.Text = m_currentMemberModel.v_name;
                zenrarenTextBoxExMemberNum.Text = m_currentMemberModel.v_card_no;
                // A null total balance shows as an empty box instead of throwing.
                zenrarenTextBoxExMemberYuEr.Text = (m_currentMemberModel.f_total_money == null ? "" : m_currentMemberModel.f_total_money.Value.ToString());
                //查询会员的备用金信息

                mem_type model = MemberProfileManager.Instance.getLxModel(m_currentMemberModel.v_hy_lx_no);
                // The deposit amount comes from the member type looked up by v_hy_lx_no.
                zenrarenTextBoxExBaoBenJinEr.Text = model.f_card_money.Value.ToString();



                // By default the deposit is held back from the refund; backMoney is the amount
                // taken off the stored value below.
                decimal backMoney = model.f_card_money.Value;
                zenrarenTextBoxExShiTuiBaoBenJinEr.Text = string.Empty;   ///   循环的备用金归零

                // 大于  这个时候备份金没有退   且 金额 是这最大 则备份金 退还最大
                ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
                string res = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_cancel_card_capital_preservation_amount);
                if (res != null)
                {
                    // When the setting reads 1, the deposit is shown in the refunded-deposit box
                    // and nothing is taken off the stored value.
                    int boolValue = int.Parse(res);
                    if (boolValue == 1)
                    {
                        zenrarenTextBoxExShiTuiBaoBenJinEr.Text = model.f_card_money.Value.ToString();   ///   循环的备用金归零
                        backMoney = 0;
                    }
                }

                // Example: stored value 100 and deposit 20 give 80 when the setting is not 1, and
                // 100 when it is 1. Stored value 10 with deposit 20 gives -10, which is clamped to
                // 0 below.
                var realMoney = m_currentMemberModel.f_sc_money.Value - backMoney;

                if (realMoney < 0)
                {
                    realMoney = 0;
                }
                // The same amount fills the editable refund box and the refundable-limit box that
                // the OK handler compares against.
                zenrarenDecimalTextBoxMemberShiTuiJinEr.Text = realMoney.ToString();
                zenrarenTextBoxExMemberKeTuiKaJinEr.Text = realMoney.ToString();
                // The cancel time is shown in local time, formatted to the second.
                zenrarenTextBoxExMemberCancelCardTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                string mssage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "读取当前系统时间异常" + mssage, ex);
            }
        }
        /// <summary>
        /// 读取卡按钮: 读取实体卡信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // Drops the lock on the member shown now before another card is read.
            Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
            // Reads the physical card; the vipCardID from this read is used for both the web
            // lookup and the local lookup below.
            bool result = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!result)
            {
                return;
            }
            // A false result from either call returns without changing the current member.
            result = MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true);
            if (!result)
            {
                return;
            }
            // Loads the local member record by the card number just read.
            mem_data model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);

            if (model == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("会员信息不存在，请尝试重新刷卡！", "tip");
                return;
            }
            else
            {
                if (model != null)
                {
                    string memberCode = model.v_no;
                    string memberCardNo = model.v_card_no;
                    // The lock is taken before the new member replaces m_currentMemberModel, so a
                    // failed lock leaves the form unchanged.
                    bool lockIsOk = Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(memberCode, memberCardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Other);
                    if (!lockIsOk)
                    {
                        model = null;
                        return;
                    }
                }
                //初始化
                zenrarenDecimalTextBoxMemberShiTuiJinEr.IsEnabled = true;
                m_currentMemberModel = model;
                // Refills the form, including the refundable limit, for the new member.
                InitDate();
            }
        }

        /// <summary>
        /// 取消会员的卡,从数据库读取当前会员的信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a member, for example after a failed lock at load.
            if (m_currentMemberModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("会员信息不存在，请尝试重新刷卡！ ", "tip");
                return;
            }

            // Example: with a refundable limit of 80, an entry of 90 is refused and -5 is refused,
            // while 0 to 80 continue.
            decimal refundJinEre = zenrarenDecimalTextBoxMemberShiTuiJinEr.InputValue;

            if (zenrarenTextBoxExMemberKeTuiKaJinEr.InputValue < refundJinEre)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("实退现金金额不能大于可退卡金额 ！", "tip");
                return;
            }
            if (refundJinEre < 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("会员实退现金不能小于0 ！", "tip");
                return;
            }


            //退卡，不能退赠送金额，不能退赠送金额，只能退储值，重新定会员信息，在修改退卡模式，
            //根据正常的计算机制进行计算

            if (m_currentMemberModel.i_card_type == 1)
            {
                // Card type 1 gets the clear-card question and other types a plain confirmation;
                // answering no leaves everything unchanged.
                bool result = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("磁条卡无法自动清0，点击是将人工清零会员卡，如取消则直接退卡 ！", "tip");
                if (!result)
                {
                    return;
                }
            }
            else
            {
                bool result = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("您确定要退卡吗 ！", "tip");
                if (!result)
                {
                    return;
                }
            }

            if (m_currentMemberModel.i_card_type == 1)
            {
                var writeResult = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("磁条卡无法自动清0，点击是将人工清零会员卡，如取消则直接退卡 ！", "tip");
                if (!writeResult)
                {
                    return;
                }
            }

            // Cards of other types have nothing written to them, so they go straight to the
            // database steps.
            bool writeCardResult = true;

            if (m_currentMemberModel.i_card_type == 1)
            {
                //清空余额和赠送信息       初始化卡面，修改卡状态
                QuaviNex.Device.MwrfCard.vipLeaveSumMoney = "0";
                // Sets the remaining-balance and gift fields to "0" in the shared card state
                // before WriteInfoToICCard writes them; if the write fails, nothing else in the
                // handler runs.
                QuaviNex.Device.MwrfCard.vipLeaveZengSong = "0";
                writeCardResult = ICCardFunction.WriteInfoToICCard();
            }

            if (writeCardResult)
            {
                if (m_currentMemberModel != null)
                {
                    string memberCode = m_currentMemberModel.v_no;
                    string memberCardNo = m_currentMemberModel.v_card_no;
                    // The lock is checked again just before any money changes.
                    bool lockIsOk = Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(memberCode, memberCardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Other);
                    if (!lockIsOk)
                    {
                        return;
                    }
                }
                // The gift balance is captured now because the member's amounts are zeroed a few
                // lines down.
                decimal cancellMoney = m_currentMemberModel.f_zs_money.Value;

                // The operator record is saved in its own connection, with the refund as a
                // negative amount and the note text. It is saved before any balance changes, so it
                // stays saved even if a later step returns.
                using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                {
                    MemberManager.Instance.addMemberOperatorRecord(m_currentMemberModel, MemberProfileManager.MemberOperationType.MemberOperationTypeCancelCard, conn, -refundJinEre, zenrarenTextBoxExMemberNote.Text);
                    conn.SaveChanges();
                }

                //操作会员完毕，退卡完成，生成所有消费、赠送、储值，余额清零记录
                m_currentMemberModel.f_sc_money = 0;
                m_currentMemberModel.f_zs_money = 0;
                m_currentMemberModel.f_total_money = 0;
                m_currentMemberModel.i_status = 2;
                m_currentMemberModel.i_card_status = 3;

                mem_recharge_record recordModel = new mem_recharge_record();
                recordModel.v_hy_no = m_currentMemberModel.v_no;
                recordModel.v_mark = zenrarenTextBoxExMemberNote.Text;
                recordModel.v_operator_name = PublicVariables.CurrentUser.v_name;                          //操作人
                recordModel.i_operator_pk = PublicVariables.CurrentUser.pk;                                //操作人编号
                recordModel.t_pay_time = DateTime.Now;
                // Example: a refund of 80 with a gift balance of 30 gives donate -30, this-time
                // -110 and paid -80. With no gift balance, this-time and paid are both -80 and
                // donate is 0.
                if (cancellMoney > 0) //如果有赠送 则 有正数
                {
                    recordModel.f_donate_money = -cancellMoney;
                    recordModel.f_benci_money = -zenrarenDecimalTextBoxMemberShiTuiJinEr.InputValue + -cancellMoney; //把赠送的金额也计数
                }
                else
                {
                    recordModel.f_benci_money = -zenrarenDecimalTextBoxMemberShiTuiJinEr.InputValue;
                    recordModel.f_donate_money = 0;
                }
                recordModel.f_pay_money = -zenrarenDecimalTextBoxMemberShiTuiJinEr.InputValue;               //第一版修改方式为付款金额 为负数
                // These read the balances just zeroed, so the record shows totals of 0 after
                // cancellation.
                recordModel.f_sc_total_money = m_currentMemberModel.f_sc_money;
                recordModel.f_zs_total_money = m_currentMemberModel.f_zs_money;
                recordModel.f_total_money = m_currentMemberModel.f_total_money;
                recordModel.v_hy_lx_name = m_currentMemberModel.v_hy_lx_name;
                recordModel.v_hy_lx_no = m_currentMemberModel.v_hy_lx_no;
                recordModel.i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeCancelCard;
                recordModel.v_hy_name = m_currentMemberModel.v_name;
                recordModel.v_card_no = m_currentMemberModel.v_card_no;
                // Payment type and name come from the selected payment way.
                recordModel.i_pay_kind = SelectPaymentWay.i_payment_type;
                recordModel.v_pay_kind_name = SelectPaymentWay.v_payment_way;
                //班次记录
                if (PublicVariables.CurrentShiftModel != null)
                {
                    recordModel.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                    recordModel.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                }
                //修改会员信息，储值记录储值，违约
                bool isOK = MemberManager.IsUpdateMemberProfileMoney(m_currentMemberModel, recordModel);
                if (!isOK)
                {
                    return;
                }
                //修改boss的信息
                isOK = MemberManager.IsUpdateWebMemberInfo(m_currentMemberModel, false);
                if (!isOK)
                {
                    return;
                }
                // The member row and recharge record are saved locally, then the web service is
                // told about the record by its pk and about the member by card number.
                // recordModel.pk is read only after hyCzjlAdd has run.
                MemberProfileManager.Instance.zlUpdate(m_currentMemberModel);
                MemberProfileManager.Instance.hyCzjlAdd(recordModel);
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileMoney(recordModel.pk);
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossWebMemberInfo(m_currentMemberModel.v_card_no);
                // Clears the amount fields and disables the refund box after the money steps
                // succeed.
                zenrarenTextBoxExBaoBenJinEr.Text = string.Empty;
                zenrarenTextBoxExShiTuiBaoBenJinEr.Text = string.Empty;
                zenrarenDecimalTextBoxMemberShiTuiJinEr.Text = string.Empty;

                // Shows the zeroed total balance.
                zenrarenTextBoxExMemberYuEr.Text = m_currentMemberModel.f_total_money.Value.ToString();  //赠送金额为0

                zenrarenTextBoxExMemberKeTuiKaJinEr.Text = string.Empty;
                zenrarenTextBoxExMemberNote.Text = string.Empty; //备注为0
                zenrarenDecimalTextBoxMemberShiTuiJinEr.IsEnabled = false;

                if (m_currentMemberModel.i_card_type == 1)
                {
                    //初始化ic卡为出厂设置
                    var writeInitInfoToCardRes = ICCardFunction.ResetICCardFactorySettings();
                    if (writeInitInfoToCardRes)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("退卡成功 ！", "tip");
                        string tempLogger = string.Format("[{0}]操作:会员退卡,操作人工号：[{1}],操作会员卡号：[{2}],会员姓名：[{3}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_currentMemberModel.v_no, zenrarenTextBoxExMemberName.Text);
                        SystemLogger.InsertLoggerToSystem("会员退卡", tempLogger, (int)SystemLogger.SystemLoggerType.Warn);
                        SystemLogger.InsertLoggerToSystem("会员管理", tempLogger, (int)SystemLogger.SystemLoggerType.Warn);
                    }
                    else
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("IC卡初始化失败，请尝试回收IC卡！", "tip");
                        string tempLogger = string.Format("[{0}]操作:会员退卡,操作人工号：[{1}],操作会员卡号：[{2}],会员姓名：[{3}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_currentMemberModel.v_no, zenrarenTextBoxExMemberName.Text);
                        SystemLogger.InsertLoggerToSystem("会员退卡", tempLogger, (int)SystemLogger.SystemLoggerType.Warn);
                        SystemLogger.InsertLoggerToSystem("会员管理", tempLogger, (int)SystemLogger.SystemLoggerType.Warn);
                    }
                    // The receipt prints only for card type 1 and only when the box is checked;
                    // the refund amount, member, operator name and operation type are sent to the
                    // printer as JSON.
                    if (zenrarenCheckBoxPrintVoucher.IsChecked == true)
                    {
                        Dictionary<string, object> printDataDic = new Dictionary<string, object>();
                        printDataDic.Add("printMoney", zenrarenDecimalTextBoxMemberShiTuiJinEr.InputValue);
                        printDataDic.Add("memberInfo", m_currentMemberModel);
                        printDataDic.Add("operator", PublicVariables.CurrentUser.v_name);
                        printDataDic.Add("i_operation_type", recordModel.i_operation_type);
                        PrintManager.MemRefundPrint(QuaviNex.Common.JsonHelper.ToJson(printDataDic));
                    }
                }
                else
                {
                    //对于建行卡这里不需要操作
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("退卡成功 ！", "tip");
                    // Other card types need no card write; they get the success message and the
                    // same two log entries.
                    string tempLogger = string.Format("[{0}]操作:会员退卡,操作人工号：[{1}],操作会员卡号：[{2}],会员姓名：[{3}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_currentMemberModel.v_no, zenrarenTextBoxExMemberName.Text);
                    SystemLogger.InsertLoggerToSystem("会员退卡", tempLogger, (int)SystemLogger.SystemLoggerType.Warn);
                    SystemLogger.InsertLoggerToSystem("会员管理", tempLogger, (int)SystemLogger.SystemLoggerType.Warn);
                }
                // Closing fires Window_Closed, which releases the member lock.
                this.Close();
            }
        }

        /// <summary>
        /// 会员退卡设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExSetting_Click(object sender, RoutedEventArgs e)
        {
            // Opens the print-setting window modally, with this window as its owner.
            MemberPrintSettingWindow window = new MemberPrintSettingWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// v2.3.9新增会员退卡.建行卡充值功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenRoundedButtonZENRARENPay_Click(object sender, RoutedEventArgs e)
        {

            // The pay form opens only for a current member whose status is exactly 0, and it
            // receives this same model instance.
            if (m_currentMemberModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("会员信息不存在，请尝试重新刷卡！ ", "tip");
                return;
            }
            else if (m_currentMemberModel.i_status != 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前卡的状态未激活，不能进行充值操作，请先激活会员卡！", "tip");
                return;
            }
            else
            {
                var win = new ZENRARENMemberPayForm();
                win.m_memberModel = m_currentMemberModel;
                win.ShowDialog();
            }
        }

        /// <summary>
        /// Releases the member lock whether the window closed after a refund or was dismissed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
        }
    }
}
