/*
 * Checks whether a prestore item may be posted to a wristband's bill, and provides a static status
 * check for a wristband record. judgeHnadConsumption first applies the wristband role's limit,
 * either minutes since the deal time or money spent. If that does not lock the wristband, it
 * compares the bill's remaining deposit with the configured warning amount. Both methods return
 * true to let the action go ahead and report any reason through message, which can be set even
 * when the result is true. Locking also writes status 3 through HandManager.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Runtime.CompilerServices;
 
using QuaviNex;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.HandManagers;

namespace ElmeVia.Modules.HandManagers
{
    /// <summary>
    /// 手牌管理业务类
    /// </summary>
    public partial class HandInfoManager
    {
        /// <summary>
        /// 消费时判断手牌消费余额是否足够
        /// </summary>
        /// <param name="m_PrestoreItem"></param>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool judgeHnadConsumption(bill_prestore_item m_PrestoreItem,out string message)
        {
            // success starts true and becomes false only when a role locks the wristband or the
            // deposit warning fires. Returning true with an empty message means there is nothing
            // to report.
            bool success = false;
            message = "";
            success = true;
            //不需要判断
            if (string.IsNullOrEmpty(m_PrestoreItem.v_hand_no))
                return success;
            decimal decSpanLimitTime = 0, total_money = 0, wait_money = 0;
            // This list is fetched once and reused by both the limit-by-amount sum and the deposit
            // sum below.
            List<bill_prestore_item> balanceModel = BillsManager.Instance
                .GetPrestoreItemsDDModel(m_PrestoreItem.v_bills_no, false);
            base_hand_info m_HandInfo_Model = HandManager.Instance.GetHandInfoModelByNo(m_PrestoreItem.v_hand_no);
            if (m_HandInfo_Model != null)
            {
                //获取消费角色
                base_hand_type m_Base_Hand_Type = HandManager.Instance.GetHandTypeModel(m_HandInfo_Model.i_type_pk);
                if (m_Base_Hand_Type != null)
                {
                    // A null i_hand_role is passed as 0.
                    base_hand_role m_Base_Hand_Role = HandManager.Instance.GetHandRoleModel(m_Base_Hand_Type.i_hand_role.GetValueOrDefault());
                    //启用消费角色时才判断
                    if ((m_Base_Hand_Role != null) && (m_Base_Hand_Role.i_enable_coms_roles == 1))
                    {
                        // f_amount is read as minutes when i_type is 0 and as money when i_type is
                        // 1. Any other i_type value skips the limit check.
                        if (m_Base_Hand_Role.i_type == 0) //限时
                        {
                            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - m_HandInfo_Model.t_deal_time.Value.Ticks);
                            double doubleSpan = ts.TotalMinutes;
                            //消费时间
                            int intSpanLimitMinutes = ((ts.Days * 24 * 60) + (ts.Hours * 60) + ts.Minutes);
                            decSpanLimitTime = Convert.ToDecimal(intSpanLimitMinutes);
                            // Only a value strictly greater than f_amount counts as over the
                            // limit, so exactly f_amount minutes still passes.
                            if (decSpanLimitTime > m_Base_Hand_Role.f_amount)
                            {
                                // With i_lock 0 the method still returns true and only sets the
                                // message. An i_lock value other than 0 or 1 does nothing.
                                if (m_Base_Hand_Role.i_lock == 0) //仅提示
                                {
                                    message = "该手牌已超出联网额度时间！";
                                }
                                else if (m_Base_Hand_Role.i_lock == 1) //锁定手牌
                                {
                                    // Status 3 is set both on the loaded model and in storage.
                                    m_HandInfo_Model.i_status = 3;
                                    HandManager.Instance.UpdateHandStatus(m_HandInfo_Model.pk, 3);
                                    message = "该手牌已超出联网额度时间，手牌已锁定！";
                                    success = false;
                                }
                            }
                        }
                        else if (m_Base_Hand_Role.i_type == 1) //限额
                        {
                            // Sums the bill's other items, leaving out the one being posted by
                            // matching pk.
                            if ((balanceModel != null) && (balanceModel.Count > 0))
                            {
                                foreach (bill_prestore_item item in balanceModel)
                                {
                                    if (m_PrestoreItem.pk == item.pk) continue;
                                    total_money = total_money + item.f_total_money.Value;
                                }
                            }
                            // The charge being posted is added by itself here because the loop
                            // above skips its pk, so it is never counted twice whether or not it
                            // is already stored in the bill. The wristband's room and service-fee
                            // amounts are added on top.
                            total_money = total_money + (m_PrestoreItem.f_total_money.Value + m_HandInfo_Model.f_room_money.Value + m_HandInfo_Model.f_fwf_money.Value);//加上挂账和房间限额
                            // Example: other items 300, this item 80, room 100 and service fee 20
                            // give 500. With f_amount 450 the limit is exceeded.
                            if (total_money > m_Base_Hand_Role.f_amount)
                            {
                                if (m_Base_Hand_Role.i_lock == 0) //仅提示
                                {
                                    message = "手牌可消费余额不足！";
                                }
                                else if (m_Base_Hand_Role.i_lock == 1) //锁定手牌
                                {
                                    m_HandInfo_Model.i_status = 3;
                                    HandManager.Instance.UpdateHandStatus(m_HandInfo_Model.pk, 3);
                                    message = "手牌可消费余额不足，手牌已锁定！";
                                    success = false;
                                }
                            }
                        }
                    }
                }
            }
            // A locked wristband returns here, so the deposit check runs only when the limit check
            // passed or was skipped.
            if (!success)
                return success;

            //押金余额提醒
            bill_order_data m_Bill_Order_Data = BillsManager.Instance.GetBillOrderDataModel(m_PrestoreItem.v_bills_no);
            // Without bill order data there is no deposit to check.
            if (m_Bill_Order_Data == null)
                return success;
            // total_money is reset because the limit-by-amount branch may already have summed into
            // it.
            total_money = 0;
            // A null or zero deposit skips the warning entirely.
            if (m_Bill_Order_Data.f_deposit_money > 0)
            {
                if ((balanceModel != null) && (balanceModel.Count > 0))
                {
                    foreach (bill_prestore_item item in balanceModel)
                    {
                        if (m_PrestoreItem.pk == item.pk) continue;
                        total_money = total_money + item.f_total_money.Value;
                    }
                }
                // Room and service-fee amounts are added only when the room has a
                // wristband record.
                total_money = total_money + m_PrestoreItem.f_total_money.Value + (m_HandInfo_Model != null ? m_HandInfo_Model.f_room_money.Value + m_HandInfo_Model.f_fwf_money.Value : 0);
                // Example: a deposit of 500 minus a total of 480 leaves 20.
                wait_money = m_Bill_Order_Data.f_deposit_money.Value - total_money;//剩余押金
                string strWarnEnable = FrontOfficeParameterSetting.GetGeneralSettingForKey("DepositWarnEnable");
                // The warning is on only when the DepositWarnEnable setting exists and converts to
                // 1.
                if (strWarnEnable != null && Convert.ToInt32(strWarnEnable) == 1)
                {
                    string strWarnMoney = FrontOfficeParameterSetting.GetGeneralSettingForKey("DepositWarnMoney");
                    if (strWarnMoney != null)
                    {
                        decimal warn_money = Convert.ToDecimal(strWarnMoney);
                        // With 20 remaining and DepositWarnMoney at 50, the warning fires. Its
                        // message replaces any prompt-only message set earlier.
                        if (wait_money < warn_money)
                        {
                            // C2 prints warn_money as currency with two decimals in the current
                            // culture.
                            message = string.Format("押金余额不足{0:C2}，请续交押金！", warn_money);
                            success = false;
                        }
                    }
                }
            }
            return success;
        }



        /// <summary>
        /// 根据手牌信息判断手牌状态 当为状态1时为可用状态
        /// </summary>
        /// <param name="handInfoModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHandChangeRoom(base_hand_info handInfoModel, out string message)
        {
            message = "";
            bool success = false;
            // A missing record is reported as checked out. Status 1 is the only usable state, and
            // any other status is reported as a room change.
            if (handInfoModel == null)
            {
                message = "房间已退房";
            }
            else if (handInfoModel.i_status == 1)
            {
                success = true;
            }
            else
            {
                message = "该手牌已换房";
            }



            return success;
        }
    }
}
