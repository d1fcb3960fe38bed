/*
 * Lets an operator reverse ("rush red") part of a member's stored balance. A card read loads the
 * member, two amount boxes take the paid part and the gifted part to remove, and confirming does
 * the rest: it writes the new total to the IC card when the member uses one, saves the reduced
 * balances and a negative recharge record, then prints, logs and closes. The loaded member is kept
 * in m_currentMemberModel, which the card-read handler fills and the OK handler and MemberRushRed
 * read and change. Before a member is shown, any held member lock is released and the member's
 * RedRecharge status is checked through MemberLockManager; closing the window releases the lock
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.BLL.MemberManagement;
using GarviTro;
using QuaviNex.Device;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// MemberRushRedWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRushRedWindow : WindowBase
    {
        /// <summary>
        /// Member being reversed. It stays null until a card read, or a caller before loading, sets
        /// it; every handler that uses it either checks for null or runs only after such a check.
        /// </summary>
        public mem_data m_currentMemberModel;

        private List<base_cashier_way> _paymentWayList;
        /// <summary>
        /// Payment ways offered for the record; setting the list raises PropertyChanged so anything
        /// bound to it refreshes.
        /// </summary>
        public List<base_cashier_way> PaymentWayList
        {
            get { return _paymentWayList; }
            set
            {
                _paymentWayList = value;
                OnPropertyChanged("PaymentWayList");
            }
        }

        private base_cashier_way _selectPaymentWay;
        /// <summary>
        /// The chosen way supplies i_payment_type and v_payment_way for the record that
        /// MemberRushRed writes.
        /// </summary>
        public base_cashier_way SelectPaymentWay
        {
            get { return _selectPaymentWay; }
            set
            {
                _selectPaymentWay = value;
                OnPropertyChanged("SelectPaymentWay");
            }
        }
        public MemberRushRedWindow()
        {
            InitializeComponent();
            m_currentMemberModel = null;
            PaymentWayList = new List<base_cashier_way>();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var cashierWayList = CashierWayManager.Instance.GetCashierWayMemModelDataList();
            PaymentWayList = cashierWayList;
            // Preselects the first payment way; FirstOrDefault gives null when the manager returns
            // an empty list.
            TzxComboBoxWay.SelectedItem = PaymentWayList.FirstOrDefault();
            tzxTextBoxExMemberRushRedTime.Text = DateTime.Now.ToString("yyyy-MM-dd");
            tzxDecimalTextBoxMemberShiShouRushRedJinEr.Focus();
            // Returns at once unless a caller assigned m_currentMemberModel before the window
            // loaded.
            RefreshMemberInfo();
            ThreadHelp();
        }
        private void ThreadHelp()
        {
            try
            {

            }
            catch (Exception ex)
            {
                string innerText = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "处理数据线程异常" + innerText, ex);
            }
        }
        /// <summary>
        /// 刷新显示的会员信息
        /// </summary>
        private void RefreshMemberInfo()
        {
            try
            {
                if (m_currentMemberModel == null)
                {
                    return;
                }

                // Any lock held from an earlier member is released before asking for this member's
                // RedRecharge status; when GetMemberStatus returns false the fields keep whatever
                // they showed before.
                Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
                if (m_currentMemberModel != null)
                {
                    string memNo = m_currentMemberModel.v_no;
                    string memCardNo = m_currentMemberModel.v_card_no;
                    bool islock = Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(memNo, memCardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.RedRecharge);
                    if (!islock)
                    {
                        return;
                    }
                }

                tzxTextBoxExMemberNo.Text = m_currentMemberModel.v_no;
                tzxTextBoxExMemberName.Text = m_currentMemberModel.v_name;
                tzxTextBoxExMemberCardNum.Text = m_currentMemberModel.v_card_no;
                // The balances are nullable, and .Value throws when one is null; the catch below
                // logs that case instead of showing it.
                tzxTextBoxExMemberYuEr.Text = m_currentMemberModel.f_total_money.Value.ToString("0.00");

                // Amounts start at zero, so the remaining-total box starts equal to the current
                // total balance.
                tzxDecimalTextBoxMemberShiShouRushRedJinEr.Text = "0.00";
                tzxDecimalTextBoxZengSongRushRedJinEr.Text = "0.00";
                tzxDecimalTextBoxMemberRushRedZongJinEr.Text = "0.00";
                tzxTextBoxExMemberRushRedZongYuEr.Text = m_currentMemberModel.f_total_money.Value.ToString("0.00");
                tzxTextBoxExMemberNote.Text = "";
                tzxTextBoxExShishouMember.Text = m_currentMemberModel.f_sc_money.Value.ToString("0.00");
                tzxTextBoxExDonateMember.Text = m_currentMemberModel.f_zs_money.Value.ToString("0.00");
            }
            catch (Exception ex)
            {
                string innerText = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "刷新会员信息出现异常:" + innerText, ex);
            }
        }

        private void tzxButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // Releases the current member's lock before another card is read, even if the read
            // then fails.
            Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
            tzxTextBoxExMemberRushRedTime.Text = DateTime.Now.ToString("yyyy-MM-dd");
            bool isSuccess = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!isSuccess)
            {
                return;
            }

            // Looks the card up on the web side first; on failure the read button is re-enabled
            // and the current member stays loaded.
            bool isConnect = MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true);
            if (!isConnect)
            {
                tzxButtonExReadCard.IsEnabled = true;
                return;
            }
            // Then loads the local model for the same card id that the card read left in
            // MwrfCard.vipCardID.
            mem_data tempMemberModel = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            if (tempMemberModel == null)
            {

                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该卡不存在", "提示");
                return;
            }
            // Any nonzero i_repeat blocks the card with the lost-card message.
            if (tempMemberModel.i_repeat != 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该卡已挂失", "提示");
                return;
            }
            if (tempMemberModel != null)
            {
                string memNo = tempMemberModel.v_no;
                string memCardNo = tempMemberModel.v_card_no;
                bool islock = Modules.ServiceManager.MemberLockManager.Instance.GetMemberStatus(memNo, memCardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.RedRecharge);
                if (!islock)
                {
                    return;
                }
            }
            // The window adopts the member only after its status check passes, so a refused member
            // never replaces the one shown.
            m_currentMemberModel = tempMemberModel;
            RefreshMemberInfo();
        }

        private void tzxButtonExOK_Click(object sender, RoutedEventArgs e)
        {

            // Re-runs both amount checks with null arguments. Negative or over-limit inputs are
            // zeroed, and the total and remaining boxes are recomputed from what is typed now,
            // before the checks below read them.
            RushRedJinEr_WrongTask(null, null);
            ZengSongRushRedJinEr_WrongTask(null, null);
            if (m_currentMemberModel == null) //没有
            {

               FenteTia.MessageBoxs.ZenrarenMessageBox.Show("未读取会员数据", "提示");
            }
            else if (tzxDecimalTextBoxMemberShiShouRushRedJinEr.InputValue == 0 && tzxDecimalTextBoxZengSongRushRedJinEr.InputValue == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("实收金额和赠送金额不能同时为0元", "提示");
            }
            else if (tzxTextBoxExShishouMember.InputValue < tzxDecimalTextBoxMemberShiShouRushRedJinEr.InputValue)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("实收金额不能大于账户实收余额", "提示");
            }
            else if (tzxTextBoxExDonateMember.InputValue < tzxDecimalTextBoxZengSongRushRedJinEr.InputValue)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("赠送金额不能大于账户赠送余额", "提示");
            }
            else
            {
                // The remaining total comes from the box the amount handlers fill. Example:
                // balance 100 (paid 80, gift 20) with inputs 30 and 5 gives a total of 35 and a
                // zongMoney of 65.
                decimal zongMoney = tzxTextBoxExMemberRushRedZongYuEr.InputValue;

                string hintStr = string.Format("冲红后的总金额为  {0} ,是否执行该操作？", zongMoney.ToString("0.00"));
                if (!FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(hintStr, "提示"))
                {
                    return;
                }

                bool writeCard = true;
                // For i_card_type 1 the card receives the new total with a gift balance of zero;
                // if WriteInfoToICCard returns false, nothing is changed or saved.
                if (m_currentMemberModel.i_card_type == 1)
                {
                    MwrfCard.vipLeaveSumMoney = zongMoney.ToString("0.00");
                    MwrfCard.vipLeaveZengSong = "0.00";
                    writeCard = ICCardFunction.WriteInfoToICCard();
                }
                if (writeCard)
                {

                    // Balances are reduced in memory only after the card write; in the example
                    // above paid 80 becomes 50, gift 20 becomes 15 and total becomes 65, each
                    // clamped at zero below.
                    m_currentMemberModel.f_sc_money -= tzxDecimalTextBoxMemberShiShouRushRedJinEr.InputValue;
                    m_currentMemberModel.f_zs_money -= tzxDecimalTextBoxZengSongRushRedJinEr.InputValue;
                    m_currentMemberModel.f_total_money = zongMoney;
                    if (m_currentMemberModel.f_sc_money < 0)
                    {
                        m_currentMemberModel.f_sc_money = 0;
                    }
                    if (m_currentMemberModel.f_zs_money < 0)
                    {
                        m_currentMemberModel.f_zs_money = 0;
                    }
                    if (m_currentMemberModel.f_total_money < 0)
                    {
                        m_currentMemberModel.f_total_money = 0;
                    }
                    MemberRushRed(zongMoney);
                }
            }
        }
        /// <summary>
        /// 会员冲红
        /// </summary>    
        private void MemberRushRed(decimal zongMoney)
        {
            // The record stores the three amounts negated, so a reversal reads as a negative
            // recharge. The after-balances are copied from the model, which the OK handler has
            // already reduced.
            var MemReChargeRecord = new mem_recharge_record();
            MemReChargeRecord.v_hy_no = m_currentMemberModel.v_no;
            MemReChargeRecord.v_mark = tzxTextBoxExMemberNote.Text;
            MemReChargeRecord.v_operator_name = Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            MemReChargeRecord.i_operator_pk = Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            MemReChargeRecord.t_pay_time = DateTime.Now;
            MemReChargeRecord.f_benci_money = -tzxDecimalTextBoxMemberRushRedZongJinEr.InputValue; //本次金额
            MemReChargeRecord.f_donate_money = -this.tzxDecimalTextBoxZengSongRushRedJinEr.InputValue;//本次赠送
            MemReChargeRecord.f_pay_money = -this.tzxDecimalTextBoxMemberShiShouRushRedJinEr.InputValue;//本次实际
            MemReChargeRecord.f_sc_total_money = m_currentMemberModel.f_sc_money;//充值实际后金额
            MemReChargeRecord.f_zs_total_money = m_currentMemberModel.f_zs_money;//充值赠送后总金额
            MemReChargeRecord.f_total_money = m_currentMemberModel.f_total_money;
            MemReChargeRecord.v_hy_lx_name = m_currentMemberModel.v_hy_lx_name;
            MemReChargeRecord.v_hy_lx_no = m_currentMemberModel.v_hy_lx_no;
            MemReChargeRecord.v_hy_name = m_currentMemberModel.v_name;
            MemReChargeRecord.v_card_no = m_currentMemberModel.v_card_no;
            MemReChargeRecord.i_pay_kind = SelectPaymentWay.i_payment_type;
            MemReChargeRecord.v_pay_kind_name = SelectPaymentWay.v_payment_way;
            MemReChargeRecord.i_operation_type = 8;
            // Shift fields are filled only when a shift is current; otherwise they stay at their
            // defaults.
            if (Modules.StaticVariables.PublicVariables.CurrentShiftModel!=null)
            {
                MemReChargeRecord.i_jb_pk = Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk;
                MemReChargeRecord.v_jb_name = Modules.StaticVariables.PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }

            // When IsUpdateMemberProfileMoney returns false the method stops before the local
            // save, the record, printing, logging and closing.
            if (!MemberManager.IsUpdateMemberProfileMoney(m_currentMemberModel, MemReChargeRecord, null, null))
            {
                return;
            }
            MemberProfileManager.Instance.UpdateMemMoney(m_currentMemberModel);
            // The recharge record is added before the web update, which is then given this
            // record's pk.
            MemberProfileManager.Instance.hyCzjlAdd(MemReChargeRecord);

            ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileMoney(MemReChargeRecord.pk);

            // The operator record is written through its own context and committed by SaveChanges;
            // the amounts passed are the negated ones from the record.
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(m_currentMemberModel, MemberProfileManager.MemberOperationType.MemberOperationTypeRushRed, ctx,
                                MemReChargeRecord.f_benci_money.Value,
                                 tzxTextBoxExMemberNote.Text,
                                 MemReChargeRecord.f_pay_money.Value, MemReChargeRecord.f_donate_money.Value,
                                 MemReChargeRecord.f_benci_money.Value, 0
                                 );
                ctx.SaveChanges();
            }

            tzxDecimalTextBoxMemberShiShouRushRedJinEr.Text = "0.00";
            // After the reset the balance box shows the new total; the remaining-total box is
            // cleared to zero.
            tzxTextBoxExMemberYuEr.Text = zongMoney.ToString("0.00");
            tzxDecimalTextBoxZengSongRushRedJinEr.Text = "0.00";
            tzxDecimalTextBoxMemberRushRedZongJinEr.Text = "0.00";
            tzxTextBoxExMemberRushRedZongYuEr.Text = "0.00";
            tzxTextBoxExMemberNote.Text = "";
            if (tzxCheckBoxPrintVoucher.IsChecked == true)
            {
                // Print payload: the record, the member, a step of 0 and a reprint flag of false,
                // serialized to JSON for the print manager.
                var tempPrint = new Dictionary<string, object>
            {
                 { "tempRecord", MemReChargeRecord },
                { "tempMember", m_currentMemberModel },
                {"step",0},
                  {"isReprint",false}
            };
                ElmeVia.Modules.PrintManagerHelper.PrintManager.MemReChagePrint(QuaviNex.Common.JsonHelper.ToJson(tempPrint));
            }
            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("操作成功", "提示");
            //操作日志
            string logText = string.Format("操作员:{0} --工号:{1} 给会员:{2} 冲红--实充:{3} 冲红时间:{4} 会员剩余可用:{5}"
                       , Modules.StaticVariables.PublicVariables.CurrentUser.v_name
                       , Modules.StaticVariables.PublicVariables.CurrentUser.v_no
                       , m_currentMemberModel.v_no
                       , MemReChargeRecord.f_benci_money
                       , tzxTextBoxExMemberRushRedTime.Text
                       , MemReChargeRecord.f_total_money);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MemberRedResource, logText, 0);
            // Closing raises WindowBase_Closed, which releases the member lock.
            base.Close();
        }

        /// <summary>
        /// Runs from its own event and from OK. A negative paid amount, or one above the account's
        /// paid balance, shows a message and resets the box to 0.00. Otherwise the total is paid
        /// plus gift and the remaining balance is the current total minus that; for example, 30
        /// plus 5 against 100 gives 35 and 65.
        /// </summary>
        private void RushRedJinEr_WrongTask(object sender, RoutedEventArgs e)
        {
            decimal shiShouMoney = tzxDecimalTextBoxMemberShiShouRushRedJinEr.InputValue;
            if (shiShouMoney < 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("冲红金额不能小于0", "提示");
                tzxDecimalTextBoxMemberShiShouRushRedJinEr.Text = "0.00";
            }
            else if (tzxTextBoxExShishouMember.InputValue < shiShouMoney)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("实收金额不能大于账户实收余额", "提示");
                tzxDecimalTextBoxMemberShiShouRushRedJinEr.Text = "0.00";
            }
            else
            {
                tzxDecimalTextBoxMemberRushRedZongJinEr.Text = (shiShouMoney + tzxDecimalTextBoxZengSongRushRedJinEr.InputValue).ToString("0.00");
                // Without a loaded member only the total is updated; the remaining balance needs
                // the member's f_total_money.
                if (m_currentMemberModel != null)
                {
                    decimal memberZongYuEr = m_currentMemberModel.f_total_money.Value - tzxDecimalTextBoxMemberRushRedZongJinEr.InputValue;
                    tzxTextBoxExMemberRushRedZongYuEr.Text = memberZongYuEr.ToString("0.00");
                }
            }
        }


        /// <summary>
        /// Mirror of the paid-amount check for the gift amount, limited by the account's gift
        /// balance; it recomputes the same total and remaining boxes.
        /// </summary>
        private void ZengSongRushRedJinEr_WrongTask(object sender, RoutedEventArgs e)
        {
            decimal zengSong = tzxDecimalTextBoxZengSongRushRedJinEr.InputValue;
            if (zengSong < 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("冲红金额不能小于0", "提示");
                tzxDecimalTextBoxZengSongRushRedJinEr.Text = "0.00";
            }
            else if (tzxTextBoxExDonateMember.InputValue < zengSong)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("赠送金额不能大于账户赠送余额", "提示");
                tzxDecimalTextBoxZengSongRushRedJinEr.Text = "0.00";
            }
            else
            {
                tzxDecimalTextBoxMemberRushRedZongJinEr.Text = (zengSong + this.tzxDecimalTextBoxMemberShiShouRushRedJinEr.InputValue).ToString();
                if (m_currentMemberModel != null)
                {
                    decimal memberZongYuEr = m_currentMemberModel.f_total_money.Value - tzxDecimalTextBoxMemberRushRedZongJinEr.InputValue;
                    tzxTextBoxExMemberRushRedZongYuEr.Text = memberZongYuEr.ToString("0.00");
                }
            }
        }

        /// <summary>
        /// Recomputes only the remaining balance from whatever the total box holds, without
        /// checking it against the paid or gift limits.
        /// </summary>
        private void Zong_WrongTask(object sender, RoutedEventArgs e)
        {
            if (m_currentMemberModel != null)
            {
                decimal memberZongYuEr = m_currentMemberModel.f_total_money.Value - tzxDecimalTextBoxMemberRushRedZongJinEr.InputValue;
                tzxTextBoxExMemberRushRedZongYuEr.Text = memberZongYuEr.ToString("0.00");
            }
        }

        /// <summary>
        /// Opens the member print settings as a modal child, so this window waits until it closes.
        /// </summary>
        private void tzxButtonExPrinterSetting_Click(object sender, RoutedEventArgs e)
        {
            var tempWindow = new Views.BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow();
            tempWindow.Owner = this;
            tempWindow.ShowDialog();
        }

        private void tzxTextBoxExMemberNote_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every close, including the close after a successful reversal, so no member lock
        /// outlives the window.
        /// </summary>
        private void WindowBase_Closed(object sender, EventArgs e)
        {
            Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
        }
    }
}
