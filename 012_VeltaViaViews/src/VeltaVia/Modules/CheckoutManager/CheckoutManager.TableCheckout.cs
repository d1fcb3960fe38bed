/*
 * Opens checkout for one hand record and builds the item rows the payment window shows.
 * StripButtonCheckOutTable first drops cases handled elsewhere. It sends grouped hands to
 * HandGroupManageWindow and room-linked hands to ManyHandsCheckOutTable. Otherwise it fills the
 * class's static checkout state (checkout type, member data, amounts, order and hand lists,
 * current bill number, commodity list) and then shows UnionPayView modally. The item rows come
 * from the CheckOutItem overloads, which read a bill's prestore items and pass them to
 * loadCheckOutItem. Both windows get unionPayViewClearMethod as their clear callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Views.FrontDeskViews.Checkout;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using System.Collections.ObjectModel;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using ElmeVia.Modules.ItemsManager;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// 手牌结账信息
        /// </summary>
        /// <param name="handInfoModel">手牌结账信息</param>
        public static void StripButtonCheckOutTable(base_hand_info handInfoModel,bool isPortionCheckout=false,bool checkoutAllHand=true)
        {
            // The activity time is recorded before any early return, so even a call that ends
            // right away updates it.
            PublicVariables.LastOperdateTime = DateTime.Now;

            //手牌信息为空返回
            if (handInfoModel == null)
            {
                // A null hand exits silently, with no message and no shared state changed.
                return;
            }

            //如果为一卡通门票，则使用门票核销
            bool isGetEffectiveCard = ThirdPartyCouponVerification.IsDishesYqjlList(handInfoModel.v_dd_no);
            // When ThirdPartyCouponVerification matches the bill number, the user gets a message
            // and checkout stops before any order data is read.
            if (isGetEffectiveCard == true)
            {
                MessageBoxHelper.ShowMessage(Constants.KeNeng1, "提示");
                return;
            }

            //客房关联手牌不提示结账
            if (IsGuestRoomCorrelationHandCheckout(handInfoModel))
            {
                // When IsGuestRoomCorrelationHandCheckout returns true, the method ends without
                // opening any window.
                return;
            }

            //型单手牌结账和分段结账结账操作
            if (handInfoModel.i_op_type == 0)
            {
                // For op type 0, a partial checkout sets checkoutType here so it is already set if
                // the group window opens below. The single-hand path sets it again later.
                if (isPortionCheckout)
                {
                    //分段结账
                    checkoutType = CheckoutType.CheckoutTypeNowPayment;
                }
                
                // Hands with the same group number are looked up. A group of two or more opens the
                // whole-group window in place of single checkout, unless checkoutAllHand is false.
                List<base_hand_info> ListHandInfo = HandManager.Instance.GetZuHaoNoHandModel(handInfoModel.v_zuhao_no);
                CommonFunction.PrintMethedRunTimeLog("结账界面——开始跳出手牌窗体");
               
                //手牌套票时，弹出整套结账窗体
                if (ListHandInfo != null && ListHandInfo.Count > 1 && checkoutAllHand)
                {

                    HandGroupManageWindow handGroupManageView = new HandGroupManageWindow();
                    handGroupManageView.Owner = PublicVariables.CurrentWindow;
                    handGroupManageView.m_handInfo = handInfoModel;
                    handGroupManageView.m_isPortionCheckout = isPortionCheckout;
                    handGroupManageView.m_handInfoList = ListHandInfo;
                    handGroupManageView.ShowHandComsBtn = false;
                    handGroupManageView.delegateUnionPayViewClearMethod = new HandGroupManageWindow.DelegateUnionPayViewClearMethod(unionPayViewClearMethod);
                    // ShowDialog blocks until the group window closes, and the method then returns
                    // without running the single-hand path.
                    handGroupManageView.ShowDialog();
                    CommonFunction.PrintMethedRunTimeLog("结账界面——手牌套票跳出整套结账窗体");
                    return;
                }
            }
            
            
            //获取Bill_OrderData表数据信息
            bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(handInfoModel.v_dd_no);
            //验证客房数据
            if (orderModel == null)
            {
                // Without an order record for the bill number, no checkout window opens.
                return;
            }
            // The type is chosen in priority order below. For example, isPortionCheckout true
            // together with i_leave_order 1 still gives CheckoutTypeNowPayment, not
            // CheckoutTypeClearTable.
            CommonFunction.PrintMethedRunTimeLog("结账界面——获取订单信息");
            //结账窗体的类型，传递给结账方法操作使用

            //分段结账和临时走单操作，暂付方法和离店结账方法使用
            if (isPortionCheckout)
            {
                //分段结账
                checkoutType = CheckoutType.CheckoutTypeNowPayment;
            }
            else if(orderModel.i_leave_order==1)
            {
                //离店结账，清房。
                checkoutType = CheckoutType.CheckoutTypeClearTable;
            }
            else
            {
                checkoutType = CheckoutType.CheckoutTypeNormal;
            }


            //赋值手机号，实现自动搜索。
            MemberManager.MemberManager.MemberData=null;

            // Member data is cleared first, so a previous bill's member never carries over. It is
            // loaded only for a positive key, and a null key skips the lookup.
            if (orderModel.i_member_pk!=null && orderModel.i_member_pk > 0)
            {
                MemberManager.MemberManager.MemberData = MemberProfileManager.Instance.getZLModel((int)orderModel.i_member_pk);
                CommonFunction.PrintMethedRunTimeLog("结账界面——会员信息获取");
            }
              

            //获取手牌金额 总金额
            decimal handAllMoney = (decimal)handInfoModel.f_dd_money;
            decimal handLowMoney = 0.0M;
            decimal handRoomLowMoney = 0.0M;
            decimal handFWFLowMoney = 0.0M;
            decimal handGuestRoomLowMoney = 0.0M;

            // f_room_money goes into handFWFLowMoney and f_fwf_money into handRoomLowMoney. These
            // later become handMoney and fwfMoney respectively.
            handFWFLowMoney = (decimal)handInfoModel.f_room_money;
            handRoomLowMoney = (decimal)handInfoModel.f_fwf_money;


            //验证手牌是不是客房
            List<base_hand_info> listHashand = HandManager.Instance.GetRoomPkHandInfoModelList((int)handInfoModel.i_room_pk);

            //如果手牌为客房，则将客房的折扣信息，入账单
            if (listHashand != null && listHashand.Count == 1)
            {

                // The room is treated as this hand's only when exactly one hand is attached to it.
                // Once the room record is found, every path in this block ends in
                // ManyHandsCheckOutTable or a return, so the single-hand window is reached only
                // when the room record is missing or the count differs from one.
                base_room_Info roomModel = RoomInfoManager.Instance.GetRoomInfoModel((int)handInfoModel.i_room_pk);

                if (roomModel != null)
                {

                    //根据房券，验证房券是否已经全部使用
                    if (!string.IsNullOrEmpty(roomModel.v_dd_no))
                    {
                        // The room's own bill number is used. Any prestore items on that bill
                        // trigger the prompt to move the room onto the hand.
                        List<bill_prestore_item> preBillModelList = BillsManager.Instance.GetPrestoreItemsDDModel(roomModel.v_dd_no, false);

                        if (preBillModelList != null && preBillModelList.Count > 0)
                        {

                            // Answering no abandons checkout. Otherwise roomTransferToHand moves
                            // the room amounts onto the hand before checkout.
                            if (MessageBoxHelper.Threeselect("是否恢复客房，并转入手牌结账？", "提示") == false)
                            {
                                return;
                            }

                            //添加补偿金额，
                            RoomTransferMoneyManager.roomTransferToHand(roomModel, handInfoModel);

                            //跳出结账界面
                            listHashand.Clear();
                            // The list is cleared and refilled with only this hand, so
                            // ManyHandsCheckOutTable receives exactly this hand.
                            listHashand.Add(handInfoModel);
                            ManyHandsCheckOutTable(listHashand, true, false);
                            return;
                        }
                    }

                    //如果客房转入手牌后。第二次重新出结账界面，则不需要添加房间金额，手牌结账界面统一判断只统计手牌商品
                    handLowMoney = (decimal)roomModel.f_room_money;
                    handRoomLowMoney += (decimal)roomModel.f_fwf_money;
                    handGuestRoomLowMoney = (decimal)roomModel.f_guest_room_money;
                    // With no pending room items, the room's one-hand list goes to
                    // ManyHandsCheckOutTable and the method returns.
                    ManyHandsCheckOutTable(listHashand, true, false);
                    return;
                }

            }


            // handInfoModel is non-null here, so CheckOutItem returns null only when the bill
            // number is null.
            List<SellProductInfoModel> prestoreItemInfo = CheckOutItem(handInfoModel);
            //获取各项值合计
            roomMoney = handLowMoney;
            fwfMoney = handRoomLowMoney;
            handMoney = handFWFLowMoney;
            m_guestRoomMoney = handGuestRoomLowMoney;


            //赋值账单Bill_OrderData
            List<base_hand_info> handInfoList = new List<base_hand_info>();
            handInfoList.Add(handInfoModel);
            List<bill_order_data> billOrderList = new List<bill_order_data>();
            billOrderList.Add(orderModel);
            // The static fields hold lists even for one hand; here each holds exactly this hand
            // and its order.
            m_billOrderDataList = billOrderList;

            // All these static assignments happen before ShowDialog, so the modal window runs with
            // them already set.
            OrderBillManager.CurrentBillsNo = handInfoModel.v_dd_no;
            m_OrderDataModel = orderModel;
            m_handInfoList = handInfoList;
            m_DataHandInfo = handInfoModel;
            orderRemark = orderModel.v_mark;

            CommodityManger.CurrentCommodityList = prestoreItemInfo;
             

            // The log line records the operator's name and number, the bill number and the order
            // money through the Constants.KeNeng72 format.
            string strlog = String.Format(Constants.KeNeng72, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handInfoModel.v_dd_no, orderModel.f_money);

            SystemLogger.InsertLoggerToSystem("结账界面", strlog, 0);


            UnionPayView unionPayView = new UnionPayView();
            unionPayView.Owner = PublicVariables.CurrentWindow;
            // The grid gets a new ObservableCollection built from the rows, while
            // CommodityManger.CurrentCommodityList holds the list object itself.
            unionPayView.Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(prestoreItemInfo);
            unionPayView.Checkout_ProductListUCtrl.BillNo = handInfoModel.v_dd_no;
            unionPayView.m_UnionPayMode = 1;
            
            //注册结账界面清除结账状态的方法
            unionPayView.clearMethod = new Action(unionPayViewClearMethod);

            unionPayView.ShowDialog();
        }




        //获取预付的订单
        public static List<SellProductInfoModel> CheckOutItem(base_hand_info handInfoModel)
        {

            // A missing hand or bill number gives null here, whereas the room overload gives an
            // empty list.
            if (handInfoModel == null || handInfoModel.v_dd_no == null)
            {
                return null;
            }
            List<bill_prestore_item> billPrestoreItemModelList = new List<bill_prestore_item>(); 

           
           List<SellProductInfoModel> returnList = new List<SellProductInfoModel>();

            //如果手牌需要计时加料，则自动添加订单信息
            List<base_hand_info> addHandList = new List<base_hand_info>();
            addHandList.Add(handInfoModel);
            // The timed add-on runs before the items are read, so any rows it writes for this hand
            // are included in the query below.
            TimeoutItemManager.TicketsCycleAddGood(addHandList, true);
            
           //下面根据账单号，向数据库获取数据。
            List<bill_prestore_item> prestoreItemModelList = (List<bill_prestore_item>)BillsManager.Instance.GetPrestoreItemsPayDDModel(handInfoModel.v_dd_no, 0);

            string isOverItemMarge = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_merge_overitem);

            // Rows are merged only when the device setting is exactly the string "1". Any other
            // value, including null, passes every row through unchanged.
            if (isOverItemMarge == "1")
            {

                //合并超时模块
                List<bill_prestore_item> showOverItemList = (List<bill_prestore_item>)prestoreItemModelList.Where(p=>p.i_item_pk==0).ToList();
                List<bill_prestore_item> clockOverItemList = (List<bill_prestore_item>)prestoreItemModelList.Where(p => p.i_item_pk == -1).ToList();

                // Keys -1 to -4 are excluded here, so key 0 and positive keys pass straight
                // through. The -1 rows are appended afterwards unchanged, while the -3, -2 and -4
                // rows each collapse into a single row.
                billPrestoreItemModelList.AddRange(prestoreItemModelList.Where(p => p.i_item_pk != -1 && p.i_item_pk != -2 && p.i_item_pk != -3 && p.i_item_pk != -4));

                //将表演备注合并
                billPrestoreItemModelList.AddRange(clockOverItemList);

                List<bill_prestore_item> showItemList = (List<bill_prestore_item>)prestoreItemModelList.Where(p => p.i_item_pk == -3).ToList(); ;
                if (showItemList != null && showItemList.Count > 0)
                {
                    // The merge mutates the first row of the group in place, summing amount, total
                    // money and points over the group, and the group's other rows are dropped. For
                    // example, two -3 rows with amounts 1 and 2 and totals 10 and 20 become one
                    // row with amount 3 and total 30.
                    bill_prestore_item showOverModel = showItemList.FirstOrDefault();
                    showOverModel.f_amount = showItemList.Sum(p=>p.f_amount);
                    showOverModel.f_total_money = showItemList.Sum(p => p.f_total_money);
                    showOverModel.f_item_integral = showItemList.Sum(p => p.f_item_integral);

                    billPrestoreItemModelList.Add(showOverModel);
                }

                //篮球超时合并
                List<bill_prestore_item> clockTimeOverItemList = (List<bill_prestore_item>)prestoreItemModelList.Where(p => p.i_item_pk == -2).ToList();
                if (clockTimeOverItemList != null && clockTimeOverItemList.Count > 0)
                {
                    // The -2 rows are merged the same way, into their first row.
                    bill_prestore_item clockTimeOverModel = clockTimeOverItemList.FirstOrDefault();

                    clockTimeOverModel.f_amount = clockTimeOverItemList.Sum(p => p.f_amount);
                    clockTimeOverModel.f_total_money = clockTimeOverItemList.Sum(p => p.f_total_money);
                    clockTimeOverModel.f_item_integral = clockTimeOverItemList.Sum(p => p.f_item_integral);
                    billPrestoreItemModelList.Add(clockTimeOverModel);
                }



                //查找店消类型
                List<bill_prestore_item> otherOverItemList = (List<bill_prestore_item>)prestoreItemModelList.Where(p => p.i_item_pk == -4).ToList(); ;
                if (otherOverItemList != null && otherOverItemList.Count > 0)
                {
                    // The -4 rows are merged last. The final order is ordinary rows, then -1 rows,
                    // then the merged -3, -2 and -4 rows.
                    bill_prestore_item otherOverModel = otherOverItemList.FirstOrDefault();

                    otherOverModel.f_amount = otherOverItemList.Sum(p => p.f_amount);
                    otherOverModel.f_total_money = otherOverItemList.Sum(p => p.f_total_money);
                    otherOverModel.f_item_integral = otherOverItemList.Sum(p => p.f_item_integral);
                    billPrestoreItemModelList.Add(otherOverModel);
                }
            }
            else
            {
                // With merging off, the query result is copied as-is into a new list.
                billPrestoreItemModelList = prestoreItemModelList.ToList(); ;
            }

            //根据结果集，得到订单信息，用于UI展示。
            returnList =loadCheckOutItem(billPrestoreItemModelList);
            return returnList;

        }

        //获取预付的订单
        public static List<SellProductInfoModel> CheckOutItem(List<base_room_Info> listJczlRoomModel)
        {

            // This overload collects items from every room's bill into one list. It runs no timed
            // add-on and does no merging, and it returns an empty list for null or empty input.
            List<SellProductInfoModel> returnList=new List<SellProductInfoModel>();
            if (listJczlRoomModel == null || listJczlRoomModel.Count== 0)
            {
               return returnList;
            }

            //下面根据账单号，向数据库获取数据。
            List<bill_prestore_item> prestoreItemModelList = null;
            List<bill_prestore_item> billPrestoreItemModelList = new List<bill_prestore_item>(); 

            //订单列表，客房，或手牌，对应的订单信息
            foreach (base_room_Info roomModel in listJczlRoomModel)
            {
                // Rooms without a bill number are skipped, as are bills with no items or a null
                // result, so one empty room does not stop the others.
                if (string.IsNullOrEmpty(roomModel.v_dd_no))
                {
                    continue;
                }
                prestoreItemModelList = BillsManager.Instance.GetPrestoreItemsPayDDModel(roomModel.v_dd_no, 0);

                if (prestoreItemModelList == null || prestoreItemModelList.Count == 0)
                {
                    continue;
                }
                billPrestoreItemModelList.AddRange(prestoreItemModelList);
            }

           
            
            //根据结果集，得到订单信息，用于UI展示。
            returnList =loadCheckOutItem(billPrestoreItemModelList);

            // The rows from all rooms are returned as one flat list, in room order.
            return returnList;

        }

    }
}
