/*
 * Builds the reversing records for a re-opened bill and works out the amount due when checking out
 * hands. insertOrderItemInfo and UpdateBillCheckout copy an old bill's order items and its
 * checkout record onto a new bill number, with the money and quantity fields negated.
 * calCheckOutMoney picks one of three rounding routines from a front-office setting; each routine
 * leaves its adjustment in the shared molingMoney field. CheckOutHnad gathers the hands of one
 * table or of linked tables and passes them to ManyHandsCheckOutTable. That method fills the
 * static checkout state and opens the payment dialog, whose clear callback runs through
 * unionPayViewClearMethod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using ElmeVia.Modules.CheckoutManager;


namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 收银管理类 
    /// </summary>
    public partial class CheckoutManager
    {
        /// <summary>
        /// 插入验证券组合菜品入库
        /// </summary>
        /// <param name="OldBillNo"></param>
        /// <param name="NewBillNo"></param>
        void insertOrderItemInfo(string OldBillNo, string NewBillNo)
        {
            // Every item line of the old bill is mirrored onto the new bill; an old bill with no
            // items (null or empty list) returns without writing anything.
            List<bill_order_item> AllItemModelList = BillsManager.Instance.GetBillOrderItemModelList(OldBillNo);
            if (AllItemModelList == null || AllItemModelList.Count == 0) return;
            bill_order_item itemModel = null;
            foreach (var t in AllItemModelList)
            {
                itemModel = new bill_order_item();
                itemModel.v_bill_no = NewBillNo;
                // Quantity, total, gross profit and integral are negated so that the new lines
                // cancel the old ones, while the unit prices stay positive; a null value stays
                // null. For example, amount 2 and total 30 become -2 and -30.
                itemModel.f_amount = t.f_amount != null ? -t.f_amount.Value : t.f_amount;
                itemModel.f_member_price = t.f_member_price;
                itemModel.f_modify_price = t.f_modify_price;
                itemModel.f_price = t.f_price;
                itemModel.f_total_money = t.f_total_money != null ? -t.f_total_money.Value : t.f_total_money;
                itemModel.i_delete = t.i_delete;
                itemModel.i_goods_pk = t.i_goods_pk;
                itemModel.i_goods_type = t.i_goods_type;
                itemModel.i_type_pk = t.i_type_pk;
                itemModel.v_type_name = t.v_type_name;
                // Status, creation time, mark and operator come from the current session rather
                // than from the source line, so the copy records who made the reversal and when.
                itemModel.i_status = 1;
                itemModel.t_create_time = DateTime.Now;
                itemModel.v_goods_name = t.v_goods_name;
                itemModel.v_goods_no = t.v_goods_no;
                itemModel.v_mark = "反结账自动生成";
                itemModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                itemModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                itemModel.i_order_operator_name = PublicVariables.CurrentUser.v_name;
                itemModel.v_specs = t.v_specs;
                itemModel.f_gross_profit = t.f_gross_profit != null ? -t.f_gross_profit.Value : t.f_gross_profit;
                itemModel.f_integral = t.f_integral != null ? -t.f_integral.Value : t.f_integral;
                itemModel.f_purchase_price = t.f_purchase_price;
                itemModel.i_discount = t.i_discount;
                itemModel.t_order_operator_time = t.t_order_operator_time;
                itemModel.v_commission_staff_name = t.v_commission_staff_name;
                itemModel.v_commission_staff_pk = t.v_commission_staff_pk;
                itemModel.v_pinyin_code = t.v_pinyin_code;
                itemModel.v_specs = t.v_specs;
                itemModel.v_unit_name = t.v_unit_name;
                BillsManager.Instance.AddBillOrderItem(itemModel);
            }
        }

        /// <summary>
        /// 插入结算反结算信息
        /// </summary>
        /// <param name="BillsNo"></param>
        /// <param name="newBillNo"></param>
        void UpdateBillCheckout(string BillsNo, string newBillNo)
        {
            // The whole checkout list is loaded and filtered in memory, and only the first record
            // for the old bill is used; with no match nothing is written.
            bill_checkout_info billCheckOut = BillsManager.Instance.GetBillCheckoutInfoModelList().Where(f => f.v_bills_no == BillsNo).FirstOrDefault();
            if (billCheckOut == null) return;
            bill_checkout_info itemModel = new bill_checkout_info();
            // Each money field is negated in the same way as the item lines, so a received amount
            // of 100 is stored as -100 and a null stays null.
            itemModel.f_actual_income_money = billCheckOut.f_actual_income_money != null ? -billCheckOut.f_actual_income_money.Value : billCheckOut.f_actual_income_money;
            itemModel.f_change_money = billCheckOut.f_change_money != null ? -billCheckOut.f_change_money.Value : billCheckOut.f_change_money;
            itemModel.f_concessions_money = billCheckOut.f_concessions_money != null ? -billCheckOut.f_concessions_money.Value : billCheckOut.f_concessions_money;
            itemModel.f_discount_money = billCheckOut.f_discount_money != null ? -billCheckOut.f_discount_money.Value : billCheckOut.f_discount_money;
            itemModel.f_free_bill_money = billCheckOut.f_free_bill_money != null ? -billCheckOut.f_free_bill_money.Value : billCheckOut.f_free_bill_money;
            itemModel.f_give_money = billCheckOut.f_give_money != null ? -billCheckOut.f_give_money.Value : billCheckOut.f_give_money;
            itemModel.f_moling_money = billCheckOut.f_moling_money != null ? -billCheckOut.f_moling_money.Value : billCheckOut.f_moling_money;
            itemModel.f_receivable_money = billCheckOut.f_receivable_money != null ? -billCheckOut.f_receivable_money.Value : billCheckOut.f_receivable_money;
            itemModel.f_service_money = billCheckOut.f_service_money != null ? -billCheckOut.f_service_money.Value : billCheckOut.f_service_money;
            itemModel.i_status = 1;
            itemModel.i_youhui_pk = billCheckOut.i_youhui_pk;
            itemModel.t_create_time = System.DateTime.Now;
            // Both the creation time and the t_tuidan_time field get the current time.
            itemModel.t_tuidan_time = System.DateTime.Now;
            itemModel.v_bills_no = billCheckOut.v_bills_no;
            itemModel.v_bills_no = newBillNo;
            // Member number and discount (youhui) details are carried over unchanged, while the
            // operator is the current user.
            itemModel.v_member_no = billCheckOut.v_member_no;
            itemModel.v_mark = "反结账自动生成";
            itemModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            itemModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            itemModel.v_youhui_name = billCheckOut.v_youhui_name;
            itemModel.v_youhui_operator_name = billCheckOut.v_youhui_operator_name;
            BillsManager.Instance.AddBillCheckoutInfo(itemModel);
        }

        /// <summary>
        /// 计算摸零
        /// </summary>
        /// <param name="ysMoney"></param>
        /// <returns></returns>
        public decimal calCheckOutMoney(decimal ysMoney)
        {
            // Stays 0 when the setting is anything other than "0", "1" or "2", so an unknown or
            // missing setting makes the method return 0.
            decimal money = 0.0M;
            //整治 
            string molCalSet = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_jzzl_setting);
            // The checked-out amount is produced by exactly one of the three routines; each also
            // updates molingMoney, which the caller can read after this returns.
            switch (molCalSet)
            {
                case "0":
                    //抹零
                    money = MoLingChuli(ysMoney);
                    break;
                case "1":
                    //四舍五入
                    money = SiShenWuRuChuli(ysMoney);
                    break;
                case "2":
                    //分进到入
                    money = FeiJinDaoRuChuli(ysMoney);
                    break;
            }
            // The routine's result is rounded to two decimal places; for example, a result of
            // 12.345 comes back as 12.35 or 12.34 depending on the midpoint rule of Math.Round.
            return Math.Round(money, 2);
        }
        #region 抹零
        private decimal MoLingChuli(decimal money)
        {
            // When the setting is "0" or unrecognised, the input is returned unchanged and
            // molingMoney is left as it was.
            decimal temp = money;
            string result = null;
            //抹零按照设置来进行处理 
            string molSet = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_moling_setting);
            switch (molSet)
            {
                case "0":
                    // 不操作 
                    break;
                case "1":
                    result = (money * 10).ToString("0");
                    string[] arrl2 = result.Split('.');
                    if (arrl2.Length == 2)
                    {
                        molingMoney = decimal.Parse(string.Format("0.{0}", arrl2[1]));
                    }
                    // The result is the amount less whatever molingMoney currently holds, which is
                    // the shared field that this method or the other rounding routines last set.
                    temp = (money - molingMoney);
                    break;
                case "2":
                    result = money.ToString("0");
                    string[] arr = result.Split('.');
                    if (arr.Length == 2)
                    {
                        molingMoney = decimal.Parse(string.Format("0.{0}00", arr[1]));
                    }
                    temp = (money - molingMoney);
                    break;
                case "3":
                    result = (money / 10).ToString("0");
                    string[] arrl = result.Split('.');
                    if (arrl.Length == 2)
                    {
                        molingMoney = decimal.Parse(string.Format("0.{0}00", arrl[1])) * 10;
                    }
                    temp = (money - molingMoney);
                    break;
            }
            return temp;
        }
        #endregion
        #region 四舍五入
        /// <summary>
        /// Each case rounds to a different place, and molingMoney then holds the difference between
        /// the original amount and the rounded one.
        /// </summary>
        private decimal SiShenWuRuChuli(decimal money)
        {
            decimal temp = money;
            string molSet = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_rounding_off_setting);
            switch (molSet)
            {
                case "0":
                    // 不操作 
                    break;
                case "1":
                    // Rounds to one decimal place: 12.34 becomes 123.4, is formatted as "123", and
                    // 123 / 10 gives 12.3, so molingMoney becomes 0.04.
                    temp = decimal.Parse((int.Parse((money * 10).ToString("0")) / 10d).ToString());
                    break;
                case "2":
                    // Rounds to a whole number through the "0" format; 12.34 gives 12 and
                    // molingMoney 0.34.
                    temp = Convert.ToInt64(money.ToString("0"));
                    break;
                case "3":
                    // Rounds to tens: 123.4 / 10 = 12.34 is formatted as "12", and 12 * 10 = 120.
                    temp = int.Parse((money / 10).ToString("0")) * 10;
                    break;
            }
            // Computed after the switch, so for setting "0" or an unknown setting this is 0.
            molingMoney = (money - temp);
            return temp;
        }
        #endregion
        #region 分进到入
        /// <summary>
        ///分进到入
        /// </summary> 
        private decimal FeiJinDaoRuChuli(decimal money)
        {
            // The amount is rounded up by splitting its default string form on '.', which relies
            // on the current culture writing a period as the decimal separator.
            decimal temp = money;
            string result = null;
            string molSet = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_fraction_carry_setting);
            switch (molSet)
            {
                case "0":
                    // 不操作 
                    break;
                // Rounds up to one decimal place: 12.34 * 10 gives "123.40", and because the
                // fraction part "40" is not "0", the result is (123 + 1) / 10 = 12.4.
                case "1":
                    result = (money * 10).ToString();
                    string[] arrF = result.Split('.');
                    if (arrF.Length == 2)
                    {
                        if (arrF[1] != "0")
                        {
                            // The value passes through double and back through a string before it
                            // becomes a decimal again.
                            temp = decimal.Parse((Convert.ToDouble(Convert.ToInt32(arrF[0]) + 1) / 10).ToString());
                        }
                        else
                        {
                            temp = decimal.Parse((Convert.ToDouble(Convert.ToInt32(arrF[0])) / 10).ToString());
                        }
                    }
                    break;
                // Rounds up to a whole number: "12.34" splits into "12" and "34", which gives 13;
                // a string with no '.' leaves the amount as it was.
                case "2":
                    result = money.ToString();
                    string[] arrL = result.Split('.');
                    if (arrL.Length == 2)
                    {
                        if (arrL[1] != "0")
                        {
                            temp = Convert.ToInt32(arrL[0])+1;
                        }
                        else
                        {
                            temp = Convert.ToInt32(arrL[0]);
                        }
                    }
                    break;
                // Rounds up to tens: 12.34 / 10 = 1.234, whose fraction part is not "0", so the
                // result is (1 + 1) * 10 = 20.
                case "3":
                    result = (money / 10).ToString();
                    string[] arrS = result.Split('.');
                    if (arrS.Length == 2)
                    {
                        if (arrS[1] != "0")
                        {
                            temp = (Convert.ToInt32(arrS[0]) + 1) * 10;
                        } 
                        else
                        {
                            temp = Convert.ToInt32(arrS[0]) * 10;
                        }
                    }
                    break;
            }
            // The difference is negative when rounding up, so for 12.34 rounded to 13 molingMoney
            // becomes -0.66.
            molingMoney = (money - temp);
            return temp;
        }
        #endregion

        /// <summary>
        /// 跳转后台结算界面
        /// </summary> 
        /// <param name="roomDataModel">桌台数据</param> 
        public static void CheckOutHnad(ListBoxsModel roomDataModel)
        {
            // Nothing happens without a room model that carries room data.
            if (null == roomDataModel || null == roomDataModel.Data) return;

            // The shared per-room hand count dictionary is emptied at the start of every checkout
            // run.
            m_roomHnadCountDictionary.Clear();
            //只结算一桌 或多桌 
            base_room_Info roomInfo = roomDataModel.Data;
            bool bMultipleCheckOutTable = false;
            // The choice between single and multiple checkout is offered only for tables in use
            // whose type is open-time or countdown; every other room is checked out alone.
            if (roomInfo.i_op_status != (int)FrontOfficeCommon.RoomStatus.Idle
                && (roomInfo.i_op_type == (int)FrontOfficeCommon.RoomType.Table_OpenTime
                || roomInfo.i_op_type == (int)FrontOfficeCommon.RoomType.Table_Countdown))
            {
                VeltaVia.Views.FrontDeskViews.RoomTableOperation.MultipleTableModeSelectWindow dialog = new VeltaVia.Views.FrontDeskViews.RoomTableOperation.MultipleTableModeSelectWindow();
                dialog.m_eMultipleTableMode = VeltaVia.Views.FrontDeskViews.RoomTableOperation.MultipleTableModeSelectWindow.MultipleTableMode.MultipleTableMode_CheckOut;
                dialog.m_modeCurrentUseRoom = roomInfo;
                dialog.ShowDialog();
                // Cancelling the dialog stops the checkout before any hands are gathered.
                if (dialog.m_CancelTable) return;
                bMultipleCheckOutTable = dialog.m_bMultipleSelected;
            }
            //处理 关联表  
            List<base_room_Info> listAllRooms = new List<base_room_Info>();
            if (bMultipleCheckOutTable)
            {
                //关联表 
                if (!string.IsNullOrEmpty(roomInfo.v_gl_no))
                {
                    // With a linkage number, every room sharing it is loaded and roomInfo moves to
                    // the first room that is in use.
                    listAllRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(roomInfo.v_gl_no);
                    foreach (var item in listAllRooms)
                    {
                        if (item.i_op_status == (int)FrontOfficeCommon.RoomStatus.InUse)
                        {
                            roomInfo = item; break;
                        }
                    }
                }
                else
                {
                    //没关联表  
                    listAllRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(roomInfo.v_no);
                }
            }
            else
            {
                listAllRooms.Add(roomInfo);
            }

            // Rooms without hands are removed from this copy, not from listAllRooms, so the loop
            // below can keep iterating the original list safely.
            List<base_room_Info> m_roomInfoList = new List<base_room_Info>(listAllRooms);
            List<GarviTro.base_hand_info> m_handInfoList = new List<GarviTro.base_hand_info>();
            List<GarviTro.base_hand_info> tel = null;
            foreach (var item in listAllRooms)
            {
                // All hands of every room go into one list, in room order and then in the order
                // the manager returns them.
                tel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(item.pk);
                if (tel == null || tel.Count == 0)
                {
                    //一桌上没有手 
                    m_roomInfoList.Remove(item);
                    continue;
                }
                m_handInfoList.AddRange(tel);
            }
            // Called with the defaults, so checkAllHand is true and even a single hand goes
            // through the multi-hand payment dialog, not the single-hand path.
            ManyHandsCheckOutTable(m_handInfoList);
        }


        /// <summary>
        /// 批量有序结手
        /// </summary>
        /// <param name="m_handInfoList">要结算的手</param>
        /// <param name="checkAllHand">是否加载所有手牌(true:加载所有手,false:加载选中的手)</param>
        /// <param name="isPortionCheckout">是否只结算该单的部分手 （仅对checkAllHand==false有效）</param>
        public static void ManyHandsCheckOutTable(List<base_hand_info> m_handInfoList, bool checkAllHand = true, bool isPortionCheckout = false)
        {
            // A null or empty list returns without touching any static checkout state.
            if (null == m_handInfoList || m_handInfoList.Count == 0) return;

            // The single-hand path is taken only when the caller asked for the selected hands
            // alone; isPortionCheckout is passed on only on that path.
            if (m_handInfoList.Count == 1 && !checkAllHand)
            {
                StripButtonCheckOutTable(m_handInfoList[0], isPortionCheckout, false);
            }
            else
            {
                //验证券菜品判断  
                foreach (var item in m_handInfoList)
                {
                    // If any hand's order has been settled with a verification coupon, a warning
                    // is shown and the whole batch is refused before any state is changed.
                    if (ElmeVia.Modules.ThirdParty.ThirdPartyCouponVerification.IsDishesYqjlList(item.v_dd_no))
                    {
                        MessageBoxHelper.ShowWarning("手牌【" + item.v_no + "】已操作验证券结账，不可结账", "阻止");
                        return;
                    }
                } 
                // Order and member lookups use only the first hand's order number, so the whole
                // batch is treated as belonging to that order.
                bill_order_data orderInfo = BillsManager.Instance.GetBillOrderDataModel(m_handInfoList[0].v_dd_no);
                //跳转前 先计算会员再跳转 
                MemberManager.MemberManager.MemberData = null;
                if (null != orderInfo && orderInfo.i_member_pk > 0)
                {
                    MemberManager.MemberManager.MemberData = MemberProfileManager.Instance.getZLModel(orderInfo.i_member_pk.Value);
                }

                // These static fields are shared across the partial class and are set here, before
                // the modal dialog opens.
                checkoutType = CheckoutType.CheckoutTypeNormal;
                OrderBillManager.CurrentBillsNo = m_handInfoList[0].v_dd_no;
                CheckoutManager.m_handInfoList = m_handInfoList;
                m_DataHandInfo = m_handInfoList[0];
                string str = string.Format("操作员姓名：{0},   操作员编号{1}，手编号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_handInfoList[0].v_dd_no);
                SystemLogger.InsertLoggerToSystem("操作员点击<安卓操作界面结账按钮>", str, 0);
                //多手 结账 
                VeltaVia.Views.FrontDeskViews.Checkout.UnionPayView dialog = new VeltaVia.Views.FrontDeskViews.Checkout.UnionPayView();
                dialog.Owner = PublicVariables.CurrentWindow;
                dialog.Checkout_HandProductListUCtrl.BillNo = m_handInfoList[0].v_dd_no;
                dialog.Checkout_HandProductListUCtrl.m_handInfoList = m_handInfoList;
                // The dialog runs in mode 3 and gets the same first-hand order number and hand
                // list that were stored in the static fields above.
                dialog.m_UnionPayMode = 3;
                dialog.clearMethod = new Action(unionPayViewClearMethod);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 回调对结账页面的处理
        /// </summary>
        static void unionPayViewClearMethod()
        {
            // Nothing happens if no handler is registered; otherwise the customer-screen checkout
            // timer is started before the registered handler runs.
            if (CheckoutManager.delegateUnionPayViewClearMethod != null)
            {
                DoubleScreenManager.CheckoutStartTime();
                CheckoutManager.delegateUnionPayViewClearMethod();
            }
        }

        /// <summary>
        /// 回调 
        /// </summary>
        static void ClearMethod()
        {
            // Does the same as unionPayViewClearMethod but calls delegateClearMethod, again only
            // when it is set.
            if (CheckoutManager.delegateClearMethod != null)
            {
                DoubleScreenManager.CheckoutStartTime();
                CheckoutManager.delegateClearMethod();
            }
        }
    }
}
