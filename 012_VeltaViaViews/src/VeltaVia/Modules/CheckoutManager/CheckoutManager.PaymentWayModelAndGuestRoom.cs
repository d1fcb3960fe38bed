/*
 * Prepares checkout data for a hand tag linked to a guest room, plus two holder types used by
 * checkout. IsGuestRoomCorrelationHandCheckout runs guard checks on the software edition, the
 * linked room, a device setting and the room's order, and returns false at the first one that
 * fails. It then collects member, prestore and stay details into RoomInforClass entries. It
 * applies a free-billing window for hourly stays and totals room and service money. Finally it
 * writes shared static checkout state, including MemberData, CurrentBillsNo, CurrentCommodityList,
 * roomMoney and fwfMoney, opens GuestRoomCheckOut as a modal dialog, and returns true once the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.GuestRoomMcb;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using System.Collections.ObjectModel;
using VeltaVia.Views.FrontDeskViews;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using System.Data.Entity;
using System.Windows;
using VeltaVia.Modules.DoubleScreenView;
using GarviTro.BLL.MemberManagement;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// Bundles what one checkout step carries: the payment way, the goods list, a remark, a
        /// clear callback and the routine that prepares checkout data.
        /// </summary>
        public class CheckOutObject
        {
            /// <summary>
            /// The trailing parameters are optional, so callers may pass only the clear callback,
            /// goods list, payment way and amount received. Change, the two gift amounts and member
            /// principal then default to zero, and the remark to an empty string.
            /// </summary>
            public delegate bool prepareCheckoutDataDelegate(Action clearMethod, List<SellProductInfoModel> commodityList, base_cashier_way model, decimal shishouMoney, decimal changeMoney = 0, decimal scModel = 0, decimal zsModel = 0, string remake = "", decimal MemZsMoney = 0.0M);
            public base_cashier_way PaymentModel;
            public List<SellProductInfoModel> CommodityList;
            public prepareCheckoutDataDelegate prepareCheckoutDataMethod;
            public string remake;
            public Action ClearMethod;
        }

        public partial class CheckOutPaymentWayModel
        {
            /// <summary>
            /// 收银方式名称
            /// </summary>
            public string PaymentWayName { get; set; }

            /// <summary>
            /// 是否为选用的收银方式（不可用的收银方式置为 Collapsed）
            /// </summary>
            public System.Windows.Visibility CheckWay { get; set; } = System.Windows.Visibility.Visible;

            /// <summary>
            /// 是否为客账支付（不能与会员支付同用）
            /// </summary>
            public bool IsPayOr { get; set; }

            /// <summary>
            /// 收银方式ID
            /// </summary>
            public string PaymentWayNo { get; set; }

            /// <summary>
            /// 收银方式模型
            /// </summary>
            public base_cashier_way baseCashierWay;

            /// <summary>
            /// 当前的收银方式收银的金额
            /// </summary>
            public decimal Money { get; set; }

            /// <summary>
            /// 找回金额
            /// </summary>
            public decimal ChangeMoney { get; set; }

            /// <summary>
            /// 消费金额
            /// </summary>
            public decimal Amount { get; set; }

            /// <summary>
            /// 是否是押金
            /// </summary>
            public bool IsCashPledge { get; set; }

            /// <summary>
            /// 是否是在线支付
            /// </summary>
            public bool IsZdzf { get; set; }

            /// <summary>
            /// 支付订单模型
            /// </summary>
            public zenraren_pay_orders payOrdersData;

            /// <summary>
            /// 赠送金额
            /// </summary>
            public decimal ZsMoney { get; set; }

            /// <summary>
            /// 赠送次数
            /// </summary>
            public decimal ScMoney { get; set; }

            /// <summary>
            /// 退押金模型
            /// </summary>
            public bill_deposit_data refundModel { get; set; }

            /// <summary>
            /// 卡券核销记录
            /// </summary>
            public bill_coupon_verification_record couponVerificationModel { get; set; }

            /// <summary>
            /// 是否显示  0 = 显示  1 = 隐藏
            /// </summary>
            public bool IsShowOrHide;

            /// <summary>
            /// 是否是会员银行卡
            /// </summary>
            public bool IsMember;

            /// <summary>
            /// 会员本金消费
            /// </summary>
            public decimal MemZsMoney { get; set; }
        }

        /// <summary>
        /// Returns true only after the guest-room checkout dialog has been shown and closed. Each
        /// early false leaves the shared checkout state untouched, except for the member data
        /// cleared further down.
        /// </summary>
        public static bool IsGuestRoomCorrelationHandCheckout(base_hand_info handInfoModel)
        {
            // On any edition other than ChuangYe the hand tag is never treated as room-linked, and
            // nothing else is looked up.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.ChuangYe)
            {
                return false;
            }
            // The list ends up holding exactly one room. The loops below iterate over it, but each
            // runs once.
            List<base_room_Info> roomInfoList = new List<base_room_Info>();
            // Without a linked guest room there is nothing to look up.
            if (!handInfoModel.i_guest_room_pk.HasValue)
            {
                return false;
            }
            // A null result means the room record for the stored key was not found, so there is no
            // room to check out.
            base_room_Info roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(handInfoModel.i_guest_room_pk.Value);
            if (roomInfoModel == null)
            {
                return false;
            }

            // The device setting must convert to 1 for room-linked hand checkout. Any other value
            // turns the feature off.
            string isOpen = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_checkout_belt_guest_info);
            if (isOpen.ConvertStringToInt() != 1)
            {
                return false;
            }
            roomInfoList.Add(roomInfoModel);
            // Holds the room's order when it is found. With a single room the list has zero or one
            // entry.
            List<bill_order_data> billOrderDataList = new List<bill_order_data>();

            foreach (base_room_Info item in roomInfoList)
            {
                bill_order_data model = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                if (model != null)
                {
                    billOrderDataList.Add(model);
                }
            }

            // The order is fetched again here because the checkout needs it to exist. A missing
            // order stops the process before any shared state changes.
            bill_order_data orderDataModel = BillsManager.Instance.GetBillOrderDataModel(roomInfoModel.v_dd_no);
            if (orderDataModel == null)
            {
                return false;
            }

            // Member data is cleared first so a member from an earlier checkout does not carry
            // over. It is filled only when the order has a member key greater than zero.
            MemberManager.MemberManager.MemberData = null;
            if (orderDataModel.i_member_pk.HasValue && orderDataModel.i_member_pk > 0)
            {
                MemberManager.MemberManager.MemberData = MemberProfileManager.Instance.getZLModel(orderDataModel.i_member_pk.Value);
            }

            // All prestore records are fetched once and filtered by order number inside the loop.
            var prestoreItemList = BillsManager.Instance.GetPrestoreItemList();//预存记录

            RoomInforClass roomInferModel = null;

            ObservableCollection<RoomInforClass> RoomInforClassList = new ObservableCollection<RoomInforClass>();
            // The goods list is built from the rooms before the loop, so the hourly zeroing of
            // room money below happens after this call.
            var commodityList = CheckOutItem(roomInfoList);
            foreach (var item in roomInfoList)
            {
                roomInferModel = new RoomInforClass();
                roomInferModel.RoomStateVaule = item.i_status.Value;
                roomInferModel.RoomInfoModel = item as base_room_Info;

                // No hand tag number is shown for a room entry.
                roomInferModel.HandInfoNo = "";//手牌编码

                // The room type may be null, and the price is still worked out with it. The
                // hourly-rule lookup below reads RoomTypeInfo and is skipped when no type is
                // found.
                base_room_type roomTypeModel = RoomInfoManager.Instance.GetRoomTypeModel(item.i_czlx_pk.Value);
                if (roomTypeModel != null)
                {
                    roomInferModel.RoomTypeInfo = roomTypeModel;
                }
                roomInferModel.RoomPrice = GuestRoomClass.roomMoney(roomTypeModel, item);

                guest_room_checking_in_info gurcheckmodel = null;//团队房间入住明细记录

                if (item.v_dd_no != null)
                {
                    bill_order_data billOrderData = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);//订单
                    //获取赠送预存价钱
                    decimal zsMoney = 0;
                    // Any exception while summing is swallowed, and the gift amount then stays 0.
                    try
                    {
                        List<bill_prestore_item> prestoreItemList2 = prestoreItemList.Where(c => c.v_bills_no == item.v_dd_no).ToList();
                        if (prestoreItemList2 != null)
                        {
                            // Adds the consumed money of this order's prestore records, skipping
                            // records with no value.
                            zsMoney = prestoreItemList2.Where(c => c.f_be_consumed_money.HasValue).Sum(c => c.f_be_consumed_money.Value);
                        }
                    }
                    catch
                    {
                    }
                    if (billOrderData != null)
                    {
                        roomInferModel.OrderData = billOrderData;

                        // Total consumption is room money plus item money. For example, 300 + 50
                        // gives 350.
                        roomInferModel.TotalMoney = billOrderData.f_guest_room_money.Value + billOrderData.f_items_money.Value;
                        if (zsMoney > 0)
                        {
                            // Arrears is deposit minus total, plus the gift amount. With a deposit
                            // of 500, a total of 350 and a gift of 20, that is 170. The else
                            // branch is the same formula with the gift term at 0.
                            roomInferModel.ArrearsMoney = (billOrderData.f_deposit_money.Value - (billOrderData.f_guest_room_money.Value + billOrderData.f_items_money.Value)) + zsMoney;
                        }
                        else
                        {
                            roomInferModel.ArrearsMoney = billOrderData.f_deposit_money.Value - roomInferModel.TotalMoney;
                        }
                    }

                    gurcheckmodel = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(item.v_dd_no);
                    if (gurcheckmodel != null)
                    {
                        // Codes 0 to 5 map to guest type labels. Any other code leaves GuestType
                        // unset, but the type is still flagged for display.
                        if (gurcheckmodel.i_Individual_type == 0)
                        {
                            roomInferModel.GuestType = "普通";
                        }
                        else if (gurcheckmodel.i_Individual_type == 1)
                        {
                            roomInferModel.GuestType = "驻店";
                        }
                        else if (gurcheckmodel.i_Individual_type == 2)
                        {
                            roomInferModel.GuestType = "销售";
                        }
                        else if (gurcheckmodel.i_Individual_type == 3)
                        {
                            roomInferModel.GuestType = "钟点";
                        }
                        else if (gurcheckmodel.i_Individual_type == 4)
                        {
                            roomInferModel.GuestType = "返利";
                        }
                        else if (gurcheckmodel.i_Individual_type == 5)
                        {
                            roomInferModel.GuestType = "免费";
                        }
                        roomInferModel.IsDisplayGuestType = true;

                        // Builds the stay-length text from the day count, for example "2天".
                        roomInferModel.Days = gurcheckmodel.f_In_number_days.ToString() + "天";
                        roomInferModel.RoomCheckInfo = gurcheckmodel;
                    }
                }
                //已开房状态
                if (item.i_status.Value == 1)
                {
                    // Status 1 is an opened room, shown in amber. Other statuses get no state text
                    // or colour here.
                    roomInferModel.RoomState = "已开房";
                    roomInferModel.RoomColor = "#FFBC1B";
                    if (!string.IsNullOrEmpty(item.v_dd_no) && gurcheckmodel != null)
                    {
                        roomInferModel.RoomCheckInfo = gurcheckmodel;
                        // Produces a summary such as "2天 消费金额￥350.00元" from the day count and
                        // TotalMoney.
                        roomInferModel.ScheduledMoney = gurcheckmodel.f_In_number_days.ToString() + "天 消费金额￥" + roomInferModel.TotalMoney.ToString("0.00") + "元";
                        if (roomInferModel.RoomCheckInfo != null)
                        {
                            roomInferModel.RoomRemark = roomInferModel.RoomCheckInfo.v_remark;
                        }
                    }
                }

                // The entry is added before the hourly checks, so the continue statements below
                // never drop a room from the list.
                RoomInforClassList.Add(roomInferModel);

                // The hourly-room rule applies only when the check-in type is 1 and a room type
                // was found.
                if (roomInferModel.RoomCheckInfo != null && roomInferModel.RoomCheckInfo.i_in_type == 1 && roomInferModel.RoomTypeInfo != null)
                {
                    //获取钟点房规则
                    guest_room_rule_info timeMealModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomInferModel.RoomTypeInfo.i_guest_room_rule_pk.Value);
                    if (timeMealModel == null)
                    {
                        continue;
                    }

                    // A free billing time of 0 means there is no free window, so nothing is
                    // changed.
                    if (timeMealModel.i_free_billing_time == 0)
                    {
                        continue;
                    }

                    // Only a start time in the past gives elapsed minutes to compare against the
                    // free window.
                    if (roomInferModel.RoomCheckInfo.t_start_time < DateTime.Now)
                    {
                        double billingTime = (DateTime.Now - roomInferModel.RoomCheckInfo.t_start_time).Value.TotalMinutes;

                        // Exactly zero elapsed minutes is skipped without zeroing anything.
                        if (billingTime == 0)
                        {
                            continue;
                        }
                        // Inside the free window the room record's room money is set to 0. For
                        // example, with 15 free minutes and 10 elapsed, the charge is cleared.
                        // That 0 then feeds the room-money total below.
                        if (billingTime < timeMealModel.i_free_billing_time)
                        {
                            item.f_guest_room_money = 0;
                        }
                    }
                }
            }

            decimal m_roomMoney = 0.0M;
            decimal m_fwfMoney = 0.0M;
            // Room and service money are summed over the room list, skipping null values. Any
            // zeroing done above is included in the total.
            m_roomMoney = roomInfoList.Where(c => c.f_guest_room_money != null).Sum(c => c.f_guest_room_money.Value);//房资
            m_fwfMoney = roomInfoList.Where(c => c.f_fwf_money != null).Sum(c => c.f_fwf_money.Value);//服务费
            roomMoney = m_roomMoney;
            fwfMoney = m_fwfMoney;
            // The shared checkout state is set before the dialog is created: bill number, order
            // lists, room records and goods.
            OrderBillManager.CurrentBillsNo = roomInfoModel.v_dd_no;
            m_billOrderDataList = billOrderDataList; m_OrderDataModel = orderDataModel; m_DataRoomTable = roomInfoModel; m_roomInfoList = roomInfoList;
            CommodityManger.CurrentCommodityList = commodityList;
            GuestRoomCheckOut guestRoomCheckOutView = new GuestRoomCheckOut();
            guestRoomCheckOutView.Owner = PublicVariables.CurrentWindow;
            guestRoomCheckOutView.CommodityList = commodityList;
            // The first entry is the only room, since the list holds exactly one.
            guestRoomCheckOutView.roomDataModel = RoomInforClassList[0];
            guestRoomCheckOutView.RoomInforClassList = RoomInforClassList;
            // ShowDialog blocks until the checkout window closes. Only then is the double-screen
            // checkout timer started and true returned.
            guestRoomCheckOutView.ShowDialog();
            DoubleScreenManager.CheckoutStartTime();
            return true;
        }
    }
}
