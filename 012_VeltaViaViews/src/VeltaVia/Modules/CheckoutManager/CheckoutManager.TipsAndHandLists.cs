/*
 * Checks and amounts used during front-desk checkout: a warning before billing a room that still
 * sits in a dispatch queue, the extra fee hands owe beyond what was already charged, the price of
 * rented equipment with an optional discount, the hands whose smart cabinet locks must be cleared,
 * and which hands of a prestored room get settled. Most steps first read a device setting or the
 * running software version, and they do nothing when it does not match. Several steps open modal
 * dialogs, so they block until the operator answers, and those answers change what is settled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FunctionViews;
using ElmeVia.Models.Model;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Views.FrontDeskViews.Handwindow;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// Returns whether checkout may go on; only a matching queue entry plus the operator
        /// declining the dialog yields false.
        /// </summary>
        public static bool CheckOutAndPreBillingTips(base_room_Info Data)
        {
            bool isNextOperate = true;

            // Every version other than H5 skips the check and proceeds at once.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.H5)
            {
                return isNextOperate;
            }

            emp_staff_info staffInfo = null;
            int flag = 0;
            // Only the exact string "1" enables the lookup; null or any other value leaves flag at
            // 0, so no dialog appears and true is returned.
            string i_staff_tips_management_enabled = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
            if (i_staff_tips_management_enabled != null && i_staff_tips_management_enabled == "1")
            {

                //在待报钟和待报钟列表中查找
                //查找待报钟
                if (DispatchSequenceManager.AllClockDataLists != null && DispatchSequenceManager.AllClockDataLists.Count > 0)
                {
                    // A clock entry whose Room matches and that has staff sets flag 2; only when
                    // that fails is the YpRoom match tried, which sets flag 1.
                    var tmp = DispatchSequenceManager.AllClockDataLists.FirstOrDefault(u => u.Room != null && u.Room.pk == Data.pk);
                    if (tmp != null && tmp.StaffData != null)
                    {
                        flag = 2;
                    }
                    else
                    {
                        tmp = DispatchSequenceManager.AllClockDataLists.FirstOrDefault(u => u.YpRoom != null && u.YpRoom.pk == Data.pk);
                        if (tmp != null && tmp.StaffData != null)
                        {
                            flag = 1;
                        }
                    }
                }
                //查找待报钟列表
                if (DispatchSequenceManager.WaitForClockProjectList != null && DispatchSequenceManager.WaitForClockProjectList.Count > 0)
                {
                    // A match in the waiting list sets flag 2 even if the clock lists gave 1, so
                    // this check takes precedence.
                    var tmp = DispatchSequenceManager.WaitForClockProjectList.FirstOrDefault(u => u.RoomModel != null && u.RoomModel.pk == Data.pk);
                    if (tmp != null)
                    {
                        flag = 2;
                    }
                }
            }
            if (flag == 1 || flag == 2)
            {
                string textBlockTs = "";
                string textBlockXw = "";

                if (flag == 1)
                {
                    if (staffInfo != null && staffInfo.pk > 0)
                    {
                        textBlockTs = "该房台(" + Data.v_no + ")正在退牌排序中，其对应的员工(" + staffInfo.v_no + ")正在下钟排序！";

                    }
                    else
                    {
                        textBlockTs = "该房台(" + Data.v_no + ")正在退牌排序中，其对应的员工已退牌！";

                    }
                }
                else
                {
                    textBlockTs = "该房台(" + Data.v_no + ")正在客退排序中";
                }

                textBlockXw = "是否取消客退，继续后台算款操作？";

                MessageFunctionRemind messageFunctionRemind = new MessageFunctionRemind();
                messageFunctionRemind.TextBlockTs.Text = textBlockTs;
                messageFunctionRemind.TextBlockXw.Text = textBlockXw;
                messageFunctionRemind.ShowDialog();
                // If the operator closes the reminder without confirming (saveFlag false), the
                // method returns false.
                if (!messageFunctionRemind.saveFlag)
                {
                    isNextOperate = false;
                }
            }

            return isNextOperate;
        }


        /// <summary>
        /// 算总的点钟费(无加钟)的金额，能计算数据库中直接收了商品中没有的额外点钟费
        /// </summary>
        /// <param name="baseHandInfoList"></param>
        /// <param name="cyZdxfMoney"></param>
        /// <param name="zhekou"></param>
        /// <returns></returns>
        public static decimal CalTotalDataDxcMoney(List<base_hand_info> baseHandInfoList, decimal cyZdxfMoney, decimal zhekou)
        {
            // Null or empty input yields 0 without touching any hand.
            decimal money = 0;
            if (baseHandInfoList == null || baseHandInfoList.Count == 0)
                return money;
            decimal zdxfMoney = 0;
            foreach (var handItem in baseHandInfoList)
            {
                // Hands with i_zdxf equal to 0 add no fee.
                if (handItem.i_zdxf == 0)
                    continue;
                // A hand still inside its free period adds nothing; for example, dealt at 10:00
                // with 15 free minutes, it counts only after 10:15. Both values must be set, since
                // .Value throws on null.
                if (handItem.t_deal_time.Value.AddMinutes((double)handItem.i_zdxf_free_min.Value) > DateTime.Now)
                    continue;
                // i_zdxf_dz equal to 0 adds the full fee; any other value scales it by zhekou as a
                // percentage, so 30 at zhekou 80 adds 24.
                if (handItem.i_zdxf_dz == 0)
                {
                    zdxfMoney += handItem.f_zdxf_money.Value;
                }
                else
                {
                    zdxfMoney += handItem.f_zdxf_money.Value * (zhekou / 100);
                }
            }
            // Only the amount above what was already charged is returned, never less than 0; with
            // fees 30 and 24 (54) and cyZdxfMoney 20 the result is 34, and with cyZdxfMoney 60 it
            // is 0.
            if (zdxfMoney > cyZdxfMoney)
            {
                money = zdxfMoney - cyZdxfMoney;
            }
            else
            {
                money = 0;
            }
            return money;
        }


        /// <summary>
        /// 先获取这个手牌相关的所有器材和器材记录，然后把器材记录的价格累加起来
        /// </summary>
        /// <param name="orderDataList"></param>
        /// <param name="qcDisZheKou"></param>
        /// <returns></returns>
        public static decimal CalTotalDataZPQCMoney(List<bill_order_data> orderDataList, decimal qcDisZheKou)
        {
            decimal money = 0;
            // Null or empty order lists return 0 without loading equipment data.
            if (orderDataList == null || orderDataList.Count == 0)
                return money;
            // The equipment list is loaded once and used to look up each record's discount flag.
            List<base_equipment_rentout> equipmentlsit = EquipmentRentoutManager.Instance.GetEquipmentModelList();
            List<base_equipment_record> qrecords = null;
            foreach (var item in orderDataList)
            {
                // Records are fetched per order number; when the call returns null, that order
                // adds nothing.
                qrecords = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(item.v_no);
                if (qrecords != null)
                {
                    // Without any equipment definitions, the stored record prices are summed with
                    // no discount.
                    if (equipmentlsit == null || equipmentlsit.Count == 0)
                    {
                        money += qrecords.Sum(z => z.f_price.Value);
                    }
                    else
                    {
                        foreach (var record in qrecords)
                        {
                            var EquipmentItem = equipmentlsit.FirstOrDefault(u => record.i_equipment_pk == u.pk);
                            // Records whose equipment has i_discount 1 are priced from the
                            // original price; original 50 at qcDisZheKou 90 gives 45. Other
                            // records, or records whose equipment is not found, keep f_price.
                            if (EquipmentItem != null && EquipmentItem.i_discount == 1)
                            {
                                // The discounted price is written back onto the record object as
                                // well as added to the total.
                                record.f_price = record.f_original_price.Value * qcDisZheKou / 100;
                                money += record.f_original_price.Value * qcDisZheKou / 100;
                            }
                            else
                            {
                                money += record.f_price.Value;
                            }
                        }
                    }
                }
            }
            return money;
        }

        public static List<base_hand_info> GetNoClearHandLockList(Window window)
        {
            // Returns null, not an empty list, when the checkout type is immediate payment or the
            // clear-on-checkout setting is not "1"; an empty list means the feature applies but no
            // hand has a lock card.
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                return null;
            }
            string i_hand_smart_lock_checkout_clear = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_smart_lock_checkout_clear);
            if (i_hand_smart_lock_checkout_clear != "1")
            {
                return null;
            }

            List<base_hand_info> clearLockHandList = new List<base_hand_info>();

            // Reads the class-level m_handInfoList, so that list must be filled before this call.
            foreach (base_hand_info handInfoModel in m_handInfoList)
            {
                if (!string.IsNullOrEmpty(handInfoModel.v_cabinet_lock_card_isn))
                {
                    clearLockHandList.Add(handInfoModel);
                }
            }

            if (clearLockHandList != null && clearLockHandList.Count > 0)
            {
                // The clearing dialog opens modally over the current window and runs only when at
                // least one hand has a lock card.
                ClearHandLoading clearHandLoading = new ClearHandLoading(clearLockHandList);
                clearHandLoading.Owner = PublicVariables.CurrentWindow;
                clearHandLoading.ShowDialog();
            }

            return clearLockHandList;
        }

        /// <summary>
        /// Returns the hands to settle; a hand is dropped only when it is the last unsettled hand
        /// of a prestored room and the operator declines.
        /// </summary>
        public List<base_hand_info> getCheckoutRoomHandList(List<base_hand_info> handInfoList)
        {
            if (handInfoList == null || handInfoList.Count == 0)
            {
                return handInfoList;
            }

            List<base_room_Info> roomInfoList = new List<base_room_Info>();

            // Distinct room keys of the hands; hands without a room skip the room handling below.
            var groupData = handInfoList.Where(n => n.i_room_pk != null).GroupBy(n => n.i_room_pk).Select(n => n.Key).ToList();
            if (groupData != null && groupData.Count > 0)
            {
                foreach (var item in groupData)
                {
                    roomInfoList.Add(RoomInfoManager.Instance.GetRoomInfoModel(item.Value));
                }
            }

            Dictionary<int, int> roomList = new Dictionary<int, int>() { };

            // Only rooms with a v_dd_no and at least one prestore item get an entry; the value is
            // the room's total hand count.
            foreach (var roomInfo in roomInfoList)
            {
                if (string.IsNullOrEmpty(roomInfo.v_dd_no))
                {
                    continue;
                }
                List<bill_prestore_item> prestoreItemList = BillsManager.Instance.GetPrestoreItemsDDModel(roomInfo.v_dd_no, false);
                if (prestoreItemList == null || prestoreItemList.Count == 0)
                {
                    continue;
                }
                if (!roomList.ContainsKey(roomInfo.pk))
                {
                    List<base_hand_info> roomHandList1 = HandManager.Instance.GetRoomPkHandInfoModelList(roomInfo.pk);
                    roomList.Add(roomInfo.pk, roomHandList1.Count);
                }
            }

            List<base_hand_info> returnHandList = new List<base_hand_info>();

            int roomIsH = 0;
            foreach (base_hand_info handInfoModel in handInfoList)
            {
                if (handInfoModel.i_room_pk.HasValue && roomList.ContainsKey(handInfoModel.i_room_pk.Value))
                {
                    // Counts hands of the same room already accepted in this pass, so the prompt
                    // fires when this hand would complete the room. With 3 hands in a room and all
                    // 3 passed in, the third sees 2 + 1 == 3 and prompts; if only 2 of the 3 are
                    // passed in, no prompt appears.
                    roomIsH = returnHandList.Where(u => u.i_room_pk == handInfoModel.i_room_pk).ToList().Count;
                    if (roomIsH + 1 == roomList[handInfoModel.i_room_pk.Value])
                    {
                        string query = string.Format("还有包厢“{0}({1})”存在钟未结账是否继续操作？(点确认包厢算款，取消手牌算款)", handInfoModel.v_name, handInfoModel.v_no);

                        // Declining drops this hand from the returned list and skips the transfer.
                        if (!MessageBoxHelper.DisplayWarningMessages(query))
                        {
                            continue;
                        }
                        // Confirming moves the room's charges onto this hand before it is added.
                        RoomTransferMoneyManager.roomTransferToHand(RoomInfoManager.Instance.GetRoomInfoModel(handInfoModel.i_room_pk.Value), handInfoModel);
                    }
                }
                returnHandList.Add(handInfoModel);
            }

            return returnHandList;
        }

        /// <summary>
        /// 用标签关联的包厢或手牌进行结账的时候，对结账带着的客户信息进行提示
        /// </summary>
        /// <param name="handInfoModel"></param>
        /// <returns></returns>
        public static bool IsGuestRoomCorrelationHand(base_hand_info handInfoModel)
        {
            // Only the KTVPlus version links guest info to hand checkout; every other version
            // returns false.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.KTVPlus)
            {
                return false;
            }
            // Without a linked guest room there is nothing to look up.
            if (!handInfoModel.i_guest_room_pk.HasValue)
            {
                return false;
            }
            // A guest room key that finds no room also returns false.
            base_room_Info roomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(handInfoModel.i_guest_room_pk.Value);

            if (roomInfoModel == null)
            {
                return false;
            }

            string str_print_guest_info_belt_to_hand_checkout = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_checkout_belt_guest_info);
            // The result is true only when the guest-info setting converts to 1.
            if (DataExtensions.ConvertStringToInt(str_print_guest_info_belt_to_hand_checkout) != 1)
            {
                return false;
            }
            return true;
        }


    }
}
