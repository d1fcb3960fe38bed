/*
 * Works out checkout reductions and room charges for the front-desk product list on a shared
 * CheckoutManager state. InitParameter reads device settings into fields that control which
 * reduction branch runs. CalTimeTotalData calls getRommMoney, which resets and recomputes the
 * room, service-fee, hand and discount totals on CheckoutManager, then may apply a room-money
 * reduction. CalculateReduction sums those totals into m_elseAllMoney and appends offsetting rows
 * for unchecked items. It then runs the chosen gift, overtime and service reductions against
 * SellProductInfoList, so it depends on the settings and totals being filled first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Documents;
using GarviTro.VersionManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ReductionManager;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using System.Data;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// 结账折扣显示界面
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        #region --1.检测折扣活动是否进入--

        //读取超时减免相关参数
        private void GetStartDeviceParameter()
        {
            // Each device setting is read as a string by its key and converted with no range
            // check, so any integer can reach the mode switches in CalculateReduction.
            string start_reduced_Over_Time_item = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Over_Time_item);
            m_startReducedOverTimeItem = start_reduced_Over_Time_item.ConvertStringToInt();

            string item = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_Over_Time_money);
            m_freeEntryOverTimeMoney = item.ConvertStringToDecimal();

            string way = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way);
            m_freeEntryOverTimeWay = way.ConvertStringToInt();

            string way_type = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type);
            // m_freeEntryOverTimeWayType picks the overtime branch in CalculateReduction: 0 is by
            // money, 1 is by overnight-fee item, 2 is by programme, and any other value skips
            // overtime reduction.
            m_freeEntryOverTimeWayType = way_type.ConvertStringToInt();

            //过夜费
            string fee = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_overnight_fee_item);
            // The setting strings are converted with ConvertStringToInt and
            // ConvertStringToDecimal. A blank setting will likely read as 0, which for m_startReducedOverTimeItem
            // turns the overtime reduction off.
            m_overnightFeeItem = fee.ConvertStringToInt();
        }

        #region --20211018 手动减免超时费

        /// <summary>
        /// 按消费金额减免超时费
        /// </summary>
        private void HandOverTimeDerateByMoney()
        {
            // Manual overtime reduction runs only when m_startReducedOverTimeItem is non-zero and m_runOverTimeReduction is
            // set.
            if (m_startReducedOverTimeItem == 0 || !m_runOverTimeReduction)
                return;

            // The configured consumption amount m_freeEntryOverTimeMoney is checked against m_elseAllMoney,
            // which CalculateReduction must set first.
            OverTimeDerate.HandOverTimeDerate(SellProductInfoList, m_freeEntryOverTimeMoney, CheckoutManager.m_elseAllMoney, 0);
        }

        #endregion


        /// <summary>
        /// 按过夜费项目减免超时费
        /// </summary>
        private void HandOverTimeDerateByItem()
        {

            // Uses the same gate as HandOverTimeDerateByMoney, so both overtime paths are switched
            // by the one setting and the one run flag.
            if (m_startReducedOverTimeItem == 0 || !m_runOverTimeReduction)
                return;

            // The overnight-fee item read in GetStartDeviceParameter is passed instead of a money
            // threshold, so InitParameter has to run before this for a non-zero item to be used.
            OverTimeDerate.HandOverTimeFromMoneyDerate(SellProductInfoList, m_overnightFeeItem, CheckoutManager.m_elseAllMoney, 0);
        }

        /// <summary>  
        /// 计算结账减免
        /// </summary>
        private void CalculateReduction()
        {
            // The four addends are written by getRommMoney and related code, and getRommMoney
            // resets m_peiLianYingShouMoney to 0 first, so this total is only current after
            // CalTimeTotalData has run.
            CheckoutManager.m_elseAllMoney = CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney + CheckoutManager.m_peiLianYingShouMoney;
            // Offsetting rows are appended before any reduction runs, so every reduction method
            // below already sees them in SellProductInfoList.
            ADDOtherProoduct();

            // m_freeEntryWayType selects one gift-reduction scheme (0 to 4). Any other value skips
            // gift reduction but still goes on to the overtime and service steps.
            if (m_freeEntryWayType == 0)
            {
                FullDiscount();
            }
            else if (m_freeEntryWayType == 1)
            {
                FullDiscount1();
            }
            else if (m_freeEntryWayType == 2)
            {
                // In mode 2, when the bath-fund reduction is off, only the bath-item reduction is
                // skipped.
                if (m_startReducedTicketsItem != 0 && m_runBuyGiftReduction)
                    BathFundReduction.ReductionBathItemForProgramme(SellProductInfoList);

            }
            else if(m_freeEntryWayType==3)
            {
                List<base_hand_info> pHandInfoList = new List<base_hand_info>();
                if (CheckoutManager.m_DataHandInfo != null)
                {
                    pHandInfoList.Add(CheckoutManager.m_DataHandInfo);
                }
                // Modes 3 and 4 run only when m_startReducedTicketsItem is exactly 1. Mode 2 runs for any
                // non-zero value.
                if (m_startReducedTicketsItem == 1 && m_runBuyGiftReduction)
                    BathFundReduction.ReductionHandTypeForConsMoneryHandMoney(CheckoutManager.m_DataHandInfo, SellProductInfoList, CheckoutManager.m_elseAllMoney, 0);

            }
            else if(m_freeEntryWayType == 4)
            {
                // In mode 4 the hand is passed on only when it is linked to a room. With room pk
                // 5, it is added in either version. With null or 0 on both pks, the list stays
                // empty. A null nullable pk compares as false with > 0.
                List<base_hand_info> pHandInfoList = new List<base_hand_info>();
                if (CheckoutManager.m_DataHandInfo != null)
                {
                    // In the hotel version a guest-room link alone is enough. In other versions
                    // only i_room_pk counts.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Hotel)
                    {
                        if (CheckoutManager.m_DataHandInfo.i_guest_room_pk > 0)
                        {
                            pHandInfoList.Add(CheckoutManager.m_DataHandInfo);
                        }
                        else if(CheckoutManager.m_DataHandInfo.i_room_pk > 0)
                        {
                            pHandInfoList.Add(CheckoutManager.m_DataHandInfo);
                        }
                    }
                    else if(CheckoutManager.m_DataHandInfo.i_room_pk > 0)
                    {
                        pHandInfoList.Add(CheckoutManager.m_DataHandInfo);
                    }
                }
                // The list may be empty here, and the call still runs when the gate is open.
                if (m_startReducedTicketsItem == 1 && m_runBuyGiftReduction)
                    BathFundReduction.ReductionHandCorrelationRoom(pHandInfoList, SellProductInfoList, null, false);
            }

            // Overtime reduction runs after the gift reductions, so it sees lines those reductions
            // have already changed.
            if (m_freeEntryOverTimeWayType == 0)
            {
                HandOverTimeDerateByMoney();
            }
            else if (m_freeEntryOverTimeWayType == 1)
            {
                HandOverTimeDerateByItem();
            }
            else if (m_freeEntryOverTimeWayType == 2)
            {
                // This is the same gate as the two HandOverTimeDerate methods, but placed inline
                // so mode 2 checks it before the programme call.
                if (m_startReducedOverTimeItem == 0 || !m_runOverTimeReduction)
                    return;

                OverTimeDerate.HandOverTimeDprogrammeDerate(SellProductInfoList);
            }

            // Service-item reduction runs only when the i_derate_server setting converts to
            // exactly 1, and it does not depend on the run flags.
            if (m_derateServer == 1)
            {
                BathFundReduction.ReductionServerItemForProgramme(SellProductInfoList);
            }

            m_runBuyGiftReduction = false;
            // These flags are cleared only on this path. The early return in overtime mode 2
            // leaves them set and also skips the later reductions.
            m_runOverTimeReduction = false;
            // kKLC8yyG2tA is cleared together with the two run flags, so a later call does not
            // repeat these reductions until something sets the flags again.
            kKLC8yyG2tA = false;
        }


        /// <summary>
        /// 得到配置
        /// </summary>
        private void InitParameter()
        {
            // Discounts are loaded first, then the overtime and overnight settings, then the
            // service-reduction switch. CalculateReduction reads all of them.
            GetAvailableDiscounts();
            GetStartDeviceParameter();

            string derate_server = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_derate_server);
            m_derateServer = derate_server.ConvertStringToInt();
        }

        /// <summary>
        /// 得到外加的商品
        /// </summary>
        private void ADDOtherProoduct()
        {
            // Only rows whose SelectAllProductInfo is unchecked get an offsetting reduction row.
            var q = SellProductInfoList.Where(s1 => s1.SelectAllProductInfo.IsChecked == false);
            if (q == null)
            {
                return;
            }
            // ToList takes a snapshot because the loop adds to SellProductInfoList. Changing a
            // collection while enumerating its lazy query would otherwise fail or reach the newly
            // added rows.
            foreach (var item in q.ToList())
            {
                // Rows with a non-zero Status or with a VTradeNo are left without an offset.
                if (item.Status != 0 || !String.IsNullOrEmpty(item.VTradeNo)) continue;

                SellProductInfoModel pSellProductInfoModel = new SellProductInfoModel();
                // A zero quantity or zero discounted price would make a zero offset, so no row is
                // added.
                if (item.Quantity == 0 || item.AfterDiscountPrice == 0)
                {
                    continue;
                }

                // The quantity and discounted price are negated so the new row cancels the
                // original. For example, Quantity 2 at AfterDiscountPrice 30 gives a row named
                // "减免"+Name with Quantity -2 and AfterDiscountPrice -30, and the pair sums to 0.
                pSellProductInfoModel.Quantity = -item.Quantity;
                pSellProductInfoModel.MrPrice = item.MrPrice;
                pSellProductInfoModel.Price = item.Price;
                pSellProductInfoModel.Pk = item.Pk;
                pSellProductInfoModel.Name = "减免" + item.Name;
                pSellProductInfoModel.AfterDiscountPrice = -item.AfterDiscountPrice;
                pSellProductInfoModel.Discount = item.Discount;
                pSellProductInfoModel.StrDiscount = item.StrDiscount;
                pSellProductInfoModel.StrHandName = item.StrHandName;
                pSellProductInfoModel.StrHandNo = item.StrHandNo;
                pSellProductInfoModel.StrRoomName = item.StrRoomName;
                pSellProductInfoModel.StrRoomNo = item.StrRoomNo;
                pSellProductInfoModel.StrType = item.StrType;
                pSellProductInfoModel.LuoDanTime = item.LuoDanTime;
                // The offset row carries no commission staff, so no commission comes from it.
                pSellProductInfoModel.StrCommissionStaff = "";
                pSellProductInfoModel.ItemType = item.ItemType;
                pSellProductInfoModel.Status = 0;
                pSellProductInfoModel.Guid = item.Guid;
                pSellProductInfoModel.IsZDXF = item.IsZDXF;
                pSellProductInfoModel.ccsumstatic = 2;
                pSellProductInfoModel.Tickets = 1;
                pSellProductInfoModel.IsDerate = false;
                pSellProductInfoModel.IsReductionOvertime = false;
                pSellProductInfoModel.SelectAllProductInfo = item.SelectAllProductInfo;
                SellProductInfoList.Add(pSellProductInfoModel);
                // Both the original and its offset end up with IsDerate false.
                item.IsDerate = false;
            }
        }

        /// <summary>
        /// 合计房费
        /// </summary>
        public void CalTimeTotalData()
        {
            // The money must be recomputed before the reduction type is applied, because both
            // reduction methods follow it on the same CheckoutManager totals.
            getRommMoney(); //获取支付界面金额数据

            string roomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_reduced_type);
            // The setting is compared as an exact string: "1" selects CaculateRoomJmke, "2"
            // selects CaculateRoomPointsReduce, and anything else, blank included, applies no room
            // reduction.
            if (roomMoney=="1")
            {
                CaculateRoomJmke();
            }
            else if(roomMoney=="2")
            {
                CaculateRoomPointsReduce();
            }
        }

        /// <summary>
        /// 获取钟点房费用
        /// </summary>
        public void getRommMoney()
        {
            //加上优惠加送的免单金额
            decimal discountCalMoney = 0;
            // These locals are accumulators filled by reference through JifenGuizheCaculateMoney
            // and related calls, then published to CheckoutManager at the end.
            decimal roomKtMoney = 0;
            decimal roomJmKtMoney = 0;
            decimal guestRoomMoney = 0;
            decimal discountCalMoneyFarBolck = 0;

            decimal discount = 0;
            decimal discountMoney = 0;
            ///优惠计免金额
            decimal discountJM = 0; 
            decimal kt_Discount_calMoney = 0;

            // The fields are zeroed first so that totals from an earlier call are not carried into
            // this one.
            CheckoutManager.m_peiLianYingShouMoney=0;
            CheckoutManager.m_peiLianMoney = 0;
            CheckoutManager.m_peiLianYouHuiMoney = 0;
            CheckoutManager.checkoutFwfMoney = 0;
            CheckoutManager.checkoutRoomMoney = 0;
            CheckoutManager.jfgzjrjfMoney = 0;
            CheckoutManager.jfgzbjrjfMoney = 0;
            // One time-rule list is loaded and shared by every pricing call below.
            List<base_time_rules> timeList = TimeRulesManager.Instance.GetTimeRulesModelList();

            if (CheckoutManager.m_DataHandInfo != null)
            {
                // This is the single-hand path. The hand's i_jfgz_pk, f_room_money and f_fwf_money
                // must have values, since .Value on an empty nullable throws
                // InvalidOperationException.
                JifenGuizheCaculateMoney(timeList, CheckoutManager.m_DataHandInfo.i_jfgz_pk.Value, CheckoutManager.m_DataHandInfo.f_room_money.Value, CheckoutManager.m_DataHandInfo.f_fwf_money.Value, ref discountMoney, ref discountCalMoneyFarBolck, ref discountJM, ref discountCalMoney, ref kt_Discount_calMoney, ref discount);
                var hanlist = HandManager.Instance.GetRoomPkHandInfoModelList(CheckoutManager.m_DataHandInfo.i_room_pk.Value);
                // The room's own rule is added only when exactly one hand is on the room. The same
                // ref accumulators are used, so the hand and room amounts add together.
                if (hanlist!=null&&hanlist.Count==1)
                {
                    var roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(CheckoutManager.m_DataHandInfo.i_room_pk.Value);
                    if (roomInfoModel!=null)
                    {
                        JifenGuizheCaculateMoney(timeList, roomInfoModel.i_jfgz_pk.Value, roomInfoModel.f_room_money.Value, roomInfoModel.f_fwf_money.Value, ref discountMoney, ref discountCalMoneyFarBolck, ref discountJM, ref discountCalMoney, ref kt_Discount_calMoney, ref discount);

                        // Here the room's guest-room money is assigned, while the multi-room loop
                        // adds it up room by room.
                        guestRoomMoney= roomInfoModel.f_guest_room_money.Value;
                        //和优惠有关并且不是 按实际值折扣不算入优惠金额都是都是按比例折扣 那实际减免的这部分就要进入优惠
                        if (roomInfoModel.f_kt_room_money > 0 )
                        {
                            // This adds the markdown of every non-Pica line with a positive
                            // discounted price. For example, MrPrice 100 with AfterDiscountPrice
                            // 80 adds 20 to discount.
                            discount += SellProductInfoList.Where(o => o.IsPica == false && o.AfterDiscountPrice > 0).Sum(o => (o.MrPrice-o.AfterDiscountPrice));
                            //20211026 应收=原价-优惠-免单-服务费 如果免单金额等于1条会员房间的金额，那么这部分不进入优惠中
                            if (discount > roomInfoModel.f_mfj_money && CheckoutManager.m_DataHandInfo.f_mfj_money > 0)
                            {
                                // When the discount passes the room's free-entry amount and the
                                // hand has one, the whole kt room money is counted as reduction
                                // instead of as payable.
                                roomJmKtMoney = roomInfoModel.f_kt_room_money.Value;
                            }
                            else
                            {
                                // When i_kt_fjf_discount is 0, the full kt money is payable.
                                // Otherwise it is split by the percentage m_gdRoomZheKouValue: kt
                                // 200 at 80 gives 160 payable and 40 reduced.
                                if (roomInfoModel.i_kt_fjf_discount == 0)  //实际值打折
                                {
                                    roomKtMoney += roomInfoModel.f_kt_room_money.Value;
                                }
                                else
                                {
                                    roomKtMoney += roomInfoModel.f_kt_room_money.Value * (m_gdRoomZheKouValue * (decimal)0.01);
                                    roomJmKtMoney += roomInfoModel.f_kt_room_money.Value * (1 - m_gdRoomZheKouValue * (decimal)0.01);
                                }
                            }
                        }
                    }
                }
            }
            else if (CheckoutManager.m_roomInfoList != null && CheckoutManager.m_roomInfoList.Count > 0)
            {
                // Employee time rules and equipment are priced once for all rooms, before the
                // per-room loop.
                if (EmpTimeRuleModelList != null && EmpTimeRuleModelList.Count > 0)
                {
                    EmpJiulFenCaculateMoney(timeList, ref discountMoney, ref discountJM, ref kt_Discount_calMoney);
                }
                if(EquipmentInfoList !=null&& EquipmentInfoList.Count>0)
                {
                    // qcfMoney is set only when equipment exists, so otherwise it keeps whatever
                    // value it already had.
                    CheckoutManager.qcfMoney = EquipmentZheKouCaclate(ref discountJM);
                }
                foreach (var roomInfoModel in CheckoutManager.m_roomInfoList)
                {
                    // discount is reset for each room so that each room's free-entry test uses
                    // only its own amounts. The other accumulators keep adding across rooms.
                    discount = 0;
                    JifenGuizheCaculateMoney(timeList, roomInfoModel.i_jfgz_pk.Value, roomInfoModel.f_room_money.Value, roomInfoModel.f_fwf_money.Value, ref discountMoney, ref discountCalMoneyFarBolck, ref discountJM, ref discountCalMoney, ref kt_Discount_calMoney, ref discount);
                    guestRoomMoney += roomInfoModel.f_guest_room_money.Value;
                    if (roomInfoModel.f_kt_room_money >0 )
                    {
                        // Only lines tied to this room through ProductGuid == room_guid add their
                        // markdown here.
                        discount += SellProductInfoList.Where(pp => pp.ProductGuid == roomInfoModel.room_guid).Sum(o => (o.MrPrice - o.AfterDiscountPrice));
                        //20211026 应收=原价-优惠-免单-服务费 如果免单金额等于1条会员房间的金额，那么这部分不进入优惠中
                        //会员房间 -- 可能有超时费减免
                        if (EmpTimeRuleModelList!=null&& EmpTimeRuleModelList.Count>0 )
                        {
                            // Overtime amounts from this room's employee time-rule records are
                            // added to its discount before the free-entry test.
                            var vipRecord = EmpTimeRuleModelList.Where(pp => pp.RoomPK == roomInfoModel.pk).ToList();
                            discount += this.JiFenGuiZhuCaculateMoney(timeList, vipRecord);
                        }
                        

                        // Unlike the single-hand path, this test uses the room's own f_mfj_money
                        // for both sides.
                        if (discount > roomInfoModel.f_mfj_money && roomInfoModel.f_mfj_money > 0)
                        {
                            roomJmKtMoney += roomInfoModel.f_kt_room_money.Value;
                        }
                        else
                        {
                            if (roomInfoModel.i_kt_fjf_discount == 0)  //实际值打折
                            {
                                roomKtMoney += roomInfoModel.f_kt_room_money.Value;
                            }
                            else
                            {
                                roomKtMoney += roomInfoModel.f_kt_room_money.Value * (m_gdRoomZheKouValue * (decimal)0.01);
                                roomJmKtMoney += roomInfoModel.f_kt_room_money.Value * (1 - m_gdRoomZheKouValue * (decimal)0.01);
                            }
                        }
                    }
                }
            }

            // The accumulated discount figures are published here so that the payment views and
            // reductions can read them from CheckoutManager.
            CheckoutManager.f_room_zhekou_money = discountCalMoney;
            CheckoutManager.timeNotsupportMemPayMoney = discountJM;
            CheckoutManager.timeNotsupportMemZSPayMoney = kt_Discount_calMoney;

            if (CheckoutManager.m_DataHandInfo != null)
            {
                // With a hand, the room textbox amount is booked as handMoney and roomMoney is 0.
                // Otherwise it is booked as roomMoney. Only one of the two can be non-zero, so
                // m_elseAllMoney counts it once.
                CheckoutManager.handMoney = tbxRoomMoney.Text.ConvertStringToDecimal();
                CheckoutManager.fwfMoney = tbxFwfMoney.Text.ConvertStringToDecimal();
                CheckoutManager.roomMoney = 0;
            }
            else
            {
                CheckoutManager.roomMoney = tbxRoomMoney.Text.ConvertStringToDecimal();
                CheckoutManager.fwfMoney = tbxFwfMoney.Text.ConvertStringToDecimal();
                CheckoutManager.handMoney = 0;
            }

            //20210925 赠送优惠金额 从优惠中拿出来放在 房间账单-减免中走
            CheckoutManager.roomJmKtMoney = roomJmKtMoney;

            // The kt split, guest-room money and remaining discount totals are published last,
            // after the textbox amounts.
            CheckoutManager.roomKtMoney = roomKtMoney;
            CheckoutManager.m_guestRoomMoney = guestRoomMoney;
            CheckoutManager.m_yhjYouHuiTimeMoney = discountMoney;
            CheckoutManager.cyDxcMoney = discountCalMoneyFarBolck;
        }
        #endregion
    }
}
