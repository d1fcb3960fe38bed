/*
 * Handles the member side of checkout for the partial CheckoutManager class. RecordAbortLeaveLog
 * logs unsettled rooms or hand tags when a leave is abandoned and warns on the UI thread.
 * LoaddedLeaveBillTotal clears the shared static checkout totals for an immediate-payment
 * checkout. memberCheckoutThread charges the loaded member: it splits memPayMoney between the
 * f_sc_money and f_zs_money balances and records any shortfall as debt. It then saves the balances
 * through the given context, writes the consume, operator and points records, and fills the result
 * dictionary.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views;
using ElmeVia.Modules;
using ElmeVia.Modules.CheckoutManager;
using System.Data.Entity;
using ElmeVia.Modules.ParameterSetting;
using System.Windows;
using System.Data.Entity.Infrastructure;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {

        #region 作废的离店
        /// <summary>
        /// Appends every unsettled entry to LogContext and writes one system log entry. Rooms from
        /// m_roomInfoList are listed only when m_handInfoList is null or empty; otherwise only hand
        /// tags are listed.
        /// </summary>
        private void RecordAbortLeaveLog(string LogContext)
        {
            if (m_handInfoList == null || m_handInfoList.Count == 0)
            {
                foreach (base_room_Info roomInfo in m_roomInfoList)
                {
                    LogContext += string.Format("未结账客房：房号:{0} 客房名称:{1} 房牌:{2} ", roomInfo.v_no, roomInfo.v_name, roomInfo.v_dd_no);
                }

                SystemLogger.InsertLoggerToSystem("离店消费日志", LogContext, 0);

                // BeginInvoke queues the warning on the UI dispatcher without waiting for it, so
                // this works from a worker thread and returns before the box appears.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxHelper.ShowWarning("操作成功，有客房未结账消费" + Environment.NewLine + "已保存到日志！", "离店提示");
                }));

            }
            else
            {
                foreach (base_hand_info handInfo in m_handInfoList)
                {
                    LogContext += string.Format("未结账手牌：手牌号:{0} 手牌名称:{1} 手牌条码:{2} ", handInfo.v_no, handInfo.v_name, handInfo.v_dd_no);
                }

                SystemLogger.InsertLoggerToSystem("离店消费日志", LogContext, 0);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxHelper.ShowWarning("操作成功，有手牌未结账消费" + Environment.NewLine + "已保存到日志！", "离店提示");
                }));
            }
        }
        #endregion

        /// <summary>
        /// 现在结账时清零各种结账金额
        /// </summary>
        public static void LoaddedLeaveBillTotal()
        {
            // Only an immediate-payment checkout resets these static totals; any other checkout
            // type keeps the values already accumulated.
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                roomMoney = 0;
                fwfMoney = 0;
                handMoney = 0;
                roomKtMoney = 0;
                roomJmKtMoney = 0;
                m_guestRoomMoney = 0;
                m_guestRoomYouHuiMoney = 0;
                f_room_zhekou_money = 0;
                m_yhjYouHuiTimeMoney = 0;
                m_peiLianYingShouMoney = 0;
                m_peiLianMoney = 0;
                m_peiLianYouHuiMoney = 0;
                dxcMoney = 0;
                timeNotsupportMemPayMoney = 0;
                timeNotsupportMemZSPayMoney = 0;
                checkoutRoomMoney = 0;
                checkoutFwfMoney = 0;
                jfgzjrjfMoney = 0;
                jfgzbjrjfMoney = 0;
            }
        }

        /// <summary>
        /// 单个会员结账线程
        /// </summary>
        private bool memberCheckoutThread(CheckoutMemberParam checkoutMemberModel, decimal ssMoney, zenraren_vip_proEntitiesConn db, ref Dictionary<string, object> result)
        {
            // With no member loaded, it returns false before touching the context or the result
            // dictionary.
            if (MemberManager.MemberManager.MemberData == null)
            {
                return false;
            }
            else
            {
                // MemberData is the shared current-member object. Its balances are changed in
                // place here before being copied to the database entity.
                mem_data memberModel = MemberManager.MemberManager.MemberData;

                mem_type memLx_Model = MemberProfileManager.Instance.getLxModel(memberModel.v_hy_lx_no);

                // If no member type matches v_hy_lx_no, it also returns false with nothing
                // written.
                if (memLx_Model == null)
                {
                    return false;
                }
                else
                {
                    // memberTotalReduceMoney is the spendable part of f_sc_money and shrinks as
                    // payments are taken from it.
                    decimal memberTotalReduceMoney = (decimal)memberModel.f_sc_money;
                    decimal cardMoney = 0;
                    decimal payCardMoney = 0;
                    decimal payZSCardMoney = 0;
                    // qk_money collects whatever neither balance can cover; it is added to the
                    // member's current debt later.
                    decimal qk_money = 0;

                   // 可用储值保留金额 ，非会员卡 可用保留金额 可用主卡金额
                   string keyYhCkKybjData = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_consume_usable_capital_preservation_amount);

                    if (memberModel.f_total_money > 0)
                    {
                        // A setting value of 0 holds back part of the stored balance that cannot
                        // be spent. For example, f_sc_money 500 and a type f_card_money of 200
                        // give cardMoney 200 and leave 300 spendable.
                        int keybjbskybj = keyYhCkKybjData.ConvertStringToInt();

                        //只有储赠卡 消费是否只支持可用保留余额内计算
                        if (keybjbskybj == 0)
                        {
                            //优先弄清楚保留余额
                            cardMoney = Math.Max(0m, Math.Min((decimal)memLx_Model.f_card_money, memberTotalReduceMoney));
                            // The held-back cardMoney is added back into f_sc_money after payment,
                            // so it is never charged.
                            memberTotalReduceMoney -= cardMoney;
                        }
                    }

                    #region 有赠送金额
                    // When the caller gave an explicit split, each part is deducted from its own
                    // balance, and any overdraw becomes debt. For example, 300 spendable with
                    // memSCMoney 350 gives qk_money 50 and 0 spendable.
                    if (checkoutMemberModel.memSCMoney > 0 || checkoutMemberModel.memZSMoney > 0)
                    {

                        memberTotalReduceMoney -= checkoutMemberModel.memSCMoney;
                        memberModel.f_zs_money -= checkoutMemberModel.memZSMoney;
                        //欠款
                        if (memberTotalReduceMoney < 0)
                        {
                            qk_money -= memberTotalReduceMoney;
                            memberTotalReduceMoney = 0;
                        }

                        //剩余支付完之后，欠款
                        if (memberModel.f_zs_money < 0)
                        {
                            qk_money -= (decimal)memberModel.f_zs_money;
                            memberModel.f_zs_money = 0;
                        }

                        payZSCardMoney = checkoutMemberModel.memZSMoney;
                        payCardMoney = checkoutMemberModel.memSCMoney;
                    }
                    else
                    {
                        //是否支持优先判断会员储备金额 
                        bool isYxPdZsKyye = true;
                        string keyZsKyzfData = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_preferred_consumer_shishou_momey);
                        // A setting value of 1 takes the gift balance first; any other value takes
                        // the stored balance first.
                        isYxPdZsKyye = (keyZsKyzfData.ConvertStringToInt()== 1?false:true);

                        if (isYxPdZsKyye)
                        {
                            // Stored balance first. For example, pay 120 with 100 spendable and
                            // f_zs_money 50 gives payCard 100, payZS 20 and leaves f_zs_money at
                            // 30. With f_zs_money 10 instead, payZS is 10 and qk_money is 10.
                            if (memberTotalReduceMoney >= checkoutMemberModel.memPayMoney)
                            {
                                payCardMoney = checkoutMemberModel.memPayMoney;
                                memberTotalReduceMoney -= checkoutMemberModel.memPayMoney;
                            }
                            else
                            {
                                payCardMoney = memberTotalReduceMoney;

                                if (memberModel.f_zs_money >= checkoutMemberModel.memPayMoney - memberTotalReduceMoney)
                                {
                                    payZSCardMoney = checkoutMemberModel.memPayMoney - memberTotalReduceMoney;
                                    memberModel.f_zs_money -= payZSCardMoney;
                                }
                                else
                                {
                                    payZSCardMoney = (decimal)memberModel.f_zs_money;
                                    qk_money = checkoutMemberModel.memPayMoney - memberTotalReduceMoney - payZSCardMoney;
                                    memberModel.f_zs_money = 0;
                                }

                                memberTotalReduceMoney = 0;
                            }
                        }
                        else
                        {
                            // Gift balance first. Whatever the gift balance cannot cover falls to
                            // the spendable stored amount, then to debt.
                            if (memberModel.f_zs_money >= checkoutMemberModel.memPayMoney)
                            {
                                payZSCardMoney = checkoutMemberModel.memPayMoney;
                                memberModel.f_zs_money -= checkoutMemberModel.memPayMoney;
                            }
                            else
                            {
                                payZSCardMoney = (decimal)memberModel.f_zs_money;
                                //剩余支付 - 可用储值  == 可用保留余额 本金支付金额
                                if (memberTotalReduceMoney >= checkoutMemberModel.memPayMoney - (decimal)memberModel.f_zs_money)
                                {
                                    
                                    // f_zs_money still holds its pre-payment value here, which
                                    // equals payZSCardMoney. For example, pay 120 with f_zs_money
                                    // 50 and 100 spendable gives payCard 70 and leaves 30
                                    // spendable. f_zs_money is then zeroed below.
                                    payCardMoney = checkoutMemberModel.memPayMoney - (decimal)memberModel.f_zs_money;
                                    memberTotalReduceMoney -= payCardMoney;
                                }
                                else
                                {
                                    qk_money = checkoutMemberModel.memPayMoney - memberTotalReduceMoney - payZSCardMoney;
                                    payCardMoney = memberTotalReduceMoney;
                                    memberTotalReduceMoney = 0;
                                }

                                memberModel.f_zs_money = 0;
                            }


                            //这里是为了解决储赠卡优先支付储备金后  还有储备金剩余
                            if (payZSCardMoney > checkoutMemberModel.memKyZSMoney)
                            {
                                // The gift charge is capped at memKyZSMoney. The excess goes back
                                // to f_zs_money and is charged to the stored balance instead, and
                                // any overdraw becomes debt. For example, payZS 50 with
                                // memKyZSMoney 30 returns 20 to the gift balance and adds 20 to
                                // payCard.
                                decimal kl_payZsCardMoney = payZSCardMoney-checkoutMemberModel.memKyZSMoney;
                                memberModel.f_zs_money += kl_payZsCardMoney;

                                if (payCardMoney > 0)
                                {
                                    payCardMoney += kl_payZsCardMoney;
                                }
                                else
                                {
                                    payCardMoney = kl_payZsCardMoney;
                                }

                                memberTotalReduceMoney -= kl_payZsCardMoney;

                                if (memberTotalReduceMoney < 0)
                                {
                                    qk_money -= memberTotalReduceMoney;
                                    memberTotalReduceMoney = 0;
                                }

                                payZSCardMoney = checkoutMemberModel.memKyZSMoney;
                            }
                        }
                    }
                    #endregion

                    //当前欠款
                    memberModel.f_current_qk_money += qk_money;
                    // The new stored balance is what is still spendable plus the held-back
                    // cardMoney. qk_money has already been added to f_current_qk_money on the line
                    // above.
                    memberModel.f_sc_money = memberTotalReduceMoney + cardMoney;

                    // This log runs before f_total_money is recomputed. So the "before" figure is
                    // the old total, while the expected balance already sums the updated
                    // f_sc_money and f_zs_money.
                    SystemLogger.InsertLoggerToSystem("会员消费日志", "会员结账消费：收银" + PublicVariables.CurrentUser.v_name + "\r\n"
                     + "会员姓名:" + memberModel.v_name + "会员卡号:" + memberModel.v_card_no + "结账单号:" + OrderBillManager.CurrentBillsNo + "\r\n"
                     + "结账消费:" + checkoutMemberModel.memPayMoney + "  结账前会员金额:" + ((decimal)memberModel.f_total_money).ToString("0.#######") + "  会员应有余额:" + ((decimal)(memberModel.f_sc_money + memberModel.f_zs_money)).ToString("0.#######"), 0);

                    // The total is rebuilt from the two balances so the three fields agree before
                    // saving.
                    memberModel.f_total_money = memberModel.f_sc_money + memberModel.f_zs_money;

                    // The shift keys are added only when the current shift record is found. The
                    // keys after this are always added, and Dictionary.Add throws if any key is
                    // already in result.
                    emp_shift shiftModel = ShiftManager.Instance.GetShiftModelJBPk(PublicVariables.CurrentShiftModel.pk);
                    if (shiftModel != null)
                    {
                        result.Add("checkoutShiftPk", shiftModel.pk);
                        result.Add("checkoutJiaobanCount", shiftModel.v_account);
                        result.Add("checkoutJiaobanName", shiftModel.v_jiaoban_name);
                    }
                    result.Add("v_version",memberModel.i_checkout_version);
                    result.Add("v_operator_pk", PublicVariables.CurrentUser.i_operator_pk);
                    result.Add("v_operator_name", PublicVariables.CurrentUser.v_name);
                    result.Add("v_mem_no", memberModel.v_no);
                    result.Add("v_hy_lx_no", memberModel.v_hy_lx_no);

                    // The "0.#######" format keeps up to seven decimals and drops trailing zeros,
                    // so 20.50 becomes "20.5".
                    result.Add("memberSCReduceMoney", payCardMoney.ToString("0.#######"));
                    result.Add("memberZSReduceMoney", payZSCardMoney.ToString("0.#######"));
                    result.Add("memberPayMoney", checkoutMemberModel.memPayMoney.ToString("0.#######"));
                    result.Add("memberQkMoney", qk_money.ToString("0.#######"));

                    // The member row is reloaded by pk from the caller's context. Only the four
                    // balance fields are copied, marked modified and saved. If the row is not
                    // found, nothing is saved here, but the records below are still written and
                    // true is returned.
                    mem_data dbMemberModel = db.mem_data.Find(memberModel.pk);
                    if (dbMemberModel != null)
                    {
                        dbMemberModel.f_total_money = memberModel.f_total_money;
                        dbMemberModel.f_sc_money = memberModel.f_sc_money;
                        dbMemberModel.f_zs_money = memberModel.f_zs_money;
                        dbMemberModel.f_current_qk_money = memberModel.f_current_qk_money;
                        db.Entry(dbMemberModel).Property(x => x.f_total_money).IsModified = true;
                        db.Entry(dbMemberModel).Property(x => x.f_sc_money).IsModified = true;
                        db.Entry(dbMemberModel).Property(x => x.f_zs_money).IsModified = true;
                        db.Entry(dbMemberModel).Property(x => x.f_current_qk_money).IsModified = true;
                        db.SaveChanges();
                    }

                    //添加会员账单明细
                    //这里添加会员账单信息记录表
                    MemberManager.MemberManager.Instance.saveMemberConsumeInfo(memberModel, payCardMoney, payZSCardMoney, qk_money, checkoutMemberModel.memPayMoney, ssMoney,db);

                    //添加会员金额变动记录
                    MemberManager.MemberManager.Instance.addMemberOperatorRecord(memberModel, MemberProfileManager.MemberOperationType.MemberOperationTypeConsume,db, -checkoutMemberModel.memPayMoney, "", payCardMoney, payZSCardMoney, checkoutMemberModel.memPayMoney, 0);

                    //添加积分明细表
                    List<Dictionary<String, Object>> jfScheduleList = new List<Dictionary<string, object>>();
                    // Points are worked out from the member, its type, the checkout model and
                    // ssMoney. The schedule rows filled through the ref list are passed back in
                    // result under "jfScheduleList".
                    MemberManager.MemberManager.Instance.saveMemberJifenInfo(memberModel, memLx_Model, checkoutMemberModel, db,ref jfScheduleList,ssMoney);
                    result.Add("jfScheduleList", jfScheduleList);
                    // True means all records were written through the given context; the caller
                    // reads the amounts and keys from result.
                    return true;
                }
            }
        }
    }
}
