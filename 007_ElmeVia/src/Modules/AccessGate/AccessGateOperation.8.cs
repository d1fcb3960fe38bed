/*
 * Decides whether a swiped wristband or an employee card may pass a gate device. The wristband
 * check looks up the band and its holder's order, matches the device's hand type, then walks the
 * device's comma-separated gate item IDs. It skips gates that already have a prestore line and
 * collects the chargeable server items. Each collected item becomes a new prestore bill line, and
 * the hand record is updated afterwards. The employee check only looks up the staff record by card
 * and writes a visit log entry.
 */
namespace ElmeVia.Modules.AccessGate
{
    using System;
    using System.Collections.Generic;
    using ElmeVia.Modules.ItemsManager;
    using ElmeVia.Modules.ParameterSetting;
    using GarviTro;
    using IxdaVio.Model;

    public partial class AccessGateOperation
    {
        /// <summary>
        /// Returns true to let the holder pass. Explanations are appended to message and never
        /// replace it, so the caller's earlier text stays in front.
        /// </summary>
        public static bool judgeHandCardInfo(SwipeCardModelInfo gateModel,
            base_mdz_device_info deviceInfo, ref string message)
        {
            message = message + ("刷卡号:" + gateModel.i_pers_id);
            bool flag = false;
            base_hand_info handModel = BasebaseHand.GetBaseHandInfoByID(gateModel.i_pers_id);//根据ID获取手环对象

            if (handModel == null)
            {
                message = message + "没有查询到对应的手环信息;";
                return flag;
            }

            if (string.IsNullOrEmpty(handModel.s_pers_id))
            {
                message = message + "还没有领取手环，请领取手环.";
                return flag;
            }

            // The order is found by s_pers_id, the same value later stored as s_hand_id on each
            // new prestore line.
            bill_order_data orderObj = BillPrestoreHelper.QueryOrderByID(handModel.s_pers_id);

            if (orderObj == null)
            {
                message = message + "还没有领取手环，请领取手环.";
                return flag;
            }

            //设备限定了手环类型时，手环类型必须一致
            if (deviceInfo.i_hand_type > 0 && handModel.i_hand_type != deviceInfo.i_hand_type)
            {
                message = message + "手环类型与当前设备不匹配;";
                return flag;
            }

            bool bPassed = false;
            List<base_server_item_info> lsServerItems = new List<base_server_item_info>();
            // This text is appended to message and also used as the search text for
            // QueryDeviceEvent, so changing its wording changes which earlier events are matched.
            string sLogText = "民工:" + handModel.s_name + ",编号[" + handModel.s_pers_id + "]刷卡通行;";

            // With no gate list the result is true. The one exception is when the open-once
            // parameter is "1", i_server_times is 0 and an event matching sLogText exists between
            // one day before and one day after now.
            if (deviceInfo.i_open_pass_gate == null)
            {
                flag = true;
                string sOpenOnce = SysParameterHelper.GetParamValue(DeviceParamenterSetting.i_open_door_once);
                if (sOpenOnce == "1" && deviceInfo.i_server_times == 0)
                {
                    //开门频率为一次，判断前后一天内是否已经通行
                    sys_log passLog = LogManagerHelper.QueryDeviceEvent(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), sLogText);
                    if (passLog != null)
                    {
                        message = message + "民工[" + handModel.s_pers_id + "]已经过期，请领取手环.";
                        flag = false;
                        return flag;
                    }
                    message = message + sLogText;
                    return flag;
                }
                message = message + "民工[" + handModel.s_pers_id + "]" + handModel.s_name + "没有配置对应的开放道闸";
                return flag;
            }

            //先解析 道闸 开门方向
            string[] strPassGate = deviceInfo.i_open_pass_gate.Split(new char[] { ',' });//{1,4}

            if (strPassGate == null || strPassGate.Length == 0)
            {
                flag = true;
                if (deviceInfo.i_server_times == 0)
                {
                    string sOpenOnce = SysParameterHelper.GetParamValue(DeviceParamenterSetting.i_open_door_once);
                    if (sOpenOnce == "1")
                    {
                        sys_log passLog = LogManagerHelper.QueryDeviceEvent(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), sLogText);
                        if (passLog != null)
                        {
                            message = message + "民工[" + handModel.s_pers_id + "]已经过期，请领取手环.";
                            flag = false;
                            return flag;
                        }
                        message = message + sLogText;
                    }
                }
                return flag;
            }

            // Each entry must parse as an integer. For "1,4" the IDs 1 and 4 are checked, while an
            // empty entry such as in "1,,4" makes Convert.ToInt32 throw.
            for (int k = 0; k < strPassGate.Length; k++)
            {
                string strOpenGate = strPassGate[k];

                bill_prestore_item tmpModel =
                    BillPrestoreHelper.QueryPrestoreItemByGateAndOrder(Convert.ToInt32(strOpenGate), orderObj.s_order_id);

                // When i_server_times is 0, a gate already prestored for this order is not charged
                // again. It only marks bPassed when the open-once parameter is "1".
                if (deviceInfo.i_server_times == 0 && tmpModel != null)//存在预存数据
                {
                    if (SysParameterHelper.GetParamValue(DeviceParamenterSetting.i_open_door_once) == "1")
                    {
                        bPassed = true;
                    }
                    continue;
                }

                base_server_item_info serverItemModel = BaseServerItemHelper.QueryServerItemByID(Convert.ToInt32(strOpenGate));
                if (serverItemModel == null)
                {
                    continue;
                }

                DateTime now = DateTime.Now;
                // An i_binding_hours of 0 always charges, and 1 charges only strictly inside the
                // time-of-day window. With 08:00–18:00, a swipe at 12:00 gives 43200 seconds,
                // which lies between 28800 and 64800, so the item is charged. A window such as
                // 22:00–06:00 never matches, and any other i_binding_hours value never charges.
                bool bCharge = deviceInfo.i_binding_hours == 0;
                if (!bCharge && deviceInfo.i_binding_hours == 1)
                {
                    //只在设定的时间段内计费
                    double nowSeconds = now.TimeOfDay.TotalSeconds;
                    bCharge = nowSeconds > deviceInfo.t_start_time.Value.TimeOfDay.TotalSeconds
                        && nowSeconds < deviceInfo.t_end_time.Value.TimeOfDay.TotalSeconds;
                }

                if (bCharge)
                {
                    message = message + "计费项[" + serverItemModel.s_name + "];";
                    lsServerItems.Add(serverItemModel);
                }
            }

            // With nothing to charge, passage is allowed unless an already-prestored gate was seen
            // under the open-once setting.
            if (lsServerItems == null || lsServerItems.Count <= 0)
            {
                flag = true;
                if (bPassed)
                {
                    message = message + "民工[" + handModel.s_pers_id + "]已经过期，请领取手环.";
                    flag = false;
                }
                return flag;
            }

            //添加道闸计费项
            foreach (base_server_item_info itemModel in lsServerItems)
            {
                bill_prestore_item prestoreItem = new bill_prestore_item();
                // AddPrestoreItem runs first, so the holder fields assigned after it override
                // anything it set on those same fields.
                ItemsComManager.Instance.AddPrestoreItem(prestoreItem, itemModel, null, null, decimal.One);
                prestoreItem.s_pers_id = handModel.s_pers_id;
                prestoreItem.s_name = handModel.s_name;
                prestoreItem.i_op_status = 1;
                prestoreItem.s_card_no = handModel.s_card_no;
                prestoreItem.s_id_card = handModel.s_id_card;
                prestoreItem.s_phone = handModel.s_phone;
                prestoreItem.i_passage_gate_item = 1;
                prestoreItem.s_hand_id = handModel.s_pers_id;
                BillPrestoreHelper.Add_Bill_Prestore_Item(prestoreItem);
            }

            // The hand record is updated once, after all charge lines have been added.
            ItemsComManager.Instance.UpdateHandInfo(handModel);

            flag = true;
            message = message + sLogText;
            return flag;
        }

        /// <summary>
        /// Returns true only when a staff record exists for the card string, and only that case
        /// writes a gate log entry.
        /// </summary>
        public static bool judgeEmplyeeCardInfo(string cardInfo)
        {
            bool flag = false;

            emp_staff_info empInfoModel = EmployeeManagerHelper.QueryEmployeeByStaffID(cardInfo);

            if (empInfoModel != null)//查询到当前卡存在
            {
                flag = true;
                LogManagerHelper.WriteDaoVisitInfo("道闸",
                    "员工," + empInfoModel.s_staff_no + "," +
                    empInfoModel.s_name + ",卡号= " + cardInfo + ",开启[道闸门] "
                    , 0);
            }
            else
            {
                flag = false;
            }


            return flag;
        }
    }
}
