/*
 * Computes checkout amounts for a front-desk bill from time rules, per-employee time records,
 * rented equipment and room-fee reduction settings, and handles a quick check-in button tied to a
 * smart cabinet lock. The calculation methods take room and service fees, apply the percentage
 * values m_roomZheKouValue, m_serveZheKouValue and m_qcZheKouValue where a rule asks for it, and
 * add the results both to ref accumulators passed by the caller and to static totals on
 * CheckoutManager. Because they only add to those shared totals, repeating a call for the same
 * bill adds the same fees again. The two room-fee reduction methods move all of
 * CheckoutManager.roomKtMoney into roomJmKtMoney and zero it when their condition holds, so after
 * one of them matches the other returns at once on the zero amount. The click handler finds the
 * hand bound to the lock's code and then either switches to that bill through
 * delegateSelectCheckoutHnad, refreshes the current hand, or reports why it cannot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using VeltaVia.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using QuaviNex.Log;
using ElmeVia;
using ElmeVia.Modules.CheckoutManager;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using System.ComponentModel;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Interaction logic for Checkout_NewProductListUCtrl.xaml
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 会员积分规则计算
        /// </summary>
        /// <param name="timeRuleList"></param>
        /// <param name="i_jfgz">积分规则编号</param>
        /// <param name="room"></param>
        /// <param name="serve"></param>
        /// <param name="djj"></param>
        /// <param name="zslsr"></param>
        /// <param name="hymfmx"></param>
        /// <param name="discount"></param>
        /// <param name="hyzsmx"></param>
        /// <param name="zdxf"></param>
        private void JifenGuizheCaculateMoney(List<base_time_rules> timeRuleList, int i_jfgz, decimal room, decimal serve, ref decimal djj, ref decimal zslsr, ref decimal hymfmx, ref decimal discount, ref decimal hyzsmx, ref decimal zdxf)
        {
            // With no rules or a zero rule number, the fees are added to the checkout totals in
            // full and none of the ref accumulators change.
            if (timeRuleList == null || timeRuleList.Count == 0 || i_jfgz == 0)
            {
                CheckoutManager.checkoutFwfMoney += serve;
                CheckoutManager.checkoutRoomMoney += room;
                return;
            }

            // A rule number that is set but not found in the list adds the full fees to the
            // checkout totals, like the empty-list case above, and then returns.
            base_time_rules tRule = timeRuleList.FirstOrDefault(w => w.pk == i_jfgz);
            if (tRule == null)
            {
                CheckoutManager.checkoutFwfMoney += serve;
                CheckoutManager.checkoutRoomMoney += room;
                return;
            }
            //积分规则按扣点统计
            if (tRule.i_jfgz_discount == 1)
            {
                // Discount-point mode: discount gets the part the percentages leave out, e.g. room
                // 200 at m_roomZheKouValue 80 adds 200 × (1 − 0.8) = 40.
                decimal xfzk_room = (decimal)1 - m_roomZheKouValue * (decimal)0.01;
                decimal xfzk_serve = (decimal)1 - m_serveZheKouValue * (decimal)0.01;
                discount = discount + (room * xfzk_room + serve * xfzk_serve);
            }
            //计算打8激
            if (tRule.i_djj == 1)
            {
                // djj gets the kept share, the complement of the discount above; room 200 at 80
                // adds 160. This block does not check i_jfgz_discount, so djj uses the percentages
                // even when the rule is not in discount-point mode.
                decimal xfzk_room = (decimal)m_roomZheKouValue * (decimal)0.01;
                decimal xfzk_serve = (decimal)m_serveZheKouValue * (decimal)0.01;
                //打八激=房费+培训费的消费点数折扣+服务费消费点数折扣
                djj = djj + (room * xfzk_room + serve * xfzk_serve);
            }

            // Both branches allocate the same way, this one with the percentage-reduced fees and
            // the else branch with the full fees. For room and for service separately, the amount
            // goes to hymfmx when the first flag (i_hy_bjf or i_hy_fwf) is 0, otherwise to hyzsmx
            // when the second flag is 0, otherwise to neither.
            if (tRule.i_jfgz_discount == 1)
            {
                //按会员比积分规则各项积分项
                if (tRule.i_hy_bjf == 0)
                {
                    //计算规则会员积分的房费培训费的扣点金额
                    hymfmx = hymfmx + room * (m_roomZheKouValue * (decimal)0.01);
                }
                else if (tRule.i_hy_jsf_kyzs == 0)
                {
                    //计算规则会员积分的房费培训费的扣点金额
                    hyzsmx = hyzsmx + room * (m_roomZheKouValue * (decimal)0.01);
                }
                //会员服务比积分
                if (tRule.i_hy_fwf == 0)
                {
                    //计算规则会员积分的服务费的扣点金额
                    hymfmx = hymfmx + serve * (m_serveZheKouValue * (decimal)0.01);
                }
                else if (tRule.i_hy_fwf_kyzs == 0)
                {
                    //计算规则会员积分的服务费的扣点金额
                    hyzsmx = hyzsmx + serve * (m_serveZheKouValue * (decimal)0.01);
                }
                //积分规则为折扣折算
                if (tRule.i_xs_zdxf == 1)
                {
                    // zdxf takes the reduced room fee only when the rule marks it, independent of
                    // the hymfmx/hyzsmx allocation above.
                    zdxf = zdxf + room * (m_roomZheKouValue * (decimal)0.01);
                }
                if (tRule.i_fwf_zdxf == 1)
                {
                    zdxf = zdxf + serve * (m_serveZheKouValue * (decimal)0.01);
                }
                // The checkout totals receive the reduced fees here, so room 200 at 80 grows
                // checkoutRoomMoney by 160, not 200.
                CheckoutManager.checkoutFwfMoney += serve * (m_serveZheKouValue * (decimal)0.01);
                CheckoutManager.checkoutRoomMoney += room * (m_roomZheKouValue * (decimal)0.01);
                //会员积分方式
                if (tRule.i_hy_jf == 1)
                {
                    // The reduced room plus service amount goes to exactly one of two totals:
                    // i_hy_jf 1 selects jfgzjrjfMoney, any other value jfgzbjrjfMoney.
                    CheckoutManager.jfgzjrjfMoney += (room * (m_roomZheKouValue * (decimal)0.01) + serve * (m_serveZheKouValue * (decimal)0.01));
                }
                else
                {
                    CheckoutManager.jfgzbjrjfMoney += (room * (m_roomZheKouValue * (decimal)0.01) + serve * (m_serveZheKouValue * (decimal)0.01));
                }
            }
            else
            {
                //按会员比积分规则各项积分项
                if (tRule.i_hy_bjf == 0)
                {
                    //会员比积分
                    hymfmx = hymfmx + room;
                }
                else if (tRule.i_hy_jsf_kyzs == 0)
                {
                    hyzsmx = hyzsmx + room;
                }
                //会员服务比积分
                if (tRule.i_hy_fwf == 0)
                {
                    hymfmx = hymfmx + serve;
                }
                else if (tRule.i_hy_fwf_kyzs == 0)
                {
                    hyzsmx = hyzsmx + serve;
                }
                if (tRule.i_xs_zdxf == 1)
                {
                    zdxf = zdxf + room;
                }
                if (tRule.i_fwf_zdxf == 1)
                {
                    zdxf = zdxf + serve;
                }
                // Full fees go to the checkout totals, the same amounts as the no-rule paths at
                // the top.
                CheckoutManager.checkoutFwfMoney += serve;
                CheckoutManager.checkoutRoomMoney += room;
                //会员积分方式
                if (tRule.i_hy_jf == 1)
                {
                    CheckoutManager.jfgzjrjfMoney += room + serve;
                }
                else
                {
                    CheckoutManager.jfgzbjrjfMoney += room + serve;
                }
            }
        }
        /// <summary>
        /// 计算陪练人员的积分值和积分的应收
        /// </summary>
        /// <param name="timeRuleList"></param>
        /// <param name="djj"></param>
        /// <param name="hymfmx"></param>
        /// <param name="hyzsmx"></param>
        private void EmpJiulFenCaculateMoney(List<base_time_rules> timeRuleList, ref decimal djj, ref decimal hymfmx, ref decimal hyzsmx)
        {
            // The loop walks the EmpTimeRuleModelList member; timeRuleList only supplies the rule
            // looked up by each record's i_jfgz_pk. A null rule list returns before any total is
            // touched, including the receivable sum. The room, service and tipping fields are read
            // through .Value, so each record must have all three set.
            if (timeRuleList == null)
            {
                return;
            }
            if (EmpTimeRuleModelList == null || EmpTimeRuleModelList.Count == 0)
            {
                return;
            }
            base_time_rules tRule = null;
            decimal money = 0;
            decimal roommoney = 0;
            decimal servermoney = 0;
            foreach (EmpTimeRuleModel timemodel in EmpTimeRuleModelList)
            {
                // The receivable total always gets the full room, service and tip amount, even for
                // a record whose rule is missing.
                money = timemodel.EmpTimeModel.f_room_money.Value + timemodel.EmpTimeModel.f_fwf_money.Value + timemodel.EmpTimeModel.f_tipping_money.Value;
                CheckoutManager.m_peiLianYingShouMoney += money;
                tRule = timeRuleList.FirstOrDefault(w => w.pk == timemodel.EmpTimeModel.i_jfgz_pk);
                if (tRule == null)
                {
                    // A record without a matching rule counts toward m_peiLianYingShouMoney but
                    // not m_peiLianMoney, so its whole amount ends up in the difference computed
                    // after the loop.
                    continue;
                }
                roommoney = timemodel.EmpTimeModel.f_room_money.Value;
                servermoney = timemodel.EmpTimeModel.f_fwf_money.Value;
                //积分规则按扣点统计
                if (tRule.i_jfgz_discount == 1)
                {
                    //计算规则会员积分的房费培训费的扣点金额
                    roommoney = timemodel.EmpTimeModel.f_room_money.Value * (m_roomZheKouValue * (decimal)0.01);
                    // The percentages reduce room and service but the tip stays in full: room 100,
                    // service 50, tip 20 at 80 and 90 gives 80 + 45 + 20 = 145 instead of 170.
                    servermoney = timemodel.EmpTimeModel.f_fwf_money.Value * (m_serveZheKouValue * (decimal)0.01);
                    money = roommoney + servermoney + timemodel.EmpTimeModel.f_tipping_money.Value;
                }
                CheckoutManager.m_peiLianMoney += money;
                // The charged amount is written back onto the record's f_checkout_money, and djj
                // below reads it from there, tip included.
                timemodel.EmpTimeModel.f_checkout_money = money;
                //计算打8激
                if (tRule.i_djj == 1)
                {
                    djj = djj + timemodel.EmpTimeModel.f_checkout_money.Value;
                }
                //按会员比积分规则各项积分项
                if (tRule.i_hy_bjf == 0)
                {
                    //会员比积分
                    hymfmx = hymfmx + roommoney;
                }
                else if (tRule.i_hy_jsf_kyzs == 0)
                {
                    hyzsmx = hyzsmx + roommoney;
                }
                //会员服务比积分
                if (tRule.i_hy_fwf == 0)
                {
                    hymfmx = hymfmx + servermoney;
                }
                else if (tRule.i_hy_fwf_kyzs == 0)
                {
                    hyzsmx = hyzsmx + servermoney;
                }
                //会员积分方式
                if (tRule.i_hy_jf == 1)
                {
                    // The hymfmx/hyzsmx split above uses roommoney and servermoney without the
                    // tip, while djj, m_peiLianMoney and these two totals include it.
                    CheckoutManager.jfgzjrjfMoney += money;
                }
                else
                {
                    CheckoutManager.jfgzbjrjfMoney += money;
                }
            }
            // Receivable minus charged; the example above contributes 170 − 145 = 25. The value is
            // assigned from the running totals, so it covers everything accumulated in them so
            // far, not just this call.
            CheckoutManager.m_peiLianYouHuiMoney = CheckoutManager.m_peiLianYingShouMoney - CheckoutManager.m_peiLianMoney;
        }
        /// <summary>
        /// 计算器材折扣的应收款
        /// </summary>
        /// <param name="djj"></param>
        /// <returns></returns>
        private decimal EquipmentZheKouCaclate(ref decimal djj)
        {
            // Returns the receivable sum for rented equipment; a null or empty EquipmentInfoList
            // returns 0 and leaves djj unchanged.
            if (EquipmentInfoList == null || EquipmentInfoList.Count == 0)
            {
                return 0M;
            }
            // A null list from the manager becomes empty, so every record then takes the
            // undiscounted path and is added to djj.
            List<base_equipment_rentout> eModel = EquipmentRentoutManager.Instance.GetEquipmentModelList();
            if (eModel == null)
            {
                eModel = new List<base_equipment_rentout>();
            }
            decimal ys = 0;
            foreach (EquipmentInfoModel model in EquipmentInfoList)
            {
                base_equipment_rentout rModel = eModel.FirstOrDefault(e => e.pk == model.EquipmentRecordModel.pk);
                if (rModel != null && rModel.i_discount == 1)
                {
                    // Discountable equipment is repriced in place: original price 50 at
                    // m_qcZheKouValue 80 sets f_price and Price to 40 and adds 40 to the sum.
                    model.EquipmentRecordModel.f_price = model.EquipmentRecordModel.f_original_price.Value * m_qcZheKouValue / 100;
                    model.Price = model.EquipmentRecordModel.f_price.Value;
                    ys = ys + model.EquipmentRecordModel.f_original_price.Value * m_qcZheKouValue / 100;
                }
                else
                {
                    // Equipment without a discountable rentout entry adds its stored f_price
                    // unchanged.
                    ys = ys + model.EquipmentRecordModel.f_price.Value;
                }
                //计算大8激的金额
                if (rModel == null || rModel.i_mem_consumption != 1)
                {
                    // djj adds the price after any repricing above, only for records with no
                    // rentout entry or whose i_mem_consumption is not 1.
                    djj = djj + model.EquipmentRecordModel.f_price.Value;
                }
            }
            return ys;
        }
        /// <summary>
        /// 计算积分规则的折算金额
        /// </summary>
        /// <param name="timeRuleList"></param>
        /// <param name="EmpTimeRuleModelList"></param>
        /// <returns></returns>
        private decimal JiFenGuiZhuCaculateMoney(List<base_time_rules> timeRuleList, List<EmpTimeRuleModel> EmpTimeRuleModelList)
        {
            // Sums room and service amounts of employee records whose rule sets i_xs_zdxf or
            // i_fwf_zdxf, reduced by the percentages in discount-point mode, the same way
            // JifenGuizheCaculateMoney builds zdxf. It changes no shared total, and the second
            // parameter hides the EmpTimeRuleModelList member of the same name.
            if (timeRuleList == null || timeRuleList.Count == 0 || EmpTimeRuleModelList == null || EmpTimeRuleModelList.Count == 0)
            {
                return 0;
            }
            base_time_rules tRule = null;
            decimal money = 0;
            foreach (EmpTimeRuleModel timemodel in EmpTimeRuleModelList)
            {
                tRule = timeRuleList.FirstOrDefault(w => w.pk == timemodel.EmpTimeModel.i_jfgz_pk);
                if (tRule != null && tRule.i_xs_zdxf == 1)
                {
                    if (tRule.i_jfgz_discount == 1)
                    {
                        //计算规则会员积分的房费培训费的扣点金额
                        money = money + timemodel.EmpTimeModel.f_room_money.Value * (m_roomZheKouValue * (decimal)0.01);
                    }
                    else
                    {
                        // Room 100 under a rule with i_xs_zdxf 1 adds 100 here, or 80 in
                        // discount-point mode at a room percentage of 80.
                        money = money + timemodel.EmpTimeModel.f_room_money.Value;
                    }
                }
                if (tRule != null && tRule.i_fwf_zdxf == 1)
                {
                    if (tRule.i_jfgz_discount == 1)
                    {
                        //计算规则会员积分的服务费的扣点金额
                        money = money + timemodel.EmpTimeModel.f_fwf_money.Value * (m_serveZheKouValue * (decimal)0.01);
                    }
                    else
                    {
                        money = money + timemodel.EmpTimeModel.f_fwf_money.Value;
                    }
                }
            }

            return money;
        }

        /// <summary>
        /// Moves all of roomKtMoney into roomJmKtMoney when the products under the configured keys
        /// plus room and service money reach a configured threshold. An unset or "0" start setting,
        /// a zero roomKtMoney or an empty key setting each return with nothing changed.
        /// </summary>
        void CaculateRoomJmke()
        {
            string strStartRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_room_money);
            if (string.IsNullOrEmpty(strStartRoomMoney) || strStartRoomMoney == "0")
            {
                return;
            }

            if (CheckoutManager.roomKtMoney == 0)
                return;
            decimal consumptionMoney = 0;
            //获取每满xx元可以减免
            string YmentMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_consumption_money);
            // The threshold setting must parse as a decimal; decimal.Parse throws otherwise.
            consumptionMoney = decimal.Parse(YmentMoney);

            string[] keynos = null;
            string ViewDeviceTypeSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_room_money_type_show);
            if (ViewDeviceTypeSetting == null || ViewDeviceTypeSetting == "")
            {
                return;
            }
            keynos = ViewDeviceTypeSetting.Split(',');
            if (keynos == null)
            {
                return;
            }

            decimal sumConsumptionMoney = 0;
            for (int i = 0; i < keynos.Length; i++)
            {
                int showKeyNo = 0;
                // A key that fails to parse becomes 0 and then matches products whose KeyNo is 0;
                // a key listed twice counts its products twice.
                int.TryParse(keynos[i], out showKeyNo);
                sumConsumptionMoney += SellProductInfoList.Where(w => w.KeyNo == showKeyNo).Sum(s => s.ProductTotalMoney);
            }
            sumConsumptionMoney += CheckoutManager.roomMoney + CheckoutManager.fwfMoney;
            // With a threshold of 300, products under the listed keys totalling 120 plus roomMoney
            // 150 and fwfMoney 40 give 310, so all of roomKtMoney moves to roomJmKtMoney; a total
            // of 290 changes nothing.
            if (sumConsumptionMoney >= consumptionMoney)
            {
                CheckoutManager.roomJmKtMoney += CheckoutManager.roomKtMoney;
                CheckoutManager.roomKtMoney = 0;
            }
        }
        /// <summary>
        /// 满指定商品减免房费
        /// </summary>
        void CaculateRoomPointsReduce()
        {
            // Plans for ordinary members are loaded first, and when a member is present the plans
            // for that member's type are appended. Plans are checked in that order, and the first
            // whose condition holds moves all of roomKtMoney into roomJmKtMoney and returns.
            if (CheckoutManager.roomKtMoney == 0)
                return;
            List<sale_plan_breaks> breaks = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList((int)PlanBreakTypeEnum.MnzdspJmkt, (int)PlanVipLxEnum.PtVipMember);

            mem_data memDataModel = MemberManager.MemberData;
            if (memDataModel != null)
            {
                //根据会员的类型来计算活动赠送
                mem_type memTYpe = MemberProfileManager.Instance.getLxModel(memDataModel.v_hy_lx_no);
                if (memTYpe != null)
                {
                    List<sale_plan_breaks> vipbreaks = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList((int)PlanBreakTypeEnum.MnzdspJmkt, memTYpe.pk);
                    if (vipbreaks != null && vipbreaks.Count > 0)
                    {
                        breaks.AddRange(vipbreaks);
                    }
                }
            }

            if (breaks == null || breaks.Count == 0)
            {
                return;
            }
            foreach (sale_plan_breaks planModel in breaks)
            {
                List<sale_plan_breaks_detail> detailList = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(planModel.pk);
                if (detailList == null || detailList.Count == 0)
                    continue;
                // Rand mode: one sold product that has a PrestoreItem and whose Pk appears in the
                // plan's details is enough.
                if (planModel.i_break_mode == (int)EquipmentChangeBreakDetailModeEnum.Rand)
                {
                    foreach (SellProductInfoModel proModel in SellProductInfoList)
                    {
                        if (proModel.PrestoreItem == null)
                            continue;
                        sale_plan_breaks_detail dModel = detailList.FirstOrDefault(w => w.i_good_pk == proModel.Pk);
                        if (dModel == null)
                            continue;
                        {
                            CheckoutManager.roomJmKtMoney += CheckoutManager.roomKtMoney;
                            CheckoutManager.roomKtMoney = 0;
                            return;
                        }
                    }
                }
                else if (planModel.i_break_mode == (int)EquipmentChangeBreakDetailModeEnum.Fix)
                {
                    // Fix mode: every detail item must be among the sold products; the first
                    // missing one ends the scan.
                    bool isFix = true;
                    foreach (sale_plan_breaks_detail dModel in detailList)
                    {
                        if (isFix == false)
                            break;
                        SellProductInfoModel proModel = SellProductInfoList.FirstOrDefault(w => w.Pk == dModel.i_good_pk);
                        if (proModel == null)
                        {
                            isFix = false;
                        }
                    }
                    if (isFix == true)
                    {
                        CheckoutManager.roomJmKtMoney += CheckoutManager.roomKtMoney;
                        CheckoutManager.roomKtMoney = 0;
                        return;
                    }
                }
                else if (planModel.i_break_mode == (int)EquipmentChangeBreakDetailModeEnum.Par)
                {
                    // Par mode counts the detail items found among the sold products and compares
                    // with f_amount, e.g. 2 of 3 listed goods sold meets an f_amount of 2. A good
                    // listed twice in the details counts twice.
                    int sl = 0;
                    foreach (sale_plan_breaks_detail dModel in detailList)
                    {
                        SellProductInfoModel proModel = SellProductInfoList.FirstOrDefault(w => w.Pk == dModel.i_good_pk);
                        if (proModel != null)
                        {
                            sl++;
                        }
                    }

                    if (sl >= planModel.f_amount)
                    {
                        CheckoutManager.roomJmKtMoney += CheckoutManager.roomKtMoney;
                        CheckoutManager.roomKtMoney = 0;
                        return;
                    }
                }
            }
        }

        //快速签到
        void KsqddingClick(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal defaultLtpm=0;
                //检查开启智能锁柜入场密码验证
                bool bLockFlag = SmartCabinetLockManagment.HasEnableSmartLock(out defaultLtpm);
                // With smart-lock entry not enabled, the hand-number search opens instead and
                // nothing else runs.
                if(!bLockFlag)
                {
                    //打开手牌号快速签到
                    ButtonOpenSerachClick(null,null);
                    return;
                }
                //输入入场密码
                string lockUniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode(); 
                if (string.IsNullOrEmpty(lockUniqueCode))
                {
                    MessageBoxHelper.Show("请设置关联的智能锁柜!", "提示！");
                    return;
                }
                base_hand_info lockHandInfo = HandManager.Instance.GetLockHandModel(lockUniqueCode);
                // A hand found for the lock that differs from the current one switches checkout to
                // it, unless its bill has i_leave_order 1, IsDishesYqjlList is true for it, or the
                // hand is not in the in-use status.
                if (lockHandInfo != null && (lockHandInfo.pk != CheckoutManager.m_DataHandInfo.pk))
                {
                    bill_order_data orderdataModel = BillsManager.Instance.GetBillOrderDataModel(lockHandInfo.v_dd_no);
                    if(orderdataModel!=null&&orderdataModel.i_leave_order==1)
                    {
                        MessageBoxHelper.Show("此账单是挂账账单,不能在本台操作！", "提示！");
                        return;
                    }
                    //判断第三方优惠券和云签到码是否是菜品自带的券（不能结账）
                    if (ThirdPartyCouponVerification.IsDishesYqjlList(lockHandInfo.v_dd_no))
                    {
                        MessageBoxHelper.Show("第三方优惠券、云签到码是菜品自带的券，请在对应的餐台上进行结账!", "提示！");
                        return;
                    }
                    // Only bills whose hand is in use are opened here; any other status sends
                    // the guest to the front desk.
                    if (lockHandInfo.i_status != (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong)
                    {
                        MessageBoxHelper.Show("应付金额已经超过规定的存放金额，请去前台关柜交款!", "提示！");
                        return;
                    }
                    else
                    {
                        if (this.delegateSelectCheckoutHnad != null)
                        {
                            // delegateSelectCheckoutHnad receives the found hand before
                            // RefreshHandInfo runs; when the delegate is null only the refresh
                            // runs.
                            this.delegateSelectCheckoutHnad(lockHandInfo);
                        }
                        this.RefreshHandInfo();
                    }
                }
                else if (lockHandInfo == null)//没知道记录
                {
                    // No hand for the code is only logged; the user sees no message.
                    LogHelper.WriteDebugLog(this.GetType(), "入场密码错误或对应的智能柜没存储信息!" + lockUniqueCode);
                }
                else//直接提示关柜成功
                {
                    // The lock's hand is the current one, so only a refresh and a confirmation
                    // follow.
                    this.RefreshHandInfo();
                    MessageBoxHelper.Show("入场密码正确，关柜成功!", "提示！");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the inner exception's message when there is one, and
                // no message is shown to the user.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "智能关柜锁入场密码登录异常状态，原因：" + message, ex);
            }
        }
    }
}
